/*
 * Drives the ability picker: a frame with back and next arrows, a three-digit count and yellow
 * glow flashes. PostInitQuadMgr shifts these quads for the device, enlarges them for dual play on
 * iPad, and hides the three buttons. Update shows the buttons once the game leaves Ready and, in
 * single play, redraws the count. Presses arrive as messages sent up from NewGuiButton, step the
 * linked AbilityGui back or forward, and then ask Game to use the item for this picker's GUI type.
 */
using UnityEngine;


public class NewGuiAbility : MonoBehaviour
{
	//数字の位置を指定する配列
	private static readonly Vector2[] countUVs = new Vector2[] { new Vector2(493.0f, 328.0f), new Vector2(430.0f, 328.0f), new Vector2(437.0f, 328.0f), new Vector2(444.0f, 328.0f),
							     								new Vector2(451.0f, 328.0f), new Vector2(458.0f, 328.0f), new Vector2(465.0f, 328.0f), new Vector2(472.0f, 328.0f),
							     								new Vector2(479.0f, 328.0f), new Vector2(486.0f, 328.0f) };

	public	AbilityGui		abilityGui;
	public	GUIQuadObj                  frame;
	public  GUIQuadObj                  back;
	public  GUIQuadObj                  next;
	public	GUIQuadObj		countH;
	public	GUIQuadObj		countM;
	public	GUIQuadObj		countL;
	public	GUIQuadObj		frameYellowGrow;
	public	GUIQuadObj		backYellowGrow;
	public	GUIQuadObj		nextYellowGrow;

	/// <summary>
	/// Supplies the GUI type that picks the owning player and is passed to PlayerUseItem.
	/// </summary>
	private SingleDualGui singleDualGui;

	private void PostInitQuadMgr() {

		if (GuiHelper.IsIPad) {
			// On iPad, offset is the shared x shift, offset2 spreads back and next away from the
			// frame, and offset3 moves the frame in y.
			float offset = 24.0f;
			float offset2 = 24.0f;
			float offset3 = 7.0f;

			if (!Game.SharedInstance.IsDualPlay) {
				offset = 19.0f;
				offset2 = 13.0f;
				offset3 = 0.0f;
			}


			// Single-play iPad example: the frame moves by 19, back by 19 − 13 = 6 and next by 19
			// + 13 = 32.
			frame.Location          += new Vector2(offset, offset3);
			back.Location           += new Vector2(offset - offset2, 0.0f);
			next.Location           += new Vector2(offset + offset2, 0.0f);

			// Count digit quads may be unassigned, so each one is moved only when present.
			if (countH) {
				countH.Location += new Vector2(offset, 0.0f);
			}
			if (countM) {
				countM.Location += new Vector2(offset, 0.0f);
			}
			if (countL) {
				countL.Location += new Vector2(offset, 0.0f);
			}

			frameYellowGrow.Location        += new Vector2(offset, 0.0f);
			backYellowGrow.Location         += new Vector2(offset - offset2, 0.0f);
			nextYellowGrow.Location         += new Vector2(offset + offset2, 0.0f);
			
			if (Game.SharedInstance.IsDualPlay) {
				frame.Scale     *= 1.33f;
				back.Scale      *= 1.2f;
				next.Scale      *= 1.2f;

				if (countH) {
					countH.Scale *= 1.2f;
				}
				if (countM) {
					countM.Scale *= 1.2f;
				}
				if (countL) {
					countL.Scale *= 1.2f;
				}

				frameYellowGrow.Scale *= 1.2f;
				backYellowGrow.Scale  *= 1.2f;
				nextYellowGrow.Scale  *= 1.2f;
			}
		} else if (GuiHelper.IsIPhone5) {
			float offset = 43.5f;
			// In single play the arrows spread 43.5 further each way, so back moves 0 and next
			// moves 87. In dual play everything moves 43.5 together.
			float offset2 = !Game.SharedInstance.IsDualPlay ? offset : 0.0f;
			
			frame.Location          += new Vector2(offset, 0.0f);
			back.Location           += new Vector2(offset - offset2, 0.0f);
			next.Location           += new Vector2(offset + offset2, 0.0f);

			if (countH) {
				countH.Location += new Vector2(offset, 0.0f);
			}
			if (countM) {
				countM.Location += new Vector2(offset, 0.0f);
			}
			if (countL) {
				countL.Location += new Vector2(offset, 0.0f);
			}

			frameYellowGrow.Location        += new Vector2(offset, 0.0f);
			backYellowGrow.Location         += new Vector2(offset - offset2, 0.0f);
			nextYellowGrow.Location         += new Vector2(offset + offset2, 0.0f);
		}
		
		// The buttons start hidden, and Update shows them once the game state is no longer Ready.
		frame.Visible = false;
		back.Visible = false;
		next.Visible = false;
	}
	
	void Awake()
	{
		singleDualGui = GetComponent<SingleDualGui>();
	}

	void Start () {
		if (Game.SharedInstance.IsDualPlay) {
			var backCollider = (BoxCollider)back.GetComponent<Collider>();
			var nextCollider = (BoxCollider)next.GetComponent<Collider>();
			// In dual play the back and next colliders are doubled in y and their centres moved by
			// −20 in y, enlarging the touch area.
			backCollider.size = Vector2.Scale(backCollider.size, new Vector2(1.0f, 2.0f));
			backCollider.center += new Vector3(0.0f, -20.0f);
			nextCollider.size = Vector2.Scale(nextCollider.size, new Vector2(1.0f, 2.0f));
			nextCollider.center += new Vector3(0.0f, -20.0f);
		}
	}

	// Update is called once per frame
	void Update () {
		//ゲーム開始時にボタン表示ON
		if (Game.SharedInstance) {
			if (Game.SharedInstance.CurrentState != GameState.Ready) {
				frame.Visible = true;
				back.Visible = true;
				next.Visible = true;
			}
			// In dual play the count below is never updated.
			if (Game.SharedInstance.IsDualPlay) {
				return;
			}
		
			//現在有効なカウント取得
			if (abilityGui.HasNoItem || (PNetHelper.NetworkMatchMode != NetworkMatchMode.InternetMatch)) {
				countL.Visible = false;
				countM.Visible = false;
				countH.Visible = false;
			} else {
				countL.Visible = true;
				countM.Visible = true;
				countH.Visible = true;

				int	iCount = Game.SharedInstance.MainPlayer.GetAbilityCount(abilityGui.type);
				// There are only three digits, so larger counts are clamped. For example, 1234
				// shows as 999.
				if (999 < iCount)
					iCount = 999;

				//2倍解像度対応
				float factor = GuiHelper.Is2X ? 2.0f : 1.0f;

				// For iCount 407, L gets 7, M gets 407 % 100 / 10 = 0 and H gets 4. A count of 7
				// therefore uses index 0 for both upper digits.
				countL.UV = countUVs[iCount % 10] * factor;
				countM.UV = countUVs[iCount % 100 / 10] * factor;
				countH.UV = countUVs[iCount % 1000 / 100] * factor;
			}
		}
	}


	private void NewGuiButtonDown(NewGuiButton button) {
		// Presses are ignored once the picker's player has won or died.
		Player owner = Game.SharedInstance ? ((singleDualGui.GuiType == PlayerGuiType.DualPlayUpsideDown) ? Game.SharedInstance.SubPlayer : Game.SharedInstance.MainPlayer) : null;
		if (!owner || owner.IsWinner || owner.IsDead) {
			return;
		}

		// Arrows change the ability only while CanItemSelect holds. The glow is set to opaque
		// white and faded to clear over 0.4 s, and StopAnimation comes first so a repeated tap
		// restarts the fade.
		if (abilityGui.CanItemSelect) {
			if (button.gameObject == back.gameObject) {
				abilityGui.PreviousAbility();
				backYellowGrow.StopAnimation();
				backYellowGrow.Tint = Color.white;
				backYellowGrow.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
				backYellowGrow.StartAnimation(Ani.Animate.OneShot);
			} else if (button.gameObject == next.gameObject) {
				abilityGui.NextAbility();
				nextYellowGrow.StopAnimation();
				nextYellowGrow.Tint = Color.white;
				nextYellowGrow.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
				nextYellowGrow.StartAnimation(Ani.Animate.OneShot);
			}
		}

		// Runs for every press from a live owner, including frame presses and presses while
		// selection is locked.
		Game.SharedInstance.PlayerUseItem(singleDualGui.GuiType);
	}
}
