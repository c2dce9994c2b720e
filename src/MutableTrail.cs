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

        // Touching a fixed trail kills this owner. The exception is the owner's own segments with
        // an index above TrailIndex - 2: with TrailIndex 10, segments 9 and up. Here and below, a
        // rider whose barrier is running is not made to die, as Player.NotifyHitWall ignores its hits.
        if (! otherTrail.IsMutable) {
            if ((otherTrail.OwnerPlayer == OwnerPlayer) && (OwnerPlayer.TrailIndex - 2 < otherTrail.TrailIndex)) {
                return;
            }
            if (!OwnerPlayer.Barrier.IsRunning) OwnerPlayer.CommandToDieIfNotRemote();
        }
        else {
            Vector3 playerPos = OwnerPlayer.transform.position;
            Vector3 otherPos = otherTrail.OwnerPlayer.transform.position;

            // When two moving trails meet, the player nearer to the other's trail bounds dies. The
            // other also dies if it is within 3 units (9 squared) of this trail. On a tie, the
            // other player dies.
            Vector3 otherPointFromPlayer = other.ClosestPointOnBounds(playerPos);
            Vector3 playerPointFromOther = GetComponent<Collider>().ClosestPointOnBounds(otherPos);

            float playerDistance = (otherPointFromPlayer - playerPos).sqrMagnitude;
            float otherDistance = (playerPointFromOther - otherPos).sqrMagnitude;
            
            if (playerDistance < otherDistance) {
                if (!OwnerPlayer.Barrier.IsRunning) OwnerPlayer.CommandToDieIfNotRemote();

                const float threshold = 3.0f;

                if (otherDistance < threshold * threshold) {
                    if (!otherTrail.OwnerPlayer.Barrier.IsRunning) otherTrail.OwnerPlayer.CommandToDieIfNotRemote();
                }
            }
            else {
                if (!otherTrail.OwnerPlayer.Barrier.IsRunning) otherTrail.OwnerPlayer.CommandToDieIfNotRemote();

                const float threshold = 3.0f;

                if (playerDistance < threshold * threshold) {
                    if (!OwnerPlayer.Barrier.IsRunning) OwnerPlayer.CommandToDieIfNotRemote();
                }                
            } 
        }
    }
}
