/*
 * Decides who dies when a mutable trail's trigger touches another trail. Touching a fixed trail
 * kills this trail's rider, unless it is one of that rider's own newest pieces. When two mutable
 * trails touch, the rider nearer the other trail's bounds dies, and the other rider dies too if it
 * is within 3 units.
 */
using UnityEngine;

public class MutableTrail : Trail
{
    public override bool IsMutable {
        get {
            return true;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        Trail otherTrail = (Trail)other.GetComponent(typeof(Trail));
        if (otherTrail == null) {
            return;
        }

        if (! otherTrail.IsMutable) {
            // With the rider at TrailIndex 10, its own trails at index 9 and above are ignored.
            if ((otherTrail.OwnerPlayer == OwnerPlayer) && (OwnerPlayer.TrailIndex - 2 < otherTrail.TrailIndex)) {
                return;
            }
            Die(OwnerPlayer);
        }
        else {
            Vector3 playerPos = OwnerPlayer.transform.position;
            Vector3 otherPos = otherTrail.OwnerPlayer.transform.position;

            Vector3 otherPointFromPlayer = other.ClosestPointOnBounds(playerPos);
            Vector3 playerPointFromOther = GetComponent<Collider>().ClosestPointOnBounds(otherPos);

            // These are squared distances from each rider to the closest point on the other
            // trail's collider bounds; on a tie, the else branch kills the other rider first.
            float playerDistance = (otherPointFromPlayer - playerPos).sqrMagnitude;
            float otherDistance = (playerPointFromOther - otherPos).sqrMagnitude;
            
            if (playerDistance < otherDistance) {
                Die(OwnerPlayer);

                const float threshold = 3.0f;

                if (otherDistance < threshold * threshold) {
                    Die(otherTrail.OwnerPlayer);
                }
            }
            else {
                Die(otherTrail.OwnerPlayer);

                const float threshold = 3.0f;

                if (playerDistance < threshold * threshold) {
                    Die(OwnerPlayer);
                }                
            } 
        }
    }

    /// <summary>
    /// Makes the rider die, unless its barrier is running: Player.NotifyHitWall ignores hits then too.
    /// </summary>
    static void Die(Player rider)
    {
        if (!rider.Barrier.IsRunning) rider.CommandToDieIfNotRemote();
    }
}
