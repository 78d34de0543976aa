/*
 * Preloads the character part models for each race and class pair and both gender indices, keeping
 * one inactive instance per model id and gender index for later lookup. LoadAllParts walks the
 * character definitions and asks the data manager for each part's bundle and asset names. It
 * reserves a null slot in m_DicParts and starts an asynchronous cached load, whose callback
 * instantiates the model, parents it under the game manager and fills that slot. Every branch,
 * whether it loads, skips or fails, calls EndCallBack, which ticks the shared IGlobal.LoadCounter.
 * Once the count reaches its maximum, the six part bundle sets are removed and the stored
 * completion callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CObjectParts
{
	/// <summary>
	/// Keyed by model file id and gender index 0 or 1. A null value means the load for that key has
	/// started but its callback has not run yet. Keys are not removed here, so a model shared by
	/// several races or classes is loaded only once.
	/// </summary>
	public Dictionary<KeyValuePair<uint, int>, GameObject> m_DicParts = new Dictionary<KeyValuePair<uint, int>, GameObject>();
	public void LoadAllParts(System.Action endCallBack)
	{
		// Resetting the count and storing the callback both act on the global counter that
		// EndCallBack reads and compares.
		IGlobal.LoadCounter.CurLoadCnt = 0;
		int RaceSize = 3;
		int ClassSize = 3;
		// The maximum assumes 15 parts per race, class and gender pair, so every model list and
		// single part must tick the counter once, whether loaded, skipped as a duplicate or left
		// out; a part that fails its bundle-name check ticks as well, so the counter can still
		// reach its maximum.
		IGlobal.LoadCounter.LoadCntMax = RaceSize * ClassSize * 15 * 2;
		IGlobal.LoadCounter.Complete = endCallBack;

		// Both loops run over the ids 1 to 3, the same three values that RaceSize and ClassSize
		// count.
		for(ushort ucRace = 1; ucRace < 4; ucRace++)
		{
			for(ushort ucClass = 1; ucClass < 4; ucClass++)
			{
				
				SCharacterDEF? CDef = IGlobal.DataMgr.GetCharacterDef(ucRace, ucClass);
				if(CDef == null)
				{
					Debug.LogError("Def == null");
					// Every part this pair would have loaded is ticked, so the counter can still
					// reach LoadCntMax and the completion callback fires.
					for(int n = 0; n < 15 * 2; n++)
						EndCallBack();
					continue;
				}
				// i is the gender index, 0 or 1. It is cast to the gender enum for the data
				// manager and also forms the second half of the dictionary key.
				for(int i = 0; i < 2; i++)
				{
					List<SModelList> ModelList;
					string BundleName;
					string AssetName;

					// Hair
					ModelList = IGlobal.DataMgr.GetModelList(CDef.Value.HairModelListId);
					if(ModelList == null)
					{
						Debug.LogError("Unsupport HairList");
					}
					else
					{
						// Hair and face come from model lists, so one pair can add several parts.
						// Body, hand and foot are single ids.
						for(int k = 0; k < ModelList.Count; k++)
						{
							BundleName = IGlobal.DataMgr.GetModelBundleName(ModelList[k].ModelFileId, (ECHARACTER_GENDER)i);
							if(string.IsNullOrEmpty(BundleName))
							{
								Debug.LogError("Unsupport Hair");
								EndCallBack();
								continue;
							}
							// A model already reserved, whether by an earlier pair or an earlier
							// entry in this list, is not loaded again but still ticks the counter.
							if(m_DicParts.ContainsKey(new KeyValuePair<uint, int>(ModelList[k].ModelFileId, i)) == true)
							{
								EndCallBack();
								continue;
							}
							KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(ModelList[k].ModelFileId, i);
							// The key is added before the asynchronous load starts, so later
							// duplicates see it at once even while the load is still pending.
							m_DicParts.Add(Pair, null);

							AssetName = IGlobal.DataMgr.GetModelInAssetName(ModelList[k].ModelFileId, (ECHARACTER_GENDER)i);
							// The lambda captures Pair, which is declared inside the loop, so each
							// callback fills its own slot. The instance is kept inactive under the
							// game manager's transform.
							IGlobal.AssetBundleMgr.LoadSetCache(BundleName, AssetName, (Object res) =>
							{
								GameObject GO = (GameObject)Object.Instantiate(res);
								GO.transform.parent = Global.GameMgr.transform;
								GO.SetActive(false);
								m_DicParts[Pair] = GO;
								EndCallBack();
							});
						}
					}

					// Face
					ModelList = IGlobal.DataMgr.GetModelList(CDef.Value.FaceModelListId);
					if(ModelList == null)
					{
						Debug.LogError("Unsupport FaceList");
					}
					else
					{
						for(int k = 0; k < ModelList.Count; k++)
						{
							BundleName = IGlobal.DataMgr.GetModelBundleName(ModelList[k].ModelFileId, (ECHARACTER_GENDER)i);
							if(string.IsNullOrEmpty(BundleName))
							{
								Debug.LogError("Unsupport Face");
								EndCallBack();
								continue;
							}
							if(m_DicParts.ContainsKey(new KeyValuePair<uint, int>(ModelList[k].ModelFileId, i)) == true)
							{
								EndCallBack();
								continue;
							}
							KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(ModelList[k].ModelFileId, i);
							m_DicParts.Add(Pair, null);

							AssetName = IGlobal.DataMgr.GetModelInAssetName(ModelList[k].ModelFileId, (ECHARACTER_GENDER)i);
							IGlobal.AssetBundleMgr.LoadSetCache(BundleName, AssetName, (Object res) =>
							{
								GameObject GO = (GameObject)Object.Instantiate(res);
								GO.transform.parent = Global.GameMgr.transform;
								GO.SetActive(false);
								m_DicParts[Pair] = GO;
								EndCallBack();
							});
						}
					}

					// Body
					BundleName = IGlobal.DataMgr.GetModelBundleName(CDef.Value.BodyModelId, (ECHARACTER_GENDER)i);
					// For single parts, the else-if chain makes exactly one of the error,
					// duplicate or load branches run, and each of them ends in one tick.
					if(string.IsNullOrEmpty(BundleName))
					{
						Debug.LogError("Unsupport");
						EndCallBack();
					}
					else if(m_DicParts.ContainsKey(new KeyValuePair<uint, int>(CDef.Value.BodyModelId, i)) == true)
					{
						EndCallBack();
					}
					else
					{
						KeyValuePair<uint, int> Pair1 = new KeyValuePair<uint, int>(CDef.Value.BodyModelId, i);
						m_DicParts.Add(Pair1, null);

						AssetName = IGlobal.DataMgr.GetModelInAssetName(CDef.Value.BodyModelId, (ECHARACTER_GENDER)i);
						IGlobal.AssetBundleMgr.LoadSetCache(BundleName, AssetName, (Object res) =>
						{
							GameObject GO = (GameObject)Object.Instantiate(res);
							GO.transform.parent = Global.GameMgr.transform;
							GO.SetActive(false);
							m_DicParts[Pair1] = GO;
							EndCallBack();
						});
					}

					// Hand
					BundleName = IGlobal.DataMgr.GetModelBundleName(CDef.Value.HandModelId, (ECHARACTER_GENDER)i);
					if(string.IsNullOrEmpty(BundleName))
					{
						Debug.LogError("Unsupport");
						EndCallBack();
					}
					else if(m_DicParts.ContainsKey(new KeyValuePair<uint, int>(CDef.Value.HandModelId, i)) == true)
					{
						EndCallBack();
					}
					else
					{
						KeyValuePair<uint, int> Pair2 = new KeyValuePair<uint, int>(CDef.Value.HandModelId, i);
						m_DicParts.Add(Pair2, null);

						AssetName = IGlobal.DataMgr.GetModelInAssetName(CDef.Value.HandModelId, (ECHARACTER_GENDER)i);
						IGlobal.AssetBundleMgr.LoadSetCache(BundleName, AssetName, (Object res) =>
						{
							GameObject GO = (GameObject)Object.Instantiate(res);
							GO.transform.parent = Global.GameMgr.transform;
							GO.SetActive(false);
							m_DicParts[Pair2] = GO;
							EndCallBack();
						});
					}

					// Foot
					BundleName = IGlobal.DataMgr.GetModelBundleName(CDef.Value.FootModelId, (ECHARACTER_GENDER)i);
					if(string.IsNullOrEmpty(BundleName))
					{
						Debug.LogError("Unsupport");
						EndCallBack();
					}
					else if(m_DicParts.ContainsKey(new KeyValuePair<uint, int>(CDef.Value.FootModelId, i)) == true)
					{
						EndCallBack();
					}
					else
					{
						KeyValuePair<uint, int> Pair3 = new KeyValuePair<uint, int>(CDef.Value.FootModelId, i);
						m_DicParts.Add(Pair3, null);

						AssetName = IGlobal.DataMgr.GetModelInAssetName(CDef.Value.FootModelId, (ECHARACTER_GENDER)i);
						IGlobal.AssetBundleMgr.LoadSetCache(BundleName, AssetName, (Object res) =>
						{
							GameObject GO = (GameObject)Object.Instantiate(res);
							GO.transform.parent = Global.GameMgr.transform;
							GO.SetActive(false);
							m_DicParts[Pair3] = GO;
							EndCallBack();
						});
					}
				}
			}
		}
	}
	public void EndCallBack()
	{
		// This is a pre-increment. With the assumed maximum of 3 * 3 * 15 * 2 = 270, ticks 1 to
		// 269 return here, and the 270th runs the cleanup below.
		if(++IGlobal.LoadCounter.CurLoadCnt < IGlobal.LoadCounter.LoadCntMax)
			return;

		string[] BundleNames = new string[] {
			"Parts_HM.unity3d",
			"Parts_HW.unity3d",
			"Parts_EM.unity3d",
			"Parts_EW.unity3d",
			"Parts_DM.unity3d",
			"Parts_DW.unity3d",
		};
		for(int i = 0; i < BundleNames.Length; i++)
		{
			// Drops each named bundle set from the asset bundle manager once all loads have
			// reported.
			IGlobal.AssetBundleMgr.RemoveBundleSet(BundleNames[i], false);
		}

		if(IGlobal.LoadCounter.Complete != null)
		{
			IGlobal.LoadCounter.Complete();
			// Complete is cleared after its call, so any tick past the maximum does not run it a
			// second time.
			IGlobal.LoadCounter.Complete = null;
		}
	}
	/// <summary>
	/// Uses the dictionary indexer. An id and gender that were never reserved throw
	/// KeyNotFoundException, and one whose load is still pending returns null.
	/// </summary>
	public GameObject GetParts(uint Id, int gender)
	{
		return m_DicParts[new KeyValuePair<uint, int>(Id, gender)];
	}
}
