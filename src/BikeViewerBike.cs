/*
 * Tags a child object with the part list BikeViewer sorts it into.
 */
using UnityEngine;

public class BikeViewerBike : MonoBehaviour {
	public BikeViewerBikeType bikeType;
}
