/*
 * Runs a Stealth component, added to the same object in Awake, for the duration in the parameters'
 * X value. CanUse refuses in dual play, when the player is not running, when the player is dead,
 * or while stealth is running. The ability is consumed only when Stealth.Run also reports a start.
 * Reset aborts any stealth in progress.
 */
using UnityEngine;

/// <summary>
/// Stealthを処理する
/// </summary>
public class StealthAction : BikeAction
{
    public AudioClip Sound;

    private Stealth stealth;

    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <param name="duration">持続時間</param>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters(float duration)
    {
        return new ActionParameters(duration, 0, 0, 0);
    }

    /// <summary>
    /// Awakeを処理する
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Added rather than looked up, so each StealthAction gets its own Stealth component.
        this.stealth = base.gameObject.AddComponent<Stealth>();
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.Stealth; }
    }

    /// <summary>
    /// 処理中か？
    /// </summary>
    public override bool IsUsing
    {
        get { return this.stealth.IsRunning; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        // Stealth is never usable in dual play, whatever state the player is in.
        get { return !Game.SharedInstance.IsDualPlay && this.Player.IsRunning && !this.Player.IsDead && !this.stealth.IsRunning; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        if (this.CanUse && this.stealth.Run(parameters.X))
        {
            this.Player.ConsumeAbility(AbilityType.Stealth);
            // The sound plays on this player only, not on all players.
            this.Player.PlaySound(this.Sound);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.Stealth);
        }
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public override void Reset()
    {
        this.stealth.Abort();
    }
}
