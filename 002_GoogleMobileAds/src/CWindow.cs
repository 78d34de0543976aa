/*
 * Serves as the base for UI windows on a Unity GameObject. It runs the subclass's InitWindow once,
 * shows or hides the object, and plays an optional opening tween. It also keeps a list of popup
 * windows that are closed and destroyed whenever this window is hidden. Showing calls
 * SetActiveWindow(true), which activates the object, makes sure it is initialized, then calls
 * OnActive(true). OnActive adds TweenScale or TweenAlpha components whose finish callback,
 * OnActiveAnmationEnd, removes them again. A helper returns a hero menu window to its previous
 * screen, and a hook answers the Android back button.
 */
using UnityEngine;
using System.Collections.Generic;

//===============================================================
// 윈도우 기본
public abstract class CWindow : MonoBehaviour 
{
	/// <summary>
	/// Created on the first AddBox call and null until then, so each method that reads it checks
	/// for null first.
	/// </summary>
	private List<CWindow> m_BoxWindows;	// 팝업 윈도우들
	//---------------
	protected bool m_bActive;	// 액티브
	/// <summary>
	/// Makes InitWindow run at most once, however many times Initialization is called.
	/// </summary>
	private bool m_bInit;		// 초기화

	private bool m_bDestroy;
	public bool	bDestroy
	{
		get {return m_bDestroy;}
		set {m_bDestroy= value;}
	}
	
	/// <summary>
	/// Subclass setup, called only through Initialization.
	/// </summary>
	protected abstract	void	InitWindow();
	
	// 초기화
	public	void	Initialization()
	{
		// 몇번 쓸데없이 들어오는 이유
		if(!m_bInit)
		{
			// The flag is set before InitWindow runs, so a call to Initialization from inside
			// InitWindow does not run it again.
			m_bInit = true;
			InitWindow();
		}
	}
	
	/// <summary>
	/// Awake runs only once the object is first active, so SetActiveWindow also calls
	/// Initialization, and the flag turns the second call into a no-op.
	/// </summary>
	protected virtual void Awake()
	{
		Initialization();
	}
	
	protected virtual void Start()
	{

	}

	/// <summary>
	/// An enum value of 0 means no opening animation.
	/// </summary>
	public EWINOW_ACTIVE_ANIMATION_TYPE m_eActiveAnimationType;	// 윈도우 액티브시 나타나는 애니메이션 타입

	// 윈도우 액티브 될때
	public virtual void OnActive(bool bActive)
	{
		// Hiding closes the popups first and never plays an animation.
		if(bActive == false)
			CloseBox();
		
		if(m_eActiveAnimationType == 0 ||
			bActive == false)
			return;
		
		TweenScale cTweenScale;
		TweenAlpha cTweenAlpha;
		// Every tween lasts 0.2 seconds.
		float ftm = 0.2f;	// 지속시간
		
		switch(m_eActiveAnimationType)
		{
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL:
			// A new component is added on each activation and removed by OnActiveAnmationEnd; for
			// example, the scale grows from 0.1 by 0.1 up to 1 by 1 over 0.2 s.
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				cTweenScale.from = new Vector3(0.1f, 0.1f, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
				cTweenScale.eventReceiver = gameObject;
				cTweenScale.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL_DELUTE:
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				cTweenScale.from = new Vector3(0.1f, 1, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
				cTweenScale.eventReceiver = gameObject;
				cTweenScale.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_VERTICAL:
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				cTweenScale.from = new Vector3(1, 0.1f, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
				cTweenScale.eventReceiver = gameObject;
				cTweenScale.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.FadeIn:
			cTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			if(cTweenAlpha != null)
			{
				cTweenAlpha.from = 0;
				cTweenAlpha.to = 1;
				cTweenAlpha.duration = ftm;
				cTweenAlpha.eventReceiver = gameObject;
				cTweenAlpha.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.FadeOut:
			cTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			if(cTweenAlpha != null)
			{
				cTweenAlpha.from = 1;
				cTweenAlpha.to = 0;
				cTweenAlpha.duration = ftm;
				cTweenAlpha.eventReceiver = gameObject;
				cTweenAlpha.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL_FADEIN:
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				// In the combined cases only the alpha tween is given the finish callback. Both
				// tweens share the same duration, so that one callback removes both components.
				cTweenScale.from = new Vector3(0.1f, 0.1f, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
			}
			//---------------------
			cTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			if(cTweenAlpha != null)
			{
				cTweenAlpha.from = 0;
				cTweenAlpha.to = 1;
				cTweenAlpha.duration = ftm;
				cTweenAlpha.eventReceiver = gameObject;
				cTweenAlpha.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_DELUTE_FADEIN:
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				cTweenScale.from = new Vector3(0.1f, 1, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
			}
			//---------------------
			cTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			if(cTweenAlpha != null)
			{
				cTweenAlpha.from = 0;
				cTweenAlpha.to = 1;
				cTweenAlpha.duration = ftm;
				cTweenAlpha.eventReceiver = gameObject;
				cTweenAlpha.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_VERTICAL_FADEIN:
			cTweenScale = gameObject.AddComponent<TweenScale>();
			if(cTweenScale != null)
			{
				cTweenScale.from = new Vector3(1, 0.1f, 1);
				cTweenScale.to = Vector3.one;
				cTweenScale.duration = ftm;
			}
			//---------------------
			cTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			if(cTweenAlpha != null)
			{
				cTweenAlpha.from = 0;
				cTweenAlpha.to = 1;
				cTweenAlpha.duration = ftm;
				cTweenAlpha.eventReceiver = gameObject;
				cTweenAlpha.callWhenFinished = "OnActiveAnmationEnd";
			}
			break;
		default:
			// Any other nonzero value adds no tween and only logs an error.
			Debug.LogError("Out of Range");
			break;
		}
	}
	// 아이콘 클릭
	public virtual void OnIconClick(CBaseIcon Icon)
	{
	}
	
	// 이전창을 그림
	public virtual	void	OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
	{
		// If the hero menu is inactive, nothing is shown and the stack is not popped.
		if(HeroMenuWindow.IsActive() == false)
			return;
		
		// Maps the earlier screen type to the matching show method. Item, bag and badge-swap all
		// return to the bag, and any unlisted type returns to the main screen.
		switch(BeforType)
		{
		case EHEROMENUWIN_TYPE.EWT_INFO_ENHANCE:		HeroMenuWindow.OnShowEnhanced();		break;
		case EHEROMENUWIN_TYPE.Craft:		HeroMenuWindow.OnShowCraft();		break;
		case EHEROMENUWIN_TYPE.Polishing:	HeroMenuWindow.OnShowPolishing();	break;
		case EHEROMENUWIN_TYPE.Decompose:	HeroMenuWindow.OnShowDecompose();	break;
		case EHEROMENUWIN_TYPE.EWT_INFO_DETACHMENT:	HeroMenuWindow.OnShowDescent();		break;
			
		case EHEROMENUWIN_TYPE.EWT_ITEM:				HeroMenuWindow.OnShowBag();				break;
		case EHEROMENUWIN_TYPE.Bag:			HeroMenuWindow.OnShowBag();				break;
		case EHEROMENUWIN_TYPE.EWT_BADGE_SWAP:			HeroMenuWindow.OnShowBag();				break;

		case EHEROMENUWIN_TYPE.Arena:			HeroMenuWindow.OnShowGuild();			break;
		default:														HeroMenuWindow.OnShowMain();			break;
		}
		//---------------- 스택에서 빠지기
		HeroMenuWindow.PopBeforeStack();
	}
	// 에니메이션 끝
  public virtual void OnActiveAnmationEnd()
  {
		// Removes the tween components that OnActive added for the same type; a type with no case
		// here, such as 0, removes nothing.
		switch(m_eActiveAnimationType)
		{
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL:
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL_DELUTE:
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_VERTICAL:
			Destroy(gameObject.GetComponent<TweenScale>());
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.FadeIn:
		case EWINOW_ACTIVE_ANIMATION_TYPE.FadeOut:
			Destroy(gameObject.GetComponent<TweenAlpha>());
			break;
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_HORIZENTAL_FADEIN:
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_DELUTE_FADEIN:
		case EWINOW_ACTIVE_ANIMATION_TYPE.EWAT_VERTICAL_FADEIN:
			Destroy(gameObject.GetComponent<TweenScale>());
			Destroy(gameObject.GetComponent<TweenAlpha>());
			break;
		}
	}  
	//-----------------------
	// 윈도우 보이기
	public	virtual	void	SetActiveWindow(bool bActive)
	{
		if(gameObject != null)
		{
			// When showing, the object is activated first so Awake and InitWindow can run before
			// the tween is added. When hiding, OnActive(false) closes the popups while the object
			// is still active, and only then is it deactivated.
			if(bActive == true)
			{
				gameObject.SetActive(true);
				Initialization();
				OnActive(true);
			}
			else
			{
				Initialization();
				OnActive(false);
				gameObject.SetActive(false);
			}
		}
	}
	// 윈도우 활성화 체크
	public virtual	bool	IsActive()
	{
		if(gameObject==null)
			return	false;
		// activeSelf reflects only this object's own flag, not whether its parents are active.
		return	gameObject.activeSelf;
	}
	//-------------------------- - -
	// 팝업 윈도우 관련
	public void AddBox(CWindow Box)
	{
		// The list does not check for duplicates, so the same box can be added twice.
		if(m_BoxWindows == null)
		{m_BoxWindows = new List<CWindow>();}
		m_BoxWindows.Add(Box);
	}
	//-------------------------- - -
	public void RemoveBox(CWindow Box)
	{
		// List.Remove drops only the first matching entry.
		if(m_BoxWindows != null)
		{m_BoxWindows.Remove(Box);}
	}
	//-------------------------- - -
	public void CloseBox()
	{
		if(m_BoxWindows == null)
			return;
		//--------------------
		for(int i = 0; i < m_BoxWindows.Count; i++)
		{
			if(m_BoxWindows[i] != null)
			{
				if(m_BoxWindows[i].IsActive())
				{m_BoxWindows[i].SetActiveWindow(false);}
				//-------------------- - -
				if(m_BoxWindows[i].gameObject != null)
				{NGUITools.Destroy(m_BoxWindows[i].gameObject);}
			}
		}
		//--------------------
		m_BoxWindows.Clear();
	}
	//-------------------------- - -
	// 안드로이드 백버튼 반응하냐 
	public virtual bool AndroidBackBtn()
	{	
		// The default returns true, meaning the back action may proceed; an override should return
		// false while going back must be blocked.
		Debug.LogWarning("override me");
		return true;
		// 뒤로가기를 하면 안되는 상태일때 false
	}
}
