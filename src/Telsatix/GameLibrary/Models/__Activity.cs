/*
 * Serializable fields of an Activity: three strings stored under the keys target, key and action.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models
{
	public class __Activity : ISerializable
	{
		public string target
		{
			get;
			protected set;
		}

		public string key
		{
			get;
			protected set;
		}

		public string action
		{
			get;
			protected set;
		}

		public virtual object Serialize(ISerializer serializer)
		{
			var dict = new Dictionary<string, object>();
			dict["target"] = serializer.Serialize(target);
			dict["key"] = serializer.Serialize(key);
			dict["action"] = serializer.Serialize(action);
			return dict;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			var dict = obj as Dictionary<string, object>;
			// A key missing from the dictionary yields null, and that null is passed to the
			// serializer; obj itself must be a Dictionary<string, object>.
			target = (string)serializer.Deserialize(dict.GetValueOrDefault("target"), typeof(string));
			key = (string)serializer.Deserialize(dict.GetValueOrDefault("key"), typeof(string));
			action = (string)serializer.Deserialize(dict.GetValueOrDefault("action"), typeof(string));
		}
	}
}
