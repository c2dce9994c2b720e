/*
 * Gives the title quad manager its material and, on 2x screens, rescales every child quad so it
 * keeps its size.
 */
using UnityEngine;
using System;

public class TitleGui : MonoBehaviour
{
	private void PreInitQuadMgr()
	{
		GUIQuadMgr quadMgr = base.GetComponent<GUIQuadMgr>();
		quadMgr.material = LB2Materials.TitleMaterial;
		
		// 由于显示选择框的矩形框（白框）是背景的一部分，要支持不同屏幕的大小，所以需要判断
		// 这种情况一定是1.5倍屏幕
		if (GuiHelper.Is2X)
		{
			foreach (GUIQuadObj backQuad in base.GetComponentsInChildren<GUIQuadObj>())
			{
				backQuad.mUV *= 2.0f;
				backQuad.mWidth = (int)Math.Ceiling(backQuad.mWidth * 2.0f);
				backQuad.mHeight = (int)Math.Ceiling(backQuad.mHeight * 2.0f);
				backQuad.mScale /= 2.0f;
				if (backQuad.name == "mask")
				{
					// The mask ends up at 0.75 of its authored scale.
					backQuad.mScale *= 1.5f;
				}
			}
		}
	}
}
