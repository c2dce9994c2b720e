using UnityEngine;

/// <summary>
/// 持続型アビリティの情報を扱う定義型
/// </summary>
public struct LongAbilityInfo
{
    /// <summary>
    /// Effect and Color are read when the ability is shown and reused; the struct is copied by
    /// value, so edits to a copy do not reach the stored one.
    /// </summary>
    public AbilityType Ability;
    public LongAbilityEffect Effect;
    public Color Color;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ability"> 持続型アビリティの種類 </param>
    /// <param name="effect"> 再使用した時の挙動 </param>
    /// <param name="color"> ロングアビリティ表示用のUI の色 </param>
    public LongAbilityInfo(AbilityType ability, LongAbilityEffect effect, Color color)
    {
        this.Ability = ability;
        this.Effect = effect;
        this.Color = color;
    }
}
