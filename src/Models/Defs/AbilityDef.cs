namespace Models.Defs {
	
	/// <summary>
	/// Type string "ABILITY". An ability is sold in three quantities and is never free.
	/// </summary>
	public class AbilityDef : CustomizeDef {
		public override string GetTypeString() {
			return "ABILITY";
		}

		public override bool IsAbility() {
			return true;
		}
	}
}
