using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CMinimap : MonoBehaviour
{
	[HideInInspector]
	public float m_ScaleFactorW;
	[HideInInspector]
	public float m_ScaleFactorH;
	[HideInInspector]
    public UIPanel m_Panel;
    public UISprite m_SprIconPC;
	public UISprite m_SprCircle; //PC 근처에 그려지는 원 이미지
    public UI2DSprite m_2DSprMap;
    public GameObject m_Radar;
    public Camera m_MinimapCamera;
    public UIViewportSet m_MinimapViewPortSet;
    public Transform m_Characters;
    public Transform m_Target;
    public Transform m_NPCs;
    public Transform m_Monsters;
    public Transform m_RegenGroups;

    public Transform m_ShortLeftTop;
    public Transform m_ShortRightBottom;
    public Transform m_FullCurMapLeftTop;
    public Transform m_FullCurMapRightBottom;

	public UISprite m_MapSprCircle;

	// Location Tracking 아이콘 보여줄부모
	public Transform m_LocationTracking;

    [NonSerialized]
    public float m_DefaultIconsize = 0.4f;
    [NonSerialized]
    public float m_SimpleIconsize = 0.6f;
    [NonSerialized]
    public float m_EnableDistance = 25f; //최단미니맵시에 표시될 거리
    [NonSerialized]
    public float m_MapSizeOffSet = 52f;

    private readonly float CameraPosYMax = 40f;
    private readonly float CameraPosYMin = 20f;

    [NonSerialized]
	public int m_MapIdx = 0;
	private Vector3 m_FieldOffsetPos;
    private float m_TerrainWidth;
    float m_TerrainHeight;
    private UInt16 m_FieldID;
	private float m_MapOffsetPosX = 0;
	private float m_MapOffsetPosY = 0;
    public Vector3 m_CurCameraPos;

    #region Unit Objects
    Dictionary<uint, Transform> m_CharacterObjects = new Dictionary<uint, Transform>();
    Dictionary<uint, Transform> m_NPCObjects = new Dictionary<uint, Transform>();
    Dictionary<uint, Transform> m_MonsterObjects = new Dictionary<uint, Transform>();
    #endregion //Unit Objects

    private EMinimpMode m_eMinimapMode = EMinimpMode.Minimap;

    // 지역이동 좌표 닫힘 시 모든 오브젝트 삭제되므로 active가 null 되어 Stop이 되는걸 막음, 해당 함수 CMap에서 체크
    private bool m_bUpdateInputMousePos = false;

    [System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
    private void CheckUnityParameter()
    {
        if (m_SprIconPC == null)
            Debug.LogError("m_SprIconPC == null");
        
		if (m_2DSprMap == null)
            Debug.LogError("m_2DSprMap == null");
        
		if (m_MinimapCamera == null)
            Debug.LogError("m_MinimapCamera == null");
        
		if (m_NPCs == null)
            Debug.LogError("m_Objects == null");
        
		if (m_MinimapViewPortSet == null)
            Debug.LogError("m_MinimapViewPort == null");
    }

    void Awake()
    {
        if(Global.MiniMap != null)
        {
            Destroy(gameObject);
            return;
        }

        Global.MiniMap = this;

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        UpdatePos();
    }

    public void EnableCamera(bool enable)
    {
        if(m_MinimapCamera.enabled != enable)
            m_MinimapCamera.enabled = enable;
    }

	public void UpdatePos()
	{
		if (m_Target == null)
			return;

		if (Global.HERO == null || Global.HERO.Unit == null)
			return;


		switch (m_eMinimapMode)
		{
			case EMinimpMode.SimpleMinimap:
			case EMinimpMode.Field_Map:
				m_SprIconPC.transform.localPosition = ConvertMapPos(m_Target.localPosition);
				Vector3 objEulerAngles1 = Global.HERO.Unit.m_ModelTransform.localEulerAngles;
				objEulerAngles1.x = 0f;
				objEulerAngles1.z = -objEulerAngles1.y;
				objEulerAngles1.y = 0f;
				m_SprIconPC.transform.localEulerAngles = objEulerAngles1;
				break;

			case EMinimpMode.Minimap :
				{
                    Vector3 pos = m_Target.position;
                    Vector3 camPos = m_MinimapCamera.transform.position;
                    camPos.x = pos.x;
                    camPos.z = pos.z;

                    m_MinimapCamera.transform.position = camPos;
                    Vector3 objEulerAngles2 = Global.HERO.Unit.m_ModelTransform.localEulerAngles;
                    objEulerAngles2.x = 0f;
                    objEulerAngles2.z = -objEulerAngles2.y;
                    objEulerAngles2.y = 0f;
                    m_SprIconPC.transform.localEulerAngles = objEulerAngles2;
				}
				break;
		}
	}

	[ContextMenu("InitMapPosData")]
	private void InitMapPosData()
	{
		float fieldWidth = m_TerrainWidth;
		float fieldHeight = m_TerrainHeight;

		m_MapOffsetPosX = fieldWidth * 0.5f;
		m_MapOffsetPosY = fieldHeight * 0.5f;

		m_MapOffsetPosX *= m_ScaleFactorW;
		m_MapOffsetPosX = m_MapOffsetPosX / fieldWidth;

		m_MapOffsetPosY *= m_ScaleFactorH;
		m_MapOffsetPosY = m_MapOffsetPosY / fieldHeight;

		float fFieldOffsetX = m_FieldOffsetPos.x * m_ScaleFactorW / fieldWidth;
		float fFieldOffsetY = m_FieldOffsetPos.z * m_ScaleFactorH / fieldHeight;

		m_MapOffsetPosX += fFieldOffsetX;
		m_MapOffsetPosY += fFieldOffsetY;
	}

	private Vector3 ConvertMapPos(Vector3 pos)
	{
        Vector3 vec = m_SprIconPC.transform.localPosition;

		vec.x = pos.x;
		vec.y = pos.z;

		float fieldWidth = m_TerrainWidth;
		float fieldHeight = m_TerrainHeight;

		vec.x *= m_ScaleFactorW;
		vec.x = vec.x / fieldWidth;

		vec.y *= m_ScaleFactorH;
		vec.y = vec.y / fieldHeight;

		vec.x -= m_MapOffsetPosX;
		vec.y -= m_MapOffsetPosY;

		return vec;
	}

    public Vector3 ConvertUnitMapPos(Vector3 pos)
    {
        Vector3 vec = new Vector3(pos.x, pos.z, 0.0f);

		vec.x += m_FieldOffsetPos.x * -1f;
        vec.y += m_FieldOffsetPos.z * -1f;

        float fWidth = m_2DSprMap.width - m_MapSizeOffSet;
        float fHeight = m_2DSprMap.height - m_MapSizeOffSet;

        vec.x -= fWidth * 0.5f;
        vec.y -= fHeight * 0.5f;

        return vec;
    }

    public void StartUpdateTerrain()
    {
        StopCoroutine("Co_UpdateTerrain");
        StartCoroutine("Co_UpdateTerrain");
    }

    IEnumerator Co_UpdateTerrain()
    {
        while (true)
        {
            Terrain terrain = Terrain.activeTerrain;

            if (terrain != null)
            {
                this.Init(Global.SceneMgr.CurrentFieldID, terrain.transform.localPosition, terrain.terrainData.size.x, terrain.terrainData.size.z);


                CMapWindow map = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);

                if (map != null)
                {
                    map.EnterMap(Global.SceneMgr.CurrentFieldID);
                }


                break;
            }
            else {
                yield return 0;
            }
        }
    }

    public void StartUpdatePos()
    {
        StartCoroutine("Co_UpdatePos");
    }

    public void StopUpdatePos()
    {
        StopCoroutine("Co_UpdatePos");
    }

    IEnumerator Co_UpdatePos()
    {
        if (m_Target)
        {
			YieldInstruction Wait = new WaitForEndOfFrame();

            while (Global.HERO.CheckStateMove())
            {
				yield return Wait;
                UpdatePos();
            }
        }
    }

    IEnumerator Co_UpdateInputMousePos()
    {
        int nLayer = (1 << (LayerMask.NameToLayer(ELayerName.RegenGroup.ToString())));
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                Ray ray = m_MinimapCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1000f, nLayer))
                {
                    CMinimapRegenGroup com = hit.collider.transform.GetComponent<CMinimapRegenGroup>();
                    if (com != null)
                        com.OnClickRegenGroup();
                    else Debug.Log("com == null");    
                }
            }

            yield return 0;
        }
    }

    public void Init(UInt16 FieldID, Vector3 FieldOffsetPos, float TerrainWidth, float TerrainHeight)
	{
        #if UNITY_EDITOR
        CheckUnityParameter();
        #endif

		if(m_MinimapCamera == null)
		{
			return;
		}   

		m_FieldOffsetPos = FieldOffsetPos;
        m_TerrainWidth = TerrainWidth;
        m_TerrainHeight = TerrainHeight;
        m_FieldID = FieldID;
        Vector3 vec = transform.localPosition;
        vec.x = FieldOffsetPos.x + (TerrainWidth * 0.5f);
		vec.y = 400.0f; //3.17수정, 300에서 400으로 수정, 헌터스쿼드 필드 미니맵 유닛 안보이는 문제 해결
        vec.z = FieldOffsetPos.z + (TerrainHeight * 0.5f);
        transform.localPosition = vec;

		SetMinimapSprite(FieldID);

        m_ScaleFactorW = 2.3f * (m_TerrainWidth / 256.0f);	//3.17수정, 2.3으로 수정, 유닛 이동이 빠르게 보이는 문제현상 예외처리
        m_ScaleFactorH = 2.3f * (m_TerrainHeight / 256.0f);	//3.17수정, 2.3으로 수정, 유닛 이동이 빠르게 보이는 문제현상 예외처리

		m_SimpleIconsize = 0.6f;
        m_EnableDistance = 25f;
        if(TerrainWidth > TerrainHeight)
            m_MapSizeOffSet = TerrainWidth * 0.2f;
        else
            m_MapSizeOffSet = TerrainHeight  * 0.2f;

        if (TerrainWidth > TerrainHeight)
        {
            m_2DSprMap.width = (int)(TerrainWidth);
            m_2DSprMap.height = (int)(TerrainWidth);
        }
        else
        {
            m_2DSprMap.width = (int)(TerrainHeight);
            m_2DSprMap.height = (int)TerrainHeight;
        }

        m_2DSprMap.width += (int)m_MapSizeOffSet;
        m_2DSprMap.height += (int)m_MapSizeOffSet;

        Vector3 offetPos = Vector3.zero;

        if (TerrainWidth != TerrainHeight)
        {
            if (TerrainWidth > TerrainHeight) //넓은맵
            {
                float fOffset = (TerrainWidth - TerrainHeight) * 0.5f;
                offetPos = new Vector3(0.0f, fOffset, 0.0f);
            }
            else
            {
                float fOffset = (TerrainHeight - TerrainWidth) * 0.5f;
                offetPos = new Vector3(fOffset, 0.0f, 0.0f);
            }
        }

        m_Monsters.localPosition = offetPos;
        m_NPCs.localPosition = offetPos;
        m_Characters.localPosition = offetPos;

        InitMapPosData();


        ChangeMode(EMinimpMode.Minimap);
	}

	private void SetMinimapSprite(UInt16 FieldIdx)
	{
		if(m_MapIdx != 0)
		{
			SFieldDEF? m_FieldDef = IGlobal.DataMgr.GetFieldDef((UInt16)m_MapIdx);
			if(m_FieldDef.HasValue && !string.IsNullOrEmpty(m_FieldDef.Value.MinMapName))
			{
                string BundleName = string.Format("{0}.unity3d", m_FieldDef.Value.MinMapName);
                IGlobal.AssetBundleMgr.UnloadCacheType(BundleName);
			}
		}

		m_MapIdx = FieldIdx;

		SFieldDEF? fieldDef = IGlobal.DataMgr.GetFieldDef(FieldIdx);

		if(!fieldDef.HasValue || string.IsNullOrEmpty(fieldDef.Value.MinMapName))
			return;
		
		string strUnit3DBundleName = string.Format("{0}.unity3d", fieldDef.Value.MinMapName);

        IGlobal.AssetBundleMgr.LoadCacheType(strUnit3DBundleName, typeof(Sprite), (UnityEngine.Object obj) =>
        {
            if (obj != null)
            {
                m_2DSprMap.sprite2D = obj as Sprite;
                m_MinimapViewPortSet.SetViewPort();
            }
        });
	}

    private void MinimapScale(float AddValue)
    {
        Vector3 camPos = m_MinimapCamera.transform.localPosition;
        camPos.y += AddValue;

        if (camPos.y < CameraPosYMin)
            camPos.y = CameraPosYMin;
        else if (camPos.y > CameraPosYMax)
            camPos.y = CameraPosYMax;

        m_MinimapCamera.transform.localPosition = camPos;
    }

    public EMinimpMode MinimapMode
    {
        get { return m_eMinimapMode; }
    }

    public void ChangeMode(EMinimpMode eMode)
    {
        switch (eMode)
        {
            case EMinimpMode.Minimap:
                if (!m_MinimapCamera.gameObject.activeSelf)
                    m_MinimapCamera.gameObject.SetActive(true);

                if (!m_2DSprMap.gameObject.activeSelf)
                    m_2DSprMap.gameObject.SetActive(true);

                m_SprIconPC.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
				m_SprCircle.gameObject.SetActive(false);
				m_MapSprCircle.gameObject.SetActive(false);
                m_Radar.SetActive(true);

                m_NPCs.gameObject.SetActive(true);
                m_Monsters.gameObject.SetActive(true);
                m_RegenGroups.gameObject.SetActive(false);

                m_MinimapCamera.transform.localPosition = m_CurCameraPos;
                m_MinimapCamera.depth = 1.0f;
                m_MinimapCamera.farClipPlane = 45.0f;

                m_SprIconPC.transform.localScale = new Vector3(0.02f, 0.02f, 1.0f);
                m_Radar.transform.localScale = new Vector3(45.0f, 45.0f, 0.0f);
                m_MinimapCamera.fieldOfView = 93.0f;

                m_MinimapViewPortSet.topLeft = m_ShortLeftTop;
                m_MinimapViewPortSet.bottomRight = m_ShortRightBottom;
                m_MinimapViewPortSet.SetViewPort();
                break;

            case EMinimpMode.Field_Map:
                if(m_eMinimapMode == EMinimpMode.Minimap)
                {
                    m_SprIconPC.transform.localPosition = new Vector3(0.0f, 0.0f, 1.5f);
                    m_SprIconPC.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
                    m_Radar.SetActive(false);

                    m_CurCameraPos = m_MinimapCamera.transform.localPosition;
                    m_MinimapCamera.transform.localPosition = new Vector3(0.0f, 0.0f, -167.0f);
                    m_MinimapCamera.depth = 3.0f;
                    m_MinimapCamera.farClipPlane = 168.0f;
                    m_MinimapCamera.fieldOfView = 84.0f; // 시야각 Default : 45f

                    m_MinimapViewPortSet.topLeft = m_FullCurMapLeftTop;
                    m_MinimapViewPortSet.bottomRight = m_FullCurMapRightBottom;
                   
                    m_MinimapViewPortSet.SetViewPort();
                }
                else
                {
                    m_MinimapCamera.gameObject.SetActive(true);
                    m_2DSprMap.gameObject.SetActive(true);
                }

                m_NPCs.gameObject.SetActive(false);
                m_Monsters.gameObject.SetActive(false);
                m_RegenGroups.gameObject.SetActive(true);
				m_MapSprCircle.gameObject.SetActive(false);
                break;

            case EMinimpMode.SimpleMinimap:
                if (m_eMinimapMode == EMinimpMode.Minimap)
				{
					//3.18pm추가 - 공성전일때 미니맵 맵이동 버그발생 - 원 그리는 부분 공성전때 수정
					var fScale = 0.012f;
					var fCameraDistance = (m_2DSprMap.width - 130.0f) * -1f; // 좌우 여백빼고 딱 맞게..
					#region SiegeWar

					if (Global.InDungeonMgr.SiegeWar.IsSiegeWar)
					{
						fCameraDistance = -360;
						fScale = 0.02f;
						m_SimpleIconsize = 1.2f;
						m_EnableDistance = 36f;
					}

					#endregion //SiegeWar

					m_SprIconPC.transform.localPosition = new Vector3(0f, 0f, Mathf.Abs(fCameraDistance) * 0.01f);
					m_SprIconPC.transform.localScale = new Vector3(fScale, fScale, 1.0f);

					if (!Global.InDungeonMgr.SiegeWar.IsSiegeWar )  //공성전이 아닐때만 원 그리기
					{
						m_SprCircle.gameObject.SetActive(true);
					}
					m_Radar.SetActive(false);
                    

                    m_CurCameraPos = m_MinimapCamera.transform.localPosition;
					m_MinimapCamera.transform.localPosition = new Vector3(0f, 0f, fCameraDistance);
					m_MinimapCamera.depth = 3.0f;
					m_MinimapCamera.farClipPlane = Mathf.Abs(fCameraDistance) + 1.0f;
                    m_MinimapCamera.fieldOfView = 65.0f;

                    m_MinimapViewPortSet.topLeft = m_FullCurMapLeftTop;
                    m_MinimapViewPortSet.bottomRight = m_FullCurMapRightBottom;
                    m_MinimapViewPortSet.SetViewPort();
                }
                else
                {
                    m_MinimapCamera.gameObject.SetActive(true);
                    m_2DSprMap.gameObject.SetActive(true);
                }

                m_NPCs.gameObject.SetActive(true);
                m_Monsters.gameObject.SetActive(true);
                m_RegenGroups.gameObject.SetActive(false);

                if (Global.InDungeonMgr.Battle.IsBattle)
                {
                    m_MapSprCircle.gameObject.SetActive(true);
                }
                break;

            case EMinimpMode.None:
                m_MinimapCamera.gameObject.SetActive(false);
                m_2DSprMap.gameObject.SetActive(false);
                break;

            default:
                Debug.LogError("Out of Range");
                return;
        }

        m_eMinimapMode = eMode;

		UpdateNpc();
		UpdateMonster();
		UpdateCharacter();
    }

    public void AddUnit(EOBJECT_TYPE eType, CreateModelData unitModelData, ulong Idx = 0)
    {
		switch (eType)
		{
			case EOBJECT_TYPE.UNIT_HERO:
                if (m_CharacterObjects.ContainsKey(unitModelData.m_Id))
                    return;
				break;

			case EOBJECT_TYPE.UNIT_MONSTER:
                if (m_MonsterObjects.ContainsKey(unitModelData.m_Id))
				    return;
				break;

			case EOBJECT_TYPE.UNIT_NPC:
                if (m_NPCObjects.ContainsKey(unitModelData.m_Id))
				    return;
				break;

			default:
				Debug.LogError("Out of Range AddUnit");
				return;
        }

        GameObject obj = IGlobal.PoolMgr.Spawn("MinimapIcon");

        UISprite com = obj.GetComponent<UISprite>();

        float fSimpleIconsize = (m_eMinimapMode == EMinimpMode.SimpleMinimap) ? this.m_SimpleIconsize : this.m_DefaultIconsize;

		switch (eType)
		{
			case EOBJECT_TYPE.UNIT_HERO:
                obj.SetActive( ( m_eMinimapMode != EMinimpMode.SimpleMinimap ) ? true : false );
                if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
                {
                    obj.transform.parent = m_Characters;
                    if(obj.transform.localScale.x != fSimpleIconsize)
                        obj.transform.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 0.1f);
                    obj.transform.localEulerAngles = Vector3.zero;
                    obj.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);
                    if(Global.InDungeonMgr.Pvp.IsPvp)
                    {
                        if (Global.InDungeonMgr.Pvp.IsTeamMember(Idx))
                            com.color = Color.blue;
                        else
                            com.color = Color.red;
                    }
                    else if(Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar)
                    {
                        if(Global.GuildMgr.GetGuildMemberInfo(Idx) != null)
                            com.color = Color.blue;
                        else
                            com.color = Color.red;
                    }
                    else if(Global.InDungeonMgr.Battle.IsBattle)
                    {
                        com.color = Color.red;
                    }

                    if (m_CharacterObjects.ContainsKey(unitModelData.m_Id))
                    {
                        Debug.LogWarning("add character id:" + unitModelData.m_Id);
                    }
                    else
                    {
                        m_CharacterObjects.Add(unitModelData.m_Id, obj.transform);
                    }
                }
                else
                {
                    IGlobal.PoolMgr.Despawn(obj);
                }
				break;

			case EOBJECT_TYPE.UNIT_MONSTER:
                obj.SetActive( ( m_eMinimapMode != EMinimpMode.SimpleMinimap ) ? true : false );
				obj.transform.parent = m_Monsters;
				
                if(obj.transform.localScale.x != fSimpleIconsize)
                    obj.transform.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 1.0f);
				obj.transform.localEulerAngles = Vector3.zero;
				obj.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);

				bool bGuildSummonMonster = false;
				{
					if (unitModelData.m_BaseObject != null)
					{
						CMonster monster = unitModelData.m_BaseObject as CMonster;
						if (monster != null)
						{
							//길드소환몬스터라면
							if (monster.GetParent().Idx != 0)
							{
								bGuildSummonMonster = true;
							}
						}
					}
				}

                if (bGuildSummonMonster)
                {
                    com.color = Color.magenta;
                }
                else if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar)
                    com.color = Color.cyan;
                else
                    com.color = Color.red;

                if (m_MonsterObjects.ContainsKey(unitModelData.m_Id))
                {
                    Debug.LogWarning("add monster id:" + unitModelData.m_Id);
                }
                else
                {
                    m_MonsterObjects.Add(unitModelData.m_Id, obj.transform);
                }
				break;

			case EOBJECT_TYPE.UNIT_NPC:
                obj.SetActive(true);
				obj.transform.parent = m_NPCs;
				
                if (obj.transform.localScale.x != fSimpleIconsize)
                    obj.transform.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 1.0f);
				obj.transform.localEulerAngles = Vector3.zero;
				obj.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);
                com.color = Color.yellow;

                if (m_NPCObjects.ContainsKey(unitModelData.m_Id))
                {
                    Debug.LogWarning("add npc id:" + unitModelData.m_Id);
                }
                else
                {
                    m_NPCObjects.Add(unitModelData.m_Id, obj.transform);
                }
                break;

            default:
                Debug.LogError("Out of Range");
                return;
        }
    }

    public void RemoveUnit( EOBJECT_TYPE eType, UInt32 id )
    {
		switch(eType)
        {
            case EOBJECT_TYPE.UNIT_HERO:
				Transform transformChar;
				if (m_CharacterObjects.TryGetValue(id, out transformChar))
				{
                    IGlobal.PoolMgr.Despawn(transformChar.gameObject);
					m_CharacterObjects.Remove(id);
				}
                break;

			case EOBJECT_TYPE.UNIT_MONSTER:
				Transform transformMon;
				if (m_MonsterObjects.TryGetValue(id, out transformMon))
				{
					IGlobal.PoolMgr.Despawn(transformMon.gameObject);
					m_MonsterObjects.Remove(id);
				}
                break;

			case EOBJECT_TYPE.UNIT_NPC:
                if (m_NPCObjects.ContainsKey(id))
                {
                    IGlobal.PoolMgr.Despawn(m_NPCObjects[id].gameObject);
                    m_NPCObjects.Remove(id);
                }
                break;
        }
    }

    public void UpdateUnitPos(CBaseObject BaseObject, Vector3 pos)
    {
        if (BaseObject == null)
            return;

        EOBJECT_TYPE eType = BaseObject.GetObjectType();
        uint Id = BaseObject.GetId();
        ulong Idx = BaseObject.GetIdx();

        Transform transform = null;

        switch (eType)
        {
            case EOBJECT_TYPE.UNIT_HERO:
                if (m_CharacterObjects.TryGetValue(Id, out transform))
                {
                    transform.localPosition = ConvertUnitMapPos(pos);
                }
                break;

            case EOBJECT_TYPE.UNIT_MONSTER:
                if (m_MonsterObjects.TryGetValue(Id, out transform))
                {
                    if (BaseObject.ObjectState.IsDie)
                    {
                        if (transform.gameObject.activeSelf)
                            transform.gameObject.SetActive(false);

                        return;
                    }
                    else if (!transform.gameObject.activeSelf)
                    {
                        transform.gameObject.SetActive(true);
                    }

                    transform.localPosition = ConvertUnitMapPos(pos);
                }
                break;
        }

        if (transform != null && m_eMinimapMode == EMinimpMode.SimpleMinimap)
        {
            if (IsEnable(Idx, pos))
            {
                if (!transform.gameObject.activeSelf)
                    transform.gameObject.SetActive(true);
            }
            else
            {
                if (transform.gameObject.activeSelf)
                    transform.gameObject.SetActive(false);
            }
        }
    }

    public bool IsEnable(ulong Idx, Vector3 Pos)
    {
        if (Global.HERO != null && Global.HERO.Unit != null)
        {
            // pvp는 항상 팀원 
            if (Global.InDungeonMgr.Pvp.IsPvp)
            {
                if (Global.InDungeonMgr.Pvp.IsTeamMember(Idx))
                {
                    return true;
                }
                else
                {
                    // pvp의 급격한 체력 회복으로 텀이 생겨 팀정보에 잡히지 않으므로 거리 상시 체크
                    Dictionary<ulong, CBaseObject> Member = Global.ObjectMgr.GetPvpTeamMember();
                    if (IsMemberPos(Member, Pos))
                    {
                        return true;
                    }
                }
            }

            if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar ) // 공성전도 길드원 매칭으로 변경
            {
                if (Global.GuildMgr.GetGuildMemberInfo(Idx) != null)
                {
                    return true;
                }
                else
                {
                    // 길드원 근처에 있는지 검색
                    Dictionary<ulong, CBaseObject> Member = Global.ObjectMgr.GetGuildMember();
                    if (IsMemberPos(Member, Pos))
                    {
                        return true;
                    }
                }
            }


            //다른 자기 모든 몬스터, npc에 대한 비교
			Vector3 vHeroPos = Global.HERO.Unit.GetPathFinderPos();
			float d2 = (vHeroPos - Pos).sqrMagnitude;

            if (m_EnableDistance * m_EnableDistance < d2)
            {
                return false;
            }
        }

        return true;
    }

    private bool IsMemberPos(Dictionary<ulong, CBaseObject> Member, Vector3 Pos)
    {
        if(Member != null)
        {
            foreach (var item in Member)
            {
                CBaseObject Target = item.Value;

                if (Target != null)
                {
					Vector3 vTargetPos = Target.Unit.GetPathFinderPos();
					float d2 = (vTargetPos - Pos).sqrMagnitude;

                    if (m_EnableDistance * m_EnableDistance >= d2)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

	public void UpdateCharacter()
	{
		float fSimpleIconsize = (m_eMinimapMode == EMinimpMode.SimpleMinimap) ? this.m_SimpleIconsize : this.m_DefaultIconsize;
		foreach (var item in m_CharacterObjects)
		{
            Transform trans = item.Value;

			if (trans != null)
			{
				if (trans.localScale.x != fSimpleIconsize)
					trans.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 1.0f);
			}

            CBaseObject BaseObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.UNIT_HERO, item.Key);

            if(BaseObject != null)
            {
                UISprite com = item.Value.GetComponent<UISprite>();

                if (com != null)
                {
                    if (Global.InDungeonMgr.Pvp.IsPvp)
                    {
                        if (Global.InDungeonMgr.Pvp.IsTeamMember(BaseObject.ObjectIdentity.m_Idx))
                            com.color = Color.blue;
                        else
                            com.color = Color.red;
                    }
                    else if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar)
                    {
                        if (Global.GuildMgr.GetGuildMemberInfo(BaseObject.ObjectIdentity.m_Idx) != null)
                            com.color = Color.blue;
                        else
                            com.color = Color.red;
                    }
                    else if (Global.InDungeonMgr.Battle.IsBattle)
                    {
                        com.color = Color.red;
                    }
                }
            }
		}
	}

	public void UpdateNpc()
	{
		float fSimpleIconsize = (m_eMinimapMode == EMinimpMode.SimpleMinimap) ? this.m_SimpleIconsize : this.m_DefaultIconsize;
		foreach (var item in m_NPCObjects)
		{
			Transform trans = item.Value;

			if (trans != null)
			{
				if (trans.localScale.x != fSimpleIconsize)
					trans.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 1.0f);
			}
		}
	}

	public void UpdateMonster()
	{
		float fSimpleIconsize = (m_eMinimapMode == EMinimpMode.SimpleMinimap) ? this.m_SimpleIconsize : this.m_DefaultIconsize;
		foreach (var item in m_MonsterObjects)
		{
			Transform trans = item.Value;

			if (trans != null)
			{
				if (trans.localScale.x != fSimpleIconsize)
					trans.localScale = new Vector3(fSimpleIconsize, fSimpleIconsize, 1.0f);
			}
		}
	}

    public void RemoveAllUnit()
    {
        foreach (var item in m_CharacterObjects)
        {
            IGlobal.PoolMgr.Despawn(item.Value.gameObject);
        }

        m_CharacterObjects.Clear();

        foreach (var item in m_NPCObjects)
        {
            IGlobal.PoolMgr.Despawn(item.Value.gameObject);
        }

        m_NPCObjects.Clear();

        foreach (var item in m_MonsterObjects)
        {
            IGlobal.PoolMgr.Despawn(item.Value.gameObject);
        }

        m_MonsterObjects.Clear();
    }

    #region Location Tracking
    // 생성 시 아이콘 보관
    List<GameObject> m_ListLoactionTracking = new List<GameObject>();
    Dictionary<UInt16, GameObject> m_dicRegenGroups = new Dictionary<UInt16, GameObject>();

    #region RemoveLoactionTracking
    public void RemoveLoactionTracking()
    {
        for(int i = 0; i < m_ListLoactionTracking.Count; i++)
        {
            IGlobal.PoolMgr.Despawn(m_ListLoactionTracking[i]);
        }

        m_ListLoactionTracking.Clear();

        // RegenGroupID 트리거 삭제
        foreach (var item in m_dicRegenGroups)
        {
            IGlobal.PoolMgr.Despawn(item.Value);
        }

        m_dicRegenGroups.Clear();

        m_bUpdateInputMousePos = false;
        StopCoroutine("Co_UpdateInputMousePos");
    }
    #endregion //RemoveLocationTracking

    #region StartUpdateMousePos
    public void StartUpdateMousePos()
    {
        if(m_bUpdateInputMousePos)
        {
            return;
        }

        m_bUpdateInputMousePos = true;
        StartCoroutine("Co_UpdateInputMousePos");
    }
    #endregion //StartUpdateMousePos

    #region SelectObjectType, SelectObjectId
    UInt16 m_SelectObjectType;
    UInt16 m_SelectObjectId;
    public UInt16 SelectObjectType
    {
        get { return m_SelectObjectType; }
    }
    public UInt16 SelectObjectId
    {
        get { return m_SelectObjectId; }
    }
    #endregion //SelectObjectType, SelectObjectId

    #region SetSelectObject
    public void SetSelectObject(UInt16 ObjectType, UInt16 ObjectId)
    {
        m_SelectObjectType = ObjectType;
        m_SelectObjectId = ObjectId;
    }
    #endregion //SetSelectObject

    #region AddLoactionTracking
    public void AddLoactionTracking(UInt16 ObjecType, UInt16 RegenID, float posX, float PosZ)
    {
        // 등록되지 않은 RegenID 등록, ID가 변경되어도 영역은 안바뀐다
        if (!m_dicRegenGroups.ContainsKey(RegenID))
        {
            GameObject Group = IGlobal.PoolMgr.Spawn("RegenGroupCol");

            if (Group != null)
            {
                Group.name = string.Format("RegenGroup: {0}", RegenID);

                Group.transform.parent = m_RegenGroups;
                Group.transform.localScale = Vector3.one;

                CMinimapRegenGroup cRegenGroupCol = Group.GetComponent<CMinimapRegenGroup>();

                cRegenGroupCol.SetRegenGroup(RegenID);

                if (!cRegenGroupCol.m_Sprite.enabled)
                    cRegenGroupCol.m_Sprite.enabled = true;

                m_dicRegenGroups.Add(RegenID, Group);
            }
            else
            {
                Debug.LogWarning("check Pool Spawn");
            }
        }

        float Iconsize = 0.4f;

        GameObject obj = IGlobal.PoolMgr.Spawn("MinimapIcon");

        if (obj != null)
        {
            obj.SetActive(true);
            obj.transform.parent = m_LocationTracking;

            if (obj.transform.localScale.x != Iconsize)
                obj.transform.localScale = new Vector3(Iconsize, Iconsize, 1.0f);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localPosition = ConvertUnitMapPos(new Vector3(posX, 0.0f, PosZ));

            UISprite com = obj.GetComponent<UISprite>();

            switch ((EOBJECT_TYPE)ObjecType)
            {
                case EOBJECT_TYPE.UNIT_MONSTER:
                    com.color = Color.red;
                    break;

                case EOBJECT_TYPE.UNIT_NPC:
                    com.color = Color.green;
                    break;

                default:
                    Debug.LogError("Out of Range");
                    return;
            }

            m_ListLoactionTracking.Add(obj);
        }
        else
        {
            Debug.LogWarning("check Pool Spawn");
        }
    }
    #endregion //AddLoactionTracking

    #region StopRegenGroupBlink
    public void StopRegenGroupBlink()
    {
        foreach (var item in m_dicRegenGroups)
        {
            item.Value.SendMessage("OnStopBlink", SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion StopRegenGroupBlink
    
    #endregion //Location Tracking

    #region MapSprCircle
    public void MapSprCircle(bool bActive, int Size = 0)
    {
        GlobalUtill.GameObjectActive(m_MapSprCircle.gameObject, bActive);

        if(bActive)
        {
            m_MapSprCircle.width = Size * 2;
            m_MapSprCircle.height = Size * 2;
        }
    }
    #endregion MapSprCircle
}
