/*
 * Places a clickable regen-area marker on the minimap and, on click, walks the hero there.
 * SetRegenGroup must run first: it stores the regen id, sizes the collider and sprite from the
 * regen definition and positions the marker. A click picks a target point, stops auto hunting and
 * auto quests, and asks the hero to move; if the hero refuses, Co_Move retries every frame.
 * Meanwhile Co_Blink flashes the sprite until the move callback calls OnStopBlink, which stops
 * every coroutine on this component.
 */
using UnityEngine;
using System.Collections;

public class CMinimapRegenGroup : MonoBehaviour
{
	ushort				m_regenID;
	public UISprite		m_Sprite			= null;

	bool				m_Move				= false;
	Vector3				m_MovePos;
	public void			SetRegenGroup( ushort regenID )
	{		
		m_regenID							= regenID;
		SRegenDEF? Data						= IGlobal.DataMgr.GetRegenDef( regenID );
		if( !Data.HasValue )	{ return; }

		var Sphere							= collider as SphereCollider;
		// Sizes of 20 or less become 20 and larger ones are truncated, e.g. Size 12 gives radius
		// 20 and Size 35.7 gives 35; the sprite then spans the diameter.
		Sphere.radius						= Data.Value.Size <= 20 ? 20 : (int)Data.Value.Size;

		m_Sprite.width						= m_Sprite.height = (int)Sphere.radius * 2;
		
		if( Global.MiniMap != null )
		{
			Vector3 Pos;

			Pos.x							= Data.Value.PosX;
			Pos.y							= 0;
			// The definition's PosY is a ground coordinate, so it goes into world Z with Y at 0
			// before conversion to minimap space.
			Pos.z							= Data.Value.PosY;
			
			transform.localPosition			= Global.MiniMap.ConvertUnitMapPos( Pos );			
		}
		
	}
	IEnumerator Co_Blink()
	{
		// One wait object is reused; toggling every 0.25 seconds gives a full on-off cycle of half
		// a second.
		WaitForSeconds Wait					= new WaitForSeconds(0.25f);

		while( true )
		{
			yield return Wait;

			m_Sprite.enabled				= !m_Sprite.enabled;
		}
	}

	/// <summary>
	/// Narrows the target to a point near the hero: the allowed circle around MovePos first shrinks
	/// by the height difference, e.g. radius 2 with a 0.5 height gap becomes 1.5.
	/// </summary>
	void MovePosCalculation( float Radius, ref Vector3 MovePos )
	{
		Vector3 HeroPos						= Global.HERO.Unit.UnitTransform.position;
		
		Radius								-= Mathf.Abs( MovePos[1] - HeroPos[1] );
		
		Navigation.SCircle2 CanMoveArea		= new Navigation.SCircle2( MovePos[0], MovePos[2], Radius );

		Vector2 CheckPos;
		CheckPos.x							= HeroPos[0];
		CheckPos.y							= HeroPos[2];
		CheckPos							= Global.HERO.GetRandPos( CheckPos );

		Vector3 adjustPos					= HeroPos;

		adjustPos.x							= CheckPos.x;
		adjustPos.z							= CheckPos.y;
			

		float OriginLength					= Vector3.Distance( HeroPos , MovePos );
		float adjustLength					= Vector3.Distance( adjustPos , MovePos );

		// If the random point near the hero lies farther from the target than the hero does, the
		// circle shrinks by that extra distance, e.g. 0.3 farther turns 1.5 into 1.2.
		if( adjustLength > OriginLength )
		{
		    CanMoveArea.SetRadius(Radius - (adjustLength -OriginLength));
		}
		
		// Only X and Z are replaced when Intersection reports a hit; Y keeps the original target
		// height.
		if( CanMoveArea.Intersection( CheckPos , Navigation.CPathFinder._MOVEMENT_THRESHOLD , ref CheckPos ) )
		{			
			MovePos[0]						= CheckPos[0];
			MovePos[2]						= CheckPos[1];
		}
		Global.HERO.SetRandPos();
	}
	//------------------------------------------------------------------------------------------
	public void	OnClickRegenGroup( )
	{
		SRegenDEF? Data						= IGlobal.DataMgr.GetRegenDef( m_regenID );
		if( !Data.HasValue )	{ return; }

		if( Global.MiniMap == null ) { Debug.LogWarning("MRG Minimap is null"); return; }
		
		Vector3 Position					= Vector3.zero;
		
		// For a recall selection the target comes from the regen data entry matching the selected
		// object and this regen id, adjusted by MovePosCalculation with twice the hero's object
		// radius.
		if( (EOBJECT_TYPE)Global.MiniMap.SelectObjectType == EOBJECT_TYPE.OBJECT_TYPE_RECALL )
		{

			foreach( var RegenList in IGlobal.DataMgr.GetRegenDataDef( ).dic )
			{ 
				for (int i = 0; i < RegenList.Value.Count; ++i)
				{
					SRegenDataDEF tmpData = RegenList.Value[i];
					
					if (tmpData.ObjectType == Global.MiniMap.SelectObjectType && tmpData.ObjectId == Global.MiniMap.SelectObjectId)
					{
						if (tmpData.RegenId == Data.Value.Id)
						{
							Position = new Vector3(tmpData.PosX, 0, tmpData.PosZ);							
							MovePosCalculation(Global.HERO.ObjectRadius() * 2f, ref Position);

							// This break leaves only the inner loop; the outer loop goes on over
							// the remaining lists. If nothing matches, Position stays at zero.
							break;
						}
					}
				}
			}			
		}
		else
		{
			Position						= new Vector3( Data.Value.PosX , 0 , Data.Value.PosY );
		}
		
		Global.MiniMap.StopRegenGroupBlink();
		if( Global.HERO.ObjectState.IsAutoHunting )
		{
			Global.HERO.AutoManager.StopAutoHunting( );             
		}
		Global.HERO.AutoManager.ClearAutoQuest();


		// The callback passed to MoveToPosition stops the blink and clears auto-move; the return
		// value tells whether the move was accepted.
		m_Move								= Global.HERO.MoveToPosition( Position , (bMove)=>
		{
			OnStopBlink();
			Global.HERO.ObjectState.IsAutoMove = false;
		} );

		// Stops any earlier retry loop so repeated clicks do not leave several retries running.
		StopCoroutine( "Co_Move" );	

		if( m_Move )
		{
			Global.HERO.ObjectState.IsAutoMove	= true;
		}
		else
		{
			m_MovePos							= Position;			
			
			StartCoroutine( "Co_Move" );	
		}
		
		StartCoroutine( "Co_Blink" );		
	}

	/// <summary>
	/// Retries once per frame with the saved position until the hero accepts the move, then marks
	/// auto-move and ends.
	/// </summary>
	IEnumerator Co_Move()
	{
		while(true)
		{
			m_Move = Global.HERO.MoveToPosition( m_MovePos , (bMove)=>
			{
				OnStopBlink();
				Global.HERO.ObjectState.IsAutoMove = false;
			} );
			if( m_Move )
			{
				Global.HERO.ObjectState.IsAutoMove	= true;

				yield break;
			}
			yield return null;
		}
	}

	public void OnDestroy()
	{
		if(Global.HERO != null)
		{
			Global.HERO.ClearMovePotionCallBack( Global.HERO.ObjectState.IsAutoMove );
		}
	}

	public void OnStopBlink()
	{
		// Ends Co_Move and every other coroutine on this component, not only the blink.
		StopAllCoroutines();
		m_Sprite.enabled					= true;
	}
	//------------------------------------------------------------------------------------------
}
