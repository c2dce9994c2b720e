/*
 * Free unlock condition; its serialization comes from __FreeCondition.
 */
namespace Models.Defs {
	public class FreeCondition : __FreeCondition {
	}
}
