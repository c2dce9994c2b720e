/*
 * Gives the logo quad manager its material and, on 2x screens, doubles each child quad's UV and
 * pixel size while halving its scale.
 */
using UnityEngine;
using System;

public class TitleLogos : MonoBehaviour
{
	private void PreInitQuadMgr()
	{
		GUIQuadMgr quadMgr = (GUIQuadMgr)base.GetComponent(typeof(GUIQuadMgr));
		quadMgr.material = LB2Materials.TitleLogosMaterial;
		if (GuiHelper.Is2X)
		{
			foreach (GUIQuadObj backQuad in base.GetComponentsInChildren(typeof(GUIQuadObj)))
			{
				backQuad.mUV *= 2.0f;
				backQuad.mWidth = (int)Math.Ceiling(backQuad.mWidth * 2.0f);
				backQuad.mHeight = (int)Math.Ceiling(backQuad.mHeight * 2.0f);
				backQuad.mScale /= 2.0f;
			}
		}
	}
}
