using UnityEngine;

/// <summary>
/// RocketJumpを処理する
/// </summary>
public class RocketJumpAction : BikeAction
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
        get { return ActionType.RocketJump; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        get
        {
            // Blocked while another boost kind is active; a plain Boost may be overridden.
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
        if (this.Player.Jump(1.75f))
        {
            // The rider's own HUD gauge is cancelled before the rocket boost replaces the
            // ordinary one.
            if (Game.SharedInstance.IsDualPlay == false)
            {
                if (this.Player.IsMainPlayer) Game.SharedInstance.SinglePlayHud.Boost.CancelBoost();
            }
            else
            {
                if (this.Player.IsMainPlayer) Game.SharedInstance.DualPlayHud.Boost1.CancelBoost();
                else if (this.Player.IsSubPlayer) Game.SharedInstance.DualPlayHud.Boost2.CancelBoost();
            }

            this.Player.BeginBoost(BoostType.RocketJump);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.RocketJump);
        }
    }
}
