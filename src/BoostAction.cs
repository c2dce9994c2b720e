using UnityEngine;

/// <summary>
/// Boostを処理する
/// </summary>
public class BoostAction : BikeAction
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
        get { return ActionType.Boost; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        // The overload with no type is used here, unlike the other boost actions.
        this.Player.BeginBoost();
    }
}
