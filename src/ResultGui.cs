using UnityEngine;

/// <summary>
/// The cards at the end of a match, on the quad GUI: a dim mask, the winner's card with the bonus
/// ability it got (two on a perfect win), and the card of a bike part that an achievement unlocked.
/// </summary>
public class ResultGui : MonoBehaviour
{
	public GUIQuadObj mask;
	public GUIQuadObj winnerCard;
	public GUIQuadObj perfectWinnerCard;
	public GUIQuadObj achievementCard;
	public AbilityIcon bonusIcon1;
	public AbilityIcon bonusIcon2;
	public TextMesh partName;

	const float maskAlpha = 0.65f;

	public void ShowMask()
	{
		mask.Tint = new Color(0f, 0f, 0f, maskAlpha);
		mask.Visible = true;
	}

	public void HideMask()
	{
		mask.Visible = false;
	}

	public void ShowWinnerResult(AbilityType bonus)
	{
		Hide();
		winnerCard.Visible = true;
		ShowIcon(bonusIcon1, bonus);
	}

	public void ShowPerfectWinnerResult(AbilityType bonus1, AbilityType bonus2)
	{
		Hide();
		perfectWinnerCard.Visible = true;
		ShowIcon(bonusIcon1, bonus1);
		ShowIcon(bonusIcon2, bonus2);
	}

	public void ShowAchievementUnlockedResult(BikePartType part)
	{
		Hide();
		achievementCard.Visible = true;
		partName.text = BikeHelper.GetName(part);
	}

	/// <summary>
	/// Hides the cards; the mask stays as it is.
	/// </summary>
	public void Hide()
	{
		winnerCard.Visible = false;
		perfectWinnerCard.Visible = false;
		achievementCard.Visible = false;
		bonusIcon1.Quad.Visible = false;
		bonusIcon2.Quad.Visible = false;
		partName.text = string.Empty;
	}

	static void ShowIcon(AbilityIcon icon, AbilityType ability)
	{
		icon.AbilityType = ability;
		icon.Quad.Visible = true;
	}
}
