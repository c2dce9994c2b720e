/*
 * Achievement definition kinds that read and write themselves as string-keyed dictionaries, each
 * adding its own fields to the base dictionary. The double-underscore classes hold the stored
 * fields, and the public subclasses add progress logic. Deserialize runs the base first, so shared
 * fields are filled before kind-specific ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telsatix.GameLibrary.Models;
using Telsatix.GameLibrary.Models.Defs;

namespace Telsatix.GameLibrary.Models.Defs.Achievements
{
	public class __ActivityAchievementDef : AchievementDef, ISerializable
	{
		public string target { get; protected set; }
		public string key { get; protected set; }
		public string action { get; protected set; }

		public __ActivityAchievementDef() {}

		public override object Serialize(ISerializer serializer)
		{
			// Relies on the base returning a Dictionary<string, object>; kind fields go into that
			// same dictionary, giving one flat object.
			var dic = base.Serialize(serializer) as Dictionary<string, object>;
			dic["target"] = serializer.Serialize(target);
			dic["key"] = serializer.Serialize(key);
			dic["action"] = serializer.Serialize(action);
			return dic;
		}

		public override void Deserialize(ISerializer serializer, object obj)
		{
			var dic = obj as Dictionary<string, object>;
			base.Deserialize(serializer, obj);
			// A key absent from the input gives null, which is what the serializer receives.
			target = (string)serializer.Deserialize(dic.GetValueOrDefault("target"), typeof(string));
			key = (string)serializer.Deserialize(dic.GetValueOrDefault("key"), typeof(string));
			action = (string)serializer.Deserialize(dic.GetValueOrDefault("action"), typeof(string));
		}
	}
	public class __CombinedAchievementDef : AchievementDef, ISerializable
	{
		/// <summary>
		/// References are resolved by id in the achievement registry whenever they are read.
		/// </summary>
		public SerializableHashSet<DefRoot<AchievementDef>.Ref> achievements { get; protected set; }

		public __CombinedAchievementDef() {}

		public override object Serialize(ISerializer serializer)
		{
			var dic = base.Serialize(serializer) as Dictionary<string, object>;
			dic["achievements"] = serializer.Serialize(achievements);
			return dic;
		}

		public override void Deserialize(ISerializer serializer, object obj)
		{
			var dic = obj as Dictionary<string, object>;
			base.Deserialize(serializer, obj);
			achievements = (SerializableHashSet<DefRoot<AchievementDef>.Ref>)serializer.Deserialize(dic.GetValueOrDefault("achievements"), typeof(SerializableHashSet<DefRoot<AchievementDef>.Ref>));
		}
	}
	public class __ModelAchievementDef : AchievementDef, ISerializable
	{
		public string targetPath { get; protected set; }

		public __ModelAchievementDef() {}

		public override object Serialize(ISerializer serializer)
		{
			var dic = base.Serialize(serializer) as Dictionary<string, object>;
			// The stored key is target_path, not the property name; Serialize and Deserialize must
			// agree on it.
			dic["target_path"] = serializer.Serialize(targetPath);
			return dic;
		}

		public override void Deserialize(ISerializer serializer, object obj)
		{
			var dic = obj as Dictionary<string, object>;
			base.Deserialize(serializer, obj);
			targetPath = (string)serializer.Deserialize(dic.GetValueOrDefault("target_path"), typeof(string));
		}
	}
	public class __UserDefinedAchievementDef : AchievementDef, ISerializable
	{

		public __UserDefinedAchievementDef() {}

		public override object Serialize(ISerializer serializer)
		{
			var dic = base.Serialize(serializer) as Dictionary<string, object>;
			return dic;
		}

		public override void Deserialize(ISerializer serializer, object obj)
		{
			base.Deserialize(serializer, obj);
		}
	}
}

namespace Telsatix.GameLibrary.Models.Defs.Achievements
{
	public class CombinedAchievementDef : __CombinedAchievementDef
	{
		public CombinedAchievementDef() {}

		public override float GetReferenceValue()
		{
			// The reference value is the size of the set, e.g. 3 for three ids.
			return achievements.Count;
		}

		public float GetCurrentValue(Telsatix.GameLibrary.Models.Achievements.AchievementManager manager)
		{
			// Counts the listed achievements the manager reports as achieved: with 3 listed and 2
			// achieved, this gives 2 of 3.
			return achievements.Where(x => manager.IsAchieved(x)).Count();
		}
	}

	public class ModelAchievementDef : __ModelAchievementDef
	{
		public ModelAchievementDef() {}

		/// <summary>
		/// "player.stats.kills" yields player, stats, kills; a path without dots yields one
		/// element.
		/// </summary>
		public IEnumerable<string> targetPaths { get { return targetPath.Split('.'); } }

		public virtual float ConvertValue(object o)
		{
			// An int 12 becomes 12f; a value that is not IConvertible throws InvalidCastException.
			return (float)Convert.ChangeType(o, typeof(float));
		}
	}

	public class UserDefinedAchievementDef : __UserDefinedAchievementDef
	{
		public UserDefinedAchievementDef() {}
	}
}
