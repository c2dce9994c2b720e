/*
 * Extends the customize definition with a string shape stored under "shape". Serialize calls
 * through CustomizeDef to __CustomizeDef, so a tire's dictionary holds every customize key plus
 * "shape". Deserialize fills those base fields before reading shape.
 */
namespace Models.Defs { 
	public class __TireDef : CustomizeDef, Telsatix.GameLibrary.Models.ISerializable {

		public string shape { get; protected set; }

		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			dict["shape"] = serializer.Serialize(shape);
			return dict;
		}

		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
		    var dict = obj as System.Collections.Generic.Dictionary<string, object>;
		    base.Deserialize(serializer, obj);
            shape = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "shape"), typeof(System.String));
		}
	}
}
