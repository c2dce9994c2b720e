using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LoadingText : MonoBehaviour {

	private Text nowLoadingText;

	void Awake () {
		nowLoadingText = GetComponent<Text>();
		string rawText = nowLoadingText.text;
		// Shows one more character of the original text every 0.2 s and stops at the full length.
		// Empty text emits nothing, so the label stays empty. It stops when the text is destroyed.
		Observable
			.Interval(TimeSpan.FromSeconds(0.2f))
			.Take(rawText.Length)
			.Select(_ => 1)
			.Scan((acc, currentLength) => acc + currentLength)
			.SubscribeToText(nowLoadingText, length => rawText.Substring(0, length))
			.AddTo(this);
	}

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

}
