/*
 * Shows or hides the loading indicator and the black mask together by toggling both of their
 * GameObjects.
 */
using UnityEngine;

public class LoadingIndicatorManager : MonoBehaviour {
	
	public UISprite loadingIndicator;
	public UISprite blackMask;

	public void Show() {
		loadingIndicator.gameObject.SetActive(true);
		blackMask.gameObject.SetActive(true);
	}
	
	public void Hide() {
		loadingIndicator.gameObject.SetActive(false);
		blackMask.gameObject.SetActive(false);
	}
}
