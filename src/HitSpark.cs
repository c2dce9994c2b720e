/*
 * A pooled particle burst: Activated shows it and emits for one second, Deactivated hides it, and
 * IsLiving reports whether that second is still running.
 */
using UnityEngine;

public class HitSpark : MonoBehaviour, IPoolObject
{
    public bool IsLiving
    {
        get {
            // The empty FinishLife serves only as a timer; Kill cancels it, so a killed spark
            // reads as not living at once.
            return IsInvoking("FinishLife");
        }
    }

    void Awake()
    {
        gameObject.SetActive(false);
        GetComponent<ParticleEmitter>().emit = false;
    }

    public void Activated()
    {
        gameObject.SetActive(true);
        GetComponent<ParticleEmitter>().emit = true;
        Invoke("FinishLife", 1.0f);
    }

    public void Deactivated()
    {
        gameObject.SetActive(false);
        GetComponent<ParticleEmitter>().emit = false;
    }

    public void Kill()
    {
        GetComponent<ParticleEmitter>().ClearParticles();
        GetComponent<ParticleEmitter>().emit = false;
        CancelInvoke("FinishLife");
    }
    
    void FinishLife()
    {
    }
}
