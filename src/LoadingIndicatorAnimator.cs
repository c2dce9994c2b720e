/*
 * Loops the sprite through s01 to s12 at 15 frames per second, one cycle every 0.8 seconds.
 */
using UnityEngine;

public class LoadingIndicatorAnimator : MonoBehaviour {

	void Update () {
		int spriteIndex = (int)(Time.time*15f)%12 + 1;

		var sprite = GetComponent<UISprite>();
		sprite.spriteName = "s"+spriteIndex.ToString("D2");
	}
}
