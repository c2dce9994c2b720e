/*
 * Item unlock condition, the type CustomizeDef.isFree tests for.
 */
namespace Models.Defs {
	
	public class ItemCondition : __ItemCondition {
	}
}
