/*
 * Converts between bike part enums and reads their definitions. BikePartType is one value space
 * split into consecutive ranges at TireA, WheelA and AuraNone, and the body, tire, wheel and aura
 * enums share its numbers, so conversions are plain casts guarded by the Is* range tests. A serial
 * number is the enum name without its prefix and parses back by restoring the prefix; legacy names
 * are built and mapped back with regular expressions. Name, achievement and purchase queries read
 * the CustomizeDef found for a part.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Models.Defs;
using Telsatix.GameLibrary.Models.Defs;
using UnityEngine;

public static class BikeHelper
{
    public static BikeBodyType RandomBody
    {
        // Integer Random.Range excludes its upper bound, so this yields body values 1 to 3.
        get { return (BikeBodyType) (1 + UnityEngine.Random.Range(0, 3)); }
    }

    public static BikeTireType RandomTire
    {
        get { return (BikeTireType) (1001 + UnityEngine.Random.Range(0, 3)); }
    }

    public static BikeWheelType RandomWheel
    {
        // Yields wheel values 2001 to 2006; the tires above give 1001 to 1003.
        get { return (BikeWheelType) (2001 + UnityEngine.Random.Range(0, 6)); }
    }

    public static BikeAuraType RandomAura
    {
        get { return BikeAuraType.AuraNone; }
    }

    // convert part type to serial number (BodyA -> "A")
    public static string ToSerialNumber(BikeBodyType body)
    {
        // Replace strips every occurrence, e.g. BodyA gives "A"; Unknown contains no prefix and
        // stays "Unknown".
        return body.ToString().Replace("Body", string.Empty);
    }

    public static string ToSerialNumber(BikeTireType tire)
    {
        return tire.ToString().Replace("Tire", string.Empty);
    }

    public static string ToSerialNumber(BikeWheelType wheel)
    {
        return wheel.ToString().Replace("Wheel", string.Empty);
    }

    public static string ToSerialNumber(BikeAuraType aura)
    {
        return aura.ToString().Replace("Aura", string.Empty);
    }

    public static string ToSerialNumber(BikePartType part)
    {
        // Exactly one range test is true for any value, so the matching subtype overload picks the
        // prefix to strip.
        if (IsBody(part)) return ToSerialNumber(ToBody(part));
        if (IsTire(part)) return ToSerialNumber(ToTire(part));
        if (IsWheel(part)) return ToSerialNumber(ToWheel(part));
        if (IsAura(part)) return ToSerialNumber(ToAura(part));
        return "?";
    }

    // convert serial number to part type ("A" -> BodyA)
    public static BikeBodyType BodyFromSerialNumber(string s)
    {
        // Reverses ToSerialNumber, e.g. "A" gives BodyA; Enum.Parse throws ArgumentException when
        // "Body" plus s names no member.
        return (BikeBodyType) Enum.Parse(typeof (BikeBodyType), "Body" + s);
    }

    public static BikeTireType TireFromSerialNumber(string s)
    {
        return (BikeTireType) Enum.Parse(typeof (BikeTireType), "Tire" + s);
    }

    public static BikeWheelType WheelFromSerialNumber(string s)
    {
        return (BikeWheelType) Enum.Parse(typeof (BikeWheelType), "Wheel" + s);
    }

    // convert from subtype to bike part type
    public static BikePartType ToPart(this BikeBodyType body)
    {
        // A plain cast works because each subtype uses the same numbers as BikePartType, as ToBody
        // and the range tests also assume.
        return (BikePartType) body;
    }
    public static BikePartType ToPart(BikeTireType tire)
    {
        return (BikePartType) tire;
    }
    public static BikePartType ToPart(BikeWheelType wheel)
    {
        return (BikePartType) wheel;
    }
    public static BikePartType ToPart(BikeAuraType aura)
    {
        return (BikePartType) aura;
    }

    // convert to subtype from bike part type.
    // if bike part type is invalid, it returns "Unknown".
    public static BikeBodyType ToBody(BikePartType part)
    {
        // The range check keeps a tire, wheel or aura value from becoming an undefined body value;
        // it maps to Unknown instead.
        if (IsBody(part)) return (BikeBodyType) part;
        return BikeBodyType.Unknown;
    }
    public static BikeTireType ToTire(BikePartType part)
    {
        if (IsTire(part)) return (BikeTireType) part;
        return BikeTireType.Unknown;
    }
    public static BikeWheelType ToWheel(BikePartType part)
    {
        if (IsWheel(part)) return (BikeWheelType) part;
        return BikeWheelType.Unknown;
    }
    public static BikeAuraType ToAura(BikePartType part)
    {
        if (IsAura(part)) return (BikeAuraType) part;
        return BikeAuraType.Unknown;
    }


    public static string ToObsoleteName(BikeBodyType body)
    {
        return body.ToString();
    }

    public static string ToObsoleteName(BikeTireType tire)
    {
        // Legacy tire names use a TireBase prefix, e.g. TireA becomes "TireBaseA"; bodies keep
        // their enum name.
        return "TireBase" + ToSerialNumber(tire);
    }

    public static string ToObsoleteName(BikeWheelType wheel)
    {
        return "TireParts" + ToSerialNumber(wheel);
    }

    public static string ToObsoleteName(BikePartType part)
    {
        if (IsBody(part)) return ToObsoleteName(ToBody(part));
        if (IsTire(part)) return ToObsoleteName(ToTire(part));
        return ToObsoleteName(ToWheel(part));
    }

    public static string ObsoleteNameToNewName(string name)
    {
        // Undoes ToObsoleteName for single capital-letter serials: "TireBaseA" becomes "TireA" and
        // "TirePartsC" becomes "WheelC"; other text, including body names, passes unchanged.
        name = Regex.Replace(name, "TireBase(?<SerialNumber>[A-Z])", "Tire${SerialNumber}");
        name = Regex.Replace(name, "TireParts(?<SerialNumber>[A-Z])", "Wheel${SerialNumber}");
        return name;
    }

    public static bool IsBody(this BikePartType part)
    {
        // The ranges run body, then TireA up to WheelA, then up to AuraNone, then aura, so the
        // four tests cover every value exactly once.
        return part < BikePartType.TireA;
    }

    public static bool IsTire(this BikePartType part)
    {
        return BikePartType.TireA <= part && part < BikePartType.WheelA;
    }

    public static bool IsWheel(this BikePartType part)
    {
        return BikePartType.WheelA <= part && part < BikePartType.AuraNone;
    }

    public static bool IsAura(this BikePartType part)
    {
        return BikePartType.AuraNone <= part;
    }

    public static ItemType ToItemType(BikePartType partType)
    {
        // Uses the definition's value without a null check; GetShortName and GetName instead
        // return empty text when it is null.
        return CustomizeDef.FromBikePartType(partType).value.GetItemType();
    }

    public static string GetShortName(BikePartType partType)
    {
        var def = CustomizeDef.FromBikePartType(partType);
        if (def.value != null)
        {
            return def.value.name;
        }
        else
        {
            return string.Empty;
        }
    }

    public static string GetName(BikePartType partType)
    {
        var def = CustomizeDef.FromBikePartType(partType);
        if (def.value != null)
        {
            return def.value.longName;
        }
        else
        {
            return string.Empty;
        }
    }

    private static char GetLastChar(string s)
    {
        return s[s.Length - 1];
    }

    public static AchievementType PartToAchievement(BikePartType part)
    {
        return CustomizeDef.FromBikePartType(part).value.relatedAchievement;
    }

    public static BikePartType[] AchievementToParts(AchievementType type)
    {
        // Scans every CustomizeDef in GetAll order and returns an empty array when none names this
        // achievement.
        return DefRoot<CustomizeDef>.GetAll().Where(x => x.value.relatedAchievement == type).Select(x => x.value.GetBikePartType()).ToArray();
    }

    public static bool IsSpecialBody(BikePartType partType)
    {
        return CustomizeDef.FromBikePartType(partType).value.IsSpecial();
    }

    public static bool CanPurchase(BikePartType partType)
    {
        return CustomizeDef.FromBikePartType(partType).value.canPurchase;
    }

    public static bool IsFreeOfCharge(BikePartType type)
    {
        return CustomizeDef.FromBikePartType(type).value.isFree;
    }

    public static bool IsNewBikePart(BikePartType type)
    {
        return CustomizeDef.FromBikePartType(type).value.isNew;
    }
}
