/*
 * Represents one part tile in the customize strip: its image quad and collider, plus lock, info
 * and "new" icons created as children. Init must run before ApplyLockStatus, because the lock and
 * new icons are used there without a null check. CustomizeMenu drives the lock and selection
 * states, and the selection state also shows or hides the info icon.
 */
using UnityEngine;
using System;

public class CustomizeMenuItem : MonoBehaviour {
	public static readonly string[] Names = Enum.GetNames(typeof(TitleBikePartType));
	public static readonly TitleBikePartType[] Values = (TitleBikePartType[])Enum.GetValues(typeof(TitleBikePartType));

	/// <summary>
	/// Matches by prefix, and the first enum name in declaration order wins. When nothing matches,
	/// returns false with Body.
	/// </summary>
	public static bool TryGetType(string partName, out TitleBikePartType type) {
		for (int i = 0; i < Names.Length; i++) {
			if (partName.StartsWith(Names[i])) {
				type = Values[i];
				return true;
			}
		}
		type = TitleBikePartType.Body;
		return false;
	}

	public BikePartType BikePartType;
	
	private MeshCollider _ImageCollider;
	private Texture3D _Texture3D;
	
	public MeshCollider ImageCollider {
		get { return _ImageCollider; }
	}
	
	public Texture3D Texture3D {
		get { return _Texture3D; }
	}
	
	private bool isLock;
	private bool isSelected;
	
	private GameObject _LockTextureObject;
	private GameObject _InfoTextureObject;
	private GameObject _NewTextureObject;
	
	public GameObject LockTextureObject {
		get { return _LockTextureObject; }
	}
	
	public GameObject InfoTextureObject {
		get { return _InfoTextureObject; }
	}
	
	public GameObject NewTextureObject {
		get { return _NewTextureObject; }
	}
	
	public bool IsLock {
		get { return isLock; }
	}
	
	public bool IsSelected {
		get { return isSelected; }
	}

	void Awake() {
		_Texture3D = GetComponentInChildren<Texture3D>();
		// The collider uses the same mesh as the drawn quad, so raycasts match the visible image.
		_ImageCollider = _Texture3D.GetComponent<MeshCollider>();
		MeshFilter filter = _Texture3D.GetComponent<MeshFilter>();
		ImageCollider.sharedMesh = filter.sharedMesh;
	}
	
	void Start() {
		// ApplyLockStatus on an inactive object only stores the flag, so Start applies it again to
		// sync the icons.
		if (BikeHelper.IsFreeOfCharge(this.BikePartType)) {
			ApplyLockStatus(isLock);
		}
	}
	
	public void Init(GameObject lockPartPrefab, GameObject infoPartPrefab, GameObject newPartPrefab) {
		_LockTextureObject = CreateIcon(lockPartPrefab);
		_LockTextureObject.SetActive(false);
		_InfoTextureObject = CreateIcon(infoPartPrefab);
		_InfoTextureObject.SetActive(false);
		_NewTextureObject = CreateIcon(newPartPrefab);
		// The lock and info icons start hidden; the "new" badge shows only for new parts.
		_NewTextureObject.SetActive(BikeHelper.IsNewBikePart(BikePartType));
	}

	public void ApplyLockStatus(bool value) {
		if (gameObject.activeSelf) {
			// A locked part shows its lock icon and, if new, its badge. An unlocked part hides
			// both.
			if (value) {
				SetActive(_LockTextureObject.gameObject, true);
				SetActive(_NewTextureObject.gameObject, BikeHelper.IsNewBikePart(BikePartType));
			} else {
				SetActive(_LockTextureObject.gameObject, false);
				SetActive(_NewTextureObject.gameObject, false);
			}
		}
		isLock = value;
	}

	public void ApplySelectStatus(bool value) {
		isSelected = value;
		// Selected parts show at full brightness with the info icon visible. Others are dimmed to
		// 0.35 grey with the info icon hidden. Alpha is kept in both cases.
		if (value) {
			LightUpMaterial(Texture3D.GetComponent<Renderer>().material);
			if (_InfoTextureObject != null) {
				LightUpMaterial(_InfoTextureObject.GetComponent<Renderer>().material);
				_InfoTextureObject.SetActive(true);
			}
		} else {
			LightDownMaterial(Texture3D.GetComponent<Renderer>().material);
			if (_InfoTextureObject != null) {
				LightDownMaterial(_InfoTextureObject.GetComponent<Renderer>().material);
				_InfoTextureObject.SetActive(false);
			}
		}
	}
	
	GameObject CreateIcon(GameObject prefab) {
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.transform.parent = this.transform;
		// The prefab's world position becomes the icon's offset from this item.
		obj.transform.localPosition = prefab.transform.position;
		obj.transform.localScale = Vector3.one;
		var t3d = obj.GetComponent<Texture3D>();
		// On 2X displays the whole UV rect is doubled.
		if (GuiHelper.Is2X) {
			t3d._UvRect.x *= 2;
			t3d._UvRect.y *= 2;
			t3d._UvRect.width *= 2;
			t3d._UvRect.height *= 2;
		}
		t3d.GetComponent<Renderer>().material = LB2Materials.TitleMaterial;
		t3d.SetUv(ref t3d._UvRect);
		var filter = obj.GetComponent<MeshFilter>();
		var col = (MeshCollider)obj.GetComponent<Collider>();
		col.sharedMesh = filter.sharedMesh;
		return obj;
	}
	
	const float lightUpValue = 1f;
	static void LightUpMaterial(Material mat) {
		mat.color = new Color(1, 1, 1, mat.color.a);
	}

	const float lightDownValue = 0.35f;
	static void LightDownMaterial(Material mat) {
		mat.color = new Color(lightDownValue, lightDownValue, lightDownValue, mat.color.a);
	}

	static void SetActive(GameObject go, bool b) {
		go.SetActive(b);
		// The renderer is toggled along with the object.
		go.GetComponent<Renderer>().enabled = b;
	}
}
