/*
 * Body definition with type string "BODY"; IsSpecial returns the inherited isSpecial value.
 */
namespace Models.Defs {
	
	public class BodyDef : __BodyDef {
		public override string GetTypeString() {
			return "BODY";
		}

	    public override bool IsSpecial() {
	        return isSpecial;
	    }
	}
}
