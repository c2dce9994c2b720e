/*
 * Achievement definition that exposes its target, key and action as an Activity, built anew on
 * each read.
 */
namespace Telsatix.GameLibrary.Models.Defs.Achievements
{
	public class ActivityAchievementDef : __ActivityAchievementDef
	{
		public ActivityAchievementDef()
			: base()
		{
		}

		public Activity activity
		{
			get {
				return new Activity(target, key, action);
			}
		}
	}

}
