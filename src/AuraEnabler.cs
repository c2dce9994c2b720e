using UnityEngine;

/// <summary>
/// Shows a rider's aura while the rider shows, and hides it otherwise.
/// </summary>
public class AuraEnabler : MonoBehaviour
{
	Player player;
	GameObject aura;

	public void Setup(Player player, GameObject aura)
	{
		this.player = player;
		this.aura = aura;
		Refresh();
	}

	void LateUpdate()
	{
		Refresh();
	}

	void Refresh()
	{
		if (player && aura) {
			aura.SetActive(player.CurrentShowMode == PlayerShowMode.Appearing || player.CurrentShowMode == PlayerShowMode.Showing);
		}
	}
}
