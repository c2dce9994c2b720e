/*
 * Drives one player's ability selector in the HUD. It keeps one icon quad and one name quad per
 * ability type, shows only the selected one, and dims it to 0.375 alpha when the owning player
 * cannot use it. UpdateItemVisibilities must run first, because it fills iconVisibilities and
 * availableItemCount from the player's ability counts, and ShowAll, NextAbility, PreviousAbility
 * and ChangeType all read that cached state. ChangeType cross-fades between types, Update watches
 * usability every frame and fades the selection up or down when it changes, and NewGuiButtonDown
 * fires the selected ability and plays a glow on FrameYellowGrow.
 */
using UnityEngine;
using System.Collections.Generic;
using Ani;

public class AbilityGui : MonoBehaviour
{
	/// <summary>
	/// Currently selected ability. ChangeType and UpdateItemVisibilities move it, and Update,
	/// ShowAll and NewGuiButtonDown read it.
	/// </summary>
	public AbilityType type;
	
	/// <summary>
	/// Shown instead of an icon when the player owns nothing. GetIcon also returns it for any type
	/// without an entry in icons, such as Bishop.
	/// </summary>
	public GUIQuadObj		EmptyIcon;
	
	public GUIQuadObj 		TurboBoostIcon;
	public GUIQuadObj		RocketJumpIcon;
	public GUIQuadObj		AllBoostIcon;
	public GUIQuadObj		AllJumpIcon;
	public GUIQuadObj		ProtectorIcon;
	public GUIQuadObj		SlowDownIcon;
	public GUIQuadObj		StealthIcon;
	public GUIQuadObj		DoubleJumpIcon;
	public GUIQuadObj		AirTurnIcon;
    public GUIQuadObj       FastChargeIcon;
    public GUIQuadObj       TurboBoostName;
    public GUIQuadObj       RocketJumpName;
    public GUIQuadObj       AllBoostName;
    public GUIQuadObj       AllJumpName;
    public GUIQuadObj       ProtectorName;
    public GUIQuadObj       SlowDownName;
    public GUIQuadObj       StealthName;
    public GUIQuadObj       DoubleJumpName;
    public GUIQuadObj       AirTurnName;
    public GUIQuadObj       FastChargeName;        

	public GUIQuadObj 		Frame;
	/// <summary>
	/// Glow overlay that NewGuiButtonDown scales up and fades out each time an ability is
	/// triggered.
	/// </summary>
	public GUIQuadObj		FrameYellowGrow;
	
	/// <summary>
	/// Back and Next are only tinted here: full alpha when two or more items can be cycled, 0.375
	/// otherwise.
	/// </summary>
	public GUIQuadObj		Back;
	public GUIQuadObj 		Next;


	
	
	private SingleDualGui singleDualGui;

	/// <summary>
	/// Per-type ownership flags written by UpdateItemVisibilities. The cycling loops index it
	/// directly, so it must hold every type they can reach before they run.
	/// </summary>
	private Dictionary<AbilityType,bool>	iconVisibilities	=	new Dictionary<AbilityType, bool>();
	private Dictionary<AbilityType,GUIQuadObj>	icons				=	new Dictionary<AbilityType, GUIQuadObj>();
    private Dictionary<AbilityType,GUIQuadObj>	labels				=	new Dictionary<AbilityType, GUIQuadObj>();
    /// <summary>
    /// Last usability state that Update has displayed. Update compares it with the player's state
    /// each frame and animates only when they differ, and ChangeType reseeds it for the new type.
    /// </summary>
    private bool                    canCurrentAbilityUse;
	/// <summary>
	/// Cached count of true entries in iconVisibilities, refreshed only by UpdateItemVisibilities.
	/// HasItems, HasNoItem and CanItemSelect all derive from it.
	/// </summary>
	private int 	availableItemCount = 0;
	private const float iconChangeDuration = 0.25f;

	public bool HasItems
	{
		get
		{
			return 0 < availableItemCount;
		}
	}

	public bool HasNoItem
	{
		get
		{
			return availableItemCount <= 0;
		}
	}

	public bool CanItemSelect
	{
		get
		{
			// Switching needs at least two owned types; with only one, cycling would land back on
			// the current type.
			return 2 <= availableItemCount;
		}
	}
	/// <summary>
	/// Number of enum members, used as the modulus when cycling. The cycling code treats the enum's
	/// values as consecutive integers starting at zero.
	/// </summary>
	private static readonly int abilityCount = System.Enum.GetValues(typeof(AbilityType)).Length;
	
   
	/// <summary>
    /// 품목의 수를 세는 함수
    /// </summary>
	private int GetAvailableItemCount()
	{
		int result = 0;	
		foreach(var iv in iconVisibilities)
		{
		   if(iv.Value)
            result++;
		}
	
		return result;
	}
	

	/// <summary>
    /// GUI패킷을 발생시킨 플레이어
    /// </summary>
    /// 
	private Player CurrentPlayer
	{
		get
		{
			// Single play and the upright half of dual play belong to the main player, and the
			// upside-down half belongs to the sub player. Any other GuiType yields null.
			switch(singleDualGui.GuiType)
			{
				case PlayerGuiType.SinglePlay:
					return Game.SharedInstance.MainPlayer;

				case PlayerGuiType.DualPlayUpright:
					return Game.SharedInstance.MainPlayer;

				case PlayerGuiType.DualPlayUpsideDown:
					return Game.SharedInstance.SubPlayer;
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// 각각의 요소(GUIQuadObj)들의 위치 보정 함수
	/// </summary>
	private void PostInitQuadMgr()
	{
		// Offsets accumulate on each call, so this must run once and only after Awake has filled
		// icons and labels. Example: on an iPad in dual play, the empty icon and icons move by
		// (24, 7), labels move by x only, and all scales grow by 1.33.
		if(GuiHelper.IsIPad)
		{
			float padOffsetX = !Game.SharedInstance.IsDualPlay ? 19f : 24f;
			float padOffsetY = !Game.SharedInstance.IsDualPlay ? 0f : 7f;
			
			EmptyIcon.Location += new Vector2(padOffsetX, padOffsetY);
			
			if(Game.SharedInstance.IsDualPlay)
			{
				EmptyIcon.Scale *= 1.33f;
			}

			foreach(var p in icons)
			{
				p.Value.Location += new Vector2(padOffsetX, padOffsetY);
				if(Game.SharedInstance.IsDualPlay)
				{
					p.Value.Scale *= 1.33f;
				}
			}
			
			foreach(var p in labels)
			{
				p.Value.Location += new Vector2(padOffsetX, 0f);
				if(Game.SharedInstance.IsDualPlay)
				{
					p.Value.Scale *= 1.33f;
				}
			}
		}
		else if(GuiHelper.IsIPhone5)
		{
			// On iPhone 5, only a horizontal shift of 43.5 is applied, with no scaling.
			float iphone5pad = 43.5f;
			EmptyIcon.Location += new Vector2(iphone5pad, 0);
			
			foreach(var p in icons)
			{
				p.Value.Location += new Vector2(iphone5pad, 0);
			}
			
			foreach(var p in labels)
			{
				p.Value.Location += new Vector2(iphone5pad, 0);
			}
		}
	}
	
	
	// Use this for initialization
	private void Awake () {
		
		// Registers each ability's icon and name quad. Bishop gets neither, so GetIcon falls back
		// to EmptyIcon and label lookups are guarded by ContainsKey.
		singleDualGui = GetComponent<SingleDualGui>();
		
		icons.Add(AbilityType.TurboBoost, 	TurboBoostIcon );
		icons.Add(AbilityType.RocketJump, 	RocketJumpIcon );
		icons.Add(AbilityType.AllBoost, 	AllBoostIcon );
		icons.Add(AbilityType.AllJump, 		AllJumpIcon );
		icons.Add(AbilityType.Protector, 	ProtectorIcon );
		icons.Add(AbilityType.SlowDown, 	SlowDownIcon );
		icons.Add(AbilityType.Stealth, 		StealthIcon );
		icons.Add(AbilityType.DoubleJump, 	DoubleJumpIcon );
		icons.Add(AbilityType.AirTurn, 		AirTurnIcon );
		icons.Add(AbilityType.FastCharge,   FastChargeIcon );
        labels.Add(AbilityType.TurboBoost, TurboBoostName);
        labels.Add(AbilityType.RocketJump, RocketJumpName);
        labels.Add(AbilityType.AllBoost, AllBoostName);
        labels.Add(AbilityType.AllJump, AllJumpName);
        labels.Add(AbilityType.Protector, ProtectorName);
        labels.Add(AbilityType.SlowDown, SlowDownName);
        labels.Add(AbilityType.Stealth, StealthName);
        labels.Add(AbilityType.DoubleJump, DoubleJumpName);
        labels.Add(AbilityType.AirTurn, AirTurnName);
        labels.Add(AbilityType.FastCharge, FastChargeName);
    }
	
	
	/// <summary>
	/// Shows all.
	/// 아이템의 종류에 따라 다른 모양의 아이콘을 보여준다
	/// </summary>
	public void ShowAll()
	{
		// Shows only the selected type's icon and label at full tint and hides every other one.
		if(HasItems)
		{
			foreach(var pair in icons)
			{
				pair.Value.Visible = type == pair.Key;
				pair.Value.Tint = new Color(1,1,1, 1);
			}
			
			foreach(var pair in labels)
			{
				pair.Value.Visible = type == pair.Key;
				pair.Value.Tint = new Color(1,1,1, 1);

			}
		}
		
		// The frame starts opaque and stays so when there are no items; otherwise it is dimmed
		// below together with the icon.
		Frame.Tint = new Color(1,1,1, 1f);
		
		if(HasNoItem)
		{

			EmptyIcon.Visible = true;
		}


		if(HasItems)
		{
			GetIcon(type).Visible = true;
			// Alpha 0.375 marks an ability the player currently cannot use. The same rule is
			// applied to the label and the frame.
			GetIcon(type).Tint = CurrentPlayer.CanUseAbility(type) ?
								 new Color(1,1,1,1f) : 
								 new Color(1,1,1,0.375f);
		   if(labels.ContainsKey(type))
		   {
		       labels[type].Visible = true;
		       labels[type].Tint = CurrentPlayer.CanUseAbility(type) ?
							       new Color(1,1,1,1f) : 
							       new Color(1,1,1,0.375f);
		     }
			Frame.Tint = CurrentPlayer.CanUseAbility(type) ?
						 new Color(1,1,1,1f) : 
						 new Color(1,1,1,0.375f);
		}

	}
	
	/// <summary>
	/// 아이템 변경까지의 과도기 동작수행 도중 취소 및 다른 아이템의 전환을 위한 함수
	/// </summary>
	/// 
	public void HideAll()
	{
		// Running fades are stopped as well as hidden, so a cross-fade started by ChangeType does
		// not keep animating the hidden quads.
		foreach(var pair in icons)
		{
			pair.Value.Visible = false;
			pair.Value.StopAnimation();
		}
			
		foreach(var pair in labels)
		{	
		    pair.Value.Visible = false;
			pair.Value.StopAnimation();
		}
			
		EmptyIcon.Visible = false;		
		
	}
	
	
	/// <summary>
	/// Returns the quad registered for the type, or EmptyIcon when none is registered.
	/// </summary>
	private GUIQuadObj GetIcon(AbilityType type)
	{
		GUIQuadObj result;
		
		if(icons.TryGetValue(type, out result))
		{
			return result;
		}
		else
		{
			return EmptyIcon;	
		}
	}
	
	/// <summary>
    /// 아이템 변경 함수
    /// </summary>
	public void ChangeType(AbilityType newType)
	{
		
		// Seeds Update's edge tracking with the new type's action state, so Update fades the new
		// icon up or down on its next frame if the player's state differs.
		canCurrentAbilityUse = CurrentPlayer.GetAction(newType).CanUse;
	
		float oldAlpha, newAlpha;
		// Alpha is full only when the action is ready and the player may use the ability;
		// otherwise it is 0.375. oldAlpha is the frame's starting tint, and newAlpha is the target
		// for the icon, label and frame.
		oldAlpha = CurrentPlayer.GetAction(type).CanUse && CurrentPlayer.CanUseAbility(type) ? 1f : 0.375f;
		newAlpha = CurrentPlayer.GetAction(newType).CanUse && CurrentPlayer.CanUseAbility(newType) ? 1f : 0.375f;
			

		GUIQuadObj oldIcon = GetIcon(type);
		GUIQuadObj newIcon = GetIcon(newType);
		
		oldIcon.StopAnimation();
		oldIcon.ClearAnimation();
		// The old icon fades to alpha 0 over iconChangeDuration but stays Visible; Update hides it
		// once its alpha reaches 0.
		oldIcon.Enabled = false;
		oldIcon.AnimateTo(iconChangeDuration, null,null,null,
							"Tint"	, new Color(1,1,1,0), 
							"easing", AnimationEasingType.LinearEasing);
		oldIcon.StartAnimation(Animate.OneShot, null,null,null);
		
		
		newIcon.StopAnimation();
		newIcon.ClearAnimation();
		newIcon.Enabled = true;
		// The new icon starts almost transparent at 0.1 and fades to newAlpha, so it crosses the
		// outgoing one.
		newIcon.Tint = new Color(1,1,1,0.1f);
		newIcon.Visible = true;

		newIcon.AnimateTo(iconChangeDuration, null,null,null,
							"Tint"	, new Color(1,1,1,newAlpha),
							"easing", AnimationEasingType.LinearEasing);
		newIcon.StartAnimation(Animate.OneShot, null,null,null);

	   //애니메이션을 이용한 라벨 교체 
	    if(labels.ContainsKey(type))
		{
			labels[type].StopAnimation();
			labels[type].ClearAnimation();
			labels[type].Enabled = false;
			labels[type].AnimateTo(iconChangeDuration, null,null,null,
								"Tint"	, new Color(1,1,1,0),
								"easing", AnimationEasingType.LinearEasing);
			labels[type].StartAnimation(Animate.OneShot, null,null,null);
		}
		
	   	if(labels.ContainsKey(newType))
		{
			labels[newType].StopAnimation();
			labels[newType].ClearAnimation();
			labels[newType].Enabled = true;
			labels[newType].Tint = new Color(1,1,1,0.1f);
			labels[newType].Visible = true;
			labels[newType].AnimateTo(iconChangeDuration, null,null,null,
								"Tint"	, new Color(1,1,1,newAlpha),
								"easing", AnimationEasingType.LinearEasing);
			labels[newType].StartAnimation(Animate.OneShot, null,null,null);		
		}		
		
		// 뒷판의 색을 바꿔준다 
		if(this.Frame.gameObject.activeSelf)
		{
			Frame.StopAnimation();
			Frame.ClearAnimation();
			Frame.Tint = new Color(1,1,1,oldAlpha);
			Frame.Visible = true;
			Frame.AnimateTo(iconChangeDuration, null,null,null,
							"Tint", new Color(1,1,1,newAlpha),
							"easing", AnimationEasingType.LinearEasing);
			Frame.StartAnimation(Animate.OneShot, null ,null,null);	
		}
		// type is assigned last because every lookup above uses it as the outgoing type.
		type = newType;
	}
	

	/// <summary>
    /// 다음 아이템으로의 전환 함수
    /// </summary>
	public void NextAbility()
	{
		// Example: with abilityCount N and type at N-1, the search starts at (N-1+1)%N = 0 and
		// steps forward, wrapping, until it finds an owned type. Because two or more types are
		// owned, it always stops at a type other than the current one.
		if(2 <= availableItemCount)
		{
			int newType = (int)type;
 
			newType = (newType + 1) % abilityCount;
			while(iconVisibilities[(AbilityType)newType] == false)
			{
				newType ++;
				newType %= abilityCount;
				
				
			}
			
			ChangeType((AbilityType)newType);

		}
	}
	
	/// <summary>
    /// 이전 아이템으로의 전환 함수
    /// </summary>
	public void PreviousAbility()
	{
		if(2 <= availableItemCount)
		{
			// abilityCount is added before subtracting 1 so the value never goes negative, since
			// C# % keeps the sign of the left operand. For type 0 this gives (0+N-1)%N = N-1, the
			// last type.
			int newType = (int)type + abilityCount - 1;
			
			newType %= abilityCount;
			while(iconVisibilities[(AbilityType)newType] == false)
			{
				newType += abilityCount;
				newType --;
				newType %= abilityCount;
			}
			
			ChangeType((AbilityType)newType);
		}
	}

    /// <summary>
    /// 각각의 보유 Count에 따라 iconvisibilities의 속성을 추가한다(else에서는 추가할 필요가 없다)
    /// </summary>
    public void UpdateItemVisibilities()
	{
		// A type counts as owned when the player holds at least one of it.
		iconVisibilities[AbilityType.TurboBoost] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.TurboBoost); 
        iconVisibilities[AbilityType.RocketJump] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.RocketJump); 
        iconVisibilities[AbilityType.AllBoost] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.AllBoost); 
        iconVisibilities[AbilityType.AllJump] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.AllJump); 
        iconVisibilities[AbilityType.Protector] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.Protector); 
        iconVisibilities[AbilityType.SlowDown] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.SlowDown); 
        iconVisibilities[AbilityType.Stealth] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.Stealth); 
        iconVisibilities[AbilityType.DoubleJump] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.DoubleJump); 
        iconVisibilities[AbilityType.AirTurn] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.AirTurn); 
        iconVisibilities[AbilityType.FastCharge] = 0 < CurrentPlayer.GetAbilityCount(AbilityType.FastCharge); 
        // Bishop is always marked unowned, so cycling and the item count never include it.
        iconVisibilities[AbilityType.Bishop] = false; 
		

        availableItemCount = GetAvailableItemCount();
		
		if(HasNoItem == false)
		{
			// If the selected type is no longer owned, this advances forward to the next owned
			// one. The loop ends because at least one entry is true here.
			while( iconVisibilities[type] == false)
			{
				type = (AbilityType)(((int)type + 1) % abilityCount);
			}
		}
		
		if(CanItemSelect)
		{
			Back.Tint = new Color(1,1,1,1);
			Next.Tint = new Color(1,1,1,1);
		}
		else
		{
			Back.Tint = new Color(1,1,1, 0.375f);
			Next.Tint = new Color(1,1,1, 0.375f);
		}
	}

	
	/// <summary>
	/// update의 마지막 단계에서 해당 아이템이 사용가능함녀 아이템을 변경후 보여주고 처음 아이템으로부터 변경된 아이템은 숨기는 함수
	/// </summary>
	private void Update () {
		
		// Unity's object-to-bool conversion makes this false while the game instance is absent or
		// destroyed, so nothing runs then.
		if(!Game.SharedInstance) return;
		
		if(HasItems)
		{
			//intro가 진행중일 경우
			if(!Game.SharedInstance.IsDualPlay && Game.SharedInstance.SinglePlayHud.gameObject.activeSelf 
				||
			   Game.SharedInstance.IsDualPlay && Game.SharedInstance.DualPlayHud.gameObject.activeSelf)
			{
				// Rising edge: the displayed state was unusable, but the action is now ready and
				// usable. The icon, label and frame fade up to full alpha once, and the flag
				// flips.
				if( !canCurrentAbilityUse && CurrentPlayer.GetAction(type).CanUse && CurrentPlayer.CanUseAbility(type) )
				{
					//현재 아이템을 보여준다
					GUIQuadObj icon = GetIcon(type);
					icon.StopAnimation();
					icon.ClearAnimation();
					icon.AnimateTo(iconChangeDuration, null,null,null,
									"Tint", new Color(1,1,1,1), 
									"easing", AnimationEasingType.LinearEasing);
					icon.StartAnimation(Animate.OneShot, null,null,null);
					
					if(labels.ContainsKey(type))
					{
						labels[type].AnimateTo(iconChangeDuration, null,null,null,
									"Tint"	, new Color(1,1,1,1),
									"easing", AnimationEasingType.LinearEasing);
						labels[type].StartAnimation(Animate.OneShot, null,null,null);

					}
					
					
					Frame.StopAnimation();
					Frame.ClearAnimation();
					
					Frame.AnimateTo(iconChangeDuration, null,null,null,
									"Tint"	, new Color(1,1,1,1),
									"easing", AnimationEasingType.LinearEasing);
					Frame.StartAnimation(Animate.OneShot, null,null,null);					
					
					
					canCurrentAbilityUse = true;
				}
				else if( canCurrentAbilityUse  )
				{
					//사용할수 없을때
					if( ! (CurrentPlayer.GetAction(type).CanUse && CurrentPlayer.CanUseAbility(type)) )
					{
						//아이템을 숨긴다
						GUIQuadObj icon = GetIcon(type);
						icon.StopAnimation();
						icon.ClearAnimation();
						icon.AnimateTo(iconChangeDuration, null,null,null,
										"Tint"	, new Color(1,1,1,0.375f),
										"easing", AnimationEasingType.LinearEasing);
						icon.StartAnimation(Animate.OneShot, null,null,null);
						
						if(labels.ContainsKey(type))
						{
							labels[type].AnimateTo(iconChangeDuration, null,null,null,
										"Tint"	, new Color(1,1,1,0.375f),
										"easing", AnimationEasingType.LinearEasing);
							labels[type].StartAnimation(Animate.OneShot, null,null,null);
						}
						
						// 뭉개기 
						Frame.StopAnimation();
						Frame.ClearAnimation();

						Frame.AnimateTo(iconChangeDuration, null,null,null,
										"Tint"	, new Color(1,1,1,0.375f),
										"easing", AnimationEasingType.LinearEasing);
						Frame.StartAnimation(Animate.OneShot, null,null,null);

						
						canCurrentAbilityUse = false;
					}
					
				}//End of else if( canCurrentAbilityUse  )
				
				
				
				
				// Hides quads whose tint has faded to alpha 0, which completes the fade-out
				// started in ChangeType.
				foreach(var p in icons)
				{
					
					if(p.Value.Visible)
					{
						Color col = p.Value.Tint;
						if(col.a <= 0)
						{
							p.Value.Visible = false;
						}
					}
					
					
				}
				
				foreach(var p in labels)
				{
					if(p.Value.Visible)
					{
						Color col = p.Value.Tint;
						if(col.a <= 0)
						{
							p.Value.Visible = false;
						}
					}
				}
				
			}//End of if(!Game.SharedInstance.IsDualPlay && Game.SharedInstance.SinglePlayHud.gameObject.activeSelf)
			

		}
	}

	
	
	
	void NewGuiButtonDown( NewGuiButton button )
	{
		// Fires the selected ability only while the game exists, the player is alive, has not won,
		// and may use it.
		if( Game.SharedInstance && 
			!CurrentPlayer.IsDead && !CurrentPlayer.IsWinner &&
			CurrentPlayer.CanUseAbility(type)) 
		{
			// Each ability type maps to the matching ActionType. Protector, SlowDown and Stealth
			// pass a fixed number to CreateParameters.
			switch(type)
			{
				case AbilityType.TurboBoost:
					CurrentPlayer.UseAction(ActionType.TurboBoost, TurboBoostAction.CreateParameters());
					break;
				
				case AbilityType.RocketJump:
					CurrentPlayer.UseAction(ActionType.RocketJump, RocketJumpAction.CreateParameters());
					break;
				
				case AbilityType.AllBoost:
					CurrentPlayer.UseAction(ActionType.AllBoost, AllBoostAction.CreateParameters());
					break;
				
				case AbilityType.AllJump:
					CurrentPlayer.UseAction(ActionType.AllJump, AllJumpAction.CreateParameters());
					break;
				
				case AbilityType.Protector:
					CurrentPlayer.UseAction(ActionType.Protector, ProtectorAction.CreateParameters(1.5f));
					break;
				
				case AbilityType.SlowDown:
					CurrentPlayer.UseAction(ActionType.SlowDown, SlowDownAction.CreateParameters(8f) );
					break;
				
				case AbilityType.Stealth:
					CurrentPlayer.UseAction(ActionType.Stealth, StealthAction.CreateParameters(12f));
					break; 
				
				case AbilityType.DoubleJump:
					CurrentPlayer.UseAction(ActionType.DoubleJump, DoubleJumpAction.CreateParameters());
					break;
				
				case AbilityType.AirTurn:
					CurrentPlayer.UseAction(ActionType.AirTurn, AirTurnAction.CreateParameters());
					break;
				
				case AbilityType.FastCharge:
					CurrentPlayer.UseAction(ActionType.FastCharge, FastChargeAction.CreateParameters());
					break;

				case AbilityType.Bishop:
					CurrentPlayer.UseAction(ActionType.Bishop, BishopAction.CreateParameters());
					break;
			}
			
			Vector2 beginSize, endSize;
			// The glow scale goes from 1 to 1.5, halved on 2X screens and cut to two thirds in
			// dual play. Example: 2X in dual play gives a begin of 0.5 × 0.6667 ≈ 0.333 and an end
			// of 0.75 × 0.6667 = 0.5.
			if(GuiHelper.Is2X)
			{
				beginSize = new Vector2(1f, 1f) /2;
				endSize = new Vector2(1.5f, 1.5f) /2;
			}
			else
			{
				beginSize = new Vector2(1f, 1f);
				endSize = new Vector2(1.5f, 1.5f);
			}
			//양면일때
			if(Game.SharedInstance.IsDualPlay)
			{
				beginSize *= 0.6666667f;
				endSize *= 0.6666667f;
			}
			
			
			FrameYellowGrow.StopAnimation();
			FrameYellowGrow.ClearAnimation();
			FrameYellowGrow.Tint = new Color(1,1,1,1);
			FrameYellowGrow.Scale = beginSize;
			// The glow fades to transparent while it grows over 0.6 seconds.
			FrameYellowGrow.AnimateTo(0.6f, null,null,null,
						"Tint", new Color(1,1,1,0), 
						"Scale", endSize,
						"easing", AnimationEasingType.LinearEasing);
			FrameYellowGrow.StartAnimation(Animate.OneShot, null,null,null);
			
			//현재 아이템이 사용불가라면 Frame도 뭉개기
		      if (Frame.gameObject.activeSelf && ! CurrentPlayer.CanUseAbility(type)) 
		      {
				Frame.StopAnimation();
				Frame.ClearAnimation();
				Frame.Tint = new Color(1, 1, 1, 1);
				Frame.Visible = true;
				Frame.AnimateTo(iconChangeDuration, null, null, null,
						"Tint", new Color( 1, 1, 1, 0.375f), 
						"easing", AnimationEasingType.LinearEasing);
		        Frame.StartAnimation(Animate.OneShot, null, null, null);
		      }
		}
		
		// Reported on every press, including presses where no ability was triggered.
		Game.SharedInstance.PlayerUseItem(singleDualGui.GuiType);
	}
}
