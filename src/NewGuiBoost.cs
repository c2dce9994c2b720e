/*
 * Runs one player's boost button through the states CanBoost, Boosting, Waiting and WaitFinishing,
 * driven by a timer that Update advances and each transition resets. PreInitQuadMgr finds the
 * named child quads, hooks the frame and OK presses, and hides everything. PostInitQuadMgr then
 * scales, rotates and places the quads and gauge for the GUI type and device, and sets started so
 * Reset can act. A successful OK press fills the gauge, which drains on its own. Then an empty
 * gauge or CancelBoost leads to Waiting, after which a white glow brings back the OK button.
 */
using UnityEngine;

public class NewGuiBoost : MonoBehaviour, INewGui
{
	public	PlayerGuiType	guiType;
	public	GUIQuadObj	frame;


	private const float okToBoostSec = 0.5f;		//OKボタンフェード時間
	private const float boostToWaitSec = 0.75f;		//ボタンフェード時間
	/// <summary>
	/// This is the full blink period, since |sin(π·t/T)| repeats every T seconds.
	/// </summary>
	private const float yellowGrowCycle = 1.0666667f;		//信号ボタングロー周期

	private const float waitingSec = 7.5f;			//ブースト中から可能までの時間
	private const float waitFinishingSec = 0.5f;	//可能になったときのグロー時間

	private GUIQuadObj		boostOKButtonQuad;
	private GUIQuadObj		boostButtonQuad;
	private GUIQuadObj		boostWaitButtonQuad;
	private GUIQuadObj		boostYellowGrowQuad;
	private GUIQuadObj		boostWhiteGrowQuad;
	private GUIQuadObj		boostFrameQuad;
	private GUIQuadObj		boostGaugeQuad;

	private NewGuiGauge boostGaugeGauge;

	BoostState			state;
	float				timer;
	bool				started = false;

	void PreInitQuadMgr()
	{
		//自分の子供のIndexを求め、Componentを取りに行く
		var quads = new System.Collections.Generic.Dictionary<string, Transform>();
		// Child names must be unique because Add throws on a duplicate, and each name looked up
		// below must exist or the indexer throws.
		foreach (Transform child in transform) {
			quads.Add(child.name, child);
		}
		boostButtonQuad						= (GUIQuadObj)quads["BoostButton"].GetComponent(typeof(GUIQuadObj));
		boostFrameQuad                      = (GUIQuadObj)quads["BoostFrame"].GetComponent(typeof(GUIQuadObj));
		boostGaugeQuad						= (GUIQuadObj)quads["BoostGauge"].GetComponent(typeof(GUIQuadObj));
		boostOKButtonQuad					= (GUIQuadObj)quads["BoostOKButton"].GetComponent(typeof(GUIQuadObj));
		boostWaitButtonQuad					= (GUIQuadObj)quads["BoostWaitButton"].GetComponent(typeof(GUIQuadObj));
		boostWhiteGrowQuad					= (GUIQuadObj)quads["BoostWhiteGrow"].GetComponent(typeof(GUIQuadObj));
		boostYellowGrowQuad					= (GUIQuadObj)quads["BoostYellowGrow"].GetComponent(typeof(GUIQuadObj));

		// The gauge child also carries the NewGuiGauge that tracks the remaining boost time.
		boostGaugeGauge                     = (NewGuiGauge)quads["BoostGauge"].GetComponent(typeof(NewGuiGauge));

		//独自のイベントでリッスンする
		frame.GetComponent<NewGuiButton>().GuiDown += FrameButtonDown;
		boostOKButtonQuad.GetComponent<NewGuiButton>().GuiDown += BoostOKButtonDown;

		//画面に表示しない
		foreach (GUIQuadObj quad in GetComponentsInChildren(typeof(GUIQuadObj))) {
			quad.mVisible = false;
		}
	}

	void PostInitQuadMgr()
	{
		// Draining at 0.125 per second, a full gauge empties in 8 s.
		boostGaugeGauge.speed = -0.125f;
		// Reset does nothing until this point, because the gauge and quads are set up only now.
		started = true;

		float scale = 0.0f;
		float angle = 0.0f;
		GUIAlignment alignment = GUIAlignment.Center;
		GUIOrientation orientation = GUIOrientation.Landscape;
		
		// Single play keeps full size in landscape, anchored bottom-left. Dual play shrinks per
		// device and uses portrait, and the upside-down player is rotated 180° and anchored
		// top-right.
		if (guiType == PlayerGuiType.SinglePlay) {
			scale = 1.0f;
			angle = 0.0f;
			alignment = GUIAlignment.LeftBottom;
			orientation = GUIOrientation.Landscape;
		} else if (guiType == PlayerGuiType.DualPlayUpright) {
			if (GuiHelper.IsIPhone5) {
				scale = 0.5633803f;
			} else if (GuiHelper.IsIPad) {
				scale = 5.0f / 6.0f;
			} else {
				scale = 0.6666667f;
			}
			angle = 0.0f;
			alignment = GUIAlignment.LeftBottom;
			orientation = GUIOrientation.Portrait;
		} else if (guiType == PlayerGuiType.DualPlayUpsideDown) {
			if (GuiHelper.IsIPhone5) {
				scale = 0.5633803f;
			} else if (GuiHelper.IsIPad) {
				scale = 5.0f / 6.0f;
			} else {
				scale = 0.6666667f;
			}
			angle = 180.0f;
			alignment = GUIAlignment.RightTop;
			orientation = GUIOrientation.Portrait;
		}
		
		boostGaugeGauge.scale = scale;
		boostGaugeGauge.angle = angle;
		boostGaugeGauge.alignment = alignment;
		boostGaugeGauge.orientation = orientation;

		foreach (GUIQuadObj quad in gameObject.GetComponentsInChildren(typeof(GUIQuadObj))) {
			//角度と位置を調整
			GuiHelper.RotateQuad(quad, angle, GuiHelper.IPhonePortraitCenter);
			GuiHelper.AdjustQuad(quad, alignment, orientation, scale);

			if (Game.SharedInstance.IsDualPlay) {
				//2P時位置調整
				if (GuiHelper.IsIPhone5) {
					// On iPhone 5 in dual play each quad shifts 87·scale/2 in x, about 24.5 at
					// 0.5633803, mirrored for the upside-down player.
					quad.Location += new Vector2(87.0f * scale / 2.0f, 0.0f) * ((guiType != PlayerGuiType.DualPlayUpsideDown) ? 1 : -1);
				} else if (GuiHelper.IsIPad) {
					quad.Location += new Vector2(4.0f, -7.0f) * ((guiType != PlayerGuiType.DualPlayUpsideDown) ? 1 : -1);
				}
			}
		}
	}

	#region GUI Implementation
	public void FirstShow()
	{
	}
	
	/// <summary>
	/// The two glow quads stay hidden here, and the current tints decide which of the three buttons
	/// actually shows.
	/// </summary>
	public void Show()
	{
		boostOKButtonQuad.Visible = true;
		boostButtonQuad.Visible = true;
		boostWaitButtonQuad.Visible = true;
		boostFrameQuad.Visible = true;
		boostGaugeQuad.Visible = true;
	}
	#endregion


	public void Reset()
	{
		// Calls made before PostInitQuadMgr are ignored.
		if (!started) {
			return;
		}
		
		boostOKButtonQuad.StopAnimation();
		boostOKButtonQuad.Tint = Color.white;
		boostButtonQuad.StopAnimation();
		// Restores the CanBoost look: OK button opaque, boost and wait buttons clear, glows hidden
		// and gauge empty.
		boostButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		boostWaitButtonQuad.StopAnimation();
		boostWaitButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		boostYellowGrowQuad.Visible = false;
		boostWhiteGrowQuad.Visible = false;
		
		boostGaugeGauge.amount = 0.0f;

		state = BoostState.CanBoost;
		timer = 0.0f;
	}

	
	public void CancelBoost()
	{
		// Acts only while Boosting. It plays the same fade as an emptied gauge and also fades the
		// gauge out over 0.25 s.
		if (state == BoostState.Boosting) {
			boostGaugeQuad.AnimateTo(0.25f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.LinearEasing);
			boostGaugeQuad.StartAnimation(Ani.Animate.OneShot);
			boostButtonQuad.AnimateTo(boostToWaitSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.LinearEasing);
			boostButtonQuad.StartAnimation(Ani.Animate.OneShot);
			boostWaitButtonQuad.AnimateTo(boostToWaitSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", Ani.AnimationEasingType.LinearEasing);
			boostWaitButtonQuad.StartAnimation(Ani.Animate.OneShot);
			boostYellowGrowQuad.Visible = false;
			
			state = BoostState.Waiting;
			timer = 0.0f;
		}
	}
	
	void Update()
	{
		if (Game.SharedInstance == null) {
			return;
		}
		// timer counts seconds since the last state change.
		timer += Time.deltaTime;

		if (state == BoostState.Boosting)
		{
			if (0.0f < boostGaugeGauge.amount) {
				//残り量がある場合の黄色点滅
				Color c = Color.white;
				// For example, at a timer of 0.5333 the alpha is |sin(π/2)| = 1, and at 1.0667 it
				// is 0.
				c.a = Mathf.Abs(Mathf.Sin(Mathf.PI / yellowGrowCycle * timer));
				boostYellowGrowQuad.Tint = c;
			} else {
				//boostに使える時間が消費し終えたときのアニメーション
				boostButtonQuad.AnimateTo(boostToWaitSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.LinearEasing);
				boostButtonQuad.StartAnimation(Ani.Animate.OneShot);
				boostWaitButtonQuad.AnimateTo(boostToWaitSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", Ani.AnimationEasingType.LinearEasing);
				boostWaitButtonQuad.StartAnimation(Ani.Animate.OneShot);
				boostYellowGrowQuad.Visible = false;
				state = BoostState.Waiting;
				timer = 0.0f;
			}
		}
		else if (state == BoostState.Waiting)
		{
			//fastCharge使用時の時間分、回復までにかかる時間を短くする
			float waitTime = waitingSec;
			// Fast charge on this GUI's player shortens the wait from 7.5 s to 0.5 s.
			if (((guiType != PlayerGuiType.DualPlayUpsideDown) ? Game.SharedInstance.MainPlayer : Game.SharedInstance.SubPlayer).IsFastChargeUsing) {
				waitTime = okToBoostSec;
			}
			
			// The empty branch simply keeps waiting.
			if (timer < waitTime) {
			} else {
				//all復活光
				boostWhiteGrowQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				boostWhiteGrowQuad.Visible = true;
				state = BoostState.WaitFinishing;
				timer = 0.0f;
			}
		}
		else if (state == BoostState.WaitFinishing)
		{
			//all復活光
			if (timer < waitFinishingSec) {
				Color c = Color.white;
				// Alpha rises from 0 to 1 at 0.25 s and falls back to 0 at 0.5 s.
				c.a = Mathf.Sin(Mathf.PI * timer / waitFinishingSec);
				boostWhiteGrowQuad.Tint = c;
				// 0.7071 is sin(π/4), first reached at 0.125 s, so the wait button swaps to the OK
				// button a quarter of the way into the glow.
				if (0.7071f <= c.a)
				{
					boostWaitButtonQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					boostOKButtonQuad.Tint = Color.white;
				}
			}
			else
			{
				boostWhiteGrowQuad.Visible = false;
				state = BoostState.CanBoost;
				timer = 0.0f;
			}
		}
	}

	private void FrameButtonDown(object sender, System.EventArgs e) {
		// A frame press is forwarded as an item use for this GUI type.
		Game.SharedInstance.PlayerUseItem(guiType);
	}
	
	private void BoostOKButtonDown(object sender, System.EventArgs e) {
		// Presses while time runs slowed or paused are dropped, including the item use below.
		if (Time.timeScale < 1.0f) {
			return;
		}
		
		if (state == BoostState.CanBoost) {
			//ブーストに入れるなら
			if (Game.SharedInstance.BoostRequested(guiType)) {
				boostOKButtonQuad.AnimateTo(okToBoostSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.LinearEasing);
				boostOKButtonQuad.StartAnimation(Ani.Animate.OneShot);
				boostButtonQuad.AnimateTo(okToBoostSec, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", Ani.AnimationEasingType.LinearEasing);
				boostButtonQuad.StartAnimation(Ani.Animate.OneShot);
				boostYellowGrowQuad.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				boostYellowGrowQuad.Visible = true;

				boostGaugeGauge.amount = 1.0f;
				boostGaugeQuad.Tint = Color.white;

				state = BoostState.Boosting;
				timer = 0.0f;
			}
		}

		// Runs for every press that passes the time check, whether or not a boost started.
		Game.SharedInstance.PlayerUseItem(guiType);
	}
}
