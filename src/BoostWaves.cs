using UnityEngine;

/// <summary>
/// BoostWaveを発生して処理する
/// </summary>
public class BoostWaves : MonoBehaviour
{
    private ObjectPool pool;

    private Timer timer;

    private float interval;

    private int count;
    private int maxCount;

    private float maxScale;

    private Color beginColor = Color.white;
    private Color endColor = Color.white;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.pool = (ObjectPool)this.gameObject.AddComponent(typeof(ObjectPool));
        // Eight waves are pooled; Activate may return null when all are in use, and that wave is
        // skipped.
        for (int i = 0; i < 8; i++)
        {
            GameObject go = (GameObject)Object.Instantiate(LB2Resources.BoostWave);
            BoostWave wave = (BoostWave)go.AddComponent(typeof(BoostWave));
            wave.name = "BoostWave";
            wave.Player = (Player)this.GetComponent(typeof(Player));
            wave.gameObject.SetActive(false);
            this.pool.AddObject(wave);
        }

        this.timer = (Timer)this.gameObject.AddComponent(typeof(Timer));
        // Each timer start counts one wave down and pulls it from the pool.
        this.timer.TimerStart += (sender, e) =>
        {
            --this.count;
            var wave = (BoostWave)this.pool.Activate();
            if (wave != null)
            {
                wave.MaxScale = this.maxScale;
                // Color runs from beginColor on the first wave, when count is maxCount - 1, to
                // endColor on the last, when it reaches 0.
                wave.Color = Color.Lerp(this.endColor, this.beginColor, (float)this.count / (float)Mathf.Max(1, this.maxCount - 1));
            }
        };
        this.timer.TimerStop += (sender, e) =>
        {
            // Each stop restarts the timer until count is 0, so count waves are sent in all, one
            // per interval.
            if (0 < this.count)
            {
                this.timer.StartTimer(interval);
            }
        };
    }

    /// <summary>
    /// BoostWaveを発生開始する
    /// </summary>
    /// <param name="interval">発生間隔</param>
    /// <param name="count">発生回数</param>
    /// <param name="maxScale">最大スケール</param>
    public void Emit(float interval, int count, float maxScale)
    {
        this.Emit(interval, count, maxScale, Color.white, Color.white);
    }

    /// <summary>
    /// BoostWaveを発生開始する
    /// </summary>
    /// <param name="interval">発生間隔</param>
    /// <param name="count">発生回数</param>
    /// <param name="maxScale">最大スケール</param>
    /// <param name="beginColor">初回の色</param>
    /// <param name="endColor">最終回の色</param>
    public void Emit(float interval, int count, float maxScale, Color beginColor, Color endColor)
    {
        this.interval = interval;
        this.count = this.maxCount = count;
        this.maxScale = maxScale;
        this.beginColor = beginColor;
        this.endColor = endColor;
        // Zero delay makes the first wave appear at once.
        this.timer.StartTimer(0f);
    }
}
