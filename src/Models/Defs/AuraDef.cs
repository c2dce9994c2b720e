namespace Models.Defs {
	
	/// <summary>
	/// Type string "AURA". Fields and serialization come from CustomizeDef.
	/// </summary>
	public class AuraDef : CustomizeDef {
		public override string GetTypeString() {
			return "AURA";
		}
	}
}
