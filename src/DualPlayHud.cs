/*
 * A two-player HUD holding boost, jump and player gauges plus an ability panel for each side.
 * Awake gathers the six gauges into guis so FirstShow, Show and Reset can pass each call to all of
 * them, and collects the two player gauges into Players. The ability panels and player hexes are
 * handled by explicit calls in each method. Awake also shifts quad positions for the screen type
 * before anything is shown. Hide and PostInitQuadMgr hide the panels and hexes without touching
 * the gauges.
 */
using UnityEngine;

/// <summary>
/// DualPlayHudを処理する
/// </summary>
public class DualPlayHud : MonoBehaviour, IHud
{
    public NewGuiBoost boost1;
    public NewGuiBoost boost2;
    public NewGuiJump jump1;
    public NewGuiJump jump2;
    public NewGuiPlayer player1;
    public NewGuiPlayer player2;
    public NewGuiResult result;
    public AbilityGui AbilityGui1;
    public AbilityGui AbilityGui2;

    /// <summary>
    /// Built in Awake and null until then.
    /// </summary>
    private NewGuiPlayer[] players;
    /// <summary>
    /// Leaves out result and both AbilityGui panels, so the loops below never reach them.
    /// </summary>
    private INewGui[] guis;

    /// <summary>
    /// プロパティ1
    /// </summary>
    public NewGuiBoost Boost1
    {
        get { return this.boost1; }
    }

    /// <summary>
    /// プロパティ2
    /// </summary>
    public NewGuiBoost Boost2
    {
        get { return this.boost2; }
    }

    /// <summary>
    /// プロパティ3
    /// </summary>
    public NewGuiJump Jump1
    {
        get { return this.jump1; }
    }

    /// <summary>
    /// プロパティ4
    /// </summary>
    public NewGuiJump Jump2
    {
        get { return this.jump2; }
    }

    /// <summary>
    /// プロパティ5
    /// </summary>
    public NewGuiPlayer Player1
    {
        get { return this.player1; }
    }

    /// <summary>
    /// プロパティ6
    /// </summary>
    public NewGuiPlayer Player2
    {
        get { return this.player2; }
    }

    /// <summary>
    /// プロパティ7
    /// </summary>
    public NewGuiResult Result
    {
        get { return this.result; }
    }

    /// <summary>
    /// プロパティ8
    /// </summary>
    public NewGuiPlayer[] Players
    {
        get { return this.players; }
    }

    /// <summary>
    /// 初回の表示
    /// </summary>
    public void FirstShow()
    {
        // Awake must have run first, otherwise guis is null and foreach throws.
        foreach (INewGui gui in this.guis)
        {
            gui.FirstShow();
        }

        this.AbilityGui1.ShowAll();
        this.AbilityGui2.ShowAll();
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show()
    {
        foreach (INewGui gui in this.guis)
        {
            gui.Show();
        }

        this.AbilityGui1.ShowAll();
        this.AbilityGui2.ShowAll();
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public void Reset()
    {
        foreach (INewGui gui in this.guis)
        {
            gui.Reset();
        }

        // After the gauges are reset, the panels and hexes are hidden; Show makes the panels
        // visible again.
        this.AbilityGui1.HideAll();
        this.AbilityGui2.HideAll();
        this.player1.HideAllPlayerHexes();
        this.player2.HideAllPlayerHexes();
    }

    /// <summary>
    /// hideする
    /// </summary>
    public void Hide()
    {
        this.AbilityGui1.HideAll();
        this.AbilityGui2.HideAll();
        this.player1.HideAllPlayerHexes();
        this.player2.HideAllPlayerHexes();
    }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Index 0 is player 1 and index 1 is player 2.
        this.players = new[] { this.player1, this.player2 };
        this.guis = new INewGui[] { this.boost1, this.boost2, this.jump1, this.jump2, this.player1, this.player2 };

        // On iPad, boost quads move 50 left and jump quads move 50 right, and both move 15 along
        // y.
        if (GuiHelper.IsIPad)
        {
            foreach (GUIQuadObj quad in this.boost1.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(-50f, 15f);
                NewGuiGauge gauge = quad.GetComponent<NewGuiGauge>();
                if (gauge)
                {
                    // initialLocation gets the same offset, so the gauge's starting point matches
                    // its moved quad.
                    gauge.initialLocation += new Vector2(-50f, 15f);
                }
            }

            foreach (GUIQuadObj quad in this.boost2.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(-50f, 15f);
                NewGuiGauge gauge = quad.GetComponent<NewGuiGauge>();
                if (gauge)
                {
                    gauge.initialLocation += new Vector2(-50f, 15f);
                }
            }
            
            foreach (GUIQuadObj quad in this.jump1.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(50f, 15f);
                NewGuiGauge gauge = quad.GetComponent<NewGuiGauge>();
                if (gauge)
                {
                    gauge.initialLocation += new Vector2(50f, 15f);
                }
            }

            foreach (GUIQuadObj quad in this.jump2.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(50f, 15f);
                NewGuiGauge gauge = quad.GetComponent<NewGuiGauge>();
                if (gauge)
                {
                    gauge.initialLocation += new Vector2(50f, 15f);
                }
            }

            // Player quads on iPad move 45 left and 5 along y; they have no gauge to adjust.
            foreach (GUIQuadObj quad in this.player1.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(-45f, 5);
            }

            foreach (GUIQuadObj quad in this.player2.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(-45f, 5);
            }
        }
        else if (!GuiHelper.IsIPhone4)
        {
            // On screens that are neither iPad nor iPhone 4, only player 2's quads move 1 to the
            // right.
            foreach (GUIQuadObj quad in player2.GetComponentsInChildren(typeof(GUIQuadObj)))
            {
                quad.mLocation += new Vector2(1f, 0f);
                
                // Quads whose names start with Lamp also lose 2 in width.
                if (quad.name.StartsWith("Lamp"))
                {
                    quad.mWidth -= 2;
                }
            }
        }
    }

    /// <summary>
    /// Hides the same panels and hexes as Hide, and leaves the gauges alone.
    /// </summary>
    private void PostInitQuadMgr()
    {
        this.AbilityGui1.HideAll();
        this.AbilityGui2.HideAll();
        this.player1.HideAllPlayerHexes();
        this.player2.HideAllPlayerHexes();
    }
}
