using UnityEngine;

/// <summary>
/// Bishopを処理する
/// </summary>
public class BishopAction : BikeAction
{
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
        get { return ActionType.Bishop; }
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
        // isUsing stays set until Reset, so this is used once per reset.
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
            // Only flags and consumes here; no effect or display call is made.
            this.isUsing = true;
            this.Player.ConsumeAbility(AbilityType.Bishop);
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
