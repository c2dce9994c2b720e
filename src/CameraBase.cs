using UnityEngine;

/// <summary>
/// カメラを処理する
/// </summary>
public class CameraBase : MonoBehaviour
{
	private Camera cutInCamera;
	
	/// <summary>
	/// Awake
	/// </summary>		
	private void Awake()
	{
		// The first Camera found on this object or its children, which may be this object's own
		// camera.
		this.cutInCamera = base.GetComponentInChildren<Camera>();
	}
	
	/// <summary>
	/// CutInCameraを取得する
	/// </summary>
	public Camera CutInCamera
	{
		get { return this.cutInCamera; }
	}
}
