/*
 * Bundles the single-player HUD panels and shows, resets or hides them as a group. Awake builds
 * the list that the group calls loop over, so those calls need Awake to have run first. The result
 * panel is not in that list and is reached only through Result.
 */
using UnityEngine;

public class SinglePlayHud : MonoBehaviour, IHud
{
    public NewGuiBoost boost;
    public NewGuiJump jump;
    public NewGuiPlayer player;
    public NewGuiMain main;
    public NewGuiMap map;
    public NewGuiResult result;
    public AbilityGui abilityGui;

    private NewGuiPlayer[] players;
    private INewGui[] guis;

    public NewGuiBoost Boost
    {
        get { return this.boost; }
    }

    public NewGuiJump Jump
    {
        get { return this.jump; }
    }

    public NewGuiPlayer Player
    {
        get { return this.player; }
    }

    public NewGuiMain Main
    {
        get { return this.main; }
    }

    public NewGuiMap Map
    {
        get { return this.map; }
    }

    public NewGuiResult Result
    {
        get { return this.result; }
    }

    public NewGuiPlayer[] Players { get { return this.players; } }

    public void FirstShow()
    {
        foreach (INewGui gui in this.guis)
        {
            gui.FirstShow();
        }
        // Shows the ability display along with the panels.
        this.abilityGui.ShowAll();
    }

    public void Show()
    {
        foreach (INewGui gui in this.guis)
        {
            gui.Show();
        }
        this.abilityGui.ShowAll();
    }

    public void Reset()
    {
        foreach (INewGui gui in this.guis)
        {
            gui.Reset();
        }
        this.abilityGui.HideAll();
        this.player.HideAllPlayerHexes();
    }

    /// <summary>
    /// Leaves the panels in the list as they are and only hides the ability display and the player
    /// hexes.
    /// </summary>
    public void Hide()
    {
        this.abilityGui.HideAll();
        this.player.HideAllPlayerHexes();
    }

    private void Awake()
    {
        // Players holds just the one player panel.
        this.players = new NewGuiPlayer[] { this.player };
        this.guis = new INewGui[] {
            this.boost,
            this.jump,
            this.player,
            this.main,
            this.map
        };
    }

    private void PostInitQuadMgr()
    {
        this.abilityGui.HideAll();
        this.player.HideAllPlayerHexes();
    }
}
