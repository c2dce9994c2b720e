/*
 * Tire definition whose GetTypeString returns "TIRE"; data comes from __TireDef.
 */
namespace Models.Defs {
	
	public class TireDef : __TireDef {
		public override string GetTypeString() {
			return "TIRE";
		}
	}
}
