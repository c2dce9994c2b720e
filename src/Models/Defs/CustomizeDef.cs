/*
 * Adds lookups over the loaded customize fields: enum casts of the part and item ids, the
 * achievement named by an achievement unlock condition, and whether a part is free or purchasable.
 * Subclasses override the type string and the special and ability flags.
 */
namespace Models.Defs {
    public class CustomizeDef : __CustomizeDef {
        public virtual string GetTypeString() {
            return string.Empty;
        }

        public BikePartType GetBikePartType() {
            return (BikePartType)this.partId;
        }

        public ItemType GetItemType() {
            return (ItemType)this.itemId;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException unless target names an
        /// AchievementType member exactly. Other condition types, and a null unlock, give None.
        /// </summary>
        public AchievementType relatedAchievement {
            get {
                if (this.unlock is AchievementCondition) {
                    return (AchievementType)(System.Enum.Parse(typeof(AchievementType), (this.unlock as AchievementCondition).target));
                }
                return AchievementType.None;
            }
        }

        /// <summary>
        /// A null unlock is not an ItemCondition, so a part with no condition counts as free unless
        /// IsAbility returns true. canPurchase is simply the opposite.
        /// </summary>
        public bool isFree {
            get {
                return !(this.unlock is ItemCondition) && !IsAbility();
            }
        }

        public bool canPurchase {
            get {
                return !this.isFree;
            }
        }

        public virtual bool IsSpecial() {
            return false;
        }

        public virtual bool IsAbility() {
            return false;
        }

        /// <summary>
        /// The lookup key is the enum member's name, so a value named Foo is looked up as "Foo".
        /// </summary>
        public static Telsatix.GameLibrary.Models.Defs.DefRoot<CustomizeDef>.Ref FromBikePartType(BikePartType t) {
            return Telsatix.GameLibrary.Models.Defs.DefRoot<CustomizeDef>.Get(t.ToString());
        }

        public string GetUnlockDescription() {
            if (this.unlock is AchievementCondition) {
                return (this.unlock as AchievementCondition).desc;
            }
            return null;
        }

        public int GetCost() {
            return cost;
        }
        public int GetCost2() {
            return cost2;
        }
        public int GetCost3() {
            return cost3;
        }
        public int GetNum() {
            return num;
        }
        public int GetNum2() {
            return num2;
        }
        public int GetNum3() {
            return num3;
        }
    }
}
