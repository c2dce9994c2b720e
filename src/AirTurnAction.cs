/*
 * Lets the player use the air-turn ability once until the next reset. When CanUse holds,
 * UseImmediately sets the in-use flag, consumes the ability, plays a sound on this player only,
 * adds a lasting up-effect and updates the shared Game display and hex. Reset clears the flag, so
 * the ability can be used again after each reset.
 */
using UnityEngine;

/// <summary>
/// AirTurnを処理する
/// </summary>
public class AirTurnAction : BikeAction
{
    public AudioClip Sound;

    /// <summary>
    /// Set by UseImmediately and cleared only by Reset; while set, CanUse is false and a second use
    /// does nothing.
    /// </summary>
    private bool isUsing;

    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters()
    {
        return new ActionParameters(0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.AirTurn; }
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
            this.Player.ConsumeAbility(AbilityType.AirTurn);
            this.Player.PlaySound(this.Sound);
            // The tint is amber: full red, 0.8 green and no blue.
            this.Player.AddLongAbility(AbilityType.AirTurn, LongAbilityEffect.UpEffect, new Color(1f, 0.8f, 0f));
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.AirTurn);
            Game.SharedInstance.AddHex(this.Player.PlayerIndex, AbilityType.AirTurn);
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
