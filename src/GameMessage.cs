/*
 * Queues on-screen messages and shows them one at a time in a shared GUI text slot, sliding each
 * one across the screen. ShowMessage only enqueues a message. Update calls Next whenever no Next
 * is pending, and Next dequeues one message, starts its animation and schedules itself again, so
 * the Invoke timer is what spaces messages apart. Type decides whether the text enters from the
 * right at the top or from the left at the bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMessage : MonoBehaviour
{
    private struct QueuedMessage
    {
        public string Message;
        public float Duration;

        public QueuedMessage(string message, float duration)
        {
            Message = message;
            Duration = duration;
        }
    }

    public GameMessageType Type;

    /// <summary>
    /// Loaded once in Awake from shared resources and reused for every message.
    /// </summary>
    Font font;

    Queue<QueuedMessage> queue = new Queue<QueuedMessage>();

    void Awake()
    {
        font = LB2Resources.GameMessageFont;
    }

    void Update()
    {
        // IsInvoking is the only record that a message is still on screen; with an empty queue
        // Next schedules nothing, so Update keeps polling every frame.
        if (! IsInvoking("Next")) {
            Next();
        }
    }

    public void ShowMessage(string message, float duration)
    {
        queue.Enqueue(new QueuedMessage(message, duration));
    }

    void Next()
    {
        if (0 < queue.Count) {
            QueuedMessage queued = queue.Dequeue();
            ShowMessageImmediately(queued.Message, queued.Duration);
            // The gap grows with the duration: a duration of 1 gives 0.6 + 1.6 = 2.2 seconds
            // before the next message.
            Invoke("Next", 0.6f + queued.Duration * 1.6f);
        }
    }

    /// <summary>
    /// showTimeRatio scales only the slow middle drift; in dual play nothing is shown, but Next
    /// still dequeues the message and waits out its full gap.
    /// </summary>
    void ShowMessageImmediately(string message, float showTimeRatio)
    {
        if (! Game.SharedInstance.IsDualPlay) {
            GUITextObj text = Game.SharedInstance.TextMgr.GetGUIText(TextManager.ID.GameMessage);
            if (text != null) {
                // Positions use a 480×320 reference frame: k scales it to the screen height and
                // leftX centers its 1.5:1 width; on 1920×1080, k = 3.375 and leftX = 150.
                float k = Screen.height / 320.0f;
                float leftX = (Screen.width - Screen.height * 1.5f) / 2.0f;

                Vector2 loc = Vector2.zero;
                float start = 0.0f;
                float end1 = 0.0f;
                float end2 = 0.0f;
                float end3 = 0.0f;
                switch (Type) {
                case GameMessageType.Upper:
                    loc = new Vector2(580.0f * k + leftX,
                                      80.0f * k - (Screen.height - 320.0f) + 30.0f * k);
                    start = 0.0f;
                    // Upper enters at x 580, past the right edge of the frame, slides to 250,
                    // drifts to 230 and leaves toward -200; Lower follows the same path mirrored.
                    end1 = 250.0f * k + leftX;
                    end2 = 230.0f * k + leftX;
                    end3 = -200.0f * k + leftX;  
                    break;
                case GameMessageType.Lower:
                    loc = new Vector2(-200.0f * k + leftX,
                                      230.0f * k - (Screen.height - 320.0f) - 30.0f * k);
                    start = 0.2f;
                    end1 = 230.0f * k + leftX;
                    end2 = 250.0f * k + leftX;
                    end3 = 580.0f * k + leftX;
                    break;
                }

                text.Text = message;
                text.Location = loc;
                text.GUIDepth = 3.0f;
                text.SetFormat(font, TextAlignment.Center, TextAnchor.UpperCenter,
                               1.34f, 4.0f);
                text.TextMaterial = null;
                text.Enabled = true;

                // The steps are chained: a slide in with ease-out, a slow drift over 1.6 ×
                // showTimeRatio and an ease-in exit; when the one-shot ends, HideMessage resets
                // the text.
                text.AnimateTo(start, null, null, null,
                               "delay", 1.0f);
                text.AnimateTo(0.3f, null, null, null,
                               "LocX", end1,
                               "easing", Ani.AnimationEasingType.SinusoidalEasing,
                               "direction", Ani.EasingType.Out);
                text.AnimateTo(1.6f * showTimeRatio, null, null, null,
                               "LocX", end2);
                text.AnimateTo(0.3f, null, null, null,
                               "LocX", end3,
                               "easing", Ani.AnimationEasingType.SinusoidalEasing,
                               "direction", Ani.EasingType.In);
                text.StartAnimation(Ani.Animate.OneShot, gameObject, "HideMessage",
                                    text);
            }
        }
    }

    void HideMessage(GUITextObj text)
    {
        text.Reset();
    }
}
