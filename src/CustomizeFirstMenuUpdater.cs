/*
 * Dims and disables the tire and wheel menus when the player's configured bike body is a special
 * body, and restores them otherwise.
 */
using System;
using UnityEngine;

public class CustomizeFirstMenuUpdater : MonoBehaviour
{
  public GameObject tireMenu;
  public GameObject wheelMenu;

  public void RefreshTireAndWheelMenuEnablement()
  {
    var bodyPart = BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType);
    // For a special body, every child sprite of both menus is tinted to 0.25 alpha so they read as
    // greyed out.
    if (BikeHelper.IsSpecialBody(bodyPart))
    {
      Array.ForEach(
        tireMenu.GetComponentsInChildren<UISprite>(),
        sprite => sprite.color = new Color(1f, 1f, 1f, 0.25f));
      Array.ForEach(
        wheelMenu.GetComponentsInChildren<UISprite>(),
        sprite => sprite.color = new Color(1f, 1f, 1f, 0.25f));
      // Turning off the colliders stops the dimmed items from taking clicks, not just making them
      // look inactive.
      Array.ForEach(tireMenu.GetComponentsInChildren<Collider>(), c => c.enabled = false);
      Array.ForEach(wheelMenu.GetComponentsInChildren<Collider>(), c => c.enabled = false);
    }
    else
    {
      Array.ForEach(
        tireMenu.GetComponentsInChildren<UISprite>(),
        sprite => sprite.color = new Color(1f, 1f, 1f, 1f));
      Array.ForEach(
        wheelMenu.GetComponentsInChildren<UISprite>(),
        sprite => sprite.color = new Color(1f, 1f, 1f, 1f));

      // Re-enabling the colliders makes the items clickable again.
      Array.ForEach(tireMenu.GetComponentsInChildren<Collider>(), c => c.enabled = true);
      Array.ForEach(wheelMenu.GetComponentsInChildren<Collider>(), c => c.enabled = true);
    }
  }
}
