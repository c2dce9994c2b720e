/*
 * Starts a turbo boost for the player. It first cancels that rider's HUD boost gauge, then ends
 * any SlowDown in effect and shows the ability. CanUse allows this only when the player is
 * running, alive and not flying, and is either not boosting or in an ordinary Boost.
 */
using UnityEngine;

/// <summary>
/// TurboBoostを処理する
/// </summary>
public class TurboBoostAction : BikeAction
{
    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters()
    {
        return new ActionParameters();
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.TurboBoost; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        get
        {
            // Any boost type other than BoostType.Boost blocks a new turbo boost.
            return this.Player.IsRunning
                && !this.Player.IsDead
                && !this.Player.IsFlying
                && (!this.Player.IsBoosting || this.Player.LastBoostType == BoostType.Boost);
        }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        // The rider's own HUD boost is cancelled before the turbo boost starts.
        if (Game.SharedInstance.IsDualPlay == false)
        {
            if (this.Player.IsMainPlayer) Game.SharedInstance.SinglePlayHud.Boost.CancelBoost();
        }
        else
        {
            // A player that is neither the main nor the sub player cancels no gauge.
            if (this.Player.IsMainPlayer) Game.SharedInstance.DualPlayHud.Boost1.CancelBoost();
            else if (this.Player.IsSubPlayer) Game.SharedInstance.DualPlayHud.Boost2.CancelBoost();
        }

        this.Player.BeginBoost(BoostType.TurboBoost);

        // Resetting the SlowDown action stops its timer, so slow-down does not carry on during the
        // turbo boost.
        if (this.Player.IsSlowDownUsing)
        {
            this.Player.GetAction(ActionType.SlowDown).Reset();
        }

        Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.TurboBoost);
    }
}
