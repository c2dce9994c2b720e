/*
 * Starts a boost of type AllBoost on every player in the game at once when the owner uses this
 * item. It then consumes the ability, announces the item, plays its sound to all players and shows
 * the ability. The used flag is set after these effects and Reset leaves it alone, so the item can
 * never fire again on this component.
 */
using UnityEngine;

/// <summary>
/// AllBoostを処理する
/// </summary>
public class AllBoostAction : BikeAction
{
    public AudioClip Sound;

    /// <summary>
    /// Set once by UseImmediately and never cleared, since Reset is empty.
    /// </summary>
    private bool used;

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
        get { return ActionType.AllBoost; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        get { return this.Player.IsRunning && !this.Player.IsDead && !this.used; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        if (this.CanUse)
        {
            // The boost is applied to every player, the owner included.
            foreach (Player player in Game.SharedInstance.Players)
            {
                player.BeginBoost(BoostType.AllBoost);
            }

            this.Player.ConsumeAbility(AbilityType.AllBoost);
            Game.SharedInstance.NotifyUseItem(this.Player, "ALL BOOST");
            Game.SharedInstance.PlaySoundAtAllPlayers(this.Sound);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.AllBoost);
            this.used = true;

            // StartExterminator is called only when the owner is the main player.
            if (this.Player.IsMainPlayer)
            {
                Game.SharedInstance.StartExterminator();
            }
        }
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public override void Reset()
    {
    }
}
