/*
 * Drives a landscape in-game HUD: a remaining-time readout built from digit sprites, left and
 * right turn arrows that flash on turns, and a pause overlay with resume and exit buttons.
 * PreInitQuadMgr finds the child quads by name, hides them, hooks the three tap handlers and
 * groups quads by screen edge. PostInitQuadMgr reads those groups to set tints and alignment, so
 * it must run after PreInitQuadMgr. Tapping the time background fades in the overlay, and Update
 * freezes Time.timeScale after pauseLag; resume restores the time scale at once and hides the
 * overlay after resumeLag. Exit is allowed only while time is frozen, and it fades the buttons and
 * music over a fixed number of frames before ending the game.
 */
using UnityEngine;
using Ani;
using System;
using System.Collections.Generic;

public class NewGuiMain : MonoBehaviour, INewGui {
	// UI素材別
	GUIQuadObj timeBackQuad;
	GUIQuadObj pauseButtonQuad;
	GUIQuadObj maskQuad;
	GUIQuadObj resumeButtonQuad;
	GUIQuadObj exitButtonQuad;
	GUIQuadObj leftArrowQuad;
	GUIQuadObj rightArrowQuad;
	GUIQuadObj noLimitQuad;
	GUIQuadObj timeSecHQuad;
	GUIQuadObj timeSecLQuad;
	GUIQuadObj timePeriodQuad;
	GUIQuadObj timeMSecHQuad;
	GUIQuadObj timeMSecLQuad;

	/// <summary>
	/// Sprite-sheet positions of the seconds digits, scaled in Awake by GuiHelper.GetUVScale;
	/// UpdateTimeDisplay maps digit d to index d-1 and digit 0 to the last index.
	/// </summary>
	Vector2[] secUVs = {
		new Vector2(0.0f, 230.0f), new Vector2(30.0f, 230.0f),
		new Vector2(60.0f, 230.0f), new Vector2(90.0f, 230.0f),
		new Vector2(120.0f, 230.0f), new Vector2(150.0f, 230.0f),
		new Vector2(180.0f, 230.0f), new Vector2(210.0f, 230.0f),
		new Vector2(240.0f, 230.0f), new Vector2(270.0f, 230.0f),
	};

	/// <summary>
	/// Follows the same index rule as secUVs, for the smaller tenths and hundredths digits.
	/// </summary>
	Vector2[] msecUVs = {
		new Vector2(8.0f, 246.0f), new Vector2(24.0f, 246.0f),
		new Vector2(40.0f, 246.0f), new Vector2(56.0f, 246.0f),
		new Vector2(72.0f, 246.0f), new Vector2(88.0f, 246.0f),
		new Vector2(54.0f, 262.0f), new Vector2(70.0f, 262f),
		new Vector2(54.0f, 278.0f), new Vector2(70.0f, 278.0f),
	};

	const float maskMaxAlpha = 0.75f;
	/// <summary>
	/// Delay from an accepted pause tap until Update sets Time.timeScale to 0; the overlay fades in
	/// over half of it.
	/// </summary>
	const float pauseLag = 0.15f;
	const float resumeLag = 0.15f;

	/// <summary>
	/// One countdown serves both the pause and the resume delays; they never overlap because
	/// TimeBackDown requires resumed to be false and ResumeButtonDown requires pausing to be false.
	/// </summary>
	float pauseAndResumeTimer;
	bool pausing;
	bool resumed;

	/// <summary>
	/// exiting makes every tap handler return early and skips Update's pause logic; exited keeps
	/// ExitGame from being called more than once.
	/// </summary>
	bool exiting;
	bool exited;
	/// <summary>
	/// Counted down in fixed 1/30 steps per frame, so a start of 2.0 lasts 60 frames.
	/// </summary>
	float exitTimer;
	float exitAlpha;

	// アライメント別
	List<GUIQuadObj> quadsAlignTop;
	List<GUIQuadObj> quadsAlignCenter;
	List<GUIQuadObj> quadsAlignLeft;
	List<GUIQuadObj> quadsAlignRight;

	/// <summary>
	/// The arrays come from field initializers, so each instance owns its copy and the scaling is
	/// applied once per component.
	/// </summary>
	void Awake() {
		// 秒のテーブルのUVの調整
		float uvScale = GuiHelper.GetUVScale();
		for (int i = 0; i < secUVs.Length; ++i) {
			secUVs[i] *= uvScale;
		}
		for (int i = 0; i < msecUVs.Length; ++i) {
			msecUVs[i] *= uvScale;
		}
	}

	/// <summary>
	/// All thirteen named children must exist and their names must be unique: Dictionary.Add throws
	/// on a repeated name and the indexer throws on a missing one.
	/// </summary>
	void PreInitQuadMgr() {
		Dictionary<string, Transform> children = new Dictionary<string, Transform>();
		foreach (Transform child in this.transform) {
			children.Add(child.name, child);
		}
		resumeButtonQuad	= (GUIQuadObj)children["ResumeButton"].GetComponent(typeof(GUIQuadObj));
		exitButtonQuad		= (GUIQuadObj)children["ExitButton"].GetComponent(typeof(GUIQuadObj));
		maskQuad			= (GUIQuadObj)children["Mask"].GetComponent(typeof(GUIQuadObj));
		leftArrowQuad		= (GUIQuadObj)children["LeftArrow"].GetComponent(typeof(GUIQuadObj));
		rightArrowQuad		= (GUIQuadObj)children["RightArrow"].GetComponent(typeof(GUIQuadObj));
		timeBackQuad		= (GUIQuadObj)children["TimeBack"].GetComponent(typeof(GUIQuadObj));
		timeSecHQuad		= (GUIQuadObj)children["TimeSecH"].GetComponent(typeof(GUIQuadObj));
		timeSecLQuad		= (GUIQuadObj)children["TimeSecL"].GetComponent(typeof(GUIQuadObj));
		timeMSecHQuad		= (GUIQuadObj)children["TimeMSecH"].GetComponent(typeof(GUIQuadObj));
		timeMSecLQuad		= (GUIQuadObj)children["TimeMSecL"].GetComponent(typeof(GUIQuadObj));
		timePeriodQuad		= (GUIQuadObj)children["TimePeriod"].GetComponent(typeof(GUIQuadObj));
		noLimitQuad			= (GUIQuadObj)children["NoLimit"].GetComponent(typeof(GUIQuadObj));
		pauseButtonQuad		= (GUIQuadObj)children["PauseButton"].GetComponent(typeof(GUIQuadObj));
		// 全部非表示から始める
		foreach (GUIQuadObj quad in GetComponentsInChildren(typeof(GUIQuadObj))) {
			quad.mVisible = false;
		}

		// The time background is the pause tap target; pauseButtonQuad has no handler and only
		// gets a tint showing whether a pause is allowed.
		timeBackQuad.GetComponent<NewGuiButton>().GuiDown += TimeBackDown;
		resumeButtonQuad.GetComponent<NewGuiButton>().GuiDown += ResumeButtonDown;
		exitButtonQuad.GetComponent<NewGuiButton>().GuiDown += ExitButtonDown;

		// アライメント別
		quadsAlignTop = new List<GUIQuadObj>();
		quadsAlignCenter = new List<GUIQuadObj>();
		quadsAlignLeft = new List<GUIQuadObj>();
		quadsAlignRight = new List<GUIQuadObj>();
		// アライメント別
		// 上
		quadsAlignTop.Add(timeBackQuad);
		quadsAlignTop.Add(timeSecHQuad);
		quadsAlignTop.Add(timeSecLQuad);
		quadsAlignTop.Add(timeMSecHQuad);
		quadsAlignTop.Add(timeMSecLQuad);
		quadsAlignTop.Add(timePeriodQuad);
		quadsAlignTop.Add(noLimitQuad);
		quadsAlignTop.Add(pauseButtonQuad);
		// 真ん中
		quadsAlignCenter.Add(resumeButtonQuad);
		quadsAlignCenter.Add(exitButtonQuad);
		// 左
		quadsAlignLeft.Add(leftArrowQuad);
		// 右
		quadsAlignRight.Add(rightArrowQuad);
	}

	void PostInitQuadMgr() {
		maskQuad.Visible = false;
		resumeButtonQuad.Visible = false;
		exitButtonQuad.Visible = false;
		// 0.35 is the resting arrow alpha that OnPlayerTurnLeft and OnPlayerTurnRight fade back
		// to.
		leftArrowQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.35f);
		rightArrowQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.35f);

		// ポーズボタンは薄くする
		pauseButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.25f);

		// アライメント別
		foreach (GUIQuadObj quad in quadsAlignTop) {
			GuiHelper.AdjustQuad(quad, GUIAlignment.Top, GUIOrientation.Landscape, 1.0f);
		}
		foreach (GUIQuadObj quad in quadsAlignCenter) {
			GuiHelper.AdjustQuad(quad, GUIAlignment.Center, GUIOrientation.Landscape, 1.0f);
		}
		foreach (GUIQuadObj quad in quadsAlignLeft) {
			GuiHelper.AdjustQuad(quad, GUIAlignment.Left, GUIOrientation.Landscape, 1.0f);
		}
		foreach (GUIQuadObj quad in quadsAlignRight) {
			GuiHelper.AdjustQuad(quad, GUIAlignment.Right, GUIOrientation.Landscape, 1.0f);
		}
		// 使わなくなったリストは解放
		quadsAlignTop = null;
		quadsAlignCenter = null;
		quadsAlignLeft = null;
		quadsAlignRight = null;
	}

	#region NewGUIインターフェイス実装
	public void FirstShow() {
	}

	// iPhoneでの実装内容から、汎用的にしたもの
	public void Show() {
		timeBackQuad.Visible = true;
		pauseButtonQuad.Visible = true;
		leftArrowQuad.Visible = true;
		rightArrowQuad.Visible = true;

		// Death match has no time limit, so the no-limit marker is shown in place of the five time
		// quads.
		if (Game.SharedInstance.GameMode == GameMode.DeathMatch) {
			noLimitQuad.Visible = true;
		} else {
			timeSecHQuad.Visible = true;
			timeSecLQuad.Visible = true;
			timePeriodQuad.Visible = true;
			timeMSecHQuad.Visible = true;
			timeMSecLQuad.Visible = true;
		}
	}

	public void Reset() {
	}
	#endregion

	void Update() {
		if (Game.SharedInstance == null) {
			return;
		}

		// The fade steps by a fixed 1/30 per frame rather than Time.deltaTime, because time scale
		// is 0 here and deltaTime would be zero. From exitTimer 2.0, the game exits after 60
		// frames, and the button alpha stops at 0.5 after 15 frames. The early return also stops
		// pause and resume handling.
		if (exiting) {
			if (!exited) {
				exitTimer -= 1.0f / 30.0f;
				exitAlpha -= 1.0f / 30.0f;
				exitAlpha = Mathf.Max(exitAlpha, 0.5f);
				resumeButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, exitAlpha);
				exitButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, exitAlpha);
				// Music volume drops by 1/30 per frame and is clamped at 0, so a volume of 1.0
				// reaches silence after 30 frames.
				var vol = PNetHelper.GetBgmVolume();
				vol -= 1.0f / 30.0f;
				vol = Mathf.Max(vol, 0.0f);
				PNetHelper.SetBgmVolume(vol);
				if (exitTimer <= 0.0f) {
					exited = true;
					PNetHelper.StopBgm();
					Game.SharedInstance.ExitGame();
				}
			}
			return;
		}

		if (Game.SharedInstance.MainPlayer == null)
			return;

		// Uses the same conditions the tap handlers check, so the pause button is bright only when
		// a tap would be accepted.
		if (!Game.SharedInstance.IsHostOrClient && Game.SharedInstance.MainPlayer.IsRunning && !Game.SharedInstance.MainPlayer.IsWinner) {
			pauseButtonQuad.Tint = Color.white;
		} else {
			pauseButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.25f);
		}

		// This countdown advances because timeScale stays 1 until it reaches zero.
		if (pausing) {
			pauseAndResumeTimer -= Time.deltaTime;
			if (pauseAndResumeTimer <= 0.0f) {
				Time.timeScale = 0.0f;
				pausing = false;
			}
		}

		// ResumeButtonDown has already set timeScale back to 1, so deltaTime is non-zero and the
		// overlay hides after resumeLag.
		if (resumed) {
			pauseAndResumeTimer -= Time.deltaTime;
			if (pauseAndResumeTimer <= 0.0f) {
				maskQuad.Visible = false;
				resumeButtonQuad.Visible = false;
				exitButtonQuad.Visible = false;
				resumed = false;
			}
		}
	}

	/// <summary>
	/// The value is clamped to [0, 99.99] and truncated, not rounded. For example, 12.5 gives tens
	/// 1, ones 2, tenths 5 and hundredths 0, which become indexes 0, 1, 4 and 9.
	/// </summary>
	public void UpdateTimeDisplay(float timeRemain) {	// 単位は[s]なので小数第2位までを表示する
		// [0s, 99.99]に収める
		float limit = timeRemain;
		if (limit < 0f) {
			limit = 0f;
		} else if (99.99f <= limit) {
			limit = 99.99f;
		}

		// 秒を求める
		int high = (int)(limit / 10f % 10f);
		int low = (int)(limit % 10f);
		// Decrementing with a wrap to 9 turns digit d into index d-1 and digit 0 into index 9,
		// matching the table order.
		low--;
		if (low < 0) {
			low = 9;
		}
		high--;
		if (high < 0) {
			high = 9;
		}
		timeSecHQuad.UV = secUVs[high];
		timeSecLQuad.UV = secUVs[low];

		// ミリ秒を求める
		high = (int)(limit * 10f % 10f);
		low = (int)(limit * 100f % 10f);
		low--;
		if (low < 0) {
			low = 9;
		}
		high--;
		if (high < 0) {
			high = 9;
		}
		timeMSecHQuad.UV = msecUVs[high];
		timeMSecLQuad.UV = msecUVs[low];
	}

	public void OnPlayerTurnLeft() {
		// 本体が無い場合、二人で遊んでいる場合、はじく
		if (Game.SharedInstance == null || Game.SharedInstance.IsDualPlay) {
			return;
		}
		// Stopping the running animation first lets a repeated turn restart the flash from full
		// white; the arrow then fades back to its resting 0.35 alpha over 0.5 seconds.
		leftArrowQuad.StopAnimation();
		leftArrowQuad.Tint = Color.white;
		leftArrowQuad.AnimateTo(0.5f, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 0.35f), "easing", AnimationEasingType.SinusoidalEasing });
		leftArrowQuad.StartAnimation(Animate.OneShot);
	}

	public void OnPlayerTurnRight() {
		// 本体が無い場合、二人で遊んでいる場合、はじく
		if (Game.SharedInstance == null || Game.SharedInstance.IsDualPlay) {
			return;
		}
		// Mirrors OnPlayerTurnLeft for the right arrow.
		rightArrowQuad.StopAnimation();
		rightArrowQuad.Tint = Color.white;
		rightArrowQuad.AnimateTo(0.5f, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 0.35f), "easing", AnimationEasingType.SinusoidalEasing });
		rightArrowQuad.StartAnimation(Animate.OneShot);
	}


	void TimeBackDown(System.Object sender, System.EventArgs e) {
		if (Game.SharedInstance == null || exiting) {
			return;
		}

		// 次のものを満たしていない場合はポーズできない
		// ・本体が無い場合
		// ・ホストもしくはクライアント(通信対戦の場合)
		// ・プレーヤー実行していない場合
		// ・ゴール到達済みの場合
		if (Game.SharedInstance.MainPlayer == null
		|| Game.SharedInstance.IsHostOrClient
		|| !Game.SharedInstance.MainPlayer.IsRunning
		|| Game.SharedInstance.MainPlayer.IsWinner) {
			return;
		}

		// ポーズ未実行かつレジュームしていない場合は反応する(おそらく連続でタップされたときのため)
		if (!pausing && !resumed && 1.0f <= Time.timeScale) {
			Game.SharedInstance.PlayerUseItem(PlayerGuiType.SinglePlay);

			// The mask is later sized from the screen aspect: a 960x640 screen gives 480*1.5/1.5 =
			// 480, so the mask is 480 by 320.
			maskQuad.Visible = true;
			maskQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			// The fade takes half of pauseLag, which is shorter than the delay before Update sets
			// timeScale to 0.
			maskQuad.AnimateTo(pauseLag/2, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, maskMaxAlpha), "easing", AnimationEasingType.LinearEasing });
			maskQuad.StartAnimation(Animate.OneShot);
			// iPhoneのRetinaOpenGLのため1/1.5補正
			maskQuad.Scale = new Vector2(480.0f * (float)Screen.width/(float)Screen.height/1.5f,320.0f);
			// iphone5対応
			if(GuiHelper.IsIPhone5){
				// Replaces the aspect-based width with a fixed 568 by 320.
				maskQuad.Scale = new Vector2(568.0f,320.0f);
			}

			resumeButtonQuad.Visible = true;
			resumeButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			resumeButtonQuad.AnimateTo(pauseLag / 2, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", AnimationEasingType.LinearEasing });
			resumeButtonQuad.StartAnimation(Animate.OneShot);

			exitButtonQuad.Visible = true;
			exitButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			exitButtonQuad.AnimateTo(pauseLag / 2, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", AnimationEasingType.LinearEasing });
			exitButtonQuad.StartAnimation(Animate.OneShot);

			// Update counts pauseAndResumeTimer down from pauseLag and then freezes time.
			pausing = true;
			pauseAndResumeTimer = pauseLag;
		}
	}

	void ResumeButtonDown(System.Object sender, System.EventArgs e) {
		if (Game.SharedInstance == null || exiting) {
			return;
		}

		// 次のものを満たしていない場合はポーズできない
		// ・本体が無い場合
		// ・ホストもしくはクライアント(通信対戦の場合)
		// ・プレーヤー実行していない場合
		// ・ゴール到達済みの場合
		if (Game.SharedInstance.MainPlayer == null
		|| Game.SharedInstance.IsHostOrClient
		|| !Game.SharedInstance.MainPlayer.IsRunning
		|| Game.SharedInstance.MainPlayer.IsWinner) {
			return;
		}

		// レジューム未実行かつ、ポーズ中(ポーズアニメーション中ではない)の場合実行する
		if (!resumed && !pausing) {
			Game.SharedInstance.PlayerUseItem(PlayerGuiType.SinglePlay);

			// timeScale is restored before the fade-out so that the resume countdown in Update
			// advances.
			Time.timeScale = 1.0f;
			maskQuad.AnimateTo(resumeLag, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", AnimationEasingType.LinearEasing });
			maskQuad.StartAnimation(Animate.OneShot);

			resumeButtonQuad.AnimateTo(resumeLag, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", AnimationEasingType.LinearEasing });
			resumeButtonQuad.StartAnimation(Animate.OneShot);
			exitButtonQuad.AnimateTo(resumeLag, null, null, null, new object[] { "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", AnimationEasingType.LinearEasing });
			exitButtonQuad.StartAnimation(Animate.OneShot);

			resumed = true;
			pauseAndResumeTimer = resumeLag;
		}
	}

	void ExitButtonDown(System.Object sender, System.EventArgs e) {
		if (Game.SharedInstance == null || exiting) {
			return;
		}
		// 次のものを満たしていない場合はポーズできない
		// ・本体が無い場合
		// ・ホストもしくはクライアント(通信対戦の場合)
		// ・プレーヤー実行していない場合
		// ・ゴール到達済みの場合
		if (Game.SharedInstance.MainPlayer == null
		|| Game.SharedInstance.IsHostOrClient
		|| !Game.SharedInstance.MainPlayer.IsRunning
		|| Game.SharedInstance.MainPlayer.IsWinner) {
			return;
		}
		// Exit is accepted only while time is frozen, which means after the pause delay has
		// finished.
		if (Time.timeScale <= 0.0f) {
			Game.SharedInstance.PlayerUseItem(PlayerGuiType.SinglePlay);

			// From here Update runs the exit fade, and every tap handler returns early.
			exiting = true;
			exitTimer = 2.0f;
			exitAlpha = 1.0f;
		}
	}
}
