/// <summary>
/// Text ids of the game's screen texts.
/// </summary>
public static class TextManager
{
	public static class ID
	{
		/// <summary>
		/// The text group of the in-game banner messages.
		/// </summary>
		public const int GameMessage = 1;
	}
}
