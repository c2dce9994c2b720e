using UnityEngine;

/// <summary>
/// Jumpを処理する
/// </summary>
public class JumpAction : BikeAction
{
    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <param name="jumpBias">ジャンプバイアス - タッチ位置から算出</param>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters(float jumpBias)
    {
        return new ActionParameters(jumpBias, 0f, 0f, 0f);
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.Jump; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        // No CanUse check; whether the jump happens is left to Player.Jump.
        this.Player.Jump(parameters.X);
    }
}
