/*
 * Serializable record of two integer version fields and a string field, stored under the keys
 * format_version, defs_version and data.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models
{
	public class __SaveData : ISerializable
	{
		public int formatVersion
		{
			get;
			protected set;
		}

		public int defsVersion
		{
			get;
			protected set;
		}
		public string data
		{
			get;
			protected set;
		}

		public virtual object Serialize(ISerializer serializer)
		{
			var dict = new Dictionary<string, object>();
			dict["format_version"] = serializer.Serialize(formatVersion);
			dict["defs_version"] = serializer.Serialize(defsVersion);
			dict["data"] = serializer.Serialize(data);
			return dict;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			var dict = obj as Dictionary<string, object>;
			// The int casts unbox the serializer's result, so it must return a boxed int for each
			// version field.
			formatVersion = (int)serializer.Deserialize(dict.GetValueOrDefault("format_version"), typeof(int));
			defsVersion = (int)serializer.Deserialize(dict.GetValueOrDefault("defs_version"), typeof(int));
			data = (string)serializer.Deserialize(dict.GetValueOrDefault("data"), typeof(string));
		}
	}
}
