/*
 * Holds the set of earned achievement refs and stores it under the key achieved_elements when
 * serialized.
 */
using System.Collections.Generic;
using Telsatix.GameLibrary.Models.Defs;
using Telsatix.GameLibrary.Models.Defs.Achievements;

namespace Telsatix.GameLibrary.Models.Achievements
{
	public class __AchievementManager : ISerializable
	{
		public SerializableHashSet<DefRoot<AchievementDef>.Ref> achievedElements
		{
			get;
			protected set;
		}

		public virtual object Serialize(ISerializer serializer)
		{
			var dict = new Dictionary<string, object>();
			dict["achieved_elements"] = serializer.Serialize(achievedElements);
			return dict;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			// obj must be a dictionary like the one Serialize produces; the whole set is replaced,
			// not merged.
			var dict = obj as Dictionary<string, object>;
			achievedElements = (SerializableHashSet<DefRoot<AchievementDef>.Ref>)serializer.Deserialize(dict.GetValueOrDefault("achieved_elements"), typeof(SerializableHashSet<DefRoot<AchievementDef>.Ref>));
		}
	}
}
