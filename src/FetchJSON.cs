using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The new-bikes splash and the discounted bodies, fetched once from the game's data server. Until
/// the request is done, Done is false and DiscountedBodies is null; a failed request leaves them
/// empty.
/// </summary>
public class FetchJSON : MonoBehaviour
{
	[Serializable]
	class RawData
	{
		public int splash_version;
		public string splash_url;
		public string[] discounted_bodies;
	}

	const string URL = "http://data.example/fetch.json";

	static FetchJSON current;

	public static FetchJSON Current {
		get {
			if (!current) {
				var go = new GameObject("FetchJSON");
				DontDestroyOnLoad(go);
				current = go.AddComponent<FetchJSON>();
			}
			return current;
		}
	}

	public bool Done { get; private set; }

	public int SplashVersion { get; private set; }

	public string SplashURL { get; private set; }

	/// <summary>
	/// BikePartType names of the bodies on sale.
	/// </summary>
	public string[] DiscountedBodies { get; private set; }

	IEnumerator Start()
	{
		using (UnityWebRequest request = UnityWebRequest.Get(URL)) {
			yield return request.SendWebRequest();
			if (request.isNetworkError || request.isHttpError) {
				Debug.LogWarning("fetching data failed: " + request.error, this);
			} else {
				RawData data = JsonUtility.FromJson<RawData>(request.downloadHandler.text);
				SplashVersion = data.splash_version;
				SplashURL = data.splash_url;
				DiscountedBodies = data.discounted_bodies ?? new string[0];
			}
		}
		Done = true;
	}
}
