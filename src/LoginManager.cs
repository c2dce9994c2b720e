/*
 * When the scene starts, waits one frame at a time until PNetHelper reports a login. It then
 * grants one unit of the item for each bike-part definition that is marked free and that
 * BikePartInfo says is usable.
 */
using UnityEngine;
using System.Collections;

public class LoginManager : MonoBehaviour {

	IEnumerator Start () {
		while(!PNetHelper.IsLoggedIn) {
			yield return null;
		}

		CheckAllChargeFreeBikeParts();
	}

	public static void CheckAllChargeFreeBikeParts() {

		foreach(var bikePartRef in Telsatix.GameLibrary.Models.Defs.DefRoot<Models.Defs.CustomizeDef>.GetAll()) {
			if(bikePartRef.value.isFree) {
				if(BikePartInfo.CanUseBikePart(bikePartRef.value.GetBikePartType())) {
					PNetHelper.AcquireItem(bikePartRef.value.GetItemType(), 1);
				}
			}
		}
	}
}
