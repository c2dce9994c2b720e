/// <summary>
/// Text group ids for GUITextMgr.GetGUIText.
/// </summary>
public static class GUITextGroups
{
	/// <summary>
	/// The player names on the right of the player cards.
	/// </summary>
	public const int LvCardRight = 2;
}
