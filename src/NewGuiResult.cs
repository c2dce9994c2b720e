using UnityEngine;

/// <summary>
/// The round's "WIN" art of a HUD: mainWin over the main player's screen, subWin over the sub
/// player's in dual play.
/// </summary>
public class NewGuiResult : MonoBehaviour
{
	public GUIQuadObj mainWin;
	public GUIQuadObj subWin;

	public void ShowMainWin()
	{
		mainWin.Visible = true;
	}

	public void ShowSubWin()
	{
		subWin.Visible = true;
	}

	public void HideMainWin()
	{
		mainWin.Visible = false;
	}

	public void HideSubWin()
	{
		subWin.Visible = false;
	}
}
