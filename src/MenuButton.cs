/*
 * Drives a title-menu button that appears and disappears either by fading its alpha or by sliding
 * to and from its place. Presses go to the TitleSubSceneManager by the button object's name. Start
 * records the laid-out position and puts the button in its hidden pose. fadeIn and fadeOut then
 * animate between the hidden pose and the shown one over 0.5 seconds.
 */
using UnityEngine;

/// <summary>
/// 按钮透明度渐显和渐隐控制 
/// </summary>
public class MenuButton : MonoBehaviour
{
    public GUIAlignment alignment;
    public ButtonFadeMode fadeMode = ButtonFadeMode.Move;
	private TitleSubSceneManager menuSubSceneManager;
	private Vector2 orgPosition;
	private Vector2 dismissedPosition;
	private GUIQuadObj thisObj;
	
	void Start()
	{
        thisObj = gameObject.GetComponent<GUIQuadObj>();
        GuiHelper.AdjustQuad(thisObj, alignment, GUIOrientation.Landscape, 1f);
        // The position is captured after AdjustQuad, so the home position is the screen-adjusted
        // one.
        orgPosition = thisObj.Location;
		if (fadeMode == ButtonFadeMode.None)
		{
			thisObj.Enabled = true;
		}
		else if (fadeMode == ButtonFadeMode.Alpha)
		{
			thisObj.Tint = new Color(1f, 1f, 1f, 0f);
		}
		else if (fadeMode == ButtonFadeMode.Move)
		{
			dismissedPosition = orgPosition;
			// Move mode parks the button 100 units further from the 160 line. A button at y 200
			// waits at 300; one at y 100 waits at 0.
			if (160 < orgPosition.y)
			{
				dismissedPosition.y += 100;
			}
			else
			{
				dismissedPosition.y -= 100;
			}
			thisObj.Location = dismissedPosition;
		}
	}
	
	/// <summary>
	/// Animates to the white tint color.
	/// </summary>
	public void fadeIn()
	{
		// With fadeMode None, neither fadeIn nor fadeOut does anything.
		if (fadeMode == ButtonFadeMode.Alpha)
		{
			this.thisObj.Visible = true;
			this.thisObj.Enabled = true;
			// Tint is reset to transparent first so the fade always starts from zero alpha, even
			// if a fade-out was cut short.
			this.thisObj.Tint = new Color (1f, 1f, 1f, 0f);
			this.thisObj.AnimateTo (0.5f, null, null, null, new object[] {
				"Tint",
				new Color (1f, 1f, 1f, 1f),
				"easing",
				Ani.AnimationEasingType.LinearEasing
			});
			this.thisObj.StartAnimation (Ani.Animate.OneShot, null, null, null);
		}
		else if (fadeMode == ButtonFadeMode.Move)
		{
            this.thisObj.Visible = true;
            this.thisObj.Enabled = true;
            this.thisObj.AnimateTo(0.5f, null, null, null, new object[] {
				"Location",
				orgPosition,
				"easing",
				Ani.AnimationEasingType.SinusoidalEasing,
				"direction",
				Ani.EasingType.Out
			});
			this.thisObj.StartAnimation (Ani.Animate.OneShot, null, null, null);
		}
	}
	
	/// <summary>
	/// Animates to the transparent color.
	/// </summary>
	public void fadeOut()
	{
		// Both modes disable the button through hideButton once it has faded or slid out, so it
		// takes no touches while unseen.
		if (fadeMode == ButtonFadeMode.Alpha)
		{
			this.thisObj.Tint = new Color (1f, 1f, 1f, 1f);
			this.thisObj.AnimateTo (0.5f, null, null, null, new object[] {
				"Tint",
				new Color (1f, 1f, 1f, 0f),
				"easing",
				Ani.AnimationEasingType.LinearEasing
			});
			this.thisObj.StartAnimation (Ani.Animate.OneShot, this.gameObject, "hideButton", this.thisObj);
		}
		else if (fadeMode == ButtonFadeMode.Move)
		{
			this.thisObj.AnimateTo (0.5f, null, null, null, new object[] {
				"Location",
				dismissedPosition,
				"easing",
				Ani.AnimationEasingType.SinusoidalEasing,
				"direction",
				Ani.EasingType.Out
			});
			this.thisObj.StartAnimation (Ani.Animate.OneShot, this.gameObject, "hideButton", this.thisObj);
		}
	}

    void Awake()
    {
        // Awake runs before Start, so the manager is looked up before any touch arrives. The
        // tagged object must already exist when the button wakes.
        menuSubSceneManager = GameObject.FindWithTag("TitleSubSceneManager").GetComponent<TitleSubSceneManager>();
    }
    
    public void OnGUIDown(Touch pTouch)
    {
    	menuSubSceneManager.onButtonDown(this.gameObject.name);
	}
	
	/// <summary>
	/// 隐藏button
	/// </summary>
	/// <param name="msg">Message.</param>
	private void hideButton(GUIQuadObj msg)
	{
		this.thisObj.Visible = false;
		this.thisObj.Enabled = false;
	}
}
