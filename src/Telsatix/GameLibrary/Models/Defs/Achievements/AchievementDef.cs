/*
 * Achievement definition whose threshold defaults to its stored value.
 */
namespace Telsatix.GameLibrary.Models.Defs.Achievements
{
	public class AchievementDef : __AchievementDef
	{
		public AchievementDef()
			: base()
		{
		}

		public virtual float GetReferenceValue()
		{
			return value;
		}
	}
}
