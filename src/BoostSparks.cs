/*
 * Owns one spark particle object, created from LB2Resources.BoostSparks in Awake and parented to
 * this transform so it follows the bike. BeginEmit sets the emission rate for light or heavy
 * sparks, clears old particles and turns emission on. EndEmit turns emission off. Awake must run
 * before either call, because both use the created object.
 */
using UnityEngine;

/// <summary>
/// BoostSparksを処理する
/// </summary>
public class BoostSparks : MonoBehaviour
{
    private GameObject boostSparks;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.boostSparks = (GameObject)Object.Instantiate(LB2Resources.BoostSparks);
        this.boostSparks.name = "BoostSparks";
        // Emission starts off, so sparks appear only after BeginEmit.
        this.boostSparks.GetComponent<ParticleEmitter>().emit = false;
        this.boostSparks.transform.position = base.transform.position;
        this.boostSparks.transform.rotation = base.transform.rotation;
        this.boostSparks.transform.parent = base.transform;
    }

    /// <summary>
    /// 放射開始
    /// </summary>
    public void BeginEmit()
    {
        // With no argument, sparks are light.
        this.BeginEmit(BoostSparkType.Light);
    }

    /// <summary>
    /// スパーク開始 大 / 小
    /// </summary>
    /// <param name="type">スパークタイプ</param>
    public void BeginEmit(BoostSparkType type)
    {
        // Light sets 40 particles per second and Heavy sets 120. Any other type keeps the previous
        // rate.
        switch (type)
        {
            case BoostSparkType.Light:
                this.boostSparks.GetComponent<ParticleEmitter>().minEmission = 40f;
                this.boostSparks.GetComponent<ParticleEmitter>().maxEmission = 40f;
                break;
            case BoostSparkType.Heavy:
                this.boostSparks.GetComponent<ParticleEmitter>().minEmission = 120f;
                this.boostSparks.GetComponent<ParticleEmitter>().maxEmission = 120f;
                break;
        }

        this.boostSparks.GetComponent<ParticleEmitter>().ClearParticles(); // 現在のパーティクル全部消えるんだって
        this.boostSparks.GetComponent<ParticleEmitter>().emit = true;
    }

    /// <summary>
    /// 放射終了
    /// </summary>
    public void EndEmit()
    {
        this.boostSparks.GetComponent<ParticleEmitter>().emit = false;
    }
}
