/*
 * Lays out the free bike parts as one horizontal strip of three groups, split at the first tire
 * and the first wheel. It scrolls the strip by dragging with inertia and a spring-back, or by
 * animating to a chosen group. A tap selects a part, saves it to the player config and applies it
 * to the sample bike. Awake filters, sorts and initialises the items, and Start then places them
 * and measures the group edges that Update, ChangeGroup and OnTouchEnd use. A highlight quad
 * flashes on the last selected part and fades out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CustomizeMenu : MonoBehaviour {
	public SampleBike sampleBike;
	
	private static CustomizeMenu sharedInstance;
	public static CustomizeMenu SharedInstance {
		get {
			if (sharedInstance == null) {
				// Created on first use by searching the title sub-scene manager's children,
				// including inactive ones; this expects at least one CustomizeMenu there.
				sharedInstance = TitleSubSceneManager.SharedInstance.GetComponentsInChildren(typeof(CustomizeMenu), true)[0] as CustomizeMenu;
			}
			return sharedInstance;
		}
	}
	
	public Camera guiCamera;
	public GameObject _LockPartPrefab;
	public GameObject _InfoPartPrefab;
	public GameObject _NewPartPrefab;
	public InfoBox infoBox;
	public Texture3D partEffect;
	public TitleSubSceneManager mgr;
	
	/// <summary>
	/// True when a ray from the GUI camera through the mouse hits the strip's own collider.
	/// </summary>
	public bool IsCursorHover {
		get {
			RaycastHit hit;
			return GetComponent<Collider>().Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity);
		}
	}
	
	private bool isTouching;
	private Vector3 dragBeginMouse2DPosition = Vector3.zero; // ドラッグ開始地点のマウス座標
	private Vector3 lastMousePosition = Vector3.zero; // 前回のフレームのマウス座標
	private Vector3 deltaMouse = Vector3.zero;
	private float velocityX;
	private Vector3 moveDirection = Vector3.zero;
	private int prevGroup;
	private int currentGroup;
	private bool groupChanging;
	private float groupChangeMoveDist;
	/// <summary>
	/// One entry per group, because the two separators split the strip into three groups. Start
	/// fills them with strip-relative Left and Right edges.
	/// </summary>
	private GroupLeftRight[] groupInfos = new GroupLeftRight[3];
	private float move;
	private int screenWidth; // 1 screen = 480 world px
	private bool dragged; // ドラッグで動かしているかどうか
	
	private Vector3 dragBeginMouse3DPosition = Vector3.zero; // ドラッグ開始地点の左下を原点とした位置
	private Vector3 dragBeginPosition = Vector3.zero; // ドラッグ開始したときのオブジェクトの位置
	private Vector3 dragBeginMousePosition = Vector3.zero;
	
	private CustomizeMenuItem[] menuItems;
	private CustomizeMenuItem lastSelectedPart;
		
	private const float bikePartWidth = 135;
	private const float selectDelta = 15;
	private const float maxVelocityX = 50;
	private const float xFrictionRatio = 1;
	private const float separatorWidth = 500;
	private const float groupChangeSpeed = 3;
	
	/// <summary>
	/// Indexes into the sorted menuItems where TireA and WheelA sit; each one starts a new group.
	/// </summary>
	private int[] separators;
	
	void Awake() {
		menuItems = GetComponentsInChildren<CustomizeMenuItem>();
		
		var list = new List<CustomizeMenuItem>();
		foreach (var x in menuItems) {
			if (BikeHelper.IsFreeOfCharge(x.BikePartType)) {
				list.Add(x);
			} else {
				// 遠方へ移動しておけば重ならない
				x.transform.position = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			}
		}
		// Only free parts stay in the menu, so FindPartByName and RaycastItem never see the
		// others.
		menuItems = list.ToArray();
		
		// Sorting by enum value puts parts of one kind next to each other, which the TireA and
		// WheelA separators depend on.
		Array.Sort(menuItems, (x, y) => ((int)x.BikePartType).CompareTo((int)y.BikePartType));
		
		Array.ForEach(menuItems, mi => mi.Init(_LockPartPrefab, _InfoPartPrefab, _NewPartPrefab));
		
		separators = new int[2];
		for (int k = 0; k < menuItems.Length; k++) {
			if (menuItems[k].BikePartType == BikePartType.TireA) {
				separators[0] = k;
			} else if (menuItems[k].BikePartType == BikePartType.WheelA) {
				separators[1] = k;
			}
		}
		
		screenWidth = 480;

		// view 用
		foreach (var part in menuItems) {
			// Each part gets its own material, textured from Resources by the part's enum name.
			Texture3D t3d = part.Texture3D;
			Renderer r = t3d.GetComponent<Renderer>();
			Material mat = new Material(Shader.Find("GUIManager Sorted"));
			mat.mainTexture = (Texture2D)Resources.Load(string.Format("Textures/BikeParts/{0}", part.BikePartType));
			r.material = mat;
			t3d.SetUv(ref t3d._UvRect);
		}

		// On iPad the highlight's UV origin is doubled to match the larger texture layout.
		if (GuiHelper.IsIPad) {
			partEffect.GetComponent<Renderer>().material = LB2Materials.BikePartSelectMaterial;
			partEffect._UvRect.x *= 2;
			partEffect._UvRect.y *= 2;
		} else {
			partEffect.GetComponent<Renderer>().material = LB2Materials.BikePartSelectMaterial;
		}
		partEffect.SetUv(ref partEffect._UvRect);
	}

	void Start() {
		var col = GetComponent<BoxCollider>();
	
		// パーツ間の間隔を調べる
		float width = 0;
		float maxHeight = float.MinValue;
		foreach (var partItem in menuItems) {
			var imageSize = partItem.ImageCollider.bounds.size;
			maxHeight = Mathf.Max(maxHeight, imageSize.y);
			width += imageSize.x;
		}
		width += separators.Length * separatorWidth;
		col.size = new Vector3(width, maxHeight, col.size.z);
		
		int separatorIndex = 0;
		int groupIndex = 0;

		Vector3 pos = Vector3.zero;
		groupInfos[groupIndex].Left = pos.x;
		for (int itemIndex = 0; itemIndex < menuItems.Length; itemIndex++) {
			var partItem = menuItems[itemIndex];
			
			// Entering a separator index adds a gap and opens the next group. Example with four
			// 100-wide parts and separators at 1 and 3: the total is 1400, and the groups end up
			// at [-700,-600], [-100,100] and [600,700] after the centring shift.
			if (separatorIndex < separators.Length && itemIndex == separators[separatorIndex]) {
				// 区切り
				pos.x += separatorWidth;
				separatorIndex++;
				if (groupIndex < groupInfos.Length) {
					groupInfos[groupIndex].Left = pos.x;
				}
			}
			
			float partWidth = partItem.ImageCollider.bounds.size.x;

			var itemPos = partItem.transform.position;
			// The running x is shifted left by half the strip width so that the items are centred
			// on the strip's origin.
			itemPos.x = pos.x + (partWidth / 2) - col.size.x / 2;
			if (GuiHelper.IsIPad) {
				itemPos.y -= 10;
			}
			partItem.transform.position = itemPos;
			
			pos.x += partWidth;
			
			// The item just before a separator closes the current group; the last group is closed
			// after the loop.
			if (separatorIndex < separators.Length && itemIndex == separators[separatorIndex] - 1) {
				groupInfos[groupIndex].Right = pos.x;
				groupIndex++;
			}
		}
		groupInfos[groupInfos.Length-1].Right = pos.x;
		
		for (int i = 0; i < groupInfos.Length; i++) {
			groupInfos[i].Left += -col.size.x / 2;
			groupInfos[i].Right += -col.size.x / 2;
		}
		
		lastMousePosition = Input.mousePosition;
		float dist = base.transform.position.z - guiCamera.transform.position.z;
		Vector3 worldZero = guiCamera.ScreenToWorldPoint(new Vector3(0, 0, dist));
		Vector3 worldX = guiCamera.ScreenToWorldPoint(new Vector3(1, 0, dist));
		// This is the world direction of one screen pixel to the right, used in OnTouchEnd to turn
		// mouse movement into scroll velocity.
		moveDirection = Vector3.Normalize(worldX - worldZero);
		
		// As in SelectBikePart, a special body shows no tire or wheel as selected.
		foreach (var x in menuItems) {
			x.ApplySelectStatus(x.BikePartType == BikeHelper.ToPart(sampleBike.CurrentBodyType) ||
			                    !BikeHelper.IsSpecialBody(BikeHelper.ToPart(sampleBike.CurrentBodyType)) &&
			                    (x.BikePartType == BikeHelper.ToPart(sampleBike.CurrentTireType) ||
			                    x.BikePartType == BikeHelper.ToPart(sampleBike.CurrentWheelType)));
		}
		
		// This starts the view on group 0: x = width/2 - 240 equals -Left - screenWidth/2 for the
		// first group (1400 wide gives 460), which is the same target that ChangeGroup animates
		// to.
		base.transform.position = new Vector3(col.size.x / 2 - screenWidth / 2, base.transform.position.y, base.transform.position.z);
		
		UpdateLockState();
		
		// The selection flash starts fully transparent.
		partEffect.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
	}
	
	void Update() {
		// While a group change runs, the early return skips touch handling, the inertia and the
		// fade of the flash.
		if (groupChanging) {
			if (prevGroup < currentGroup) {
				var tmp = base.transform.position;
				// The speed is proportional to the distance measured in ChangeGroup, so longer
				// jumps move faster. Overshooting the destination clamps to it and ends the
				// change.
				tmp.x += -groupChangeSpeed * groupChangeMoveDist * Time.deltaTime;
				var dest = -groupInfos[currentGroup].Left - screenWidth / 2;
				if (tmp.x < dest) {
					groupChanging = false;
					tmp.x = dest;
					velocityX = 0;
				}
				base.transform.position = tmp;
			} else if (currentGroup < prevGroup) {
				var tmp = base.transform.position;
				tmp.x += groupChangeSpeed * groupChangeMoveDist * Time.deltaTime;
				var dest = -groupInfos[currentGroup].Left - screenWidth / 2;
				if (dest < tmp.x) {
					groupChanging = false;
					tmp.x = dest;
					velocityX = 0;
				}
				base.transform.position = tmp;
			}
			return;
		} else {
			// While a touch is active and no info box is open, a modal or a button release ends
			// the touch; otherwise the strip follows the pointer.
			if (!(infoBox.IsShowing) && isTouching) {
				if (MenuManager.SharedInstance.IsModal || Input.GetMouseButtonUp(0)) {
					OnTouchEnd();
				} else {
					UpdateMouseMove();
				}
			} else {
				// The velocity is in world units per frame and is not scaled by deltaTime. dragged
				// keeps this running for one frame after a drag even when the release velocity is
				// zero, so a drag overshoot still springs back.
				if (dragged || velocityX != 0) { // ドラッグ中は摩擦なしで速度変化、ドラッグ終了したら摩擦により徐々に停止していく
					var tmp = base.transform.position;
					tmp.x += velocityX;

					GroupLeftRight info = groupInfos[currentGroup];

					float width = info.Right - info.Left;
					// For a group narrower than the screen, -x is held between Right - 240 + (480
					// - width) and Left + 240 + (480 - width). For [-100,100] that range is 140 to
					// 420.
					if (width <= screenWidth) {
						float right_dest = info.Left + screenWidth / 2 + (screenWidth - width);
						float left_dest = info.Right - screenWidth / 2 + (screenWidth - width);
						if (right_dest < -tmp.x) {
							// Outside the range, the velocity is set to 15% of the overshoot, so
							// the strip closes 15% of the remaining gap each frame. Inside the
							// range, friction scales the velocity by (1 - deltaTime) each frame.
							velocityX = Mathf.Abs(-tmp.x - right_dest) * 0.15f;
						} else if (-tmp.x < left_dest) {
							velocityX = -Mathf.Abs(left_dest - -tmp.x) * 0.15f;
						} else {
							velocityX -= velocityX * xFrictionRatio * Time.deltaTime;
						}
					} else {
						// A wide group keeps -x between Left + 240 and Right - 240, so the screen
						// never shows past the group's edges.
						float left_groupDest = info.Left + screenWidth / 2;
						float right_groupDest = info.Right - screenWidth / 2;
						if (right_groupDest < -tmp.x) {
							velocityX = Mathf.Abs(-tmp.x - right_groupDest) * 0.15f;
						} else if (-tmp.x < left_groupDest) {
							velocityX = -Mathf.Abs(left_groupDest - -tmp.x) * 0.15f;
						} else {
							velocityX -= velocityX * xFrictionRatio * Time.deltaTime;
						}
					}
					base.transform.position = tmp;
					dragged = false;
				}
					
				// A press counts only when it hits the strip. The drag start is recorded as a
				// screen point, a world point at the strip's depth, and the strip's position.
				if (Input.GetMouseButtonDown(0) && !MenuManager.SharedInstance.IsModal) {
					var ray = guiCamera.ScreenPointToRay(Input.mousePosition);
					
					RaycastHit hit;
					if (GetComponent<Collider>().Raycast(ray, out hit, float.PositiveInfinity)) {
						isTouching = true;
						dragBeginMousePosition = Input.mousePosition;
						
						// スクリーン位置の座標計算
						float dist = transform.position.z - guiCamera.transform.position.z;
						dragBeginMouse2DPosition = new Vector3(
							dragBeginMousePosition.x,
							0,
							dist);
						dragBeginMouse3DPosition = guiCamera.ScreenToWorldPoint(dragBeginMouse2DPosition);
						dragBeginPosition = base.transform.position;
						
						velocityX = 0;
					}
				}
			}
		}
		
		lastMousePosition = Input.mousePosition;
		
		// for view
		partEffect.GetComponent<Renderer>().material.color -= new Color(0,0,0,1.5f * Time.deltaTime);
		partEffect.GetComponent<Renderer>().material.color = new Color(
			partEffect.GetComponent<Renderer>().material.color.r,
			partEffect.GetComponent<Renderer>().material.color.g,
			partEffect.GetComponent<Renderer>().material.color.b,
			Mathf.Max(partEffect.GetComponent<Renderer>().material.color.a, 0));
		if (lastSelectedPart != null) {
			// The flash follows the selected part, one unit lower in z.
			partEffect.transform.position = lastSelectedPart.transform.position + new Vector3(0,0,-1);
		}
	}
	
	public void UpdateLockState() {
		// menuItems is null until Awake, so a call before then does nothing.
		if (menuItems != null) {
			foreach (var item in menuItems) {
				if (!BikePartInfo.CanUseBikePart(item.BikePartType)) {
					item.ApplyLockStatus(true);
				} else {
					item.ApplyLockStatus(false);
				}
			}
		}
	}

	public void SelectBikePart(CustomizeMenuItem item) {
		// Locked parts cannot be chosen. Tires and wheels are ignored while the sample bike has a
		// special body.
		if (item.IsLock)
			return;
		
		if ((BikeHelper.IsTire(item.BikePartType) || BikeHelper.IsWheel(item.BikePartType))) {
			if (BikeHelper.IsSpecialBody(BikeHelper.ToPart(sampleBike.CurrentBodyType))) {
				return;
			}
		}
		
		if (BikeHelper.IsBody(item.BikePartType)) {
			AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType = BikeHelper.ToBody(item.BikePartType);
		} else if (BikeHelper.IsTire(item.BikePartType)) {
			AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType = BikeHelper.ToTire(item.BikePartType);
		} else if (BikeHelper.IsWheel(item.BikePartType)) {
			AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType = BikeHelper.ToWheel(item.BikePartType);
		}
		
		// The choice is saved before the sample bike is updated. Highlights are then rebuilt from
		// the saved config rather than from the tapped item alone.
		AppConfig.SaveConfig();

		sampleBike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
		var d_body = BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType);
		var d_tire = BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType);
		var d_wheel = BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType);
		foreach (var x in menuItems) {
			// With a special body, every tire and wheel is shown as unselected.
			if (BikeHelper.IsSpecialBody(d_body) &&( BikeHelper.IsTire(x.BikePartType) || BikeHelper.IsWheel(x.BikePartType))) {
				x.ApplySelectStatus(false);
				continue;
			}
			x.ApplySelectStatus(x.BikePartType == d_body ||
			                    x.BikePartType == d_tire ||
			                    x.BikePartType == d_wheel);
		}

		// for view
		partEffect.GetComponent<Renderer>().material.color = Color.white;
		lastSelectedPart = item;
	}
	
	public CustomizeMenuItem FindPartByName(string partName) {
		// The name must match the enum name exactly. Returns null when nothing matches, including
		// parts that are not free and so were dropped in Awake.
		return Array.Find<CustomizeMenuItem>(menuItems, item => item.BikePartType.ToString() == partName);
	}

	public bool ChangeGroup(int i) {
		// Ignored while a change is running or when the group is already current; i must index
		// groupInfos (0 to 2). Returns whether a change started.
		if (!groupChanging && currentGroup != i) {
			prevGroup = currentGroup;
			currentGroup = i;
			groupChanging = true;
			if (prevGroup < currentGroup) {
				groupChangeMoveDist = Mathf.Abs(-base.transform.position.x - groupInfos[currentGroup].Left);
			}else if (currentGroup < prevGroup) {
				groupChangeMoveDist = Mathf.Abs(-base.transform.position.x - groupInfos[currentGroup].Left);
			}
			return true;
		}
		return false;
	}
	
	void OnTouchEnd() {
		isTouching = false;
		
		// Screen movement under 15 pixels counts as a tap; anything longer counts as a swipe.
		float dist = Vector2.Distance(Input.mousePosition, dragBeginMousePosition);
		if (dist < selectDelta) { // selected
			var ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			var hitItem = RaycastItem(ray, out hit);
			// mgr.infoBoxReturned also blocks the tap.
			if (hitItem != null && !mgr.infoBoxReturned) {
				// A locked part opens its info box only when the tap lands on its lock icon, and
				// it is never selected.
				if (hitItem.IsLock) {
					if (hitItem.LockTextureObject.GetComponent<Collider>().Raycast(ray, out hit, float.PositiveInfinity)) {
						infoBox.Open(BikePartInfo.GetInfo(hitItem.BikePartType.ToString()));
					}
				} else {
					// Tapping the info icon of an already selected part opens the info box; the
					// part is selected again either way.
					if (hitItem.IsSelected && hitItem.InfoTextureObject.GetComponent<Collider>().Raycast(ray, out hit, float.PositiveInfinity)) {
						infoBox.Open(BikePartInfo.GetInfo(hitItem.BikePartType.ToString()));
					}
					SelectBikePart(hitItem);
				}
			}
		} else { // calculate velocity
			// The smoothed pixel delta times moveDirection.x gives the release velocity, clamped
			// to ±50 units per frame.
			velocityX = deltaMouse.x * moveDirection.x;
			if (maxVelocityX <= velocityX) {
				velocityX = maxVelocityX;
			} else if (velocityX <= -maxVelocityX) {
				velocityX = -maxVelocityX;
			}
		}
	}
	
	CustomizeMenuItem RaycastItem(Ray ray, out RaycastHit hit) {
		// Returns the first item in sorted order whose image is hit. When none is hit, hit is set
		// to a default value.
		foreach (var item in menuItems) {
			if (item.ImageCollider.Raycast(ray, out hit, float.PositiveInfinity)) {
				return item;
			}
		}
		hit = new RaycastHit();
		return null;
	}
	
	void UpdateMouseMove() {
		// スクリーン位置の座標計算
		var dist = transform.position.z - guiCamera.transform.position.z;
		var mouse3DPosition = guiCamera.ScreenToWorldPoint(new Vector3(
			Input.mousePosition.x, 0,
			dist));
		// deltaMouse is a running average that halves the weight of older frames: an old value of
		// 10 with a new diff of 20 gives 15.
		Vector3 diff = Input.mousePosition - lastMousePosition;
		deltaMouse = (deltaMouse + diff) / 2;
		// The position comes from the drag start plus the total pointer travel in world x, not
		// from adding per-frame steps, so repeated frames cannot drift.
		move = mouse3DPosition.x - dragBeginMouse3DPosition.x;
		var tmp = dragBeginPosition;
		tmp.x += move;
		transform.position = tmp;

		dragged = true;
	}
}
