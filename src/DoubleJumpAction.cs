/*
 * Lets the player use the double-jump ability once until the next reset. When CanUse holds,
 * UseImmediately sets the in-use flag, consumes the ability, adds a lasting up-effect, plays its
 * sound to all players, and updates the shared ability display and hex. Reset clears the flag so
 * the ability can be used again.
 */
using UnityEngine;

/// <summary>
/// DoubleJumpを処理する
/// </summary>
public class DoubleJumpAction : BikeAction
{
    public AudioClip Sound;

    /// <summary>
    /// Set by UseImmediately and cleared only by Reset; while set, CanUse is false.
    /// </summary>
    private bool isUsing;

    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters()
    {
        return new ActionParameters(0, 0, 0, 0);
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.DoubleJump; }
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
        get { return this.Player.IsRunning && !this.Player.IsDead && !this.isUsing; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        if (this.CanUse)
        {
            this.isUsing = true;
            this.Player.ConsumeAbility(AbilityType.DoubleJump);
            // The tint is purple: 0.6 red, 0.2 green and 0.6 blue.
            this.Player.AddLongAbility(AbilityType.DoubleJump, LongAbilityEffect.UpEffect, new Color(0.6f, 0.2f, 0.6f));
            Game.SharedInstance.PlaySoundAtAllPlayers(this.Sound);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.DoubleJump);
            Game.SharedInstance.AddHex(this.Player.PlayerIndex, AbilityType.DoubleJump);
        }
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public override void Reset()
    {
        this.isUsing = false;
    }
}
