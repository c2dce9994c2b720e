/*
 * Shows a timed barrier on this object's renderer. Run schedules an empty FinishRun invoke for the
 * given duration and starts the Running coroutine. That pending invoke is the running state:
 * IsRunning reads it and the coroutine loops on it. Abort cancels the invoke, so the loop ends on
 * its next frame and the renderer is hidden.
 */
using UnityEngine;

/// <summary>
/// Barrierを処理する
/// </summary>
public class Barrier : MonoBehaviour
{
    private const float UvScrollSpeed = 0.25f;
    /// <summary>
    /// Seconds spent fading in at the start and fading out at the end.
    /// </summary>
    private const float DisappearTime = 0.4f;

    private float startTime;

    /// <summary>
    /// 処理中か？
    /// </summary>
    public bool IsRunning
    {
        get { return this.IsInvoking("FinishRun"); }
    }

    /// <summary>
    /// 実行する
    /// </summary>
    /// <param name="duration">持続時間</param>
    /// <returns>開始できたか</returns>
    public bool Run(float duration)
    {
        // A second Run while one is pending is refused and returns false, and the first duration
        // stays in place.
        if (!this.IsInvoking("FinishRun"))
        {
            this.startTime = Time.time;
            this.Invoke("FinishRun", duration);
            this.StartCoroutine("Running", duration);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 中断する
    /// </summary>
    public void Abort()
    {
        this.CancelInvoke("FinishRun");
    }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Stays hidden until the Running coroutine turns it on.
        this.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// 実行中の更新
    /// </summary>
    /// <param name="duration">持続時間</param>
    /// <returns>コルーチン</returns>
    private System.Collections.IEnumerator Running(float duration)
    {
        this.GetComponent<Renderer>().enabled = true;
        this.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white);
        while (this.IsInvoking("FinishRun"))
        {
            float time = Time.time - this.startTime;
            // The offset is based on absolute Time.time, so the texture moves diagonally, with v
            // going twice as fast as u.
            float offset = Time.time * UvScrollSpeed;
            this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset / 2f, offset);
            // With duration 5, alpha rises from 0 to 1 over the first 0.4 s, then holds its last
            // value, and falls from 1 at 4.6 s to 0 at 5 s. If the duration is under 0.8 s, the
            // fade-out branch wins because it is tested first.
            if (duration - DisappearTime < time)
            {
                this.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white * (duration - time) / DisappearTime);
            }
            else if (time < DisappearTime)
            {
                this.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white * time / DisappearTime);
            }

            yield return 0;
        }

        this.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// 実行の終了
    /// </summary>
    private void FinishRun()
    {
    }
}
