/*
 * Serializable pair of strings, en and ja, stored under keys of the same names.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models
{
	public class __MultilangString : ISerializable
	{
		public string en
		{
			get;
			protected set;
		}

		public string ja
		{
			get;
			protected set;
		}

		public virtual object Serialize(ISerializer serializer)
		{
			var dict = new Dictionary<string, object>();
			dict["en"] = serializer.Serialize(en);
			dict["ja"] = serializer.Serialize(ja);
			return dict;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			// A missing key gives the serializer a null input for that property.
			var dict = obj as Dictionary<string, object>;
			en = (string)serializer.Deserialize(dict.GetValueOrDefault("en"), typeof(string));
			ja = (string)serializer.Deserialize(dict.GetValueOrDefault("ja"), typeof(string));
		}
	}
}
