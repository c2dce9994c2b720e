/*
 * On Awake, starts loading definitions and, when loading finishes, asks the object named "Boot" to
 * become ready after its delay. Without that object, IsReady is true at once.
 */
using Telsatix.GameLibrary;
using Telsatix.GameLibrary.Models.Defs;
using UnityEngine;

public class BootChecker : MonoBehaviour 
{
    Boot boot;

    void Awake()
    {
        var goBoot = GameObject.Find("Boot");
        boot = !goBoot ? null : goBoot.GetComponent<Boot>();
        LB2DefManager.sharedInstance.Load(() => { if (boot) boot.ReadyWithDelay(); });
    }

    public bool IsReady()
    {
        return !boot || boot.IsReady();
    }
}
