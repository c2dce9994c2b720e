/*
 * Adds one string target to the unlock condition and round-trips it under the "target" key. The
 * base dictionary is empty in this chain, so a serialized item condition holds only that key. On
 * read the base runs first, then target is taken from the same dictionary.
 */
namespace Models.Defs {
	public class __ItemCondition : UnlockCondition, Telsatix.GameLibrary.Models.ISerializable {

		public string target { get; protected set; }

		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			dict["target"] = serializer.Serialize(target);
			return dict;
		}

		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
		    var dict = obj as System.Collections.Generic.Dictionary<string, object>;
		    base.Deserialize(serializer, obj);
            target = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "target"), typeof(System.String));
		}
	}
}
