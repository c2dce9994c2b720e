/*
 * Marks a trail object with its index and owning player; IsOfMainPlayer is false when no owner is
 * set.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
    public int TrailIndex = 0;

    public virtual bool IsMutable { get { return false; } }
    public Player OwnerPlayer { get; set; }

    public bool IsOfMainPlayer
    {
        get
        {
            return
                this.OwnerPlayer != null &&
                this.OwnerPlayer.PlayerConfig.IsMainPlayer;
        }
    }
}
