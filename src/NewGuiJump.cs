/*
 * Drives one player's jump button and its charge and cooldown gauges as a state machine advanced
 * each frame by Update. Pressing the OK button moves from CanJump to Charging, releasing it asks
 * Game for a jump, and the control then goes through Jumping, Waiting and WaitFinishing back to
 * CanJump. Every transition resets the shared timer, so each state measures its own elapsed
 * seconds. PreInitQuadMgr must run before PostInitQuadMgr, Reset or Show, because it fills in the
 * quad and gauge fields they all use.
 */
using UnityEngine;
using System.Collections.Generic;
using Ani;

public class NewGuiJump : MonoBehaviour, INewGui {
	public PlayerGuiType guiType;
	public GUIQuadObj	frame;

	const float maxChargeSec = 0.5f;
	const float waitingSec = 5.0f;
	const float waitFinishingSec = 0.5f;
	/// <summary>
	/// Also serves as the whole cooldown when the owner has fast charge in use.
	/// </summary>
	const float okToJumpSec = 0.5f;
	const float jumpToWaitSec = 0.75f;
	/// <summary>
	/// Release clamps the charge amount into this range, so a charge of 0.3 still jumps at 0.6.
	/// </summary>
	const float minJumpPower = 0.6f;
	const float maxJumpPower = 1.0f;
	
	GUIQuadObj	jumpOKButtonQuad;
	GUIQuadObj	jumpButtonQuad;
	GUIQuadObj	jumpWaitButtonQuad;
	GUIQuadObj	jumpChargeGaugeQuad;
	GUIQuadObj	jumpGaugeQuad;
	GUIQuadObj	jumpYellowGrowQuad;
	GUIQuadObj	jumpWhiteGrowQuad;
	GUIQuadObj	jumpFrameQuad;
	
	NewGuiGauge	jumpChargeGauge;
	NewGuiGauge	jumpGauge;
	
	JumpState	state;
	/// <summary>
	/// Seconds since the last state change; every branch that changes state sets it back to 0.
	/// </summary>
	float timer;
	/// <summary>
	/// Set when Game accepts a jump and cleared only by Land; a second charge in mid-air requires
	/// it.
	/// </summary>
	bool jumping;
	
	/// <summary>
	/// Looks up children by exact name, so a missing child throws KeyNotFoundException and a
	/// repeated name keeps the last child found.
	/// </summary>
	private void PreInitQuadMgr()
	{
		Dictionary<string, Transform> d = new Dictionary<string, Transform>();
		foreach (Transform t in transform) {
			d[t.name] = t;
		}
		jumpButtonQuad			= d["JumpButton"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpChargeGaugeQuad		= d["JumpChargeGauge"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpFrameQuad			= d["JumpFrame"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpGaugeQuad			= d["JumpGauge"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpOKButtonQuad		= d["JumpOKButton"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpWaitButtonQuad		= d["JumpWaitButton"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpWhiteGrowQuad		= d["JumpWhiteGrow"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpYellowGrowQuad		= d["JumpYellowGrow"].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj;
		jumpChargeGauge			= d["JumpChargeGauge"].GetComponent(typeof(NewGuiGauge)) as NewGuiGauge;
		jumpGauge				= d["JumpGauge"].GetComponent(typeof(NewGuiGauge)) as NewGuiGauge;
		
		jumpChargeGauge.speed = 2.0f;
		
		frame.GetComponent<NewGuiButton>().GuiDown += FrameButtonDown;
		jumpOKButtonQuad.GetComponent<NewGuiButton>().GuiDown += JumpOKButtonDown;
		
		// Starts with every quad hidden; Show later reveals only the buttons and frame, while
		// gauges and glows appear per state.
		foreach (GUIQuadObj q in GetComponentsInChildren(typeof(GUIQuadObj))) {
			q.mVisible = false;
		}
	}
	
	/// <summary>
	/// Guide types other than the three listed keep scale 1, no rotation, centre alignment and
	/// landscape.
	/// </summary>
	private void PostInitQuadMgr()
	{
		float 			scale = 1.0f;
		float 			angle = 0;
		GUIAlignment 	alignment = GUIAlignment.Center;
		GUIOrientation 	orientation = GUIOrientation.Landscape;
		if (guiType == PlayerGuiType.SinglePlay) {
			scale = 1.0f;
			angle = 0;
			alignment = GUIAlignment.RightBottom;
			orientation = GUIOrientation.Landscape;
		} else if (guiType == PlayerGuiType.DualPlayUpright) {
			scale = GuiHelper.IsIPhone5 ? 0.5633803f : ( GuiHelper.IsIPad ? 0.8333333f : 0.6666667f );
			angle = 0;
			alignment = GUIAlignment.RightBottom;
			orientation = GUIOrientation.Portrait;
		} else if (guiType == PlayerGuiType.DualPlayUpsideDown) {
			scale = GuiHelper.IsIPhone5 ? 0.5633803f : ( GuiHelper.IsIPad ? 0.8333333f : 0.6666667f );
			angle = 180;
			alignment = GUIAlignment.LeftTop;
			orientation = GUIOrientation.Portrait;
		}
		jumpChargeGauge.scale = scale;
		jumpChargeGauge.angle = angle;
		jumpChargeGauge.alignment = alignment;
		jumpChargeGauge.orientation = orientation;
		jumpGauge.scale	= scale;
		jumpGauge.angle	= angle;
		jumpGauge.alignment = alignment;
		jumpGauge.orientation = orientation;
		
		foreach (GUIQuadObj q in gameObject.GetComponentsInChildren(typeof(GUIQuadObj))) {
			// Rotation pivots around the centre of the 320x480 portrait layout, before alignment
			// and scaling are applied.
			GuiHelper.RotateQuad(q, angle, GuiHelper.IPhonePortraitCenter);
			GuiHelper.AdjustQuad(q, alignment, orientation, scale);
			// The offset depends on whether the game is in dual play, not on guiType, and it is
			// mirrored for the upside-down half. For example, on iPhone 5 the shift is -87 ×
			// 0.5633803 / 2, about -24.5 units on x.
			if (Game.SharedInstance.IsDualPlay) {
				if (GuiHelper.IsIPhone5) {
					q.Location += (new Vector2(-87.0f * scale / 2.0f, 0.0f)) * (guiType == PlayerGuiType.DualPlayUpsideDown ? -1 : 1);
				} else if (GuiHelper.IsIPad) {
					q.Location += (new Vector2(-4.0f, -7.0f)) * (guiType == PlayerGuiType.DualPlayUpsideDown ? -1 : 1);
				}
			}
		}
	}
	
	public void FirstShow()
	{
	}
	
	public void Show()
	{
		jumpOKButtonQuad.Visible = true;
		jumpButtonQuad.Visible = true;
		jumpWaitButtonQuad.Visible = true;
		jumpFrameQuad.Visible = true;
	}
	
	/// <summary>
	/// Returns to the idle look: OK button opaque, jump and wait buttons transparent, gauges empty
	/// and hidden.
	/// </summary>
	public void Reset()
	{
		jumpOKButtonQuad.StopAnimation();
		jumpOKButtonQuad.Tint = Color.white;
		jumpButtonQuad.StopAnimation();
		jumpButtonQuad.Tint = new Color(1, 1, 1, 0);
		jumpWaitButtonQuad.StopAnimation();
		jumpWaitButtonQuad.Tint = new Color(1, 1, 1, 0);
		jumpChargeGaugeQuad.Visible = false;
		jumpGaugeQuad.Visible = false;
		jumpYellowGrowQuad.Visible = false;
		jumpWhiteGrowQuad.Visible = false;
		jumpChargeGauge.amount = 0.0f;
		jumpGauge.amount = 0.0f;
		state = JumpState.CanJump;
		timer = 0.0f;
	}
	
	private void FrameButtonDown(object sender, System.EventArgs e)
	{
		Game.SharedInstance.PlayerUseItem(guiType);
	}
	
	/// <summary>
	/// Does nothing while Time.timeScale is below 1. Otherwise it starts a charge from CanJump, or
	/// a second charge in mid-air when double jump is in use, the player is flying after an
	/// accepted jump and the counter is exactly 1. The item call runs on every accepted press,
	/// whether or not charging starts.
	/// </summary>
	private void JumpOKButtonDown(object sender, System.EventArgs e)
	{
		Player player = GetOwner();
		if (Time.timeScale < 1.0f) {
			return;
		}
		if ((player != null) && (player.CanJump) && (!player.IsWinner)) {
			if ((state == JumpState.CanJump) ||
			     ((player.IsDoubleJumpUsing) && (player.IsFlying) && (jumping) && player.doubleJumpCounter == 1)) {
				if ((1 <= player.doubleJumpCounter)) {
					jumpGaugeQuad.Tint = new Color(1, 1, 1, 0);
				}
				jumpChargeGauge.amount = 0.0f;
				jumpChargeGauge.Refresh();
				jumpChargeGaugeQuad.Visible = true;
				jumpChargeGaugeQuad.Tint = Color.white;
				state = JumpState.Charging;
				timer = 0.0f;
			}
		}
		Game.SharedInstance.PlayerUseItem(guiType);
	}
	
	public void Land()
	{
		jumping = false;
	}
	
	/// <summary>
	/// Reads the owner without a null check in every state except Jumping.
	/// </summary>
	private void Update()
	{
		if (Game.SharedInstance == null) {
			return;
		}
		Player player = GetOwner();
		timer += Time.deltaTime;
		if (state == JumpState.Charging) {
			// The GUI camera is found by name on each frame spent charging.
			Camera guiCamera = GameObject.Find("GUI Camera L1").GetComponent<Camera>();
			bool jumpOKButtonPushed = false;
			if (0 < Input.touchCount) {
				foreach (Touch t in Input.touches) {
					// A finger lifting this frame no longer counts as holding the button, so the
					// release is seen on that frame.
					if (t.phase == TouchPhase.Ended) {
						continue;
					}
					Ray ray = guiCamera.ScreenPointToRay(t.position);
					RaycastHit hit;
					if (jumpOKButtonQuad.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)) {
						jumpOKButtonPushed = true;
						break;
					}
				}
			}
			// Mouse input is checked only when no touch already hits the button.
			if (!jumpOKButtonPushed && Input.GetMouseButton(0)) {
				Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (jumpOKButtonQuad.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)) {
					jumpOKButtonPushed = true;
				}
			}
			if (!jumpOKButtonPushed) {
				float jumpPower = Mathf.Clamp(jumpChargeGauge.amount, minJumpPower, maxJumpPower);
				// Releasing while airborne without double jump cancels the charge and fades the
				// gauge instead of jumping.
				if ((player.IsFlying) && (!player.IsDoubleJumpUsing)) {
					jumpChargeGaugeQuad.AnimateTo(0.25f, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
					jumpChargeGaugeQuad.StartAnimation(Animate.OneShot);
					state = JumpState.CanJump;
					timer = 0.0f;
					player.doubleJumpCounter = 0;
				} else if ((player.IsDoubleJumpUsing) && (!player.IsFlying) && ((1 <= player.doubleJumpCounter))) {
					jumpChargeGaugeQuad.AnimateTo(0.25f, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
					jumpChargeGaugeQuad.StartAnimation(Animate.OneShot);
					jumpButtonQuad.AnimateTo(0.5f, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
					jumpButtonQuad.StartAnimation(Animate.OneShot);
					jumpOKButtonQuad.AnimateTo(0.5f, null, null, null, "Tint", new Color(1, 1, 1, 1), "easing", AnimationEasingType.LinearEasing);
					jumpOKButtonQuad.StartAnimation(Animate.OneShot);
					jumpYellowGrowQuad.Visible = false;
					state = JumpState.CanJump;
					timer = 0.0f;
					player.doubleJumpCounter = 0;
				} else if (Game.SharedInstance.JumpRequested(guiType, jumpPower)) {
					jumping = true;
					jumpOKButtonQuad.AnimateTo(0.5f, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
					jumpOKButtonQuad.StartAnimation(Animate.OneShot);
					jumpButtonQuad.AnimateTo(0.5f, null, null, null, "Tint", new Color(1, 1, 1, 1), "easing", AnimationEasingType.LinearEasing);
					jumpButtonQuad.StartAnimation(Animate.OneShot);
					jumpChargeGaugeQuad.Visible = false;
					// The jump gauge shows the raw charge, not the clamped power.
					jumpGauge.amount = jumpChargeGauge.amount;
					jumpGauge.Refresh();
					jumpGaugeQuad.Tint = Color.white;
					jumpGaugeQuad.Visible = true;
					jumpYellowGrowQuad.Tint = new Color(1, 1, 1, 0);
					jumpYellowGrowQuad.Visible = true;
					state = JumpState.Jumping;
					timer = 0.0f;
				}
			}
		} else if (state == JumpState.Jumping) {
			if ((player != null) && (!player.IsDead) && (player.IsFlying)) {
				Color c;
				c = Color.white;
				// Alpha |sin(πt)| pulses the yellow glow once per second while the owner stays
				// alive and airborne.
				c.a = Mathf.Abs(Mathf.Sin(Mathf.PI * timer));
				jumpYellowGrowQuad.Tint = c;
			} else {
				// Landing or death fades the jump button and gauge to the wait button over 0.75 s.
				jumpButtonQuad.AnimateTo(jumpToWaitSec, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
				jumpButtonQuad.StartAnimation(Animate.OneShot);
				jumpWaitButtonQuad.AnimateTo(jumpToWaitSec, null, null, null, "Tint", new Color(1, 1, 1, 1), "easing", AnimationEasingType.LinearEasing);
				jumpWaitButtonQuad.StartAnimation(Animate.OneShot);
				jumpGaugeQuad.AnimateTo(jumpToWaitSec, null, null, null, "Tint", new Color(1, 1, 1, 0), "easing", AnimationEasingType.LinearEasing);
				jumpGaugeQuad.StartAnimation(Animate.OneShot);
				jumpYellowGrowQuad.Visible = false;
				state = JumpState.Waiting;
				timer = 0.0f;
			}
		} else if (state == JumpState.Waiting) {
			// The cooldown is 5 s, or 0.5 s with fast charge, of the player this control belongs
			// to.
			if (timer < ((!player.IsFastChargeUsing) ? waitingSec : okToJumpSec)) {
				// Hides the gauge only after its fade-out has reached zero alpha.
				if (jumpGaugeQuad.Tint.a <= 0.0f) {
					jumpGaugeQuad.Visible = false;
				}
			} else {
				jumpWhiteGrowQuad.Tint = new Color(1, 1, 1, 0);
				jumpWhiteGrowQuad.Visible = true;
				state = JumpState.WaitFinishing;
				timer = 0.0f;
			}
		} else if (state == JumpState.WaitFinishing) {
			if (timer < waitFinishingSec) {
				Color	c = Color.white;
				// The white glow rises to full at 0.25 s and falls back to 0 at 0.5 s. Alpha
				// reaches 0.7071 at about 0.125 s, and from then on the wait button is swapped for
				// the OK button.
				c.a = Mathf.Sin((Mathf.PI * timer) / waitFinishingSec);
				jumpWhiteGrowQuad.Tint = c;
				if (0.7071f <= c.a) {
					jumpWaitButtonQuad.Tint = new Color(1, 1, 1, 0);
					jumpOKButtonQuad.Tint = Color.white;
				}
			} else {
				jumpWhiteGrowQuad.Visible = false;
				state = JumpState.CanJump;
				timer = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// SinglePlay and DualPlayUpright belong to the main player; any other type belongs to the sub
	/// player.
	/// </summary>
	private Player GetOwner()
	{
		if ((guiType == PlayerGuiType.SinglePlay) || (guiType == PlayerGuiType.DualPlayUpright)) {
			return Game.SharedInstance.MainPlayer;
		} else {
			return Game.SharedInstance.SubPlayer;
		}
	}
}
