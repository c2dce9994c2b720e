/*
 * Drives a Unity camera that follows one player through a set of view states. LateUpdate runs
 * after the frame's Update calls and tests currentState in turn, running only the matching branch.
 * Each branch computes a goal position from the target's transform, eases toward it with
 * ApplyPositionDamping, turns toward a look point with lookAt and adjusts the field of view. The
 * public switch methods pick the state through ChangeState, some after teleporting the camera or
 * setting the target. All position easing shares one velocity field. States with no branch, such
 * as Sleep and the initial TopView, leave the camera still.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// プレイヤーのボールを移すカメラ
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Serves as the rotation damping in CrashView and as the position smoothing time in
    /// DieFollowView.
    /// </summary>
    public float smoothLagForDieing;

    public float smoothLagForWinning;

    /// <summary>
    /// カメラのターゲット
    /// </summary>
    private Player targetPlayer = null;

    /// <summary>
    /// The player MissileView turns toward. It may be null, and MissileView then looks only at the
    /// target.
    /// </summary>
    private Player missileTargetPlayer = null;

    /// <summary>
    /// カメラのターゲット
    /// </summary>
    private Vector3 lookAtPos = new Vector3();

    /// <summary>
    /// デフォルトの視野角
    /// </summary>
    private float defaultFOV;

	/// <summary>
	/// Added to the goal height in DieFollowView, and in FollowView after scaling by
	/// instantClosing.
	/// </summary>
	public float cameraHeightOffset = 5f;

    /// <summary>
    /// 現在
    /// </summary>
    private PlayerCameraState currentState = PlayerCameraState.TopView;

    /// <summary>
    /// カメラ位置の更新に使用するベロシティ
    /// </summary>
    private Vector3 velocity = Vector3.zero;

	/// <summary>
	/// Height added above the target in MissileView; a winning target gets a third of it.
	/// </summary>
	public float cameraHeightOffsetForLookAt = 3.2f;

    /// <summary>
    /// Raises the FollowView look point by between 0 and 3 times this value, growing with how far
    /// the camera lags behind.
    /// </summary>
    public float cameraLookAtHeight = 3f;

    public float smoothLagForWinnerLookAt = 2f;

    /// <summary>
    /// カメラが通常プレイヤー目線に移動する時のスムージングのラグ
    /// </summary>
    public float smoothLagForFollowing = 1.0f;

    /// <summary>
    /// カメラが飛んでいるプレイヤーを見る
    /// </summary>
    public float smoothLagForFlying = 0.2f;

    public float smoothLagForLookLastTarget = 0.2f;

    /// <summary>
    /// カメラが通常移動の時の最高速度
    /// </summary>
    public float maxSpeedForFollowing = 1000f;

    /// <summary>
    /// カメラがプレイヤーにくっついて高速移動して近づいていく時の最高速度
    /// </summary>
    public float maxSpeedForDieing = 1000f;

    public float maxSpeedForWinning = 1000f;

    public float maxSpeedForFlying = 1000f;

    /// <summary>
    /// カメラがターゲットの方向を向く時の重さを表す距離係数
    /// </summary>
    public float lookAtDampingForFollowing = 5.0f;

    public float lookAtDampingForDieing = 1f;

    public float lookAtDampingForWinning = 1f;

    public float lookAtDampingForFlying = 2f;

    public float lookAtDampingLookLastTarget = 0.3f;

    public float distanceForFollowing = 15f;

    public float distanceForDieing = 20f;

    public float distanceForWinning = 4f;

    public float distanceForFlying = 5f;

    public float distanceForLookLastTarget = 3f;

    /// <summary>
    /// The Y component of the up vector that lookAt passes to LookRotation.
    /// </summary>
    public float upY = 1f;

    public float distanceForLookingCrashByFront = 20f;

    public float distanceForLookingCrashBySide = 5f;

    /// <summary>
    /// The narrowest field of view the crash and missile views zoom to; LookAtWinnerView zooms to
    /// this value divided by 2.3.
    /// </summary>
    public float crashViewFOV = 30f;

	public float followForwardOffset = 30;

	/// <summary>
	/// Scales both the trailing distance and the height offset of the FollowView goal; a value of 1
	/// keeps them as set.
	/// </summary>
	public float instantClosing = 1f;

    /// <summary>
    /// 現在のステートを取得する／設定する
    /// </summary>
    public PlayerCameraState CurrentState
    {
        get { return this.currentState; }
        set { this.ChangeState(value); }
    }

    /// <summary>
    /// デフォルトの視野角をカメラから取得
    /// </summary>
    private void Awake()
    {
        // Caches the starting field of view, which FollowView, WinnerView and resetFOV return to.
        this.defaultFOV = this.GetComponent<Camera>().fieldOfView;
    }

	/// <summary>
	/// カメラのふるまいを更新
	/// </summary>
	private void LateUpdate()
    {
        if (this.currentState == PlayerCameraState.CrashView)
        {
            // プレイヤーがクラッシュ
            if (this.targetPlayer != null)
            {
                this.lookAt(this.targetPlayer.transform.position, this.smoothLagForDieing);
                // Narrows the view by 40 degrees per second while it is still wider than
                // crashViewFOV.
                if (this.crashViewFOV < this.GetComponent<Camera>().fieldOfView)
                {
                   this.GetComponent<Camera>().fieldOfView -= 40 * Time.deltaTime;
                }
            }
            return;
        }

        if (this.currentState == PlayerCameraState.DieFollowView)
        {
            // プレイヤーがやられた瞬間
            if (this.targetPlayer != null)
            {
                // The goal keeps the camera's current bearing from the target but at
                // distanceForDieing, 8 units to the camera's left and raised by
                // cameraHeightOffset. With the defaults, a camera 40 units away is pulled in to
                // 20.
                Vector3 newTargetPos = this.transform.position - this.targetPlayer.transform.position;
                newTargetPos.Normalize();
                newTargetPos *= this.distanceForDieing;
                newTargetPos += this.targetPlayer.transform.position;
                newTargetPos += this.transform.rotation * new Vector3(-8, 0, 0);
                newTargetPos.y += this.cameraHeightOffset;
                this.ApplyPositionDamping(newTargetPos, this.smoothLagForDieing, this.maxSpeedForDieing);
                this.lookAt(this.targetPlayer.transform.position, this.lookAtDampingForDieing);
            }
            return;
        }

        if (this.currentState == PlayerCameraState.LookAtWinnerView)
        {
            Vector3 newTargetPos = this.transform.position;
            // The goal is the current position raised by 100 units per second, so the camera keeps
            // climbing while turning to the winner at twice the flying damping.
            newTargetPos.y += Time.deltaTime * 100;
            this.ApplyPositionDamping(newTargetPos, this.smoothLagForWinnerLookAt, this.maxSpeedForDieing);
            this.lookAt(this.targetPlayer.transform.position, this.lookAtDampingForFlying * 2);
            // Narrows toward crashViewFOV / 2.3, about 13 degrees with the default 30, at 14
            // degrees per second.
            if (this.GetComponent<Camera>().fieldOfView > (this.crashViewFOV / 2.3f))
            {
                this.GetComponent<Camera>().fieldOfView -= 14 * Time.deltaTime;
            }
            return;
        }

        if (this.currentState == PlayerCameraState.FollowByUnderView)
        {
            // プレイヤーの真下から追跡(主に空中でのアビリティ使用時
            Vector3 newTargetPos = this.transform.position - this.targetPlayer.transform.position;
            // Flattening before normalizing keeps the goal at the target's height,
            // distanceForFlying away horizontally, then shifted 1 unit along the target's local x
            // axis.
            newTargetPos.y = 0;
            newTargetPos.Normalize();
            newTargetPos *= this.distanceForFlying;
            newTargetPos += this.targetPlayer.transform.position;
            newTargetPos += this.targetPlayer.transform.rotation * new Vector3(1, 0, 0);
            this.ApplyPositionDamping(newTargetPos, this.smoothLagForFlying, this.maxSpeedForFlying);
            this.lookAt(this.targetPlayer.transform.position, this.lookAtDampingForFlying);
            return;
        }

        if (this.currentState == PlayerCameraState.MissileView)
        {
            if (this.targetPlayer != null)
            {
                // 対戦相手を振り返って見る(ミサイルの使用者に振り返って見るのではないので注意
                // Without a missile target the camera stays on its own side of the target.
                Vector3 newTargetPos = this.missileTargetPlayer != null ? this.targetPlayer.transform.position - this.missileTargetPlayer.transform.position : this.transform.position - this.targetPlayer.transform.position;
                newTargetPos.y = 0;
                newTargetPos.Normalize();
                // A target that is not the winner is viewed from twice distanceForLookLastTarget
                // (6 units with the default 3) and the full height offset. A winner is viewed from
                // 3 units and a third of that height.
                newTargetPos *= this.targetPlayer.IsWinner == false ? this.distanceForLookLastTarget * 2 : this.distanceForLookLastTarget;
                // Adds a 0.05-unit sideways shift in camera space.
                newTargetPos += this.transform.rotation * Vector3.right / 20f;
                newTargetPos.y += this.targetPlayer.IsWinner == false ? this.cameraHeightOffsetForLookAt : this.cameraHeightOffsetForLookAt / 3;
                newTargetPos += this.targetPlayer.transform.position;
                this.ApplyPositionDamping(newTargetPos, this.smoothLagForLookLastTarget, this.maxSpeedForFollowing);
                if (this.missileTargetPlayer != null)
                {
                    // The look point sits 30% of the way from the target toward the missile
                    // target, or 90% when the target is the winner.
                    this.lookAt(Vector3.Lerp(this.targetPlayer.transform.position, this.missileTargetPlayer.transform.position, this.targetPlayer.IsWinner == false ? 0.3f : 0.9f), this.lookAtDampingLookLastTarget); // プレイヤーとの間を見る
                }
                else
                {
                    this.lookAt(this.targetPlayer.transform.position, this.lookAtDampingLookLastTarget);
                }
                if (this.crashViewFOV < this.GetComponent<Camera>().fieldOfView)
                {
                    this.GetComponent<Camera>().fieldOfView -= 50 * Time.deltaTime;
                }
            }
            return;
        }

        if (this.currentState == PlayerCameraState.FollowView)
        {
            // 一定の距離を常時フォローするカメラ
            if (this.targetPlayer != null)
            {
                // The squared distance to the target over the squared follow distance raises the
                // look point. With the default 15, a camera 30 units away gives 900 / 225 = 4,
                // which is capped to 3 before use, lifting the look point by 3 *
                // cameraLookAtHeight.
                float distanceSqr = (this.transform.position - this.targetPlayer.transform.position).sqrMagnitude;

                float clampedValue = distanceSqr / (this.distanceForFollowing * this.distanceForFollowing) * 1.0f;

                Vector3 newTargetPos = this.targetPlayer.transform.position + this.targetPlayer.transform.rotation * Vector3.back * this.distanceForFollowing * instantClosing;
                newTargetPos.y += this.cameraHeightOffset * instantClosing;

				// 旋回中にカメラがぶれないように係数を作って補間
				float angle = Quaternion.Angle(this.targetPlayer.transform.rotation, this.transform.rotation);
				// The angle between the target's and the camera's rotations, divided by 35 and
				// clamped to 1..2.5. At 70 degrees the factor is 2, which halves the smoothing
				// time and doubles the look damping. Below 35 degrees it has no effect.
				angle = Mathf.Abs(angle) / 35f;
				angle = Mathf.Clamp(angle, 1.0f, 2.5f);

				this.ApplyPositionDamping(newTargetPos, this.smoothLagForFollowing / angle, this.maxSpeedForFollowing);

                Vector3 lookAtPoint = this.targetPlayer.transform.position;
                clampedValue = Mathf.Min(clampedValue, 3.0f);
                lookAtPoint.y += this.cameraLookAtHeight * clampedValue;

                this.lookAt(lookAtPoint, this.lookAtDampingForFollowing * angle);

                // Moves a tenth of the remaining gap toward defaultFOV each frame, so narrowed
                // views widen back; from 30 toward 60, for example, it adds 3.
                float distFOV = this.defaultFOV - this.GetComponent<Camera>().fieldOfView;
                this.GetComponent<Camera>().fieldOfView += distFOV / 10f;

            }
            return;
        }

        // プレイヤーがゴール
        if (this.currentState == PlayerCameraState.WinnerView)
        {
            // The goal is a fixed offset in the winner's own frame: 13 units ahead, 2.8 to the
            // side and 1.8 up, so the camera faces the winner from the front.
            Vector3 newTargetPos = this.targetPlayer.transform.rotation * new Vector3(2.8f, 1.8f, 13.0f);
            newTargetPos += this.targetPlayer.transform.position;
            this.ApplyPositionDamping(newTargetPos, this.smoothLagForWinning, this.maxSpeedForWinning);
            this.lookAt(this.targetPlayer.transform.position, this.lookAtDampingForWinning);
            // Widens by 20 degrees per second back to defaultFOV.
            if (this.GetComponent<Camera>().fieldOfView < this.defaultFOV)
            {
                this.GetComponent<Camera>().fieldOfView += 20 * Time.deltaTime;
            }
            return;
        }
    }

    public void resetFOV()
    {
        this.GetComponent<Camera>().fieldOfView = this.defaultFOV;
    }

    public void followByUnderViewCamera()
    {
        this.ChangeState(PlayerCameraState.FollowByUnderView);
    }

    // スリープカメラに切り替え
    public void sleep()
    {
        this.ChangeState(PlayerCameraState.Sleep);
    }

    /// <summary>
    /// プレイヤーのカメラに切り替え
    /// </summary>
    public void followViewCamera()
    {
        this.ChangeState(PlayerCameraState.FollowView);
    }

    /// <summary>
    /// プレイヤーのカメラに切り替え
    /// </summary>
    public void followViewCameraWithReset()
    {
        // Snaps the camera directly behind the target at distanceForFollowing and 3 units up, and
        // zeroes velocity so FollowView starts without drift. The FollowView goal is
        // cameraHeightOffset up, so with the defaults the camera then eases from 3 to 5 units.
        this.GetComponent<Camera>().fieldOfView = this.defaultFOV;
        Vector3 newTargetPos = this.targetPlayer.transform.position + this.targetPlayer.transform.rotation * Vector3.back * this.distanceForFollowing;
        newTargetPos.y += 3;
        this.transform.position = newTargetPos;
        velocity = Vector3.zero;
        this.ChangeState(PlayerCameraState.FollowView);
    }

    /// <summary>
    /// プレイヤーのカメラに切り替え(spring型のみ
    /// </summary>
    public void followViewCameraWithResetSpring()
    {
        // Keeps the current position and field of view but drops leftover easing speed before
        // following.
        velocity = Vector3.zero;
        this.ChangeState(PlayerCameraState.FollowView);
    }

    /// <summary>
    /// プレイヤーの衝突計算部分にフォーカスしたカメラに切り替え
    /// </summary>
    public void crashViewCamera()
    {
        // Places the camera distanceForLookingCrashByFront ahead of the target, 0.6 up and
        // distanceForLookingCrashBySide to its right. It then aims the camera at the target at
        // once, so CrashView starts already facing it.
        Vector3 newTargetPos = this.targetPlayer.transform.position + this.targetPlayer.transform.rotation * (Vector3.forward * this.distanceForLookingCrashByFront);
        newTargetPos.y += 0.6f;
        newTargetPos += this.targetPlayer.transform.rotation * Vector3.right * this.distanceForLookingCrashBySide;
        this.transform.position = newTargetPos;
        this.transform.rotation = Quaternion.LookRotation(this.targetPlayer.transform.position - this.transform.position);
        this.ChangeState(PlayerCameraState.CrashView);
    }

    /// <summary>
    /// プレイヤーの死亡時カメラに切り替え
    /// </summary>
    public void dieFollowCamera()
    {
        this.ChangeState(PlayerCameraState.DieFollowView);
    }

    /// <summary>
    /// プレイヤーがゴールした時のカメラに切り替え
    /// </summary>
    /// <param name="winner"> 優勝者 </param>
    public void winnerViewCamera(Player winner)
    {
        // A new winner makes the camera jump 28 units above it. For the same target the position
        // is kept, and WinnerView then eases toward the front offset.
        if (this.targetPlayer != winner)
        {
            this.targetPlayer = winner;
            Vector3 pos = this.targetPlayer.transform.position;
            pos.y += 28f;
            this.transform.position = pos;
            pos = this.targetPlayer.transform.position - pos;
            pos += this.targetPlayer.transform.rotation * Vector3.forward * 3f;
        }
        this.ChangeState(PlayerCameraState.WinnerView);
    }

    /// <summary>
    /// プレイヤーがゴールした時のカメラに切り替え
    /// </summary>
    /// <param name="winner"> 優勝者 </param>
    public void lookAtWinnerCamera(Player winner)
    {
        // When the winner is already the target, this goes straight to WinnerView without a
        // teleport.
        if (this.targetPlayer != winner)
        {
            float distance;
            distance = winner.transform.position.y - this.transform.position.y;
            // If the winner is no higher than 1 unit below the camera, the camera cuts straight to
            // WinnerView, which takes the new target itself and teleports above it; only a winner
            // well below the camera gets the rising look-at shot.
            if (distance > -1.0f)
            {
                this.winnerViewCamera(winner);
                return;
            }
            // The target is set before the state change because LookAtWinnerView reads it on the
            // next LateUpdate.
            this.targetPlayer = winner;
            this.ChangeState(PlayerCameraState.LookAtWinnerView);
            return;
        }
        this.winnerViewCamera(winner);
    }

    /// <summary>
    /// ミサイルのターゲットを見るカメラに切り替え
    /// </summary>
    public void MissileViewCamera(Player player)
    {
        // A null player is accepted; MissileView then keeps the camera's own bearing and looks
        // only at the target.
        this.missileTargetPlayer = player;
        this.ChangeState(PlayerCameraState.MissileView);
    }

    /// <summary>
    /// 追跡ターゲットのプレイヤーを取得する／設定する
    /// </summary>
    public Player TargetPlayer
    {
        get { return this.targetPlayer; }
        // FollowByUnderView, LookAtWinnerView and WinnerView need a target set before they run.
        set { this.targetPlayer = value; }
    }

    /// <summary>
    /// 指定した位置の方向へカメラを向ける
    /// </summary>
	/// <param name="pos"> 注視する位置 </param>
	/// <param name="lookAtDamping"> 回転の速さ係数 </param>
	public void lookAt(Vector3 pos, float lookAtDamping)
    {
        // Stores the look point, then each call turns the fraction Time.deltaTime * lookAtDamping
        // of the way toward it. That is about 0.083 at 60 frames per second with damping 5, so
        // higher damping turns faster.
        this.lookAtPos = pos;

        Vector3 vup = new Vector3(0.0f, this.upY, 0.0f);
        Quaternion targetRot = Quaternion.LookRotation(this.lookAtPos - this.transform.position, vup);

        transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRot, Time.deltaTime * lookAtDamping);
    }



    /// <summary>
    /// ダンピング補正
    /// </summary>
    /// <param name="newTargetPos"> 移動先の位置 </param>
    /// <param name="smoothLag"> スムージング補間の係数 </param>
    /// <param name="maxSpeed"> ダンピング補正の最大移動速度 </param>
    private void ApplyPositionDamping(Vector3 newTargetPos, float smoothLag, float maxSpeed)
    {
        Vector3 currentPos = this.transform.position;
        Vector3 dampedPos;
        // Each axis is eased separately by Mathf.SmoothDamp, capped at maxSpeed. All axes share
        // the velocity field, so a state switch carries the current speed into the new goal unless
        // velocity is zeroed.
        dampedPos.x = Mathf.SmoothDamp(currentPos.x, newTargetPos.x, ref this.velocity.x, smoothLag, maxSpeed);
        dampedPos.z = Mathf.SmoothDamp(currentPos.z, newTargetPos.z, ref this.velocity.z, smoothLag, maxSpeed);
        dampedPos.y = Mathf.SmoothDamp(currentPos.y, newTargetPos.y, ref this.velocity.y, smoothLag, maxSpeed);
        this.transform.position = dampedPos;
    }

    /// <summary>
    /// カメラの挙動は切り替え時に呼び出される
    /// </summary>
    /// <param name="state"> 切り替えるカメラの状態 </param>
    private void ChangeState(PlayerCameraState state)
    {
        // Only records the new state, with no enter or exit actions, so the caller must do any
        // teleport or field-of-view reset before calling this.
        if (this.currentState != state)
        {
            this.currentState = state;
        }
    }
}
