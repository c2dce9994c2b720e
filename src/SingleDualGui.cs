using UnityEngine;

/// <summary>
/// Tells which player a GUI block belongs to: the single player, or one of the two dual players.
/// </summary>
public class SingleDualGui : MonoBehaviour
{
	public PlayerGuiType GuiType;
}
