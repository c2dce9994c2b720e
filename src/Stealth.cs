/*
 * Runs the stealth ability for a set time. A pending invoke of the empty FinishRun serves as both
 * the timer and the running flag. Run starts that invoke and the Running coroutine, which blinks
 * the player each frame until the invoke fires or Abort cancels it. The coroutine then restores
 * visibility and removes the long-ability entry.
 */
using System.Collections;
using UnityEngine;

public class Stealth : MonoBehaviour
{
    private Player player;
    private float startTime;

    public bool IsRunning
    {
        get { return this.IsInvoking("FinishRun"); }
    }

    private void Awake()
    {
        this.player = this.GetComponent<Player>();
    }

    public bool Run(float duration)
    {
        // Calling Run again while it is active returns false and does not extend the time.
        if (!this.IsInvoking("FinishRun"))
        {
            this.startTime = Time.time;
            this.Invoke("FinishRun", duration);
            this.StartCoroutine("Running");
            return true;
        }

        return false;
    }

    public void Abort()
    {
        this.CancelInvoke("FinishRun");
    }

    private IEnumerator Running()
    {
        this.player.AddLongAbility(AbilityType.Stealth, LongAbilityEffect.UpEffect, new Color(0.6f, 0.6f, 0.6f));

        while (this.IsInvoking("FinishRun"))
        {
            float t = Time.time - this.startTime;

            // The main player blinks with a period of 1/1.5 s and is visible when the fraction is
            // at least 0.5; t = 0.4 s gives 0.6, for example. Other players stay hidden for the
            // whole run.
            bool enabled = (this.player.IsMainPlayer) ? ((t * 1.5f % 1f) >= 0.5f) : false;
            this.player.SetSubTrailsVisible(enabled);
            this.player.SetBoxVisible(enabled);

            yield return 0;
        }

        this.player.SetSubTrailsVisible(true);
		this.player.SetBoxVisible(true);

        this.player.RemoveLongAbility(AbilityType.Stealth);
    }

    private void FinishRun() { }
}
