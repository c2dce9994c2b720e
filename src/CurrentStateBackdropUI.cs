/*
 * Plays the tween forward on Show and backward on Hide, each only when passed true.
 */
using UnityEngine;

public class CurrentStateBackdropUI : MonoBehaviour
{
	public TweenPosition tween;

	public void Show(bool isChecked)
	{
		if(isChecked)
		{
			tween.Play(true);
		}
	}

	public void Hide(bool isChecked)
	{
		if(isChecked)
		{
			tween.Play(false);
		}
	}
}
