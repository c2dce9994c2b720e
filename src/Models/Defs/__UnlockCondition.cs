/*
 * Root of the condition serialization chain: Serialize returns a new empty dictionary for
 * subclasses to add to, and Deserialize reads nothing.
 */
namespace Models.Defs { 
	public class __UnlockCondition : Telsatix.GameLibrary.Models.ISerializable {

		public virtual object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
			return dict;
		}

		public virtual void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {}
	}
}
