/*
 * Counts how often each Activity occurs, in an observable dictionary. It exposes a replaceable
 * process-wide instance and per-key observation, which achievement wiring uses.
 */
using System;

namespace Telsatix.GameLibrary.Models
{
	public class ActivityCounter : __ActivityCounter
	{
		public ActivityCounter()
			: base()
		{
			counters = new ObservableSerializableDictionary<Activity, int>();
		}

		public static ActivityCounter globalCounter
		{
			get { return _globalCounter; }
		}

		public static void SetGlobalCounter(ActivityCounter counter)
		{
			_globalCounter = counter;
		}

		public int GetCount(Activity key)
		{
			// An activity that has never occurred reads as 0.
			int val = default(int);
			counters.TryGetValue(key, out val);
			return val;
		}

		public int GetCount(RefRoot def, string action = "")
		{
			var key = new Activity(def, action);
			return GetCount(key);
		}

		public int GetCount(string action)
		{
			// The cast selects the RefRoot overload, which gives an Activity with an empty target
			// and key.
			return GetCount((RefRoot)null, action);
		}

		public void Occur(RefRoot def, string action = "")
		{
			var key = new Activity(def, action);
			// Read, increment, write back: the first Occur for a key stores 1 and the second
			// stores 2.
			int val = default(int);
			counters.TryGetValue(key, out val);
			++val;
			counters[key] = val;
		}

		public void Occur(string action)
		{
			Occur((RefRoot)null, action);
		}

		public void Observe(object subscriber, Activity key, Action<int> action)
		{
			counters.ObserveKey(subscriber, key, action);
		}

		public void Unobserve(object subscriber, Activity key, Action<int> action)
		{
			counters.UnobserveKey(subscriber, key, action);
		}
		private static ActivityCounter _globalCounter = new ActivityCounter();
	}
}
