/*
 * Serializable state of the activity counter: the count dictionary, held inside an ObservableValue
 * so that ObserveCounters subscribers watch the dictionary itself being replaced.
 */
using System;
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models
{
	public class __ActivityCounter : ISerializable
	{
		protected ObservableValue<ObservableSerializableDictionary<Activity, int>> __counters
			= new ObservableValue<ObservableSerializableDictionary<Activity, int>>();

		public void ObserveCounters(object subscriber, Action<ObservableSerializableDictionary<Activity, int>> action)
		{
			__counters.Observe(subscriber, action);
		}

		/// <summary>
		/// The attribute names the field that AchievementManager reads by reflection to find what
		/// to observe for this property.
		/// </summary>
		[Observable("__counters")]
		public ObservableSerializableDictionary<Activity, int> counters {
			get { return __counters.value; }
			set { __counters.value = value; }
		}

		public virtual object Serialize(ISerializer serializer)
		{
			var dict = new Dictionary<string, object>();
			dict["counters"] = serializer.Serialize(counters);
			return dict;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			var dict = obj as Dictionary<string, object>;
			// Assigning through the property puts the new dictionary inside __counters instead of
			// filling the old one.
			counters = (ObservableSerializableDictionary<Activity, int>)serializer.Deserialize(dict.GetValueOrDefault("counters"), typeof(ObservableSerializableDictionary<Activity, int>));
		}
	}
}
