/*
 * Wheel definition whose GetTypeString returns "WHEEL"; data comes from __WheelDef.
 */
namespace Models.Defs {
	
	public class WheelDef : __WheelDef {
		public override string GetTypeString() {
			return "WHEEL";
		}
	}
}
