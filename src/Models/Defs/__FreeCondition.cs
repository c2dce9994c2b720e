/*
 * Serializes a free condition as just the base dictionary, which is empty in this class chain.
 * Deserialize only defers to the base, which reads nothing.
 */
namespace Models.Defs { 
	public class __FreeCondition : UnlockCondition, Telsatix.GameLibrary.Models.ISerializable {

		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			return dict;
		}

		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
            base.Deserialize(serializer, obj);
		}
	}
}
