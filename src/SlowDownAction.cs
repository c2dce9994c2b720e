using UnityEngine;

/// <summary>
/// SlowDownを処理する
/// </summary>
public class SlowDownAction : BikeAction
{
    public AudioClip Sound;

    private Timer timer;

    /// <summary>
    /// Awakeを処理する
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // The timer is added at Awake, so IsUsing and CanUse rely on it existing before any use.
        this.timer = base.gameObject.AddComponent<Timer>();
        // The long effect is tied to timer start and stop, so StopTimer from Reset also removes
        // it.
        this.timer.TimerStart += this.TimerStart;
        this.timer.TimerStop += this.TimerEnd;
    }

    /// <summary>
    /// 処理タイプを取得する
    /// </summary>
    public override ActionType Type
    {
        get { return ActionType.SlowDown; }
    }

    /// <summary>
    /// 処理中か？
    /// </summary>
    public override bool IsUsing
    {
        get { return this.timer.IsRunning; }
    }

    /// <summary>
    /// 使用できるか？
    /// </summary>
    public override bool CanUse
    {
        // IsDead is not checked here, unlike the other actions.
        get { return this.Player.IsRunning && !this.timer.IsRunning; }
    }

    /// <summary>
    /// 使用する
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public override void UseImmediately(ActionParameters parameters)
    {
        // The ability is consumed only if the timer actually started for X seconds.
        if (this.CanUse && this.timer.StartTimer(parameters.X))
        {
            this.Player.ConsumeAbility(AbilityType.SlowDown);
            Game.SharedInstance.PlaySoundAtAllPlayers(this.Sound);
            Game.SharedInstance.ShowAbility(this.Player.PlayerIndex, AbilityType.SlowDown);
        }
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public override void Reset()
    {
        // Stopping fires TimerEnd, which removes the SlowDown effect.
        this.timer.StopTimer();
    }

    /// <summary>
    /// パラメータを作成する
    /// </summary>
    /// <param name="duration">パラメータ</param>
    /// <returns>パラメータ</returns>
    public static ActionParameters CreateParameters(float duration)
    {
        return new ActionParameters(duration, 0, 0, 0);
    }

    /// <summary>
    /// タイマー開始
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    private void TimerStart(object sender, System.EventArgs e)
    {
        this.Player.AddLongAbility(AbilityType.SlowDown, LongAbilityEffect.DownEffect, new Color(0.2f, 0.5f, 1f));
    }

    /// <summary>
    /// タイマー終了
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    private void TimerEnd(object sender, System.EventArgs e)
    {
        this.Player.RemoveLongAbility(AbilityType.SlowDown);
    }
}
