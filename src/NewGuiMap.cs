/*
 * Drives a four-area minimap overlay in Stage2. PreInitQuadMgr finds the child quads by name and
 * hides them. PostInitQuadMgr records their unadjusted positions and icon UVs, then aligns
 * everything to the right-top corner. Each frame, Update turns a tap inside a square screen region
 * into a move between neighbouring areas. It then places player icons on the island each player
 * stands on, and follows the main player when they change island. When the selected area changes,
 * it activates only that island's map camera, moves the focus frame and fades the tap regions and
 * arrows so only directions that lead somewhere are shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewGuiMap : MonoBehaviour, INewGui
{
    /// <summary>
    /// Duration of the tap-region fade in and fade out, in seconds.
    /// </summary>
    private const float tapAnimationSec = 0.5f;
    private const float tapDefaultAlpha = 0.75f;
    private const float focusOffset = 15f;
    /// <summary>
    /// Tap square in screen pixels: x runs from 372 to 479, and y is measured downward from 314, so
    /// the square covers screen y from 207 up to 314.
    /// </summary>
    private const float tapAreaLeft = 372f;
    private const float tapAreaTop = 314f;
    private const float tapAreaSize = 107f;

    private GUIQuadObj thumbFrameQuad;
    private GUIQuadObj thumbFocusQuad;
    private GUIQuadObj mapBackQuad;
    private GUIQuadObj[] thumbIconQuads;
    private GUIQuadObj[] tapAreaQuads;
    private GUIQuadObj[] arrowQuads;
    private Vector2[] arrowBaseLocs;

    private Vector2 arrowBaseScale = Vector2.zero;
    private Vector2 focusBaseLoc = Vector2.zero;
    private Vector2 focusBaseScale = Vector2.zero;
    private Vector2 iconBaseLoc = Vector2.zero;
    private Vector2 iconBaseScale = Vector2.zero;

    /// <summary>
    /// Per-direction unit vectors for the arrow bob, indexed L, T, R, B like arrowQuads: L moves
    /// +x, T +y, R -x, B -y.
    /// </summary>
    private static readonly float [,] arrowDirections = new float[,] { {1f, 0f}, {0f, 1f}, {-1f, 0f}, {0f, -1f} };

    /// <summary>
    /// Starts true so the first Update applies the camera, focus and tap-region state even before
    /// any tap.
    /// </summary>
    private bool selectedAreaChanged = true;
    private int selectedArea;
    /// <summary>
    /// Island index the main player was last seen on, or -1; compared each frame so the view jumps
    /// only when the player actually changes island.
    /// </summary>
    private int selfArea = -1;
	/// <summary>
	/// Offset of each area's cell in the thumbnail, indexed by area and added both to the focus
	/// frame and to icon positions.
	/// </summary>
	private static readonly Vector2[] focusOffsets = new Vector2[] {
        new Vector2 (focusOffset, focusOffset),
        new Vector2 (0,           focusOffset),
        new Vector2 (0,           0),
        new Vector2 (focusOffset, 0)
    };

	/// <summary>
	/// Rows are areas and columns are directions L, T, R, B; true marks a direction whose tap moves
	/// to another area, matching the transitions in Update.
	/// </summary>
	private static readonly bool[,] areaFlags = new bool[,] {
        { true,  true,  false, false },
        { false, true,  true,  false },
        { false, false, true,  true  },
        { true,  false, false, true  }
    };

	/// <summary>
	/// Per-island count of icons already placed this frame, used to pick the next iconOffsets slot.
	/// </summary>
	private int[] iconIndices = new int[4];

	/// <summary>
	/// Icons sharing an island fan out: the first sits at (0,0), the second at (5,0), the third at
	/// (0,5) and the fourth at (5,5).
	/// </summary>
	private static readonly Vector2[] iconOffsets = new Vector2[] {
        new Vector2 (0, 0),
        new Vector2 (5, 0),
        new Vector2 (0, 5),
        new Vector2 (5, 5)
    };

    private Vector2[] thumbIconUVs;

	private void PreInitQuadMgr ()
    {
	    // Dictionary.Add throws if two children share a name, and each indexer below throws if a
	    // named child is absent.
	    var quads = new Dictionary<string, Transform> ();
	    foreach (Transform child in transform) {
		    quads.Add (child.name, child);
	    }
	    thumbIconQuads = new GUIQuadObj [] {
		    quads ["MapThumbIcon1"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapThumbIcon2"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapThumbIcon3"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapThumbIcon4"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj
	    };
	    // Order L, T, R, B must match arrowQuads, arrowDirections and the columns of areaFlags.
	    tapAreaQuads = new GUIQuadObj [] {
		    quads ["MapTapAreaL"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapTapAreaT"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapTapAreaR"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapTapAreaB"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj
	    };
	    arrowQuads = new GUIQuadObj [] {
		    quads ["MapArrowL"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapArrowT"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapArrowR"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj,
		    quads ["MapArrowB"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj
	    };
	    mapBackQuad = quads ["MapBack"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj;
	    thumbFocusQuad = quads ["MapThumbFocus"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj;
	    thumbFrameQuad = quads ["MapThumbFrame"].GetComponent (typeof(GUIQuadObj)) as GUIQuadObj;

        // ボタンのイベント登録
        mapBackQuad.GetComponent<NewGuiButton>().GuiDown += MapBackDown;

	    // 表示オフにでき、リサイズ対象面対象の矩形を全てOFFにする。
	    foreach (GUIQuadObj quad in GetComponentsInChildren (typeof(GUIQuadObj))) {
		    quad.mVisible = false;
	    }
    }

    private void PostInitQuadMgr ()
    {
        // 調整前のQuadの元の座標とサイズを保存
        arrowBaseLocs = new Vector2[arrowQuads.Length];
        for (int i = 0; i < arrowQuads.Length; i++) {
            arrowBaseLocs[i] = arrowQuads[i].Location;
        }
        arrowBaseScale = arrowQuads[0].Scale;
        focusBaseLoc = thumbFocusQuad.Location;
        focusBaseScale = thumbFocusQuad.Scale;
        iconBaseLoc = thumbIconQuads[0].Location;
        iconBaseScale = thumbIconQuads[0].Scale;

	    // アイコンの各UVを保存
	    thumbIconUVs = new Vector2 [thumbIconQuads.Length];
	    for (int i=0; i<thumbIconUVs.Length; i++) {
		    thumbIconUVs[i] = thumbIconQuads[i].UV;
	    }

        foreach (GUIQuadObj quad in gameObject.GetComponentsInChildren(typeof(GUIQuadObj))) {
            GuiHelper.AdjustQuad(quad, GUIAlignment.RightTop, GUIOrientation.Landscape, 1f);
        }
    }

    public void FirstShow ()
    {
	    // Tap regions are made fully transparent so they only appear when Update fades the
	    // available directions in.
	    mapBackQuad.Visible = true;

        if (Game.SharedInstance.Stage == GameStage.Stage2) {
            thumbFrameQuad.Visible = true;
            foreach (GUIQuadObj quad in tapAreaQuads) {
                quad.Tint = new Color (1, 1, 1, 0);
                quad.Visible = true;
            }
            foreach (GUIQuadObj quad in arrowQuads) {
                quad.Visible = true;
            }
        }
    }

    public void Show ()
    {
        if (Game.SharedInstance == null) {
            return;
        }

        if (Game.SharedInstance.Stage != GameStage.Stage2) {
            return;
        }

        // Assumes PostInitQuadMgr has filled thumbIconUVs; each player's icon takes the UV saved
        // for its colour index.
        for (int i=0; i<Game.SharedInstance.Players.Length; i++) {
		    PlayerConfig pc = Game.SharedInstance.Players[i].PlayerConfig;
		    thumbIconQuads[i].UV = thumbIconUVs[(int)pc.PlayerColorIndex]; 
        }

        foreach (GUIQuadObj quad in tapAreaQuads) {
            quad.Visible = true;
        }
    }

    public void Reset ()
    {
        // With selectedAreaChanged set, the next Update reapplies camera and focus. A selfArea of
        // -1 makes the main player's island be re-adopted as soon as it is found.
        selectedArea = 0;
	    selectedAreaChanged = true;

        selfArea = -1;
    }

    private void Update ()
    {
        if (Game.SharedInstance == null || Game.SharedInstance.MainPlayer == null) {
            return;
        }
        if (Game.SharedInstance.Stage != GameStage.Stage2) {
            return;
        }

        // タップ情報の取得
        bool tapped = false;
        Vector2 tapPos = Vector2.zero;
        // Only the first touch that began this frame counts; the mouse button is a fallback when
        // no touch began.
        if (0 < Input.touchCount) {
            for (int i = 0; i < Input.touchCount; ++i) {
                Touch touch = Input.GetTouch (i);
                if (touch.phase == TouchPhase.Began) {
                    tapped = true;
                    tapPos = touch.position;
                    break;
                }
            }
        }
        if (!tapped && Input.GetMouseButtonDown(0)) {
            tapPos = (Vector2)(Input.mousePosition);
            tapped = true;
        }

   	    if (Game.SharedInstance.MainPlayer.IsRunning) {
		    if (tapped) {
			    // Shifts the tap into square-local coordinates with y flipped downward. For
			    // example, a tap at (400, 300) gives tapX 28 and tapY 14.
			    float tapX = tapPos.x - tapAreaLeft;
			    float tapY = tapAreaTop - tapPos.y;
                // タップ領域内
			    if (0 <= tapX && tapX < tapAreaSize && 0 <= tapY && tapY < tapAreaSize) {
				    // L
				    if (tapX <= tapAreaSize / 2f) {
					    // Lのクロス判定
					    if (tapX <= tapY && tapY < tapAreaSize - tapX) {
						    if (selectedArea == 0) {
							    selectedArea = 1;
							    selectedAreaChanged = true;
						    } else if (selectedArea == 3) {
							    selectedArea = 2;
							    selectedAreaChanged = true;
						    }
					    }
				    } else {
					    // Rのクロス判定
					    if (tapAreaSize - tapX <= tapY && tapY < tapX) {
						    if (selectedArea == 1) {
							    selectedArea = 0;
							    selectedAreaChanged = true;
						    } else if (selectedArea == 2) {
							    selectedArea = 3;
							    selectedAreaChanged = true;
						    }
					    }
				    }
				    // T
				    if (tapY <= tapAreaSize / 2f) {
					    // Tのクロス判定: the diagonal tapX == tapY belongs to L alone.
					    if (tapY < tapX && tapX < tapAreaSize - tapY) {
						    if (selectedArea == 0) {
							    selectedArea = 3;
							    selectedAreaChanged = true;
						    } else if (selectedArea == 1) {
							    selectedArea = 2;
							    selectedAreaChanged = true;
						    }
					    }
				    } else {
					    // Bのクロス判定
					    if (tapAreaSize - tapY <= tapX && tapX < tapY) {
						    if (selectedArea == 2) {
							    selectedArea = 1;
							    selectedAreaChanged = true;
						    } else if (selectedArea == 3) {
							    selectedArea = 0;
							    selectedAreaChanged = true;
						    }
					    }
				    }
			    }
		    }
	    }

        // インデックス初期化
        iconIndices [0] = 0;
        iconIndices [1] = 0;
        iconIndices [2] = 0;
        iconIndices [3] = 0;
        // 各プレイヤーの位置を識別
        for (int i = 0; i < Game.SharedInstance.Players.Length; i++) {
            Player player = Game.SharedInstance.Players [i];
            // Outside RoundStart, only running players keep an icon.
            if (Game.SharedInstance.CurrentState != GameState.RoundStart && player.CurrentState != PlayerState.Running) {
                thumbIconQuads[i].Visible = false;
                continue;
            }
            bool isFound = false;
            for (int j = 0; j < Game.SharedInstance.Islands.Length; j++) {
                if (player.CurrentTerrain == Game.SharedInstance.Islands[j].Aabb.gameObject) {
                    // Moving the main player to another island overrides any tapped selection and
                    // shows that island.
                    if (player == Game.SharedInstance.MainPlayer && selfArea != j) {
                        selectedArea = j;
                        selectedAreaChanged = true;
                        selfArea = j;
                    }
                    thumbIconQuads[i].Visible = true;
                    // Rebuilt from the saved bases each frame so AdjustQuad never stacks on a
                    // previous adjustment.
                    thumbIconQuads[i].Location = iconBaseLoc + focusOffsets [j] + iconOffsets [iconIndices [j]];
                    thumbIconQuads[i].Scale = iconBaseScale;
                    GuiHelper.AdjustQuad(thumbIconQuads[i], GUIAlignment.RightTop, GUIOrientation.Landscape, 1f);
                    iconIndices [j]++;
                    isFound = true;
                    break;
                }
            }
            if (!isFound) {
                // When the main player is on no island, selection becomes -1. The changed flag
                // stays set until an island is selected again, and the previous camera and focus
                // remain as they were.
                if (player == Game.SharedInstance.MainPlayer && selfArea != -1) {
                    selectedArea = -1;
                    selectedAreaChanged = true;
                    selfArea = -1;
                }
                thumbIconQuads [i].Visible = false;
            }
        }

        if (selectedAreaChanged && selectedArea != -1) {
            // メインカメラと各小窓カメラを切り替える
            for (int i = 0; i < Game.SharedInstance.Islands.Length; i++) {
                // Exactly one island's map camera stays active, the one for the selected area.
                Game.SharedInstance.Islands [i].MapCamera.gameObject.SetActive (selectedArea == i);
            }
            // 小窓部分のフォーカス位置の調整
            thumbFocusQuad.Visible = true;
            thumbFocusQuad.Location = focusBaseLoc + focusOffsets [selectedArea];
            thumbFocusQuad.Scale = focusBaseScale;
            GuiHelper.AdjustQuad(thumbFocusQuad, GUIAlignment.RightTop, GUIOrientation.Landscape, 1f);
            // タップ領域の切り替え
            for (int i = 0; i < 4; i++) {
                // Available directions restart from alpha 0 and fade to 0.75. Unavailable ones
                // fade from their current tint to 0, and their arrows hide at once.
                if (areaFlags [selectedArea, i]) {
                    tapAreaQuads[i].Tint = new Color(1f, 1f, 1f, 0f);
                    tapAreaQuads[i].AnimateTo(
                        tapAnimationSec,
                        null,
                        null,
                        null,
                        "Tint", new Color(1f, 1f, 1f, tapDefaultAlpha),
                        "easing", Ani.AnimationEasingType.LinearEasing
                    );
                    tapAreaQuads[i].StartAnimation(Ani.Animate.OneShot, null, null, null);
                    arrowQuads[i].Visible = true;
                } else {
                    tapAreaQuads[i].AnimateTo(
                        tapAnimationSec,
                        null,
                        null,
                        null,
                        "Tint", new Color(1f, 1f, 1f, 0f),
                        "easing", Ani.AnimationEasingType.LinearEasing
                    );
                    tapAreaQuads[i].StartAnimation(Ani.Animate.OneShot, null, null, null);
                    arrowQuads[i].Visible = false;
                }
            }
            selectedAreaChanged = false;
        }

        // 矢印のアニメーション
        float offsetPx = Mathf.Abs(Mathf.Sin(2f * Mathf.PI * Time.time)) * (GuiHelper.IsIPad ? 3f : 2f);
        for (int i = 0; i < 4; i++) {
            if (arrowQuads [i].Visible) {
                arrowQuads[i].Location = arrowBaseLocs[i] + new Vector2(
                    offsetPx * arrowDirections[i, 0],
                    offsetPx * arrowDirections[i, 1]
                );
                arrowQuads[i].Scale = arrowBaseScale;
                GuiHelper.AdjustQuad(arrowQuads[i], GUIAlignment.RightTop, GUIOrientation.Landscape, 1f);
            }
        }
    }

    // ボタン操作
    void MapBackDown(object sender, System.EventArgs e)
    {
        // Pressing the map background makes the game use the player's item with the SinglePlay GUI
        // type.
        Game.SharedInstance.PlayerUseItem(PlayerGuiType.SinglePlay);
    }

}
