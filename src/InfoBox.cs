/*
 * Shows a modal info panel for a selected bike part: a dimming mask, a backdrop, a name line, up
 * to eight description lines, a lock icon and purchase buttons. Start lays the texts out and hides
 * everything. Open fills the texts from a BikePartInfo and reveals the panel, then UpdateLockState
 * picks the purchase button and lock icon. Close hides all of it. selectedInfo holds the part
 * while the panel is open, so UpdateLockState can be called again later to refresh the buttons.
 */
using UnityEngine;
using System.Runtime;
using System.Collections;

public class InfoBox : MonoBehaviour
{
	public GUIQuadObj infoBack;	
	public GUIQuadObj infoBorder;
	public GUIQuadObj mask;
	
	public GUIQuadObj infoLockIcon;
	
	private const float openTime = 0.5f;
	private const float closeTime = 0.5f;
	
	// alpha控制在0.65
	private const float maxMaskAlpha = 0.65f;
	
	public GUIQuadObj infoReturn;
	
	// purchase 按钮
	public GUIQuadObj infoPurchaseOff;
	public GUIQuadObj infoPurchaseOn;
	//not customizable 按钮
	public GUIQuadObj notCustomizable;
	
	public GUITextMgr textMgr;
	private Font font;
	private GUITextObj textObj;
	private ArrayList descTextObjs;
	private bool isShowing;
	private BikePartInfo selectedInfo;
	
	void Awake()
	{
		font = LB2Resources.InfoBoxFont;
	}
	
	void Start()
	{						
		// 初始化名字和文本
		textObj = textMgr.GetGUIText(8);
		textObj.Text = string.Empty;
		// Layout is authored for a 320-high screen at 1.5 aspect, scaled by height and centred
		// horizontally. For 1136x640, scale is 2 and xOffset is (1136-960)/2 = 88, so the name
		// sits at x 136*2+88 = 360 and y 75*2-320 = -170.
		float scale = Screen.height / 320f;
        float xOffset = (Screen.width - Screen.height * 1.5f) / 2f;
        textObj.Location = new Vector2(136f * scale + xOffset, 75f * scale - (Screen.height - 320f));
        textObj.SetFormat(font, TextAlignment.Left, TextAnchor.UpperLeft, 1.34f, 4f);
        textObj.TextMaterial.color = Color.white;
        textObj.Enabled = false;
        GuiHelper.AdjustText(textObj, GUIAlignment.Center, GUIOrientation.Landscape);
        if (GuiHelper.IsIPad && !GuiHelper.IsIPad3)
        {
        	textObj.LocY += 17f;
        }
        
        descTextObjs = new ArrayList();
        // Eight description lines are made here, each 14*scale pixels below the one before.
        // Descriptions longer than eight lines are cut off in Open.
        for (int i = 0; i < 8; i++)
        {
        	GUITextObj tmpDescTextObj = textMgr.GetGUIText(8);
        	tmpDescTextObj.Location = new Vector2(115f * scale + xOffset, 119f * scale - (Screen.height - 320f) + 14f * i * scale);
        	tmpDescTextObj.SetFormat(font, TextAlignment.Left, TextAnchor.UpperLeft, 1.34f, 4f);
	        tmpDescTextObj.TextMaterial.color = Color.white;
	        tmpDescTextObj.Enabled = false;
	        GuiHelper.AdjustText(tmpDescTextObj, GUIAlignment.Center, GUIOrientation.Landscape);
	        descTextObjs.Add(tmpDescTextObj);
	        if (GuiHelper.IsIPad && !GuiHelper.IsIPad3)
	        {
	        	tmpDescTextObj.LocY += 17f;
	        }
        }
        
        /*引导界面的部件介绍*/
        infoBack.Visible = false;
        infoBorder.Visible = false;
        mask.Visible = false;
        mask.Tint = new Color(1f,1f,1f,maxMaskAlpha);
		infoLockIcon.Visible = false;
		notCustomizable.Visible = false;
		infoReturn.Visible = false;
		infoPurchaseOff.Visible = infoPurchaseOff.Enabled = false;
		infoPurchaseOn.Visible = infoPurchaseOn.Enabled = false;
		
		
		
		
	}
	
	public bool IsShowing { 
		get { return isShowing; }
	}
	
	/*******************/
	/* 设置选中的内容*/
	/*******************/
	public void UpdateLockState()
	{
		// 重新设置infobox
		if (selectedInfo != null)
		{
			BikePartInfo info = selectedInfo;
			// Purchase buttons change only when the privacy policy is accepted and the part can be
			// bought; otherwise they keep their last state. Quantity 0 or less shows the active
			// button and stores the item in SelectedItemType. Stock on hand hides both buttons. No
			// merchandise shows the inactive button.
			if (PNetHelper.HasAcceptanceOfPrivacyPolicy())
			{
				if (BikeHelper.CanPurchase(info.PartType))
				{
					ItemType itemType = BikeHelper.ToItemType(info.PartType);
					if (PNetHelper.HasMerchandisesForItem(itemType))
					{
						if (PNetHelper.GetQuantityOfItem(itemType) <= 0)
						{
							infoPurchaseOff.Visible = infoPurchaseOff.Enabled = false;
							infoPurchaseOn.Visible = infoPurchaseOn.Enabled = true;
							SelectedItemType = itemType;
						}
						else
						{
							infoPurchaseOff.Visible = infoPurchaseOff.Enabled = false;
							infoPurchaseOn.Visible = infoPurchaseOn.Enabled = false;
						}
					}
					else
					{
						infoPurchaseOn.Visible = infoPurchaseOn.Enabled = false;
						infoPurchaseOff.Visible = infoPurchaseOff.Enabled = true;
					}
				}
			}
			//lock state
			if (info.CanUse == false)
			{
				infoLockIcon.Visible = true;
			}
			else
			{
				infoLockIcon.Visible = false;
			}
		}
	}
	
	// 开启infobox
	public bool Open(BikePartInfo info)
	{
		selectedInfo = info;
		// If the panel is already visible, Open returns false and leaves the texts and buttons as
		// they were, though selectedInfo is still replaced.
		if (!infoBack.Visible)
		{
			infoBack.Visible = true;
			infoBorder.Visible = true;
			mask.Visible = true;
			
			infoReturn.Visible = true;
			if (BikeHelper.IsSpecialBody(info.PartType))
			{
				notCustomizable.Visible = true;
			}
			UpdateLockState();

			// 为文本赋值
			textObj.Enabled = true;
			textObj.Text = info.DisplayName + (info.CanUse ? string.Empty : " (LOCKED)");
			for (int i = 0; i < descTextObjs.Count; i++)
			{
			    GUITextObj tmpDescTextObj = descTextObjs[i] as GUITextObj;
				// Lines past the end of Description are blanked, so text from a part shown earlier
				// does not linger.
				tmpDescTextObj.Text = i < info.Description.Length ? info.Description[i] : string.Empty;
				tmpDescTextObj.Enabled = true;
			}
			isShowing = true;
			return true;
		}
		return false;
	}
	
	// 关闭infobox
	public bool Close()
	{
		// selectedInfo is cleared even when the panel was already hidden, so a later
		// UpdateLockState does nothing.
		selectedInfo = null;
		if (infoBack.Visible)
		{
			infoBack.Visible = false;			
			infoBorder.Visible = false;
			mask.Visible = false;
			infoLockIcon.Visible = false;
			infoReturn.Visible = false;
			infoPurchaseOn.Visible = infoPurchaseOn.Enabled = false;
			infoPurchaseOff.Visible = infoPurchaseOff.Enabled = false;
			notCustomizable.Visible = false;

			
			textObj.Enabled = false;
			for (int i = 0; i < descTextObjs.Count; i++)
			{
				GUITextObj tmpDescTextObject = descTextObjs[i] as GUITextObj;
				tmpDescTextObject.Enabled = false;
			}
			isShowing = false;
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// This is static, so all instances share it. It is written only when the active purchase
	/// button is shown.
	/// </summary>
	public static ItemType SelectedItemType;
}
