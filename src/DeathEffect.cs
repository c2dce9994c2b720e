/*
 * Creates one death particle object in Awake. Emit moves it to the given position and keeps
 * emitting for a time equal to the emitter's minEnergy. The Life coroutine turns emission on while
 * the empty FinishLife invoke is pending and turns it off afterwards. The particle object has no
 * parent, so it stays where it was placed.
 */
using UnityEngine;

/// <summary>
/// DeathEffectを処理する
/// </summary>
public class DeathEffect : MonoBehaviour
{
    private GameObject deathEffect;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.deathEffect = (GameObject)Object.Instantiate(LB2Resources.DeathEffect);
        this.deathEffect.name = "DeathEffect";
        this.deathEffect.GetComponent<ParticleEmitter>().emit = false;
    }

    /// <summary>
    /// 放射開始
    /// </summary>
    /// <param name="position">放射位置</param>
    public void Emit(Vector3 position)
    {
        this.deathEffect.transform.position = position;
        // minEnergy, the shortest particle lifetime, is used as the length of the emission.
        this.Invoke("FinishLife", this.deathEffect.GetComponent<ParticleEmitter>().minEnergy);
        this.StartCoroutine("Life");
    }

    /// <summary>
    /// 人生
    /// </summary>
    /// <returns>人生</returns>
    private System.Collections.IEnumerator Life()
    {
        this.deathEffect.GetComponent<ParticleEmitter>().emit = true;
        while (this.IsInvoking("FinishLife"))
        {
            yield return 0;
        }

        this.deathEffect.GetComponent<ParticleEmitter>().emit = false;
    }

    /// <summary>
    /// 今生の終わり
    /// </summary>
    private void FinishLife()
    {
    }
}
