/*
 * Controls the particle emitter on this object. Emission can be turned on and off, and SetColor
 * builds a five-step color animation in the given color whose alpha rises and then falls. Awake
 * starts the effect off and white.
 */
using UnityEngine;

/// <summary>
/// DownEffectを処理する
/// </summary>
public class DownEffect : MonoBehaviour
{
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.GetComponent<ParticleEmitter>().emit = false;
        this.SetColor(Color.white);
    }

    /// <summary>
    /// ParticleEmitter.emitのプロパティ
    /// </summary>
    public bool IsEmitting
    {
        get { return this.GetComponent<ParticleEmitter>().emit; }
    }

    /// <summary>
    /// 放射開始
    /// </summary>
    public void BeginEmit()
    {
        this.GetComponent<ParticleEmitter>().emit = true;
    }

    /// <summary>
    /// 放射終了
    /// </summary>
    public void EndEmit()
    {
        this.GetComponent<ParticleEmitter>().emit = false;
    }

    /// <summary>
    /// 色を設定する
    /// </summary>
    /// <param name="color">色</param>
    public void SetColor(Color color)
    {
        ParticleAnimator pa = this.GetComponent<ParticleAnimator>();   // そのゲームオブジェクト自身が持っているParticleAnimatorを取得
        Color[] ca = new Color[5];   // 透明度を上げるためのColor配列
        for (int i = 0; i < ca.Length; i++)
        {
            // For i = 0 to 4, alpha is sin(π·i/4): 0, 0.71, 1, 0.71 and 0, so each particle fades
            // in and then out.
            ca[i] = new Color(color.r, color.g, color.b, Mathf.Sin(Mathf.PI * i / (ca.Length - 1)));
        }

        pa.colorAnimation = ca;
    }
}
