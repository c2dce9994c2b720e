/*
 * Turns on the player's Barrier for the duration given in the parameters' X value. Use succeeds
 * only when CanUse holds and Barrier.Run starts. Then the ability is consumed, the sound and
 * display are updated, isUsing is set, and EndUse is scheduled after the same duration to clear
 * it. CanUse checks the barrier's state rather than isUsing.
 */
using System;
using UnityEngine;

/// <summary>
/// Protectorを処理する
/// </summary>
public class ProtectorAction : BikeAction
{
    public AudioClip Sound;

    private bool isUsing = false;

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
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.Protector; }
    }

    /// <summary>
    /// 処理中か？
    /// </summary>
    public override bool IsUsing
    {
        get { return this.isUsing; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        get { return this.Player.IsRunning && !this.Player.IsDead && !this.Player.Barrier.IsRunning; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        // Run also returns false when a barrier is already pending, so nothing is consumed if the
        // start is refused.
        if (this.CanUse && this.Player.Barrier.Run(parameters.X))
        {
            this.Player.ConsumeAbility(AbilityType.Protector);
            Game.SharedInstance.PlaySoundAtAllPlayers(this.Sound);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.Protector);
            this.isUsing = true;
            // This timer is separate from the barrier's, so Barrier.Abort does not cancel it and
            // isUsing stays set for the full duration.
            this.Invoke("EndUse", parameters.X);
        }
    }

    /// <summary>
    /// 使用の終了
    /// </summary>
    private void EndUse()
    {
        this.isUsing = false;
    }
}
