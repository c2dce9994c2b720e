/*
 * Shows a splash panel with a given or default texture, hides it, or jumps from it into a bike
 * part's customize panel, and raises Click and CloseButtonClick for a presenter to handle.
 */
using UnityEngine;
using System.Linq;

public class NewBikesSplash : MonoBehaviour {
	
	public Texture2D defaultTexture;
	public GameObject splash;
	public UITexture splashTexture;
	public GameObject backdrop;
	public GameObject customizeButton;
	public GameObject bodyButton;
	public TweenScale showTween;
	
	public event System.EventHandler Click;
	public event System.EventHandler CloseButtonClick;

	/// <summary>
	/// A null or destroyed texture falls back to defaultTexture; x and y scale are zeroed before
	/// the tween is enabled, so the panel grows from nothing on every show.
	/// </summary>
	public void Show(Texture2D texture = null) {
		if(texture) {
			splashTexture.mainTexture = texture;
		} else {
			splashTexture.mainTexture = defaultTexture;
		}
		
		splash.SetActive(true);
		showTween.transform.localScale = new Vector3(0, 0, 1);
		showTween.enabled = true;
	}
	
	public void Hide() {
		splash.SetActive(false);
		backdrop.SetActive(false);
	}
	
	public void ShowBackdrop() {
		backdrop.SetActive(true);
	}
	
	/// <summary>
	/// The customize and body clicks run before GameObject.Find, which only finds active objects;
	/// the found panel must hold a child checkbox named "Select Checkbox", since First throws when
	/// none matches.
	/// </summary>
	public void JumpToBody(BikePartType bikePartType) {
		splash.SetActive(false);
		backdrop.SetActive(false);
		customizeButton.SendMessage("OnClick");
		bodyButton.SendMessage("OnClick");
		GameObject partPanel = GameObject.Find(CustomizeItemButton.GetGameObjectName(bikePartType));
		if(partPanel) {
			partPanel.GetComponentsInChildren<UICheckbox>()
					.First(x => x.name == "Select Checkbox")
					.SendMessage("OnClick");
		}
	}

	protected virtual void OnClick(System.EventArgs e) {
		if(Click != null) {
			Click(this, e);
		}
	}

	protected virtual void OnCloseButtonClick(System.EventArgs e) {
		if(CloseButtonClick != null) {
			CloseButtonClick(this, e);
		}
	}

	void _OnClick() {
		OnClick(System.EventArgs.Empty);
	}

	void _OnCloseButtonClick() {
		OnCloseButtonClick(System.EventArgs.Empty);
	}

}
