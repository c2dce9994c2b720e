/*
 * Common base of the free and item conditions and type of the unlock property.
 */
namespace Models.Defs {
	
	public class UnlockCondition : __UnlockCondition {
	}
}
