/*
 * Base MonoBehaviour for the scene model of a game unit. Each frame it moves the unit in one of
 * four move states: default path finding, push/pull, dash wait or dash. It then ticks the linked
 * CBaseObject according to object type. It wraps a CPathFinder for navigation queries and tracks
 * pending equipment loads in m_AssetModelLoadList and LoadModelCnt, showing the unit once loads
 * drain. It also owns the name card, the pooled shadow and smooth rescaling. Init sets
 * m_Transform, the Attach child and the path finder that most members rely on, and Clear resets
 * that state so the object can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Navigation;
using UnityEngine;

public abstract class CBaseModelControl : MonoBehaviour
{
	[HideInInspector]
	public string m_ModelPath;

	public EMODEL_TYPE m_Model_TYPE;

	/// <summary>
	/// Facing is applied to this transform (LookAt, MoveUpdateCallBack), while m_Transform carries
	/// the world position.
	/// </summary>
	public Transform m_ModelTransform;

	/// <summary>
	/// Used as the x and y local scale of the spawned shadow; z stays 1.
	/// </summary>
	public float m_ShadowSize = 1.5f;

	public CAniControl m_AniContorl;

	/// <summary>
	/// Created once in SetPathFinder and set to null by Clear.
	/// </summary>
	protected CPathFinder m_PathFinder;

	protected CObjectEquipment m_ObjectEquipment;

	/// <summary>
	/// Toggled by the start and end callbacks handed to CPathFinder.
	/// </summary>
	protected bool m_bMovement;

	protected CBaseObject m_BaseObject;

	/// <summary>
	/// In Def the path finder drives the transform. PushPull and Dash move it directly in Update,
	/// and DashWait waits for a deadline.
	/// </summary>
	protected EMOVE_STATE m_eMoveState;

	/// <summary>
	/// Target point and current speed for PushPull and Dash, taken from the path finder's
	/// MovePosition after it is re-seated.
	/// </summary>
	protected Vector3 m_MoveStateEndPos;

	protected float m_MoveStateSpeed;

	protected Transform m_Transform;

	/// <summary>
	/// m_fModelCenter, m_fModelRadius and m_fModelHeight are filled by InitModelSize from the
	/// collider.
	/// </summary>
	protected float m_fModelCenter;

	protected float m_fModelRadius;

	protected float m_fModelHeight;

	/// <summary>
	/// Captured in Init. Clear restores the transform to it, and m_ChangelocalScale is the target
	/// Coroutine_Scaling lerps toward.
	/// </summary>
	protected Vector3 m_DefultlocalScale;

	protected Vector3 m_ChangelocalScale;

	protected GameObject m_Shadow;

	/// <summary>
	/// The footsteps bone found by SetShadow. When present, the shadow is parented to it instead of
	/// the root.
	/// </summary>
	protected Transform m_TransFootSteps;

	/// <summary>
	/// A child created once by Init. Clear ends every CEffect found beneath it.
	/// </summary>
	protected Transform m_AttachTransform;

	private CNameCard m_NameCard;

	protected CEffect m_PushPullEffect;

	/// <summary>
	/// Deadline in Time.time seconds set by ReadDash; Update leaves DashWait once it passes.
	/// </summary>
	private float m_DefenseDashTime;

	/// <summary>
	/// Travel time used to derive the push/pull and dash speeds. It is static, so changing it
	/// affects every unit.
	/// </summary>
	public static float _PUSHPULL_DELAY = 0.25f;

	/// <summary>
	/// One entry per AddEquipment request. An entry is removed when its load callback finds it or
	/// when ClearAsync cancels it.
	/// </summary>
	protected List<SAssetModelLoadInfo> m_AssetModelLoadList = new List<SAssetModelLoadInfo>();

	public Transform AttachTransform => m_AttachTransform;

	public EMOVE_STATE MoveState => m_eMoveState;

	/// <summary>
	/// Creates the card on first access. It can still return null when CreateNameCard finds no
	/// window manager, root or prefab.
	/// </summary>
	public CNameCard NameCard
	{
		get
		{
			if (m_NameCard == null)
			{
				CreateNameCard();
			}
			return m_NameCard;
		}
	}

	/// <summary>
	/// Unlike NameCard, this only checks for a card and never creates one.
	/// </summary>
	public bool IsNameCard
	{
		get
		{
			if (m_NameCard == null)
			{
				return false;
			}
			return true;
		}
	}

	public Transform UnitTransform => m_Transform;

	public CBaseObject BaseObject
	{
		get
		{
			return m_BaseObject;
		}
		set
		{
			m_BaseObject = value;
		}
	}

	public float ModelCenter => m_fModelCenter;

	public float ModelRadius => m_fModelRadius;

	public float ModelHeight => m_fModelHeight;

	public Vector3 DefultlocalScale => m_DefultlocalScale;

	/// <summary>
	/// The base getter returns false and the setter discards the value.
	/// </summary>
	public virtual bool LoadModelComplete
	{
		get
		{
			return default(bool);
		}
		set
		{
		}
	}

	public bool DestroyModel
	{
		get;
		set;
	}

	public virtual float ShadowPosZ => 0f;

	public virtual bool IsShadowPosY => false;

	/// <summary>
	/// The base getter returns 0 and the setter discards writes, so the decrement and clamp logic
	/// in AddEquipment and ClearAsync only takes effect when a subclass overrides this with
	/// storage.
	/// </summary>
	public virtual short LoadModelCnt
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	public int AssetModelLoadListCnt => m_AssetModelLoadList.Count;

	public virtual ESHADOW_ATTACH_TYPE ShadowAttachType => ESHADOW_ATTACH_TYPE.None;

	/// <summary>
	/// First advances movement for the current move state, then ticks the base object according to
	/// its type. It does nothing until a base object is linked.
	/// </summary>
	protected virtual void Update()
	{
		if (m_BaseObject == null)
		{
			return;
		}
		switch (m_eMoveState)
		{
		case EMOVE_STATE.Def:
			// The path finder calls back into MoveUpdateCallBack to place the transform, so a dead
			// or move-stopped unit stays where it is.
			if (!m_BaseObject.ObjectState.IsDie && !m_BaseObject.ObjectState.IsMoveStop)
			{
				m_PathFinder.Update(Time.smoothDeltaTime);
			}
			break;
		case EMOVE_STATE.PushPull:
		{
			// Steps toward the end point by speed times delta, clamped to the remaining distance
			// so it never overshoots. The speed then grows 10% per frame. For example, with
			// distance 5, speed 20 and delta 0.02, the step is 0.4 and the next frame's speed is
			// 22.
			float num = Vector3.Distance(m_MoveStateEndPos, m_Transform.position);
			if (num > CPathFinder._MOVEMENT_THRESHOLD)
			{
				Vector3 vector = m_MoveStateEndPos - m_Transform.position;
				vector.Normalize();
				float num2 = m_MoveStateSpeed * Time.smoothDeltaTime;
				if (num > num2)
				{
					m_Transform.position += vector * num2;
				}
				else
				{
					m_Transform.position += vector * num;
				}
				m_MoveStateSpeed += m_MoveStateSpeed * 0.1f;
			}
			else
			{
				// On arrival a unit still playing a move animation, and not dead, cross-fades to
				// its looping idle. Characters and AI players query IsMove with Player true, and
				// all other types with false.
				switch (m_BaseObject.GetObjectType())
				{
				case EOBJECT_TYPE.eOBJECT_TYPE_CHARACTER:
				case EOBJECT_TYPE.eOBJECT_TYPE_AIPLAYER:
					if (m_AniContorl != null && m_AniContorl.IsMove(Player: true) && !m_BaseObject.ObjectState.IsDie)
					{
						m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
					}
					break;
				default:
					if (m_AniContorl != null && m_AniContorl.IsMove(Player: false) && !m_BaseObject.ObjectState.IsDie)
					{
						m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
					}
					break;
				}
				// Back in Def, the coroutine hides the push/pull effect after its first particle
				// system's duration.
				m_eMoveState = EMOVE_STATE.Def;
				StartCoroutine("Co_WaitEndPushPullEffect");
			}
			break;
		}
		// Waits for the one-second deadline set by ReadDash. If the dash never starts, the current
		// skill action node is ended.
		case EMOVE_STATE.DashWait:
			if (m_BaseObject.m_SkillAction != null)
			{
				if (m_DefenseDashTime < Time.time)
				{
					m_eMoveState = EMOVE_STATE.Def;
					CSkillActionNode skillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
					if (skillActionNode != null)
					{
						skillActionNode.ActionEnd();
					}
				}
			}
			else if (m_DefenseDashTime < Time.time)
			{
				m_eMoveState = EMOVE_STATE.Def;
			}
			break;
		case EMOVE_STATE.Dash:
		{
			// Same clamped stepping as PushPull, but at constant speed.
			float num = Vector3.Distance(m_MoveStateEndPos, m_Transform.position);
			if (num > CPathFinder._MOVEMENT_THRESHOLD)
			{
				Vector3 vector = m_MoveStateEndPos - m_Transform.position;
				vector.Normalize();
				float num2 = m_MoveStateSpeed * Time.smoothDeltaTime;
				if (num > num2)
				{
					m_Transform.position += vector * num2;
				}
				else
				{
					m_Transform.position += vector * num;
				}
			}
			else
			{
				m_eMoveState = EMOVE_STATE.Def;
				if (m_BaseObject.m_SkillAction != null)
				{
					CSkillActionNode skillActionNode3 = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
					if (skillActionNode3 != null)
					{
						// On arrival the current skill action node gets Hit only when its action
						// type is 3, the same type for which SetDash called NextAction.
						ushort? actionType = skillActionNode3.m_SkillAct?.ActionType;
						if (actionType == 3)
						{
							skillActionNode3.Hit();
						}
					}
				}
			}
			break;
		}
		}
		// Switches on ObjectIdentity.m_Type rather than GetObjectType(). Characters tick and poll
		// loading while LoadModelCnt is nonzero. Monsters only tick. AI players tick only during
		// PvP, guild war, siege war or battle, but still poll loading. Any other type gets no tick
		// here.
		switch (m_BaseObject.ObjectIdentity.m_Type)
		{
		case EOBJECT_TYPE.eOBJECT_TYPE_CHARACTER:
		case EOBJECT_TYPE.eOBJ_CHARACTER:
			m_BaseObject.Update();
			if (LoadModelCnt != 0)
			{
				m_BaseObject.CheckLoadModel();
			}
			break;
		case EOBJECT_TYPE.eOBJECT_TYPE_MONSTER:
			m_BaseObject.Update();
			break;
		case EOBJECT_TYPE.eOBJECT_TYPE_AIPLAYER:
			if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
			{
				m_BaseObject.Update();
			}
			if (LoadModelCnt != 0)
			{
				m_BaseObject.CheckLoadModel();
			}
			break;
		}
	}

	/// <summary>
	/// Resets the component for reuse. It sets DestroyModel, which SetShadow and the AddEquipment
	/// load callback consult, and ends the push/pull and attached effects without invoking their
	/// callbacks.
	/// </summary>
	public virtual void Clear()
	{
		if (m_AniContorl != null)
		{
			m_AniContorl.Clear();
		}
		if (m_ObjectEquipment != null)
		{
			m_ObjectEquipment.Clear();
		}
		m_PathFinder = null;
		m_BaseObject = null;
		DestroyModel = true;
		DestroyNameCard();
		DestroyShadow();
		base.transform.localScale = m_DefultlocalScale;
		m_ChangelocalScale = m_DefultlocalScale;
		if (m_PushPullEffect != null)
		{
			m_PushPullEffect.EffectEnd(bCallBack: false);
			m_PushPullEffect = null;
		}
		m_eMoveState = EMOVE_STATE.Def;
		// Stopping by name only affects coroutines started by name, which is how both coroutines
		// are started in this class.
		StopCoroutine("Co_WaitEndPushPullEffect");
		if (m_AttachTransform != null)
		{
			CEffect[] componentsInChildren = m_AttachTransform.GetComponentsInChildren<CEffect>();
			if (componentsInChildren != null)
			{
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].EffectEnd(bCallBack: false);
				}
			}
		}
		StopCoroutine("Coroutine_Scaling");
	}

	public virtual void ClearAsync()
	{
		Debug.LogWarning("override me");
	}

	/// <summary>
	/// The order matters here. m_Transform is set before InitModelSize reads its scale, and the
	/// spawn position is applied before SetPathFinder seats the path finder on the nav mesh there.
	/// </summary>
	public virtual void Init(ref CreateModelData ModelData, bool IgnoreScreenUserCNT)
	{
		if (ModelData.m_BaseObject != null)
		{
			m_BaseObject = ModelData.m_BaseObject;
			m_BaseObject.Unit = this;
		}
		m_Transform = base.transform;
		// The Attach child survives Clear, so it is created only on the first Init.
		if (m_AttachTransform == null)
		{
			GameObject gameObject = new GameObject("Attach");
			m_AttachTransform = gameObject.transform;
			gameObject.transform.parent = m_Transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
		}
		m_DefultlocalScale = base.transform.localScale;
		m_ChangelocalScale = m_DefultlocalScale;
		LoadModelCnt = 0;
		StopCoroutine("Coroutine_Scaling");
		InitModelSize();
		DestroyModel = false;
		// m_AniContorl must already be assigned, because it is used here without a null check.
		m_AniContorl.Init(this);
		m_Transform.position = ModelData.m_Pos;
		SetPathFinder();
		// Facing priority is forward in the select scene, then m_Dir when its horizontal part is
		// nonzero, otherwise back. A zero destination means no initial move.
		if (Global.SceneMgr.IsSelectScene())
		{
			LookAt(Vector3.forward);
		}
		else if (ModelData.m_Dir.x != 0f || ModelData.m_Dir.z != 0f)
		{
			LookAt(ModelData.m_Dir);
		}
		else
		{
			LookAt(Vector3.back);
		}
		if (m_BaseObject != null && Vector3.zero != ModelData.m_DestPos)
		{
			m_BaseObject.MoveToPosition(ModelData.m_DestPos, null);
		}
	}

	public virtual void ReleaseUnload()
	{
		Debug.Log("override me");
	}

	/// <summary>
	/// Derives radius, height and center from the first Collider, scaled by localScale.x alone. If
	/// the collider is neither a capsule nor a box, it only warns and the previous values stay.
	/// </summary>
	public void InitModelSize()
	{
		float x = m_Transform.localScale.x;
		CapsuleCollider capsuleCollider = GetComponent<Collider>() as CapsuleCollider;
		if (capsuleCollider != null)
		{
			// Direction 1 is the capsule's Y axis. If the center sits at half the height, the
			// height is the full capsule height. Otherwise the next line leaves num equal to
			// center.y, so the height becomes 2 × center.y × x. For example, with h 2, center.y
			// 0.8 and x 1.5, the height is 2.4 and the center is 1.2.
			if (capsuleCollider.direction == 1)
			{
				m_fModelRadius = capsuleCollider.radius * x;
				float num = capsuleCollider.height * 0.5f;
				if (capsuleCollider.center.y == num)
				{
					m_fModelHeight = capsuleCollider.height * x;
				}
				else
				{
					num -= num - capsuleCollider.center.y;
					m_fModelHeight = num * 2f;
					m_fModelHeight *= x;
				}
				m_fModelCenter = m_fModelHeight * 0.5f;
			}
			else
			{
				// For other axes, the radius is half the capsule height, unscaled, and the center
				// test compares against radius × x instead.
				m_fModelRadius = capsuleCollider.height * 0.5f;
				float num2 = capsuleCollider.radius * x;
				if (capsuleCollider.center.y == num2)
				{
					m_fModelHeight = capsuleCollider.height * x;
				}
				else
				{
					num2 -= num2 - capsuleCollider.center.y;
					m_fModelHeight = num2 * 2f;
					m_fModelHeight *= x;
				}
				m_fModelCenter = m_fModelHeight * 0.5f;
			}
			return;
		}
		BoxCollider boxCollider = GetComponent<Collider>() as BoxCollider;
		if (boxCollider != null)
		{
			// Uses the larger horizontal extent. For example, size (1,2,3), center.y 1 and x 2
			// give radius 6, center 3 and height 4.
			if (boxCollider.size.x > boxCollider.size.z)
			{
				m_fModelRadius = boxCollider.size.x;
			}
			else
			{
				m_fModelRadius = boxCollider.size.z;
			}
			m_fModelRadius *= x;
			m_fModelCenter = (boxCollider.center.y + boxCollider.size.y) * x * 0.5f;
			m_fModelHeight = boxCollider.size.y * x;
		}
		else
		{
			Debug.LogWarning("collider is null");
		}
	}

	public virtual void LoadParts()
	{
		Debug.LogWarning("override me");
	}

	public virtual void MoveStartCallBack()
	{
		m_bMovement = true;
	}

	public virtual void MoveEndCallBack()
	{
		m_bMovement = false;
	}

	/// <summary>
	/// Acts only in Def, so PushPull and Dash keep control of the transform. The model turns toward
	/// the horizontal step at a Slerp rate of delta × move speed, and then the root snaps to the
	/// path finder's position.
	/// </summary>
	public virtual void MoveUpdateCallBack()
	{
		if (m_PathFinder != null && m_eMoveState == EMOVE_STATE.Def)
		{
			Vector3 vector = m_PathFinder.Position();
			Vector3 vector2 = vector - m_Transform.position;
			vector2.y = 0f;
			if ((vector2.x != 0f || vector2.z != 0f) && vector2 != Vector3.zero && m_ModelTransform != null)
			{
				m_ModelTransform.rotation = Quaternion.Slerp(m_ModelTransform.rotation, Quaternion.LookRotation(vector2), Time.smoothDeltaTime * GetMoveSpeed());
			}
			m_Transform.position = vector;
			if (BaseObject != null)
			{
				BaseObject.MoveUpdateCallBack();
			}
		}
	}

	/// <summary>
	/// Creates the path finder once, wired to the three callbacks. Every call re-seats it on the
	/// current nav mesh at the current position.
	/// </summary>
	public void SetPathFinder()
	{
		if (m_PathFinder == null)
		{
			m_PathFinder = new CPathFinder(MoveStartCallBack, MoveEndCallBack, MoveUpdateCallBack);
		}
		if (m_PathFinder != null)
		{
			m_PathFinder.Set(Global.NaviMap.MaviMash(), m_Transform.position, null);
		}
	}

	/// <summary>
	/// Requires a path finder; there is no null check, unlike the neighbouring wrappers.
	/// </summary>
	public void SetPosition(Vector3 Position)
	{
		m_Transform.position = Position;
		m_PathFinder.SetPosition(Position);
	}

	public CNaviCell GetCell(int CellIdx)
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.GetCell(CellIdx);
		}
		return null;
	}

	public CNaviCell GetCell()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.GetCell();
		}
		return null;
	}

	/// <summary>
	/// The three move requests report success when the path finder's nullable result has a value,
	/// and failure when there is no path finder.
	/// </summary>
	public bool MoveToPosition(Vector3 Position, CNaviCell pCell, Action<bool> MoveToPositionCallBack)
	{
		if (m_PathFinder != null && m_PathFinder.MoveToPosition(Position, pCell, MoveToPositionCallBack).HasValue)
		{
			return true;
		}
		return false;
	}

	public bool MoveToPositionEx(Vector3 Position, Vector3 MovePosition, CNaviCell pCell, CNaviCell pMoveCell, Action<bool> MoveToPositionCallBack)
	{
		if (m_PathFinder != null && m_PathFinder.MoveToPositionEx(Position, MovePosition, pCell, pMoveCell, MoveToPositionCallBack).HasValue)
		{
			return true;
		}
		return false;
	}

	public bool MoveToLineofSightPosition(Vector3 Position, CNaviCell pCell, Action<bool> MoveToPositionCallBack)
	{
		if (m_PathFinder != null && m_PathFinder.MoveToLineofSightPosition(Position, pCell, MoveToPositionCallBack).HasValue)
		{
			return true;
		}
		return false;
	}

	public bool IsLineOfSight(Vector3 Position, CNaviCell pCell)
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.IsLineOfSight(Position, pCell);
		}
		return false;
	}

	public bool IsMoveToPosition(Vector3 Pos)
	{
		if (m_PathFinder != null && m_PathFinder.IsMoveToPosition(Pos))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts from MovePosition paired with the unit's current cell. It returns null when there is
	/// no path finder.
	/// </summary>
	public List<_Position> GetMoveToPositionList(Vector3 MovePosition, float MoveSpeed = 10f)
	{
		if (m_PathFinder != null)
		{
			_Position movePosition = new _Position
			{
				Position = MovePosition,
				pCell = GetCell()
			};
			return m_PathFinder.GetMoveToPositionList(movePosition, MoveSpeed);
		}
		return null;
	}

	public void MoveStop()
	{
		if (m_PathFinder != null)
		{
			m_PathFinder.MoveStop();
		}
	}

	public bool IsMove()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.IsMovement();
		}
		return false;
	}

	public float GetMoveSpeed()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.GetSpeed();
		}
		return 0f;
	}

	/// <summary>
	/// Sets the path speed, then scales the run animation by BaseObject.MoveSpeed() rather than the
	/// Speed argument. This happens only when a run animation id is mapped (nonzero).
	/// </summary>
	public void SetMoveSpeed(float Speed)
	{
		if (m_PathFinder != null)
		{
			m_PathFinder.SetSpeed(Speed);
			if (BaseObject != null && m_AniContorl != null)
			{
				ECommonAnimationID eCommonAnimationID = m_AniContorl[EAnimationType.Run];
				if (eCommonAnimationID != 0)
				{
					string animationName = CAniControl.ConvertToAnimationName(eCommonAnimationID);
					m_AniContorl.SetAnimationSpeed(animationName, BaseObject.MoveSpeed());
				}
			}
		}
		else
		{
			Debug.LogWarning("m_PathFinder == null");
		}
	}

	public Vector3 GetPathFinderPos()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.Position();
		}
		return Vector3.zero;
	}

	public CNaviCell GetPathFinderCell()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.PositionCell();
		}
		return null;
	}

	public Vector3 GetPathFinderMovePos()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.MovePosition();
		}
		return Vector3.zero;
	}

	public CNaviCell GetPathFinderMoveCell()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.MovePositionCell();
		}
		return null;
	}

	public void AttachPathFinderMoveCallBack(Action<bool> MoveToPositionCallBack)
	{
		if (m_PathFinder != null)
		{
			m_PathFinder.AttachMovePositionCallBack(MoveToPositionCallBack);
		}
	}

	public Action<bool> DetachPathFinderMoveCallBack()
	{
		if (m_PathFinder != null)
		{
			return m_PathFinder.DetachMovePositionCallBack();
		}
		return null;
	}

	/// <summary>
	/// True in every state except Def.
	/// </summary>
	public bool IsMoveState()
	{
		if (m_eMoveState == EMOVE_STATE.Def)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns false without a path finder, a base object or a skill action, or when the unit is
	/// dead. An active dash is resolved first: DashWait ends its action, and Dash fires Hit early.
	/// </summary>
	public bool PushPull(Vector3 Position, bool bEffect)
	{
		if (m_PathFinder != null && m_BaseObject != null && m_BaseObject.m_SkillAction != null && !m_BaseObject.ObjectState.IsDie)
		{
			switch (m_eMoveState)
			{
			case EMOVE_STATE.DashWait:
			{
				CSkillActionNode skillActionNode2 = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
				if (skillActionNode2 != null)
				{
					skillActionNode2.ActionEnd();
				}
				break;
			}
			case EMOVE_STATE.Dash:
			{
				CSkillActionNode skillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
				if (skillActionNode != null)
				{
					skillActionNode.Hit();
				}
				break;
			}
			}
			m_eMoveState = EMOVE_STATE.PushPull;
			StopCoroutine("Co_WaitEndPushPullEffect");
			m_PathFinder.SetPosition(Position);
			m_MoveStateEndPos = m_PathFinder.MovePosition();
			// The speed covers the distance in _PUSHPULL_DELAY at constant speed. For example, 3
			// units gives 12 per second. Update's 10% growth per frame makes the arrival sooner.
			m_MoveStateSpeed = Vector3.Distance(m_MoveStateEndPos, m_Transform.position) / _PUSHPULL_DELAY;
			bool flag = false;
			// The effect always shows for the hero. For other units it shows only when the
			// EffectOtherUser option is on and their position lies inside the PC rect.
			if (Global.HERO != null && Global.HERO == BaseObject)
			{
				flag = true;
			}
			else if (!Global.GameMgr.m_Option.EffectOtherUser)
			{
				flag = false;
			}
			else
			{
				PCRect pCRect = Global.ObjectMgr.GetPCRect();
				Vector3 moveWorldPos = GetMoveWorldPos();
				if (pCRect.ContainsFromSkill(moveWorldPos.x, moveWorldPos.z))
				{
					flag = true;
				}
			}
			if (flag && bEffect)
			{
				// The effect is created once, asynchronously, and then kept. Later push/pulls
				// reactivate it and replay its particles.
				if (m_PushPullEffect == null)
				{
					Global.EffectMgr.CreateEffect(57u, m_Transform, true, delegate(CEffect eff)
					{
						if (!(eff == null))
						{
							// If the unit was cleared before the load finished, the new effect is
							// ended instead of kept.
							if (BaseObject == null)
							{
								eff.EffectEnd(bCallBack: true);
							}
							else
							{
								eff.transform.localScale *= BaseObject.ObjectScale();
								eff.transform.localEulerAngles = Vector3.zero;
								eff.transform.localPosition = Vector3.zero;
								m_PushPullEffect = eff;
								// Resets the first particle system and nudges it forward slightly
								// before playing, so it restarts from the beginning.
								m_PushPullEffect.m_Particles[0].Clear();
								m_PushPullEffect.m_Particles[0].Simulate(0.0001f, withChildren: false, restart: false);
								m_PushPullEffect.m_Particles[0].Play();
								eff.Play();
							}
						}
					});
				}
				else
				{
					m_PushPullEffect.gameObject.SetActive(value: true);
					m_PushPullEffect.PlayParticles();
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// PushPull stops this coroutine, so a new push/pull is not hidden by the wait from an earlier
	/// one.
	/// </summary>
	private IEnumerator Co_WaitEndPushPullEffect()
	{
		if (!(m_PushPullEffect == null) && m_PushPullEffect.m_Particles != null && m_PushPullEffect.m_Particles.Count != 0)
		{
			yield return new WaitForSeconds(m_PushPullEffect.m_Particles[0].main.duration);
			m_PushPullEffect.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Enters DashWait with a one-second deadline. SetDash moves the unit out of it, and otherwise
	/// Update ends the action when the deadline passes.
	/// </summary>
	public void ReadDash()
	{
		m_eMoveState = EMOVE_STATE.DashWait;
		m_DefenseDashTime = Time.time + 1f;
	}

	/// <summary>
	/// Uses the same speed derivation as PushPull, but the speed stays constant. Action type 3
	/// advances to its next action here and gets Hit on arrival in Update.
	/// </summary>
	public bool SetDash(Vector3 Position)
	{
		if (m_PathFinder != null)
		{
			m_eMoveState = EMOVE_STATE.Dash;
			m_PathFinder.SetPosition(Position);
			m_MoveStateEndPos = m_PathFinder.MovePosition();
			m_MoveStateSpeed = Vector3.Distance(m_MoveStateEndPos, m_Transform.position) / _PUSHPULL_DELAY;
			if (m_BaseObject.m_SkillAction != null)
			{
				CSkillActionNode skillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
				if (skillActionNode != null)
				{
					ushort? actionType = skillActionNode.m_SkillAct?.ActionType;
					if (actionType == 3)
					{
						skillActionNode.NextAction();
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing if a card already exists or the window manager or its NameCard_Root is missing.
	/// The card is loaded under that root and targeted at this unit.
	/// </summary>
	public void CreateNameCard()
	{
		if (!(m_NameCard != null) && !(Global.WindowMgr == null) && !(Global.WindowMgr.NameCard_Root == null))
		{
			GameObject gameObject = IGlobal.ResMgr.LoadNameCard(Global.WindowMgr.NameCard_Root.transform);
			if ((bool)gameObject)
			{
				m_NameCard = gameObject.GetComponent<CNameCard>();
				m_NameCard.SetTarget(this);
			}
			else
			{
				Debug.LogWarning("Check.... NameCard Prefab");
			}
		}
	}

	/// <summary>
	/// Resets the card, returns it to the pool and reparents it under the pool manager before
	/// dropping the reference.
	/// </summary>
	public void DestroyNameCard()
	{
		if ((bool)m_NameCard)
		{
			m_NameCard.Reset();
			IGlobal.PoolMgr.Despawn(m_NameCard.gameObject);
			m_NameCard.transform.parent = IGlobal.PoolMgr.transform;
			m_NameCard = null;
		}
	}

	/// <summary>
	/// An empty or null name never creates a card; it is passed only to an existing one. A
	/// non-empty name creates the card through NameCard when needed.
	/// </summary>
	public void SetName(string Name)
	{
		if (string.IsNullOrEmpty(Name))
		{
			if (m_NameCard != null)
			{
				m_NameCard.SetName(Name);
			}
		}
		else
		{
			NameCard.SetName(Name);
		}
	}

	public void SetNameHeight(float Height)
	{
		if (m_NameCard != null)
		{
			m_NameCard.SetNameHeight(Height);
		}
	}

	public virtual Vector3 Forward()
	{
		return m_ModelTransform.forward;
	}

	public virtual void LookAt(Vector3 Look)
	{
		if (Look != Vector3.zero)
		{
			m_ModelTransform.rotation = Quaternion.LookRotation(Look);
		}
	}

	/// <summary>
	/// The angle is a yaw in degrees. Pitch and roll are zeroed.
	/// </summary>
	public virtual void LookAt(float Angle)
	{
		Vector3 zero = Vector3.zero;
		zero.y = Angle;
		m_ModelTransform.localEulerAngles = zero;
	}

	/// <summary>
	/// Falls back to the root's rotation when there is no model transform.
	/// </summary>
	public Quaternion GetModelLocalRotation()
	{
		if (m_ModelTransform != null)
		{
			return m_ModelTransform.localRotation;
		}
		return m_Transform.localRotation;
	}

	public void PathFinderUpdatePause(bool bPause)
	{
		if (m_PathFinder != null)
		{
			m_PathFinder.UpdatePause(bPause);
		}
	}

	/// <summary>
	/// Unpauses only if the path finder is currently paused.
	/// </summary>
	public void PathFinderUpdatePause()
	{
		if (m_PathFinder != null && m_PathFinder.IsPause())
		{
			m_PathFinder.UpdatePause(false);
		}
	}

	/// <summary>
	/// Reuses an existing equipment object but re-initialises it for this unit on every call.
	/// </summary>
	public void SetObjectEquipment()
	{
		if (m_ObjectEquipment == null)
		{
			m_ObjectEquipment = new CObjectEquipment();
		}
		m_ObjectEquipment.Init(this);
	}

	public CPartsInfo AddEquipment(ECHAR_PARTS Parts, GameObject ItemGO, bool bBasePartsActive, bool bVisible)
	{
		if (m_ObjectEquipment != null)
		{
			return m_ObjectEquipment.AddEquipment(Parts, ItemGO, bBasePartsActive, bVisible);
		}
		return null;
	}

	/// <summary>
	/// True while a load for this model id is still pending with a callback.
	/// </summary>
	public bool IsAsync(uint ModelId)
	{
		for (int i = 0; i < m_AssetModelLoadList.Count; i++)
		{
			if (m_AssetModelLoadList[i].callbackAsyncLoadEnd != null && m_AssetModelLoadList[i].ModelId == ModelId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Cancels only the first entry with a matching id. The load is stopped by file name when no
	/// bundle name exists, otherwise by in-asset name. The entry is then removed and the count
	/// decremented.
	/// </summary>
	public void ClearAsync(ECHARACTER_GENDER Gender, uint ModelId)
	{
		for (int i = 0; i < m_AssetModelLoadList.Count; i++)
		{
			if (ModelId != m_AssetModelLoadList[i].ModelId)
			{
				continue;
			}
			if (m_AssetModelLoadList[i].callbackAsyncLoadEnd != null)
			{
				uint modelId = m_AssetModelLoadList[i].ModelId;
				string modelBundleName = IGlobal.DataMgr.GetModelBundleName(modelId, Gender);
				if (string.IsNullOrEmpty(modelBundleName))
				{
					string modelFileName = IGlobal.DataMgr.GetModelFileName(modelId, Gender, Extension: true);
					IGlobal.AssetBundleMgr.StopCacheAsync(modelFileName, m_AssetModelLoadList[i].callbackAsyncLoadEnd);
				}
				else
				{
					string modelInAssetName = IGlobal.DataMgr.GetModelInAssetName(modelId, Gender);
					IGlobal.AssetBundleMgr.StopCacheSetAsync(modelInAssetName, m_AssetModelLoadList[i].callbackAsyncLoadEnd);
				}
			}
			m_AssetModelLoadList.RemoveAt(i);
			LoadModelCnt--;
			// When the last load is gone, the wing and meshes are shown unless the unit is
			// transformed, and the shadow is enabled. A negative count is clamped to 0 and shows
			// the meshes, but not the shadow.
			if (LoadModelCnt == 0)
			{
				if (BaseObject != null && !BaseObject.ObjectState.IsTransform)
				{
					if (BaseObject.Wing != null)
					{
						BaseObject.Wing.SetActive(active: true);
					}
					SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
				}
				SetShadow(Active: true);
			}
			else if (LoadModelCnt < 0)
			{
				Debug.LogWarning("ClearAsync... LoadModelCnt < 0 : " + LoadModelCnt);
				LoadModelCnt = 0;
				if (BaseObject != null && !BaseObject.ObjectState.IsTransform)
				{
					if (BaseObject.Wing != null)
					{
						BaseObject.Wing.SetActive(active: true);
					}
					SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Cancels pending loads from the head of the list until it is empty.
	/// </summary>
	public void ClearAsync(ECHARACTER_GENDER Gender)
	{
		while (0 < m_AssetModelLoadList.Count)
		{
			if (m_AssetModelLoadList[0].callbackAsyncLoadEnd != null)
			{
				uint modelId = m_AssetModelLoadList[0].ModelId;
				string modelBundleName = IGlobal.DataMgr.GetModelBundleName(modelId, Gender);
				if (string.IsNullOrEmpty(modelBundleName))
				{
					string modelFileName = IGlobal.DataMgr.GetModelFileName(modelId, Gender, Extension: true);
					IGlobal.AssetBundleMgr.StopCacheAsync(modelFileName, m_AssetModelLoadList[0].callbackAsyncLoadEnd);
				}
				else
				{
					string modelInAssetName = IGlobal.DataMgr.GetModelInAssetName(modelId, Gender);
					IGlobal.AssetBundleMgr.StopCacheSetAsync(modelInAssetName, m_AssetModelLoadList[0].callbackAsyncLoadEnd);
				}
				m_AssetModelLoadList.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Queues an equipment model load. The entry is added before the load call, so it exists even
	/// if the loader runs the callback before returning. LoadModelCnt is not incremented here.
	/// </summary>
	public void AddEquipment(uint ModelFileId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool Priority, Action<CPartsInfo> Callback)
	{
		IGlobal.DataMgr.GetModelFileAssetSetName(ModelFileId, Gender, out var AssetSetName, out var AssetName);
		SAssetModelLoadInfo sAssetModelLoadInfo = default(SAssetModelLoadInfo);
		sAssetModelLoadInfo.ModelId = ModelFileId;
		sAssetModelLoadInfo.callbackAsyncLoadEnd = null;
		Action<UnityEngine.Object> action = delegate(UnityEngine.Object res)
		{
			// Finding the entry means the request was not cancelled. With duplicate ids, the first
			// entry is consumed.
			int num = m_AssetModelLoadList.FindIndex((SAssetModelLoadInfo r) => r.ModelId == ModelFileId);
			if (num != -1)
			{
				m_AssetModelLoadList.RemoveAt(num);
				if (res == null)
				{
					Debug.LogWarning(string.Format("AddEquipment... res == null...Pass {0} bAsync: {1}", AssetName, bAsync));
				}
				else
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(res) as GameObject;
					CPartsInfo obj = m_ObjectEquipment.AddEquipment(Parts, gameObject, bBasePartsActive, bVisible);
					if (Callback != null)
					{
						Callback(obj);
					}
				}
			}
			else
			{
				// A cancelled request whose asset still arrived is recorded with AssetBundleMgr
				// when DestroyModel is set, and the caller receives null.
				if (res != null && DestroyModel)
				{
					if (Parts == ECHAR_PARTS.L_Weapon_Dummy || Parts == ECHAR_PARTS.R_Weapon_Dummy || Parts == ECHAR_PARTS.Back_Dummy)
					{
						// Gender is a captured parameter, so overwriting it only changes the key
						// passed on the next line.
						Gender = ECHARACTER_GENDER.NONE;
					}
					IGlobal.AssetBundleMgr.AddEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelFileId, Gender), DestroyModel);
				}
				if (Callback != null)
				{
					Callback(null);
				}
			}
			// Async completions always decrement the counter, while sync ones decrement only a
			// positive count. Reaching zero shows the wing, meshes and shadow, and a negative
			// count is clamped to 0.
			if (bAsync)
			{
				LoadModelCnt--;
				if (LoadModelCnt == 0)
				{
					if (BaseObject != null && !BaseObject.ObjectState.IsTransform)
					{
						if (BaseObject.Wing != null)
						{
							BaseObject.Wing.SetActive(active: true);
						}
						SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
					}
					SetShadow(Active: true);
				}
				else if (LoadModelCnt < 0)
				{
					LoadModelCnt = 0;
					if (BaseObject != null)
					{
						if (!BaseObject.ObjectState.IsTransform)
						{
							if (BaseObject.Wing != null)
							{
								BaseObject.Wing.SetActive(active: true);
							}
							SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
						}
						SetShadow(Active: true);
					}
				}
			}
			else if (LoadModelCnt > 0)
			{
				LoadModelCnt--;
				if (LoadModelCnt == 0)
				{
					if (BaseObject != null && BaseObject.Wing != null && !BaseObject.ObjectState.IsTransform)
					{
						BaseObject.Wing.SetActive(active: true);
					}
					SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
					SetShadow(Active: true);
				}
				else if (LoadModelCnt < 0)
				{
					Debug.LogWarning("LoadModelCnt < 0 : " + LoadModelCnt);
					LoadModelCnt = 0;
					if (BaseObject != null && BaseObject.Wing != null && !BaseObject.ObjectState.IsTransform)
					{
						BaseObject.Wing.SetActive(active: true);
					}
					SetVisibleMeshRenderer(visible: true, UnloadVisible: false);
					SetShadow(Active: true);
				}
			}
		};
		sAssetModelLoadInfo.callbackAsyncLoadEnd = action;
		m_AssetModelLoadList.Add(sAssetModelLoadInfo);
		if (m_BaseObject != null)
		{
			m_BaseObject.SetCheckLoadModelTime();
		}
		// Priority only matters for async loads.
		if (bAsync && Priority)
		{
			IGlobal.AssetBundleMgr.AddLoadCacheAsyncPriority(AssetName);
		}
		// Without an asset set name, the asset is loaded by its name alone; otherwise it is loaded
		// from the set.
		if (string.IsNullOrEmpty(AssetSetName))
		{
			if (bAsync)
			{
				IGlobal.AssetBundleMgr.LoadCacheAsync(AssetName, action);
			}
			else
			{
				IGlobal.AssetBundleMgr.LoadCache(AssetName, action);
			}
		}
		else if (bAsync)
		{
			IGlobal.AssetBundleMgr.LoadSetCacheAsync(AssetSetName, AssetName, action);
		}
		else
		{
			IGlobal.AssetBundleMgr.LoadSetCache(AssetSetName, AssetName, action);
		}
	}

	/// <summary>
	/// Clears the caller's Info through ref once the part is removed.
	/// </summary>
	public void RemoveEquipment(uint ModelFileId, ref CPartsInfo Info)
	{
		if (m_ObjectEquipment != null && Info != null)
		{
			m_ObjectEquipment.RemoveEquipment(Info.m_Key);
			Info = null;
		}
	}

	public void RemoveEquipmentAll()
	{
		if (m_ObjectEquipment != null)
		{
			m_ObjectEquipment.RemoveEquipmentAll();
		}
	}

	public CPartsInfo GetPartsInfo(ushort PartsIdx)
	{
		if (m_ObjectEquipment != null)
		{
			return m_ObjectEquipment.GetPartsInfo(PartsIdx);
		}
		return null;
	}

	public void SetBaseParts(ECHAR_PARTS Parts, GameObject ItemGO)
	{
		if (m_ObjectEquipment != null)
		{
			m_ObjectEquipment.SetBaseParts(Parts, ItemGO);
		}
	}

	public void SetBasePartsActive(ECHAR_PARTS Parts, bool bActive)
	{
		if (m_ObjectEquipment != null)
		{
			m_ObjectEquipment.SetBasePartsActive(Parts, bActive);
		}
	}

	public void SetBasePartsMesh(bool enable)
	{
		if (m_ObjectEquipment != null)
		{
			m_ObjectEquipment.SetBasePartsMesh(enable);
		}
	}

	/// <summary>
	/// Does nothing if the scale already matches. The target is stored before the coroutine starts.
	/// An immediate change also stops any running smooth change.
	/// </summary>
	public void SetScale(Vector3 Scale, bool bSmooth)
	{
		if (m_Transform.localScale != Scale)
		{
			m_ChangelocalScale = Scale;
			if (bSmooth)
			{
				StartCoroutine("Coroutine_Scaling");
				return;
			}
			m_Transform.localScale = Scale;
			StopCoroutine("Coroutine_Scaling");
		}
	}

	public void SetDefultScale()
	{
		m_Transform.localScale = m_DefultlocalScale;
	}

	public Vector3 GetDefultScale()
	{
		return m_DefultlocalScale;
	}

	public Vector3 GetMoveWorldPos()
	{
		return m_Transform.position;
	}

	/// <summary>
	/// The shadow is reparented before despawn so it leaves this hierarchy. The footsteps reference
	/// is dropped, so SetShadow searches for it again.
	/// </summary>
	protected void DestroyShadow()
	{
		if ((bool)m_Shadow)
		{
			m_Shadow.transform.parent = IGlobal.PoolMgr.BaseTransform;
			IGlobal.PoolMgr.Despawn(m_Shadow);
			m_Shadow = null;
		}
		if ((bool)m_TransFootSteps)
		{
			m_TransFootSteps = null;
		}
	}

	/// <summary>
	/// An existing shadow is only toggled. A new shadow is spawned only when Active is true, the
	/// model is not destroyed and a model transform exists.
	/// </summary>
	public virtual void SetShadow(bool Active)
	{
		if (BaseObject == null)
		{
			return;
		}
		if (m_Shadow != null)
		{
			if (m_Shadow.activeSelf != Active)
			{
				m_Shadow.SetActive(Active);
			}
			return;
		}
		if (!Active)
		{
			return;
		}
		if (!DestroyModel)
		{
			if (m_ModelTransform == null)
			{
				return;
			}
			if (m_TransFootSteps == null)
			{
				EOBJECT_TYPE objectType = BaseObject.GetObjectType();
				// NPCs never look up the footsteps bone, so their shadow goes on the root.
				if (objectType != EOBJECT_TYPE.eOBJECT_TYPE_NPC)
				{
					m_TransFootSteps = base.transform.Find("Bases/Bip01/Bip01 Footsteps");
					if (m_TransFootSteps == null)
					{
						Debug.LogWarning("Bases/Bip01/Bip01 Footsteps == null");
					}
				}
			}
			m_Shadow = IGlobal.PoolMgr.Spawn("Shadow");
			if (m_Shadow != null)
			{
				// On the root the shadow is tilted 90° about X. Under the footsteps bone it keeps
				// zero rotation.
				if (m_TransFootSteps == null)
				{
					m_Shadow.transform.parent = base.transform;
					m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1f);
					m_Shadow.transform.localPosition = Vector3.zero;
					m_Shadow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
				}
				else
				{
					m_Shadow.transform.parent = m_TransFootSteps;
					m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1f);
					m_Shadow.transform.localPosition = Vector3.zero;
					m_Shadow.transform.localEulerAngles = Vector3.zero;
				}
				m_Shadow.layer = base.gameObject.layer;
				if (m_Shadow.activeSelf != Active)
				{
					m_Shadow.SetActive(Active);
				}
			}
		}
	}

	/// <summary>
	/// Needs both a footsteps bone and a shadow. It reparents only when the parent differs,
	/// resetting the local rotation to match SetShadow's two placements.
	/// </summary>
	public virtual void ChangeAttachShadow(ESHADOW_ATTACH_TYPE eAttachType)
	{
		if (!(m_TransFootSteps == null) && !(m_Shadow == null))
		{
			switch (eAttachType)
			{
			case ESHADOW_ATTACH_TYPE.Base:
				if (m_Shadow.transform.parent != base.transform)
				{
					m_Shadow.transform.parent = base.transform;
					m_Shadow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
					m_Shadow.transform.localPosition = Vector3.zero;
				}
				break;
			case ESHADOW_ATTACH_TYPE.FootStep:
			case ESHADOW_ATTACH_TYPE.FootStep_LocalPosYNotZero:
				if (m_Shadow.transform.parent != m_TransFootSteps)
				{
					m_Shadow.transform.parent = m_TransFootSteps;
					m_Shadow.transform.localEulerAngles = Vector3.zero;
					m_Shadow.transform.localPosition = Vector3.zero;
				}
				break;
			default:
				Debug.LogError("Out ot Range");
				break;
			}
		}
	}

	/// <summary>
	/// t = accumulated delta / distance × 20, so larger changes take longer. The accumulator adds
	/// one frame's Time.deltaTime per step, not the random wait. For example, going from scale 1 to
	/// 2 is a distance of about 1.73; at 0.016 per step, t grows about 0.18 per step and finishes
	/// in about 6 steps, when Lerp reaches the target exactly.
	/// </summary>
	private IEnumerator Coroutine_Scaling()
	{
		if (!(m_Transform == null))
		{
			Vector3 ls = m_Transform.localScale;
			float length = Vector3.Distance(m_Transform.localScale, m_ChangelocalScale);
			float deltaTime = 0f;
			while (Vector3.Distance(m_Transform.localScale, m_ChangelocalScale) > 0f)
			{
				deltaTime += Time.deltaTime;
				float t = deltaTime / length * 20f;
				m_Transform.localScale = Vector3.Lerp(ls, m_ChangelocalScale, t);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
			}
		}
	}

	/// <summary>
	/// The base versions of the visibility, spawn, despawn and InitV2 members only log.
	/// </summary>
	public virtual void SetVisibleMeshRenderer(bool visible, bool UnloadVisible = false)
	{
		Debug.Log("override me");
	}

	public virtual void SetVisibleEquipMeshRenderer(bool visible)
	{
		Debug.Log("override me");
	}

	/// <summary>
	/// Polls every frame until the right weapon dummy part has a PartsInfo, then hides it. It stops
	/// early if the base object is cleared.
	/// </summary>
	private IEnumerator Co_WaitHideWeapon()
	{
		while (BaseObject != null)
		{
			CTransformManager.CTransPartsInfo cTransPartsInfo = BaseObject.TransformMgr[ECHAR_PARTS.R_Weapon_Dummy];
			if (cTransPartsInfo != null && cTransPartsInfo.PartsInfo != null)
			{
				cTransPartsInfo.PartsInfo.m_Go.SetActive(value: false);
				break;
			}
			yield return 0;
		}
	}

	public virtual void SpawnModelAni(Vector3 Dir, Vector3 DestPos, bool Unload)
	{
		Debug.Log("override me");
	}

	public virtual void DespawnModelAni()
	{
		Debug.Log("override me");
	}

	public virtual void InitV2(CreateModelData ModelData, bool IgnoreScreenUserCNT)
	{
		Debug.Log("override me");
	}
}
