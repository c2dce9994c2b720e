/*
 * Draws one expanding, fading ring at its player's position and is reused through an object pool.
 * Activated resets the ring to zero scale and full alpha, copies the player's position and
 * rotation, and runs UpdateLife for one second. That second is the length of the pending
 * FinishLife invoke, which also serves as IsLiving. Deactivated only hides the object.
 */
using UnityEngine;

/// <summary>
/// BoostWaveを処理する
/// </summary>
public class BoostWave : MonoBehaviour, IPoolObject
{
    private float startTime;

    /// <summary>
    /// 所有 Player
    /// </summary>
    public Player Player;

    /// <summary>
    /// 最大スケール
    /// </summary>
    public float MaxScale = 10f;

    /// <summary>
    /// 色
    /// </summary>
    public Color Color = Color.white;

    /// <summary>
    /// 生きているか？
    /// </summary>
    public bool IsLiving
    {
        get { return this.IsInvoking("FinishLife"); }
    }

    /// <summary>
    /// Poolから取り出された時の処理
    /// </summary>
    public void Activated()
    {
        // Player must be set before activation, because position and rotation are read from it.
        this.transform.localScale = new Vector3(0, 0, 0.5f);
        this.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(this.Color.r, this.Color.g, this.Color.b, 1));
        this.transform.position = this.Player.transform.position;
        this.transform.rotation = this.Player.transform.rotation;
        this.gameObject.SetActive(true);
        this.startTime = Time.time;
        // The life lasts one second no matter what MaxScale is.
        this.Invoke("FinishLife", 1f);
        this.StartCoroutine("UpdateLife");
    }

    /// <summary>
    /// Poolにしまわれた時の処理
    /// </summary>
    public void Deactivated()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 人生の更新
    /// </summary>
    /// <returns>人生</returns>
    private System.Collections.IEnumerator UpdateLife()
    {
        while (this.IsInvoking("FinishLife"))
        {
            float time = Time.time - this.startTime;
            // At t = 0.5, scale is sin(π/4)·MaxScale ≈ 0.71·10 = 7.1 and alpha is ≈ 0.71. At t =
            // 1, scale reaches MaxScale and alpha reaches 0.
            float scale = Mathf.Sin(time * Mathf.PI * 0.5f) * this.MaxScale;
            float alpha = Mathf.Sin((1 - time) * Mathf.PI * 0.5f);
            this.transform.localScale = new Vector3(scale, scale, 0.5f);
            this.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(this.Color.r, this.Color.g, this.Color.b, alpha));
            yield return 0;
        }
    }

    /// <summary>
    /// 今生の終了
    /// </summary>
    private void FinishLife()
    {
    }
}
