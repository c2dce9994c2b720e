/*
 * Keeps one instance of the MonoBehaviour type T across scene loads. The instance is set only in
 * OnAwake, so T's Awake must call it; the first caller is kept and marked DontDestroyOnLoad, and
 * later duplicates' game objects are destroyed. Before that, SharedInstance finds an existing T
 * and runs its Awake by reflection, or creates a new object with T.
 */
using System;
using System.Reflection;
using UnityEngine;

public class SingletonModule<T> where T : MonoBehaviour
{
	private static T instance;

	private static bool awoken;

	private static bool quitting;

	public static T SharedInstance()
	{
		if (!SingletonModule<T>.awoken)
		{
			object obj = UnityEngine.Object.FindObjectOfType(typeof(T));
			if ((MonoBehaviour)obj)
			{
				typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(obj, null);
			}
			else
			{
				// After OnApplicationQuit no new object is created during shutdown; the stored
				// instance, possibly null, is returned.
				if (SingletonModule<T>.quitting)
				{
					return SingletonModule<T>.instance;
				}
				new GameObject(typeof(T).ToString() + "(Singleton)", new Type[]
				{
					typeof(T)
				});
			}
		}
		return SingletonModule<T>.instance;
	}

	public static bool IsSharedInstance(T obj)
	{
		return SingletonModule<T>.instance == obj;
	}

	public static bool OnAwake(T obj)
	{
		if (SingletonModule<T>.instance == null)
		{
			SingletonModule<T>.instance = obj;
			SingletonModule<T>.awoken = true;
			UnityEngine.Object.DontDestroyOnLoad(obj.gameObject);
			return true;
		}
		if (SingletonModule<T>.instance != obj)
		{
			UnityEngine.Object.Destroy(obj.gameObject);
			return false;
		}
		return false;
	}

	public static void OnApplicationQuit()
	{
		SingletonModule<T>.quitting = true;
	}
}
