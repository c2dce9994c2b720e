using System.Collections;
using UnityEngine;

/// <summary>
/// Drives an AI rider through the Player's own calls. While battling it looks ahead along the
/// rider's direction for walls (trails and the islands' "AIWalls" edges), turns to the side with
/// more room, jumps when both sides are shut, and boosts now and then on open road. battle and
/// suspend may be called at any time, again and before Awake.
/// </summary>
public class AIController : MonoBehaviour
{
	/// <summary>
	/// How far ahead a wall makes the rider turn.
	/// </summary>
	public float lookAhead = 10f;

	/// <summary>
	/// The chance per look, on open road, that the rider boosts.
	/// </summary>
	public float boostChance = 0.05f;

	public float thinkInterval = 0.1f;

	const int terrainLayer = 28;

	AIControlMode mode = AIControlMode.Suspending;

	public void battle()
	{
		mode = AIControlMode.Battling;
		StopAllCoroutines();
		StartCoroutine(Battle());
	}

	public void suspend()
	{
		mode = AIControlMode.Suspending;
		StopAllCoroutines();
	}

	IEnumerator Battle()
	{
		while (mode == AIControlMode.Battling) {
			Think(GetComponentInParent<Player>());
			yield return new WaitForSeconds(thinkInterval);
		}
	}

	void Think(Player player)
	{
		if (!player || !player.IsRunning) {
			return;
		}
		float ahead = Room(player, player.Forward, lookAhead * 3f);
		if (ahead > lookAhead) {
			if (player.CanBoost && Random.value < boostChance) {
				player.UseAction(ActionType.Boost, BoostAction.CreateParameters());
			}
			return;
		}
		float right = Room(player, player.Right, lookAhead * 3f);
		float left = Room(player, -player.Right, lookAhead * 3f);
		if (right > lookAhead || left > lookAhead) {
			if (right >= left) {
				player.CommandToTurnRight();
			} else {
				player.CommandToTurnLeft();
			}
		} else if (player.CanJump) {
			player.UseAction(ActionType.Jump, JumpAction.CreateParameters(1f));
		}
	}

	/// <summary>
	/// The free distance from the rider in the direction, up to range; riders and the ground are
	/// not walls.
	/// </summary>
	static float Room(Player player, Vector3 direction, float range)
	{
		int walls = ~(1 << terrainLayer) & ~(1 << LayerMask.NameToLayer("Player")) & Physics.DefaultRaycastLayers;
		RaycastHit hit;
		Ray ray = new Ray(player.transform.position + Vector3.up * 0.5f, direction);
		return Physics.Raycast(ray, out hit, range, walls) ? hit.distance : range;
	}
}
