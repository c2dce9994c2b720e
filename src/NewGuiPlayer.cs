/*
 * Drives the in-game player status panel: one row per player with a colour icon, three lamps, a
 * name label, a strip of ability hexes and a selection arrow, plus a back button. Awake scales the
 * lamp UVs and loads the ability-name widths. PreInitQuadMgr and PostInitQuadMgr find the child
 * quads and capture their base UVs, and FirstShow lays the panel out for the play type. Reset then
 * orders the players with the priority player first and paints each row, and Show reveals the
 * rows. After that, Update fades rows as players die or revive and releases the missile-view
 * selection, while ShowAbility, ShowPlayer and the hex and lamp methods animate single rows,
 * mapping caller player indexes to rows through the sorted players array.
 */
using UnityEngine;
using System.Collections.Generic;
using Ani;

public class NewGuiPlayer : MonoBehaviour, INewGui {
	private bool _initialized = false;
	
	/// <summary>
	/// Also serves as the DeathMatch life count: Reset lights 3 minus DefeatCount lamps, matching
	/// the literal 3 that Update compares DefeatCount with.
	/// </summary>
	private const int lampCountPerPlayer = 3;						// 星の数
	/// <summary>
	/// Indexed by PlayerConfig.PlayerColorIndex, so the four entries must line up with the player
	/// colours; they hold texture pixels until Awake multiplies them by GuiHelper.GetUVScale().
	/// </summary>
	private Vector2[] turnedOnLampUVs = {							// 点灯時のUV値
		new Vector2(453f, 111f),
		new Vector2(432f, 121f),
		new Vector2(453f, 121f),
		new Vector2(474f, 121f),
	};
	/// <summary>
	/// Shared by every colour and scaled in Awake like the lit values.
	/// </summary>
	private Vector2 turnedOffLampUV = new Vector2(432f, 111f);		// 消灯時のUV値
	/// <summary>
	/// GetDisplayName truncates names longer than this.
	/// </summary>
	private const int maxPlayerNameLength	= 12;					// プレイヤ名の長さ
	/// <summary>
	/// Tint alpha that a dead player's icon and lamps fade to in Update; a revived row fades back
	/// to 1.
	/// </summary>
	private const float deadPlayerAlpha		= 0.25f;				// 死亡したユーザのスプライトのAlpha値
	private const float deadAnimationSec	= 0.5f;					// 死亡したユーザのスプライトのAnimation時間  
	
	/// <summary>
	/// Selects the layout branch in FirstShow and the sign of LampOffset.
	/// </summary>
	public	PlayerGuiType		GUIType;
	/// <summary>
	/// PlayerConfig.PlayerIndex of the player that Reset moves to row 0; if no player has it, the
	/// order is left unchanged.
	/// </summary>
	public	int					PriorityPlayerIndex;
	/// <summary>
	/// Hex strips are looked up by player index, not by row, through GetHexes; AddHex claims from
	/// them in array order.
	/// </summary>
	public	GUIQuadObj[]		Player1Hexes;
	public	GUIQuadObj[]		Player2Hexes;
	public	GUIQuadObj[]		Player3Hexes;
	public	GUIQuadObj[]		Player4Hexes;
	/// <summary>
	/// Indexed by player index, unlike the row-indexed quads below; ShowAbility animates one entry
	/// per call.
	/// </summary>
	public	AbilityIcon[]		abilityIcons;
	public	AbilityName[]		abilityNames;
	/// <summary>
	/// iconQuads, selectQuads and lampQuads are indexed by display row, the position of a player in
	/// the sorted players array.
	/// </summary>
	private GUIQuadObj[]		iconQuads;
	private GUIQuadObj[]		selectQuads;
	private GUIQuadObj[,]		lampQuads;
	private GUIQuadObj			backQuad;
	/// <summary>
	/// One flag per display row; Update uses it so the fade animations start only when a player's
	/// state changes, not on every frame.
	/// </summary>
	private bool[]				playerDeathFlags;
	/// <summary>
	/// Base UVs captured from slots 0–3 in PostInitQuadMgr, then reused as a table keyed by colour
	/// index.
	/// </summary>
	private Vector2[]			iconTexCoords;
	private Vector2[]			selectTexCoords;
	/// <summary>
	/// Copy of Game.SharedInstance.Players in display order, built by Reset; Show, Update and the
	/// index lookups need it to be set first.
	/// </summary>
	private Player[]			players;
	/// <summary>
	/// Created in FirstShow; Show and ShowAbility assume it exists, and only HidePlayerNames checks
	/// it for null.
	/// </summary>
	private GUITextObj[]		names;
	private int					heldPlayerIndex			= -1;	// アイコンでユーザ切り替えを選択したユーザのインデックス。どのユーザも切り替えを選択していない場合は-1
	
	// AbilityNameの描画サイズを取得するDictionary
	private Dictionary<AbilityType, int> abilityNameWidths		= new Dictionary<AbilityType, int>();
	
	// 表示中のヘックスを表すList
	private List<GUIQuadObj> p1_activeHexes						= new List<GUIQuadObj>();
	private List<GUIQuadObj> p2_activeHexes						= new List<GUIQuadObj>();
	private List<GUIQuadObj> p3_activeHexes						= new List<GUIQuadObj>();
	private List<GUIQuadObj> p4_activeHexes						= new List<GUIQuadObj>();
	
	// ワールドマップでの表示時に星余白を調整する値。
	private int LampOffset {
		get { 
			// When NoPlayerName is set, lamps and hexes shift by 8 units: -8, or +8 for
			// DualPlayUpsideDown, whose quads FirstShow rotates by 180 degrees. Otherwise there is
			// no shift.
			if (Game.SharedInstance.NoPlayerName) {
				return -8 * (GUIType != PlayerGuiType.DualPlayUpsideDown ? 1 : -1);
			}
			return 0;
		}	
	}
	
	private void Awake () {
		// The multiplication is done in place, so from here on these fields hold scaled UVs rather
		// than pixels.
		float invUVScale = GuiHelper.GetUVScale();
		for (int i = 0; i < turnedOnLampUVs.Length; i++) {
			turnedOnLampUVs[i] = turnedOnLampUVs[i] * invUVScale;
		}
		turnedOffLampUV = turnedOffLampUV * invUVScale;
		
		// 各AbilityNameの幅を保持する
		// ★数値が変更になった場合は修正する必要がある★
		this.abilityNameWidths.Add(AbilityType.TurboBoost,	77);
		this.abilityNameWidths.Add(AbilityType.RocketJump,	79);
		this.abilityNameWidths.Add(AbilityType.AllBoost,	61);
		this.abilityNameWidths.Add(AbilityType.AllJump,		57);
		this.abilityNameWidths.Add(AbilityType.Protector,	65);
		this.abilityNameWidths.Add(AbilityType.SlowDown,	69);
		this.abilityNameWidths.Add(AbilityType.Stealth,		52);
		this.abilityNameWidths.Add(AbilityType.DoubleJump,	80);
		this.abilityNameWidths.Add(AbilityType.AirTurn,		50);
		this.abilityNameWidths.Add(AbilityType.FastCharge,	76);
	}
	
	// プレイヤ表示非表示切り替え
	public void HidePlayerNames() {
		// names is only created in FirstShow, so before that this call does nothing.
		if( names == null ) {
			return;
		}
		foreach (GUITextObj name in names) {
			name.Enabled = false;			
		}
	}
	
	// QuadManagerから情報を取得する
	private void PreInitQuadMgr()
	{
		// Children are indexed by name, so child names must be unique (Dictionary.Add throws on a
		// duplicate), and every name looked up below must exist or the indexer throws
		// KeyNotFoundException. Only direct children of this transform are searched.
		Dictionary<string, Transform> dict = new Dictionary<string,Transform>();
		foreach (Transform child in this.transform) {
			dict.Add(child.name, child);	
		}
		
		// Sized by Game.MaxPlayerCount but filled for exactly four rows.
		this.iconQuads = new GUIQuadObj[Game.MaxPlayerCount];
		this.iconQuads[0] = (GUIQuadObj)dict["Player1Icon"].GetComponent(typeof(GUIQuadObj));
		this.iconQuads[1] = (GUIQuadObj)dict["Player2Icon"].GetComponent(typeof(GUIQuadObj));
		this.iconQuads[2] = (GUIQuadObj)dict["Player3Icon"].GetComponent(typeof(GUIQuadObj));
		this.iconQuads[3] = (GUIQuadObj)dict["Player4Icon"].GetComponent(typeof(GUIQuadObj));
		
		this.selectQuads = new GUIQuadObj[Game.MaxPlayerCount];
		this.selectQuads[0] = (GUIQuadObj)dict["Player1Select"].GetComponent(typeof(GUIQuadObj));
		this.selectQuads[1] = (GUIQuadObj)dict["Player2Select"].GetComponent(typeof(GUIQuadObj));
		this.selectQuads[2] = (GUIQuadObj)dict["Player3Select"].GetComponent(typeof(GUIQuadObj));
		this.selectQuads[3] = (GUIQuadObj)dict["Player4Select"].GetComponent(typeof(GUIQuadObj));
		
		this.lampQuads = new GUIQuadObj[Game.MaxPlayerCount, lampCountPerPlayer];
		this.lampQuads[0,0] = (GUIQuadObj)dict["Lamp1_1"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[0,1] = (GUIQuadObj)dict["Lamp1_2"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[0,2] = (GUIQuadObj)dict["Lamp1_3"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[1,0] = (GUIQuadObj)dict["Lamp2_1"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[1,1] = (GUIQuadObj)dict["Lamp2_2"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[1,2] = (GUIQuadObj)dict["Lamp2_3"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[2,0] = (GUIQuadObj)dict["Lamp3_1"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[2,1] = (GUIQuadObj)dict["Lamp3_2"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[2,2] = (GUIQuadObj)dict["Lamp3_3"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[3,0] = (GUIQuadObj)dict["Lamp4_1"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[3,1] = (GUIQuadObj)dict["Lamp4_2"].GetComponent(typeof(GUIQuadObj));
		this.lampQuads[3,2] = (GUIQuadObj)dict["Lamp4_3"].GetComponent(typeof(GUIQuadObj));
		this.backQuad = (GUIQuadObj)dict["PlayerBack"].GetComponent(typeof(GUIQuadObj));
		
		this.playerDeathFlags = new bool[Game.MaxPlayerCount];
		
		// すべてのヘックスを非表示にする。（途中でHideAllComponentsはよびだされない）
		foreach(GUIQuadObj quad in this.GetComponentsInChildren(typeof(GUIQuadObj)))
		{
			// Every GUIQuadObj under this object starts hidden, including hexes, lamps and the
			// back button; FirstShow and Show turn the needed ones back on.
			quad.mVisible = false;
		}
		
		// イベントハンドラ登録
		foreach(GUIQuadObj quad in this.iconQuads)
		{
			// Icon and arrow presses share one handler, which finds the row by comparing the
			// sender's game object.
			quad.GetComponent<NewGuiButton>().GuiDown +=  this.PlayerIconOrPlayerSelectDown;
		}
		foreach(GUIQuadObj quad in this.selectQuads) {
			quad.GetComponent<NewGuiButton>().GuiDown +=  this.PlayerIconOrPlayerSelectDown;
		}
		this.backQuad.GetComponent<NewGuiButton>().GuiDown +=  this.PlayerBackDown;
	}
	
	// テクスチャ情報を取得する
	private void PostInitQuadMgr (){
		// Must run after PreInitQuadMgr and before Reset. Reset overwrites each quad's UV with the
		// entry for the player's colour, so capturing later would read remapped values. The order
		// of the authored quads becomes the colour-index order.
		this.iconTexCoords = new Vector2[4];
		this.selectTexCoords = new Vector2[4];
		for (int i = 0; i < 4; i++) {
			this.iconTexCoords[i] = this.iconQuads[i].UV;
			this.selectTexCoords[i] = this.selectQuads[i].UV;
		}
	}
	
	// ゲーム開始時にパネル位置を調整する。ResetCompleteで呼び出される。
	public void FirstShow() {
		
		// These defaults (centre alignment, scale 0) remain only for a GUIType that matches none
		// of the three branches.
		GUIAlignment align = GUIAlignment.Center;
		GUIOrientation orientation = GUIOrientation.Landscape;
		float scale = 0f;
		float x_offset = 0f;
		float y_offset = 0f;
		float rotation = 0f;
		
		if (GUIType == PlayerGuiType.SinglePlay) {
			// シングルプレイであれば位置はそのまま
			align = GUIAlignment.LeftTop;
			orientation = GUIOrientation.Landscape;
			scale = 1f;
			y_offset = 0f;
			rotation = 0f;
		} else if (GUIType == PlayerGuiType.DualPlayUpright) {
			// 対戦時の位置調整
			align = GUIAlignment.LeftTop;
			orientation = GUIOrientation.Portrait;
			scale = 1f;
			if (GuiHelper.IsIPhone5)
			{
				// Extra horizontal shift on iPhone 5; the upside-down layout uses the same amount
				// with the opposite sign.
				x_offset = 24.507042f;
			}
			y_offset = 240f;
			rotation = 0f;
		} else if (GUIType == PlayerGuiType.DualPlayUpsideDown) {
			// 対戦時の位置調整
			align = GUIAlignment.RightBottom;
			orientation = GUIOrientation.Portrait;
			scale = 1f;
			if (GuiHelper.IsIPhone5)
			{
				x_offset = -24.507042f;
			}
			y_offset = -240f;
			rotation = 180f; 
		}
		
		// ヘックス配置
		foreach (GUIQuadObj quad in this.gameObject.GetComponentsInChildren (typeof(GUIQuadObj))) {
			// Rotation about the portrait centre comes before alignment and offset, so the
			// upside-down panel is turned 180 degrees and then moved by -240 in y.
			GuiHelper.RotateQuad(quad, rotation, GuiHelper.IPhonePortraitCenter);
			GuiHelper.AdjustQuad(quad, align, orientation, scale);
			// y_offset is truncated to int, which leaves the ±240 used here unchanged.
			quad.Location = new Vector2(quad.Location.x + x_offset, quad.Location.y + (int)y_offset);
		}
		
		// MultiPlay2P（とレガシー）のときは星の表示位置をすこし調整する。
		if (Game.SharedInstance.IsDualPlay || App.IsLegacy) {
			foreach (GUIQuadObj lampQuad in this.lampQuads) {
				// LampOffset is nonzero only when NoPlayerName is set, so this loop moves the
				// lamps only in that case.
				lampQuad.Location = new Vector2(lampQuad.Location.x, lampQuad.Location.y + this.LampOffset);
			}
		}
		
		// MultiPlayの時はBackButtonを非表示
		if (!Game.SharedInstance.IsDualPlay) {
			// The back button is shown only outside dual play; it starts hidden from
			// PreInitQuadMgr.
			this.backQuad.Visible = true;
		}
		
		// プレイヤ名をセットアップ
		this.names = new GUITextObj[Game.MaxPlayerCount];
		Font font = LB2Resources.PlayerNameFont;
		for (int i = 0; i < this.names.Length; i++) {
			// One label per possible row, even when fewer players join, because Show and
			// ShowPlayer index the labels by row.
			this.names[i] = Game.SharedInstance.TextMgr.GetGUIText (GUITextGroups.LvCardRight);
			this.names [i].SetFormat (font, TextAlignment.Left, TextAnchor.UpperLeft, 1.34f, 4f);
			this.names[i].TextMaterial = null;
		}
	}
	
	// プレイヤアイコンなどを表示します。（UIをリセットしたり前起動時点では表示しない）。
	public void Show() {
		for (int i = 0; i < Game.MaxPlayerCount; i++) {
			// Rows past the joined player count get hidden icons and lamps, so a two-player game
			// uses only rows 0 and 1.
			if( i < Game.SharedInstance.Players.Length ) {
				this.iconQuads[i].Visible = true;
				for (int j = 0; j < lampCountPerPlayer; j++) {
					this.lampQuads[i,j].Visible = true;
				}
			}
			else {
				this.iconQuads[i].Visible = false;
				for ( int j = 0; j < lampCountPerPlayer; j++ ) {
					this.lampQuads[i,j].Visible = false;
				}
			}
		}
		for (int i = 0; i < this.names.Length; i++) {
			// Names appear only in single play on non-legacy builds, and this.players must already
			// be set by Reset.
			if (i < this.players.Length && !Game.SharedInstance.IsDualPlay && !App.IsLegacy) {
				string name = this.players[i].PlayerConfig.PlayerName;
				if (name != null && name != string.Empty) {
					this.names [i].Text = GetDisplayName ( name );
				} else {
					this.names[i].Text = "???";
				}
				// Positions scale from a 320-unit-high layout, and x_adjust centres a 3:2 area
				// horizontally. Example: on a 1136×640 screen, screenScale is 2 and x_adjust is
				// (1136−960)/2 = 88, so row 1 lands at x = 154 and y = 10 − 320 + 56 = −254.
				float screenScale = Screen.height / 320f;
				float x_adjust = (Screen.width - Screen.height * 1.5f) / 2f;
				this.names[i].Location = new Vector2 (33f * screenScale + x_adjust, (5f * screenScale - (Screen.height - 320f) + 28f * screenScale * i));
				this.names [i].Enabled = true;
			} else {
				this.names[i].Enabled = false;
			}
		}
	}
	
	// UI状態のリセット、character_selectやresult画面からゲームにもどったときに呼び出されます。	
	public void Reset() {
		// アイコンを消す
		foreach (GUIQuadObj quad in this.iconQuads) {
			// Only visible quads have their animation stopped and their tint restored to opaque
			// white; hidden ones keep whatever tint they had.
			if (quad.Visible) {
				quad.StopAnimation();
				quad.Tint = Color.white;
			}
		}
		
		// 選択状態の矢印をけす
		foreach (GUIQuadObj quad in this.selectQuads) {
			quad.Visible = false;
		}
		// ランプを消す
		foreach (GUIQuadObj quad in this.lampQuads) {
			if (quad.Visible) {
				quad.StopAnimation();
				quad.Tint = Color.white;
			}
		}
		
		// Clears exactly four slots, so MaxPlayerCount must be at least four.
		this.playerDeathFlags[0] = false;
		this.playerDeathFlags[1] = false;
		this.playerDeathFlags[2] = false;
		this.playerDeathFlags[3] = false;
		
		// インデックス順にPlayerがならんだ配列
		int count = Game.SharedInstance.Players.Length;
		// Example with four players where PriorityPlayerIndex matches the player at position 2:
		// the keys become [0,1,-1,3], and Array.Sort orders players by those keys into
		// [p2,p0,p1,p3]. The priority player takes row 0 and the rest keep their order. When no
		// player matches, FindPlayer returns -1 and nothing moves.
		this.players = new Player[count];
		int[] indexArray = new int[count];
		
		for (int i = 0; i < count; i++) {
			this.players[i] = Game.SharedInstance.Players[i];
			indexArray[i] = i;
		}
		// 優先インデクスを先頭にする
		int selectedIndex = 0;
		this.FindPlayer(this.PriorityPlayerIndex, out selectedIndex);
		if (selectedIndex < indexArray.Length && selectedIndex != -1) {
			indexArray[selectedIndex] = -1;
		}
		System.Array.Sort(indexArray, players);
		
		// アイコンから色を見つけてそれに対するデータを格納しなおす。
		for (int i = 0; i < Game.SharedInstance.Players.Length; i++) {
			PlayerConfig playerInfo = this.players[i].PlayerConfig;
			// Icon and arrow UVs come from the base tables by colour index, so a row's look
			// follows the player's colour rather than the row position.
			this.iconQuads[i].UV = iconTexCoords[((int)(playerInfo.PlayerColorIndex))];
			this.selectQuads[i].UV = this.selectTexCoords[((int)(playerInfo.PlayerColorIndex))];
			
			for (int j = 0; j < lampCountPerPlayer; j++) {
				// レース時のみ色々処理する.
				int winNum = 0;
				// Standard lights one lamp per win. DeathMatch lights the remaining lives, e.g.
				// DefeatCount 1 gives 3 − 1 = 2 lit lamps and one dark; a DefeatCount of 3 or more
				// leaves all three dark. Any other mode leaves every lamp dark.
				if (Game.SharedInstance.GameMode == GameMode.Standard) {
					winNum = playerInfo.WinCount;
				}
				else if (Game.SharedInstance.GameMode == GameMode.DeathMatch) {
					winNum = lampCountPerPlayer - playerInfo.DefeatCount;
				}
				if (j < winNum) {
					this.lampQuads[i, j].UV = turnedOnLampUVs[(int)playerInfo.PlayerColorIndex];
				} else {
					this.lampQuads[i, j].UV = turnedOffLampUV;
				}
			}
		}
		
		// GUIが初期化されたことを伝える。
		this._initialized = true;
	}
	
	private void Update () {
		// Update does nothing until Reset has built players and painted the rows.
		if (!this._initialized) {
			return;
		}
		if (!Game.SharedInstance) {
			return;
		}
		
		// MissileViewで使用する。
		if (-1 != heldPlayerIndex) {
			// The arrow is held after a press in PlayerIconOrPlayerSelectDown. It is released once
			// any touch ends or mouse button 0 is no longer down, since the two checks are ORed.
			bool isTouch = false;
			if (0 < Input.touchCount) {
				foreach (Touch touch in Input.touches) {
					if (touch.phase == TouchPhase.Ended) {
						isTouch = true;
						break;
					}
				}
			}
			isTouch = isTouch || !Input.GetMouseButton(0);
			if (isTouch) {
				this.selectQuads[this.heldPlayerIndex].Visible = false;
				// The camera returns to the follow view only while it is still in missile view and
				// the main player has not won.
				if (Game.SharedInstance.MainCamera.CurrentState == PlayerCameraState.MissileView 
					&& !Game.SharedInstance.MainPlayer.IsWinner) {
					Game.SharedInstance.MainCamera.followViewCamera();
				}
				heldPlayerIndex = -1;
			}
		}
		
		// 基本的s一つずつのパネルは上から順にならんでいた（のを想定していた）ので、
		// 順番に使いまわす形が適していた。
		// プレイヤのデータは表示していく順番に並んでいるものとする。（並び替えた状態のものを返却する。）
		for (int i = 0; i < this.players.Length; i++) {
			// Row i, players[i] and playerDeathFlags[i] all refer to the same display slot.
			Player player = this.players[i];
			GUIQuadObj iconHex = this.iconQuads[i];
			
			// 死亡中でないなら死亡してるかどうかチェックする。
			if (!this.playerDeathFlags[i]) {
				
				bool isDead = true;
				// レースは「ゴールした・してない」 ( == Player.State.Dying)
				// デスマッチは「リスポーンから一定時間経過した」(残機が 0 になっている)
				if (GameMode.Standard == Game.SharedInstance.GameMode) {
					// Standard counts the Dying state as dead; DeathMatch counts three or more
					// defeats as dead.
					isDead = (player.CurrentState == PlayerState.Dying);
				}
				else if (GameMode.DeathMatch == Game.SharedInstance.GameMode) {
					isDead = (3 <= player.PlayerConfig.DefeatCount);
				}
				
				// if it's not dead and it's dying, start the death animation
				if (isDead) {
					// Fades the icon and lamps to deadPlayerAlpha over deadAnimationSec; the flag
					// set afterwards keeps this from restarting on later frames.
					iconHex.AnimateTo(deadAnimationSec
							, null
							, null
							, null
							, "Tint",  new Color(1.0f,1.0f,1.0f,deadPlayerAlpha)
							, "easing", AnimationEasingType.LinearEasing);
					iconHex.StartAnimation();
					
					// 星も死んでるのダメージを与える
					for (int j = 0; j < lampCountPerPlayer; j++) {
						lampQuads[i,j].AnimateTo(deadAnimationSec
								, null
								, null
								, null
								, "Tint",  new Color(1.0f,1.0f,1.0f,deadPlayerAlpha)
								, "easing", AnimationEasingType.LinearEasing);
						lampQuads[i,j].StartAnimation();
					}
					
					// 死亡フラグ
					this.playerDeathFlags[i] = true;
				}
				
			} else {
				// The reverse check: a flagged row fades back to full alpha once the player leaves
				// Dying, or once DeathMatch defeats are below 3.
				bool isLive = false;
				// レースは「ゴールした・してない」 ( == Player.State.Dying)
				// デスマッチは「残機あり・なし」(残機が 3 未満になっている)
				if (GameMode.Standard == Game.SharedInstance.GameMode) {
					isLive = !(player.CurrentState == PlayerState.Dying);
				}
				else {
					isLive = player.PlayerConfig.DefeatCount < 3;
				}
				
				// if it's dead and it's not dying, start the alive animation
				if (isLive) {
					iconHex.AnimateTo(deadAnimationSec
							, null
							, null
							, null
							, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
							, "easing", AnimationEasingType.LinearEasing);
					iconHex.StartAnimation();
					
					for (int j = 0; j < lampCountPerPlayer; j++) {
						lampQuads[i,j].AnimateTo(deadAnimationSec
								, null
								, null
								, null
								, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
								, "easing", AnimationEasingType.LinearEasing);
						lampQuads[i,j].StartAnimation();
					}
					this.playerDeathFlags[i] = false;
				}
			}
		}
	}
	
	// アビリティを使用した時の演出をする。
	public void ShowAbility(int playerIndex, AbilityType ability) {
		// playerIndex is a PlayerConfig index. Positions use its row, but abilityIcons and
		// abilityNames are chosen by playerIndex itself. A player missing from players gives -1,
		// and the row lookups then throw.
		int displayIndex = this.PlayerIndexToDisplayIndex(playerIndex);
		
		// HexおよびIconをけす
		this.iconQuads[displayIndex].Visible = false;
		for (int i = 0; i < lampCountPerPlayer; i++) {
			lampQuads[displayIndex,i].Visible = false;
		}
		
		this.names[displayIndex].Enabled = false;
		
		// Active hexes are only hidden, not released, so ShowPlayer can fade them back in.
		foreach (GUIQuadObj hex in GetActiveHexes(playerIndex)) {
			hex.Visible = false;
		}
		
		// AbilityIconの出現演出、移動と点滅。
		{
			// 遷移前、遷移後の座標を絶対値で指定
			Vector2 fromLocation, toLocation;
			// The icon slides 100 units right into place; rows are 22.5 units apart on iPad and 28
			// elsewhere.
			if (GuiHelper.IsIPad) {
				fromLocation = new Vector2(-61f, 14f + 22.5f * displayIndex);
				toLocation = new Vector2(39f, 14f + 22.5f * displayIndex);
			} else if (GuiHelper.IsIPhone5) {
				const float xOffset = -27.5f;
				fromLocation = new Vector2(xOffset - 100f, 15.5f + 28f * displayIndex);
				toLocation = new Vector2(xOffset - 1f, 15.5f + 28f * displayIndex);
			} else {
				fromLocation = new Vector2(-84f, 15.5f + 28f * displayIndex);
				toLocation = new Vector2(15f, 15.5f + 28f * displayIndex);
			}
			
			// アビリティアイコンの表示する。
			this.abilityIcons[playerIndex].AbilityType = ability;
			// Stopping and clearing first drops any steps still queued from an earlier ability, so
			// a second call restarts the sequence instead of appending to it.
			this.abilityIcons[playerIndex].Quad.StopAnimation();
			this.abilityIcons[playerIndex].Quad.ClearAnimation();
			
			// 移動
			this.abilityIcons[playerIndex].Quad.Location = fromLocation;
			this.abilityIcons[playerIndex].Quad.Tint     = Color.white;
			this.abilityIcons[playerIndex].Quad.Visible  = true;
			// The queued steps run in order: a 0.5 s slide, then two blink cycles (0.25 s visible,
			// 0.01 s to clear, 0.25 s hidden, 0.01 s back), then a 1 s hold and a 0.5 s fade,
			// about 3.04 s in all.
			this.abilityIcons[playerIndex].Quad.AnimateTo(0.5f
					, null
					, null
					, null
					, "Location", toLocation
					, "easing", AnimationEasingType.SinusoidalEasing
					, "direction", EasingType.Out);
			
			// 明滅
			for (int i = 0; i < 2; i++) {
				this.abilityIcons[playerIndex].Quad.AnimateTo(0.25f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityIcons[playerIndex].Quad.AnimateTo(0.01f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityIcons[playerIndex].Quad.AnimateTo(0.25f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityIcons[playerIndex].Quad.AnimateTo(0.01f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
						, "easing", AnimationEasingType.LinearEasing);
			}
			
			// フェードアウト
			this.abilityIcons[playerIndex].Quad.AnimateTo(1f
					, null
					, null
					, null
					, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
					, "easing", AnimationEasingType.LinearEasing);
			// The StartAnimation call below receives this object, the method name ShowPlayer and
			// playerIndex; that is the only route to ShowPlayer in this class.
			this.abilityIcons[playerIndex].Quad.AnimateTo(0.5f
					, null
					, null
					, null
					, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
					, "easing", AnimationEasingType.LinearEasing);
			
			// アニメーション開始
			this.abilityIcons[playerIndex].Quad.StartAnimation(Animate.OneShot
					, this.gameObject
					, "ShowPlayer"
					, playerIndex);
		}
		
		// AbilityNameの出現演出、移動と点滅。
		{
			Vector2 fromLocation, toLocation;
			if (GuiHelper.IsIPad) {
				// The label is centred in a 90-unit slot by shifting it by half the unused width.
				// The ability must be one of the ten keys added in Awake, or the width lookup
				// throws KeyNotFoundException.
				fromLocation = new Vector2(-6f - (90f - abilityNameWidths[ability]) / 2, 14f + 22.5f * displayIndex);
				toLocation = new Vector2(94f - (90f - abilityNameWidths[ability]) / 2, 14f + 22.5f * displayIndex);
			} else if (GuiHelper.IsIPhone5) {
				const float xOffset = 34.5f;
				fromLocation = new Vector2(xOffset - 100f - (90f - abilityNameWidths[ability]) / 2, 15f + 28f * displayIndex);
				toLocation = new Vector2(xOffset - (90f - abilityNameWidths[ability]) / 2, 15f + 28f * displayIndex);
			} else {
				// Example: TurboBoost has width 77, so it shifts by (90 − 77) / 2 = 6.5 and slides
				// from −28.5 to 71.5 in this default branch.
				fromLocation = new Vector2(-22f - (90f - abilityNameWidths[ability]) / 2, 15f + 28f * displayIndex);	
				toLocation = new Vector2(78f - (90f - abilityNameWidths[ability]) / 2, 15f + 28f * displayIndex);
			}
			this.abilityNames[playerIndex].AbilityType = ability;
			this.abilityNames[playerIndex].Quad.StopAnimation();
			this.abilityNames[playerIndex].Quad.ClearAnimation();
			
			// 移動
			this.abilityNames[playerIndex].Quad.Location = fromLocation;
			this.abilityNames[playerIndex].Quad.Tint   = Color.white;
			this.abilityNames[playerIndex].Quad.Visible  = true;
			this.abilityNames[playerIndex].Quad.AnimateTo(0.5f
					, null
					, null
					, null
					, "Location", toLocation
					, "easing", AnimationEasingType.SinusoidalEasing
					, "direction", EasingType.Out);
			
			// 明滅
			for (int i = 0; i < 2; i++) {
				this.abilityNames[playerIndex].Quad.AnimateTo(0.25f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityNames[playerIndex].Quad.AnimateTo(0.01f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityNames[playerIndex].Quad.AnimateTo(0.25f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
						, "easing", AnimationEasingType.LinearEasing);
				this.abilityNames[playerIndex].Quad.AnimateTo(0.01f
						, null
						, null
						, null
						, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
						, "easing", AnimationEasingType.LinearEasing);
			}
			
			// フェードアウト
			this.abilityNames[playerIndex].Quad.AnimateTo(1f
					, null
					, null
					, null
					, "Tint",  new Color(1.0f,1.0f,1.0f,1.0f)
					, "easing", AnimationEasingType.LinearEasing);
			// Unlike the icon, the label's run is started without a callback.
			this.abilityNames[playerIndex].Quad.AnimateTo(0.5f
					, null
					, null
					, null
					, "Tint",  new Color(1.0f,1.0f,1.0f,0.0f)
					, "easing", AnimationEasingType.LinearEasing);

			// AbilityNameをアニメーションさせる
			this.abilityNames[playerIndex].Quad.StartAnimation();
		}
	}
	
	// AbilityAction終了後に呼び出される。
	// 表示された時と逆方向に移動しながら明暗を繰り返しながらフェードアウトする。
	// プレイヤを表示して、Hexを繰り返すといった処理が入る。
	private void ShowPlayer(int playerIndex) {
		// Reverses ShowAbility: the icon, lamps and name slide in from 100 units to the left over
		// 0.5 s, and the hidden active hexes fade in.
		int displayIndex = this.PlayerIndexToDisplayIndex(playerIndex);
		Vector2 fromLocation, toLocation;
		if( GuiHelper.IsIPad ) {
			fromLocation = new Vector2(-62, 15.5f + 22.5f * displayIndex);
			toLocation =  new Vector2(38, 15.5f + 22.5f * displayIndex);
		} else if (GuiHelper.IsIPhone5) {
			const float xOffset = -28f;
			fromLocation = new Vector2(xOffset - 100f, 15.5f + 28f * displayIndex);
			toLocation = new Vector2(xOffset, 15.5f + 28f * displayIndex);
		} else {
			fromLocation = new Vector2(-84.5f, 15.5f + 28f * displayIndex);
			toLocation = new Vector2(15.5f, 15.5f + 28f * displayIndex);
		}
		
		this.iconQuads[displayIndex].Location = fromLocation;
		this.iconQuads[displayIndex].Visible = true;
		this.iconQuads[displayIndex].AnimateTo(0.5f
			, null
			, null
			, null
			, "Location", toLocation
			, "easing", AnimationEasingType.SinusoidalEasing
			, "direction", EasingType.Out);
		this.iconQuads[displayIndex].StartAnimation(Animate.OneShot);
		
		// 同じように星も表示
		for (int j = 0; j < lampCountPerPlayer; j++) {
			// Lamp y follows a 22-unit row pitch plus LampOffset, matching the shift FirstShow
			// applied.
			float y = 23f + 22f * displayIndex + this.LampOffset;
			Vector2 from, to;
			if( GuiHelper.IsIPad ) {
				from = new Vector2( 60f + 15.5f * j - 100f, y);
				to = new Vector2( 60f + 15.5f * j, y);
			} else if (GuiHelper.IsIPhone5) {
				const float xOffset = -1.5f;
				from = new Vector2(xOffset + 15.5f * j - 100f, y);
				to = new Vector2(xOffset + 15.5f * j, y);
				
			} else {
				from = new Vector2( 42f + 18f * j - 100f, y);
				to = new Vector2( 42f + 18f * j, y);
			}
			lampQuads[displayIndex, j].Location = from;
			lampQuads[displayIndex, j].Visible = true;
			lampQuads[displayIndex,j].AnimateTo(0.5f
				, null
				, null
				, null
				, "Location", to
				, "easing", AnimationEasingType.SinusoidalEasing
				, "direction", EasingType.Out);
			lampQuads[displayIndex, j].StartAnimation(Animate.OneShot);
		}
		
		// プレイヤ名もつけてやる
		if (!Game.SharedInstance.NoPlayerName) {
			Vector2 toLocation2, fromLocation2;
			float screenScale = Screen.height / 320f;
			float x_adjust = (Screen.width - Screen.height * 1.5f) / 2f;
			toLocation2 = new Vector2(33f * screenScale + x_adjust, (5f * screenScale - (Screen.height - 320f) + 28f * screenScale * displayIndex));
			fromLocation2 = new Vector2(33f * screenScale - 100f * screenScale + x_adjust, (5f * screenScale - (Screen.height - 320f) + 28f * screenScale * displayIndex));
			this.names[displayIndex].Location = fromLocation2;
			this.names[displayIndex].Enabled = true;
			this.names[displayIndex].AnimateTo(0.5f
				, null
				, null
				, null
				, "Location", toLocation2
				, "easing", AnimationEasingType.SinusoidalEasing
				, "direction", EasingType.Out);
			this.names[displayIndex].StartAnimation(Animate.OneShot);
		}
		
		// すでに閉じているHexを表示する。
		foreach (GUIQuadObj hex in GetActiveHexes(playerIndex)) {
			hex.Visible = true;
			// Alpha is set to 0 first; the target re-reads the tint, so the hex keeps its ability
			// colour and ends at alpha 1.
			hex.Tint = new Color(hex.Tint.r, hex.Tint.g, hex.Tint.b, 0f);
			hex.AnimateTo (0.5f
				, null
				, null
				, null
				, "Tint",  new Color(hex.Tint.r, hex.Tint.g, hex.Tint.b, 1f)
				, "easing", AnimationEasingType.LinearEasing);
			hex.StartAnimation(Animate.OneShot);
		}
	}
	
	// HexをActiveなものにします。（あとによけられない）
	// アビリティ発動時は呼び出されません。
	public void AddHex(int playerIndex, AbilityType ability) {
		// The row is used only for position; the hex strip and active list are chosen by
		// playerIndex.
		int displayIndex = this.PlayerIndexToDisplayIndex(playerIndex);
		GUIQuadObj[] hexes = GetHexes(playerIndex);
		List<GUIQuadObj> activeHexes = GetActiveHexes(playerIndex);
		
		// 閉じているヘックスを1つ取得する
		GUIQuadObj newHex = null;
		// Takes the first hex in array order that is not yet claimed; when all are claimed, newHex
		// stays null and the call does nothing.
		foreach (GUIQuadObj hex in hexes) {
			if (!activeHexes.Contains(hex)) {
				newHex = hex;
				break;
			}
		}
		
		if (newHex) {
			newHex.Tint = LongAbilityColor(ability);
			// The new hex stays hidden; it only appears when ShowPlayer fades the active hexes in.
			newHex.Visible = false;
			newHex.Depth = 10f;
			// Each hex after the first sits 6 units right of the previous one and one depth step
			// lower, e.g. depths 10, 9 and 8 for the first three. The first hex keeps its authored
			// x.
			if (1 <= activeHexes.Count) {
				newHex.Location = activeHexes[activeHexes.Count - 1].Location 
					+ new Vector2(6f, 0f);
				newHex.Depth = activeHexes[activeHexes.Count - 1].Depth -1;
			}
			// y is forced onto the row as 22 + 28 × row + LampOffset, e.g. row 2 with no offset
			// gives 78.
			newHex.Location = new Vector2(newHex.Location.x, 22f + displayIndex * 28f + this.LampOffset);
			activeHexes.Add(newHex);
		}
	}
	
	// Hexを取り除く（あとによけられる）
	public void ClearHexes(int playerIndex) {
		// Hides and forgets every claimed hex, so AddHex hands them out again from the start of
		// the array.
		List<GUIQuadObj> activeHexes = GetActiveHexes(playerIndex);
		foreach (GUIQuadObj hex in activeHexes) {
			hex.Visible = false;
		}
		activeHexes.Clear();
	}
	
	// Excludedなものに設定すると自動でHideされる。
	// PlayerHexGUIQuadObjで処理がしたかったが、HideAllHexでよびだされる際に
	// ほかのヘックスをみつけるのがGUIでしかできないためGUI側で処理した
	private void HideHex(GUIQuadObj hex) {
		// Only hides the hex; it stays in its active list.
		hex.Visible = false;
	}
	
	// 星を消す
	public void TurnOffAllLamps(int playerIndex) {
		// Goes through TurnOffLamp for each of the three lamps, so an unknown playerIndex is
		// ignored.
		for (int i = 0; i < lampCountPerPlayer; i++) {
			this.TurnOffLamp(playerIndex, i);
		}
	}
	
	// 星をつける
	public void TurnOnAllLamps(int playerIndex) {
		// Same per-lamp route as TurnOffAllLamps, through TurnOnLamp.
		for (int i = 0; i < lampCountPerPlayer; i++) {
			this.TurnOnLamp(playerIndex, i);
		}
	}
	
	// 星を消す
	public void TurnOffLamp(int playerIndex, int lampIndex) {
		// playerIndex is mapped to its row, and a player missing from players is ignored;
		// lampIndex must be 0–2.
		int displayIndex;
		Player player = this.FindPlayer(playerIndex, out displayIndex);
		if( null != player ) {
			this.lampQuads[displayIndex, lampIndex].UV = turnedOffLampUV;
		}
	}
	
	// 星をつける
	public void TurnOnLamp(int playerIndex, int lampIndex) {
		int displayIndex;
		Player player = this.FindPlayer(playerIndex, out displayIndex);
		if( null != player ) {
			// The lit colour follows the player's colour index, as in Reset.
			this.lampQuads[displayIndex, lampIndex].UV = turnedOnLampUVs[(int)player.PlayerConfig.PlayerColorIndex];
		}
	}
	
	// リザルトなどのために星を「いつの間にか」消す
	public void HideAllLamps(int playerIndex) {
		// Unlike the lamp colour methods, this uses playerIndex directly as the row, without
		// mapping it.
		for (int i = 0; i < lampCountPerPlayer; i++) {
			this.lampQuads[playerIndex, i].Visible = false;
		}
	}
	
	// リザルトなどのためにヘックスをすべて「いつの間にか」消す
	public void HideAllPlayerHexes() {
		// Hides every hex in all four strips but leaves the active lists as they are, so
		// ShowPlayer would show the claimed ones again.
		for (int i = 0; i < Game.MaxPlayerCount; i++) {
			GUIQuadObj[] hexes = GetHexes(i);
			foreach (GUIQuadObj hex in hexes) {
				hex.Visible = false;
			}
		}
	}
	
	// アビリティに対応する色を決定する
	private Color LongAbilityColor(AbilityType ability) {
		switch(ability) {
		// Components are given as 0–255 and divided by 255 into Unity's 0–1 range, e.g. 101 / 255
		// ≈ 0.396. Abilities not listed get black.
		case AbilityType.SlowDown:		return new Color(101, 110, 156, 255) / 255f; 
		case AbilityType.Stealth:		return new Color(255, 255, 255, 255) / 255f; 
		case AbilityType.AirTurn:		return new Color(255, 205, 002, 255) / 255f; 
		case AbilityType.FastCharge:	return new Color(255, 046, 137, 255) / 255f; 
		case AbilityType.DoubleJump:	return new Color(160, 097, 255, 255) / 255f; 
		default:						return Color.black;
		}
	}
	
	//
	// ** 以下Utility系
	//
	
	private GUIQuadObj[] GetHexes(int playerIndex) {
		// Indexes outside 0–3 return null, and callers that iterate the result then throw
		// NullReferenceException.
		switch (playerIndex) {
			case 0: return this.Player1Hexes;
			case 1: return this.Player2Hexes;
			case 2: return this.Player3Hexes;
			case 3: return this.Player4Hexes;
			default: return null;
		}
	}
	
	/// <summary>
	/// Same mapping for the claimed lists; AddHex, ShowAbility, ShowPlayer and ClearHexes rely on
	/// it.
	/// </summary>
	private List<GUIQuadObj> GetActiveHexes(int playerIndex) {
		switch (playerIndex) {
			case 0: return this.p1_activeHexes;
			case 1: return this.p2_activeHexes;
			case 2: return this.p3_activeHexes;
			case 3: return this.p4_activeHexes;
			default: return null;
		}
	}
	
	//
	// ** 以下、EventHandler
	//
	private void PlayerBackDown (object sender , System.EventArgs e) {
		// Presses are ignored while Time.timeScale is below 1.
		if (Time.timeScale < 1f)
		{
			return;
		}
		// PlayerUseItem is always passed SinglePlay, whatever the GUIType.
		Game.SharedInstance.PlayerUseItem (PlayerGuiType.SinglePlay);
	}
	
	private void PlayerIconOrPlayerSelectDown (object sender , System.EventArgs e) {
		if (Time.timeScale < 1f)
		{
			return;
		}
		// Another player can be selected for the missile view only in single play, while the main
		// player is running and has not won; PlayerUseItem is called either way.
		if( !Game.SharedInstance.IsDualPlay
			&& Game.SharedInstance.MainPlayer.IsRunning 
			&& !Game.SharedInstance.MainPlayer.IsWinner)
		{
			// selfIndex is the main player's row, so players cannot select their own row.
			int selfIndex = PlayerIndexToDisplayIndex( Game.SharedInstance.MainPlayer.PlayerConfig.PlayerIndex );
			for (int i = 0; i < Game.SharedInstance.Players.Length; i++) {
				NewGuiButton button = (NewGuiButton) sender;
				GUIQuadObj iconHex = this.iconQuads[i];
				GUIQuadObj selectHex = this.selectQuads[i];
				if( button.gameObject == iconHex.gameObject 
					|| button.gameObject == selectHex.gameObject ) {
					
					// 自分以外かつ死んでいないとき
					if( !this.playerDeathFlags[i] && (selfIndex != i) ) {
						selectHex.Visible = true;
						Game.SharedInstance.MainCamera.MissileViewCamera( this.players[i] );
						heldPlayerIndex = i;
						break;
					}
				}
			}
		}
		Game.SharedInstance.PlayerUseItem (PlayerGuiType.SinglePlay);
	}
	
	//
	// ** 2012/12/18以前(v3.6.8以前とのコード互換のためのユーティリティー)
	//
	
	private Player FindPlayer(int playerIndex, out int displayIndex) {
		// Linear search over players. displayIndex returns the match's position, or -1 with a null
		// result when no player has that index.
		displayIndex = 0;
		foreach (Player player in this.players) {
			if (player.PlayerConfig.PlayerIndex == playerIndex) {
				return player;
			}
			displayIndex++;
		}
		displayIndex = -1;
		return null;
	}
	
	/// <summary>
	/// Same search as FindPlayer, returning only the position, or -1.
	/// </summary>
	private int PlayerIndexToDisplayIndex(int playerIndex) {
		for(int i = 0; i < this.players.Length; i++) {
			if (this.players[i].PlayerConfig.PlayerIndex == playerIndex) {
				return i;
			}
		}
		return -1;
	}
	
	private static string GetDisplayName( string name ) {
		// Names longer than 12 characters keep their first 11 and gain "...", so a 13-character
		// name becomes 14 characters; names of 12 or fewer pass unchanged.
		if( null != name 
			&& NewGuiPlayer.maxPlayerNameLength < name.Length ) {
			name = name.Substring( 0, NewGuiPlayer.maxPlayerNameLength - 1 ) + "...";
		}
		return name;
	}
}
