/*
 * Attaches equipment models to a character model. Init records the model's base parts, found by
 * name under the model transform. AddEquipment then either rebinds an item's skinned mesh onto the
 * model's bones or places an item object at a dummy attachment point, and stores the result under
 * a running ushort key that callers use to fetch or remove it. Removal destroys the object and
 * reactivates the base part it may have hidden. Init must run first, since the other methods read
 * m_BaseParts and the model control.
 */
using UnityEngine;
using System.Collections;

public class CPartsInfo
{
	public ushort m_Key;
	public GameObject m_Go;
	public ECHAR_PARTS m_Parts;
	public bool m_bBasePartsActive;

	public CPartsInfo(ushort Key, GameObject OBJ, ECHAR_PARTS Parts, bool bBasePartsActive)
	{
		m_Key = Key;
		m_Go = OBJ;
		m_Parts = Parts;
		m_bBasePartsActive = bBasePartsActive;
	}
}

public class CObjectEquipment
{
	private CBaseModelControl m_BaseModelControl;
	/// <summary>
	/// Clear does not empty this; only Init does, so entries remain between Clear and the next
	/// Init.
	/// </summary>
	private System.Collections.Generic.Dictionary<ECHAR_PARTS, GameObject> m_BaseParts =
		new System.Collections.Generic.Dictionary<ECHAR_PARTS, GameObject>();
	private System.Collections.Generic.Dictionary<ushort, CPartsInfo> m_Equipment =
		new System.Collections.Generic.Dictionary<ushort, CPartsInfo>();
	/// <summary>
	/// Next key to hand out. It starts at 1 and is post-incremented on each add, so 0 is not issued
	/// until the counter wraps past 65535, and RemoveEquipment treats 0 as no part.
	/// </summary>
	public ushort m_Key;
	/// <summary>
	/// Non-null only while SetBasePartsMesh(false) has taken the hand mesh away.
	/// </summary>
	private Mesh m_BackupMesh;

	public CObjectEquipment()
	{
		m_Key = 1;
	}

	/// <summary>
	/// The model control is stored before the AddParts calls because each call searches its
	/// m_ModelTransform. Parts missing from the model are not recorded, and later indexer lookups
	/// of them throw KeyNotFoundException.
	/// </summary>
	public void Init(CBaseModelControl BaseModelControl)
	{
		m_BaseModelControl = BaseModelControl;
		m_BaseParts.Clear();
		AddParts(ECHAR_PARTS.body);
		AddParts(ECHAR_PARTS.face);
		AddParts(ECHAR_PARTS.foot);
		AddParts(ECHAR_PARTS.hair);
		AddParts(ECHAR_PARTS.hand);
		AddParts(ECHAR_PARTS.L_Weapon_Dummy);
		AddParts(ECHAR_PARTS.R_Weapon_Dummy);
		AddParts(ECHAR_PARTS.hair_Dummy);
		AddParts(ECHAR_PARTS.L_Shoulder_Dummy);
		AddParts(ECHAR_PARTS.R_Shoulder_Dummy);
		AddParts(ECHAR_PARTS.Back_Dummy);
		AddParts(ECHAR_PARTS.Tail_Dummy);
		AddParts(ECHAR_PARTS.foot_Dummy);
	}

	/// <summary>
	/// Restores the hand mesh first, then destroys every equipment object and reactivates all base
	/// parts. m_Key is not reset.
	/// </summary>
	public void Clear()
	{
		if (m_BackupMesh != null)
		{
			this.SetBasePartsMesh(true);
		}
		System.Collections.Generic.Dictionary<ushort, CPartsInfo>.Enumerator enumerator =
			this.m_Equipment.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GameObject value = enumerator.Current.Value.m_Go;
			if (value != null)
			{
				UnityEngine.Object.Destroy(value);
			}
		}
		this.m_Equipment.Clear();
		System.Collections.Generic.Dictionary<ECHAR_PARTS, GameObject>.Enumerator enumerator2 =
			this.m_BaseParts.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			GameObject value2 = enumerator2.Current.Value;
			if (value2 != null)
			{
				value2.SetActive(true);
			}
		}
		m_BaseModelControl = null;
	}


	public void AddParts(ECHAR_PARTS Parts)
	{
		if (m_BaseParts.ContainsKey(Parts))
		{
			UnityEngine.Debug.Log("AddParts... m_BaseParts.ContainsKey(Parts) == true");
			return;
		}

		// The model must contain a transform named exactly as the ECHAR_PARTS value.
		Transform transform = FindGameObjectByName(Parts.ToString(), m_BaseModelControl.m_ModelTransform);
		if (transform != null && transform.gameObject != null)
		{
			m_BaseParts.Add(Parts, transform.gameObject);
		}
	}

	public CPartsInfo AddEquipment(ECHAR_PARTS Parts, GameObject ItemGO, bool bBasePartsActive, bool bVisible)
	{
		if (Parts == ECHAR_PARTS.NONE)
		{
			UnityEngine.Debug.Log("AddEquipment... Parts==ECHAR_PARTS.NONE");
			return null;
		}
		if (ItemGO == null)
		{
			UnityEngine.Debug.Log("AddEquipment... ItemGO = null");
			return null;
		}
		CPartsInfo result = null;
		// Part values below 7 go through the skinned-mesh path and are bound to the model's bones.
		// All others are placed at a dummy transform.
		if ((int)Parts < 7)
		{
			result = AddEquipmentParts(Parts, ItemGO, bBasePartsActive, bVisible);
		}
		else
		{
			result = AddEquipmentDummy(Parts, ItemGO, bVisible);
		}
		return result;
	}

	private CPartsInfo AddEquipmentParts(ECHAR_PARTS Parts, GameObject ItemGO, bool bBasePartsActive, bool bVisible)
	{
		if (ItemGO == null)
		{
			UnityEngine.Debug.Log("AddEquipment... ItemGO = null");
			return null;
		}
		// Only the item's mesh and materials are reused, so ItemGO is hidden at once and destroyed
		// after they have been copied to a bone-bound object.
		ItemGO.SetActive(false);
		Transform transform = ItemGO.transform.Find(Parts.ToString());
		if (transform == null)
		{
			UnityEngine.Object.Destroy(ItemGO);
			UnityEngine.Debug.LogWarning("ItemPartsTS == null Parts:" + Parts.ToString());
			return null;
		}
		SkinnedMeshRenderer component = transform.gameObject.GetComponent<SkinnedMeshRenderer>();
		if (component == null)
		{
			return null;
		}
		// The base part is hidden when the item replaces it and shown when the item is worn over
		// it.
		if (!bBasePartsActive)
		{
			m_BaseParts[Parts].SetActive(false);
		}
		else
		{
			m_BaseParts[Parts].SetActive(true);
		}
		SkinnedMeshRenderer skinnedMeshRenderer = ProcessBonedObject(Parts, component, true);
		skinnedMeshRenderer.gameObject.layer = m_BaseModelControl.m_ModelTransform.gameObject.layer;
		m_Equipment.Add(m_Key, new CPartsInfo(m_Key, skinnedMeshRenderer.gameObject, Parts, bBasePartsActive));
		UnityEngine.Object.Destroy(ItemGO);
		if (!bVisible)
		{
			skinnedMeshRenderer.gameObject.SetActive(false);
		}
		// Post-increment returns the entry just stored and advances the key for the next add.
		return m_Equipment[m_Key++];
	}

	private CPartsInfo AddEquipmentDummy(ECHAR_PARTS Parts, GameObject ItemGO, bool bVisible)
	{
		if (ItemGO == null)
		{
			return null;
		}
		// Scales the item by the dummy's world scale relative to the model's default scale. With a
		// dummy world scale x of 2 and DefultlocalScale.x of 1, the item's local scale doubles.
		ItemGO.transform.localScale *= m_BaseParts[Parts].transform.lossyScale.x / m_BaseModelControl.DefultlocalScale.x;
		// The item becomes a sibling of the dummy. The world position is then overwritten by
		// localPosition, so final placement matches the dummy's local position and rotation.
		ItemGO.transform.parent = m_BaseParts[Parts].transform.parent;
		ItemGO.transform.position = m_BaseParts[Parts].transform.position;
		ItemGO.transform.localPosition = m_BaseParts[Parts].transform.localPosition;
		ItemGO.transform.localRotation = m_BaseParts[Parts].transform.localRotation;
		ItemGO.layer = m_BaseModelControl.m_ModelTransform.gameObject.layer;
		GlobalUtill.SetChildLayer(ItemGO.transform, m_BaseModelControl.m_ModelTransform.gameObject.layer);
		if (!bVisible)
		{
			ItemGO.SetActive(false);
		}
		// Dummy items never hide their base object, hence true. Unlike the parts path, ItemGO
		// itself is kept as the equipment object.
		m_Equipment.Add(m_Key, new CPartsInfo(m_Key, ItemGO, Parts, true));
		return m_Equipment[m_Key++];
	}

	/// <summary>
	/// Destroys the object and reactivates the base part it may have hidden. An entry whose object
	/// is already null stays in the dictionary.
	/// </summary>
	public void RemoveEquipment(ushort PartsIdx)
	{
		if (PartsIdx == 0)
		{
			return;
		}
		if (!m_Equipment.ContainsKey(PartsIdx))
		{
			return;
		}
		GameObject m_Go = m_Equipment[PartsIdx].m_Go;
		if (m_Go != null)
		{
			UnityEngine.Object.Destroy(m_Go);
			m_BaseParts[m_Equipment[PartsIdx].m_Parts].SetActive(true);
			m_Equipment.Remove(PartsIdx);
		}
	}

	public void RemoveEquipmentAll()
	{
		System.Collections.Generic.Dictionary<ushort, CPartsInfo>.Enumerator enumerator =
			this.m_Equipment.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GameObject value = enumerator.Current.Value.m_Go;
			if (value != null)
			{
				UnityEngine.Object.Destroy(value);
				this.m_BaseParts[enumerator.Current.Value.m_Parts].SetActive(true);
			}
		}
		this.m_Equipment.Clear();
	}

	/// <summary>
	/// With bClone, a new SkinnedMeshRenderer is created under the model; without it, the base
	/// part's own renderer is overwritten in place, and null is returned if it has none. Bones are
	/// remapped by name onto the model's transforms, so a name missing from the model leaves a null
	/// bone.
	/// </summary>
	private SkinnedMeshRenderer ProcessBonedObject(ECHAR_PARTS Parts, SkinnedMeshRenderer ItemSMR, bool bClone)
	{
		if (bClone)
		{
			GameObject gameObject = null;
			if (bClone)
			{
				gameObject = new GameObject(ItemSMR.gameObject.name + "(Clone)");
			}
			else
			{
				gameObject = new GameObject(ItemSMR.gameObject.name);
			}
			gameObject.transform.parent = m_BaseModelControl.m_ModelTransform;
			SkinnedMeshRenderer skinnedMeshRenderer = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
			if (skinnedMeshRenderer != null)
			{
				Transform[] array = new Transform[ItemSMR.bones.Length];
				for (int i = 0; i < ItemSMR.bones.Length; i++)
				{
					array[i] = FindGameObjectByName(ItemSMR.bones[i].name, m_BaseModelControl.m_ModelTransform);
				}
				SkinnedMeshRenderer component = m_BaseParts[Parts].GetComponent<SkinnedMeshRenderer>();
				if (component != null)
				{
					// The light probe usage copied here is replaced below by the item's own
					// setting.
					skinnedMeshRenderer.rootBone = component.rootBone;
					skinnedMeshRenderer.lightProbeUsage = component.lightProbeUsage;
				}
				skinnedMeshRenderer.bones = array;
				skinnedMeshRenderer.sharedMesh = ItemSMR.sharedMesh;
				skinnedMeshRenderer.sharedMaterials = ItemSMR.sharedMaterials;
				skinnedMeshRenderer.lightProbeUsage = ItemSMR.lightProbeUsage;
			}
			return skinnedMeshRenderer;
		}
		SkinnedMeshRenderer component2 = m_BaseParts[Parts].GetComponent<SkinnedMeshRenderer>();
		if (component2 != null)
		{
			Transform[] array = new Transform[ItemSMR.bones.Length];
			for (int j = 0; j < ItemSMR.bones.Length; j++)
			{
				array[j] = FindGameObjectByName(ItemSMR.bones[j].name, m_BaseModelControl.m_ModelTransform);
			}
			component2.bones = array;
			component2.sharedMesh = ItemSMR.sharedMesh;
			component2.sharedMaterials = ItemSMR.sharedMaterials;
			component2.lightProbeUsage = ItemSMR.lightProbeUsage;
		}
		return component2;
	}

	/// <summary>
	/// Depth-first search: checks the given transform first, then each child subtree in order. It
	/// returns the first name match, or null.
	/// </summary>
	private static Transform FindGameObjectByName(string BoneName, Transform ObjectTS)
	{
		if (ObjectTS.name == BoneName)
		{
			return ObjectTS;
		}
		System.Collections.IEnumerator enumerator = ObjectTS.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Transform transform = enumerator.Current as Transform;
			Transform transform2 = FindGameObjectByName(BoneName, transform);
			if (transform2 != null)
			{
				return transform2;
			}
		}
		return null;
	}

	/// <summary>
	/// Swaps a base part's mesh and materials in place. ItemGO is only deactivated, not destroyed,
	/// so the caller keeps it.
	/// </summary>
	public void SetBaseParts(ECHAR_PARTS Parts, GameObject ItemGO)
	{
		if (ItemGO == null)
		{
			UnityEngine.Debug.LogWarning("ItemGO == nulll");
			return;
		}
		ItemGO.SetActive(false);
		Transform transform = ItemGO.transform.Find(Parts.ToString());
		if (transform == null)
		{
			UnityEngine.Debug.LogWarning(string.Format("Parts:{0} ObjectName:{1}", Parts.ToString(), ItemGO.name));
			return;
		}
		else
		{
			SkinnedMeshRenderer component = transform.gameObject.GetComponent<SkinnedMeshRenderer>();
			if (component == null)
			{
				UnityEngine.Debug.LogWarning("SMR == null");
				return;
			}
			ProcessBonedObject(Parts, component, false);
			return;
		}
	}

	public CPartsInfo GetPartsInfo(ushort PartsIdx)
	{
		if (!m_Equipment.ContainsKey(PartsIdx))
		{
			return null;
		}
		return m_Equipment[PartsIdx];
	}

	public GameObject GetPartObject(ushort PartsIdx)
	{
		if (!m_Equipment.ContainsKey(PartsIdx))
		{
			return null;
		}
		return m_Equipment[PartsIdx].m_Go;
	}

	/// <summary>
	/// Does nothing when the part was not found at Init or already has the requested state.
	/// </summary>
	public void SetBasePartsActive(ECHAR_PARTS Parts, bool bActive)
	{
		if (m_BaseParts.ContainsKey(Parts) && m_BaseParts[Parts].activeSelf != bActive)
		{
			m_BaseParts[Parts].SetActive(bActive);
		}
	}

	/// <summary>
	/// Only one backup is held: hiding twice keeps the original mesh, and showing without a backup
	/// does nothing.
	/// </summary>
	public void SetBasePartsMesh(bool enable)
	{
		if (m_BaseParts.ContainsKey(ECHAR_PARTS.hand) && m_BaseParts[ECHAR_PARTS.hand] != null)
		{
			SkinnedMeshRenderer component = m_BaseParts[ECHAR_PARTS.hand].GetComponent<SkinnedMeshRenderer>();
			if (component != null)
			{
				if (enable)
				{
					if (m_BackupMesh != null)
					{
						component.sharedMesh = m_BackupMesh;
						m_BackupMesh = null;
					}
				}
				else if (m_BackupMesh == null)
				{
					m_BackupMesh = component.sharedMesh;
					component.sharedMesh = null;
				}
			}
		}
	}

	public GameObject GetBaseParts(ECHAR_PARTS Parts)
	{
		if (m_BaseParts.ContainsKey(Parts))
		{
			return m_BaseParts[Parts];
		}
		return null;
	}

	public void SetVisibleAllParts(bool bVisible)
	{
		System.Collections.Generic.Dictionary<ushort, CPartsInfo>.Enumerator enumerator =
			this.m_Equipment.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.m_Go.SetActive(bVisible);
		}
	}
}
