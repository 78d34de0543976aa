/*
 * Loads the client's game definition tables and answers lookups on them. LoadAsset asks the asset
 * bundle manager for each binary table named in EDATA_IN_ASSET_NAME and each tab-separated table
 * in EDATA_IN_COMMON_ASSET_NAME. Each callback wraps the asset bytes in a reader, dispatches to
 * one Load method that fills a private dictionary, and then bumps a shared counter until the whole
 * set has reported and m_bIsLoad turns true. Binary tables are read as back-to-back fixed-size
 * structs through BinaryReaderCall and ByteArrToStruct, while text tables go through CTxtParser by
 * column name. Localized text and regional regen data are loaded on demand by the dynamic loaders,
 * and the Get methods return nullable structs, lists, or null when a key is absent. Clear empties
 * the tables so that LoadAsset can run again.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Util;
using System.Text;
using System.Text.RegularExpressions;
/// <summary>
/// Every table is a private field filled by one Load method and read back through Get methods. A
/// Get method that returns a whole dictionary or list hands out the stored object itself rather
/// than a copy, so a caller that changes it changes the table for every later reader.
/// </summary>
public class CDataManager
{	
	// PatchText
	private Dictionary<uint,SText>			m_PatchTextList = null;
	/// <summary>
	/// Only LoadAssetCallBackCompelte sets this to true, once the full asset set has reported in.
	/// Clear sets it back to false. LoadAsset reads it to decide whether the old tables must be
	/// emptied before a new load starts.
	/// </summary>
	public bool 							m_bIsLoad;
	/// <summary>
	/// When this is non-empty, GetGameTextList and GetGameText put it in place of every "[HERO]" in
	/// the returned text. When it is null or empty, the stored text comes back unchanged.
	/// </summary>
	public string							m_HeroName = null;
    //List
		// CharacterDEF
		private Dictionary<ushort, Dictionary<ushort, SCharacterDEF>>		m_CharacterDef			= new Dictionary<ushort, Dictionary<ushort, SCharacterDEF>>();
		/// <summary>
		/// Maps a class to all of its default entries, kept in file order.
		/// GetCharacterDefaultSkillId scans this list front to back, so file order decides which
		/// matching entry wins.
		/// </summary>
		private Dictionary<ushort, List<SCharacterDefault>>					m_CharacterDefault		= new Dictionary<ushort, List<SCharacterDefault>>();
		// MonsterDEF
		private Dictionary<ushort, SMonsterDEF> 	m_MonsterDef			= new Dictionary<ushort, SMonsterDEF>();
		// NpcDEF
		private Dictionary<ushort, SNpcDEF>									m_NpcDef					= new Dictionary<ushort, SNpcDEF>();
		private Dictionary<ushort, List<SNpcFunc>>							m_NpcFuncList				= new Dictionary<ushort, List<SNpcFunc>>();
		private Dictionary<ushort, SNpcFriendship>							m_NpcFriendshipList			= new Dictionary<ushort, SNpcFriendship> ();
		private Dictionary<ushort, SNpcFriendshipInfo>						m_NpcFriendshipInfoList		= new Dictionary<ushort, SNpcFriendshipInfo>();
		private Dictionary<ushort, List<SNpcFriendshipGift>>				m_NpcFriendshipGiftList		= new Dictionary<ushort, List<SNpcFriendshipGift>>();
		private Dictionary<ushort, List<SNpcFriendshipGiftAmount>>			m_NpcFriendshipGiftAmountList = new Dictionary<ushort, List<SNpcFriendshipGiftAmount>>();
		private Dictionary<ushort, List<SNpcFriendshipReward>>				m_NpcFriendshipRewardList	= new Dictionary<ushort, List<SNpcFriendshipReward>>();
		// CharacterLevDEF 
		private Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>>		m_CharacterLevDef		= new Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>>();
		/// <summary>
		/// Has the same level-keyed shape as the race level table above but is keyed by class.
		/// LoadCharacterClassLevDef fills one class per asset.
		/// </summary>
		private Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>>		m_CharacterClassLevDef	= new Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>>();

		// FieldDEF 
		private Dictionary<ushort, SFieldDEF>								m_FieldDef				= new Dictionary<ushort, SFieldDEF> ();
		private Dictionary<ushort, List<SFieldModelDef>>					m_FieldModelDef			= new Dictionary<ushort, List<SFieldModelDef>>();
		// IndunDEF 
		private Dictionary<ushort, SIndunDEF>								m_IndunDef				= new Dictionary<ushort, SIndunDEF>();
		private Dictionary<ushort, List<SIndunReward>>						m_IndunRewardList		= new Dictionary<ushort, List<SIndunReward>>();
		private Dictionary<ushort, List<SIndunRewardPrice>>					m_IndunRewardPriceList	= new Dictionary<ushort, List<SIndunRewardPrice>>();
		private Dictionary<ushort, List<SIndunClearCountReward>>			m_IndunClearCountRewardList	= new Dictionary<ushort, List<SIndunClearCountReward>>();
		private Dictionary<ushort, List<SIndunLevReward>>					m_IndunLevRewardList	= new Dictionary<ushort, List<SIndunLevReward>>();
		private Dictionary<ushort, List<SIndunClearReward>>					m_IndunClearReward		= new Dictionary<ushort, List<SIndunClearReward>>();
		private Dictionary<ushort, List<SIndunLevClearReward>>				m_IndunLevClearReward	= new Dictionary<ushort, List<SIndunLevClearReward>>();
		/// <summary>
		/// Per dungeon, the list index equals the record's Step. LoadIndunRegenList inserts each
		/// record at its Step, and GetIndunRegen reads by that index.
		/// </summary>
		private Dictionary<ushort, List<SIndunRegen>>						m_IndunRegenList		= new Dictionary<ushort, List<SIndunRegen>>();
		private Dictionary<ushort, SIndunMissionDef>						m_IndunMission			= new Dictionary<ushort, SIndunMissionDef>();
		
		// SkillDEF
		private Dictionary<ushort, SSkillDEF>								m_SkillDef				= new Dictionary<ushort, SSkillDEF>();
		/// <summary>
		/// Holds only skills with a non-zero GroupId. They are grouped by GroupId and sorted
		/// ascending by GroupStep after each LoadSkillDef. The elements are nullable because
		/// CompareSkillDefGroup takes that nullable type.
		/// </summary>
		private Dictionary<ushort, List<SSkillDEF?>>						m_GroupSkillDefList		= new Dictionary<ushort, List<SSkillDEF?>>();
        private Dictionary<ushort, SSkillLearn>								m_SkillLearn			= new Dictionary<ushort, SSkillLearn>();
		private Dictionary<ushort, SSkillAction>							m_SkillAction			= new Dictionary<ushort, SSkillAction>();
		private Dictionary<ushort, List<SLinkSkill>>						m_LinkSkillList			= new Dictionary<ushort, List<SLinkSkill>>();
		// InfluenceDef
		private Dictionary<ushort, SInfluenceDEF>							m_InfluenceDef			= new Dictionary<ushort, SInfluenceDEF>();
		
		// ItemDef 
		private Dictionary<ushort, SItemDEF>								m_ItemDef				= new Dictionary<ushort, SItemDEF>();
		private Dictionary<ushort, SItemAbility>							m_ItemAbility			= new Dictionary<ushort, SItemAbility> ();
		/// <summary>
		/// For each item id, holds the same ability values as m_ItemAbility, laid out as ability
		/// type to float. This lets a single stat be read by enum key through GetItemAbilitybyDic.
		/// </summary>
		private Dictionary<ushort, Dictionary<EITEMABILITY_TYPE,float>>		m_ItemAbilityDic		= new Dictionary<ushort, Dictionary<EITEMABILITY_TYPE,float>>();
        private Dictionary<ushort, SItemLimit>								m_ItemLimit				= new Dictionary<ushort, SItemLimit>();
		/// <summary>
		/// Per item, the list position equals the enhance level. LoadItemEnhance inserts each
		/// record at its Enhance value, and GetItemEnhance and GetItemEnhanceMax rely on that
		/// layout.
		/// </summary>
		private Dictionary<ushort, List<SItemEnhance>>						m_ItemEnhance			= new Dictionary<ushort, List<SItemEnhance>> ();
		private Dictionary<ushort, List<SItemEnhanceMaterial>>				m_ItemEnhanceMaterial	= new Dictionary<ushort, List<SItemEnhanceMaterial>>();
		private Dictionary<ushort, SItemEnhanceEffect>						m_ItemEnhanceEffect		= new Dictionary<ushort, SItemEnhanceEffect>();
		/// <summary>
		/// Per item, the list position equals the reforge level, because LoadItemReforge inserts at
		/// Lev. GetItemReforge indexes by that level, and GetItemMaxReforge takes the last entry.
		/// </summary>
		private Dictionary<ushort, List<SItemReforge>>						m_ItemReforgeList		= new Dictionary<ushort, List<SItemReforge>> ();
		private Dictionary<ushort, List<SItemReforgeExp>>					m_ItemReforgeExpList	= new Dictionary<ushort, List<SItemReforgeExp>>();
		/// <summary>
		/// Per item, the list position equals Grade, because LoadItemCraft inserts at Grade and
		/// GetItemCraft indexes by it.
		/// </summary>
		private Dictionary<ushort, List<SItemCraft>>						m_ItemCraft				= new Dictionary<ushort, List<SItemCraft>> ();
		/// <summary>
		/// Per item, the list position equals the record's Pos. GetItemCraftPrice reads it back by
		/// slot position.
		/// </summary>
		private Dictionary<ushort, List<SItemCraftPrice>>					m_ItemCraftPrice		= new Dictionary<ushort, List<SItemCraftPrice>>();
		/// <summary>
		/// Per item, the list position equals AbilityId, because of the Insert in
		/// LoadItemPolishing. GetItemPolishing indexes by that id.
		/// </summary>
		private Dictionary<ushort, List<SItemPolishing>>					m_ItemPolishing			= new Dictionary<ushort, List<SItemPolishing>> ();
		/// <summary>
		/// Per item, the list position equals the record's Count field. GetItemPolishingPrice
		/// indexes by the count passed in.
		/// </summary>
		private Dictionary<ushort, List<SItemPolishingPrice>>				m_ItemPolishingPrice	= new Dictionary<ushort, List<SItemPolishingPrice>>();
		private Dictionary<ushort, SItemMaking>								m_ItemMaking			= new Dictionary<ushort, SItemMaking>();
		private Dictionary<ushort, List<SItemMakingRecipe>>					m_ItemMakingRecipe		= new Dictionary<ushort, List<SItemMakingRecipe>>();
		/// <summary>
		/// Three levels: group id, then category, then the entries of that category in file order.
		/// GetItemMakingBySubGroup further filters one category's list by SubGroup.
		/// </summary>
		private Dictionary<ushort,Dictionary<ushort,List<SItemMakingGroup>>>	m_ItemMakingGroup		= new Dictionary<ushort, Dictionary<ushort, List<SItemMakingGroup>>>();
		private Dictionary<ushort, List<SItemDecompose>>					m_ItemDecompose			= new Dictionary<ushort, List<SItemDecompose>> ();
		private Dictionary<ushort, SItemAlchemy>							m_ItemAlchemy			= new Dictionary<ushort, SItemAlchemy>();
		/// <summary>
		/// Keyed by EnhanceId. Entries are appended in file order, and GetItemDescent reads them by
		/// list position, so position stands in for the enhance value.
		/// </summary>
		private Dictionary<ushort, List<SItemDescent>>						m_ItemDescent			= new Dictionary<ushort, List<SItemDescent>>();
		private Dictionary<ushort, List<SItemBox>>							m_ItemBoxList			= new Dictionary<ushort, List<SItemBox>> ();
		private Dictionary<ushort, SItemGacha>								m_ItemGachaList			= new Dictionary<ushort, SItemGacha>();
		// PointDef
		private Dictionary<ushort, SPointDEF>								m_PointDef				= new Dictionary<ushort, SPointDEF> ();
		private Dictionary<ushort, SPointUse>								m_PointUse				= new Dictionary<ushort, SPointUse>();
		/// <summary>
		/// Per point type, entries are kept in file order. GetMaxPointTable treats list position as
		/// the level and clamps larger levels to the last entry.
		/// </summary>
		private Dictionary<ushort, List<SMaxPoint>>							m_MaxPointList			= new Dictionary<ushort, List<SMaxPoint>>();
		// Booty
		private Dictionary<ushort, SBootyDEF>								m_BootyDef				= new Dictionary<ushort, SBootyDEF>();
		/// <summary>
		/// Per booty id, entries are kept in file order. GetBootyExpTable(Id, Lev) indexes by
		/// position, and GetBootyExpMaxLev reads the Lev field of the last entry.
		/// </summary>
		private Dictionary<ushort, List<SBootyExp>>							m_BootyExpTable			= new Dictionary<ushort, List<SBootyExp>> ();
		private Dictionary<ushort, List<SBootyExpPrice>>					m_BootyExpPrice			= new Dictionary<ushort, List<SBootyExpPrice>>();
		// QuestDef 
		private Dictionary<ushort, SQuestDEF>								m_QuestDef				= new Dictionary<ushort, SQuestDEF>();
		private Dictionary<ushort, SQuestProcess>							m_QuestProcess			= new Dictionary<ushort, SQuestProcess> ();
		private Dictionary<ushort, List<SQuestReward>>						m_QuestRewardList		= new Dictionary<ushort, List<SQuestReward>> ();
		// AchieveDef
		private Dictionary<ushort, SAchieveDEF>								m_AchieveDef			= new Dictionary<ushort, SAchieveDEF>();
		private Dictionary<ushort, SAchieveProcess>							m_AchieveProcess		= new Dictionary<ushort, SAchieveProcess>();
		private Dictionary<ushort, List<SAchieveReward>>					m_AchieveRewardList		= new Dictionary<ushort, List<SAchieveReward>>();

		// FileList 
		private Dictionary<uint, SFileList>									m_FileList				= new Dictionary<uint, SFileList>();
		/// <summary>
		/// Maps a model file id to two slots. The model getters read the 01 fields for male and the
		/// 02 fields for any other gender.
		/// </summary>
		private Dictionary<uint, SModelFileList>							m_ModelFileList			= new Dictionary<uint, SModelFileList>();
		/// <summary>
		/// One model id can list several model file ids. LoadModelList groups the rows under Id in
		/// file order.
		/// </summary>
		private Dictionary<uint, List<SModelList>>							m_ModelList				= new Dictionary<uint, List<SModelList>>();
		private Dictionary<uint, SAtlasFileList>							m_AtlasFileList			= new Dictionary<uint, SAtlasFileList> ();
		// TextList 
		private Dictionary<uint, STextList>									m_GameTextList			= new Dictionary<uint, STextList>();
		/// <summary>
		/// Text tables keyed by id. Each LoadXxxTextList method clears its own table before
		/// parsing, so loading a second language replaces the first rather than merging with it.
		/// </summary>
		private Dictionary<uint, SText>										m_NameTextList			= new Dictionary<uint, SText>();
		private Dictionary<uint, SText>										m_InterFaceTextList		= new Dictionary<uint, SText>();
		private Dictionary<uint, SText>										m_ErrorTextList			= new Dictionary<uint, SText>();
		// LoadingInfoList
		private List<SLoadingInfo>											m_LoadingInfoList		= new List<SLoadingInfo>();
		// AnimationList 
		private Dictionary<uint,SAnimationDEF>								m_AnimationList			= new Dictionary<uint, SAnimationDEF>();

		// RegenList 
		private Dictionary<ushort, SRegenDEF>								m_RegenList				= new Dictionary<ushort, SRegenDEF>();
		/// <summary>
		/// Regional regen data that Clear does not touch. LoadRegenDataDef either replaces or
		/// appends to it, IsLoadingDynamicAsset reports whether it holds anything, and
		/// ClearDyanmicAsset empties it.
		/// </summary>
		private MultiDictionary<ushort, SRegenDataDEF>						m_RegenDataList			= new MultiDictionary<ushort, SRegenDataDEF> ();

		// TransformDef 
		private Dictionary<ushort,Dictionary<byte,STransformDEF>>			m_TransformDefList		= new Dictionary<ushort,Dictionary<byte,STransformDEF>>();
		/// <summary>
		/// GetTransformExDef searches this linearly by Race and Class. The first match in file
		/// order is returned.
		/// </summary>
		private Dictionary<ushort, List<STransformExDEF>>					m_TransformExDefList	= new Dictionary<ushort, List<STransformExDEF>>();
		private Dictionary<ushort, List<STransformSkillDEF>>				m_TransformSkillList	= new Dictionary<ushort, List<STransformSkillDEF>>();

		// GuildDef 
		private Dictionary<ushort, SGuildLev>								m_GuildLevList			= new Dictionary<ushort, SGuildLev> ();
		private Dictionary<ushort, SGuildPermit>							m_GuildPermitList		= new Dictionary<ushort, SGuildPermit>();
		private Dictionary<ushort, SCreateGuildDEF>							m_GuildCreateList		= new Dictionary<ushort, SCreateGuildDEF>();
		private Dictionary<ushort, SGuildEvent>								m_GuildEventList		= new Dictionary<ushort, SGuildEvent> ();
		private Dictionary<ushort, SGuildContrib>							m_GuildContribList		= new Dictionary<ushort, SGuildContrib>();
		private Dictionary<ushort, List<SGuildContribReward>>				m_GuildContribRewardList= new Dictionary<ushort, List<SGuildContribReward>>();
		private Dictionary<ushort, SGuildSkill>								m_GuildSkill			= new Dictionary<ushort, SGuildSkill>();
		private Dictionary<ushort, SGuildBoss>								m_GuildBossList			= new Dictionary<ushort, SGuildBoss>();
		// WingDef 
		private Dictionary<ushort, SWingDEF>								m_WingList				= new Dictionary<ushort, SWingDEF>();
		private Dictionary<ushort, List<SWingAbility>>						m_WingAbilityList		= new Dictionary<ushort, List<SWingAbility>>();
		
		// TerritoryDef 
		private Dictionary<ushort, List<STerritoryDef>>						m_TerritoryList			= new Dictionary<ushort, List<STerritoryDef>>();
		private Dictionary<ushort, List<STerritoryMaterialList>>			m_TerritoryMaterialLIst	= new Dictionary<ushort, List<STerritoryMaterialList>>();
		private Dictionary<ushort, STerritoryRewardList>					m_TerritoryRewardList	= new Dictionary<ushort, STerritoryRewardList>();
		// GuideDef
		private Dictionary<ushort, SGuideDef>								m_GuideDef				= new Dictionary<ushort, SGuideDef>();
		private Dictionary<ushort, List<SGuideObjList>>						m_GuidObjList			= new Dictionary<ushort, List<SGuideObjList>>();
			
		// InvenExpandDef
		private Dictionary<ushort, SInvenExpandDef>							m_InvenExpandDefList	= new Dictionary<ushort, SInvenExpandDef>();
		// CutSceneDef
		private Dictionary<ushort, SCutSceneDef>							m_CutSceneDef			= new Dictionary<ushort, SCutSceneDef>();
		
		// AttendDef 
		private Dictionary<ushort, SAttendDef>								m_AttendanceList		= new Dictionary<ushort, SAttendDef>();
		/// <summary>
		/// Per attendance id, rewards are kept in file order. GetAttendReward uses list position as
		/// the Attend value, and GetAttendRewardMax returns the list length.
		/// </summary>
		private Dictionary<ushort, List<SAttendReward>>						m_AttendRewardList		= new Dictionary<ushort, List<SAttendReward>>();
		private Dictionary<ushort, List<SNpcPortal>>						m_NpcPortal				= new Dictionary<ushort, List<SNpcPortal>>();
		private Dictionary<ushort, List<SFieldPortalDEF>>					m_FieldPortalDef		= new Dictionary<ushort, List<SFieldPortalDEF>>();
		private Dictionary<ushort, SArenaEventDef>							m_ArenaEventDef			= new Dictionary<ushort, SArenaEventDef> ();
		private Dictionary<ushort, List<SArenaEventRankingReward>>			m_ArenaEventRankingReward = new Dictionary<ushort, List<SArenaEventRankingReward>>();
		
		// CashShopDef 
		private Dictionary<ushort, List<SCashShopDef>>						m_CashShopList			= new Dictionary<ushort, List<SCashShopDef>>();
		private Dictionary<ushort, SCashProduct >							m_CashProduct			= new Dictionary<ushort, SCashProduct>();
		private Dictionary<ushort, List<SCashProductitemList>>				m_CashProducItemList	= new Dictionary<ushort, List<SCashProductitemList>>();
		private Dictionary<ushort, SCashPurchaseLogName>					m_CashPurchasLogNameList = new Dictionary<ushort, SCashPurchaseLogName>();
		private Dictionary<ushort, List<SCashShopCategoryEvent>>			m_CashShopCategoryEventList	= new Dictionary<ushort, List<SCashShopCategoryEvent>>();
		private Dictionary<ushort, SCashPurchaseGuiding>					m_CashPurchaseGuidingList	= new Dictionary<ushort, SCashPurchaseGuiding>();

		/// <summary>
		/// Only the first record for each Type is kept. LoadContentsLimitDef drops later records
		/// with the same Type instead of throwing.
		/// </summary>
		private Dictionary<byte, SContentsLimitDef>							m_ContentsLimitDef		= new Dictionary<byte, SContentsLimitDef>();
		/// <summary>
		/// Maps a filter type to its word and replacement pairs. ChangeFilterword applies type 0
		/// whenever it exists. IsFilter checks types 0 and 1 only.
		/// </summary>
		private Dictionary<byte, List<SFilterwordDef>>						m_FilterwordDef			= new Dictionary<byte, List<SFilterwordDef>>();
		
		// CharacterEventDef 
		private Dictionary<ushort, SCharacterEvent>							m_CharacterEventList		= new Dictionary<ushort, SCharacterEvent>();
		private Dictionary<ushort, List<SCharacterEventReward>>				m_CharacterEventRewardList	= new Dictionary<ushort, List<SCharacterEventReward>>();
		private Dictionary<ushort, SCharacterExpPrice>						m_CharacterExpPriceList		= new Dictionary<ushort, SCharacterExpPrice>();
		private Dictionary<byte, SCountryDef>								m_CountryList				= new Dictionary<byte, SCountryDef>();

	    /// <summary>
	    /// Nothing is done here because every table is created by its field initializer.
	    /// m_PatchTextList is the exception: it stays null until LoadPatchTextList runs.
	    /// </summary>
	    public CDataManager()
	    {
			
	    }
	    //struct으로 바이트값들을 캐스팅해줌.
	    public static object ByteArrToStruct(byte[] arr, Type type)
	    {
	        // Copies the bytes into an unmanaged block of the same length, lets the marshaller
	        // build a boxed instance of the given type from it, and frees the block before
	        // returning. The built object holds its own copy of the data, so freeing the block
	        // does not affect it.
	        int len = arr.Length;
	        IntPtr i = Marshal.AllocHGlobal(len);

	        Marshal.Copy(arr, 0, i, len);
	        object result = Marshal.PtrToStructure(i, type);

	        Marshal.FreeHGlobal(i);

	        // The check compares the marshalled size of the built object with the input length. A
	        // 24-byte struct built from a 24-byte buffer passes, but a 30-byte buffer returns
	        // null. A buffer sized with Marshal.SizeOf of the same type, as BinaryReaderCall uses,
	        // matches here.
	        if (Marshal.SizeOf(result) != arr.Length)
	        {
	            return null;
	        }

	        return result;
	    }

	    /// <summary>
	    /// Visits each entry of the nested table and tests it against the list and dictionary
	    /// interfaces. It ends with Collection.Clear(), which empties the outer table in every
	    /// case.
	    /// </summary>
	    private void MultiplexClear(System.Collections.IDictionary Collection)
	    {
	    	System.Collections.IDictionaryEnumerator it = Collection.GetEnumerator();
	    	while(it.MoveNext())
	    	{
	    		if(it.Current.GetType() == typeof(System.Collections.IList))
	    		{
	    			System.Collections.IList list = it.Current as System.Collections.IList;
	    			list.Clear();
	    		}
	    		
	    		if(it.Current.GetType() == typeof(System.Collections.IDictionary))
	    		{
	    			System.Collections.IDictionary dic = it.Current as System.Collections.IDictionary;
	    			dic.Clear();
	    		}	    		
	    	}
	    	
	    	Collection.Clear();
	    }
	    
	    /// <summary>
	    /// Same walk for a list-shaped collection: it visits each element and then calls Clear on
	    /// the list itself, which leaves it empty.
	    /// </summary>
	    private void MultiplexClear(System.Collections.IList Collection)
	    {
	    	System.Collections.IEnumerator it = Collection.GetEnumerator();
	    	while(it.MoveNext())
	    	{
	    		if(it.Current.GetType() == typeof(System.Collections.IList))
	    		{
	    			System.Collections.IList list = it.Current as System.Collections.IList;
	    			list.Clear();
	    		}
	    		
	    		if(it.Current.GetType() == typeof(System.Collections.IDictionary))
	    		{
	    			System.Collections.IDictionary dic = it.Current as System.Collections.IDictionary;
	    			dic.Clear();
	    		}	    		
	    	}
	    	
	    	Collection.Clear();
	    }
		
	    /// <summary>
	    /// Empties the tables that LoadAsset fills and sets m_bIsLoad to false. Flat tables are
	    /// cleared directly, and tables whose values are lists or dictionaries go through
	    /// MultiplexClear. m_RegenDataList, m_LoadingInfoList and m_PatchTextList are not touched
	    /// here. They are reset through LoadRegenDataDef with bClear or ClearDyanmicAsset,
	    /// LoadLoadingInfoList, and ClearPatchTextList respectively.
	    /// </summary>
	    public void Clear()        
		{
			m_MonsterDef.Clear();
			m_NpcDef.Clear();
			m_NpcFriendshipList.Clear();
			m_FieldDef.Clear();
			m_IndunDef.Clear ();
			m_IndunMission.Clear();
			m_SkillDef.Clear();
			m_SkillLearn.Clear();
			m_SkillAction.Clear();
			m_InfluenceDef.Clear();
			m_FileList.Clear();
			m_ItemDef.Clear();
			m_ItemAbility.Clear();
			m_ItemLimit.Clear();
			m_ItemEnhanceEffect.Clear();
			m_ItemMaking.Clear();
			m_ItemAlchemy.Clear();
			m_ItemDescent.Clear();
			m_PointDef.Clear();
			m_PointUse.Clear();
			m_BootyDef.Clear();
			m_AtlasFileList.Clear();
			m_GameTextList.Clear();
			m_NameTextList.Clear();
            m_InterFaceTextList.Clear();
            m_ErrorTextList.Clear();
			m_AnimationList.Clear();
			m_QuestDef.Clear();
			m_QuestProcess.Clear();
			m_ModelFileList.Clear();
			m_GuildLevList.Clear();
			m_GuildPermitList.Clear();
			m_GuildCreateList.Clear();
			m_GuildEventList.Clear();
			m_GuildContribList.Clear();
			m_AchieveDef.Clear();
			m_AchieveProcess.Clear();
			m_RegenList.Clear();
			m_GuildSkill.Clear();
			m_GuildBossList.Clear();
			m_TerritoryList.Clear();
			m_TerritoryMaterialLIst.Clear();
			m_TerritoryRewardList.Clear();
			m_WingList.Clear();
			m_GuideDef.Clear ();
			m_GuidObjList.Clear();
			m_CutSceneDef.Clear();
			m_AttendanceList.Clear();
			m_GuildSkill.Clear();
			m_GuildBossList.Clear();
			m_CashProduct.Clear ();
			m_CashPurchasLogNameList.Clear ();
			m_CashPurchaseGuidingList.Clear();
			m_ContentsLimitDef.Clear();
			m_CharacterEventList.Clear();
			m_CashPurchasLogNameList.Clear();
			m_ContentsLimitDef.Clear();
			m_CharacterEventList.Clear();
			m_CharacterExpPriceList.Clear();
			m_CountryList.Clear();
			m_ItemGachaList.Clear();
			m_NpcFriendshipInfoList.Clear();
			m_ItemAbilityDic.Clear();
			m_InvenExpandDefList.Clear();
			m_ArenaEventDef.Clear();
			
			// These tables hold lists or inner dictionaries as values. The matching MultiplexClear
			// overload is picked from the static field type, and each call ends with the key level
			// empty.
			MultiplexClear(m_CharacterDef);
			MultiplexClear(m_CharacterDefault);
			MultiplexClear(m_NpcFuncList);
			MultiplexClear(m_NpcPortal);
			MultiplexClear(m_NpcFriendshipGiftList);
			MultiplexClear(m_NpcFriendshipGiftAmountList);
			MultiplexClear(m_NpcFriendshipRewardList);
			MultiplexClear(m_CharacterLevDef);
			MultiplexClear(m_CharacterLevDef);
			MultiplexClear(m_CharacterClassLevDef);
			MultiplexClear(m_FieldModelDef);
			MultiplexClear(m_IndunRewardList);
			MultiplexClear(m_IndunRewardPriceList);
			MultiplexClear(m_IndunClearCountRewardList);
			MultiplexClear(m_IndunLevRewardList);
			MultiplexClear(m_IndunClearReward);
			MultiplexClear(m_IndunLevClearReward);
			MultiplexClear(m_IndunRegenList);
			MultiplexClear(m_GroupSkillDefList);
			MultiplexClear(m_LinkSkillList);
			MultiplexClear(m_ItemEnhance);
			MultiplexClear(m_ItemBoxList);
			MultiplexClear(m_ItemReforgeList);
			MultiplexClear(m_ItemReforgeExpList);
			MultiplexClear(m_ItemCraft);
			MultiplexClear(m_ItemCraftPrice);
			MultiplexClear(m_ItemPolishing);
			MultiplexClear(m_ItemPolishingPrice);
			MultiplexClear(m_ItemMakingRecipe);
			MultiplexClear(m_ItemDecompose);
			MultiplexClear(m_BootyExpTable);
			MultiplexClear(m_BootyExpPrice);
			MultiplexClear(m_ModelList);
			MultiplexClear(m_QuestRewardList);
			MultiplexClear(m_AchieveRewardList);
			MultiplexClear(m_TransformDefList);
			MultiplexClear(m_GuildContribRewardList);
			MultiplexClear(m_WingAbilityList);
			MultiplexClear(m_TerritoryList);
			MultiplexClear(m_TerritoryMaterialLIst);
			MultiplexClear(m_AttendRewardList);
			MultiplexClear(m_CashShopList);
			MultiplexClear(m_CashShopCategoryEventList);
			MultiplexClear(m_FilterwordDef);
			MultiplexClear(m_CashShopList);
			MultiplexClear(m_CashProducItemList);
			MultiplexClear(m_CharacterEventRewardList);
			MultiplexClear(m_ItemEnhanceMaterial);
			MultiplexClear(m_MaxPointList);
			MultiplexClear(m_TransformExDefList);
			MultiplexClear(m_TransformSkillList);
			MultiplexClear(m_FieldPortalDef);
			MultiplexClear(m_ArenaEventRankingReward);
			
			// Each value here is a category dictionary, so the IDictionary overload handles it.
			// The outer group table is cleared only after the loop, because clearing it inside the
			// loop would invalidate the enumerator.
			Dictionary<ushort, Dictionary<ushort, List<SItemMakingGroup>>>.Enumerator it = m_ItemMakingGroup.GetEnumerator();
			while( it.MoveNext() )
			{
				MultiplexClear(it.Current.Value);
			}
			
			m_ItemMakingGroup.Clear();
			
			m_bIsLoad = false;
		}
		
		/// <summary>
		/// Reads the whole stream as back-to-back records of T, each exactly Marshal.SizeOf(T)
		/// bytes. Each record is converted with ByteArrToStruct and passed to LoadCall in file
		/// order. The loop advances a byte count against the stream length, so it expects a stream
		/// that starts at position 0 and whose length is a whole multiple of the record size. For
		/// example, a 120-byte asset of 24-byte records yields exactly 5 calls, and an empty stream
		/// yields none.
		/// </summary>
		private void BinaryReaderCall<T>(BinaryReader Reader, Action<T> LoadCall)
		{
			Int64 BaseStreamLength = Reader.BaseStream.Length;
			Int64 Count = (Int64)Marshal.SizeOf(typeof(T));
			byte[] Buffer = new byte[Count];
			Int64 CurVar = 0;
			
			while(CurVar < BaseStreamLength)
			{
				// One buffer is reused for every record. ByteArrToStruct copies the data out
				// before the next read, so each record handed to LoadCall keeps its own values.
				Reader.Read(Buffer, 0, (int)Count);
				T Data = (T)CDataManager.ByteArrToStruct(Buffer, typeof(T));
				
                LoadCall(Data);
				
				CurVar += Count;
			}
		}

		/// <summary>
		/// Builds a race-then-class index, creating a race's dictionary the first time that race
		/// appears. A second record with the same race and class makes Dictionary.Add throw
		/// ArgumentException, which ends this load and leaves the remaining records unread.
		/// </summary>
		public void LoadCharacterDef(BinaryReader Reader)
		{
            BinaryReaderCall<SCharacterDEF>(Reader, (SCharacterDEF Data) => 
            {
                if (!m_CharacterDef.ContainsKey(Data.Race))
                {
                    m_CharacterDef.Add(Data.Race, new Dictionary<ushort, SCharacterDEF>());
                }

                m_CharacterDef[Data.Race].Add(Data.Class, Data);
            }
            );
		}
		
		/// <summary>
		/// Appends every record under its Class, so a class can have many defaults. Their order
		/// inside a class is file order.
		/// </summary>
		public void LoadCharacterDefault(BinaryReader Reader)
		{
             BinaryReaderCall<SCharacterDefault>(Reader, (SCharacterDefault Data) => 
             {
                 if (!m_CharacterDefault.ContainsKey(Data.Class))
                 {
                     m_CharacterDefault.Add(Data.Class, new List<SCharacterDefault>());
                 }
                 m_CharacterDefault[Data.Class].Add(Data);
             }
             );
		}
		
		/// <summary>
		/// Keyed by Id. A repeated Id makes Dictionary.Add throw and ends this asset's load.
		/// </summary>
		public void LoadMonsterDef(BinaryReader Reader)
		{
             BinaryReaderCall<SMonsterDEF>(Reader, (SMonsterDEF Data) => 
             {
				 m_MonsterDef.Add(Data.Id,Data);
             }
            );			
		}
		
		/// <summary>
		/// Keyed by Id, with the same duplicate rule as LoadMonsterDef.
		/// </summary>
		public void LoadNpcDef(BinaryReader Reader)
		{
            BinaryReaderCall<SNpcDEF>(Reader, (SNpcDEF Data) =>
            {
                m_NpcDef.Add(Data.Id, Data);
            }
            );			
		}

		/// <summary>
		/// Collects all function records of an NPC under its Id in file order. GetNpcFuncByType
		/// later searches across these lists.
		/// </summary>
		public void LoadNpcFuncList(BinaryReader Reader)
		{
             BinaryReaderCall<SNpcFunc>(Reader, (SNpcFunc Data) =>
             {
                if(!m_NpcFuncList.ContainsKey(Data.Id))
				{
					m_NpcFuncList.Add(Data.Id, new List<SNpcFunc>());
				}
				
				m_NpcFuncList[Data.Id].Add(Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by ListId rather than Id, so GetNpcFriendship must be called with a ListId value.
		/// </summary>
		public void LoadNpcFriendship(BinaryReader Reader)
		{
			BinaryReaderCall<SNpcFriendship>(Reader, (SNpcFriendship Data) =>
			 {
                m_NpcFriendshipList.Add(Data.ListId,Data);
			 }
			);
		}

		/// <summary>
		/// Keyed by the record's Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadNpcFriendshipInfo(BinaryReader Reader)
		{
			BinaryReaderCall<SNpcFriendshipInfo>(Reader, (SNpcFriendshipInfo Data) =>
			 {
                m_NpcFriendshipInfoList.Add(Data.Id,Data);
			 }
			);
		}		

		/// <summary>
		/// Groups gift records by GiftId in file order, so many records can share one gift id.
		/// </summary>
		public void LoadNpcFriendshipGiftList(BinaryReader Reader)
		{
            BinaryReaderCall<SNpcFriendshipGift>(Reader, (SNpcFriendshipGift Data) => 
            {
                if (!m_NpcFriendshipGiftList.ContainsKey(Data.GiftId))
				{
					m_NpcFriendshipGiftList.Add(Data.GiftId, new List<SNpcFriendshipGift>());
				}
				
				m_NpcFriendshipGiftList[Data.GiftId].Add(Data);
            }        
            );			
		}	
		
		/// <summary>
		/// Groups by GiftId in the same way as LoadNpcFriendshipGiftList, but for the amount
		/// records.
		/// </summary>
		public void LoadNpcFriendshipGiftAmountList(BinaryReader Reader)
		{
            BinaryReaderCall<SNpcFriendshipGiftAmount>(Reader, (SNpcFriendshipGiftAmount Data) =>
            {
                if (!m_NpcFriendshipGiftAmountList.ContainsKey(Data.GiftId))
				{
					m_NpcFriendshipGiftAmountList.Add(Data.GiftId, new List<SNpcFriendshipGiftAmount>());
				}
				
				m_NpcFriendshipGiftAmountList[Data.GiftId].Add(Data);
            }
            );			
		}

		/// <summary>
		/// Groups reward records by RewardId in file order.
		/// </summary>
		public void LoadNpcFriendshipRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SNpcFriendshipReward>(Reader, (SNpcFriendshipReward Data) =>
             {
                if(!m_NpcFriendshipRewardList.ContainsKey(Data.RewardId))
				{
					m_NpcFriendshipRewardList.Add(Data.RewardId, new List<SNpcFriendshipReward>());
				}
				
				m_NpcFriendshipRewardList[Data.RewardId].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// The race dictionary is created before any record is read, so even an empty asset leaves
		/// an entry for Race. GetCharacterLevDEF then returns null per level instead of failing at
		/// the race check. Levels are keys, so loading the same race twice without Clear throws at
		/// the first repeated level.
		/// </summary>
		public void LoadCharacterLevDef(ECHARACTER_RACE Race, BinaryReader Reader)
		{
			if(!m_CharacterLevDef.ContainsKey(Race))
			{
				m_CharacterLevDef.Add(Race, new Dictionary<ushort, SCharacterLevDEF>());
			}
			
            BinaryReaderCall<SCharacterLevDEF>(Reader, (SCharacterLevDEF Data) =>
            {
                m_CharacterLevDef[Race].Add(Data.Lev,Data);
            }
            );			
		}

		/// <summary>
		/// Class-keyed counterpart of LoadCharacterLevDef, with the same eager creation and the
		/// same duplicate-level rule.
		/// </summary>
		public void LoadCharacterClassLevDef(ECHARACTER_CLASS Class, BinaryReader Reader)
		{
			if(!m_CharacterClassLevDef.ContainsKey(Class))
			{
				m_CharacterClassLevDef.Add(Class, new Dictionary<ushort, SCharacterLevDEF>());
			}
			
            BinaryReaderCall<SCharacterLevDEF>(Reader, (SCharacterLevDEF Data) =>
            {
                m_CharacterClassLevDef[Class].Add(Data.Lev, Data);
            }
            );
		}
		
		/// <summary>
		/// Keyed by field Id. GetFieldDef(EFIELD_TYPE) later scans these values by Type.
		/// </summary>
		public void LoadFieldDef(BinaryReader Reader)
		{
             BinaryReaderCall<SFieldDEF>(Reader, (SFieldDEF Data) =>
             {
                m_FieldDef.Add(Data.Id,Data);
             }             
             );
		}

		/// <summary>
		/// Groups model records by the field they belong to, in file order.
		/// </summary>
		public void LoadFieldModelDef(BinaryReader Reader)
		{
             BinaryReaderCall<SFieldModelDef>(Reader, (SFieldModelDef Data) =>
             {
				if(!m_FieldModelDef.ContainsKey(Data.FieldId))
				{
					m_FieldModelDef.Add(Data.FieldId, new List<SFieldModelDef>());
				}
				
				m_FieldModelDef[Data.FieldId].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Keyed by dungeon Id. GetIndunDef(ushort, ref List) filters these values by Type.
		/// </summary>
		public void LoadIndunDef(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunDEF>(Reader, (SIndunDEF Data) =>
             {
                m_IndunDef.Add(Data.Id, Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups reward records by dungeon Id in file order. The same grouping pattern repeats in
		/// the dungeon loaders below.
		/// </summary>
		public void LoadIndunRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunReward>(Reader, (SIndunReward Data) =>
             {
				if(!m_IndunRewardList.ContainsKey(Data.Id))
				{
					m_IndunRewardList.Add(Data.Id, new List<SIndunReward>());
				}
				
				m_IndunRewardList[Data.Id].Add(Data);
             }
             );
		}
		
		/// <summary>
		/// Groups price records by Id in file order.
		/// </summary>
		public void LoadIndunRewardPriceList(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunRewardPrice>(Reader, (SIndunRewardPrice Data) =>
             {
				if(!m_IndunRewardPriceList.ContainsKey(Data.Id))
				{
					m_IndunRewardPriceList.Add(Data.Id, new List<SIndunRewardPrice>());
				}
				
				m_IndunRewardPriceList[Data.Id].Add(Data);
             }
             );						
		}		
		
		/// <summary>
		/// Groups clear-count reward records by Id in file order.
		/// </summary>
		public void LoadIndunClearCountRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunClearCountReward>(Reader, (SIndunClearCountReward Data) =>
             {
                if (!m_IndunClearCountRewardList.ContainsKey(Data.Id))
				{
					m_IndunClearCountRewardList.Add(Data.Id, new List<SIndunClearCountReward>());
				}
				
				m_IndunClearCountRewardList[Data.Id].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Groups level reward records by Id in file order.
		/// </summary>
		public void LoadIndunLevRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunLevReward>(Reader, (SIndunLevReward Data) =>
             {
				if(!m_IndunLevRewardList.ContainsKey(Data.Id))
				{
					m_IndunLevRewardList.Add(Data.Id, new List<SIndunLevReward>());
				}
				
				m_IndunLevRewardList[Data.Id].Add(Data);
             }
             );						
		}

		/// <summary>
		/// Groups clear reward records by Id in file order.
		/// </summary>
		public void LoadIndunClearReward(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunClearReward>(Reader, (SIndunClearReward Data) =>
             {
				if (!m_IndunClearReward.ContainsKey(Data.Id))
				{
					m_IndunClearReward.Add(Data.Id, new List<SIndunClearReward>());
				}
				
				m_IndunClearReward[Data.Id].Add(Data);
             }
             );						
		}

		/// <summary>
		/// Groups level clear reward records by Id in file order.
		/// </summary>
		public void LoadIndunLevClearReward(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunLevClearReward>(Reader, (SIndunLevClearReward Data) =>
             {
				if (!m_IndunLevClearReward.ContainsKey(Data.Id))
				{
					m_IndunLevClearReward.Add(Data.Id, new List<SIndunLevClearReward>());
				}
				
				m_IndunLevClearReward[Data.Id].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Uses List.Insert at Step instead of Add, so list position follows Step. Records for one
		/// dungeon arriving with steps 0, 1 and 2 sit at indexes 0, 1 and 2. A Step greater than
		/// the current count makes Insert throw ArgumentOutOfRangeException, and a Step below it
		/// shifts later entries up. Each dungeon's records are therefore expected in ascending step
		/// order starting at 0.
		/// </summary>
		public void LoadIndunRegenList(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunRegen>(Reader, (SIndunRegen Data) =>
             {
				if(!m_IndunRegenList.ContainsKey(Data.Id))
				{
					m_IndunRegenList.Add(Data.Id, new List<SIndunRegen>());
				}
				
				m_IndunRegenList[Data.Id].Insert(Data.Step,Data);
             }
            );
		}
		
		/// <summary>
		/// Keyed by Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadIndunMission(BinaryReader Reader)
		{
             BinaryReaderCall<SIndunMissionDef>(Reader, (SIndunMissionDef Data) =>
             {
				m_IndunMission.Add(Data.Id, Data);
             }
             );						
		}

		/// <summary>
		/// Every skill goes into m_SkillDef. Skills with a GroupId above 0 are also appended to
		/// their group's list, and GroupId 0 keeps a skill out of the group lists.
		/// </summary>
		public void LoadSkillDef(BinaryReader Reader)
		{
             BinaryReaderCall<SSkillDEF>(Reader, (SSkillDEF Data) =>
             {
				m_SkillDef.Add(Data.Id, Data);
				
				if(Data.GroupId > 0)
				{
					if(!m_GroupSkillDefList.ContainsKey(Data.GroupId))
					{
						m_GroupSkillDefList.Add(Data.GroupId, new List<SSkillDEF?>());
					}
					
					m_GroupSkillDefList[Data.GroupId].Add(Data);
				}
             }
             );
			
			// Sorting runs once after all records are in, and it covers every group list,
			// including lists left by earlier loads. List.Sort is not stable, so skills with the
			// same GroupStep can end in any order relative to each other.
			Dictionary<ushort, List<SSkillDEF?>>.Enumerator it = m_GroupSkillDefList.GetEnumerator();
			while(it.MoveNext())
			{
				List<SSkillDEF?> list = it.Current.Value;
				list.Sort(CompareSkillDefGroup);
			}
		}

        /// <summary>
        /// Keyed by SkillId, so each skill has at most one learn record. GetSkillLearn and
        /// GetSkillLearnBySkillId both find a record by that skill id.
        /// </summary>
        public void LoadSkillLearn(BinaryReader Reader)
        {
             BinaryReaderCall<SSkillLearn>(Reader, (SSkillLearn Data) =>
             {
                m_SkillLearn.Add(Data.SkillId, Data);
             }
             );            
        }

		/// <summary>
		/// Keyed by the action's Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadSkillAction(BinaryReader Reader)
		{
             BinaryReaderCall<SSkillAction>(Reader, (SSkillAction Data) =>
             {
				m_SkillAction.Add(Data.Id, Data);
             }
             );						
		}

		/// <summary>
		/// Groups link records by Id in file order.
		/// </summary>
		public void LoadLinkSkillList(BinaryReader Reader)
		{
             BinaryReaderCall<SLinkSkill>(Reader, (SLinkSkill Data) =>
             {
				if(!m_LinkSkillList.ContainsKey(Data.Id))
				{
					m_LinkSkillList.Add(Data.Id, new List<SLinkSkill>());
				}
				
				m_LinkSkillList[Data.Id].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Keyed by influence Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadInfluenceDef(BinaryReader Reader)
		{
             BinaryReaderCall<SInfluenceDEF>(Reader, (SInfluenceDEF Data) =>
             {
				m_InfluenceDef.Add(Data.Id, Data);
             }
             );
		}
		
		/// <summary>
		/// Keyed by item Id. GetItemLimitFromDef later follows LimitId from these records.
		/// </summary>
		public void LoadItemDef(BinaryReader Reader)
		{
             BinaryReaderCall<SItemDEF>(Reader, (SItemDEF Data) =>
             {
				m_ItemDef.Add(Data.Id, Data);
             }
             );
		}
		
		/// <summary>
		/// Runs the same fixed-size record loop as BinaryReaderCall, written out inline. Each
		/// record produces two entries under the same Id: the raw struct goes to m_ItemAbility, and
		/// a new ability-type dictionary of the same values goes to m_ItemAbilityDic.
		/// </summary>
		public void LoadItemAbility(BinaryReader Reader)
		{
			Int64 BaseStreamLength = Reader.BaseStream.Length;
			Int64 Count = (Int64)Marshal.SizeOf(typeof(SItemAbility));
			byte[] Buffer = new byte[Count];
			Int64 CurVar = 0;
			
			while(CurVar < BaseStreamLength)
			{
				Reader.Read(Buffer, 0, (int)Count);
				SItemAbility Data = (SItemAbility)CDataManager.ByteArrToStruct(Buffer, typeof(SItemAbility));
				
				m_ItemAbility.Add(Data.Id, Data);

				// A new dictionary is made per item, and every stat listed below is written even
				// when its value is zero. A lookup by any of these enum keys therefore succeeds
				// for a loaded item.
				Dictionary<EITEMABILITY_TYPE,float> SubAbility = new Dictionary<EITEMABILITY_TYPE, float>();

				// m_ItemAbility와 동일.
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN] = (float)Data.MaxHp;
				// The BEGIN key set just above carries MaxHp. The other keys follow the struct
				// fields one to one, and each value is converted to float.
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] = (float)Data.MaxHpRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP] = (float)Data.MaxMp;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] = (float)Data.MaxMpRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT] = (float)Data.PhyAttack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] = (float)Data.PhyAttackRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF] = (float)Data.PhyDefense;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] = (float)Data.PhyDefenseRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT] = (float)Data.MagAttack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] = (float)Data.MagAttackRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF] = (float)Data.MagDefense;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] = (float)Data.MagDefenseRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT] = (float)Data.Hit;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DODGE] = (float)Data.Dodge;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL] = (float)Data.Critical;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALATTACK] = (float)Data.CriticalAttack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALBLOCK] = (float)Data.CriticalBlock;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED] = (float)Data.MoveSpeed;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKSPEED] = (float)Data.AttackSpeed;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBHP] = (float)Data.AbsorbHp;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBMP] = (float)Data.AbsorbMp;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PENETRATERATE] = (float)Data.PenetrateRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_NEGLECTRATE] = (float)Data.NeglectRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK] = (float)Data.Attack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE] = (float)Data.AttackRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE] = (float)Data.Defense;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSERATE] = (float)Data.DefenseRate;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTBLOCK] = (float)Data.PhyAttackBlock;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTBLOCK] = (float)Data.MagAttackBlock;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_SKILLCOOLTIME] = (float)Data.SkillCoolTime;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGE] = (float)Data.ObjectDamage;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK] = (float)Data.ObjectDamageBlock;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BLOCKDISORDER] = (float)Data.BlockDisorder;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HPATTACK] = (float)Data.HpAttack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MPATTACK] = (float)Data.MpAttack;
				SubAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_TRUEDAMAGE] = (float)Data.TrueDamage;

				// This Add would throw on a repeated Id, but m_ItemAbility.Add above has already
				// thrown for that Id. As a result, both tables always hold the same set of keys.
				m_ItemAbilityDic.Add(Data.Id, SubAbility);
				
				CurVar += Count;
			}
		}

		/// <summary>
		/// Keyed by limit Id. GetItemLimitFromDef reaches these records through an item's LimitId.
		/// </summary>
		public void LoadItemLimit(BinaryReader Reader)
		{
             BinaryReaderCall<SItemLimit>(Reader, (SItemLimit Data) =>
             {
				m_ItemLimit.Add(Data.Id, Data);
             }
             );			
		}

		/// <summary>
		/// List position follows Enhance, in the same way LoadIndunRegenList follows Step. Enhance
		/// 0, 1 and 2 of one item land at indexes 0, 1 and 2. A value beyond the current count
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public void LoadItemEnhance(BinaryReader Reader)
		{
             BinaryReaderCall<SItemEnhance>(Reader, (SItemEnhance Data) =>
             {
				if(!m_ItemEnhance.ContainsKey(Data.Id))
				{
					m_ItemEnhance.Add(Data.Id, new List<SItemEnhance>());
				}
				
				m_ItemEnhance[Data.Id].Insert(Data.Enhance,Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups material records by Id in file order.
		/// </summary>
		public void LoadItemEnhanceMaterial(BinaryReader Reader)
		{
             BinaryReaderCall<SItemEnhanceMaterial>(Reader, (SItemEnhanceMaterial Data) =>
             {
				if(!m_ItemEnhanceMaterial.ContainsKey(Data.Id))
				{
					m_ItemEnhanceMaterial.Add(Data.Id, new List<SItemEnhanceMaterial>());
				}
				
				m_ItemEnhanceMaterial[Data.Id].Add(Data);
             }
             );					
		}

		/// <summary>
		/// Keyed by enhance level alone, so one effect record serves that level for every item.
		/// </summary>
		public void LoadItemEnhanceEffect(BinaryReader Reader)
		{
             BinaryReaderCall<SItemEnhanceEffect>(Reader, (SItemEnhanceEffect Data) =>
             {
				m_ItemEnhanceEffect.Add(Data.Enhance, Data);
             }
             );			
		}
		
		/// <summary>
		/// Inserts at Lev, so list position equals the reforge level. The same ascending-from-0
		/// ordering is needed as for the other Insert loaders.
		/// </summary>
		public void LoadItemReforge(BinaryReader Reader)
		{
             BinaryReaderCall<SItemReforge>(Reader, (SItemReforge Data) =>
             {
				if(!m_ItemReforgeList.ContainsKey(Data.Id))
				{
					m_ItemReforgeList.Add(Data.Id, new List<SItemReforge>());
				}
				
				m_ItemReforgeList[Data.Id].Insert(Data.Lev,Data);
             }
             );			
		}

		/// <summary>
		/// Groups reforge experience records by Id in file order.
		/// </summary>
		public void LoadItemReforgeExp(BinaryReader Reader)
		{
             BinaryReaderCall<SItemReforgeExp>(Reader, (SItemReforgeExp Data) =>
             {
				if(!m_ItemReforgeExpList.ContainsKey(Data.Id))
				{
					m_ItemReforgeExpList.Add(Data.Id, new List<SItemReforgeExp>());
				}
				
				m_ItemReforgeExpList[Data.Id].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Inserts at Grade, so GetItemCraft can treat the grade as a list index.
		/// </summary>
		public void LoadItemCraft(BinaryReader Reader)
		{
             BinaryReaderCall<SItemCraft>(Reader, (SItemCraft Data) => 
             {
				if(!m_ItemCraft.ContainsKey(Data.Id))
				{
					m_ItemCraft.Add(Data.Id, new List<SItemCraft>());
				}
				
				m_ItemCraft[Data.Id].Insert(Data.Grade,Data);
             }
             );			
		}

		/// <summary>
		/// Inserts at Pos, so the slot position doubles as the list index in GetItemCraftPrice.
		/// </summary>
		public void LoadItemCraftPrice(BinaryReader Reader)
		{
             BinaryReaderCall<SItemCraftPrice>(Reader, (SItemCraftPrice Data) => 
             {
				if(!m_ItemCraftPrice.ContainsKey(Data.Id))
				{
					m_ItemCraftPrice.Add(Data.Id, new List<SItemCraftPrice>());
				}
				
				m_ItemCraftPrice[Data.Id].Insert(Data.Pos,Data);
             }
             );			
		}

		/// <summary>
		/// Inserts at AbilityId, so GetItemPolishing indexes by ability id.
		/// </summary>
		public void LoadItemPolishing(BinaryReader Reader)
		{
             BinaryReaderCall<SItemPolishing>(Reader, (SItemPolishing Data) =>
             {
				if(!m_ItemPolishing.ContainsKey(Data.Id))
				{
					m_ItemPolishing.Add(Data.Id, new List<SItemPolishing>());
				}
				
				m_ItemPolishing[Data.Id].Insert(Data.AbilityId,Data);
             }
             );			
		}

		/// <summary>
		/// Inserts at the record's Count field, which GetItemPolishingPrice uses as its index.
		/// </summary>
		public void LoadItemPolishingPrice(BinaryReader Reader)
		{
             BinaryReaderCall<SItemPolishingPrice>(Reader, (SItemPolishingPrice Data) => 
             {
				if(!m_ItemPolishingPrice.ContainsKey(Data.Id))
				{
					m_ItemPolishingPrice.Add(Data.Id, new List<SItemPolishingPrice>());
				}
				
				m_ItemPolishingPrice[Data.Id].Insert(Data.Count,Data);
             }
             );						
		}
		
		/// <summary>
		/// Keyed by Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadItemMaking(BinaryReader Reader)
		{
             BinaryReaderCall<SItemMaking>(Reader, (SItemMaking Data)  =>
             {
				m_ItemMaking.Add(Data.Id,Data);
             }
             );
		}
		
		/// <summary>
		/// Groups recipe records by Id in file order.
		/// </summary>
		public void LoadItemMakingRecipe(BinaryReader Reader)
		{
             BinaryReaderCall<SItemMakingRecipe>(Reader, (SItemMakingRecipe Data)  =>
             {
				if(!m_ItemMakingRecipe.ContainsKey(Data.Id))
				{
					m_ItemMakingRecipe.Add(Data.Id, new List<SItemMakingRecipe>());
				}
				
				m_ItemMakingRecipe[Data.Id].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Creates the group dictionary and then the category list the first time each is seen.
		/// Every record ends up in m_ItemMakingGroup[Group][Category] in file order.
		/// </summary>
		public void LoadItemMakingGroup(BinaryReader Reader)
		{
			BinaryReaderCall<SItemMakingGroup>(Reader, (SItemMakingGroup Data)  =>
             {
				if(!m_ItemMakingGroup.ContainsKey(Data.Group))
				{
					m_ItemMakingGroup.Add(Data.Group, new Dictionary<ushort, List<SItemMakingGroup>>());
				}
				
				if(!m_ItemMakingGroup[Data.Group].ContainsKey(Data.Category))
				{
					m_ItemMakingGroup[Data.Group].Add(Data.Category, new List<SItemMakingGroup>());
				}
				
				m_ItemMakingGroup[Data.Group][Data.Category].Add(Data);
             }
             );
		}
		
		/// <summary>
		/// Groups decompose records by Id in file order.
		/// </summary>
		public void LoadItemDecompose(BinaryReader Reader)
		{
             BinaryReaderCall<SItemDecompose>(Reader, (SItemDecompose Data) => 
             {
                if (!m_ItemDecompose.ContainsKey(Data.Id))
				{
					m_ItemDecompose.Add(Data.Id, new List<SItemDecompose>());
				}
				
				m_ItemDecompose[Data.Id].Add(Data);				
             }
             );
		}

		/// <summary>
		/// Keyed by ItemId, not by a separate alchemy id.
		/// </summary>
		public void LoadItemAlchemy(BinaryReader Reader)
		{
             BinaryReaderCall<SItemAlchemy>(Reader, (SItemAlchemy Data) => 
             {
				m_ItemAlchemy.Add(Data.ItemId, Data);				
             }
             );
		}

		/// <summary>
		/// Groups by EnhanceId and appends, so GetItemDescent's position lookup follows file order.
		/// </summary>
		public void LoadItemDescent(BinaryReader Reader)
		{
             BinaryReaderCall<SItemDescent>(Reader, (SItemDescent Data) =>
             {
				if(!m_ItemDescent.ContainsKey(Data.EnhanceId))
				{
					m_ItemDescent.Add(Data.EnhanceId, new List<SItemDescent>());
				}
				
				m_ItemDescent[Data.EnhanceId].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups box contents by BoxId in file order.
		/// </summary>
		public void LoadItemBox(BinaryReader Reader)
		{
             BinaryReaderCall<SItemBox>(Reader, (SItemBox Data) =>
             {
				if(!m_ItemBoxList.ContainsKey(Data.BoxId))
				{
					m_ItemBoxList.Add(Data.BoxId, new List<SItemBox>());
				}
				
				m_ItemBoxList[Data.BoxId].Add(Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by Id. GetItemGachaByGroupId scans these values by GroupId.
		/// </summary>
		public void LoadItemGacha(BinaryReader Reader)
		{
             BinaryReaderCall<SItemGacha>(Reader, (SItemGacha Data) =>
             {
				m_ItemGachaList.Add(Data.Id, Data);
             }
             );
		}

		/// <summary>
		/// Keyed by Type, which GetPointDef looks up by casting EPOINT_TYPE to ushort.
		/// </summary>
		public void LoadPointDef(BinaryReader Reader)
		{
             BinaryReaderCall<SPointDEF>(Reader, (SPointDEF Data) =>
             {
				m_PointDef.Add(Data.Type,Data);
             }
             );			
		}
		
		/// <summary>
		/// Keyed by Type, which GetPointUse looks up by casting EPOINTUSE_TYPE to ushort.
		/// </summary>
		public void LoadPointUse(BinaryReader Reader)
		{
             BinaryReaderCall<SPointUse>(Reader, (SPointUse Data) => 
             {
				m_PointUse.Add(Data.Type, Data);
             }
             );	
		}

		/// <summary>
		/// Appends per Type, so a type's list is expected in level order from 0 for
		/// GetMaxPointTable's index lookup.
		/// </summary>
		public void LoadMaxPointTable(BinaryReader Reader)
		{
             BinaryReaderCall<SMaxPoint>(Reader, (SMaxPoint Data) => 
             {
				if(!m_MaxPointList.ContainsKey(Data.Type))
				{
					m_MaxPointList.Add(Data.Type, new List<SMaxPoint>());
				}
				
				m_MaxPointList[Data.Type].Add(Data);
             }
             );						
		}

		/// <summary>
		/// Keyed by booty Id. Several GetBooty methods scan these values by Type, SubType or
		/// GroupId.
		/// </summary>
		public void LoadBootyDef(BinaryReader Reader)
		{
             BinaryReaderCall<SBootyDEF>(Reader, (SBootyDEF Data) => 
             {
				m_BootyDef.Add(Data.Id, Data);
             }
             );						
		}
		
		/// <summary>
		/// Appends per Id. GetBootyExpMaxLev reads the Lev of the last appended entry, so the
		/// highest level is expected last.
		/// </summary>
		public void LoadBootyExpTable(BinaryReader Reader)
		{
             BinaryReaderCall<SBootyExp>(Reader, (SBootyExp Data) => 
             {
				if (!m_BootyExpTable.ContainsKey(Data.Id))
				{
					m_BootyExpTable.Add(Data.Id, new List<SBootyExp>());
				}
				
				m_BootyExpTable[Data.Id].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Groups price records by Id in file order.
		/// </summary>
		public void LoadBootyExpPrice(BinaryReader Reader)
		{
             BinaryReaderCall<SBootyExpPrice>(Reader, (SBootyExpPrice Data) => 
             {
				if(!m_BootyExpPrice.ContainsKey(Data.Id))
				{
					m_BootyExpPrice.Add(Data.Id, new List<SBootyExpPrice>());
				}
				
				m_BootyExpPrice[Data.Id].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Keyed by quest Id. GetQuestDefNPC and GetQuestDefAuto scan these values.
		/// </summary>
		public void LoadQuestDef(BinaryReader Reader)
		{
             BinaryReaderCall<SQuestDEF>(Reader, (SQuestDEF Data) => 
             {
				m_QuestDef.Add(Data.Id, Data);
             }
             );
		}

		/// <summary>
		/// Keyed by ProcessId. A repeated id throws from Dictionary.Add.
		/// </summary>
		public void LoadQuestProcess(BinaryReader Reader)
		{
             BinaryReaderCall<SQuestProcess>(Reader, (SQuestProcess Data) =>
             {
				m_QuestProcess.Add(Data.ProcessId, Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups rewards by RewardId. GetQuestRewardList(Id, Class) filters the group by class.
		/// </summary>
		public void LoadQuestRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SQuestReward>(Reader, (SQuestReward Data) =>
             {
				if(!m_QuestRewardList.ContainsKey(Data.RewardId))
				{
					m_QuestRewardList.Add(Data.RewardId, new List<SQuestReward>());
				}
				
				m_QuestRewardList[Data.RewardId].Add(Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by achievement Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadAchieveDef(BinaryReader Reader)
		{
             BinaryReaderCall<SAchieveDEF>(Reader, (SAchieveDEF Data) =>
             {
				 m_AchieveDef.Add(Data.Id,Data);
             }
             );						
		}
		
		/// <summary>
		/// Keyed by ProcessId. GetAchieveProcessList follows NextProcessId links between these
		/// records.
		/// </summary>
		public void LoadAchieveProcess(BinaryReader Reader)
		{
             BinaryReaderCall<SAchieveProcess>(Reader, (SAchieveProcess Data) =>
             {
				m_AchieveProcess.Add(Data.ProcessId,Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups rewards by RewardId in file order.
		/// </summary>
		public void LoadAchieveRewardList(BinaryReader Reader)
		{
             BinaryReaderCall<SAchieveReward>(Reader, (SAchieveReward Data) =>
             {
				if(!m_AchieveRewardList.ContainsKey(Data.RewardId))
				{
					m_AchieveRewardList.Add(Data.RewardId, new List<SAchieveReward>());
				}
				
				m_AchieveRewardList[Data.RewardId].Add(Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by regen Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadRegenDef(BinaryReader Reader)
		{
             BinaryReaderCall<SRegenDEF>(Reader, (SRegenDEF Data) =>
             {
				 m_RegenList.Add(Data.Id, Data);
             }
             );			
		}
		
		/// <summary>
		/// Two levels: transform Id, then Lev as a byte. A repeated Id and Lev pair throws.
		/// </summary>
		public void LoadTransformDef(BinaryReader Reader)
		{
             BinaryReaderCall<STransformDEF>(Reader, (STransformDEF Data) =>
             {
				if(!m_TransformDefList.ContainsKey(Data.Id))
				{
					m_TransformDefList.Add(Data.Id, new Dictionary<byte, STransformDEF>());
				}
				
				m_TransformDefList[Data.Id].Add(Data.Lev, Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups extra transform records by Id in file order.
		/// </summary>
		public void LoadTransformExDef(BinaryReader Reader)
		{
             BinaryReaderCall<STransformExDEF>(Reader, (STransformExDEF Data) =>
             {
				if(!m_TransformExDefList.ContainsKey(Data.Id))
				{
					m_TransformExDefList.Add(Data.Id, new List<STransformExDEF>());
				}
				
				m_TransformExDefList[Data.Id].Add(Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups transform skills by Id in file order.
		/// </summary>
		public void LoadTransformSkillDef(BinaryReader Reader)
		{
             BinaryReaderCall<STransformSkillDEF>(Reader, (STransformSkillDEF Data) =>
             {
				if(!m_TransformSkillList.ContainsKey(Data.Id))
				{
					m_TransformSkillList.Add(Data.Id, new List<STransformSkillDEF>());
				}
				
				m_TransformSkillList[Data.Id].Add(Data);
             }
             );
		}

		/// <summary>
		/// Keyed by guild level. GetGuildSkillSlotOpen scans these values by SkillNum.
		/// </summary>
		public void LoadGuildLev(BinaryReader Reader)
		{
             BinaryReaderCall<SGuildLev>(Reader, (SGuildLev Data) =>
             {
				m_GuildLevList.Add(Data.Lev, Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by Position. A repeated position throws from Dictionary.Add.
		/// </summary>
		public void LoadGuildPermit(BinaryReader Reader)
		{
             BinaryReaderCall<SGuildPermit>(Reader, (SGuildPermit Data)=>
             {
				m_GuildPermitList.Add(Data.Position, Data);
             }
             );			
		}

		/// <summary>
		/// Keyed by Lev, and GetCreateGuild passes its CreateType argument as that key.
		/// </summary>
		public void LoadCreateGuild(BinaryReader Reader)
		{
             BinaryReaderCall<SCreateGuildDEF>(Reader, (SCreateGuildDEF Data) =>
             {
				m_GuildCreateList.Add(Data.Lev, Data);
             }
             );			
		}

		/// <summary>
		/// Keeps the first record for each EventType and skips later records with the same type
		/// instead of throwing.
		/// </summary>
		public void LoadGuildEvent(BinaryReader Reader)
		{
             BinaryReaderCall<SGuildEvent>(Reader, (SGuildEvent Data) =>
             {
				if(!m_GuildEventList.ContainsKey(Data.EventType))
				{
					m_GuildEventList.Add(Data.EventType, Data);
				}
             }
            );			
		}
		
		/// <summary>
		/// Keeps the first record for each ContribType and skips later ones.
		/// </summary>
		public void LoadGuildContrib(BinaryReader Reader)
		{
             BinaryReaderCall<SGuildContrib>(Reader, (SGuildContrib Data) => 
             {
				if (!m_GuildContribList.ContainsKey(Data.ContribType))
				{
					m_GuildContribList.Add(Data.ContribType, Data);
				}
             }
             );									
		}

		/// <summary>
		/// Groups rewards by Lev. GetGuildContribRewardList and IsGuildContribType then filter a
		/// level's list by ContribType.
		/// </summary>
		public void LoadGuildContribReward(BinaryReader Reader)
		{
             BinaryReaderCall<SGuildContribReward>(Reader, (SGuildContribReward Data) =>
             {
				if(!m_GuildContribRewardList.ContainsKey(Data.Lev))
				{
					m_GuildContribRewardList.Add(Data.Lev, new List<SGuildContribReward>());
				}
				
				m_GuildContribRewardList[Data.Lev].Add(Data);
             }
             );											
		}

		/// <summary>
		/// Keeps the first record for each SkillId and skips repeats.
		/// </summary>
		public void LoadGuildSkill(BinaryReader Reader)
		{
            BinaryReaderCall<SGuildSkill>(Reader, (SGuildSkill Data) =>
            {
                if (!m_GuildSkill.ContainsKey(Data.SkillId))
                {
                    m_GuildSkill.Add(Data.SkillId, Data);
                }
            }
            );													
		}

		/// <summary>
		/// Keeps the first record for each MonsterId and skips repeats.
		/// </summary>
		public void LoadGuildBoss(BinaryReader Reader)
		{
            BinaryReaderCall<SGuildBoss>(Reader, (SGuildBoss Data) =>
            {
                if (!m_GuildBossList.ContainsKey(Data.MonsterId))
                {
                    m_GuildBossList.Add(Data.MonsterId, Data);
                }
            }
            );													
		}

		/// <summary>
		/// Keyed by Grade. GetWingGradeMax reports how many grades were loaded.
		/// </summary>
		public void LoadWingDef(BinaryReader Reader)
		{
            BinaryReaderCall<SWingDEF>(Reader, (SWingDEF Data) =>
            {
                m_WingList.Add(Data.Grade, Data);
            }
            );													
		}

		/// <summary>
		/// Groups ability records by Grade. GetWingAbility then looks for an exact Exp match inside
		/// a grade.
		/// </summary>
		public void LoadWingAbilityList(BinaryReader Reader)
		{
            BinaryReaderCall<SWingAbility>(Reader, (SWingAbility Data) =>
            {
				if(!m_WingAbilityList.ContainsKey(Data.Grade))
				{
					m_WingAbilityList.Add(Data.Grade, new List<SWingAbility>());
				}
				
				m_WingAbilityList[Data.Grade].Add(Data);
            }
            );													
		}

		/// <summary>
		/// Groups territory records by Type. The getters treat that type as the territory id and
		/// look up grades inside it.
		/// </summary>
		public void LoadTerritoryList(BinaryReader Reader)
		{
            BinaryReaderCall<STerritoryDef>(Reader, (STerritoryDef Data) =>
            {
				if(!m_TerritoryList.ContainsKey(Data.Type))
				{
					m_TerritoryList.Add(Data.Type, new List<STerritoryDef>());
				}
				
				m_TerritoryList[Data.Type].Add(Data);
            }
            );													
		}

		/// <summary>
		/// Groups material records by MaterialListId in file order.
		/// </summary>
		public void LoadTerritoryMaterialList(BinaryReader Reader)
		{
            BinaryReaderCall<STerritoryMaterialList>(Reader, (STerritoryMaterialList Data) =>
            {
               if (!m_TerritoryMaterialLIst.ContainsKey(Data.MaterialListId))
				{
					m_TerritoryMaterialLIst.Add(Data.MaterialListId, new List<STerritoryMaterialList>());
				}
				
				m_TerritoryMaterialLIst[Data.MaterialListId].Add(Data);
            }
            );													
		}
		
		/// <summary>
		/// Keyed by RewardListId. A repeated id throws from Dictionary.Add.
		/// </summary>
		public void LoadTerritoryRewardList(BinaryReader Reader)
		{
            BinaryReaderCall<STerritoryRewardList>(Reader, (STerritoryRewardList Data) =>
            {
               m_TerritoryRewardList.Add(Data.RewardListId, Data);
            }
            );											
		}
		
		/// <summary>
		/// Keyed by guide Id. GuideLimitLevelMAX assumes the highest id equals the number of
		/// entries loaded.
		/// </summary>
		public void LoadGuideDef(BinaryReader Reader)
		{
            BinaryReaderCall<SGuideDef>(Reader, (SGuideDef Data) =>
            {
               m_GuideDef.Add(Data.Id, Data);
            }
            );																
		}

		/// <summary>
		/// Groups guide objects by Id in file order.
		/// </summary>
		public void LoadGuideObjList(BinaryReader Reader)
		{
            BinaryReaderCall<SGuideObjList>(Reader, (SGuideObjList Data) =>
            {
				if(!m_GuidObjList.ContainsKey(Data.Id))
				{
					m_GuidObjList.Add(Data.Id, new List<SGuideObjList>());
				}
				
				m_GuidObjList[Data.Id].Add(Data);
            }
            );																
		}
		
		/// <summary>
		/// Keyed by SlotCnt, so GetInvenExpandDef looks entries up by slot count.
		/// </summary>
		public void LoadInvenExpandDef(BinaryReader Reader)
		{
            BinaryReaderCall<SInvenExpandDef>(Reader, (SInvenExpandDef Data) =>
            {
                m_InvenExpandDefList.Add(Data.SlotCnt, Data);
            }
            );												
		}
		
		/// <summary>
		/// Keyed by cut scene Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCutSceneDef(BinaryReader Reader)
		{
			BinaryReaderCall<SCutSceneDef>(Reader, (SCutSceneDef Data) =>
			 {
                m_CutSceneDef.Add(Data.Id, Data);
			 }
			 );
		}
		
		/// <summary>
		/// Keyed by attendance Id. GetAttendDef(ref) hands out this whole dictionary.
		/// </summary>
		public void LoadAttendDef(BinaryReader Reader)
		{
			BinaryReaderCall<SAttendDef>(Reader, (SAttendDef Data) =>
			 {
                m_AttendanceList.Add(Data.Id, Data);
			 }
			);
		}
		
		/// <summary>
		/// Appends per Id, so file order becomes the index that GetAttendReward uses.
		/// </summary>
		public void LoadAttendRewardList(BinaryReader Reader)
		{
			BinaryReaderCall<SAttendReward>(Reader, (SAttendReward Data) =>
			 {	
				if(!m_AttendRewardList.ContainsKey(Data.Id)) 
				{
					m_AttendRewardList.Add(Data.Id, new List<SAttendReward>()); 
				}
				
				m_AttendRewardList[Data.Id ].Add(Data);
			}
			); 
		}
		
		/// <summary>
		/// Groups portals by NPC Id in file order.
		/// </summary>
		public void LoadNpcPortalDef(BinaryReader Reader)
		{
             BinaryReaderCall<SNpcPortal>(Reader, (SNpcPortal Data) =>
             {
                if (!m_NpcPortal.ContainsKey(Data.Id))
                {
                    m_NpcPortal.Add(Data.Id, new List<SNpcPortal>());
                }

                m_NpcPortal[Data.Id].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Groups portals by the field they start from.
		/// </summary>
		public void LoadFieldPortalDef(BinaryReader Reader)
		{
             BinaryReaderCall<SFieldPortalDEF>(Reader, (SFieldPortalDEF Data) =>
             {
                if (!m_FieldPortalDef.ContainsKey(Data.SourceFieldId))
                {
                    m_FieldPortalDef.Add(Data.SourceFieldId, new List<SFieldPortalDEF>());
                }

                m_FieldPortalDef[Data.SourceFieldId].Add(Data);
             }
             );						
		}
		
		/// <summary>
		/// Keyed by event Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadArenaEventDef(BinaryReader Reader)
		{
             BinaryReaderCall<SArenaEventDef>(Reader, (SArenaEventDef Data) => 
             {
				m_ArenaEventDef.Add(Data.Id, Data);
             }
             );						
		}
		
		/// <summary>
		/// Groups ranking rewards by event Id in file order.
		/// </summary>
		public void LoadArenaEventRankingReward(BinaryReader Reader)
		{
             BinaryReaderCall<SArenaEventRankingReward>(Reader, (SArenaEventRankingReward Data) => 
             {
				if(!m_ArenaEventRankingReward.ContainsKey(Data.Id))
				{
					m_ArenaEventRankingReward.Add(Data.Id, new List<SArenaEventRankingReward>());
				}
				
				m_ArenaEventRankingReward[Data.Id].Add(Data);
             }
             );									
		}
		
		/// <summary>
		/// Groups shop entries by Id. GetCashShopDef and GetCashShopDefByCategory search these
		/// lists by Category.
		/// </summary>
		public void LoadCashShopList(BinaryReader Reader)
		{
             BinaryReaderCall<SCashShopDef>(Reader, (SCashShopDef Data) =>
             {
				if(!m_CashShopList.ContainsKey(Data.Id))
				{
					m_CashShopList.Add(Data.Id, new List<SCashShopDef>());
				}
				
				m_CashShopList[Data.Id].Add(Data);
             }
             );								
		}
		
		/// <summary>
		/// Groups category events by Category in file order.
		/// </summary>
		public void LoadCashShopCategoryEventList(BinaryReader Reader)
		{
             BinaryReaderCall<SCashShopCategoryEvent>(Reader, (SCashShopCategoryEvent Data) =>
             {
				if(!m_CashShopCategoryEventList.ContainsKey(Data.Category))
				{
					m_CashShopCategoryEventList.Add(Data.Category, new List<SCashShopCategoryEvent>());
				}
				
				m_CashShopCategoryEventList[Data.Category].Add(Data);
             }
             );												
		}

		/// <summary>
		/// Keyed by product Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCashProduct(BinaryReader Reader)
		{
             BinaryReaderCall<SCashProduct>(Reader, (SCashProduct Data) =>
             {
				m_CashProduct.Add(Data.Id, Data);
             }
             );												
		}
		
		/// <summary>
		/// Groups product items by ProductId in file order.
		/// </summary>
		public void LoadCashProductItemList(BinaryReader Reader)
		{
             BinaryReaderCall<SCashProductitemList>(Reader, (SCashProductitemList Data) => 
             {
				if(!m_CashProducItemList.ContainsKey(Data.ProductId))
				{
					m_CashProducItemList.Add(Data.ProductId, new List<SCashProductitemList>());
				}
				
				m_CashProducItemList[Data.ProductId].Add(Data);
             }
             );									
		}
		
		/// <summary>
		/// Keyed by ProductId. A repeated ProductId throws from Dictionary.Add.
		/// </summary>
		public void LoadCashPurchaselogName(BinaryReader Reader)
		{
             BinaryReaderCall<SCashPurchaseLogName>(Reader, (SCashPurchaseLogName Data) =>
             {
				m_CashPurchasLogNameList.Add(Data.ProductId, Data);
             }
             );															
		}

		/// <summary>
		/// Keyed by Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCashPurchaseGuiding(BinaryReader Reader)
		{
             BinaryReaderCall<SCashPurchaseGuiding>(Reader, (SCashPurchaseGuiding Data) =>
             {
				m_CashPurchaseGuidingList.Add (Data.Id, Data);
             }
             );																			
		}
	
		/// <summary>
		/// Keeps the first record for each Type and skips repeats instead of throwing.
		/// </summary>
		public void LoadContentsLimitDef(BinaryReader Reader)
		{
			BinaryReaderCall<SContentsLimitDef>(Reader, (SContentsLimitDef Data) => 
			{
				if(!m_ContentsLimitDef.ContainsKey(Data.Type)) 
				{
					m_ContentsLimitDef.Add(Data.Type, Data);	
				} 
			});
		}
			
		/// <summary>
		/// Appends word pairs under their Type. The order within a type is the order in which
		/// ChangeFilterword and IsFilter apply them.
		/// </summary>
		public void LoadFilterwordDef(BinaryReader Reader)
		{
			BinaryReaderCall<SFilterwordDef>(Reader, (SFilterwordDef Data) => 
			{ 
				if(!m_FilterwordDef.ContainsKey(Data.Type)) 
				{ 
					m_FilterwordDef.Add(Data.Type, new List<SFilterwordDef>()); 
				} 
				
				m_FilterwordDef [Data.Type].Add(Data); 
				 
			}); 
		}

		/// <summary>
		/// Keyed by event Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCharacterEvent(BinaryReader Reader)
		{
             BinaryReaderCall<SCharacterEvent>(Reader, (SCharacterEvent Data) =>
             {
				m_CharacterEventList.Add(Data.Id, Data);
             }
             );			
		}
		
		/// <summary>
		/// Groups rewards by event Id. GetCharacterEventRewardListByAttrib scans all of these lists
		/// by Attrib.
		/// </summary>
		public void LoadCharacterEventReward(BinaryReader Reader)
		{
			BinaryReaderCall<SCharacterEventReward>(Reader, (SCharacterEventReward Data) => 
			{
				if(!m_CharacterEventRewardList.ContainsKey(Data.Id))
				{
					m_CharacterEventRewardList.Add(Data.Id, new List<SCharacterEventReward>());
				}
				
				m_CharacterEventRewardList[Data.Id].Add(Data);
			});

		}
		
		/// <summary>
		/// Keyed by Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCharacterExpPrice(BinaryReader Reader)
		{
			BinaryReaderCall<SCharacterExpPrice>(Reader, (SCharacterExpPrice Data) =>
			 {
				m_CharacterExpPriceList.Add(Data.Id, Data);
			 }
			 );
		}
		
		/// <summary>
		/// Keyed by the record's byte Id. A repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadCountryDef(BinaryReader Reader)
		{
			BinaryReaderCall<SCountryDef>(Reader, (SCountryDef Data) =>
			 {
                m_CountryList.Add(Data.Id, Data);
			 }
			);
		}
		
		/// <summary>
		/// Runs the same fixed-size record loop as BinaryReaderCall, written out inline, and stores
		/// each record under RegenId. With bClear true, the previous regen data is dropped first.
		/// With bClear false, the new records are added to whatever earlier calls left, which is
		/// how LoadAssetDynamicRegendata's Add flag works.
		/// </summary>
		public void LoadRegenDataDef(BinaryReader Reader, bool bClear = false)
		{
			if (bClear)
			{
				m_RegenDataList.Clear();
			}

			Int64 BaseStreamLength = Reader.BaseStream.Length;
			Int64 Count = (Int64)Marshal.SizeOf(typeof(SRegenDataDEF));
			byte[] Buffer = new byte[Count];
			Int64 CurVar = 0;
			
			while(CurVar < BaseStreamLength)
			{
				Reader.Read(Buffer, 0, (int)Count);
				SRegenDataDEF Data = (SRegenDataDEF)CDataManager.ByteArrToStruct(Buffer, typeof(SRegenDataDEF));
				
				m_RegenDataList.Add(Data.RegenId, Data);
				
				CurVar += Count;
			}
		}
		
		/// <summary>
		/// Parses a tab-separated table through CTxtParser, reading each row's columns by name.
		/// Unlike the other text loaders, a repeated Id is logged as an error and its row skipped,
		/// so the first row for an id wins and loading continues.
		/// </summary>
		public void LoadFileList(StreamReader Reader)
		{
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SFileList Data = new SFileList();
				Data.Id = RightParser[nCur].ToUI16("Id");
				Data.PathType = RightParser[nCur].ToUI16("PathType");
				Data.FileName = RightParser[nCur].ToS("FileName");
		
				if (m_FileList.ContainsKey(Data.Id))
				{
					Debug.LogError("Same Key : " + Data.Id);
					continue;
				}
				m_FileList.Add(Data.Id,Data);
			}
		}
		
		/// <summary>
		/// Reads one row per model file id, with both slots' flags, paths and bundle names. A
		/// repeated Id throws from Dictionary.Add.
		/// </summary>
		public void LoadModelFileList(StreamReader Reader)
		{
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SModelFileList Data = new SModelFileList();
				Data.Id                    = RightParser[nCur].ToUI32("Id");
				Data.BasePartsActive01     = RightParser[nCur].ToUI16("BasePartsActive01");
				Data.BasePartsActive02     = RightParser[nCur].ToUI16("BasePartsActive02");
				Data.FilePath01            = RightParser[nCur].ToS("FileName01");
				Data.FilePath02            = RightParser[nCur].ToS("FileName02");
				Data.BundleName01          = RightParser[nCur].ToS("BundleName01");
				Data.BundleName02          = RightParser[nCur].ToS("BundleName02");
				
				m_ModelFileList.Add(Data.Id,Data);
			}
		}

		/// <summary>
		/// Groups rows under the model Id, so one model can name several model files.
		/// </summary>
		public void LoadModelList(StreamReader Reader)
		{
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SModelList Data = new SModelList();
				Data.Id                   = RightParser[nCur].ToUI32("Id");
				Data.ModelFileId          = RightParser[nCur].ToUI32("ModelFileId");

				if(!m_ModelList.ContainsKey(Data.Id))
				{
					m_ModelList.Add(Data.Id, new List<SModelList>());
				}
				
				m_ModelList[Data.Id].Add(Data);
			}		
		}

		/// <summary>
		/// Keyed by atlas Id. Type decides which SetAtlasSprite variant accepts the entry.
		/// </summary>
		public void LoadAtlasFileList(StreamReader Reader)
		{
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SAtlasFileList Data = new SAtlasFileList();
				Data.Id             = RightParser[nCur].ToUI32("Id");
				Data.Type           = RightParser[nCur].ToUI16("Type");
				Data.AtlasPrefab    = RightParser[nCur].ToS("AtlasPrefab");
				Data.SpriteName     = RightParser[nCur].ToS("SpriteName");
				m_AtlasFileList.Add(Data.Id,Data);
			}						
		}
		
		/// <summary>
		/// Clears first, so a reload replaces the whole table. Each row is parsed inside its own
		/// try block: a bad row or a repeated Id logs a warning with the id read so far (0 if Id
		/// itself failed) and the row index, logs the exception, and moves on to the next row.
		/// </summary>
		public void LoadNameTextList(StreamReader Reader)
		{
            m_NameTextList.Clear();
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
                SText Data;
                Data.Id = 0;
                Data.Text = "";
                try
                {
                    Data.Id = RightParser[nCur].ToUI32("Id");
                    Data.Text = RightParser[nCur].ToS("Text");

                    m_NameTextList.Add(Data.Id, Data);
                }
                catch( Exception e )
                {
                    Debug.LogWarning(string.Format("LoadNameTextList Id: {0}, Line: {1}", Data.Id, nCur));
                    Debug.LogException(e);
                }
			}
		}

		/// <summary>
		/// Uses the same per-row recovery as LoadNameTextList, with LinkId as a third column. A
		/// failure while reading LinkId leaves the row out even though its Id and Text parsed.
		/// </summary>
		public void LoadGameTextList(StreamReader Reader)
		{
            m_GameTextList.Clear();

			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				STextList Data;
                Data.Id = 0;
                Data.Text = "";
                Data.LinkId = 0;

                try
                {
                    Data.Id = RightParser[nCur].ToUI32("Id");
                    Data.Text = RightParser[nCur].ToS("Text");
                    Data.LinkId = RightParser[nCur].ToUI32("LinkId");

                    m_GameTextList.Add(Data.Id, Data);
                }
                catch( Exception e )
                {
                    Debug.LogWarning(string.Format("LoadGameTextList Id: {0}, Line: {1}", Data.Id, nCur));
                    Debug.LogException(e);
                }
			}	
		}

		/// <summary>
		/// Same clear-then-parse loop with per-row recovery as LoadNameTextList, filling the
		/// interface text table.
		/// </summary>
		public void LoadInterFaceTextList(StreamReader Reader)
		{
            m_InterFaceTextList.Clear();

			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SText Data;
                Data.Id = 0;
                Data.Text = "";

                try
                {
                    Data.Id = RightParser[nCur].ToUI32("Id");
                    Data.Text = RightParser[nCur].ToS("Text");

                    m_InterFaceTextList.Add(Data.Id, Data);
                }
                catch( Exception e )
                {
                    Debug.LogWarning(string.Format("LoadInterFaceTextList Id: {0}, Line: {1}", Data.Id, nCur));
                    Debug.LogException(e);
                }
			}
		}
		
		/// <summary>
		/// Clears and reloads like the other text tables, but without a per-row try block. A bad
		/// row or a repeated Id throws out of the method, and the rows after it are not read.
		/// </summary>
		public void LoadErrorTextList(StreamReader Reader)
		{
			m_ErrorTextList.Clear();

			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SText Data;
				Data.Id      = RightParser[nCur].ToUI32("Id");
				Data.Text    = RightParser[nCur].ToS("Text");
	
				m_ErrorTextList.Add(Data.Id, Data);
			}
		}
        		
		/// <summary>
		/// Uses a list instead of a dictionary, so rows are kept in file order, duplicates
		/// included, for GetRandomLoadingInfo to pick from.
		/// </summary>
		public void LoadLoadingInfoList(StreamReader Reader)
		{
			m_LoadingInfoList.Clear();

			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SLoadingInfo Data = new SLoadingInfo();
				Data.Id              = RightParser[nCur].ToUI16("Id");
				Data.ImageId         = RightParser[nCur].ToUI32("ImageId");
				Data.ToolTipText     = RightParser[nCur].ToS("ToolTipText");
				
				m_LoadingInfoList.Add(Data);
			}			
		}
		
		// PatchText
		public void LoadPatchTextList(ELANGUAGE_TYPE Type)
		{
			// Reads the patch text table from Resources instead of the asset bundles used
			// elsewhere. The path is a Resources-relative path without extension. Korean,
			// Japanese, English, German and French each map to their own file, and any other
			// language logs a warning and falls back to the English file.
			string FileName			= null;
			switch (Type) 
			{
			case ELANGUAGE_TYPE.kor:
				FileName			= "Data/patchtextlist_kor";
				break;
			case ELANGUAGE_TYPE.jpn:
				FileName			= "Data/patchtextlist_jpn";
				break;
			case ELANGUAGE_TYPE.eng:
				FileName			= "Data/patchtextlist_eng";
				break;
			case ELANGUAGE_TYPE.deu:
				FileName			= "Data/patchtextlist_deu";
				break;
			case ELANGUAGE_TYPE.fra:
				FileName			= "Data/patchtextlist_fra";
				break;
			default:
				Debug.LogWarning("LoadPatchTextList - Not supported.");
				FileName			= "Data/patchtextlist_eng";
				break;
			}
			
			if (FileName == null)
			{
                Debug.LogWarning("LoadPatchTextList - FileName null");

				return;
			}
			
			// The table is created on first use and emptied on later calls, so a language change
			// replaces the old entries. It is emptied before the asset check below, so a missing
			// file leaves it empty but non-null.
			if (m_PatchTextList == null)
			{
				m_PatchTextList		= new Dictionary<uint, SText> ();
			}
			else
			{
				m_PatchTextList.Clear ();
			}
			
			// Resources.Load returns null when nothing exists at the path, and the as-cast also
			// gives null when the asset is not a TextAsset. Either case ends at the warning below.
			TextAsset Asset = Resources.Load(FileName) as TextAsset;

            if (Asset == null)
            {
                Debug.LogWarning("LoadPatchTextList File is Not");
                return;
            }

			using (MemoryStream MStream = new MemoryStream(Asset.bytes))
			{
				using (StreamReader Reader = new StreamReader(MStream))
				{
					CTxtParser RightParser		= new CTxtParser (Reader, '\t');
					
					for( int nCur = 0; nCur < RightParser.Count; ++nCur )
					{
						SText Data;
						Data.Id      = RightParser[nCur].ToUI32("Id");
						Data.Text    = RightParser[nCur].ToS("Text");
						
						// A repeated Id throws here. There is no per-row recovery as in the bundle
						// text loaders.
						m_PatchTextList.Add(Data.Id, Data);
					}
				}
			}
			
		}
		
		/// <summary>
		/// Sets the field back to null, so LoadPatchTextList must run again before GetPatchText can
		/// be called.
		/// </summary>
		public void ClearPatchTextList()
		{
			if (m_PatchTextList != null)
			{
				m_PatchTextList.Clear ();
			}
			
			m_PatchTextList = null;
		}

        /// <summary>
        /// Id is parsed as 16-bit and widened to the uint key that the animation getters take.
        /// ReturnEventTime is cast to float from the parser's result.
        /// </summary>
        public void LoadAnimationDef(StreamReader Reader)
        {
			CTxtParser RightParser = new CTxtParser(Reader,'\t');
			
			for( int nCur = 0; nCur < RightParser.Count; ++nCur )
			{
				SAnimationDEF Data;
				Data.Id              = RightParser[nCur].ToUI16("Id");
				Data.AniName         = RightParser[nCur].ToS("AniName");
				Data.EndEvent        = RightParser[nCur].ToByte("EndEvent");
				Data.ReturnEventTime = (float)RightParser[nCur].ToF("ReturnEventTime");

				m_AnimationList.Add((uint)Data.Id, Data);				
			}	
        }
		
		//CharacterDef
		public SCharacterDEF? GetCharacterDef(ushort Race, ushort Class)
		{
			// Two-step lookup, race first and then class within that race. A missing race or class
			// gives null instead of a KeyNotFoundException.
			if(!m_CharacterDef.ContainsKey(Race))
			{
				return null;
			}
			
			Dictionary<ushort, SCharacterDEF> RaceClassDef = m_CharacterDef[Race];
			
			if(RaceClassDef.ContainsKey(Class))
			{
				return RaceClassDef[Class];
			}			
			
			return null;
		}
		
		/// <summary>
		/// Returns the stored list itself, not a copy, or null when the class has no defaults.
		/// </summary>
		public List<SCharacterDefault> GetCharacterDef(ushort Class)
		{
			if(!m_CharacterDefault.ContainsKey(Class))
			{
				return null;
			}
			
			return m_CharacterDefault[Class];
		}
		
		/// <summary>
		/// Scans the class defaults in file order and returns the Id of the first entry matching
		/// both checks below. It returns 0 when the class is unknown or nothing matches, so 0
		/// doubles as "no default skill".
		/// </summary>
		public ushort GetCharacterDefaultSkillId(ushort Class)
		{
			if(!m_CharacterDefault.ContainsKey(Class))
			{
				return 0;
			}
			
			for(int i = 0; i < m_CharacterDefault[Class].Count; i++)
			{
				//캐릭터 디폴트 타입. 스킬:1 장비:2
				if(m_CharacterDefault[Class][i].Type == 1) 
				{
					if(m_CharacterDefault[Class][i].Pos == 0)	//무공창 왼쪽 퀵슬롯 아이콘
					{
						return m_CharacterDefault[Class][i].Id;
					}
				}
			}
			
			return 0;
		}
		
		//MonsterDef
		public Dictionary<ushort, SMonsterDEF> GetMonsterDef()
		{
			return m_MonsterDef;
		}
		
		public SMonsterDEF? GetMonsterDef(ushort Id)
		{
			if(!m_MonsterDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_MonsterDef[Id];
		}
		
		//NpcDef
		public Dictionary<ushort, SNpcDEF> GetNpcDef()
		{
			return m_NpcDef;
		}

		public SNpcDEF? GetNpcDef(ushort Id)
		{
			if(!m_NpcDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcDef[Id];
		}

		public Dictionary<ushort, List<SNpcFunc>> GetNpcFuncList()
		{
			return m_NpcFuncList;
		}

		public List<SNpcFunc> GetNpcFuncList(ushort Id)
		{
			if(!m_NpcFuncList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFuncList[Id];
		}

		/// <summary>
		/// Scans every NPC's function list. A record qualifies when its Attrib shares at least one
		/// bit with iAttrib and its FuncId equals iFuncType; for example, iAttrib 0x3 with Attrib
		/// 0x2 passes the bit test. The first qualifying record in dictionary enumeration order
		/// returns its Id, which is the NPC key. An iAttrib of 0 never matches, so it returns 0.
		/// </summary>
		public ushort GetNpcFuncByType(ushort iFuncType, uint iAttrib)
		{
			Dictionary<ushort, List<SNpcFunc>>.Enumerator it = m_NpcFuncList.GetEnumerator();
			while(it.MoveNext())
			{
				List<SNpcFunc> list = it.Current.Value;
				for(int i = 0; i < list.Count; i++)
				{
					if((iAttrib & list[i].Attrib) == 0)
						continue;
					if(list[i].FuncId == iFuncType)
						return list[i].Id;
				}
			}

			return 0;
		}

		public Dictionary<ushort, SNpcFriendship> GetNpcFriendship()
		{
			return m_NpcFriendshipList;
		}

		public SNpcFriendship? GetNpcFriendship(ushort Id)
		{
			if(!m_NpcFriendshipList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFriendshipList[Id];
		}

		public Dictionary<ushort, SNpcFriendshipInfo> GetNpcFriendshipInfo()
		{
			return m_NpcFriendshipInfoList;
		}

		public SNpcFriendshipInfo? GetNpcFriendshipInfo(ushort Id)
		{
			if(!m_NpcFriendshipInfoList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFriendshipInfoList[Id];
		}

		public Dictionary<ushort, List<SNpcFriendshipGift>> GetNpcFriendshipGiftList()
		{
			return m_NpcFriendshipGiftList;
		}

		public List<SNpcFriendshipGift> GetNpcFriendshipGiftList(ushort Id)
		{
			if(!m_NpcFriendshipGiftList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFriendshipGiftList[Id];
		}
		
		public Dictionary<ushort, List<SNpcFriendshipGiftAmount>> GetNpcFriendshipGiftAmountList()
		{
			return m_NpcFriendshipGiftAmountList;
		}

		public List<SNpcFriendshipGiftAmount> GetNpcFriendshipGiftAmountList(ushort Id)
		{
			if(!m_NpcFriendshipGiftAmountList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFriendshipGiftAmountList[Id];
		}
		
		public Dictionary<ushort, List<SNpcFriendshipReward>> GetNpcFriendshipRewardList()
		{
			return m_NpcFriendshipRewardList;
		}

		public List<SNpcFriendshipReward> GetNpcFriendshipRewardList(ushort Id)
		{
			if(!m_NpcFriendshipRewardList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcFriendshipRewardList[Id];
		}
		
		public Dictionary<ushort, List<SNpcPortal>> GetNpcPortal()
		{
			return m_NpcPortal;
		}
		
		public List<SNpcPortal> GetNpcPortal(ushort Id)
		{
			if(!m_NpcPortal.ContainsKey(Id))
			{
				return null;
			}
			
			return m_NpcPortal[Id];
		}
		
		//CharacterLevDef
		public SCharacterLevDEF? GetCharacterLevDEF(ECHARACTER_RACE Race, ushort Level)
		{
			// Each level is looked up inside its race table. Both a missing race and a missing
			// level give null.
			if(!m_CharacterLevDef.ContainsKey(Race))
			{
				return null;
			}
			
			if(!m_CharacterLevDef[Race].ContainsKey(Level))
			{
				return null;
			}
			
			return m_CharacterLevDef[Race][Level];
		}
		
		public SCharacterLevDEF? GetCharacterClassLevDEF(ECHARACTER_CLASS Class, ushort Level)
		{
			// Same two-step check as GetCharacterLevDEF, done against the class-keyed table.
			if(!m_CharacterClassLevDef.ContainsKey(Class))
			{
				return null;
			}
			
			if(!m_CharacterClassLevDef[Class].ContainsKey(Level))
			{
				return null;
			}
			
			return m_CharacterClassLevDef[Class][Level];
		}
		
		//FieldDef
		public SFieldDEF? GetFieldDef(ushort Id)
		{
			if(m_FieldDef.ContainsKey(Id))
			{
				return m_FieldDef[Id];
			}
			return null;
		}
		
		/// <summary>
		/// Linear scan over all fields, comparing Type with the enum value cast to ushort. It
		/// returns null rather than an empty list when no field matches, so callers must check for
		/// null.
		/// </summary>
		public List<SFieldDEF> GetFieldDef(EFIELD_TYPE Type)
		{
			List<SFieldDEF> List = null;
			
			Dictionary<ushort, SFieldDEF>.Enumerator it = m_FieldDef.GetEnumerator();
			while(it.MoveNext())
			{
				SFieldDEF Def = it.Current.Value;
				if(Def.Type == (ushort)Type)
				{
					if(List == null)
					{
						List = new List<SFieldDEF>();
					}
					
					List.Add(Def);
				}
			}
			
			return List;
		}		
		
		public Dictionary<ushort, List<SFieldModelDef>> GetFieldModelDef()
		{
			return m_FieldModelDef;
		}
		
		public List<SFieldModelDef> GetFieldModelDef(ushort FieldId)
		{
			if(!m_FieldModelDef.ContainsKey(FieldId))
			{
				return null;
			}
			
			return m_FieldModelDef[FieldId];
		}
		
		public List<SFieldPortalDEF> GetFieldPortalDef(ushort SourceFieldId)
		{
			if(!m_FieldPortalDef.ContainsKey(SourceFieldId))
			{
				return null;
			}
			
			return m_FieldPortalDef[SourceFieldId];
		}
		
		public Dictionary<ushort, List<SFieldPortalDEF>> GetFieldPortalDef()
		{
			return m_FieldPortalDef;
		}
		
		//IndunDef
		public SIndunDEF? GetIndunDef(ushort Id)
		{
			if(!m_IndunDef.ContainsKey(Id))
			{
				return null;
			}
			return m_IndunDef[Id];
		}

		public Dictionary<ushort,SIndunDEF> GetIndunDef()
		{
			return m_IndunDef;	
		}
		
		/// <summary>
		/// Appends dungeons of the given type to IndunList without clearing it first. If the table
		/// is empty, it returns before anything happens, so a null IndunList stays null. Otherwise
		/// a null list is created here, and the ref lets the caller see the new list.
		/// </summary>
		public void GetIndunDef(ushort iType, ref List<SIndunDEF> IndunList)
		{
			if(m_IndunDef.Count <= 0)
				return;
			
			if(m_IndunDef == null)
				return;

			if(IndunList == null)
				IndunList = new List<SIndunDEF>();
				
			Dictionary<ushort,SIndunDEF>.Enumerator it = m_IndunDef.GetEnumerator();
			while(it.MoveNext())
			{
				if(iType == it.Current.Value.Type)
					IndunList.Add(it.Current.Value);
			}				
		}
		
		public List<SIndunReward> GetIndunRewardList(ushort Id)
		{			
			if(!m_IndunRewardList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunRewardList[Id];
		}
		
		public List<SIndunRewardPrice> GetIndunRewardPriceList(ushort Id)
		{			
			if(!m_IndunRewardPriceList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunRewardPriceList[Id];
		}		
		
		public List<SIndunClearCountReward> GetIndunClearCountRewardList(ushort Id)
		{
			if(!m_IndunClearCountRewardList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunClearCountRewardList[Id];
		}
		
		public List<SIndunLevReward> GetIndunLevRewardList(ushort Id)
		{
			if(!m_IndunLevRewardList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunLevRewardList[Id];
		}

		public Dictionary<ushort, List<SIndunClearReward>> GetIndunClearReward()
		{
			return m_IndunClearReward;
		}
		
		public List<SIndunClearReward> GetIndunClearReward(ushort Id)
		{
			if(!m_IndunClearReward.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunClearReward[Id];
		}
		
		public Dictionary<ushort, List<SIndunLevClearReward>> GetIndunLevClearReward()
		{
			return m_IndunLevClearReward;
		}
		
		public List<SIndunLevClearReward> GetIndunLevClearReward(ushort Id)
		{
			if(!m_IndunLevClearReward.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunLevClearReward[Id];
		}
		
		public List<SIndunRegen> GetIndunRegenList(ushort Id)
		{
			if(!m_IndunRegenList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunRegenList[Id];
		}
		
		/// <summary>
		/// Step is used directly as the list index, which works because LoadIndunRegenList inserts
		/// records at their Step. A step at or past the list length gives null.
		/// </summary>
		public SIndunRegen? GetIndunRegen(ushort Id, ushort Step)
		{
			if(!m_IndunRegenList.ContainsKey(Id))
			{
				return null;
			}
			
			List<SIndunRegen> List = m_IndunRegenList[Id];
			if(Step < List.Count)
			{
				return List[Step];
			}
			
			return null;
		}
		
		public SIndunMissionDef? GetIndunMission(ushort Id)
		{
			if(!m_IndunMission.ContainsKey(Id))
			{
				return null;
			}
			
			return m_IndunMission[Id];
		}
		
		//SkillDef
		public SSkillDEF? GetSkillDef(ushort Id)
		{
			if(!m_SkillDef.ContainsKey(Id))
			{
				return null;
			}
			return m_SkillDef[Id];
		}		

		/// <summary>
		/// Returns the stored group list, already sorted by GroupStep, or null when no skill in the
		/// table uses that group.
		/// </summary>
		public List<SSkillDEF?> GetGroupSkillDefList(ushort GroupId)
		{
			if(!m_GroupSkillDefList.ContainsKey(GroupId))
			{
				return null;
			}
			
			return m_GroupSkillDefList[GroupId];
		}

		/// <summary>
		/// Orders ascending by GroupStep: steps 3 and 1 give 1, so the step-1 skill sorts first. It
		/// reads .Value on both arguments, which is sound for the group lists because LoadSkillDef
		/// only adds real values.
		/// </summary>
		public int CompareSkillDefGroup(SSkillDEF? Def1, SSkillDEF? Def2)
		{
			ushort a = Def1.Value.GroupStep;
			ushort b = Def2.Value.GroupStep;
			
			if (a > b)
			{
				return 1;
			}
			else if (a == b)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
			
		public SSkillLearn? GetSkillLearn(ushort Id)
		{
			if(!m_SkillLearn.ContainsKey(Id))
			{
				return null;
			}
			
			return m_SkillLearn[Id];
		}
		
		/// <summary>
		/// Linear scan over the learn table comparing SkillId. Because LoadSkillLearn already keys
		/// that table by SkillId, this finds the same record as GetSkillLearn.
		/// </summary>
		public SSkillLearn? GetSkillLearnBySkillId(ushort Id)
		{
			Dictionary<ushort, SSkillLearn>.Enumerator it = m_SkillLearn.GetEnumerator();
			while(it.MoveNext())
			{
				SSkillLearn? skillLearn = it.Current.Value;
				
				if(skillLearn.HasValue)
				{
					if(skillLearn.Value.SkillId == Id)
					{
						return skillLearn;
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Class 0 returns a null list immediately. Otherwise it collects the distinct GroupIds of
		/// skills whose learn record names this class, reading the group from each skill's
		/// SkillDef.
		/// </summary>
		public void FindSkillLearnGroupOfClass(ushort Class, out List<ushort> list)
		{
			if(Class == 0)
			{
				list = null;
				return;
			}
			
			list = new List<ushort>();
			
			Dictionary<ushort, SSkillLearn>.Enumerator it = m_SkillLearn.GetEnumerator();
			while(it.MoveNext())
			{
				SSkillLearn? skillLearn = it.Current.Value;
				
				if(skillLearn.HasValue)
				{
					SSkillLearn scriptSkillLearn = skillLearn.Value;
					
					if(scriptSkillLearn.Class == Class)
					{
						// Learn records whose skill has no SkillDef are skipped, so a class can
						// yield fewer groups than it has learn records.
						SSkillDEF? skillDef = GetSkillDef(skillLearn.Value.SkillId);
						
						if(skillDef.HasValue)
						{
							ushort groupId = skillDef.Value.GroupId;
							if(!list.Contains(groupId))
							{
								list.Add(skillDef.Value.GroupId);
							}
						}
					}
				}
			}
			
			if(list.Count != 0)
			{
				// Sorted ascending, so groups found as 12, 4 and 9 come back as 4, 9, 12. An empty
				// result stays an empty list, not null.
				list.Sort(CompareSkillLearnGroupOfClass);
			}
		}
		
		/// <summary>
		/// Plain ascending comparison of two group ids: 7 against 3 gives 1, equal ids give 0, and
		/// 3 against 7 gives -1.
		/// </summary>
		public int CompareSkillLearnGroupOfClass(ushort GroupId1, ushort GroupId2)
		{
			if(GroupId1 > GroupId2)
			{
				return 1;
			}
			else if(GroupId1 == GroupId2)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		
		public SSkillAction? GetSkillAction(ushort Id)
		{
			if(!m_SkillAction.ContainsKey(Id))
			{
				return null;
			}
			
			return m_SkillAction[Id];
		}

		public List<SLinkSkill> GetLinkSkillList(ushort Id)
		{
			if(!m_LinkSkillList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_LinkSkillList[Id];
		}
		
		//InfluenceDef
		public SInfluenceDEF? GetInfluenceDef(ushort Id)
		{
			if(!m_InfluenceDef.ContainsKey(Id))
			{
				return null;
			}
			return m_InfluenceDef[Id];
		}
		
		//FileList
		public SFileList? GetFileList(uint Id)
		{
			if(!m_FileList.ContainsKey(Id))
			{
				return null;
			}
			return m_FileList[Id];
		}
		
		/// <summary>
		/// PathType 0 and the effect-pool path type return FilePath. The effect, BGM and SFX path
		/// types, and any other value, return AssetName. An unknown Id returns null.
		/// </summary>
		public string GetFileListPath(uint Id)
		{
			if(!m_FileList.ContainsKey(Id))
				return null;
			
			SFileList tempFileList = m_FileList[Id];
			if(tempFileList.PathType == 0)
				return m_FileList[Id].FilePath;
			
			SFileList tempPathType = m_FileList[Id];
			switch((ERESOURCE_PATH)tempPathType.PathType)
			{
			case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT_POOL:
				SFileList tempFP = m_FileList[Id];
				return tempFP.FilePath;
			case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT:
				SFileList tempAN = m_FileList[Id];
				return tempAN.AssetName;
			case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM:
				SFileList tempBGM = m_FileList[Id];
				return tempBGM.AssetName;
			case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX:
				SFileList tempSFX = m_FileList[Id];
				return tempSFX.AssetName;
			default:
				return m_FileList[Id].AssetName;
			}
		}
		
		//ItemDef
		public SItemDEF? GetItemDef(ushort Id)
		{
			if(!m_ItemDef.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemDef[Id];		
		}
		
		public Dictionary<ushort, SItemDEF> GetItemDef()
		{
			return m_ItemDef;	
		}
		
		public SItemAbility? GetItemAbility(ushort Id)
		{
			if(!m_ItemAbility.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemAbility[Id];		
		}

		public Dictionary<EITEMABILITY_TYPE, float> GetItemAbilitybyDic(ushort Id)
		{
			if(!m_ItemAbilityDic.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemAbilityDic[Id];
		}

		public SItemLimit? GetItemLimit(ushort Id)
		{
			if(!m_ItemLimit.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemLimit[Id];		
		}
		
		/// <summary>
		/// Chains two lookups: it reads the item's LimitId and then fetches that limit. It returns
		/// null when either the item or its limit is missing.
		/// </summary>
		public SItemLimit? GetItemLimitFromDef(ushort ItemId)
		{
			SItemDEF? Def = GetItemDef(ItemId);
			if(Def.HasValue)
			{
				return GetItemLimit(Def.Value.LimitId);
			}
			
			return null;
		}
		
		/// <summary>
		/// Treats Enhanced as a list index, which is valid because LoadItemEnhance placed each
		/// record at its Enhance value. A level at or beyond the list length gives null.
		/// </summary>
		public SItemEnhance? GetItemEnhance(ushort Id, byte Enhanced)
		{
			if(!m_ItemEnhance.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemEnhance> List = m_ItemEnhance[Id];
			if(Enhanced < List.Count)
			{
				return List[(int)Enhanced];
			}
			return null;		
		}
		
		/// <summary>
		/// Reads the Enhance field of the last entry. A list only exists once a record has been
		/// added to it, so Count is at least 1 here. An item with no enhance table returns 0.
		/// </summary>
		public ushort GetItemEnhanceMax(ushort Id)
		{
			ushort MaxEnhance = 0;
			if(!m_ItemEnhance.ContainsKey(Id))
			{
				return MaxEnhance;
			}
			
			List<SItemEnhance> List = m_ItemEnhance[Id];
			MaxEnhance = List[List.Count-1].Enhance;
			return MaxEnhance;
		}

		public List<SItemEnhanceMaterial> GetItemEnhanceMaterial(ushort Id)
		{
			if(!m_ItemEnhanceMaterial.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemEnhanceMaterial[Id];
		}

		public SItemEnhanceEffect? GetItemEnhanceEffect(ushort Enhance)
		{
			if(!m_ItemEnhanceEffect.ContainsKey(Enhance))
			{
				return null;
			}
			return m_ItemEnhanceEffect[Enhance];		
		}
				
		/// <summary>
		/// Lev is the list index, as arranged by LoadItemReforge's Insert. An out-of-range level
		/// gives null.
		/// </summary>
		public SItemReforge? GetItemReforge(ushort Id, byte Lev)
		{
			if(!m_ItemReforgeList.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemReforge> List = m_ItemReforgeList[Id];
			if(Lev < List.Count)
			{
				return List[(int)Lev];
			}
			return null;		
		}
		
		/// <summary>
		/// Returns the last entry of the item's reforge list. As with enhance lists, a stored list
		/// always holds at least one record.
		/// </summary>
		public SItemReforge? GetItemMaxReforge(ushort Id)
		{
			if(!m_ItemReforgeList.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemReforge> List = m_ItemReforgeList[Id];

			return List[List.Count-1];
		}
		
		public List<SItemReforgeExp> GetItemReforgeExpList(ushort Id)
		{
			if(!m_ItemReforgeExpList.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemReforgeExpList[Id];
		}
		
		public List<SItemCraft> GetItemCraftList(ushort Id)
		{
			if(!m_ItemCraft.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemCraft[Id];
		}
		
		/// <summary>
		/// Grade is the list index, as arranged by LoadItemCraft. A grade at or past the list
		/// length gives null.
		/// </summary>
		public SItemCraft? GetItemCraft(ushort Id, ushort Grade)
		{
			if(!m_ItemCraft.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemCraft> List = m_ItemCraft[Id];
			if(Grade < List.Count)
			{
				return List[(int)Grade];
			}			
			return null;
		}
		
		public List<SItemCraftPrice> GetItemCraftPriceList(ushort Id)
		{
			if(!m_ItemCraftPrice.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemCraftPrice[Id];
		}
		
		/// <summary>
		/// SlotPos is the list index, because LoadItemCraftPrice inserted each record at its Pos.
		/// </summary>
		public SItemCraftPrice? GetItemCraftPrice(ushort Id, ushort SlotPos)
		{
			if(!m_ItemCraftPrice.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemCraftPrice> List = m_ItemCraftPrice[Id];
			
			if(SlotPos < List.Count)
			{
				return List[(int)SlotPos];
			}
			
			return null;
		}
		
		public List<SItemPolishing> GetItemPolishingList(ushort Id)
		{
			if(!m_ItemPolishing.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemPolishing[Id];
		}
		
		/// <summary>
		/// AbilityId is the list index, following the Insert in LoadItemPolishing.
		/// </summary>
		public SItemPolishing? GetItemPolishing(ushort Id, byte AbilityId)
		{
			if(!m_ItemPolishing.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemPolishing> List = m_ItemPolishing[Id];
			if(AbilityId < List.Count)
			{
				return List[(int)AbilityId];
			}
			
			return null;
		}

		public List<SItemPolishingPrice> GetItemPolishingPriceList(ushort Id)
		{
			if(!m_ItemPolishingPrice.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemPolishingPrice[Id];
		}
		
		/// <summary>
		/// Count is the list index, following the Insert in LoadItemPolishingPrice. For example,
		/// Count 2 returns the third entry when at least three exist.
		/// </summary>
		public SItemPolishingPrice? GetItemPolishingPrice(ushort Id, ushort Count)
		{
			if(!m_ItemPolishingPrice.ContainsKey(Id))
			{
				return null;
			}
			
			List<SItemPolishingPrice> List = m_ItemPolishingPrice[Id];
			if(Count < List.Count)
			{
				return List[(int)Count];
			}
			
			return null;
		}
		
		public SItemMaking? GetItemMaking(ushort Id)
		{
			if (!m_ItemMaking.ContainsKey(Id))
			{
				return null;
			}
			return m_ItemMaking[Id];
		}
		
		public List<SItemMakingRecipe> GetItemMakingRecipeList(ushort Id)
		{
			if(!m_ItemMakingRecipe.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemMakingRecipe[Id];
		}
		
		/// <summary>
		/// Returns the stored category list itself, or null when the group or the category is
		/// missing.
		/// </summary>
		public List<SItemMakingGroup> GetItemMakingByCategory(ushort GroupId, ushort Category)
		{
			if(!m_ItemMakingGroup.ContainsKey(GroupId))
			{
				return null;
			}
			
			if(!m_ItemMakingGroup[GroupId].ContainsKey(Category))
			{
				return null;
			}
			
			return m_ItemMakingGroup[GroupId][Category];
		}
		
		/// <summary>
		/// Filters one category's entries by SubGroup and keeps their file order. The result is a
		/// new list, or null when nothing matches.
		/// </summary>
		public List<SItemMakingGroup> GetItemMakingBySubGroup(ushort GroupId, ushort Category, ushort SubGroupId)
		{
			List<SItemMakingGroup> List = null;
			
			if(!m_ItemMakingGroup.ContainsKey(GroupId))
			{
				return null;
			}
			
			if(!m_ItemMakingGroup[GroupId].ContainsKey(Category))
			{
				return null;
			}
			
			for(int i = 0; i < m_ItemMakingGroup[GroupId][Category].Count; i++)
			{
				if(m_ItemMakingGroup[GroupId][Category][i].SubGroup == SubGroupId)
				{
					if(List == null)
					{
						List = new List<SItemMakingGroup>();
					}
					
					List.Add(m_ItemMakingGroup[GroupId][Category][i]);
				}
				
			}
			return List;
		}
		
		/// <summary>
		/// Counts every entry in the category list, not distinct sub groups. A category holding sub
		/// groups 1, 1 and 2 returns 3.
		/// </summary>
		public int GetItemMakingCategorySubGroupCnt(ushort GroupId, ushort Category)
		{
			if(!m_ItemMakingGroup.ContainsKey(GroupId))
			{
				return 0;
			}
			
			if(!m_ItemMakingGroup[GroupId].ContainsKey(Category))
			{
				return 0;
			}
			
			return m_ItemMakingGroup[GroupId][Category].Count;
		}
		
		/// <summary>
		/// Returns how many categories the group has, or 0 for an unknown group.
		/// </summary>
		public int GetItemMakingCategoryCntbyGroup(ushort GroupId)
		{
			if(!m_ItemMakingGroup.ContainsKey(GroupId))
			{
				return 0;
			}
			return m_ItemMakingGroup[GroupId].Count;
		}
		
		public List<SItemDecompose> GetItemDecomposeList(ushort Id)
		{
			if(!m_ItemDecompose.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemDecompose[Id];
		}

		public SItemAlchemy? GetItemAlchemy(ushort Id)
		{
			if(!m_ItemAlchemy.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemAlchemy[Id];
		}

		public Dictionary<ushort, SItemAlchemy> GetItemAlchemy()
		{
			return m_ItemAlchemy;
		}
		
		/// <summary>
		/// Enhance is used as a list position, which here is file order because LoadItemDescent
		/// appends. An out-of-range value gives null.
		/// </summary>
		public SItemDescent? GetItemDescent(ushort EnhanceId, ushort Enhance)
		{
			if(!m_ItemDescent.ContainsKey(EnhanceId))
			{
				return null;
			}
			
			List<SItemDescent> List = m_ItemDescent[EnhanceId];
			if(Enhance < List.Count)
			{
				return List[(int)Enhance];
			}
			
			return null;
		}
		
		public Dictionary<ushort, List<SItemBox>> GetItemBox()
		{
			return m_ItemBoxList;
		}

		public List<SItemBox> GetItemBox(ushort Id)
		{
			if(!m_ItemBoxList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ItemBoxList[Id];
		}
		
		public Dictionary<ushort, SItemGacha> GetItemGacha()
		{
			return m_ItemGachaList;
		}

		public SItemGacha? GetItemGacha(ushort Id)
		{
			if(!m_ItemGachaList.ContainsKey(Id))
			{
				return null;
			}

			return m_ItemGachaList[Id];
		}
		
		/// <summary>
		/// Scans every gacha entry for the group and returns a new list of the matches in
		/// enumeration order, or null when none match.
		/// </summary>
		public List<SItemGacha> GetItemGachaByGroupId(ushort GroupId)
		{
			List<SItemGacha> list = null;
			Dictionary<ushort, SItemGacha>.Enumerator it = m_ItemGachaList.GetEnumerator();
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SItemGacha> scriptItemGacha = it.Current;
				
				if(scriptItemGacha.Value.GroupId == GroupId)
				{
					if(list == null)
					{
						list = new List<SItemGacha>();
					}
					
					list.Add(it.Current.Value);
				}
			}
			
			return list;
		}
		
		//PointUseDef
		public SPointDEF? GetPointDef(EPOINT_TYPE Type)
		{
			if(!m_PointDef.ContainsKey((ushort)Type))
			{
				return null;
			}
			
			return m_PointDef[(ushort)Type];
		}
		
		public SPointUse? GetPointUse(EPOINTUSE_TYPE Type)
		{
			if(!m_PointUse.ContainsKey((ushort)Type))
			{
				return null;
			}
			
			return m_PointUse[(ushort)Type];
		}

		/// <summary>
		/// Reads by level as a list index and clamps to the last entry when the level is past the
		/// end. With 50 entries, Lev 10 returns entry 10 and Lev 70 returns entry 49. An unknown
		/// Type gives null.
		/// </summary>
		public SMaxPoint? GetMaxPointTable(ushort Type, ushort Lev)
		{
			if(!m_MaxPointList.ContainsKey(Type))
			{
				return null;
			}
			
			List<SMaxPoint> List = m_MaxPointList[Type];
			
			if(Lev < List.Count)
			{
				return List[Lev];
			}

			//Lev 들어온값이 전체 레벨보다 높을 경우 최대치 출력
			if(List.Count != 0 &&
			  Lev >= List.Count)
			{
				return List[List.Count-1];
			}

			return null;
		}
		
		public List<SMaxPoint> GetMaxPointTable(ushort Type)
		{
			if(!m_MaxPointList.ContainsKey(Type))
			{
				return null;
			}

			return m_MaxPointList[Type];	
		}
		
		public SBootyDEF? GetBootyDef(ushort Id)
		{
			if(!m_BootyDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_BootyDef[Id];
		}

		/// <summary>
		/// The out list stays null when no booty has the type. Otherwise it is a new list in
		/// dictionary enumeration order.
		/// </summary>
		public void GetBootyList(EBOOTY_TYPE Type, out List<SBootyDEF> List)
		{
			List = null;
			
			Dictionary<ushort, SBootyDEF>.Enumerator it = m_BootyDef.GetEnumerator();
			
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SBootyDEF> temp = it.Current;
				
				if(temp.Value.Type == (ushort)Type)
				{
					if(List == null)
					{
						List = new List<SBootyDEF>();
					}
					
					List.Add(it.Current.Value);
				}
			}
		}

		/// <summary>
		/// Same as the single-type overload, but a booty must also match SubType to be added.
		/// </summary>
		public void GetBootyList(EBOOTY_TYPE Type, EBOOTY_SUBTYPE SubType, out List<SBootyDEF> List)
		{
			List = null;
			
			Dictionary<ushort, SBootyDEF>.Enumerator it = m_BootyDef.GetEnumerator();	

			while(it.MoveNext())
			{
				KeyValuePair<ushort, SBootyDEF> temp = it.Current;
				SBootyDEF bootyDef = temp.Value;
				if(bootyDef.Type == (ushort)Type)
				{
					KeyValuePair<ushort, SBootyDEF> temp01 = it.Current;
					if(temp01.Value.SubType == (ushort)SubType)
					{
						if(List == null)
						{
							List = new List<SBootyDEF>();
						}
						
						List.Add(it.Current.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Builds a new dictionary holding only booties of the type, under the same keys as the
		/// main table. It stays null when none match.
		/// </summary>
		public void GetBootyDic(EBOOTY_TYPE Type, out Dictionary<ushort, SBootyDEF> Dic)
		{
			Dic = null;
			
			Dictionary<ushort, SBootyDEF>.Enumerator it = m_BootyDef.GetEnumerator();
			
			while (it.MoveNext())
			{
				KeyValuePair<ushort, SBootyDEF> temp = it.Current;
				if (temp.Value.Type == (ushort)Type)
				{
					if (Dic == null)
					{
						Dic = new Dictionary<ushort, SBootyDEF>();
					}
					
					Dic.Add(it.Current.Key, it.Current.Value);
				}
			}
		}

		/// <summary>
		/// Groups booties of the ASTRA type by GroupId into a new dictionary, creating each group's
		/// list on first sight. Dic stays null when there are none.
		/// </summary>
		public void GetBootyAstraDic(out Dictionary<ushort, List<SBootyDEF>> Dic)
		{
			Dic = null;
			
			Dictionary<ushort, SBootyDEF>.Enumerator it = m_BootyDef.GetEnumerator();
			
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SBootyDEF> temp = it.Current;
				SBootyDEF bootyDef = temp.Value;
				
				if(bootyDef.Type == (ushort)EBOOTY_TYPE.EBOOTY_TYPE_ASTRA)
				{
					if(Dic == null)
					{
						Dic = new Dictionary<ushort, List<SBootyDEF>>();
					}
					
					if(!Dic.ContainsKey(it.Current.Value.GroupId))
					{
						Dic.Add(it.Current.Value.GroupId, new List<SBootyDEF>());
					}
					
					Dic[it.Current.Value.GroupId].Add(it.Current.Value);
				}
			}
		}
		
		/// <summary>
		/// Compares Type with a raw ushort instead of an enum. It returns the Id of the first booty
		/// matching both type and group in enumeration order, or 0 when none does.
		/// </summary>
		public ushort GetBootyFirstByGroup(ushort iType, ushort GroupId)
		{
			Dictionary<ushort, SBootyDEF>.Enumerator it = m_BootyDef.GetEnumerator();
			
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SBootyDEF> temp = it.Current;
				SBootyDEF bootyDef = temp.Value;
				
				if(bootyDef.Type == iType)
				{
					KeyValuePair<ushort, SBootyDEF> temp01 = it.Current;
					SBootyDEF DefInfo = temp01.Value;
					
					if(DefInfo.GroupId == GroupId)
					{
						return it.Current.Value.Id;
					}
				}
			}

			return 0;
		}

		public Dictionary<ushort, SBootyDEF> GetBootyDef()
		{
			return m_BootyDef;
		}

		/// <summary>
		/// Lev is a list position in file order, as loaded by LoadBootyExpTable. A level at or past
		/// the list length gives null.
		/// </summary>
		public SBootyExp? GetBootyExpTable(ushort Id, byte Lev)
		{
			if(!m_BootyExpTable.ContainsKey(Id))
			{
				return null;
			}
			
			List<SBootyExp> List = m_BootyExpTable[Id];
			if(Lev < List.Count)
			{
				return List[Lev];
			}
			
			return null;			
		}
		
		public List<SBootyExp> GetBootyExpTable(ushort Id)
		{
			if(!m_BootyExpTable.ContainsKey(Id))
			{
				return null;
			}
			
			return m_BootyExpTable[Id];
		}
		
		public List<SBootyExpPrice> GetBootyExpPrice(ushort Id)
		{
			if(!m_BootyExpPrice.ContainsKey(Id))
			{
				return null;
			}
			
			return m_BootyExpPrice[Id];
		}
		
		/// <summary>
		/// Returns the Lev of the last entry in file order, or 0 when the id is unknown or its list
		/// is empty.
		/// </summary>
		public byte GetBootyExpMaxLev(ushort Id)
		{
			if(!m_BootyExpTable.ContainsKey(Id))
			{
				return 0;
			}
			
			if(m_BootyExpTable[Id].Count == 0)
			{
				return 0;
			}
			
			return m_BootyExpTable[Id][m_BootyExpTable[Id].Count-1].Lev;
		}

		//ModelList
		public SModelFileList? GetModelFileList(uint Id)
		{
			if(!m_ModelFileList.ContainsKey(Id))
			{
				return null;
			}
			return m_ModelFileList[Id];
		}
		
		public List<SModelList> GetModelList(uint Id)
		{
			if(!m_ModelList.ContainsKey(Id))
			{
				return null;
			}
			return m_ModelList[Id];
		}
		
		/// <summary>
		/// Male reads BasePartsActive01 and every other gender reads BasePartsActive02. Any
		/// non-zero value counts as active, and an unknown id gives false.
		/// </summary>
		public bool GetModelBasePartsActive(uint Id, ECHARACTER_GENDER Gender)
		{
			if(!m_ModelFileList.ContainsKey(Id))
			{
				return false;
			}
			
			if(Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
			{
				return m_ModelFileList[Id].BasePartsActive01 != 0 ? true : false;
			}
			
			return m_ModelFileList[Id].BasePartsActive02 != 0 ? true : false;
		}

		/// <summary>
		/// Returns the file-name part of the chosen slot's bundle path plus ".unity3d", so
		/// "Bundle/Char/hero" gives "hero.unity3d". An empty bundle name or an unknown id gives
		/// null.
		/// </summary>
		public string GetModelBundleName(uint Id, ECHARACTER_GENDER Gender)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(Id, out ScriptModelFileList))
			{
				if(Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
				{
					if(string.IsNullOrEmpty(ScriptModelFileList.BundleName01) == true)
					{
						return null;
					}

					return string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.BundleName01));
				}
				else
				{
					if(string.IsNullOrEmpty(ScriptModelFileList.BundleName02) == true)
					{
						return null;
					}
					
					return string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.BundleName02));
				}
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Male uses slot 01 and any other gender uses slot 02. Without a bundle name, bundleName
		/// is null and inAssetName is the file-name part of the path plus ".unity3d", e.g.
		/// "a/b/hero" gives "hero.unity3d". With one, bundleName is the bundle's file name plus
		/// ".unity3d" and inAssetName is the full stored path. An unknown id sets both to null and
		/// logs an error.
		/// </summary>
		public void GetModelFileAssetSetName(uint ModelFileId, ECHARACTER_GENDER Gender, out string bundleName, out string inAssetName)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(ModelFileId, out ScriptModelFileList))
			{
				if(Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
				{
					if(string.IsNullOrEmpty(ScriptModelFileList.BundleName01) == true)
					{
						bundleName = null;
						inAssetName = string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.FilePath01));
					}
					else
					{
						bundleName = string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.BundleName01));
						inAssetName = ScriptModelFileList.FilePath01;
					}
				}
				else
				{
					if(string.IsNullOrEmpty(ScriptModelFileList.BundleName02) == true)
					{
						bundleName = null;
						inAssetName = string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.FilePath02));
					}
					else
					{
						bundleName = string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.BundleName02));
						inAssetName = ScriptModelFileList.FilePath02;
					}
				}
			}
			else
			{
				bundleName = null;
				inAssetName = null;
				Debug.LogError("ModelFileList.. Id == null... ModelID:" + ModelFileId);
			}
		}
		
		/// <summary>
		/// Always reads slot 01, whatever the gender, and formats it like the gender overload.
		/// </summary>
		public string GetModelBundleName(uint modelId)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(modelId, out ScriptModelFileList))
			{
				if(string.IsNullOrEmpty(ScriptModelFileList.BundleName01) == true)
				{
					return null;
				}

				return string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.BundleName01));
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns the stored path unchanged, with no file-name stripping and no extension. Male
		/// reads slot 01 and other genders slot 02.
		/// </summary>
		public string GetModelInAssetName(uint modelId, ECHARACTER_GENDER Gender)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(modelId, out ScriptModelFileList))
			{
				if(Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
				{
					return ScriptModelFileList.FilePath01;
				}
				
				return ScriptModelFileList.FilePath02;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Works on slot 01 only and strips the directories. With Extension, "a/b/hero" gives
		/// "hero.unity3d"; without it, "hero". An empty path or an unknown id gives null.
		/// </summary>
		public string GetModelFileName(uint modelId, bool Extension = true)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(modelId, out ScriptModelFileList))
			{
				if(string.IsNullOrEmpty(ScriptModelFileList.FilePath01) == true)
				{
					return null;
				}

				if(Extension == true)
				{
					return string.Format("{0}.unity3d", Path.GetFileName(ScriptModelFileList.FilePath01));
				}
				else
				{
					return Path.GetFileName(ScriptModelFileList.FilePath01);
				}
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Unlike the modelId overload, this appends ".unity3d" to the whole stored path without
		/// stripping directories, so "a/b/hero" gives "a/b/hero.unity3d".
		/// </summary>
		public string GetModelFileName(uint Id, ECHARACTER_GENDER Gender, bool Extension = true)
		{
			SModelFileList ScriptModelFileList;
			if(m_ModelFileList.TryGetValue(Id, out ScriptModelFileList))
			{
				if(Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
				{
					if(Extension == true)
					{
						return string.Format("{0}.unity3d", ScriptModelFileList.FilePath01);
					}
					
					return ScriptModelFileList.FilePath01;
				}
				
				if(Extension == true)
				{
					return string.Format("{0}.unity3d", ScriptModelFileList.FilePath02);
				}
				
				return ScriptModelFileList.FilePath02;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the atlas entry, or null for an unknown id. The SetAtlasSprite methods read its
		/// Type to pick sprite or 2D-sprite handling.
		/// </summary>
		public SAtlasFileList? GetAtlasFileList(uint Id)
		{
			if(!m_AtlasFileList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_AtlasFileList[Id];
		}
		
		//TextALL
		public STextList? GetGameTextList(uint Id)
		{
			// STextList is a struct, so Temp is a copy. The "[HERO]" replacement changes only the
			// returned value, and the stored text keeps its placeholder for the next call.
			if(!m_GameTextList.ContainsKey(Id))
			{
				return null;
			}
			
			if(string.IsNullOrEmpty(m_HeroName) == true)
			{
				return m_GameTextList[Id];
			}
			
			STextList Temp = m_GameTextList[Id];
			Temp.Text = m_GameTextList[Id].Text.Replace("[HERO]", m_HeroName);
			return (STextList?)Temp;
		}
		
		/// <summary>
		/// Id 0 returns null and an unknown id returns "Err-GAME-" followed by the id, e.g.
		/// "Err-GAME-1234". Every "[HERO]" is replaced with m_HeroName when one is set, so "Hello,
		/// [HERO]" with hero name "Mage01" becomes "Hello, Mage01".
		/// </summary>
		public string GetGameText(uint Id)
		{
			if(Id == 0) 
			{
				return null;
			}
			
			if(!m_GameTextList.ContainsKey(Id))
			{
				return string.Format("Err-GAME-{0}", Id);
			}

			string Text = null;
			
			if(string.IsNullOrEmpty(m_HeroName) == true)
			{
				STextList Temp = m_GameTextList[Id];
				return Temp.Text;
			}
			else
			{
				Text = m_GameTextList[Id].Text.Replace("[HERO]", m_HeroName);
			}

			return Text;
		}

        /// <summary>
        /// Id 0 returns null, and an unknown id returns "Err-NAME-" followed by the id. No
        /// hero-name substitution is done here.
        /// </summary>
        public string GetNameText(uint Id)
        {
            if (Id == 0)
            {
                return null;
            }

            if (!m_NameTextList.ContainsKey(Id))
            {
                return string.Format("Err-NAME-{0}", Id);
            }

            return m_NameTextList[Id].Text;
        }

		/// <summary>
		/// Id 0 returns null, and an unknown id returns "Err-INTERFACE-" followed by the id.
		/// </summary>
		public string GetInterFaceText(uint Id)
		{
			if(Id == 0) 
			{
				return null;
			}
			
			if(!m_InterFaceTextList.ContainsKey(Id))
			{
				return string.Format("Err-INTERFACE-{0}", Id);
			}
			
			return m_InterFaceTextList[Id].Text;
		}
		
		/// <summary>
		/// Unlike the other text getters, an unknown id returns null rather than an error marker
		/// string.
		/// </summary>
		public string GetErrorText(uint Id)
		{
			if(!m_ErrorTextList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ErrorTextList[Id].Text;
		}
		
		/// <summary>
		/// Error codes are looked up by their magnitude, so -15 and 15 read the same entry.
		/// Math.Abs throws OverflowException for Int16.MinValue.
		/// </summary>
		public string GetErrorText(Int16 ErrorCode)
		{
			return GetErrorText((uint)Math.Abs(ErrorCode));
		}
		
		/// <summary>
		/// UnityEngine.Random.Range with int arguments excludes the upper bound, so the index
		/// always lands between 0 and Count - 1.
		/// </summary>
		public SLoadingInfo? GetRandomLoadingInfo()
		{
			if(m_LoadingInfoList.Count == 0)
			{
				return null;
			}
			
			return m_LoadingInfoList[UnityEngine.Random.Range(0, m_LoadingInfoList.Count)];
		}

		/// <summary>
		/// Needs LoadPatchTextList to have run and no ClearPatchTextList since, because
		/// m_PatchTextList starts as null. After a load, an unknown id gives null.
		/// </summary>
		public string GetPatchText(uint Id)
		{
			if(!m_PatchTextList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_PatchTextList[Id].Text;
		}
		
		//QuestDef
		public SQuestDEF? GetQuestDef(ushort Id)
		{
			if (!m_QuestDef.ContainsKey(Id))
			{
				return null;
			}
			return m_QuestDef[Id];
		}
		
		/// <summary>
		/// Collects quests whose OrderNpcId equals NpcId into a new list, or returns null when none
		/// do.
		/// </summary>
		public List<SQuestDEF> GetQuestDefNPC(ushort NpcId)
		{
			List<SQuestDEF> List = null;
			
			Dictionary<ushort, SQuestDEF>.Enumerator it = m_QuestDef.GetEnumerator();

			while(it.MoveNext())
			{
				KeyValuePair<ushort, SQuestDEF> temp = it.Current;
				
				if(temp.Value.OrderNpcId == NpcId)
				{
					if(List == null)
					{
						List = new List<SQuestDEF>();
					}
					
					List.Add(it.Current.Value);
				}
			}
			return List;
		}
		
		/// <summary>
		/// Includes every quest except those with AutoGet 0 and a non-zero PrevQuestId. A quest
		/// with AutoGet 1 is kept, one with AutoGet 0 and no previous quest is kept, and one with
		/// AutoGet 0 and previous quest 7 is skipped. It returns null only when nothing qualifies.
		/// </summary>
		public List<SQuestDEF> GetQuestDefAuto()
		{
			List<SQuestDEF> List = null;
			
			Dictionary<ushort, SQuestDEF>.Enumerator it = m_QuestDef.GetEnumerator();
			
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SQuestDEF> temp = it.Current;
				SQuestDEF questDef = temp.Value;
				
				if(questDef.AutoGet == 0)
				{
					KeyValuePair<ushort, SQuestDEF> temp01 = it.Current;
					
					if( temp01.Value.PrevQuestId != 0 )
					{
						continue;
					}
				}

				if(List == null)
				{
					List = new List<SQuestDEF>();
				}

				List.Add(it.Current.Value);
			}
			return List;
		}
		
		public SQuestProcess? GetQuestProcess(ushort Id)
		{
			if(!m_QuestProcess.ContainsKey(Id))
			{
				return null;
			}
			return m_QuestProcess[Id];
		}
		
		public List<SQuestReward> GetQuestRewardList(ushort Id)
		{
			if(!m_QuestRewardList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_QuestRewardList[Id];
		}
		
		/// <summary>
		/// A reward with Class 0 goes to every class, and any other reward only to the matching
		/// class. Unlike the one-argument overload, this always returns a new list, empty when the
		/// id is unknown.
		/// </summary>
		public List<SQuestReward> GetQuestRewardList(ushort Id, ushort Class)
		{
			List<SQuestReward> list = new List<SQuestReward>();
			list.Clear();
			if(m_QuestRewardList.ContainsKey(Id))
			{
				for(int i = 0; i < m_QuestRewardList[Id].Count; i++)
				{
					SQuestReward tempData = m_QuestRewardList[Id][i];
					if(tempData.Class != 0)
					{
						if(Class != m_QuestRewardList[Id][i].Class)
						{
							continue;
						}
					}
					
					list.Add(m_QuestRewardList[Id][i]);
				}	
			}
			return list;
		}
		
		//AchieveDef
		public SAchieveDEF? GetAchieveDef(ushort Id)
		{
			if(!m_AchieveDef.ContainsKey(Id))
			{
				return null;
			}
			return m_AchieveDef[Id];
		}

		/// <summary>
		/// Requires both Type and Attrib to match exactly, with Attrib defaulting to 0. It returns
		/// null when nothing matches.
		/// </summary>
		public List<SAchieveDEF> GetAchieveData(ushort Type, uint iAttrib = 0)
		{
			List<SAchieveDEF> List = null;
			
			Dictionary<ushort, SAchieveDEF>.Enumerator it = m_AchieveDef.GetEnumerator();
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SAchieveDEF> temp = it.Current;
				SAchieveDEF achiveDef = temp.Value;
				
				if(achiveDef.Type == Type)
				{
					KeyValuePair<ushort, SAchieveDEF> temp01 = it.Current;
					
					if( temp01.Value.Attrib == iAttrib ) 
					{
					if(List == null)
					{
						List = new List<SAchieveDEF>();
					}
					
					List.Add(it.Current.Value);
					}
				}
			}
			return List;
		}
		
		/// <summary>
		/// Keeps achievements of the category and group unless bit 0 of Attrib is set. Attrib 0 and
		/// 4 are kept, while 1 and 5 are skipped.
		/// </summary>
		public List<SAchieveDEF> GetAchieveDataByCarecory (uint Category, ushort Group)
		{
			List<SAchieveDEF> List = null;
			
			Dictionary<ushort, SAchieveDEF>.Enumerator it = m_AchieveDef.GetEnumerator();
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SAchieveDEF> temp = it.Current;
				SAchieveDEF achiveDef = temp.Value;
				
				if(achiveDef.Category == Category)
				{
					if (Group == it.Current.Value.Group)
					{
						KeyValuePair<ushort, SAchieveDEF> temp01= it.Current;
						SAchieveDEF achiveDef01 = temp01.Value;
						if ( achiveDef01.Attrib != 0 )
						{	
							KeyValuePair<ushort, SAchieveDEF> temp02 = it.Current;
							if ( (temp02.Value.Attrib & 1) != 0)
							{
								continue;
							}
						}
						if(List == null)
						{
							List = new List<SAchieveDEF>();
						}
						
						List.Add(it.Current.Value);
					}
				}
			}
			return List;
		}
		
		/// <summary>
		/// Exact Attrib match over all achievements, returning a new list or null.
		/// </summary>
		public List<SAchieveDEF> GetAchieveDataByAttrib(uint iAttrib)
		{
			List<SAchieveDEF> List = null;
			
			Dictionary<ushort, SAchieveDEF>.Enumerator it = m_AchieveDef.GetEnumerator();
			while(it.MoveNext())
			{
				KeyValuePair<ushort, SAchieveDEF> temp = it.Current;
				
				if(temp.Value.Attrib == iAttrib)
				{
					if(List == null)
					{
						List = new List<SAchieveDEF>();
					}
					
					List.Add(it.Current.Value);
				}
			}
			return List;
		}
		
		/// <summary>
		/// Keeps achievements of the group whose Attrib equals iAttrib. It returns null when none
		/// do.
		/// </summary>
		public List<SAchieveDEF> GetAchieveDataByGroup(ushort Group, uint iAttrib = 0)
		{
			List<SAchieveDEF> List = null;
			
			Dictionary<ushort, SAchieveDEF>.Enumerator it = m_AchieveDef.GetEnumerator();
			while(it.MoveNext())
			{
				if(Group == it.Current.Value.Group)
				{
					if(Group == it.Current.Value.Group)
					{
						KeyValuePair<ushort, SAchieveDEF> temp01 = it.Current;
						if(temp01.Value.Attrib == iAttrib)
						{
							if(List == null)
							{
								List = new List<SAchieveDEF>();
							}
							
							List.Add(it.Current.Value);
						}
					}
				}
			}
			return List;
		}
		
		public SAchieveProcess? GetAchieveProcess(ushort Id)
		{
			if(!m_AchieveProcess.ContainsKey(Id))
			{
				return null;
			}
			
			return m_AchieveProcess[Id];
		}
		
		/// <summary>
		/// Follows NextProcessId from Id and collects each step until a NextProcessId of 0 or a
		/// missing process ends the chain. For example, 10 -&gt; 11 -&gt; 0 gives two entries. The
		/// loop relies on the chain reaching one of those ends.
		/// </summary>
		public List<SAchieveProcess> GetAchieveProcessList(ushort Id)
		{
			List<SAchieveProcess> List = null;

			if(!m_AchieveProcess.ContainsKey(Id))
			{
				return null;
			}
			
			List = new List<SAchieveProcess>();
			
			SAchieveProcess? Process = m_AchieveProcess[Id];
			while(true)
			{
				if(!Process.HasValue)
				{
					break;
				}
				
				List.Add(Process.Value);
				
				if(Process.Value.NextProcessId == 0)
				{
					break;
				}
				
				Process = GetAchieveProcess(Process.Value.NextProcessId);
			}
			
			return List;
		}
		
		public List<SAchieveReward> GetAchieveRewardList(ushort Id)
		{
			if(!m_AchieveRewardList.ContainsKey(Id))
			{
				return null;
			}
			return m_AchieveRewardList[Id];
		}

		/// <summary>
		/// Reverse lookup: it returns the ProcessId of the first process whose NextProcessId is Id,
		/// or 0 when none points to it.
		/// </summary>
		public ushort GetBeforeAchieveProcessId(ushort Id)
		{
			Dictionary<ushort, SAchieveProcess>.Enumerator it = m_AchieveProcess.GetEnumerator();
			while(it.MoveNext())
			{
				if(Id == it.Current.Value.NextProcessId)
				{
					return it.Current.Value.ProcessId;
				}
			}
			
			return 0;
		}
		
		//AnimationDef
		public SAnimationDEF? GetAnimationDef(uint Id)
		{
			if(!m_AnimationList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_AnimationList[Id];
		}

        /// <summary>
        /// Returns only the animation name, or null for an unknown id.
        /// </summary>
        public string GetAnimationName(uint Id)
        {
			if(!m_AnimationList.ContainsKey(Id))
			{
				return null;
			}
			
            return m_AnimationList[Id].AniName;
        }

		public Dictionary<uint,SAnimationDEF> GetAnimationDef()
		{
			return m_AnimationList;
		}
		
		//TransformDef
		public STransformDEF? GetTransformDef(ushort Id, byte Lev)
		{
			// Two-level lookup by transform id and then level. Either key missing gives null.
			if(!m_TransformDefList.ContainsKey(Id))
			{
				return null;
			}
			
			if(!m_TransformDefList[Id].ContainsKey(Lev))
			{
				return null;
			}
			
			return m_TransformDefList[Id][Lev];
		}
		
		public Dictionary<ushort, Dictionary<byte, STransformDEF>> GetTransformDef()
		{
			return m_TransformDefList;
		}
		
		/// <summary>
		/// Returns the first entry for the id whose Race and Class both match, in file order, or
		/// null when none does.
		/// </summary>
		public STransformExDEF? GetTransformExDef(ushort Id, ushort Race, ushort Class)
		{
			if(!m_TransformExDefList.ContainsKey(Id))
			{
				return null;
			}
			
			for(int i = 0; i < m_TransformExDefList[Id].Count; i++)
			{
				STransformExDEF TempExDef = m_TransformExDefList[Id][i];
				if(TempExDef.Race == Race)
				{
					if(m_TransformExDefList[Id][i].Class == Class)
					{
						return m_TransformExDefList[Id][i];
					}
				}
			}
			
			return null;			
		}

		public List<STransformSkillDEF> GetTransformSkillDef(ushort Id)
		{
			if(!m_TransformSkillList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_TransformSkillList[Id];
		}
		
		public Dictionary<ushort, SRegenDEF> GetRegenDef()
		{
			return m_RegenList;
		}
		
		public SRegenDEF? GetRegenDef(ushort regenID)
		{
			if(!m_RegenList.ContainsKey(regenID))
			{
				return null;
			}
			return m_RegenList[regenID];
		}
		
		public MultiDictionary<ushort, SRegenDataDEF> GetRegenDataDef()
		{
			return m_RegenDataList;
		}
		
		//GuildDef
		public SGuildLev? GetGuildLev(ushort Lev)
		{
			if(!m_GuildLevList.ContainsKey(Lev))
			{
				return null;
			}
			
			return m_GuildLevList[Lev];
		}

		/// <summary>
		/// Returns the Lev of the first guild level whose SkillNum equals iSlotNum, or 0 when no
		/// level has that count.
		/// </summary>
		public ushort GetGuildSkillSlotOpen(ushort iSlotNum)
		{
			if(m_GuildLevList != null)
			{
				Dictionary<ushort, SGuildLev>.Enumerator it = m_GuildLevList.GetEnumerator();
				while(it.MoveNext())
				{
					KeyValuePair<ushort, SGuildLev> temp = it.Current;
					SGuildLev Def = temp.Value;
					if(Def.SkillNum == iSlotNum)
						return it.Current.Value.Lev;
				}
			}
			return 0;
		}

		public SGuildPermit? GetGuildPermit(ushort position)
		{
			if(!m_GuildPermitList.ContainsKey(position))
			{
				return null;
			}
			
			return m_GuildPermitList[position];
		}
		

		public SCreateGuildDEF? GetCreateGuild(ushort CreateType)
		{
			if(!m_GuildCreateList.ContainsKey(CreateType))
			{
				return null;
			}
			
			return m_GuildCreateList[CreateType];
		}
		
		public SGuildEvent? GetGuildEvent(ushort EventType)
		{
			if(!m_GuildEventList.ContainsKey(EventType))
			{
				return null;
			}
			
			return m_GuildEventList[EventType];
		}
		
		public Dictionary<ushort, SGuildContrib> GetGuildContrib()
		{
			return m_GuildContribList;
		}

		/// <summary>
		/// Appends matching rewards to OutList without clearing it, so the caller must pass a list
		/// that is not null. An unknown level adds nothing.
		/// </summary>
		public void GetGuildContribRewardList(ushort Lev, ushort ContribType, ref List<SGuildContribReward> OutList)
		{
			if(m_GuildContribRewardList.ContainsKey(Lev))
			{
				for(int i = 0; i < m_GuildContribRewardList[Lev].Count; i++)
				{
					if(m_GuildContribRewardList[Lev][i].ContribType == ContribType)
					{
						OutList.Add(m_GuildContribRewardList[Lev][i]);
					}
				}
			}
		}
		
		public Dictionary<ushort, SGuildSkill> GetGuildSkill()
		{
			return m_GuildSkill;
		}
		
		public SGuildSkill? GetGuildSkill(ushort iSkillId)
		{
			if(m_GuildSkill == null)
				return null;

			if(!m_GuildSkill.ContainsKey(iSkillId))
			{
				return null;
			}
			
			return m_GuildSkill[iSkillId];
		}
		
		/// <summary>
		/// Returns the skill's Lev, or 0 when the skill is not in the table.
		/// </summary>
		public ushort GetGuildSkillLev(ushort iSkillId)
		{
			if(m_GuildSkill == null)
				return 0;
			
			if(!m_GuildSkill.ContainsKey(iSkillId))
			{
				return 0;
			}
			
			return m_GuildSkill[iSkillId].Lev;
		}
		
		public Dictionary<ushort, SGuildBoss> GetGuildBoss()
		{
			return m_GuildBossList;
		}

		public SGuildBoss? GetGuildBoss(ushort Id)
		{
			if(!m_GuildBossList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_GuildBossList[Id];
		}
		
		/// <summary>
		/// Returns true as soon as any reward of that level has the ContribType, and false
		/// otherwise.
		/// </summary>
		public bool IsGuildContribType(ushort Lev, ushort ContribType)
		{
			if(m_GuildContribRewardList.ContainsKey(Lev))
			{
				for(int i = 0; i < m_GuildContribRewardList[Lev].Count; i++)
				{
					if(m_GuildContribRewardList[Lev][i].ContribType == ContribType)
					{
						return true;
					}
				}
			}
			
			return false;
		}

		//WingDef
		public SWingDEF? GetWing(ushort Grade)
		{
			if(!m_WingList.ContainsKey(Grade))
			{
				return null;
			}
			
			return m_WingList[Grade];
		}
		
		/// <summary>
		/// Returns the number of grades loaded, not the largest grade key.
		/// </summary>
		public int GetWingGradeMax()
		{
			return m_WingList.Count;
		}

		/// <summary>
		/// Looks for an exact Exp match inside the grade and returns the first hit, or null.
		/// </summary>
		public SWingAbility? GetWingAbility(ushort Grade, ushort Exp)
		{
			if(m_WingAbilityList.ContainsKey(Grade))
			{
				for(int i = 0 ; i < m_WingAbilityList[Grade].Count; i++)
				{
					if(m_WingAbilityList[Grade][i].Exp == Exp)
					{
						return m_WingAbilityList[Grade][i];
					}
				}
			}
			
			return null;
		}
		
		public List<STerritoryDef> GetTerritoryList(ushort Id)
		{
			if(!m_TerritoryList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_TerritoryList[Id];
		}

		/// <summary>
		/// Returns the first entry of the territory whose Grade matches, in file order, or null.
		/// </summary>
		public STerritoryDef? GetTerritoryList(ushort Id, ushort Grade)
		{
			if(!m_TerritoryList.ContainsKey(Id))
			{
				return null;
			}
			
			for(int i = 0; i < m_TerritoryList[Id].Count; i++)
			{
				if(m_TerritoryList[Id][i].Grade == Grade)
				{
					return m_TerritoryList[Id][i];
				}
			}
			
			return null;
		}

		/// <summary>
		/// Number of grade entries stored for the territory, or 0 for an unknown one.
		/// </summary>
		public int GetTerritoryMax(ushort Id)
		{
			if(!m_TerritoryList.ContainsKey(Id))
			{
				return 0;
			}
			
			return m_TerritoryList[Id].Count;
		}

		/// <summary>
		/// Number of territory types loaded.
		/// </summary>
		public int GetTerritoryMax()
		{
			return m_TerritoryList.Count;
		}
		
		public List<STerritoryMaterialList> GetTerritoryMaterialList(ushort Id)
		{
			if(!m_TerritoryMaterialLIst.ContainsKey(Id))
			{
				return null;
			}
			return m_TerritoryMaterialLIst[Id];
		}
		
		public STerritoryRewardList? GetTerritoryRewardList(ushort Id)
		{
			if(!m_TerritoryRewardList.ContainsKey(Id))
			{
				return null;
			}
			return m_TerritoryRewardList[Id];
		}
		
		public SInvenExpandDef? GetInvenExpandDef(ushort SlotCnt)
		{
			if(!m_InvenExpandDefList.ContainsKey(SlotCnt))
			{
				return null;
			}
			
			return m_InvenExpandDefList[SlotCnt];
		}
		
		public SCutSceneDef? GetCutSceneDef(ushort Id)
		{
			if(!m_CutSceneDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CutSceneDef[Id];
		}

		public SAttendDef? GetAttendDef(ushort Id)
		{
			if(!m_AttendanceList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_AttendanceList[Id];
		}

		/// <summary>
		/// Hands back the stored dictionary itself through the ref, replacing whatever the caller
		/// passed.
		/// </summary>
		public void GetAttendDef(ref Dictionary<ushort, SAttendDef> AttendList)
		{
			AttendList = m_AttendanceList;
		}

		public List<SAttendReward> GetAttendRewardList(ushort Id)
		{
			if(!m_AttendRewardList.ContainsKey(Id))
			{
				return null;
			}
			return m_AttendRewardList[Id];
		}
		
		/// <summary>
		/// Attend is a list position in file order. A value equal to or above the count gives null;
		/// with 7 rewards, Attend 6 is the last valid one.
		/// </summary>
		public SAttendReward? GetAttendReward(ushort Id, ushort Attend)
		{
			if(!m_AttendRewardList.ContainsKey(Id)) 
			{ 
				return null; 
			}
			
			if(m_AttendRewardList[Id].Count <= Attend)
			{
				return null;
			}
			
			return m_AttendRewardList[Id][(int)Attend];
		}
		
		/// <summary>
		/// Number of rewards for the id, or 0 when the id is unknown.
		/// </summary>
		public int GetAttendRewardMax(ushort Id)
		{
			if(!m_AttendRewardList.ContainsKey(Id))
			{
				return 0;
			}
			
			return m_AttendRewardList[Id].Count;
		}
		
		public SGuideDef? GetGuideDef(ushort Id)
		{
			if (!m_GuideDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_GuideDef[Id];
		}
		
		public Dictionary<ushort, SGuideDef> GetGuideDef()
		{
			return m_GuideDef;
		}

		public int GetGuideMax() 
		{ 
			return m_GuideDef.Count; 
		}
		
		/// <summary>
		/// Uses the number of guide entries as a guide id, so it expects ids 1 to Count with the
		/// highest one of type CLOSE_LEVEL. With 40 entries, it reads guide 40 and returns its Lev,
		/// or logs and returns 0 if that guide has another type. If no guide has that id,
		/// GuideData.Value throws InvalidOperationException.
		/// </summary>
		public ushort GuideLimitLevelMAX
		{
			get 
			{ 
				ushort GuideID = (ushort)GetGuideMax(); 
				SGuideDef? GuideData = GetGuideDef( GuideID ); 
				if ( (GuideData.Value.Type) != (ushort)EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)
				{
					Debug.LogError("Type != EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)");
					return 0;
				}
				
				return GuideData.Value.Lev;
			}
		}
		
		public void GetGuideDef( ref Dictionary<ushort, SGuideDef> GuideList )
		{
			GuideList = m_GuideDef;
		}
		
		/// <summary>
		/// Appends every guide to GuideList without clearing it, so the list must not be null.
		/// </summary>
		public void GetGuideDef( ref List<SGuideDef> GuideList )
		{
			Dictionary<ushort, SGuideDef>.Enumerator AddIt = m_GuideDef.GetEnumerator();
			 
			while(AddIt.MoveNext()) 
			{ 
				GuideList.Add(AddIt.Current.Value); 
			}
		}
		
		/// <summary>
		/// Returns the first guide whose StartQuestId equals Id, in enumeration order, or null.
		/// </summary>
		public SGuideDef? GetNextGuideDef(ushort Id)
		{
			Dictionary<ushort, SGuideDef>.Enumerator AddIt = m_GuideDef.GetEnumerator();
			
			while(AddIt.MoveNext())
			{
				if(Id == AddIt.Current.Value.StartQuestId)
				{
					return (SGuideDef?)AddIt.Current.Value;
				}
			}
			
			return null;
		}
		
		public List<SGuideObjList> GetGuideObjList(ushort Id)
		{
			if(!m_GuidObjList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_GuidObjList[Id];
		}
		
		public SArenaEventDef? GetArenaEventDef(ushort Id)
		{
			if(!m_ArenaEventDef.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ArenaEventDef[Id];
		}
		
		public List<SArenaEventRankingReward> GetArenaEventRankingReward(ushort Id)
		{
			if(!m_ArenaEventRankingReward.ContainsKey(Id))
			{
				return null;
			}
			
			return m_ArenaEventRankingReward[Id];
		}
		
		public Dictionary<ushort, List<SCashShopDef>> GetCashShopDic()
		{
			return m_CashShopList;
		}
		
		public List<SCashShopDef> GetCashShopList(ushort Id)
		{
			if(!m_CashShopList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CashShopList[Id];
		}
		
		/// <summary>
		/// Searches all shop ids and returns the first entry with the category, or null.
		/// </summary>
		public SCashShopDef? GetCashShopDefByCategory(ushort Category)
		{
			Dictionary<ushort, List<SCashShopDef>>.Enumerator it = m_CashShopList.GetEnumerator();
			while(it.MoveNext())
			{
				for(int i = 0; i < it.Current.Value.Count; i++)
				{
					KeyValuePair<ushort, List<SCashShopDef>> temp01 = it.Current;
					if(temp01.Value[i].Category == Category)
					{
						KeyValuePair<ushort, List<SCashShopDef>> temp02 = it.Current;
						return (SCashShopDef?)temp02.Value[i];
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Searches one shop id's entries for the category and returns the first match, or null.
		/// </summary>
		public SCashShopDef? GetCashShopDef(ushort Id, ushort Category)
		{
			if(m_CashShopList.ContainsKey(Id))
			{
				for(int i = 0; i < m_CashShopList[Id].Count; i++)
				{
					if(m_CashShopList[Id][i].Category == Category)
					{
						return (SCashShopDef?)m_CashShopList[Id][i];
					}
				}
			}
			
			return null;
		}

		public Dictionary<ushort, List<SCashShopCategoryEvent>> GetCashShopCategoryEventDic()
		{
			return m_CashShopCategoryEventList;
		}
		
		public List<SCashShopCategoryEvent> GetCashShopCategoryEvent(ushort iCategory)
		{
			if(!m_CashShopCategoryEventList.ContainsKey(iCategory))
			{
				return null;
			}
			
			return m_CashShopCategoryEventList[iCategory];
		}
		
		/// <summary>
		/// Returns the first event in the category whose CharacterEventId equals EventId, or null.
		/// </summary>
		public SCashShopCategoryEvent? GetCashShopCategoryEvent(ushort iCategory, ushort EventId)
		{
			if(m_CashShopCategoryEventList.ContainsKey(iCategory))
			{
				for(int i = 0; i < m_CashShopCategoryEventList[iCategory].Count; i++)
				{
					if(m_CashShopCategoryEventList[iCategory][i].CharacterEventId == EventId)
					{
						return m_CashShopCategoryEventList[iCategory][i];
					}
				}
			}
			return null;
		}
		
		public SCashProduct? GetCashProduct(ushort Id)
		{
			if(!m_CashProduct.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CashProduct[Id];
		}
		
		public List<SCashProductitemList> GetCashProductItemList(ushort ProductId)
		{
			if(!m_CashProducItemList.ContainsKey(ProductId))
			{
				return null;
			}
			
			return m_CashProducItemList[ProductId];
		}
		
		public Dictionary<ushort, SCashPurchaseGuiding> GetCashPurcashGuidingDic()
		{
			return m_CashPurchaseGuidingList;
		}
		
		public SCashPurchaseGuiding? GetCashPurchaseGuiding(ushort id)
		{
		    if(!m_CashPurchaseGuidingList.ContainsKey(id))
			{
				return null;
			}
			
			return m_CashPurchaseGuidingList[id];
		}
		
		public SCashPurchaseLogName? GetCashPurchaslogName(ushort ProductId)
		{
			if(!m_CashPurchasLogNameList.ContainsKey(ProductId))
			{
				return null;
			}
			
			return m_CashPurchasLogNameList[ProductId];
		}
		
		public Dictionary<ushort, SCashPurchaseLogName> GetCashPurchaselogNameDic()
		{
			return m_CashPurchasLogNameList;
		}
		
		public SContentsLimitDef? GetContentsLimitDef(byte Type)
		{
			if(!m_ContentsLimitDef.ContainsKey(Type))
			{
				return null;
			}
			return m_ContentsLimitDef[Type];
		}

		public List<SFilterwordDef> GetFilterwordDef(byte Type)//giftcode, charactername인 경우 허용되는 문제들의 type
		{
			if(!m_FilterwordDef.ContainsKey(Type))
			{
				return null;
			}
			return m_FilterwordDef[Type];
		}
		// Type은 GlobalValue.FILTER_XXX
		private StringBuilder	m_FilterSB = new StringBuilder(128);
		/// <summary>
		/// Uses one shared StringBuilder across calls. It is cleared first, and the result is
		/// copied out with ToString, so a returned string is not changed by later calls.
		/// </summary>
		public string ChangeFilterword(string szMsg, byte Type = 0)
		{
			m_FilterSB.Clear();
			m_FilterSB.Append(szMsg);
			// default 변경용어
			if(m_FilterwordDef.ContainsKey(0))
			{
				List<SFilterwordDef> FilterList = m_FilterwordDef[0];
				for(int i = 0; i < FilterList.Count; ++i)
				{
					// StringBuilder.Replace is ordinal and case-sensitive and replaces every
					// occurrence. Each pair works on the output of the pairs before it, so with
					// "ab"->"x" then "xc"->"y", "abc" ends as "y".
					m_FilterSB = m_FilterSB.Replace(FilterList[i].Filterword,FilterList[i].Changeword);
				}
			}
			// 용도 추가
			if(Type != 0)
			{
				// Type-specific pairs run after the default ones, so they see text the defaults
				// have already changed. Passing Type 0 applies only the default list.
				if(m_FilterwordDef.ContainsKey(Type))
				{
					List<SFilterwordDef> FilterList = m_FilterwordDef[Type];
					for(int i = 0; i < FilterList.Count; ++i)
					{
						m_FilterSB = m_FilterSB.Replace(FilterList[i].Filterword,FilterList[i].Changeword);
					}
				}
			}
			return m_FilterSB.ToString();
		}
		// 필터변경 여부 체크
		public bool IsFilter(string szCheckMsg)
		{
			// Returns false as soon as a type 0 or type 1 pair would change the message under a
			// case-insensitive regex replace, and true otherwise. A null or empty message returns
			// true. Filterword is used as a regex pattern, so a "." in it matches any character.
			if(!string.IsNullOrEmpty(szCheckMsg))
			{
				if(m_FilterwordDef.ContainsKey(0))
				{
					List<SFilterwordDef> FilterList = m_FilterwordDef[0];
					for(int i = 0; i < FilterList.Count; ++i)
					{
						// 대소문자 구분없이 체크
						if(szCheckMsg != Regex.Replace(szCheckMsg, FilterList[i].Filterword, FilterList[i].Changeword, RegexOptions.IgnoreCase))
						{
							return false;
						}
					}
				}
				
				if(m_FilterwordDef.ContainsKey(1))
				{
					List<SFilterwordDef> FilterList = m_FilterwordDef[1];
					for(int i = 0; i < FilterList.Count; ++i)
					{
						// 대소문자 구분없이 체크
						if(szCheckMsg != Regex.Replace(szCheckMsg, FilterList[i].Filterword, FilterList[i].Changeword, RegexOptions.IgnoreCase))
						{
							return false;
						}
					}
				}
			
			}
			return true;
		}
				
		public SCharacterEvent? GetCharacterEvent(ushort Id)
		{
			if(!m_CharacterEventList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CharacterEventList[Id];
		}
		
		/// <summary>
		/// A non-null RewardList is cleared first. A null one is created only at the first match,
		/// so it stays null when no reward has the Attrib.
		/// </summary>
		public void GetCharacterEventRewardListByAttrib(uint iAttrib, ref List<SCharacterEventReward> RewardList)
		{
			if(RewardList != null)
			{
				RewardList.Clear();
			}
			
			Dictionary<ushort, List<SCharacterEventReward>>.Enumerator it = m_CharacterEventRewardList.GetEnumerator();
			
			while(it.MoveNext())
			{
				for(int i = 0; i < it.Current.Value.Count; i++)
				{
					KeyValuePair<ushort, List<SCharacterEventReward>> temp = it.Current;
					if(temp.Value[i].Attrib == iAttrib)
					{
						if(RewardList == null)
						{
							RewardList = new List<SCharacterEventReward>();
						}
						
						RewardList.Add(it.Current.Value[i]);
					}
				}
			}
		}
		
		public SCharacterExpPrice? GetCharacterExpPrice(ushort Id)
		{
			if(!m_CharacterExpPriceList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CharacterExpPriceList[Id];
		}
		
		public Dictionary<ushort, SCharacterExpPrice> GetCharacterExpPrice()
		{
			return m_CharacterExpPriceList;
		}
		
		public SCountryDef? GetCountryDef(byte Id)
		{
			if(!m_CountryList.ContainsKey(Id))
			{
				return null;
			}
			
			return m_CountryList[Id];
		}
		
		public Dictionary<byte, SCountryDef> GetCountryDef()
		{
			return m_CountryList;
		}
		
		//기타
		public bool SetAtlasSprite2D(uint Id, UI2DSprite sprite2D, bool textureMark = true)
		{
			// Accepts only atlas entries of Type 1. It builds the bundle name as SpriteName plus
			// ".unity3d", for example "icon_gold" gives "icon_gold.unity3d", and requests the
			// sprite. True means the request was made, not that the sprite has been set.
			if (sprite2D == null)
			{
                Debug.LogWarning("sprite==null");

				return false;
			}
			
            SAtlasFileList? tempAtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
			if(!tempAtlasFileList.HasValue)
			{
				return false;
			}
			
			if(tempAtlasFileList.Value.Type != 1)
			{
				return false;
			}

			string bundleName = tempAtlasFileList.Value.SpriteName + ".unity3d";
			
			// Skipped when textureMark is false. Otherwise the atlas id is registered with
			// AddTextureMark before loading.
			if(textureMark)
			{
				IGlobal.AssetBundleMgr.AddTextureMark(Id);
			}
			
			IGlobal.AssetBundleMgr.LoadCacheType(bundleName, typeof(UnityEngine.Sprite), (obj) =>
			{
				// The null test on sprite2D uses Unity's object equality, so a widget destroyed
				// before the load returns is not written to.
				if (sprite2D != null && obj != null)
				{
					sprite2D.sprite2D = obj as UnityEngine.Sprite;
				}
			});
			
			return true;
		}
		
		/// <summary>
		/// Same checks and bundle naming as the widget overload, but it always calls
		/// AddTextureMark. The callback receives the id together with the sprite, or null when
		/// nothing was loaded.
		/// </summary>
		public bool SetAtlasSprite2D(uint Id, Action<uint,UnityEngine.Sprite> CallBack)
		{
			if (CallBack == null)
			{
				Debug.LogWarning("sprite==null");
				
				return false;
			}
			
			SAtlasFileList? tempAtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
			if(!tempAtlasFileList.HasValue)
			{
				return false;
			}
			
			if(tempAtlasFileList.Value.Type != 1)
			{
				return false;
			}

			string bundleName = tempAtlasFileList.Value.SpriteName + ".unity3d";
			
			IGlobal.AssetBundleMgr.AddTextureMark(Id);
			
			IGlobal.AssetBundleMgr.LoadCacheType(bundleName, typeof(UnityEngine.Sprite), (obj) =>
			{
				if(obj != null)
				{
					CallBack.Invoke(Id, obj as UnityEngine.Sprite);
				}
				else
				{
					CallBack.Invoke(Id, null);
				}
			});
			
			return true;
		}
		
		/// <summary>
		/// Accepts only atlas entries of Type 0. It sets the widget's atlas from the AtlasPrefab
		/// loaded through IGlobal.ResMgr and then its sprite name.
		/// </summary>
		public bool SetAtlasSprite(uint Id, UISprite sprite)
		{
			if (sprite == null)
			{
                Debug.LogWarning("sprite==null");

				return false;
			}
			
            SAtlasFileList? tempAtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
			if(!tempAtlasFileList.HasValue)
			{
				return false;
			}
			
			if(tempAtlasFileList.Value.Type != 0)
			{
				return false;
			}

			sprite.atlas = IGlobal.ResMgr.LoadUIAtlas(tempAtlasFileList.Value.AtlasPrefab);
			sprite.spriteName = tempAtlasFileList.Value.SpriteName;

			return true;
		}
		
		/// <summary>
		/// Uses the point type's IconId as the atlas id. A missing point definition or an IconId of
		/// 0 gives false without touching the sprite.
		/// </summary>
		public bool SetPointSprite2D(EPOINT_TYPE Type, UI2DSprite Sprite)
		{
			SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef(Type);

			if(pointDef.HasValue)
			{
				if(pointDef.Value.IconId != 0)
				{
					return SetAtlasSprite2D( pointDef.Value.IconId, Sprite );
				}
			}
			
			return false;
		}

		/// <summary>
		/// Passes a fixed atlas id to SetAtlasSprite2D, with textureMark left at its default of
		/// true.
		/// </summary>
		public bool SetExpSprite2D(UI2DSprite Sprite)
		{
			return SetAtlasSprite2D( 30, Sprite );
		}
		
		/// <summary>
		/// Passes a fixed atlas id to SetAtlasSprite2D in the same way as SetExpSprite2D.
		/// </summary>
		public bool SetPvpSprite2D(UI2DSprite Sprite)
		{
			return SetAtlasSprite2D( 28, Sprite );
		}
		
		/// <summary>
		/// Only regendata is handled. It returns true when the regen data holds any key, and any
		/// other name logs an error and returns false.
		/// </summary>
		public bool IsLoadingDynamicAsset(EDATA_IN_ASSET_NAME inAssetName)
		{
			switch (inAssetName)
			{
			case EDATA_IN_ASSET_NAME.regendata:
				{
					if (m_RegenDataList.dic.Count == 0)
                        return false;

					return true;

				}
			default:
				Debug.LogError("Out of Range inassetName");
				break;
			}
			return false;
		}

		/// <summary>
		/// Only regendata is handled, by emptying the regen data's underlying dictionary. Any other
		/// name logs an error and clears nothing.
		/// </summary>
		public void ClearDyanmicAsset(EDATA_IN_ASSET_NAME inAssetName)
		{
			switch (inAssetName)
			{
			case EDATA_IN_ASSET_NAME.regendata:
				{
					m_RegenDataList.dic.Clear();
				}
				break;
			default:
				Debug.LogError("Out of Range");
				break;
			}

		}
		
		/// <summary>
		/// Each finished asset load increments the shared counter. At 108 calls the stored Complete
		/// callback runs, m_bIsLoad turns true, and both data bundles are unloaded. A request whose
		/// TextAsset comes back null never calls this, so the count then stays short of 108 and
		/// Complete does not run.
		/// </summary>
		private void LoadAssetCallBackCompelte()
		{
			if( ++IGlobal.LoadCounter.CurLoadCnt >= 108 )
			{
                IGlobal.LoadCounter.Complete();
				m_bIsLoad = true;

				IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.g_CommonDataBundleName, true);
				IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DataBundleName, true);
			}
		}

		/// <summary>
		/// A second load while tables are still filled first empties them with Clear and logs a
		/// warning. After that, the counter and callback are reset and every asset is requested.
		/// </summary>
		public void LoadAsset(Action Complete)
		{
			if(m_bIsLoad == true)
			{
				Clear();
				m_bIsLoad = false;
				Debug.LogWarning("Check System");
			}

			// Reset before any request is issued, so every callback counts from 0 whenever it
			// arrives.
			IGlobal.LoadCounter.CurLoadCnt = 0;
			IGlobal.LoadCounter.Complete = Complete;

			// One binary request per EDATA_IN_ASSET_NAME value below Max. A value with no case in
			// LoadAssetDataBinary loads nothing but still counts once its asset is found.
			for(int i = 0; i < (int)EDATA_IN_ASSET_NAME.Max; i++)
			{
                LoadAssetDataBinary((EDATA_IN_ASSET_NAME)i, LoadAssetCallBackCompelte);
			}
			
			// One text request per EDATA_IN_COMMON_ASSET_NAME value below Max, reported through
			// the same counter.
			for(int i = 0; i < (int)EDATA_IN_COMMON_ASSET_NAME.Max; i++)
			{
				LoadAssetCommonData((EDATA_IN_COMMON_ASSET_NAME)i, LoadAssetCallBackCompelte);
			}
		}
		
		/// <summary>
		/// The asset is looked up in the data bundle by the enum member's name, so each member must
		/// be spelled exactly like its asset. The bytes are read from a MemoryStream by the
		/// matching Load method, and Complete is called after parsing.
		/// </summary>
		private void LoadAssetDataBinary(EDATA_IN_ASSET_NAME inAssetName, Action Complete)
		{
			IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DataBundleName, inAssetName.ToString(), res =>
			{
				TextAsset Asset = res as TextAsset;
				if(Asset != null)
				{
					using (MemoryStream MStream = new MemoryStream(Asset.bytes))
					{
						using (BinaryReader Reader = new BinaryReader(MStream))
						{
							switch (inAssetName)
							{
							case EDATA_IN_ASSET_NAME.influencedef:
								this.LoadInfluenceDef(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemability:
								this.LoadItemAbility(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemdef:
								this.LoadItemDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemenhance:
								this.LoadItemEnhance(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemenhancematerial:
								this.LoadItemEnhanceMaterial(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemenhanceeffect:
								this.LoadItemEnhanceEffect(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemreforge:
								this.LoadItemReforge(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemreforgeexp:
								this.LoadItemReforgeExp(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemcraft:
								this.LoadItemCraft(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemcraftprice:
								this.LoadItemCraftPrice(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itempolishing:
								this.LoadItemPolishing(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itempolishingprice:
								this.LoadItemPolishingPrice(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemmaking:
								this.LoadItemMaking(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.itemmakingrecipe:
								this.LoadItemMakingRecipe(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemmakinggroup:
								this.LoadItemMakingGroup(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemdecompose:
								this.LoadItemDecompose(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemalchemy:
								this.LoadItemAlchemy(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemdescent:
								this.LoadItemDescent(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.itemlimit:
								this.LoadItemLimit(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.itembox:
								this.LoadItemBox(Reader);
								break;

							case EDATA_IN_ASSET_NAME.itemgacha:
								this.LoadItemGacha(Reader);
								break;

							case EDATA_IN_ASSET_NAME.pointdef:
								this.LoadPointDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.pointuse:
								this.LoadPointUse(Reader);
								break;

							case EDATA_IN_ASSET_NAME.maxpointlist:
								this.LoadMaxPointTable(Reader);
								break;

							case EDATA_IN_ASSET_NAME.bootydef:
								this.LoadBootyDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.bootyexptable:
								this.LoadBootyExpTable(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.bootyexppricetable:
								this.LoadBootyExpPrice(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.characterdef:
								this.LoadCharacterDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.characterdefault:
								this.LoadCharacterDefault(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.monsterdef:
								this.LoadMonsterDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcdef:
								this.LoadNpcDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfunclist:
								this.LoadNpcFuncList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfriendship:
								this.LoadNpcFriendship(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfriendshipInfo:
								this.LoadNpcFriendshipInfo(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfriendshipgift:
								this.LoadNpcFriendshipGiftList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfriendshipgiftamount:
								this.LoadNpcFriendshipGiftAmountList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.npcfriendshipreward:
								this.LoadNpcFriendshipRewardList(Reader);
								break;

							case EDATA_IN_ASSET_NAME.npcportal:
								this.LoadNpcPortalDef(Reader);
								break;

							case EDATA_IN_ASSET_NAME.fieldportaldef:
								this.LoadFieldPortalDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.questdef:
								this.LoadQuestDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.questprocess:
								this.LoadQuestProcess(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.questreward:
								this.LoadQuestRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.achievedef:
								this.LoadAchieveDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.achieveprocess:
								this.LoadAchieveProcess(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.achievereward:
								this.LoadAchieveRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.skilldef:
								this.LoadSkillDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.skillaction:
								this.LoadSkillAction(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.skilllearn:
								this.LoadSkillLearn(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.linkskilllist:
								this.LoadLinkSkillList(Reader);
								break;

							case EDATA_IN_ASSET_NAME.fielddef:
								this.LoadFieldDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.fieldmodeldef:
								this.LoadFieldModelDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.regendef:
								this.LoadRegenDef(Reader);
								break;

							case EDATA_IN_ASSET_NAME.indundef:
								this.LoadIndunDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunreward:
								this.LoadIndunRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunrewardprice:
								this.LoadIndunRewardPriceList(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.indunclearcountreward:
								this.LoadIndunClearCountRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunlevreward:
								this.LoadIndunLevRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunclearreward:
								this.LoadIndunClearReward(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunlevclearreward:
								this.LoadIndunLevClearReward(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.indunregen:
								this.LoadIndunRegenList(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.indunmission:
								this.LoadIndunMission(Reader);
								break;

							case EDATA_IN_ASSET_NAME.transformdef:
								this.LoadTransformDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.transformExdef:
								this.LoadTransformExDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.transformskilldef:
								this.LoadTransformSkillDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guildlev:
								this.LoadGuildLev(Reader);
								break;

							case EDATA_IN_ASSET_NAME.guildpermit:
								this.LoadGuildPermit(Reader);
								break;

							case EDATA_IN_ASSET_NAME.createguild:
								this.LoadCreateGuild(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guildevent:
								this.LoadGuildEvent(Reader);
								break;

							case EDATA_IN_ASSET_NAME.guildcontrib:
								this.LoadGuildContrib(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guildcontribreward:
								this.LoadGuildContribReward(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guildskill:
								this.LoadGuildSkill(Reader);
								break;

							case EDATA_IN_ASSET_NAME.guildboss:
								this.LoadGuildBoss(Reader);
								break;

							// The three race level assets all feed one race-keyed table, and the
							// three class level assets the class-keyed table, each passing the
							// enum value its asset belongs to.
							case EDATA_IN_ASSET_NAME.beastlevdef:
								this.LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_BEAST, Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.elflevdef:
								this.LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_ELF, Reader);
								break;

							case EDATA_IN_ASSET_NAME.humanlevdef:
								this.LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.fighterlevdef:
								this.LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER, Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.magicianlevdef:
								this.LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN, Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.rangerlevdef:
								this.LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER, Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.wingdef:
								this.LoadWingDef(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.wingability:
								this.LoadWingAbilityList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.territorydef:
								this.LoadTerritoryList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.territorymateriallist:
								this.LoadTerritoryMaterialList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.territoryrewardlist:
								this.LoadTerritoryRewardList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guidedef:
								this.LoadGuideDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.guideobjlist:
								this.LoadGuideObjList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.cutscenedef:
								this.LoadCutSceneDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.attenddef:
								this.LoadAttendDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.attendrewardlist:
								this.LoadAttendRewardList(Reader);
								break;

							case EDATA_IN_ASSET_NAME.invenexpanddef:
								this.LoadInvenExpandDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.arenaevent:
								this.LoadArenaEventDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.arenaeventrankingreward:
								this.LoadArenaEventRankingReward(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.cashshopdef:
								this.LoadCashShopList(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.cashshopcategoryevent:
								this.LoadCashShopCategoryEventList(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.cashproduct:
								this.LoadCashProduct(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.cashproductitemlist :
								this.LoadCashProductItemList(Reader);
								break;
							
							case EDATA_IN_ASSET_NAME.cashpurchaselogname:
								this.LoadCashPurchaselogName(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.cashpurchaseguiding:
								this.LoadCashPurchaseGuiding(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.contentslimitdef:
								this.LoadContentsLimitDef(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.filterworddef:
								this.LoadFilterwordDef(Reader);
								break;

							case EDATA_IN_ASSET_NAME.characterevent:
								this.LoadCharacterEvent(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.charactereventrewardlist:
								this.LoadCharacterEventReward(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.characterexpprice:
								this.LoadCharacterExpPrice(Reader);
								break;
								
							case EDATA_IN_ASSET_NAME.countrydef:
								this.LoadCountryDef(Reader);
								break;
								
							// Names with no case are read and dropped here, yet Complete below
							// still counts them.
							default : break;
							}
						}
					}

                    // Runs only after the reader and stream are disposed. If a Load method throws,
                    // this call is not reached.
                    Complete();
				}
				else
				{
                    // A missing or wrong-type asset is only logged, and no Complete call is made
                    // for it.
                    Debug.LogError("TextAsset == null " + inAssetName);
				}
                });
		}
		
		/// <summary>
		/// Same flow as LoadAssetDataBinary, but it uses the common data bundle and a StreamReader
		/// for the tab-separated tables. An unknown name logs a warning and still counts.
		/// </summary>
		private void LoadAssetCommonData(EDATA_IN_COMMON_ASSET_NAME inAssetName, Action Complete)
		{
			IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonDataBundleName, inAssetName.ToString(), res =>
			{
				TextAsset Asset = res as TextAsset;
				if(Asset != null)
				{
					using (MemoryStream MStream = new MemoryStream(Asset.bytes))
					{
						using (StreamReader Reader = new StreamReader(MStream))
						{
							switch (inAssetName)
							{
							case EDATA_IN_COMMON_ASSET_NAME.animationdef:
								this.LoadAnimationDef(Reader);
								break;
								
							case EDATA_IN_COMMON_ASSET_NAME.atlasfilelist:
								this.LoadAtlasFileList(Reader);
								break;
								
							case EDATA_IN_COMMON_ASSET_NAME.filelist:
								this.LoadFileList(Reader);
								break;
								
							case EDATA_IN_COMMON_ASSET_NAME.modelfilelist:
								this.LoadModelFileList(Reader);
								break;
								
							case EDATA_IN_COMMON_ASSET_NAME.modellist:
								this.LoadModelList(Reader);
								break;
								
							default : 
								Debug.LogWarning("Out of Range");
								break;
							}
						}
					}

                    Complete();
				}
				else
				{
                    Debug.LogError("TextAsset == null " + inAssetName);
				}
                });
		}

		/// <summary>
		/// 지역에 따라서 데이터 로드
		/// </summary>
		public void LoadAssetDynamicRegendata(string AssetName, bool Add)
		{
			// Reads a regen data asset from the dynamic bundle by name. After parsing, that
			// asset's bundle entry is unloaded.
			IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, AssetName, res =>
			{
				TextAsset Asset = res as TextAsset;
				if(Asset != null)
				{
					using (MemoryStream MStream = new MemoryStream(Asset.bytes))
					{
						using (BinaryReader Reader = new BinaryReader(MStream))
						{
							// Add false means replace, so bClear makes LoadRegenDataDef drop the
							// current regen data before reading.
							bool bClear = false;
							if (!Add)
							{
								bClear = true;
							}
							this.LoadRegenDataDef(Reader, bClear);
						}
					}
					
					IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, AssetName);
				}
				else
				{
					Debug.LogWarning("TextAsset == null : " + AssetName);
				}
                });
		}
		
		/// <summary>
		/// 국가에 따라서 데이터 로드
		/// </summary>
		public void LoadAssetDynamicText(EDATA_IN_ASSET_NAME AssetName, ELANGUAGE_TYPE Type)
		{
			// Builds the asset name as the enum name plus a language suffix, so gametextlist with
			// Korean becomes "gametextlist_kor". An unknown language logs a warning and uses the
			// English suffix.
			string strAssetName	= null;
	
			switch (Type) 
			{
			case ELANGUAGE_TYPE.kor:
				strAssetName = string.Format("{0}_kor", AssetName.ToString ());
				break;
			case ELANGUAGE_TYPE.jpn:
				strAssetName = string.Format("{0}_jpn", AssetName.ToString ());
				break;
			case ELANGUAGE_TYPE.eng:
				strAssetName = string.Format("{0}_eng", AssetName.ToString ());
				break;
			case ELANGUAGE_TYPE.deu:
				strAssetName = string.Format("{0}_deu", AssetName.ToString ());
				break;
			case ELANGUAGE_TYPE.fra:
				strAssetName = string.Format("{0}_fra", AssetName.ToString ());
				break;
			default:
				Debug.LogWarning("LoadAssetDynamicText1 - Out of Range");
				strAssetName = string.Format("{0}_eng", AssetName.ToString ());
				break;
			}

			if (strAssetName == null)
			{
				return;
			}
				
			// Each text loader clears its own table before parsing, so this replaces the table's
			// contents instead of merging with them.
			IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, strAssetName, res =>
			{
				TextAsset Asset = res as TextAsset;
				if(Asset != null)
				{
					using (MemoryStream MStream = new MemoryStream(Asset.bytes))
					{
						using (StreamReader Reader = new StreamReader(MStream))
						{
							switch (AssetName)
							{
							case EDATA_IN_ASSET_NAME.nametextlist:
								this.LoadNameTextList(Reader);
								break;
							case EDATA_IN_ASSET_NAME.gametextlist:
								this.LoadGameTextList(Reader);
								break;
							case EDATA_IN_ASSET_NAME.interfacetextlist:
								this.LoadInterFaceTextList(Reader);
								break;
							case EDATA_IN_ASSET_NAME.errortextlist:
								this.LoadErrorTextList(Reader);
								break;
							case EDATA_IN_ASSET_NAME.loadinginfolist:
								this.LoadLoadingInfoList(Reader);
								break;
								
							default : 
								Debug.LogWarning("LoadAssetDynamicText2 - Out of Range");
								break;
							}
						}
					}
					// Unloaded only after parsing, and only when the asset was found.
					IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, strAssetName);
				}
				else
				{
					Debug.LogWarning("TextAsset == null : " + AssetName);
				}
				});
		}
		
		/// <summary>
		/// Requests all five text tables for the selected language. Each request completes on its
		/// own, with no shared counter.
		/// </summary>
		public void LoadAssetDynamicText_All()
		{
			LoadAssetDynamicText(EDATA_IN_ASSET_NAME.nametextlist, GlobalLocal.SelectLanguage);
			LoadAssetDynamicText(EDATA_IN_ASSET_NAME.gametextlist, GlobalLocal.SelectLanguage);
			LoadAssetDynamicText(EDATA_IN_ASSET_NAME.interfacetextlist, GlobalLocal.SelectLanguage);
			LoadAssetDynamicText(EDATA_IN_ASSET_NAME.errortextlist, GlobalLocal.SelectLanguage);
			LoadAssetDynamicText(EDATA_IN_ASSET_NAME.loadinginfolist, GlobalLocal.SelectLanguage);
		}
		
		/// <summary>
		/// Builds the localized asset name in the same way as LoadAssetDynamicText, and hands the
		/// raw text, which TextAsset.ToString returns, to LoadCallBack without parsing it. The
		/// asset is unloaded afterwards, and a null callback only skips the hand-off.
		/// </summary>
		public void LoadAssetDynamicTOS_Text(string AssetName, ELANGUAGE_TYPE Type, Action<string> LoadCallBack)
		{
			string strAssetName	= null;
	
			switch (Type) 
			{
			case ELANGUAGE_TYPE.kor:
				strAssetName = string.Format("{0}_kor", AssetName);
				break;
			case ELANGUAGE_TYPE.jpn:
				strAssetName = string.Format("{0}_jpn", AssetName);
				break;
			case ELANGUAGE_TYPE.eng:
				strAssetName = string.Format("{0}_eng", AssetName);
				break;
			case ELANGUAGE_TYPE.deu:
				strAssetName = string.Format("{0}_deu", AssetName);
				break;
			case ELANGUAGE_TYPE.fra:
				strAssetName = string.Format("{0}_fra", AssetName);
				break;
			default:
				Debug.LogWarning("LoadAssetDynamicTOS_Text - Out of Range");
				strAssetName = string.Format("{0}_eng", AssetName.ToString ());
				break;
			}

			if (strAssetName == null)
			{
				return;
			}

			IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, strAssetName, res =>
			{
				TextAsset Asset = res as TextAsset;
				if(Asset != null)
				{
					if(LoadCallBack != null)
					{
						LoadCallBack(Asset.ToString());
					}
					
					IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, strAssetName);
				}
				else
				{
					Debug.LogWarning("TextAsset == null : " + AssetName);
				}
				});
		}
}
