/*
 * Adapts a GUI quad manager and its child quads to the screen kind before and after the manager
 * initialises. At 2X, PreInitQuadMgr picks the material and doubles each child quad's UV and pixel
 * size while halving its scale to offset the doubled size. PostInitQuadMgr then doubles every
 * child box collider.
 */
using UnityEngine;

/// <summary>
/// 解像度によってGUIのUVやサイズを置き換え、対応する
/// </summary>
public class CrossPlatformGui : MonoBehaviour {
	public Material material;
	public Material material2X;
	public Material materialForIPad;
	
	void PreInitQuadMgr() {
		var mgr = (GUIQuadMgr)GetComponent(typeof(GUIQuadMgr));
		
		//マテリアルの入れ替え
		if (material2X) {
			if (GuiHelper.Is2X) {
				mgr.material = material2X;
			} else {
				mgr.material = material;
			}
		} else if (GuiHelper.IsIPad) {
			mgr.material = materialForIPad;
		} else {
			mgr.material = material;
		}
		
		if (GuiHelper.Is2X) {
			//に2倍にする
			foreach (var quad in GetComponentsInChildren<GUIQuadObj>(true)) {
				quad.mUV *= 2.0f;
				quad.mWidth = Mathf.CeilToInt(quad.mWidth * 2.0f);
				quad.mHeight = Mathf.CeilToInt(quad.mHeight * 2.0f + 1.0f);	//とりあえず1足しておかないと接続が怪しい
				quad.mScale /= 2.0f;
			}
		}
	}
	
	void PostInitQuadMgr() {
		if (GuiHelper.Is2X) {
			foreach (var boxCollider in GetComponentsInChildren<BoxCollider>(true)) {
				if (boxCollider) {
					boxCollider.size *= 2.0f;
				}
			}
		}
	}
}
