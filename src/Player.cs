/*
 * Runs one rider through a round. SetPlayerConfig builds the bike model and materials, and then
 * the Start coroutine loops over one coroutine per PlayerState, each running until currentState
 * changes. While Running, the rider moves kinematically every frame and lays a stretching
 * MutableTrail. Each turn or change of flying state freezes that trail into a pooled fixed Trail,
 * and crashes are found by casting rays against the wall triggers it has touched. Turns and deaths
 * are applied locally, or sent as packets when an open network session has this rider under player
 * control. Boosts, jumps, abilities, achievements and HUD updates hang off these same paths, and
 * Reset restores the per-round state for a new round or respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : MonoBehaviour {

    public AudioSource audioSourcePrefab;

    public MeshFilter      JumpTrailReferenceMesh;
    public JumpTrail       jumpTrailPrefab;
    public Trail           FixedTrailPrefab;
    public MutableTrail    MutableTrailPrefab;
    public Transform       blitzBox;
    public GameObject      teleportBox;

    public Barrier         barrier;

    /// <summary>
    /// Seconds that a plain Boost or AllBoost lasts. It is passed to boostTimer, whose TimerStop
    /// handler calls EndBoost when it runs out.
    /// </summary>
    public const float BoostDuration = 8.0f;

    /// <summary>
    /// Take-offs since the last landing. Jump adds one, RocketJump adds one, and SetFlying adds one
    /// when the rider leaves the ground without jumping. Landing resets it to 0. Reaching exactly 2
    /// in Jump adds to the acrobat tally.
    /// </summary>
    public int      doubleJumpCounter = 0;

    public AudioClip boostSound;
    public AudioClip turnSound;
    public AudioClip crashSound;
    public AudioClip jumpSound;
    public AudioClip landSound;
    public AudioClip[] sparkSounds;
    public AudioClip upEffectSound;
    public AudioClip TurboBoostSound;
    public AudioClip TurboBoostChargeSound;
    public AudioClip RocketJumpSound;

    public UpEffect        UpEffect;
    public DownEffect      DownEffect;
    public AIController    aiController;


    private bool           isWinner = false;

    /// <summary>
    /// Active long abilities in the order they were added. Whichever entry is last decides whether
    /// UpEffect or DownEffect is emitting, and in which color.
    /// </summary>
    private List<LongAbilityInfo> longAbilities = new List<LongAbilityInfo>();

    /// <summary>
    /// Goes up by one each time the mutable trail is switched back on after landing or a turn.
    /// OnTriggerEnter ignores this rider's own walls whose index is above trailIndex - 2, so the
    /// newest segments never kill their owner.
    /// </summary>
    private int            trailIndex = 0;
    private int            jumpCountInRound = 0;
    private int            boostCountInRound = 0;

    private PlayerConfig playerConfig;
    private PlayerCamera dedicatedCamera;
    private GameObject bike;
    private MutableTrail currentMutableTrail;
    private JumpTrail currentJumpTrail;

    /// <summary>
    /// BikeAction children keyed by their Type, filled once in Awake. Any lookup for a type that
    /// has no matching child throws KeyNotFoundException.
    /// </summary>
    private Dictionary<ActionType, BikeAction> actions = new Dictionary<ActionType, BikeAction>();

    /// <summary>
    /// Position before the latest step of UpdateRunning. OnTriggerEnter uses it as the start of the
    /// ray that decides whether a wall was really crossed.
    /// </summary>
    private Vector3        lastPosition = Vector3.zero;
    private Vector3        velocity = Vector3.zero;
    private GameObject     currentTerrain = null;

    /// <summary>
    /// Walls whose trigger the rider is inside, each mapped to a point 80% of the way from
    /// lastPosition toward the wall. UpdateRunning casts from that point to the next position to
    /// confirm a crossing.
    /// </summary>
    private Dictionary<GameObject, Vector3> wallToPoints = new Dictionary<GameObject, Vector3>();
    private List<GameObject> fixedTrailPool;
    private List<GameObject> walls = new List<GameObject>();
    /// <summary>
    /// Walls whose trigger was left this frame. Their wallToPoints entries are dropped only after
    /// that frame's crossing check, so a wall entered and left within one step is still tested.
    /// </summary>
    private List<GameObject> collidedWalls = new List<GameObject>();
    private Material       gameUnlitMaterial;
    private Material       gameLitMaterial;
    private Material       gameLitAlphaBlendedMaterial;
    /// <summary>
    /// Trail that killed this rider. While it is set, NotifyHitWall ignores further hits.
    /// RemoveWalls clears it when that trail goes away.
    /// </summary>
    private Trail          killerWall = null;
    private Vector3        initialPosition = Vector3.zero;
    private Vector3        jumpStartPosition = Vector3.zero;
    /// <summary>
    /// Start of the current straight trail segment. The mutable trail always spans from here to the
    /// current position.
    /// </summary>
    private Vector3        lastTrailPosition = Vector3.zero;
    private Quaternion     initialRotation = Quaternion.identity;
    /// <summary>
    /// Last turn sent to the network. While App.SessionTime is before its ReservedTime, the turn
    /// counts as pending, and later turns and position predictions start from it. Take-off and
    /// Reset clear it.
    /// </summary>
    private ActionPacket   lastActionPacket = null;

    private PlayerState currentState;
    private PlayerControlMode currentControlMode = PlayerControlMode.PlayerControl;
    private PlayerShowMode currentShowMode = PlayerShowMode.Hidden;

    private HitSparks      hitSparks;
    private BoostSparks    boostSparks;
    private DeathEffect    deathEffect;
    private BoostWaves     boostWaves;

    private Timer boostTimer;
    private Timer turboBoostChargeTimer;
    private Timer fallingDeathTimer;

    private bool isFlying = true;
    private bool isJumping = false;
    private bool isDead = false;
    /// <summary>
    /// Set when an airborne rider leaves the map bounds or is over a void. UpdateRunning kills the
    /// rider once the 0.5 s fallingDeathTimer has stopped. SetFlying(false) clears the flag and the
    /// timer.
    /// </summary>
    private bool fallingDeathFlag = false;
    private int frameCount = 0;
    private int lastDirection = 0;
    /// <summary>
    /// Frame of the last accepted Turn. CommandToDie compares it with frameCount to undo a turn
    /// made one or two frames before a crash.
    /// </summary>
    private int frameCountWhenLastTurn = 0;
    private float appearingTimer = 0;
    /// <summary>
    /// Latest ReservedTime seen in this rider's packets. UpdateRunning slows a remote-peer rider
    /// when this has not advanced for more than 0.6 s of session time.
    /// </summary>
    private float lastSessionTime = 0;
    private float currentSpeed = Player.standardSpeed;
    /// <summary>
    /// Speed multiplier of the active boost. It is 1 when no boost is running, and EndBoost sets it
    /// back to 1.
    /// </summary>
    private float currentBoostSpeedScale = 1;
    private BoostType lastBoostType;
    /// <summary>
    /// Set by the first Turn made while Bishop is in use: -1 or +1 rotates every later heading 45°
    /// that way. StopUsingItems resets it to null.
    /// </summary>
    private int? diagonalSign = null;
    private int currentDirection = 0;
    /// <summary>
    /// Main player's kill total when the current boost began, or -1 once EndBoost has done its
    /// BoostKing check.
    /// </summary>
    private int killCountWhenBoostStart;

    /// <summary>
    /// Achievement tallies that last for this object's lifetime. Reset does not clear them. Only
    /// tricky is zeroed, and that happens on landing in SetFlying.
    /// </summary>
    private int spendthrift;
    private int immortal;
    private int tricky;
    private int acrobat;

    /// <summary>
    /// Scratch list filled and consumed inside RemoveAllTrails. It is cleared at the start of every
    /// call.
    /// </summary>
    private List<GameObject> trailsShouldRemove = new List<GameObject>();



    public int PlayerIndex {
        get { return playerConfig.PlayerIndex; }
    }
    public Barrier Barrier {
        get { return barrier; }
    }
    /// <summary>
    /// True during a Boost, an AllBoost, a rocket jump, and the short turbo boost after charging.
    /// It is false while turboBoostChargeTimer is still charging.
    /// </summary>
    public bool IsBoosting {
        get { return boostTimer.IsRunning; }
    }
    public Timer TurboBoostChargeTimer {
        get { return turboBoostChargeTimer; }
    }
    /// <summary>
    /// These getters read the matching BikeAction from actions, so each one throws if that action
    /// has no child component.
    /// </summary>
    public bool IsFastChargeUsing {
        get { return actions[ActionType.FastCharge].IsUsing; }
    }
    public bool IsAirTurnUsing {
        get { return actions[ActionType.AirTurn].IsUsing; }
    }
    public bool IsDoubleJumpUsing {
        get { return actions[ActionType.DoubleJump].IsUsing; }
    }
    public bool IsSlowDownUsing {
        get { return actions[ActionType.SlowDown].IsUsing; }
    }
    public bool IsStealthUsing {
        get { return actions[ActionType.Stealth].IsUsing; }
    }
    public bool IsProtectorUsing {
        get { return actions[ActionType.Protector].IsUsing; }
    }
    public int TrailIndex {
        get { return trailIndex; }
    }
    public bool IsDead {
        get { return isDead; }
    }
    public Trail KillerWall {
        get { return killerWall; }
    }
    private Dictionary<AbilityType, bool> isAbilityUsed = new Dictionary<AbilityType, bool>();
    private Dictionary<AbilityType, int> abilityCounts = new Dictionary<AbilityType, int>();



    /// <summary>
    /// Filled in Start for every AbilityType except Bishop. Asking for Bishop, or asking before
    /// Start has run, throws KeyNotFoundException.
    /// </summary>
    public int GetAbilityCount(AbilityType ability)
    {
        return abilityCounts[ability];
    }

    /// <summary>
    /// Counts are spent only in internet matches for the main player. In nearby and offline play,
    /// each ability is simply marked as used until Reset, at the next round or respawn.
    /// </summary>
    public void ConsumeAbility( AbilityType abilityType )
    {
        // Only a player-controlled rider spends or marks anything. AI and remote riders fall
        // through. A host or client that is in neither an internet nor a nearby match marks
        // nothing, but still unlocks FirstAbility.
        if (CurrentControlMode == PlayerControlMode.PlayerControl)
        {
            if (Game.SharedInstance.IsHostOrClient)
            {
                if (PNetHelper.IsInternetMatch)
                {
                    if (IsMainPlayer)
                    {
                        // The stored count never drops below 0. The item is also consumed remotely
                        // through PNetHelper.
                        abilityCounts[abilityType] = Mathf.Max(abilityCounts[abilityType] - 1, 0);
                        PNetHelper.ConsumeItem(abilityType.ToItemType(), 1);

                        spendthrift++;
                        // spendthrift counts consumptions over this object's lifetime, so the
                        // twentieth and every later one try to unlock Spendthrift.
                        if ( 20 <= spendthrift ) PNetHelper.UnlockAchievement(AchievementType.Spendthrift);
                    }
                }
                else if (PNetHelper.NetworkMatchMode == NetworkMatchMode.NearbyMatch)
                {
                    isAbilityUsed[abilityType] = true;
                }
            }
            else
            {
                isAbilityUsed[abilityType] = true;
            }
            PNetHelper.UnlockAchievement(AchievementType.FirstAbility);
        }
    }

    public bool IsAbilityUsed(AbilityType abilityType)
    {
        return isAbilityUsed[abilityType];
    }

    public bool HasAvailableAbility(AbilityType abilityType)
    {
        // In a networked internet match only the owned count matters. Elsewhere a count of 3 still
        // gives false once IsAbilityUsed is true, until Reset clears the mark.
        if (Game.SharedInstance.IsHostOrClient && PNetHelper.NetworkMatchMode == NetworkMatchMode.InternetMatch)
        {
            return 0 < GetAbilityCount(abilityType);
        }
        return 0 < GetAbilityCount(abilityType) && !IsAbilityUsed(abilityType);
    }

    public bool CanUseAbility( AbilityType abilityType )
    {
        // Needs both an available ability and the mapped BikeAction's own CanUse check.
        return HasAvailableAbility(abilityType) && GetAction(abilityType).CanUse;
    }

    public PlayerState CurrentState
    {
        get { return currentState; }
        set { SetCurrentState( value ); }
    }

    public PlayerControlMode CurrentControlMode {
        get { return currentControlMode; }
        set { SetCurrentControlMode( value ); }
    }

    public PlayerShowMode CurrentShowMode {
        get { return currentShowMode; }
        set { SetCurrentShowMode( value ); }
    }

    public PlayerConfig PlayerConfig {
        get { return playerConfig; }
        set { SetPlayerConfig( value ); }
    }

    public Vector3 Velocity {
        get { return velocity; }
        set { velocity = value; }
    }

    public bool IsWinner {
        get { return isWinner; }
        set { SetWinner( value ); }
    }

    public bool IsRunning {
        get { return currentState == PlayerState.Running; }
    }

    public bool IsStopping {
        get { return currentState == PlayerState.Stopping; }
    }

    public bool CanBoost {
        // Does not look at turboBoostChargeTimer, but BeginBoost refuses to start while it runs.
        get { return IsRunning && boostTimer.IsStopped; }
    }

    public bool CanJump {
        // On the ground any running rider may jump. In the air, only while DoubleJump is in use.
        get { return IsRunning && (!isFlying || IsDoubleJumpUsing); }
    }

    /// <summary>
    /// Mirrors Rigidbody.isKinematic. The setter does work only when the state actually changes.
    /// Enabling zeroes both velocities and turns on interpolation. Disabling turns off
    /// interpolation and freezes rotation.
    /// </summary>
    public bool IsPhysicsEnabled {
        get { return !GetComponent<Rigidbody>().isKinematic; }
        set {
            if (GetComponent<Rigidbody>().isKinematic == value) {
                GetComponent<Rigidbody>().isKinematic = !value;
                if (value) {
                    GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                }
                else {
                    GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;
                    GetComponent<Rigidbody>().freezeRotation = true;
                }
            }
        }
    }

    public bool IsFlying {
        get { return isFlying; }
        set { SetFlying( value ); }
    }

    public PlayerCamera DedicatedCamera {
        get { return dedicatedCamera; }
        set { dedicatedCamera = value; }
    }

    public bool IsMainPlayer {
        get { return Game.SharedInstance != null && Game.SharedInstance.MainPlayer == this; }
    }

    public GameObject CurrentTerrain {
        get { return currentTerrain; }
    }

    public Vector3 GetMoveDirection() {
        // SetPlayerConfig turns the bike child 180° about y, so negating its forward gives the
        // direction the player object faces.
        return -bike.transform.forward;
    }

    public Vector3 Forward {
        get { return -bike.transform.forward; }
    }

    public Vector3 Right {
        get { return -bike.transform.right; }
    }

    public BoostType LastBoostType
    {
        get { return lastBoostType; }
    }

    public bool IsInIsland1 {
        // The terrain's parent Island is compared with Game.SharedInstance.Islands. Only islands 2
        // to 4 check the array length first, and all return false while currentTerrain is null.
        get { return currentTerrain && currentTerrain.transform.parent.GetComponent<Island>() == Game.SharedInstance.Islands[0]; }
    }

    public bool IsInIsland2 {
        get { return currentTerrain && Game.SharedInstance.Islands.Length > 1 && currentTerrain.transform.parent.GetComponent<Island>() == Game.SharedInstance.Islands[1]; }
    }

    public bool IsInIsland3 {
        get { return currentTerrain && Game.SharedInstance.Islands.Length > 2 && currentTerrain.transform.parent.GetComponent<Island>() == Game.SharedInstance.Islands[2]; }
    }

    public bool IsInIsland4 {
        get { return currentTerrain && Game.SharedInstance.Islands.Length > 3 && currentTerrain.transform.parent.GetComponent<Island>() == Game.SharedInstance.Islands[3]; }
    }

    public int CurrentDirection
    {
        get { return currentDirection; }
    }


    public BikeAction GetAction( ActionType actionType )
    {
        return actions[actionType];
    }

    public BikeAction GetAction(AbilityType abilityType)
    {
        return actions[abilityType.ToActionType()];
    }


    public void UseAction( ActionType actionType, ActionParameters parameters )
    {
        GetAction(actionType).Use(parameters);
    }

    public void UseActionImmediately( ActionType actionType, ActionParameters parameters )
    {
        GetAction(actionType).UseImmediately(parameters);
    }


    public LongAbilityInfo GetLongAbility(int index)
    {
        return longAbilities[index];
    }

    public int LongAbilityCount
    {
        get { return longAbilities.Count; }
    }

    public void AddLongAbility(AbilityType ability)
    {
        AddLongAbility(ability, LongAbilityEffect.None, Color.white);
    }

    /// <summary>
    /// The newest long ability takes over the emitters. An Up or Down effect stops the opposite
    /// emitter and recolors its own. LongAbilityEffect.None leaves both emitters as they were, but
    /// is still added to the list.
    /// </summary>
    public void AddLongAbility(AbilityType ability, LongAbilityEffect effect, Color color)
    {
        switch (effect)
        {
            case LongAbilityEffect.UpEffect:
                DownEffect.EndEmit();
                UpEffect.SetColor(color);
                UpEffect.BeginEmit();
                break;

            case LongAbilityEffect.DownEffect:
                UpEffect.EndEmit();
                DownEffect.SetColor(color);
                DownEffect.BeginEmit();
                break;
        }

        longAbilities.Add(new LongAbilityInfo(ability, effect, color));
    }

    /// <summary>
    /// Removes only the first entry for that ability. If the list is then empty both emitters stop.
    /// Otherwise the last remaining entry's effect and color are applied again, so the newest
    /// survivor decides what is shown.
    /// </summary>
    public void RemoveLongAbility(AbilityType ability)
    {
        int index = -1;
        for (int i = 0; i < longAbilities.Count; i++)
        {
            if (longAbilities[i].Ability == ability)
            {
                index = i;
                break;
            }
        }
        if (index != -1) longAbilities.RemoveAt(index);

        if (longAbilities.Count <= 0)
        {
            UpEffect.EndEmit();
            DownEffect.EndEmit();
            return;
        }

        LongAbilityInfo info = longAbilities[longAbilities.Count - 1];
        switch (info.Effect)
        {
            case LongAbilityEffect.UpEffect:
                DownEffect.EndEmit();
                UpEffect.SetColor(info.Color);
                UpEffect.BeginEmit();
                break;
            case LongAbilityEffect.DownEffect:
                UpEffect.EndEmit();
                DownEffect.SetColor(info.Color);
                DownEffect.BeginEmit();
                break;
        }
    }

    public void ClearLongAbilities()
    {
        UpEffect.EndEmit();
        DownEffect.EndEmit();
        longAbilities.Clear();
    }

    
    public bool BeginBoost() { return BeginBoost(BoostType.Boost); }

    /// <summary>
    /// Returns false if the rider is dead or charging a turbo boost. A plain Boost is also refused
    /// while any boost runs, but AllBoost, TurboBoost and RocketJump replace a running one. Returns
    /// true once the boost is set up.
    /// </summary>
    public bool BeginBoost( BoostType boostType )
    {
        if (isDead || turboBoostChargeTimer.IsRunning) return false;
        if (boostType == BoostType.Boost && boostTimer.IsRunning) return false;

        lastBoostType = boostType;

        // The running boost is stopped first, because its stop handler (EndBoost) resets the
        // state that the new boost sets below.
        boostTimer.StopTimer();

        // Only a main player's non-rocket boost sets the kill baseline for BoostKing and counts
        // toward SpeedFreak (fifth boost in the round) and Nonstop (tenth).
        if ( IsMainPlayer && boostType != BoostType.RocketJump )
        {
            killCountWhenBoostStart = AppConfig.SharedInstance.numOfKill;

            boostCountInRound++;
            if (boostCountInRound == 5) PNetHelper.UnlockAchievement(AchievementType.SpeedFreak);
            else if (boostCountInRound == 10) PNetHelper.UnlockAchievement(AchievementType.Nonstop);
        }

        // Pushes the dedicated camera in at the start of the boost. EndBoost sets instantClosing
        // back to 1.
        if (dedicatedCamera) dedicatedCamera.instantClosing = 0.6f;

        if (boostType == BoostType.Boost)
        {
            currentBoostSpeedScale = Player.boostSpeedScale;
            hitSparks.Emit(transform.position);
            boostSparks.BeginEmit();
            boostTimer.StartTimer(Player.BoostDuration);
            PlaySound(boostSound);
        }
        else if (boostType == BoostType.AllBoost)
        {
            currentBoostSpeedScale = 2f;
            hitSparks.Emit(transform.position);
            boostSparks.BeginEmit();
            boostTimer.StartTimer(Player.BoostDuration);
            PlaySound(boostSound);
        }
        else if (boostType == BoostType.TurboBoost )
        {
            currentBoostSpeedScale = Player.turboBoostSpeedScale;
            // TurboBoost does not start boostTimer here. turboBoostChargeTimer runs first and
            // moves the rider at half speed. Its TimerStop handler in Awake then starts a 0.5 s
            // boostTimer at scale 9. The barrier covers the charge.
            barrier.Run(1.9345f);
            boostWaves.Emit(Player.turboBoostChargeWaveInterval, Player.turboBoostChargeWaveCount, Player.turboBoostWaveMaxScale, Player.turboBoostWaveBeginColor, Player.turboBoostWaveEndColor);
            turboBoostChargeTimer.StartTimer(turboBoostChargeDuration);

            ConsumeAbility(AbilityType.TurboBoost);
        }
        else if (boostType == BoostType.RocketJump)
        {
            currentBoostSpeedScale = Player.rocketJumpSpeedScale;
            boostWaves.Emit(Player.rocketJumpWaveInterval, Player.rocketJumpWaveCount, Player.rocketJumpWaveMaxScale, Player.rocketJumpWaveBeginColor, Player.rocketJumpWaveEndColor);
            // rocketJumpDuration is 99 s, so in practice the rocket boost ends when SetFlying
            // stops boostTimer on landing.
            boostTimer.StartTimer(Player.rocketJumpDuration);

            ConsumeAbility(AbilityType.RocketJump);

            Game.SharedInstance.PlaySoundAtAllPlayers( RocketJumpSound );

            // A rocket jump counts as a take-off for doubleJumpCounter, like Jump does.
            doubleJumpCounter ++;
        }

        // Sets horizontal velocity to the facing direction times 20 times the boost scale and
        // keeps the vertical part. For Boost that is 20 × 1.5 = 30.
        Vector3 vel = transform.forward * Player.standardSpeed * currentBoostSpeedScale;
        vel.y = velocity.y;
        velocity = vel;

        return true;
    }

    public bool Jump( float jumpBias ) { return Jump( jumpBias, false ); }

    /// <summary>
    /// Returns false if dead, or if airborne without DoubleJump in use or canJumpInFlying set.
    /// Otherwise the rider takes off and jumpBias scales the upward speed.
    /// </summary>
    public bool Jump( float jumpBias, bool canJumpInFlying )
    {
        if (IsDoubleJumpUsing) {
            canJumpInFlying = true;
        }
        if (isDead || (!canJumpInFlying && isFlying)) return false;

        doubleJumpCounter ++;
        if (doubleJumpCounter == 2)
        {
            acrobat ++;
            if ( IsMainPlayer && PNetHelper.IsInternetMatch && 3 <= acrobat ) PNetHelper.UnlockAchievement( AchievementType.Acrobat );
        }

        isJumping = true;
        SetFlying( true );
        // For example, jumpBias 1 gives 0.3. UpdateRunning takes 0.4 per second away in the air,
        // so the rise stops after about 0.75 s.
        velocity.y = Player.jumpAcceleration * jumpBias;

        // Only a main player counts jumps toward JumpingMachine (5) and Grasshopper (20). That
        // main player's take-off point is also stored for the long-jump check on landing.
        if ( playerConfig.IsMainPlayer )
        {
            jumpCountInRound ++;
            jumpStartPosition = transform.position;

            if ( jumpCountInRound == 5  ) PNetHelper.UnlockAchievement( AchievementType.JumpingMachine );
            if ( jumpCountInRound == 20 ) PNetHelper.UnlockAchievement( AchievementType.Grasshopper );
        }

        hitSparks.Emit(transform.position);
        return true;
    }

    public void CommandToDieIfNotRemote()
    {
        if (currentControlMode != PlayerControlMode.RemoteControl)
        {
            CommandToDie();
        }
    }

    /// <summary>
    /// A winner cannot die: it is revived, kept Running and left under AI control. Otherwise the
    /// death is sent as a PlayerDiePacket in an open networked session under player control, or
    /// applied at once through Die.
    /// </summary>
    public void CommandToDie()
    {
        if (isWinner)
        {
            Revive();
            SetCurrentState(PlayerState.Running);
            SetWinner(true);
            return;
        }

        // If the crash comes within two frames of a turn, the rider turns back to the previous
        // heading. lastDirection holds the heading from before that turn.
        if (frameCount - 2 < frameCountWhenLastTurn)
        {
            Turn(lastDirection);
        }

        if (currentState != PlayerState.Dying)
        {
            if (Game.SharedInstance.IsHostOrClient && PNetHelper.IsGameSessionOpen && currentControlMode == PlayerControlMode.PlayerControl)
            {
                PlayerDiePacket packet = new PlayerDiePacket();
                // The killer index is sent only when the killing trail belongs to someone other
                // than the main player.
                if (killerWall != null && !killerWall.IsOfMainPlayer) packet.IndexOfKiller = killerWall.OwnerPlayer.playerConfig.PlayerIndex;
                App.SendPacketReliably(packet);
            }
            else
            {
                Die();
            }
        }
    }

    public void Die()
    {
        // Dies only once. Dead or winning riders return at once, so repeated calls from collisions
        // or packets do nothing.
        if (isWinner) return;
        if (isDead) return;

        isDead = true;

        EndBoost();

        if (currentState != PlayerState.Dying)
        {
            SetCurrentState(PlayerState.Dying);

            Game.SharedInstance.NotifyDeath(this);

            // A kill is credited when another rider dies on the main player's trail.
            if ( !IsMainPlayer && killerWall && killerWall.IsOfMainPlayer )
            {
                AppConfig.SharedInstance.AddKillCount();
            }
        }

        StopUsingItems();
        
        // Cancels the boost button on the HUD slot of this rider. In dual play that is Boost1 for
        // the main player and Boost2 for the sub player.
        if (Game.SharedInstance.IsDualPlay == false) {
            if (IsMainPlayer) Game.SharedInstance.SinglePlayHud.Boost.CancelBoost();
        }
        else {
            if (IsMainPlayer) Game.SharedInstance.DualPlayHud.Boost1.CancelBoost();
            else if (IsSubPlayer) Game.SharedInstance.DualPlayHud.Boost2.CancelBoost();
        }
    }

    /// <summary>
    /// Takes the rider out without the crash sequence: no death notification, trails removed and
    /// the bike hidden. The state becomes WaitingForNextRound unless the rider is already Dying.
    /// </summary>
    public void DieSilently()
    {
        if (isWinner) return;

        barrier.Abort();

        EndBoost();
        
        RemoveAllTrails();

        SetCurrentShowMode(PlayerShowMode.Hidden);
        
        if (currentState != PlayerState.Dying) {
            SetCurrentState(PlayerState.WaitingForNextRound);
        }

        StopUsingItems();
    }
    
    /// <summary>
    /// Moves the rider back to the pose captured in Awake, clears trails and per-round state
    /// through Reset, resets the camera, and starts the Appearing animation.
    /// </summary>
    public void Revive()
    {
        RemoveAllTrails();

        transform.position = initialPosition;
        transform.rotation = initialRotation;
        
        Reset();

        if (dedicatedCamera)
        {
            dedicatedCamera.followViewCameraWithReset();
        }

        SetCurrentControlMode(currentControlMode);
        SetCurrentShowMode(PlayerShowMode.Appearing);
    }

    /// <summary>
    /// Schedules three steps by name through Invoke. With delayTime 3 the rider stops at 2.8 s, is
    /// revived behind a 3 s barrier at 3.0 s, and runs again at 4.4 s.
    /// </summary>
    public void Respawn(float delayTime)
    {
        Invoke("RespawnStop",   delayTime - 0.2f );
        Invoke("RespawnReborn", delayTime);
        Invoke("RespawnRun",    delayTime + 1.4f );
    }

    public void CommandToTurn( int direction )
    {
        // Saved before the turn so CommandToDie can undo a turn made just before a crash.
        lastDirection = currentDirection;

        // In an open network session under player control the turn is not applied here. It is sent
        // with a predicted position and kept as the pending lastActionPacket. Other cases turn
        // immediately.
        if (!isWinner && Game.SharedInstance.IsHostOrClient && PNetHelper.IsGameSessionOpen && currentControlMode == PlayerControlMode.PlayerControl)
        {
            // Predicts where the rider will be once the expected lag has passed, so every peer can
            // apply the turn at the same spot.
            Vector3 pos = expectPosition(App.ExpectedLagTime);
            ActionPacket packet = new ActionPacket(ActionType.Turn);
            packet.X = pos.x;
            packet.Y = pos.y;
            packet.Z = pos.z;
            packet.W = direction;
            App.SendActionPacket(packet);
            lastActionPacket = packet;
        }
        else
        {
            Turn(direction);
        }
    }
    private Touch? lastTouch = null;
    private float lastTurnLeftTime;
    private float lastTurnRightTime;
    /// <summary>
    /// Base speed in units per second. Turn drops currentSpeed to 16, and UpdateRunning eases it
    /// back to this value.
    /// </summary>
    private static readonly float standardSpeed = 20;
    /// <summary>
    /// Also used as a screen-distance limit for touch debouncing in the turn commands.
    /// </summary>
    private static readonly float sparkImpactThreshhold = 10f;
    private static readonly float toleranceWithTerrain = 0.03f;
    private static readonly float jumpAcceleration = 0.3f;

    private static readonly Color turboBoostWaveBeginColor = new Color(1, 0.8f, 0.6f);
    private static readonly Color turboBoostWaveEndColor = new Color(1, 0, 0);

    private static readonly int turboBoostChargeWaveCount = 2;
    private static readonly float turboBoostChargeWaveInterval = 0.2f;
    private static readonly float turboBoostChargeDuration = 0.9345f;
    private static readonly float turboBoostDuration = 0.5f;
    private static readonly float turboBoostWaveMaxScale = 8f;

    private static readonly Color rocketJumpWaveBeginColor = new Color(0.2f, 0.2f, 0.4f);
    private static readonly Color rocketJumpWaveEndColor = new Color(0.2f, 0.3f, 0.3f);
    private static readonly int rocketJumpWaveCount = 8;
    private static readonly float rocketJumpWaveInterval = 0.2f;
    private static readonly float rocketJumpWaveMaxScale = 8f;
    private static readonly float rocketJumpDuration = 99;

    private static readonly float boostSpeedScale = 1.5f;
    private static readonly float turboBoostSpeedScale = 9f;
    private static readonly float rocketJumpSpeedScale = 2.2f;

    /// <summary>
    /// Ignores a touch within 10 units of the previous one that comes within 0.05 s of the last
    /// left turn. Returns false if not running, or if airborne without AirTurn. Direction values
    /// wrap in Turn, so currentDirection - 1 from 0 becomes 3.
    /// </summary>
    public bool CommandToTurnLeft( Touch? touch = null )
    {
        if (touch != null && lastTouch != null && (touch.Value.position - lastTouch.Value.position).magnitude <= Player.sparkImpactThreshhold ) {
            if (Time.time - lastTurnLeftTime <= 0.05f) {
                lastTouch = touch;
                return false;
            }
        }
        lastTouch = touch;
        
        if (!IsRunning) return false;
        if (!IsAirTurnUsing && isFlying) return false;
        // While a sent turn is still pending, the new turn is relative to that turn's direction.
        // Two quick lefts therefore add up to 180° instead of repeating the same 90°.
        if (lastActionPacket != null && App.SessionTime < lastActionPacket.ReservedTime)
        {
            CommandToTurn((int)lastActionPacket.W - 1);
        }
        else
        {
            CommandToTurn(currentDirection - 1);
        }
        lastTurnLeftTime = Time.time;
        return true;
    }

    public bool CommandToTurnRight( Touch? touch = null )
    {
        if (touch != null && lastTouch != null && (touch.Value.position - lastTouch.Value.position).magnitude <= Player.sparkImpactThreshhold) {
            if (Time.time - lastTurnRightTime <= 0.05f) {
                lastTouch = touch;
                return false;
            }
        }
        lastTouch = touch;

        if (!IsRunning) return false;
        if (!IsAirTurnUsing && isFlying) return false;
        if (lastActionPacket != null && App.SessionTime < lastActionPacket.ReservedTime)
        {
            CommandToTurn((int)lastActionPacket.W + 1);
        }
        else
        {
            CommandToTurn(currentDirection + 1);
        }
        lastTurnRightTime = Time.time;
        return true;
    }

    /// <summary>
    /// Refused while dead or charging a turbo boost. Without AirTurn, it is also refused when the
    /// terrain collider is not found below a point one unit above the rider. Headings are 0 to 3,
    /// in 90° steps of yaw.
    /// </summary>
    public void Turn( int direction )
    {
        if (isDead || turboBoostChargeTimer.IsRunning) return;
        RaycastHit hit;
        if (!IsAirTurnUsing && currentTerrain != null && !currentTerrain.GetComponent<Collider>().Raycast( DownRay(1), out hit, 100)) {
            return;
        }
        frameCountWhenLastTurn = frameCount;

        // Wraps any direction into 0 to 3. For example, -1 & 15 is 15, and the loop then removes 4
        // three times to give 3.
        direction = direction & 15;
        while (3 < direction)
        {
            direction -= 4;
        }
        while (direction < 0)
        {
            direction += 4;
        }

        // The first turn under Bishop fixes the diagonal side. From heading 0, turning to 1 gives
        // -1, so the yaw becomes 1×90 - 45 = 45°.
        if (actions[ActionType.Bishop].IsUsing)
        {
            if (!diagonalSign.HasValue)
            {
                if (direction - currentDirection == 1 || currentDirection - direction == 3)
                {
                    diagonalSign = -1;
                }
                else if (currentDirection - direction == 1 || direction - currentDirection == 3)
                {
                    diagonalSign = 1;
                }
            }
        }

        PlaySound(turnSound);
        // The straight segment up to the turn point is frozen into a fixed trail before the
        // heading changes.
        FixateCurrentMutableTrail();
        
        currentDirection = direction;

        transform.rotation = Quaternion.Euler(0, currentDirection * 90 + (!diagonalSign.HasValue ? 0 : 45 * diagonalSign.Value), 0);
        // Tilts the new heading to match the terrain slope.
        AdjustRotationToCurrentTerrain();
        // A turn costs 4 units per second of speed, which UpdateRunning gains back over time.
        currentSpeed = Player.standardSpeed - 4;

        // Air turns by the main player count toward Tricky. Landing resets the tally.
        if ( IsMainPlayer && isFlying && IsAirTurnUsing )
        {
            tricky ++;
            if ( PNetHelper.IsInternetMatch && 10 <= tricky ) PNetHelper.UnlockAchievement( AchievementType.Tricky );
        }
    }

    /// <summary>
    /// Each call spawns its own AudioSource copy at the rider and destroys it after the clip's
    /// length, so sounds can overlap. clip must not be null.
    /// </summary>
    public void PlaySound( AudioClip clip )
    {
        AudioSource audio = (AudioSource)Instantiate(audioSourcePrefab, transform.position, transform.rotation);
        audio.name = "SoundEffect";
        audio.clip = clip;
        audio.Play();
        Destroy(audio.gameObject, clip.length);
    }

    /// <summary>
    /// Only moves lastSessionTime forward. An older packet never moves it back.
    /// </summary>
    public void UpdateByFollowPacket(FollowPacket packet)
    {
        if (lastSessionTime < packet.ReservedTime)
        {
            lastSessionTime = packet.ReservedTime;
        }
    }

    /// <summary>
    /// Keeps lastSessionTime moving forward, then runs the packet's action if this rider has one of
    /// that type. A Turn packet also snaps the rider to the sent position before turning, so peers
    /// agree on where the corner is.
    /// </summary>
    public void ControlByPacket(ActionPacket packet)
    {
        if (lastSessionTime < packet.ReservedTime)
        {
            lastSessionTime = packet.ReservedTime;
        }
        BikeAction action;
        if (actions.TryGetValue(packet.ActionType, out action))
        {
            action.UseImmediately(new ActionParameters(packet.X, packet.Y, packet.Z, packet.W));
        }
        if (packet.ActionType == ActionType.Turn)
        {
            transform.position = new Vector3(packet.X, packet.Y, packet.Z);
            Turn((int)packet.W);
        }
    }

    /// <summary>
    /// Toggles renderers on the direct children of every tracked wall.
    /// </summary>
    public void SetSubTrailsVisible( bool value )
    {
        walls.ForEach(wall =>
                      {
                          foreach (Transform child in wall.transform)
                          {
                              child.GetComponent<Renderer>().enabled = value;
                          }
                      });
    }

    public void SetBoxVisible( bool value )
    {
        foreach (Transform child in blitzBox)
        {
            child.GetComponent<Renderer>().enabled = value;
        }
    }

    public bool IsSubPlayer {
        get { return Game.SharedInstance.SubPlayer == this; }
    }

    /// <summary>
    /// Builds the effect components and three Timers that the rest of the class relies on, then
    /// saves the spawn pose for Revive. The rider starts in Sleep control mode.
    /// </summary>
    private void Awake() {
        foreach (var action in GetComponentsInChildren<BikeAction>()) {
            // Dictionary.Add throws if two child actions share a Type.
            actions.Add(action.Type, action);
        }
        
        hitSparks    = (HitSparks)gameObject.AddComponent(typeof(HitSparks));
        boostSparks  = (BoostSparks)gameObject.AddComponent(typeof(BoostSparks));
        deathEffect  = (DeathEffect)gameObject.AddComponent(typeof(DeathEffect));
        boostWaves   = (BoostWaves)gameObject.AddComponent(typeof(BoostWaves));
        boostTimer   = (Timer)gameObject.AddComponent(typeof(Timer));
        // While any boost runs, the camera's field of view widens by 25° per second, up to 100°.
        boostTimer.TimerTick += (sender, e) => {
            if (dedicatedCamera && dedicatedCamera.GetComponent<Camera>().fieldOfView < 100) {
                dedicatedCamera.GetComponent<Camera>().fieldOfView += 25 * Time.deltaTime;
            }
        };
        // Every stop of boostTimer, whether it runs out or is stopped, goes through EndBoost.
        boostTimer.TimerStop += (sender, e) => {
            EndBoost();
        };
        turboBoostChargeTimer = (Timer)gameObject.AddComponent(typeof(Timer));
        turboBoostChargeTimer.TimerStart += (sender, e) => {
            if (dedicatedCamera) {
                dedicatedCamera.dieFollowCamera();
            }
            Game.SharedInstance.PlaySoundAtAllPlayers( TurboBoostChargeSound );
        };
        turboBoostChargeTimer.TimerTick += (sender, e) => {
            if (dedicatedCamera && dedicatedCamera.GetComponent<Camera>().fieldOfView < 100) {
                dedicatedCamera.GetComponent<Camera>().fieldOfView += 25 * Time.deltaTime;
            }
        };
        // The end of the turbo charge starts the actual 0.5 s turbo boost with heavy sparks, and
        // the camera goes back to its follow view.
        turboBoostChargeTimer.TimerStop += (sender, e) => {
            if (dedicatedCamera) {
                dedicatedCamera.followViewCamera();
            }
            hitSparks.Emit(transform.position);
            boostSparks.BeginEmit(BoostSparkType.Heavy);
            boostTimer.StartTimer(turboBoostDuration);
            Game.SharedInstance.PlaySoundAtAllPlayers( TurboBoostSound );
        };
        fallingDeathTimer = (Timer)gameObject.AddComponent(typeof(Timer));

        initialPosition = transform.position;
        initialRotation = transform.rotation;

        SetCurrentControlMode( PlayerControlMode.Sleep );
    }

    /// <summary>
    /// Fills the ability tables, waits for the bike renderer, then runs the state machine for ever.
    /// Each state coroutine returns when currentState changes, and the loop then dispatches the new
    /// state.
    /// </summary>
    private IEnumerator Start() {
        if (!Game.SharedInstance) yield break;

        foreach (AbilityType e in Enum.GetValues(typeof(AbilityType)) )
        {
            // Bishop gets no entry, so ability lookups for it throw.
            if ( e == AbilityType.Bishop ) continue;

            if ( IsMainPlayer )
            {
                // The main player and the sub player read owned item quantities, with negative
                // values clamped to 0. Any other rider gets 0 of everything.
                long c = PNetHelper.GetQuantityOfItem( e.ToItemType() );
                if (c < 0) c = 0;
                abilityCounts.Add(e, (int)c);
            }
            else if ( IsSubPlayer )
            {
                long c = PNetHelper.GetQuantityOfItem( e.ToItemType() );
                if (c < 0) c = 0;
                abilityCounts.Add(e, (int)c);
            }
            else
            {
                abilityCounts.Add(e, 0);
            }
            isAbilityUsed.Add(e, false);
        }

        if (Game.SharedInstance.MainPlayer == this) {
            AppConfig.SharedInstance.resetConsecutiveJumpCount();
        }

        Reset();
        
        // Waits a frame at a time until the bike object has a Renderer. SetPlayerConfig must have
        // created the bike by then.
        while (!bike.GetComponent<Renderer>())
        {
            yield return 0;
        }


        // The part objects are switched off, so only the bike's own renderer is drawn.
        foreach (Transform child in bike.transform) {
            child.gameObject.SetActive(false);
        }

        SetCurrentShowMode( PlayerShowMode.Hidden );

        while (true) {
            switch (currentState) {
                case PlayerState.Stopping:
                    yield return StartCoroutine(UpdateStopping());
                    break;
                case PlayerState.Running:
                    yield return StartCoroutine(UpdateRunning());
                    break;
                case PlayerState.Dying:
                    yield return StartCoroutine(UpdateDying());
                    break;
                case PlayerState.WaitingForNextRound:
                    yield return StartCoroutine(UpdateWaitingForNextRound());
                    break;
            }
        }
    }
    // Update is called once per frame
    void Update () {
        // Unlocked when AirTurn, DoubleJump and FastCharge are all in use at once in an internet
        // match.
        if (PNetHelper.IsInternetMatch && IsMainPlayer && IsAirTurnUsing && IsDoubleJumpUsing && IsFastChargeUsing) {
            PNetHelper.UnlockAchievement(AchievementType.Almighty);
        }

        // Appearing grows the bike along its length by sin(t·π/2), with t rising 2.5 per second.
        // It is full length after 0.4 s, and halfway in time the scale is about 0.71. Then the
        // mode switches to Showing.
        if (currentShowMode == PlayerShowMode.Appearing) {
            if (appearingTimer < 1) {
                appearingTimer += 2.5f * Time.deltaTime;
                bike.transform.localScale = new Vector3(1, 1, Mathf.Sin(Mathf.Min(appearingTimer, 1.0f) * Mathf.PI * 0.5f));
            } else {
                SetCurrentShowMode( PlayerShowMode.Showing );
            }
        }
        
        frameCount ++;
    }

    /// <summary>
    /// Touching terrain makes it the current ground, snaps the rider to its surface and lands.
    /// Touching another wall records an entry point for the crossing check in UpdateRunning.
    /// Nothing happens while Dying.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (currentState == PlayerState.Dying) {
            return;
        }

        if (other.tag == "Terrain") {
            currentTerrain = other.gameObject;
            AdjustToCurrentTerrain();   
            SetFlying(false);
        } else if (other.tag == "Wall") {
            Trail t = other.GetComponent<Trail>();
            // Skips objects without a Trail, and this rider's two newest segments. With trailIndex
            // 5, own trails indexed 4 and 5 are skipped.
            if (t == null || (t.OwnerPlayer == this && trailIndex - 2 < t.TrailIndex))
            {
                return;
            }
            if (t.OwnerPlayer != null)
            {
                // The entry point is pulled back to 80% of the way from the last position to the
                // wall's bounds, so the later ray starts just in front of the wall.
                wallToPoints[other.gameObject] = Vector3.Lerp(lastPosition, other.ClosestPointOnBounds(lastPosition), 0.8f);
                // A wall contact while Protector is active counts toward Immortal.
                if (IsProtectorUsing)
                {
                    immortal++;
                    if (IsMainPlayer && PNetHelper.IsInternetMatch && 5 <= immortal) PNetHelper.UnlockAchievement(AchievementType.Immortal);
                }
            }
        }
    }

    private Ray UpRay(float y)
    {
        return new Ray((transform.position + Vector3.up * y), Vector3.up);
    }

    private Ray DownRay(float y)
    {
        return new Ray((transform.position + Vector3.up * y), Vector3.down);
    }

    void OnTriggerExit(Collider other) {
        if (currentState == PlayerState.Dying) {
            return;
        }

        // Leaving a terrain trigger does not mean leaving the ground. If the terrain is still
        // found above a point one unit below the rider, the rider is snapped back onto it.
        // Otherwise the rider starts flying, unless it is already jumping.
        if (other.tag == "Terrain") {
            RaycastHit hit;
            if (other.Raycast( UpRay(-1), out hit, 100)) {
                AdjustToCurrentTerrain();
            } else if (!isJumping) {
                SetFlying( true );
            }
        } else if (other.tag == "Wall" ) {
            // Only walls that passed the entry checks are queued for removal after this frame's
            // crossing test.
            if (wallToPoints.ContainsKey(other.gameObject)) {
                collidedWalls.Add(other.gameObject);
            }
        }
    }

    private void NotifyHitWall(GameObject wall) {
        // A crash is ignored for a winner, while the barrier runs, once a killer is already
        // recorded, or for a remote-controlled rider whose death comes from the network.
        if (isWinner || barrier.IsRunning || killerWall || currentControlMode == PlayerControlMode.RemoteControl)
        {
            return;
        }

        hitSparks.Emit(transform.position);
        PlaySound(crashSound);

        Trail trail = (Trail)wall.GetComponent(typeof(Trail));
        // A main player who crashes in mid-air loses the consecutive-jump streak.
        if (playerConfig.IsMainPlayer && isFlying)
        {
            AppConfig.SharedInstance.resetConsecutiveJumpCount();
        }
        killerWall = trail;
        CommandToDie();
    }

    /// <summary>
    /// Collisions happen only after UpdateDying turns physics on. Each impact faster than 10 gives
    /// one spark and one random spark sound at the first contact point.
    /// </summary>
    void OnCollisionEnter(Collision collisionInfo) {
        if (currentState == PlayerState.Dying) {
            if (Player.sparkImpactThreshhold < collisionInfo.relativeVelocity.magnitude) {
                foreach (ContactPoint contact in collisionInfo.contacts) {
                    hitSparks.Emit(contact.point);
                    PlaySound(sparkSounds[UnityEngine.Random.Range(0, sparkSounds.Length)]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Leaving the terrain collider physically means the rider is airborne.
    /// </summary>
    void OnCollisionExit(Collision collisionInfo) {
        if (collisionInfo.gameObject.tag == "Terrain") {
            currentTerrain = null;
            SetFlying (true);
        }
    }

    private void EndBoost()
    {
        // A main player who got three or more kills during the boost unlocks BoostKing. The -1
        // marks the boost as already checked.
        if (playerConfig.IsMainPlayer && 0 <= killCountWhenBoostStart)
        {
            int killCount = AppConfig.SharedInstance.numOfKill - killCountWhenBoostStart;
            if (3 <= killCount) PNetHelper.UnlockAchievement(AchievementType.BoostKing);
            killCountWhenBoostStart = -1;
        }

        boostSparks.EndEmit();
        // Stopping the timer here also fires its TimerStop handler, which calls EndBoost again.
        // The second pass finds the baseline already at -1.
        boostTimer.StopTimer();
        currentBoostSpeedScale = 1;
        if (dedicatedCamera) {
            dedicatedCamera.instantClosing = 1f;
        }
    }

    /// <summary>
    /// Resets every BikeAction below this object, the jump counter and the Bishop diagonal, stops
    /// the long-ability effects, and clears this rider's hexes on the single-play HUD.
    /// </summary>
    void StopUsingItems()
    {
        foreach (BikeAction action in GetComponentsInChildren<BikeAction>())
        {
            action.Reset();
        }
        doubleJumpCounter = 0;
        diagonalSign = null;
        ClearLongAbilities();
        Game.SharedInstance.SinglePlayHud.Player.ClearHexes( playerConfig.PlayerIndex );
    }

    private void SetCurrentShowMode( PlayerShowMode value )
    {
        // Nothing happens until the bike and its renderer exist, or when the mode is unchanged, so
        // Appearing is not restarted by a repeated set.
        if (bike == null || bike.GetComponent<Renderer>() == null || currentShowMode == value) return;

        currentShowMode = value;
        if ( currentShowMode == PlayerShowMode.Showing )
        {
            bike.GetComponent<Renderer>().enabled = true;
            bike.GetComponent<Renderer>().material = gameLitMaterial;
            blitzBox.gameObject.SetActive(true);
            teleportBox.GetComponent<Renderer>().enabled = true;
        }
        else if ( currentShowMode == PlayerShowMode.Appearing )
        {
            bike.GetComponent<Renderer>().enabled = true;
            bike.GetComponent<Renderer>().material = gameLitMaterial;
            blitzBox.gameObject.SetActive(true);
            teleportBox.GetComponent<Renderer>().enabled = true;
            // Appearing starts with zero length. Update grows the bike while the teleport box
            // plays its TeleportOut animation.
            appearingTimer = 0;
            bike.transform.localScale = new Vector3(1, 1, 0);
            teleportBox.GetComponent<Animation>().Stop();
            teleportBox.GetComponent<Animation>().Play("TeleportOut");
        }
        else if ( currentShowMode == PlayerShowMode.Hidden )
        {
            bike.GetComponent<Renderer>().enabled = false;
            blitzBox.gameObject.SetActive(false);
            teleportBox.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Copies the shared materials for this rider, builds the bike from the configured parts, and
    /// attaches the aura. It should run once per rider, since every call creates a new Bike object
    /// and new materials.
    /// </summary>
    private void SetPlayerConfig( PlayerConfig value )
    {
        playerConfig = value;
        name = value.PlayerName;

        GetComponent<Rigidbody>().centerOfMass = new Vector3(0f, 0.6f, 0f);
        
        gameUnlitMaterial = new Material(Game.SharedInstance.TronTrailMaterial);
        // Each color index shifts the texture by 8/512. Index 3, for example, gives an offset of
        // 24/512 ≈ 0.047.
        gameUnlitMaterial.mainTextureOffset += new Vector2(8 * (int)playerConfig.PlayerColorIndex / 512.0f, 0);

        gameLitMaterial = new Material(Game.SharedInstance.GameLitMaterial);
        gameLitMaterial.mainTextureOffset += new Vector2(8 * (int)playerConfig.PlayerColorIndex / 512.0f, 0);

        gameLitAlphaBlendedMaterial = new Material(Game.SharedInstance.GameLitAlphaBlendedMaterial);
        gameLitAlphaBlendedMaterial.mainTextureOffset += new Vector2(8 * (int)playerConfig.PlayerColorIndex / 512.0f, 0);
        
        bike = new GameObject("Bike");
        bike.transform.parent = transform;
        bike.transform.position = transform.position;
        // The bike is turned 180° about y. Forward and GetMoveDirection undo this by negating its
        // axes.
        bike.transform.rotation = transform.rotation * Quaternion.Euler(0, 180, 0);
        bike.layer = gameObject.layer;

        foreach (Transform child in blitzBox) {
            child.GetComponent<Renderer>().material = gameUnlitMaterial;
        }

        BikeModelQuality quality = BikeModelQuality.Standard;

        GameObject body = (GameObject)Instantiate(LB2Resources.BikeBody(quality, value.BikeConfig.BodyType));
        body.transform.parent   = bike.transform;
        // The position of each prefab part is taken as an offset from the bike, turned with the
        // bike's rotation.
        body.transform.position = bike.transform.position + bike.transform.rotation * body.transform.position;
        body.transform.rotation = body.transform.rotation * bike.transform.rotation;
        
        // Special bodies come as one piece. Other bodies also get a frame, tire and wheel.
        if (!BikeHelper.IsSpecialBody(value.BikeConfig.BodyType.ToPart()))
        {
            GameObject frame = (GameObject)Instantiate(LB2Resources.BikeFrame(quality));
            frame.transform.parent   = bike.transform;
            frame.transform.position = bike.transform.position + bike.transform.rotation * frame.transform.position;
            frame.transform.rotation = frame.transform.rotation * bike.transform.rotation;

            GameObject tire  = (GameObject)Instantiate(LB2Resources.BikeTire (quality, value.BikeConfig.TireType));
            tire.transform.parent    = bike.transform;
            tire.transform.position  = bike.transform.position + bike.transform.rotation * tire.transform.position;
            tire.transform.rotation  = tire.transform.rotation * bike.transform.rotation;

            GameObject wheel = (GameObject)Instantiate(LB2Resources.BikeWheel(quality, value.BikeConfig.WheelType));
            wheel.transform.parent   = bike.transform;
            wheel.transform.position = bike.transform.position + bike.transform.rotation * wheel.transform.position;
            wheel.transform.rotation = wheel.transform.rotation * bike.transform.rotation;
        }

        // All part renderers start hidden with the lit material and move to the Player layer.
        foreach (Transform child in bike.transform) {
            foreach (Renderer r in child.GetComponentsInChildren(typeof(Renderer))) {
                r.enabled    = false;
                r.material   = gameLitMaterial;
                r.gameObject.layer = LayerMask.NameToLayer("Player");
            }
        }

        // The merger gets the lit material and an empty list of mesh filters.
        MeshMerger merger = (MeshMerger)bike.AddComponent(typeof(MeshMerger));
        merger.meshFilters = new MeshFilter[0];
        merger.material = gameLitMaterial;

        GameObject auraParent = new GameObject("AuraEnabler");
        auraParent.transform.parent = transform;
        auraParent.transform.localPosition = Vector3.zero;
        auraParent.transform.localScale = Vector3.one;
        auraParent.transform.localRotation = Quaternion.identity;

        AuraEnabler auraEnabler = auraParent.AddComponent<AuraEnabler>();

        GameObject aura = (GameObject)Instantiate(LB2Resources.BikeAura(value.BikeConfig.AuraType));
        aura.transform.parent = auraEnabler.transform;
        aura.transform.position = bike.transform.position + bike.transform.rotation * aura.transform.position;
        aura.transform.rotation = aura.transform.rotation * bike.transform.rotation;

        auraEnabler.Setup(this, aura);
    }

    private void RespawnStop() {
        SetCurrentState( PlayerState.Stopping );
    }

    private void RespawnReborn() {
        // isDead is cleared before Revive so the rider can act again, and the 3 s barrier makes it
        // immune to wall hits meanwhile.
        isDead = false;
        Revive();
        barrier.Run(3);
        if (dedicatedCamera) {
            dedicatedCamera.sleep();
            dedicatedCamera.GetComponent<Animation>().Play("Starting");
        }
    }

    private void RespawnRun() {
        if (dedicatedCamera) {
            dedicatedCamera.GetComponent<Animation>().Stop();
            dedicatedCamera.followViewCamera();
        }
        SetCurrentState( PlayerState.Running );
    }

    private void SetWinner( bool value )
    {
        isWinner = value;
        // A winner is handed to AI control.
        if ( isWinner && currentControlMode != PlayerControlMode.AIControl )
        {
            SetCurrentControlMode( PlayerControlMode.AIControl );
        }
    }

    /// <summary>
    /// Looks for the terrain surface with a ray down from 10 units above the rider, then with a ray
    /// up from 10 units below. The rider is set 0.03 below the hit point, then tilted to the
    /// terrain.
    /// </summary>
    private void AdjustToCurrentTerrain()
    {
        if (currentTerrain != null)
        {
            RaycastHit hit;
            if ( currentTerrain.GetComponent<Collider>().Raycast( DownRay(10), out hit, 100 ) || currentTerrain.GetComponent<Collider>().Raycast( UpRay(-10), out hit, 100 ) )
            {
                Vector3 pos = transform.position;
                pos.y = hit.point.y - toleranceWithTerrain;
                transform.position = pos;
                AdjustRotationToCurrentTerrain();
            }
        }
    }

    /// <summary>
    /// The cross product of the rider's right axis and the terrain's up axis gives a forward
    /// direction along the terrain surface that keeps the current heading.
    /// </summary>
    private void AdjustRotationToCurrentTerrain()
    {
        if (currentTerrain != null)
        {
            transform.rotation =
            Quaternion.LookRotation(
                                    Vector3.Cross(
                                                  transform.rotation * Vector3.right,
                                                  currentTerrain.transform.rotation * Vector3.up
                                                  )
                                    );
        }
    }

    private void SetCurrentControlMode( PlayerControlMode controlMode )
    {
        // Only a real change acts. AI mode starts the controller's battle, and any other mode
        // suspends it.
        if (currentControlMode != controlMode) {
            currentControlMode = controlMode;
            if (currentControlMode == PlayerControlMode.AIControl) {
                aiController.battle();
            }
            else {
                aiController.suspend();
            }
        }
    }

    /// <summary>
    /// The first call creates 10 inactive fixed trails. Later calls add 5 more, but only once the
    /// pool is empty.
    /// </summary>
    private void FillFixedTrailPool()
    {
        int fillCount;
        if (fixedTrailPool == null) {
            fixedTrailPool = new List<GameObject>();
            fillCount = 10;
        } else {
            fillCount = 5;
        }
        if (fixedTrailPool.Count <= 0) {
            for (int i = 0; i < fillCount; i++) {
                Trail trail = (Trail)Instantiate(FixedTrailPrefab, transform.position, transform.rotation);
                trail.gameObject.SetActive(false);
                fixedTrailPool.Add(trail.gameObject);
            }
        }
    }

    /// <summary>
    /// Takes the last pooled trail and tracks it as a wall. It stays inactive until
    /// FixateCurrentMutableTrail places and shows it.
    /// </summary>
    private Trail CreateFixedTrail()
    {
        FillFixedTrailPool();

        GameObject newTrail = fixedTrailPool[fixedTrailPool.Count - 1];
        fixedTrailPool.RemoveAt(fixedTrailPool.Count - 1);
        walls.Add(newTrail);
        return (Trail)newTrail.GetComponent(typeof(Trail));
    }

    /// <summary>
    /// Updates the previous jump trail one last time at the current transform, then starts a new
    /// one from here with this rider's unlit material.
    /// </summary>
    private void BeginJumpTrail()
    {
        if (currentJumpTrail != null) {
            currentJumpTrail.update(transform);

            if (currentJumpTrail.subTrail != null) {
                currentJumpTrail.subTrail.update(transform);
            }
        }
        currentJumpTrail = (JumpTrail)Instantiate( jumpTrailPrefab, Vector3.zero, Quaternion.identity );
        currentJumpTrail.OwnerPlayer    = this;
        currentJumpTrail.referenceMesh  = JumpTrailReferenceMesh.sharedMesh;
        currentJumpTrail.PlayerIndex    = playerConfig.PlayerIndex;
        
        currentJumpTrail.update( transform );
        currentJumpTrail.GetComponent<Renderer>().material = gameUnlitMaterial;

        if (currentJumpTrail.subTrail != null) {
            currentJumpTrail.subTrail.update(transform);
            currentJumpTrail.subTrail.GetComponent<Renderer>().material = gameUnlitMaterial;
        }
    }

    /// <summary>
    /// Updates the jump trail at the current transform, then drops the reference so later updates
    /// go to the next trail.
    /// </summary>
    private void EndJumpTrail()
    {
        if (currentJumpTrail != null) {
            currentJumpTrail.update(transform);

            if (currentJumpTrail.subTrail != null) {
                currentJumpTrail.subTrail.update(transform);
            }
        }
        currentJumpTrail = null;
    }

    private void SetCurrentState( PlayerState state )
    {
        if (currentState != state) {
            currentState = state;
        }
    }

    /// <summary>
    /// Called on every rider so that none keeps a reference to a trail about to be destroyed. That
    /// includes a killerWall pointing at one.
    /// </summary>
    private void RemoveWalls(List<GameObject> list)
    {
        list.ForEach(wall => {
                if (killerWall != null && wall == killerWall.gameObject)
                    killerWall = null;
                walls.Remove(wall);
                wallToPoints.Remove(wall);
                collidedWalls.Remove(wall);
            });
    }

    /// <summary>
    /// Collects this rider's active walls, fades out its jump trails, removes the walls from every
    /// rider's tracking lists, and only then destroys them. Inactive objects are skipped and stay
    /// alive.
    /// </summary>
    private void RemoveAllTrails() {
        trailsShouldRemove.Clear();
        
        walls.Clear();

        if (currentMutableTrail != null) {
            // The mutable trail is destroyed even while inactive, so UpdateRunning makes a new one
            // the next time the rider runs.
            trailsShouldRemove.Add(currentMutableTrail.gameObject);
            currentMutableTrail = null;
        }
        currentJumpTrail = null;

        foreach (GameObject wall in GameObject.FindGameObjectsWithTag("Wall")) {
            if (!wall.activeSelf) continue;
            Trail trail = (Trail)wall.GetComponent(typeof(Trail));
            if (trail != null && trail.OwnerPlayer == this) {
                trailsShouldRemove.Add(wall);
            }
            JumpTrail jTrail = (JumpTrail)wall.GetComponent(typeof(JumpTrail));
            if (jTrail != null && jTrail.OwnerPlayer == this) {
                jTrail.fadeOut();
            }
        }
        foreach (Player p in Game.SharedInstance.Players) {
            p.RemoveWalls(trailsShouldRemove);
        }

        foreach (GameObject g in trailsShouldRemove) {
            Destroy(g);
        }
    }

    public void RemoveTrails()
    {
        RemoveAllTrails();
    }

    /// <summary>
    /// Returns the rider to a fresh-round baseline with no boost, no trails, no terrain, no killer
    /// and no winner. Physics goes back to a kinematic trigger, the trail pool is refilled, and
    /// currentDirection is worked out again from the current yaw.
    /// </summary>
    private void Reset() {
        lastActionPacket = null;
        EndBoost();

        RemoveTrails();
        wallToPoints.Clear();
        walls.Clear();

        currentTerrain = null;
        isJumping = false;
        isDead = false;
        fallingDeathFlag = false;
        killerWall = null;
        jumpCountInRound = 0;
        boostCountInRound = 0;
        // Outside internet matches each ability is usable once a round, so the marks are cleared.
        foreach (AbilityType abilityType in new List<AbilityType>(isAbilityUsed.Keys)) isAbilityUsed[abilityType] = false;
        lastSessionTime = App.SessionTime;

        trailIndex = 0;
        // Physics is off while alive. UpdateRunning moves the transform directly, and UpdateDying
        // turns physics back on.
        IsPhysicsEnabled = false;
        SetWinner(false);

        GetComponent<Collider>().isTrigger = true;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;

        FillFixedTrailPool();
        lastTrailPosition = transform.position;

        boostTimer.StopTimer();
        barrier.Abort();

        teleportBox.SetActive(true);
        
        rotationToDir();

        GetComponent<Rigidbody>().WakeUp();
        foreach (BikeAction action in GetComponents<BikeAction>())
        {
            action.Reset();
        }

        SetSubTrailsVisible( true );
        SetBoxVisible      ( true );

        hitSparks.Clear();
        StopUsingItems();
    }

    /// <summary>
    /// Rounds the yaw to the nearest 90° heading. A yaw of 90 gives (90 + 45) / 90 = 1.5, truncated
    /// to 1, and a yaw of 0 gives 0.
    /// </summary>
    private void rotationToDir() {
        float angle = transform.rotation.eulerAngles.y;

        while ( angle < 0 ) {
            angle += 360;
        }
        while ( angle > 360 ) {
            angle -= 360;
        }

        angle += 45;

        currentDirection = (int)(angle / 90);
    }

    /// <summary>
    /// Holds the rider in place with the AI suspended. A visible rider that is in the air sinks 1
    /// unit per second.
    /// </summary>
    private IEnumerator UpdateStopping() {
        aiController.suspend();
        GetComponent<Rigidbody>().useGravity = false;

        while (currentState == PlayerState.Stopping) {
            if (isFlying && bike.GetComponent<Renderer>() != null && bike.GetComponent<Renderer>().enabled) {
                transform.position += Vector3.down * Time.deltaTime;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Makes a new mutable trail and then moves the rider every frame while Running. It works out
    /// speed and slowdowns, applies gravity and fall-death rules, checks wall crossings, and then
    /// commits the position and stretches the trail.
    /// </summary>
    private IEnumerator UpdateRunning() {
        currentMutableTrail = (MutableTrail)Instantiate( MutableTrailPrefab, transform.position, transform.rotation * Quaternion.Euler(0, 180, 0) );
        currentMutableTrail.OwnerPlayer = this;
        Array.ForEach( currentMutableTrail.GetComponentsInChildren<Renderer>(), r => {
            r.material = gameUnlitMaterial;
        } );
        walls.Add( currentMutableTrail.gameObject );

        // AI control, or a player-controlled rider with the dummyPlayer preference above 0, lets
        // the AI drive. Remote riders are only suspended.
        if ( currentControlMode == PlayerControlMode.AIControl || ( PlayerPrefs.GetInt( "dummyPlayer", 0 ) > 0 && currentControlMode == PlayerControlMode.PlayerControl ) )
        {
            aiController.battle();
        }
        else if ( currentControlMode == PlayerControlMode.RemoteControl )
        {
            aiController.suspend();
        }

        teleportBox.SetActive(false);
        currentSpeed = Player.standardSpeed;
        float hitTimer = 0;
        while (currentState == PlayerState.Running) {
            hitTimer -= Time.deltaTime;

            // After a turn the speed closes the gap to 20 by the gap times deltaTime each frame,
            // then snaps to 20 once within 0.01. From 16, the first 1/30 s frame adds about 0.13.
            float speedDiff = Player.standardSpeed - currentSpeed;
            if (0.01f < speedDiff) {
                currentSpeed += speedDiff * Time.deltaTime;
            }
            else {
                currentSpeed = Player.standardSpeed;
            }

            if (!IsPhysicsEnabled) {
                float yVelocity = velocity.y;
                float moveDist = currentSpeed * Time.deltaTime;

                // A peer's rider with no new packet for over 0.6 s of session time slows linearly.
                // At 1.0 s it moves 60% of the distance, and from 1.6 s it stops.
                if ( !isWinner && playerConfig.PlayerIndex != GamePacket.CurrentPeerIndex && PNetHelper.IsGameSessionOpen && Game.EnableToProceedActionPackets)
                {
                    float elapsedTime = App.SessionTime - lastSessionTime;
                    if (elapsedTime > 0.6f)
                    {
                        float ratio = 1f - (elapsedTime - 0.6f);
                        if (ratio < 0) ratio = 0;
                        moveDist *= ratio;
                    }
                }

                // Turbo boost after charging moves 9 times as far, the charge itself halves speed,
                // and other boosts use their own scale. SlowDown halves the result again.
                if (boostTimer.IsRunning && lastBoostType == BoostType.TurboBoost) {
                    moveDist *= currentBoostSpeedScale;
                } else if (turboBoostChargeTimer.IsRunning) {
                    moveDist *= 0.5f;
                } else if (boostTimer.IsRunning) {
                    moveDist *= currentBoostSpeedScale;
                }

                if ( GetAction( ActionType.SlowDown ).IsUsing )
                {
                    moveDist *= 0.5f;
                }

                velocity = GetMoveDirection() * moveDist;

                // Airborne riders fall: vertical speed drops 0.4 per second. Only locally driven
                // riders check the fall-death rules.
                if (isFlying) {
                    yVelocity += -0.4f * Time.deltaTime;
                    if (currentControlMode != PlayerControlMode.RemoteControl)
                    {
                        // The fall-death grace period is over, so the rider dies and this
                        // coroutine ends.
                        if (fallingDeathFlag && fallingDeathTimer.IsStopped) {
                            CommandToDie();
                            yield break;
                        } else if (!fallingDeathFlag && (transform.position.x < Game.SharedInstance.MapBounds.min.x || Game.SharedInstance.MapBounds.max.x < transform.position.x ||
                                                         transform.position.z < Game.SharedInstance.MapBounds.min.z || Game.SharedInstance.MapBounds.max.z < transform.position.z)) {
                            fallingDeathFlag = true;
                            fallingDeathTimer.StartTimer(0.5f);
                        }
                        if (!fallingDeathFlag) {
                            if (transform.position.y < Game.SharedInstance.MapBounds.min.y) {
                                fallingDeathFlag = true;
                                fallingDeathTimer.StartTimer(0.5f);
                            }
                        }
                        // Every 0.5 s a void check runs: if layer-28 geometry lies above but not
                        // below, the rider is over a hole and the fall-death countdown starts.
                        if (hitTimer <= 0) {
                            RaycastHit hit;
                            if (!fallingDeathFlag && Physics.Raycast( UpRay(1), out hit, 100, 1 << 28 ) && !Physics.Raycast( DownRay(1), out hit, 100, 1 << 28 )) {
                                fallingDeathFlag = true;
                                fallingDeathTimer.StartTimer(0.5f);
                            }
                            hitTimer = 0.5f;
                        }
                    }
                } else if (hitTimer <= 0) {
                    RaycastHit hit;
                    if (!Physics.Raycast( DownRay(1), out hit, 100, 1 << 28 )) {
                        SetFlying(true);
                    }
                    hitTimer = 0.5f;
                }

                Vector3 pos = transform.position + velocity;
                // Vertical motion is scaled as if by 30 steps a second. A jump speed of 0.3 rises
                // about 9 units per second at first.
                pos.y += yVelocity * 30 * Time.deltaTime;
                velocity.y = yVelocity;

                // For each touched wall, a ray from its entry point to the new position, both
                // raised 0.2, tests whether the wall lies between them. The first hit kills, and
                // only that wall's entry is dropped this frame.
                if (0 < wallToPoints.Count) {
                    Collider hitCollider = null;
                    foreach  (var pair in wallToPoints ) {
                        GameObject wall = pair.Key;
                        Vector3 wallPos = pair.Value;
                        Vector3 nowPos = pos;
                        nowPos.y += 0.2f;
                        Vector3 lastPos = new Vector3(wallPos.x, wallPos.y + 0.2f, wallPos.z);
                        Vector3 dir = nowPos - lastPos;
                        float distance = dir.magnitude;
                        dir.Normalize();

                        RaycastHit hit;
                        if (wall.GetComponent<Collider>().Raycast( new Ray( lastPos, dir ), out hit, distance ) ) {
                            NotifyHitWall(wall);
                            hitCollider = wall.GetComponent<Collider>();
                            break;
                        }
                    }
                    if (hitCollider != null) {
                        wallToPoints.Remove(hitCollider.gameObject);
                    }
                }
                // Walls exited this frame leave the map only after their final crossing test
                // above.
                if (0 < collidedWalls.Count) {
                    collidedWalls.ForEach(wall => {
                            wallToPoints.Remove(wall);
                        });
                    collidedWalls.Clear();
                }
                // NotifyHitWall may have changed the state, so the position is committed, the
                // distance counted and the trail stretched only if the rider is still Running.
                if (IsRunning) {
                    if (!isWinner && playerConfig.IsMainPlayer) AppConfig.SharedInstance.AddTotalDistance(moveDist);
                    lastPosition = transform.position;
                    transform.position = pos;

                    UpdateCurrentTrail();
                }
            }
            yield return 0;
        }
    }

    private IEnumerator UpdateWaitingForNextRound() {
        aiController.suspend();
        while (currentState == PlayerState.WaitingForNextRound) {
            yield return 0;
        }
    }

    /// <summary>
    /// Plays the crash in three phases, each ending early if the state changes. First the rider's
    /// walls shrink over 0.4 s. Then the bike fades over 3 s and emits its death effect once it has
    /// come to rest. Last, the bike is hidden until the state moves on.
    /// </summary>
    private IEnumerator UpdateDying() {
        aiController.suspend();
        if (currentJumpTrail != null) {
            currentJumpTrail.update(transform);  // fixed last trail.
        }
        if (dedicatedCamera) {
            // A mid-air crash always uses the crash camera. A ground crash picks the crash or
            // follow camera with even odds.
            if (isFlying || UnityEngine.Random.Range(0, 100) < 50 ) {
                dedicatedCamera.crashViewCamera();
            }
            else {
                dedicatedCamera.dieFollowCamera();
            }
        }
        IsPhysicsEnabled = true;
        GetComponent<Collider>().isTrigger = false;
        GetComponent<Rigidbody>().freezeRotation = false;
        if (isFlying) {
            GetComponent<Rigidbody>().AddTorque( UnityEngine.Random.onUnitSphere * 4000, ForceMode.VelocityChange );
            // The last per-frame displacement divided by deltaTime gives a speed, which is raised
            // by 1.5 so the bike keeps flying forward.
            GetComponent<Rigidbody>().velocity = velocity * ( 1 / Time.deltaTime ) * boostSpeedScale;
        }
        else {
            GetComponent<Rigidbody>().AddRelativeTorque( Quaternion.Euler( 0, UnityEngine.Random.Range( -45f, 45f ), 0 ) * Vector3.right * 2000, ForceMode.VelocityChange );
            GetComponent<Rigidbody>().AddForce( Vector3.up * UnityEngine.Random.Range(7f, 10f) + Forward * 35, ForceMode.Impulse );
        }
        GetComponent<Rigidbody>().useGravity = true;

        float timeForShow = 0.4f;
        while (currentState == PlayerState.Dying) {
            // Wall height follows 2.5 times the time left, so it goes from 1.0 down to 0 over the
            // 0.4 s.
            walls.ForEach(wall => {
                Vector3 localScale = wall.transform.localScale;
                localScale.y = 2.5f * timeForShow;
                wall.transform.localScale = localScale;
            });

            if (currentJumpTrail != null) {
                currentJumpTrail.update(transform);
            }

            timeForShow -= Time.deltaTime;
            if (timeForShow < 0) {
                break;
            }
            yield return 0;
        }

        if (currentState != PlayerState.Dying) {
            yield break;
        }
        
        // Once the walls have shrunk they are destroyed, and the jump trail is dropped.
        RemoveAllTrails();
        currentJumpTrail = null;
        EndJumpTrail();

        timeForShow = 3f;
        Vector3 lastPos = Vector3.zero;
        bool isDeathEffectEmitted = false;
        float opacity = 1;
        bike.GetComponent<Renderer>().material = gameLitAlphaBlendedMaterial;
        bike.GetComponent<Renderer>().material.color = Color.white;

        while (currentState == PlayerState.Dying) {
            timeForShow -= Time.deltaTime;
            Vector3 delta = lastPos - transform.position;
            // The death effect fires once, on the first frame the bike moves less than 0.01 units,
            // that is less than 0.0001 in squared length.
            if ( !isDeathEffectEmitted && delta.sqrMagnitude < 0.0001f ) {
                deathEffect.Emit(transform.position);
                isDeathEffectEmitted = true;
            }
            bike.GetComponent<Renderer>().material.color = Color.white * opacity;
            bike.GetComponent<Renderer>().material.SetColor( "_EmissiveColor", Color.white * ( 1f - opacity ) );
            // Opacity falls 0.34 per second from 1, reaching 0 just before the 3 s phase ends,
            // while the emissive glow rises to match.
            opacity -= 0.34f * Time.deltaTime;
            opacity = Mathf.Max( opacity, 0.0f );
            lastPos = transform.position;
            if (timeForShow < 0) {
                break;
            }
            yield return 0;
        }

        if (currentState != PlayerState.Dying) {
            yield break;
        }

        SetCurrentShowMode(PlayerShowMode.Hidden);

        while (currentState == PlayerState.Dying) {
            yield return 0;
        }
    }

    /// <summary>
    /// Freezes the current straight run into a fixed trail. If the rider has not moved in x or z
    /// since the segment began, only the start point is updated and no trail is made.
    /// </summary>
    private void FixateCurrentMutableTrail()
    {
        if (lastTrailPosition.x == transform.position.x && lastTrailPosition.z == transform.position.z) {
            lastTrailPosition = transform.position;
            return;
        }

        if (!IsPhysicsEnabled)
        {
            // While kinematic, the mutable trail is first stretched to the exact current position.
            UpdateCurrentTrail();
        }

        if (currentMutableTrail != null && currentMutableTrail.gameObject.activeSelf) {
            // The fixed copy is a box from lastTrailPosition to here. From (0,0,0) to (0,0,10), it
            // gets z-scale 10 and is centered at (0, h/2, 5). It keeps the mutable trail's index.
            Trail fixedTrail = CreateFixedTrail();
            float distance = Vector3.Distance(lastTrailPosition, transform.position);
            fixedTrail.transform.localScale = new Vector3(currentMutableTrail.transform.localScale.x, currentMutableTrail.transform.localScale.y, distance);
            Vector3 pos = (lastTrailPosition + transform.position) / 2;
            pos.y += currentMutableTrail.transform.localScale.y / 2;
            fixedTrail.transform.position = pos;
            // The mutable trail's rotation is copied only on the ground. In the air the pooled
            // trail keeps the rotation it was created with.
            if (!isFlying) {
                fixedTrail.transform.rotation = currentMutableTrail.transform.rotation;
            }
            fixedTrail.OwnerPlayer = this;
            fixedTrail.TrailIndex = currentMutableTrail.TrailIndex;
            fixedTrail.gameObject.SetActive(true);
            Array.ForEach( fixedTrail.GetComponentsInChildren<Renderer>(), r => {
                r.material = gameUnlitMaterial;
            } );
            // The mutable trail is hidden until UpdateCurrentTrail switches it back on with a new
            // index after landing or the next frame on the ground.
            currentMutableTrail.gameObject.SetActive(false);
        }
        lastTrailPosition = transform.position;
    }

    /// <summary>
    /// Steps ahead in fixed 1/30 s increments at the current speed, applying the boost scale only
    /// for the boost time left. When a sent turn is still pending, it starts from that turn's
    /// position and heading and counts its remaining delay against afterTime.
    /// </summary>
    private Vector3 expectPosition(float afterTime)
    {
        float unit = 1.0f / 30;
        float boost = boostTimer.TimeToStop;
        Vector3 pos = transform.position;
        Vector3 dir = GetMoveDirection();
        if (lastActionPacket != null && App.SessionTime < lastActionPacket.ReservedTime)
        {
            pos = new Vector3(lastActionPacket.X, lastActionPacket.Y, lastActionPacket.Z);
            int direction = (int)lastActionPacket.W;
            direction = direction & 15;
            while (3 < direction)
            {
                direction -= 4;
            }
            while (direction < 0)
            {
                direction += 4;
            }
            dir = Quaternion.Euler(0, direction * 90, 0) * Vector3.forward;
            afterTime -= (lastActionPacket.ReservedTime - App.SessionTime);
        }
        // One step is removed first, so a lag up to 1/30 s predicts no movement. Each further step
        // adds currentSpeed/30, which is about 0.67 units at 20.
        afterTime -= unit;
        while (afterTime > 0)
        {
            float distance = currentSpeed * 1.0f / 30;
            if (0 < boost)
            {
                distance *= currentBoostSpeedScale;
                boost -= unit;
                if (boost < 0) boost = 0;
            }
            pos += dir * distance;
            afterTime -= unit;
        }
        return pos;
    }

    /// <summary>
    /// The jump trail follows only while airborne. An active mutable trail stretches from
    /// lastTrailPosition to here, and its rotation follows the rider only on the ground.
    /// </summary>
    private void UpdateCurrentTrail()
    {
        if (currentJumpTrail != null && isFlying) {
            currentJumpTrail.update(transform);
        }

        if (currentMutableTrail != null) {
            if (currentMutableTrail.gameObject.activeSelf) {
                currentMutableTrail.transform.localScale = new Vector3( currentMutableTrail.transform.localScale.x, currentMutableTrail.transform.localScale.y, Vector3.Distance( lastTrailPosition, transform.position ) );

                Vector3 pos = ( lastTrailPosition + transform.position ) / 2;
                pos.y += currentMutableTrail.transform.localScale.y / 2;
                currentMutableTrail.transform.position = pos;
                if ( !isFlying )
                {
                    currentMutableTrail.transform.rotation = transform.rotation;
                }
            }
            else if ( !isFlying )
            {
                // On the ground again, the hidden mutable trail restarts at zero length with the
                // next trailIndex.
                currentMutableTrail.gameObject.SetActive(true);
                currentMutableTrail.TrailIndex = ++trailIndex;

                Vector3 pos = transform.position;
                pos.y += currentMutableTrail.transform.localScale.y / 2;
                currentMutableTrail.transform.position = pos;
                currentMutableTrail.transform.rotation = transform.rotation;
                currentMutableTrail.transform.localScale = new Vector3(currentMutableTrail.transform.localScale.x, currentMutableTrail.transform.localScale.y, 0);
            }
        }
    }

    /// <summary>
    /// Landing always cancels a pending fall death. Only a real change of flying state freezes the
    /// current trail and runs the take-off or landing steps.
    /// </summary>
    private void SetFlying( bool value )
    {
        if (!value && fallingDeathFlag) {
            fallingDeathTimer.StopTimer();
            fallingDeathFlag = false;
        }

        if (isFlying != value) {
            FixateCurrentMutableTrail();

            isFlying = value;
            if (value) {
                // Leaving the ground without jumping still counts as a take-off. Any pending sent
                // turn is dropped, because air turns follow other rules.
                if (!isJumping) {
                    doubleJumpCounter++;
                }
                lastActionPacket = null;
                if (IsRunning) {
                    BeginJumpTrail();
                    PlaySound(jumpSound);
                    if (dedicatedCamera) {
                        dedicatedCamera.followByUnderViewCamera();
                    }
                }
            }
            else {
                doubleJumpCounter = 0;
                tricky = 0;
                if (Game.SharedInstance.IsDualPlay == false) {
                    if (IsMainPlayer) Game.SharedInstance.SinglePlayHud.Jump.Land();
                }
                else {
                    if (IsMainPlayer) Game.SharedInstance.DualPlayHud.Jump1.Land();
                    else if (IsSubPlayer) Game.SharedInstance.DualPlayHud.Jump2.Land();
                }
                // A rocket jump lasts until landing, so boostTimer is stopped here and EndBoost
                // runs.
                if ( lastBoostType == BoostType.RocketJump )
                {
                    boostTimer.StopTimer();
                }
                EndJumpTrail();
                if (IsRunning) {
                    if ( isJumping && playerConfig.IsMainPlayer )
                    {
                        Vector3 delta = transform.position - jumpStartPosition;
                        delta.y = 0;
                        // Main player jumps covering more than 80 horizontal units unlock
                        // LongDistanceJumper. Squared lengths are compared, so 80 × 80 = 6400.
                        if (80f * 80f < delta.sqrMagnitude)
                        {
                            PNetHelper.UnlockAchievement( AchievementType.LongDistanceJumper );
                        }
                    }
                    if (dedicatedCamera) {
                        dedicatedCamera.followViewCamera();
                    }
                    PlaySound( landSound );
                    if (currentState == PlayerState.Running) {
                        hitSparks.Emit( transform.position );
                    }
                }
                isJumping = false;
            }
        }

        // A grounded rider that is still kinematic keeps no vertical speed, so the next frame does
        // not sink or rise.
        if ( !isFlying && !IsPhysicsEnabled )
        {
            velocity.y = 0;
        }
    }
}
