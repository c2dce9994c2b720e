namespace Models.Defs { 
	/// <summary>
	/// Body definition that stores whether the body is a whole special vehicle under "is_special"
	/// on top of the shared customization fields. The base call fills those shared fields first.
	/// </summary>
	public class __BodyDef : CustomizeDef, Telsatix.GameLibrary.Models.ISerializable {

		public bool isSpecial { get; protected set; }

		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			dict["is_special"] = serializer.Serialize(isSpecial);
			return dict;
		}

		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
		    var dict = obj as System.Collections.Generic.Dictionary<string, object>;
		    base.Deserialize(serializer, obj);
            isSpecial = (System.Boolean)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "is_special"), typeof(System.Boolean));
		}
	}
}
