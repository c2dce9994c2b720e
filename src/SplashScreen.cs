/*
 * Shows, hides and fades the splash image. The image is the first GUIQuadObj child, found in
 * Awake, and each method sets its visibility and alpha tint.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/**
 * スプラッシュ画面のスクリプト.
 */
public class SplashScreen : MonoBehaviour {
	private GUIQuadObj quad;

	private void Awake() {
		quad = this.GetComponentInChildren<GUIQuadObj>();
	}

	/**
	 * スプラッシュ画像(quad)を取得する
	 */
	public GUIQuadObj Quad { get { return quad; } }

	/**
	 * 画面を表示する
	 */
	public void Show() {
		quad.Visible = true;
		quad.Tint = new Color(1f, 1f, 1f, 1f);
	}

	/**
	 * 画面を非表示にする
	 */
	public void Hide() {
		quad.Visible = false;
		quad.Tint = new Color(1f, 1f, 1f, 0f);
	}

	/**
	 * フェードイン
	 */
	public void FadeIn(float duration) {
		StartCoroutine(FadeInCoroutine(duration));
	}

	/**
	 * フェードアウト
	 */
	public void FadeOut(float duration) {
		StartCoroutine(FadeOutCoroutine(duration));
	}

	private IEnumerator FadeInCoroutine(float duration) {
		quad.Visible = true;
		quad.Tint = new Color(1f, 1f, 1f, 0f);
		// Adds duration-scaled alpha each frame. With duration 0.5 s and 0.02 s frames, alpha
		// rises by 0.04 per frame for about 26 frames. After the loop, alpha is set back to
		// exactly 1.
		while(quad.Tint.a <= 1f) {
			quad.Tint = quad.Tint + new Color(0, 0, 0, Time.deltaTime / duration);
			yield return 0;
		}
		quad.Tint = new Color(1f, 1f, 1f, 1f);
	}

	private IEnumerator FadeOutCoroutine(float duration) {
		quad.Visible = true;
		while(0 < quad.Tint.a) {
			quad.Tint = quad.Tint - new Color(0, 0, 0, Time.deltaTime / duration);
			yield return 0;
		}
	}
}
