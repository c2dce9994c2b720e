/*
 * Drives a showcase camera in one of three modes chosen by the ChangeInto methods. Free mode
 * orbits the target from an angle pushed by AddAngularVelocity and damped each frame. Flying mode
 * copies flyingModeTarget's pose, and autoview plays the clips in clipNames in a loop. Coroutines
 * fade or flash whiteMask to hide the cut between modes and clips.
 */
using UnityEngine;
using System.Collections;

public class SampleBikeCamera : MonoBehaviour {
	public string[] clipNames;
	public UISprite whiteMask;

	public Transform target;
	public Transform flyingModeTarget;
	public Vector3 offset;
	public float distance;
	int currentClipIndex;
	Vector3 angle;
	Vector3 angularVelocity;
	string mode;

	void Awake() {
		this.currentClipIndex = 0;
		this.angle = new Vector3(30, -45, 0);
		this.angularVelocity = Vector3.zero;
		// Update handles no "none" branch, so the camera stays where it is until a ChangeInto
		// method is called.
		this.mode = "none";
	}

	void Update() {
		if(mode == "free") {
			// Removes a frame-rate-scaled share of the velocity: about 17% per frame at 60 fps,
			// and all of it once a frame takes 0.1 s or more.
			this.angularVelocity += -this.angularVelocity * Mathf.Clamp01(10 * Time.deltaTime);
			this.angle += this.angularVelocity * Time.deltaTime;
			// Keeps the pitch between 5 and 85 degrees, so the camera never drops under the target
			// or passes over its top.
			this.angle.x = Mathf.Clamp(this.angle.x, 5, 85);
			Quaternion q = Quaternion.Euler(angle);

			this.transform.position = this.target.position + q * -Vector3.forward * this.distance;
			this.transform.LookAt(this.target.position);
			// The offset is added after LookAt, so it shifts the camera in the orbit's own frame
			// without re-aiming, which leaves the target off centre.
			this.transform.position += q * this.offset;
		}
		else if(mode == "flying") {
			transform.position = flyingModeTarget.position;
			transform.rotation = flyingModeTarget.rotation;
		}
	}

	public void ChangeIntoAutoviewMode() {
		if(mode != "autoview") {
			mode = "autoview";
			// Coroutines are started by name so they can be stopped by name; restarting keeps two
			// fades from both writing whiteMask, and the other modes stop the autoview's flash.
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut", 2.0f);
			StopCoroutine("PlayNextAnimation");
			StartCoroutine("PlayNextAnimation");
		}
	}

	public void ChangeIntoFreeMode() {
		if(mode != "free") {
			mode = "free";
			this.angularVelocity = Vector3.zero;
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut", 1.0f);
			StopCoroutine("PlayNextAnimation");
			StopCoroutine("Flash");
			this.GetComponent<Animation>().Stop();
		}
	}

	public void ChangeIntoFlyingMode() {
		if(mode != "flying") {
			mode = "flying";
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut", 1.0f);
			StopCoroutine("PlayNextAnimation");
			StopCoroutine("Flash");
			this.GetComponent<Animation>().Stop();
		}
	}

	public void AddAngularVelocity(Vector3 v) {
		if(mode == "free") {
			this.angularVelocity += v;
		}
		else {
			Debug.LogWarning("cannot add angular velocity because the camera is not free mode");
		}
	}

	IEnumerator PlayNextAnimation() {
		while(true) {
			yield return null;
			string clipName = this.clipNames[this.currentClipIndex];
			this.GetComponent<Animation>().Play(clipName);
			yield return new WaitForSeconds(this.GetComponent<Animation>()[clipName].length - 2.0f);
			// The 4 s flash peaks at full white halfway through, 2 s in. That matches the 2 s wait
			// below, so the clip switch happens under full white.
			StartCoroutine("Flash", 4.0f);
			yield return new WaitForSeconds(2.0f);
			++this.currentClipIndex;
			// Wraps back to the first clip: with three clips the index runs 0, 1, 2, 0.
			this.currentClipIndex %= this.clipNames.Length;
		}
	}

	IEnumerator Flash(float time) {
		float t = 0.0f;
		while(t < 1.0f) {
			this.whiteMask.color = new Color(1, 1, 1, Mathf.Sin(t * Mathf.PI));
			yield return null;
			t += Time.deltaTime / time;
		}
	}

	IEnumerator FadeOut(float time) {
		float t = 0.0f;
		while(t < 1.0f) {
			this.whiteMask.color = Color.Lerp(Color.white, Color.clear, t);
			yield return null;
			t += Time.deltaTime / time;
		}
	}
}
