/*
 * Identifies a counted activity by its target, key and action, with value equality so that freshly
 * built instances can serve as dictionary keys.
 */
using System;

namespace Telsatix.GameLibrary.Models
{
	public class Activity : __Activity, IEquatable<Activity>
	{
		public Activity()
			: base()
		{
		}

		public Activity(string target, string key, string action)
			: base()
		{
			this.target = target;
			this.key = key;
			this.action = action;
		}

		public Activity(RefRoot def, string action = "")
		{
			// Without a def, key and target are empty, so actions with no def are counted by
			// action alone.
			if (def != null) {
				this.key = def.id;
				this.target = def.valueType.ToString();
			}
			else {
				this.key = String.Empty;
				this.target = String.Empty;
			}
			this.action = action;
		}

		public bool Equals(Activity other)
		{
			// Requires a non-null other, and non-null strings on both sides.
			return key.Equals(other.key) && target.Equals(other.target) && action.Equals(other.action);
		}

		public override int GetHashCode()
		{
			return key.GetHashCode() + target.GetHashCode() + action.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("{0}({1},{2},{3})", this.GetType().ToString(), target, key, action);
		}
	 }
}
