/*
 * Sets up one customize-list button as either a bike part or a player color, filling in its label,
 * icon sprite and object name. Each frame it also shows a sale badge on bodies listed as
 * discounted.
 */
using System.Linq;
using Models.Defs;
using UnityEngine;

public class CustomizeItemButton : MonoBehaviour
{
  /// <summary>
  /// Indexed by the PlayerColorIndex value, so the order here must match that enum.
  /// </summary>
  static string[] colorNames = {"Red", "Yellow", "Green", "Blue"};

  public BikePartType bikePartType;
  public PlayerColorIndex playerColorIndex;
  public UISprite icon;
  public UILabel label;
  public UICheckbox unlockCheckbox;
  public UICheckbox selectCheckbox;
  public UISprite allIcon;
  public UISprite saleLabel;

  public static string GetPlayerColorName(PlayerColorIndex playerColorIndex)
  {
    return colorNames[(int)playerColorIndex];
  }

  public static string GetGameObjectName(BikePartType bikePartType)
  {
    // The number is zero-padded to four digits, so a part with value 7 gives "0007-" followed by
    // its short name.
    return ((int)bikePartType).ToString("D4") + "-" +
           BikeHelper.GetShortName(bikePartType);
  }

  public void ApplyBikePartType(BikePartType bikePartType)
{
    this.bikePartType = bikePartType;
    label.text = BikeHelper.GetName(bikePartType);
    icon.spriteName = CustomizeDef.FromBikePartType(bikePartType).value.icon;
    name = GetGameObjectName(bikePartType);
    if (BikeHelper.IsSpecialBody(bikePartType))
    {
      allIcon.color = Color.white;
    } 
    else
    {
      // A clear color hides the icon without disabling it.
      allIcon.color = Color.clear;
    }
  }

  public void ApplyPlayerColorIndex(PlayerColorIndex playerColorIndex)
  {
    this.playerColorIndex = playerColorIndex;
    var colorName = colorNames[(int) playerColorIndex];
    label.text = colorName;
    icon.spriteName = "color_" + colorName.ToLower();
    name = ((int) playerColorIndex) + "-" + colorName;
  }

  private void Update()
  {
    if (!BikeHelper.IsBody(bikePartType))
      return;

    // The discount data may not be fetched yet, and until it is the badge keeps its current state.
    if (FetchJSON.Current.DiscountedBodies == null)
      return;

    if (FetchJSON.Current.DiscountedBodies.Contains(bikePartType.ToString()))
    {
      saleLabel.enabled = true;
    }
    else
    {
      saleLabel.enabled = false;
    }
  }


}
