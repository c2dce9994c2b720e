/*
 * Turns a legacy particle emitter's emission on and off and tints its particles.
 */
using UnityEngine;

public class UpEffect : MonoBehaviour
{
    private void Awake()
    {
        // Starts with emission off and white particles.
        this.GetComponent<ParticleEmitter>().emit = false;
        this.SetColor(Color.white);
    }

    public bool IsEmitting
    {
        get { return this.GetComponent<ParticleEmitter>().emit; }
    }

    public void BeginEmit()
    {
        this.GetComponent<ParticleEmitter>().emit = true;
    }

    public void EndEmit()
    {
        this.GetComponent<ParticleEmitter>().emit = false;
    }

    public void SetColor(Color color)
    {
        ParticleAnimator animator = this.GetComponent<ParticleAnimator>();
        Color[] colors = new Color[5];
        for (int i = 0; i < colors.Length; i++)
        {
            // Alpha follows a half sine over the five keys: 0, about 0.71, 1, about 0.71, about 0.
            // Particles therefore fade in and out in the given colour.
            colors[i] = new Color(
                color.r,
                color.g,
                color.b,
                Mathf.Sin(Mathf.PI * i / (colors.Length - 1)));
        }
        animator.colorAnimation = colors;
    }
}
