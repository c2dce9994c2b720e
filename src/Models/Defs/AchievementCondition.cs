namespace Models.Defs {
	/// <summary>
	/// Condition that unlocks a part with an achievement: target is the AchievementType member's
	/// name and desc the text that tells how to get it.
	/// </summary>
	public class AchievementCondition : UnlockCondition, Telsatix.GameLibrary.Models.ISerializable {

		public string target { get; protected set; }

		public string desc { get; protected set; }

		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			dict["target"] = serializer.Serialize(target);
			dict["desc"] = serializer.Serialize(desc);
			return dict;
		}

		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
		    var dict = obj as System.Collections.Generic.Dictionary<string, object>;
		    base.Deserialize(serializer, obj);
            target = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "target"), typeof(System.String));
            desc = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "desc"), typeof(System.String));
		}
	}
}
