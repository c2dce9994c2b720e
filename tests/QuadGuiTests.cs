/*
 * Tests for the quad GUI, each on a fresh engine with the part definitions loaded. They cover
 * touches reaching only enabled, visible buttons; the batch mesh built from visible quads; queued
 * animation steps and a menu button's fades; a gauge's width following its amount; and the info
 * box's title for locked parts. The tests give touches as GUI locations, which At turns into
 * screen points on the 480x320 layout.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class QuadGuiTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset engine with the
    /// definitions loaded again; the info box test reads part info from them.
    /// </summary>
    public QuadGuiTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    /// <summary>
    /// A GUI location's y runs down from the top and a screen point's y runs up. For example, (110,
    /// 55) becomes the screen point (110, 265).
    /// </summary>
    static Touch At(Vector2 guiLocation, TouchPhase phase)
    {
        return new Touch { fingerId = 1, phase = phase, position = new Vector2(guiLocation.x, 320f - guiLocation.y) };
    }

    [Fact]
    public void ATouchOnAnEnabledQuadReachesItsButtonAndADisabledOrHiddenQuadTakesNone()
    {
        GUIQuadMgr gui = Scenes.QuadGui();
        var boost = Scenes.Quad(gui, "BoostOKButton", new Vector2(100f, 50f), 40, 20).gameObject.AddComponent<NewGuiButton>();
        GUIQuadObj pauseQuad = Scenes.Quad(gui, "PauseButton", new Vector2(300f, 200f), 40, 20);
        var pause = pauseQuad.gameObject.AddComponent<NewGuiButton>();
        pauseQuad.Enabled = false;
        var events = new List<string>();
        boost.GuiDown += (s, e) => events.Add("boost down");
        boost.GuiUp += (s, e) => events.Add("boost up");
        pause.GuiDown += (s, e) => events.Add("pause down");
        GUIQuadObj resumeQuad = Scenes.Button(gui, "ResumeButton", new Vector2(200f, 200f));
        resumeQuad.GetComponent<NewGuiButton>().GuiDown += (s, e) => events.Add("resume down");
        resumeQuad.Visible = false;
        Engine.Update();

        // This point lies inside the boost button's 40x20 collider centered at (100, 50), which
        // spans x 80 to 120 and y 40 to 60.
        Input.SetTouches(At(new Vector2(110f, 55f), TouchPhase.Began));
        Engine.Update();
        // The finger ends over the disabled pause quad, yet the test expects the up event to reach
        // boost, the button this finger pressed.
        Input.SetTouches(At(new Vector2(300f, 200f), TouchPhase.Ended));
        Engine.Update();
        // A second finger, given as a raw screen point: 320 - 120 puts it at GUI (300, 200), on
        // the disabled pause quad again.
        Input.SetTouches(new Touch { fingerId = 2, phase = TouchPhase.Began, position = new Vector2(300f, 120f) });
        Engine.Update();
        Input.SetTouches(At(new Vector2(200f, 200f), TouchPhase.Began));
        Engine.Update();

        Assert.Equal(new[] { "boost down", "boost up" }, events);
    }

    [Fact]
    public void TheBatchMeshHoldsEachVisibleQuadsCornersUVsAndTintAndIsRebuiltWhenOneShows()
    {
        GUIQuadMgr gui = Scenes.QuadGui();
        var material = new Material(Shader.Find("GUI")) { mainTexture = new Texture2D(512, 256) };
        gui.gameObject.AddComponent<CrossPlatformGui>().material = material;
        // With scale (2, 1) and a 90 degree turn, the 40x20 quad covers 20 across and 80 down
        // around the world point (100, -50). Depth 1 puts it at z -1.
        GUIQuadObj shown = Scenes.Quad(gui, "Shown", new Vector2(100f, 50f), 40, 20, false);
        shown.mUV = new Vector2(64f, 32f);
        shown.mScale = new Vector2(2f, 1f);
        GUIQuadObj hidden = Scenes.Quad(gui, "Hidden", new Vector2(300f, 200f), 10, 10, false);
        // The raw field hides the quad before the first build, so only the shown quad's four
        // corners go into the mesh.
        hidden.mVisible = false;
        Engine.Update();
        shown.Tint = Color.red;
        shown.Rotation = 90f;
        shown.Depth = 1f;
        Engine.Update();

        Mesh mesh = gui.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(material, gui.GetComponent<MeshRenderer>().material);
        var corners = new[] { new Vector3(110f, -10f, -1f), new Vector3(110f, -90f, -1f), new Vector3(90f, -90f, -1f), new Vector3(90f, -10f, -1f) };
        Assert.Equal(4, mesh.vertices.Length);
        for (int i = 0; i < 4; i++) Assert.True(Vector3.Distance(corners[i], mesh.vertices[i]) < 1e-3f, mesh.vertices[i].ToString());
        // The UVs come from the unscaled size on the 512x256 texture. For u, 64/512 = 0.125 and
        // (64+40)/512 = 0.203125. For v, 1 - 32/256 = 0.875 and 1 - 52/256 = 0.796875.
        Assert.Equal(new[] { new Vector2(0.125f, 0.875f), new Vector2(0.203125f, 0.875f), new Vector2(0.203125f, 0.796875f), new Vector2(0.125f, 0.796875f) }, mesh.uv);
        Assert.Equal(new[] { Color.red, Color.red, Color.red, Color.red }, mesh.colors);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);

        // Showing the quad through the property adds it to the batch. Its 10x10 corner at x 300-5
        // and y -(200-5) becomes vertex 4.
        hidden.Visible = true;
        Engine.Update();
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Equal(new Vector3(295f, -195f, 0f), mesh.vertices[4]);
    }

    [Fact]
    public void QueuedStepsReachTheirEndValuesInOrderAndTheFadeOutHidesTheButton()
    {
        new GameObject("Title") { tag = "TitleSubSceneManager" };
        GUIQuadMgr gui = Scenes.QuadGui();
        GUIQuadObj quad = Scenes.Quad(gui, "Play", new Vector2(240f, 100f), 80, 30);
        var button = quad.gameObject.AddComponent<MenuButton>();
        Engine.Update();
        // After the first frame the button is expected to sit at y 0, its faded-out place.
        Assert.Equal(0f, quad.Location.y);

        quad.Location = new Vector2(240f, 100f);
        // The two 0.5 s steps run one after the other: the tint fades first while the location
        // holds at 100, then the location moves.
        quad.AnimateTo(0.5f, null, null, null, "Tint", new Color(1f, 1f, 1f, 0f));
        quad.AnimateTo(0.5f, null, null, null, "Location", new Vector2(240f, 300f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
        quad.StartAnimation();
        Engine.Run(0.5f);
        Assert.Equal(0f, quad.Tint.a, 3);
        Assert.Equal(100f, quad.Location.y, 3);
        Engine.Run(0.6f);
        Assert.Equal(300f, quad.Location.y, 3);

        quad.Location = new Vector2(240f, 100f);
        // The fade takes about 0.6 s. The quad stays visible partway through and is hidden and
        // disabled once it reaches y 0.
        button.fadeOut();
        Engine.Run(0.3f);
        Assert.True(quad.Visible);
        Engine.Run(0.3f);
        Assert.Equal(0f, quad.Location.y, 3);
        Assert.False(quad.Visible);
        Assert.False(quad.Enabled);

        button.fadeIn();
        Engine.Run(0.6f);
        Assert.Equal(100f, quad.Location.y, 3);
        Assert.True(quad.Enabled);

        // In alpha mode the fade-out clears the tint's alpha rather than moving the quad.
        button.fadeMode = ButtonFadeMode.Alpha;
        button.fadeOut();
        Engine.Run(0.6f);
        Assert.Equal(0f, quad.Tint.a, 3);
        Assert.False(quad.Enabled);
    }

    [Fact]
    public void AGaugesWidthFollowsItsAmountWithItsLeftEdgeFixed()
    {
        GUIQuadMgr gui = Scenes.QuadGui();
        GUIQuadObj quad = Scenes.Quad(gui, "BoostGauge", new Vector2(200f, 100f), 100, 10, false);
        var gauge = quad.gameObject.AddComponent<NewGuiGauge>();
        gauge.direction = GaugeDirection.LeftToRight;
        Engine.Update();
        Assert.Equal(0f, quad.Scale.x);

        // Half of the 100-wide gauge is 50 wide. Keeping its left edge at 200 - 50 = 150 puts its
        // center at 175.
        gauge.amount = 0.5f;
        Engine.Update();
        Assert.Equal(0.5f, quad.Scale.x, 3);
        Assert.Equal(175f, quad.Location.x, 3);

        // With a speed set, the test expects the width to reach full within one second and the
        // center to return to 200.
        gauge.speed = 1f;
        Engine.Run(1f);
        Assert.Equal(1f, quad.Scale.x, 3);
        Assert.Equal(200f, quad.Location.x, 3);
    }

    [Fact]
    public void TheInfoBoxShowsALockedPartsNameWithLocked()
    {
        GUIQuadMgr gui = Scenes.QuadGui();
        // The box stays inactive until its quads and text manager are set, so its own start-up
        // code runs only once they exist.
        var box = Scenes.Inactive("InfoBox").AddComponent<InfoBox>();
        box.transform.parent = gui.transform;
        foreach (string name in new[] { "infoBack", "infoBorder", "mask", "infoLockIcon", "infoReturn", "infoPurchaseOff", "infoPurchaseOn", "notCustomizable" })
            Scenes.Set(box, name, Scenes.Quad(box, name, new Vector2(240f, 160f), 10, 10));
        box.textMgr = new GameObject("GUITextMgr").AddComponent<GUITextMgr>();
        box.gameObject.SetActive(true);
        Engine.Update();

        Assert.True(box.Open(BikePartInfo.GetInfo("BodyD")));

        // The test assumes the box has made exactly one text object and uses it as the title.
        GUITextObj title = Object.FindObjectOfType<GUITextObj>();
        Assert.Equal("body-d (LOCKED)", title.Text);
        Assert.True(title.Enabled);
        Assert.True(box.infoLockIcon.Visible);
        Assert.True(box.infoPurchaseOff.Visible);
        Assert.True(box.Close());
        Assert.False(title.Enabled);

        // Reopening reuses the same title object, whose text loses the locked suffix.
        Assert.True(box.Open(BikePartInfo.GetInfo("BodyA")));
        Assert.Equal("body-a", title.Text);
        Assert.False(box.infoLockIcon.Visible);
    }
}
