/*
 * Serializable fields of an achievement definition: a multilingual name and description, two
 * flags, an external id and a numeric value, stored next to the base DefRoot entries.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models.Defs.Achievements
{
	public class __AchievementDef : DefRoot<AchievementDef>, ISerializable
	{
		public MultilangString name
		{
			get;
			protected set;
		}

		public MultilangString description
		{
			get;
			protected set;
		}

		public bool pseudo
		{
			get;
			protected set;
		}

		public bool hidden
		{
			get;
			protected set;
		}

		public string externalId
		{
			get;
			protected set;
		}

		public float value
		{
			get;
			protected set;
		}

		public override object Serialize(ISerializer serializer)
		{
			// Starts from the dictionary the base class produced, so base entries and these keys
			// share one map, and a key reused here would overwrite a base entry.
			var dict = base.Serialize(serializer) as Dictionary<string, object>;
			dict["name"] = serializer.Serialize(name);
			dict["description"] = serializer.Serialize(description);
			dict["pseudo"] = serializer.Serialize(pseudo);
			dict["hidden"] = serializer.Serialize(hidden);
			dict["external_id"] = serializer.Serialize(externalId);
			dict["value"] = serializer.Serialize(value);
			return dict;
		}

		public override void Deserialize(ISerializer serializer, object obj)
		{
			var dict = obj as Dictionary<string, object>;
			// Base fields are read first from the same dictionary. The key names here must stay
			// equal to those written in Serialize.
			base.Deserialize(serializer, obj);
			name = (MultilangString)serializer.Deserialize(dict.GetValueOrDefault("name"), typeof(MultilangString));
			description = (MultilangString)serializer.Deserialize(dict.GetValueOrDefault("description"), typeof(MultilangString));
			pseudo = (bool)serializer.Deserialize(dict.GetValueOrDefault("pseudo"), typeof(bool));
			hidden = (bool)serializer.Deserialize(dict.GetValueOrDefault("hidden"), typeof(bool));
			externalId = (string)serializer.Deserialize(dict.GetValueOrDefault("external_id"), typeof(string));
			// The cast to float unboxes, so the serializer must return a boxed float for this
			// type.
			value = (float)serializer.Deserialize(dict.GetValueOrDefault("value"), typeof(float));
		}
	}
}
