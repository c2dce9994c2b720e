/*
 * Holds the fields of a customize definition and converts them to and from a string-keyed
 * dictionary with snake_case keys such as "long_name" and "part_id". Serialize starts from the
 * base class's dictionary and adds one entry per property. Deserialize lets the base read the same
 * object first, then reads each property by the same key. Setters are protected, so outside code
 * fills these values through Deserialize or subclasses.
 */
namespace Models.Defs {
	public class __CustomizeDef : Telsatix.GameLibrary.Models.Defs.DefRoot<CustomizeDef>, Telsatix.GameLibrary.Models.ISerializable {

		public string name { get; protected set; }

		public string longName { get; protected set; }

		public string desc { get; protected set; }

		/// <summary>
		/// CustomizeDef casts this to BikePartType, and itemId to ItemType, without range checks.
		/// </summary>
		public int partId { get; protected set; }

		public int itemId { get; protected set; }

		public string icon { get; protected set; }

		public Telsatix.GameLibrary.Models.SerializableList<System.String> screenshots { get; protected set; }

		/// <summary>
		/// CustomizeDef tests the runtime type of this value to decide relatedAchievement and
		/// isFree.
		/// </summary>
		public UnlockCondition unlock { get; protected set; }

		public bool isNew { get; protected set; }

		public int order { get; protected set; }

		/// <summary>
		/// The cost, cost2 and cost3 values and num, num2 and num3 are returned unchanged by
		/// CustomizeDef's getters.
		/// </summary>
		public int cost { get; protected set; }

		public int cost2 { get; protected set; }

		public int cost3 { get; protected set; }

		public int num { get; protected set; }

		public int num2 { get; protected set; }

		public int num3 { get; protected set; }

		/// <summary>
		/// Relies on the base returning a Dictionary&lt;string, object&gt;; otherwise `as` yields
		/// null and the first assignment throws NullReferenceException. A property added here needs
		/// a read under the identical key in Deserialize, or its value is lost on a round trip.
		/// </summary>
		public override object Serialize(Telsatix.GameLibrary.Models.ISerializer serializer) {
			System.Collections.Generic.Dictionary<string, object> dict = base.Serialize(serializer) as System.Collections.Generic.Dictionary<string, object>;
			dict["name"] = serializer.Serialize(name);
			dict["long_name"] = serializer.Serialize(longName);
			dict["desc"] = serializer.Serialize(desc);
			dict["part_id"] = serializer.Serialize(partId);
			dict["item_id"] = serializer.Serialize(itemId);
			dict["icon"] = serializer.Serialize(icon);
			dict["screenshots"] = serializer.Serialize(screenshots);
			dict["unlock"] = serializer.Serialize(unlock);
			dict["is_new"] = serializer.Serialize(isNew);
			dict["order"] = serializer.Serialize(order);
			dict["cost"] = serializer.Serialize(cost);
			dict["cost2"] = serializer.Serialize(cost2);
			dict["cost3"] = serializer.Serialize(cost3);
			dict["num"] = serializer.Serialize(num);
			dict["num2"] = serializer.Serialize(num2);
			dict["num3"] = serializer.Serialize(num3);
			return dict;
		}

		/// <summary>
		/// The subclasses follow the same pattern, so for a tire or wheel the base fields here are
		/// set before shape.
		/// </summary>
		public override void Deserialize(Telsatix.GameLibrary.Models.ISerializer serializer, object obj) {
		    var dict = obj as System.Collections.Generic.Dictionary<string, object>;
		    base.Deserialize(serializer, obj);
            name = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "name"), typeof(System.String));
            longName = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "long_name"), typeof(System.String));
            desc = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "desc"), typeof(System.String));
            // These casts unbox, so for int and bool keys the serializer must return a boxed Int32
            // or Boolean; null or another boxed type makes the cast throw.
            partId = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "part_id"), typeof(System.Int32));
            itemId = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "item_id"), typeof(System.Int32));
            icon = (System.String)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "icon"), typeof(System.String));
            screenshots = (Telsatix.GameLibrary.Models.SerializableList<System.String>)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "screenshots"), typeof(Telsatix.GameLibrary.Models.SerializableList<System.String>));
            // Whatever subclass instance comes back here decides the results of
            // CustomizeDef.isFree and relatedAchievement.
            unlock = (UnlockCondition)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "unlock"), typeof(UnlockCondition));
            isNew = (System.Boolean)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "is_new"), typeof(System.Boolean));
            order = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "order"), typeof(System.Int32));
            cost = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "cost"), typeof(System.Int32));
            cost2 = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "cost2"), typeof(System.Int32));
            cost3 = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "cost3"), typeof(System.Int32));
            num = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "num"), typeof(System.Int32));
            num2 = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "num2"), typeof(System.Int32));
            num3 = (System.Int32)serializer.Deserialize(Telsatix.GameLibrary.DictionaryHelper.GetValueOrDefault(dict, "num3"), typeof(System.Int32));
		}
	}
}
