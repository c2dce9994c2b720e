using UnityEngine;

/// <summary>
/// BikeActionを処理する
/// </summary>
public class BikeAction : MonoBehaviour
{
    private Player player;

    /// <summary>
    /// Awake
    /// </summary>
    protected virtual void Awake()
    {
        this.player = (Player)GetComponent(typeof(Player));
    }

    /// <summary>
    /// Playerを取得する
    /// </summary>
    public Player Player
    {
        get { return this.player; }
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public virtual ActionType Type
    {
        get { return ActionType.None; }
    }

    /// <summary>
    /// 処理中か？
    /// </summary>
    public virtual bool IsUsing
    {
        get { return false; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public virtual bool CanUse
    {
        get { return false; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public void Use(ActionParameters parameters)
    {
        // All three conditions must hold to send; any other player, or an offline or closed
        // session, takes the local path.
        if (this.player.CurrentControlMode == PlayerControlMode.PlayerControl && Game.SharedInstance.IsHostOrClient && PNetHelper.IsGameSessionOpen)
        {
            App.SendActionPacket(new ActionPacket(this.Type, parameters));
        }
        else
        {
            this.UseImmediately(parameters);
        }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public virtual void UseImmediately(ActionParameters parameters)
    {
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public virtual void Reset()
    {
    }
}
