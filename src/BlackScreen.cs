/*
 * Sets the child quad's scale to 320 high and 480 wide times aspect over 1.5.
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour {

    void PreInitQuadMgr() {
        GUIQuadObj quad = base.GetComponentInChildren<GUIQuadObj>();
        quad.mScale = new Vector2(480f * ((float) Screen.width / (float) Screen.height / 1.5f), 320f);
    }
}
