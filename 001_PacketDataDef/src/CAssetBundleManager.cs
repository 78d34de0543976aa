/*
 * Downloads asset bundles and caches what is loaded from them, inside one MonoBehaviour that stays
 * alive across scenes. Each URL is built from GlobalValue.URLDownload, the folder kept at
 * registration and the file name. Single-asset bundles are registered with AddBundle and served
 * through LoadCache, LoadCacheType or LoadCacheAudio, where one coroutine runs per bundle and
 * callers are gathered in m_DicCallback. They can also go through LoadCacheAsync, whose Task
 * objects queue in m_DicCallbackAsync and are started in turn by NextAsyncTask. Multi-asset
 * bundles are registered with AddBundleSet, stay loaded, and cache the assets taken from them in
 * inAssets. Equipment reference counts and texture marks drive timed coroutines that drop cached
 * objects no longer in use.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public class CAssetBundleManager : MonoBehaviour
{
	private AssetBundleManifest m_AssetBundleManifest;
	/// <summary>
	/// Copied into GlobalValue.ResurceLoadType in Awake, and only by the instance that registers
	/// itself as IGlobal.AssetBundleMgr.
	/// </summary>
	public ERESOURCE_LOAD_TYPE m_ResourceLoadType;
	private string m_ErrorText;
	/// <summary>
	/// Holds the bundle from the latest successful scene load. A new scene load first unloads the
	/// previous bundle with Unload(false), so objects already taken from it survive, and
	/// UnloadAssetBundleScene releases it.
	/// </summary>
	private AssetBundle LoadAssetBundle;
	/// <summary>
	/// Set when RemoveEquipmentREF starts Co_UpdateEquipmentREF and cleared when that coroutine
	/// breaks out of its loop, so at most one instance of it runs at a time.
	/// </summary>
	private bool m_bCo_UpdateREF;
	/// <summary>
	/// Set by Co_UpdateEquipmentREF on a pass that sees 32 or more entries. The next pass with
	/// fewer than 32 entries then makes one check and may end the coroutine.
	/// </summary>
	private bool m_EndCheck;
	/// <summary>
	/// Run by CollectMarkTexture after every flag has been reset and before the sweep, so it must
	/// call MarkTexture for each atlas still in use; atlases it does not mark are released.
	/// </summary>
	private Action m_MarkCollectCallback;
	/// <summary>
	/// Guards StartMarkTexture and StopMarkTexture so the texture-mark coroutine is started at most
	/// once and stopped only while it runs.
	/// </summary>
	private bool m_StartUpdateTextureMark;

	/// <summary>
	/// Keyed by file name without its folder, which is kept in the value's URL field. The value is
	/// a struct, so every change to a looked-up copy must be written back with the indexer.
	/// </summary>
	private Dictionary<string, SAssetBundleRef> m_DicAssetBundles = new Dictionary<string, SAssetBundleRef>();
	/// <summary>
	/// One entry for each bundle a coroutine is downloading for LoadCache, LoadCacheType or
	/// LoadCacheAudio. Later requests for the same bundle add their callbacks here, and the
	/// coroutine removes the entry after calling them all.
	/// </summary>
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallback = new Dictionary<string, SAssetBundleTaskCallback>();
	/// <summary>
	/// Entries for LoadCacheAsync requests, each with its Task, callbacks and pending web request.
	/// Any entry at all makes IsLoadingAssets report true.
	/// </summary>
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallbackAsync = new Dictionary<string, SAssetBundleTaskCallback>();
	/// <summary>
	/// Names that NextAsyncTask tries first. A name is removed when it is tried, whether or not its
	/// task could be started.
	/// </summary>
	private HashSet<string> m_HashPriorityLoad = new HashSet<string>();
	/// <summary>
	/// Bundles holding many assets, keyed by file name. Once downloaded, a bundle stays loaded so
	/// that single assets can be taken from it on demand.
	/// </summary>
	private Dictionary<string, SAssetBundleSet> m_DicAssetBundleSets = new Dictionary<string, SAssetBundleSet>();
	/// <summary>
	/// Named-asset requests made while a set bundle is still downloading. The download callback
	/// replays them once the bundle is in place and removes the list.
	/// </summary>
	private Dictionary<string, List<SAssetBundleSetAsync>> m_DicPreloadAssetBundleSet = new Dictionary<string, List<SAssetBundleSetAsync>>();
	/// <summary>
	/// Keyed by the asset name inside the set, not by the bundle name, so requests for the same
	/// asset name share one task and one callback list.
	/// </summary>
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallbackSetAsync = new Dictionary<string, SAssetBundleTaskCallback>();
	/// <summary>
	/// Keyed by an id and a gender pair. REF counts users, and RefTime records Time.time when REF
	/// reached zero, which is the value the eviction coroutine measures against m_REFLifeTime.
	/// </summary>
	private Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF> m_DicEquipmentREF = new Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>();
	/// <summary>
	/// Atlas id mapped to whether it was marked during the current collection round.
	/// </summary>
	private Dictionary<uint, bool> m_DicMarkTexture = new Dictionary<uint, bool>();
	/// <summary>
	/// Sound ids whose bundles ReleaseAllSoundREF releases together; the set holds no duplicates.
	/// </summary>
	private HashSet<uint> m_HashSoundREF = new HashSet<uint>();
	/// <summary>
	/// Only membership is ever tested, so the stack order does not matter. The entries are full
	/// paths with their folder, unlike the dictionary keys, which are bare file names.
	/// </summary>
	private Stack<string> m_StackIsAssetBundleSet = new Stack<string>();

	/// <summary>
	/// Both values are rewritten by Co_UpdateEquipmentREF as the entry count changes, and are set
	/// back to 1 and 120 when it ends. The inspector value of m_UpdateREFTime only sets the
	/// coroutine's first wait.
	/// </summary>
	public float m_UpdateREFTime = 1.0f;
	public float m_REFLifeTime = 120.0f;

	/// <summary>
	/// Reusable scratch lists. Keys are gathered while a dictionary is enumerated and changed only
	/// after the loop, because changing a Dictionary during enumeration makes the enumerator throw.
	/// Both lists are cleared after each use.
	/// </summary>
	private List<KeyValuePair<uint, ECHARACTER_GENDER>> RemoveList = new List<KeyValuePair<uint, ECHARACTER_GENDER>>();
	private List<uint> MarkTextureRemoveList = new List<uint>();

	public AssetBundleManifest AssetBundleManifestObject
	{
		get { return m_AssetBundleManifest; }
		set { m_AssetBundleManifest = value; }
	}

	/// <summary>
	/// Stack.Contains is a linear scan and compares the whole path string, so the caller must pass
	/// the folder-qualified path as pushed in Awake.
	/// </summary>
	public bool IsAssetBundleSet( string AssetBundleName )
	{
		return m_StackIsAssetBundleSet.Contains( AssetBundleName );
	}

	/// <summary>
	/// Only the first instance registers. A later one returns early, so IGlobal.AssetBundleMgr
	/// keeps pointing at the first, which DontDestroyOnLoad carries across scene loads.
	/// </summary>
	private void Awake()
	{
		if( IGlobal.AssetBundleMgr != null )
			return;

		GlobalValue.ResurceLoadType = m_ResourceLoadType;
		IGlobal.AssetBundleMgr = this;
		DontDestroyOnLoad( gameObject );

		m_StackIsAssetBundleSet.Push( "data/cdatafile.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/korea/datafile_kor.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/korea/ddatafile_kor.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/western/datafile_eng.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/western/ddatafile_eng.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/japan/datafile_jpn.unity3d" );
		m_StackIsAssetBundleSet.Push( "data/japan/ddatafile_jpn.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_dm.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_dw.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_em.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_ew.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_hm.unity3d" );
		m_StackIsAssetBundleSet.Push( "unit/character/parts_hw.unity3d" );
		m_StackIsAssetBundleSet.Push( "effect/commonmaterialeffect.unity3d" );
	}

	private void OnDestroy()
	{
		m_DicAssetBundles.Clear();
		m_DicAssetBundleSets.Clear();
	}

	/// <summary>
	/// Reports true while any async entry exists, including one whose task is stopped or waiting in
	/// the queue.
	/// </summary>
	public bool IsLoadingAssets()
	{
		if( m_DicCallbackAsync.Count != 0 )
			return true;

		return false;
	}

	/// <summary>
	/// Counts one completion per call, whatever res is, so a failed load that passes null still
	/// advances the counter. For example, with LoadCntMax 3 the third call reaches 3 &gt;= 3, runs
	/// Complete and clears it so it cannot fire twice.
	/// </summary>
	public void CallbackFieldLoadPreload( Object res )
	{
		IGlobal.LoadCounter.CurLoadCnt++;
		if( IGlobal.LoadCounter.CurLoadCnt >= IGlobal.LoadCounter.LoadCntMax && IGlobal.LoadCounter.Complete != null )
		{
			IGlobal.LoadCounter.Complete();
			IGlobal.LoadCounter.Complete = null;
		}
	}

	public int GetAssetBundleTaskCallbackAsyncCount
	{
		get { return m_DicCallbackAsync.Count; }
	}

	public int GetAssetBundleSetTaskCallbackCount
	{
		get { return m_DicCallbackSetAsync.Count; }
	}

	/// <summary>
	/// The folder is taken up to and including the last slash. For "unit/x/abc.unity3d", URL
	/// becomes "unit/x/" and the key becomes "abc.unity3d"; with no slash the index is -1 and URL
	/// is empty. Dictionary.Add throws on a duplicate file name, even one from another folder.
	/// </summary>
	public void AddBundle( string assetName, uint version, uint crc )
	{
		SAssetBundleRef ABR;
		ABR.version		= version;
		ABR.isLoadAsync	= false;
		int index		= assetName.LastIndexOf( "/" );
		ABR.URL			= assetName.Substring( 0, index + 1 );
		ABR.Obj			= null;
		ABR.crc			= crc;

		string fileName = Path.GetFileName( assetName );
		m_DicAssetBundles.Add( fileName, ABR );
	}

	/// <summary>
	/// A cached object is handed back at once. An unregistered name is logged and the callback is
	/// never called. Otherwise the request joins the download for that bundle, or starts one.
	/// </summary>
	public void LoadCache( string assetName, Action<Object> onLoadCacheComplete )
	{
		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			if( ABR.Obj != null )
			{
				if( onLoadCacheComplete != null )
					onLoadCacheComplete( ABR.Obj );

				return;
			}
		}
		else
		{
			Debug.LogError( "[PatchList.txt] check -> AssetBundle:" + assetName );
			return;
		}

		// Only the first request for a bundle starts Co_Load. Later ones only append to the shared
		// list, so all of them receive the same object when the download ends.
		SAssetBundleTaskCallback TC;
		if( m_DicCallback.TryGetValue( assetName, out TC ) )
		{
			TC.callBacks.Add( onLoadCacheComplete );
		}
		else
		{
			TC.task			= null;
			TC.www			= null;
			TC.callBacks	= new List<Action<Object>>();
			TC.callBacks.Add( onLoadCacheComplete );
			m_DicCallback.Add( assetName, TC );

			StartCoroutine( Co_Load( assetName ) );
		}
	}

	/// <summary>
	/// Follows the same flow as Co_Load but downloads with WWW, which is given no version or crc.
	/// </summary>
	private IEnumerator Co_LoadFromSA( string assetName )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			// With URLDownload "B", URL "unit/x/" and name "abc.unity3d", the path becomes
			// "B/unit/x/abc.unity3d".
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, ABR.URL, assetName );
			WWW www = new WWW( path );
			while( !www.isDone )
				yield return null;

			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				List<Action<Object>> listCallback = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < listCallback.Count ; ++i )
					listCallback[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				// Takes the first name listed in the bundle, so these bundles are expected to hold
				// one asset. An empty bundle would make the index throw.
				string inAssetName = www.assetBundle.GetAllAssetNames()[0];
				ABR.Obj = www.assetBundle.LoadAsset( inAssetName );
				m_DicAssetBundles[assetName] = ABR;

				List<Action<Object>> listCallback = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < listCallback.Count ; ++i )
					listCallback[i]( ABR.Obj );

				m_DicCallback.Remove( assetName );

				// Unload(false) releases the bundle but keeps the loaded object, so ABR.Obj stays
				// valid after this.
				www.assetBundle.Unload( false );
			}

			www.Dispose();
			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	public string GetErrorText()
	{
		return m_ErrorText;
	}

	public void ClearErrorText()
	{
		m_ErrorText = string.Empty;
	}

	/// <summary>
	/// Caching.ready must be true before a cached GetAssetBundle request, which matches the version
	/// and crc against Unity's bundle cache.
	/// </summary>
	private IEnumerator Co_Load( string assetName )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, ABR.URL, assetName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, ABR.version, ABR.crc );
			yield return www.Send();

			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				// Only this exact error string sets m_ErrorText, using patch text 10007 from
				// DataMgr. Callers read it through GetErrorText and reset it with ClearErrorText.
				if( www.error == "Unable to write data" )
					m_ErrorText = IGlobal.DataMgr.GetPatchText( 10007 );

				// The entry added by LoadCache must still exist here. ClearLoadType only empties
				// the list, so callers cleared that way are simply not called.
				List<Action<Object>> listCallback = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < listCallback.Count ; ++i )
					listCallback[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				string inAssetName = DHAB.assetBundle.GetAllAssetNames()[0];
				ABR.Obj = DHAB.assetBundle.LoadAsset( inAssetName );
				// Writes the updated copy back. Without this the next LoadCache would find Obj
				// still null and download again.
				m_DicAssetBundles[assetName] = ABR;

				List<Action<Object>> listCallback = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < listCallback.Count ; ++i )
					listCallback[i]( ABR.Obj );

				m_DicCallback.Remove( assetName );

				DHAB.assetBundle.Unload( false );
			}

			www.Dispose();
			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// The name is only read the next time NextAsyncTask runs; it need not be queued yet, but if it
	/// is not queued then, it is dropped.
	/// </summary>
	public void AddLoadCacheAsyncPriority( string assetname )
	{
		if( m_HashPriorityLoad.Contains( assetname ) == false )
			m_HashPriorityLoad.Add( assetname );
	}

	/// <summary>
	/// Serves a cached object at once and logs and ignores unregistered names. Otherwise it joins
	/// or creates a queued async task. Three states are handled: a download in progress
	/// (isLoadAsync), an existing entry that is idle or stopped, and no entry at all.
	/// </summary>
	public void LoadCacheAsync( string assetName, Action<Object> onLoadCacheAsyncComplete )
	{
		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			if( ABR.Obj != null )
			{
				if( onLoadCacheAsyncComplete != null )
					onLoadCacheAsyncComplete( ABR.Obj );

				return;
			}
		}
		else
		{
			Debug.LogError( "check AssetBundle:" + assetName );
			return;
		}

		// isLoadAsync is set by Co_LoadAsync just before its request is sent and cleared when it
		// ends or is cancelled.
		if( ABR.isLoadAsync )
		{
			SAssetBundleTaskCallback TC;
			if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
			{
				// An empty list means every earlier caller withdrew, so the task is restarted if
				// it is no longer running.
				if( TC.callBacks.Count == 0 )
				{
					TC.callBacks.Add( onLoadCacheAsyncComplete );
					if( !TC.task.Running )
						TC.task.Restart();
				}
				else
				{
					TC.callBacks.Add( onLoadCacheAsyncComplete );
				}
			}
			else
			{
				// The flag is set but there is no queued entry, so the caller gets null at once
				// rather than waiting.
				Debug.LogWarning( "LoadCacheAsync... isLoadAsync:true... m_DicAsync.Add..." + assetName );

				if( onLoadCacheAsyncComplete != null )
					onLoadCacheAsyncComplete( null );
			}
		}
		else
		{
			SAssetBundleTaskCallback TC;
			if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
			{
				// An entry with neither a task nor a request gets a new task. That task starts at
				// once only if no other entry's task is running, and otherwise waits for
				// NextAsyncTask.
				if( TC.task == null && TC.www == null )
				{
					bool autoStart = true;
					foreach( KeyValuePair<string, SAssetBundleTaskCallback> pair in m_DicCallbackAsync )
					{
						if( pair.Value.task != null && pair.Value.task.Running )
							autoStart = false;
					}

					Debug.LogWarning( string.Format( "LoadCacheAsynce... Not Complete... task is null... AssetName: {0} autoStart: {1} <<<<<<<<<<<<<<", assetName, autoStart ) );

					// The task's Finished handler is EventLoadCacheAsyncFinished, which removes
					// finished entries and starts the next queued task.
					TC.task			= new Task( assetName, Co_LoadAsync( assetName ), autoStart );
					TC.task.Finished= EventLoadCacheAsyncFinished;
					TC.callBacks.Add( onLoadCacheAsyncComplete );
					TC.www			= null;
					m_DicCallbackAsync[assetName] = TC;
				}
				else if( TC.task.Running )
				{
					if( TC.callBacks.Count == 0 )
						Debug.LogWarning( "LoadCacheAsync... Async.callBacks.Count == 0... AssetName: " + assetName );

					TC.callBacks.Add( onLoadCacheAsyncComplete );
				}
				else
				{
					// The task exists but has stopped, so the caller is added and the task is
					// restarted.
					TC.callBacks.Add( onLoadCacheAsyncComplete );
					TC.task.Restart();
				}
			}
			else
			{
				// Only the first request made while the queue is empty starts at once. For
				// example, calls for A, B and C in a row start A; B and C wait until A finishes
				// and NextAsyncTask picks the next one that is not running.
				bool autoStart = m_DicCallbackAsync.Count == 0;

				TC.task			= new Task( assetName, Co_LoadAsync( assetName ), autoStart );
				TC.task.Finished= EventLoadCacheAsyncFinished;
				TC.callBacks	= new List<Action<Object>>();
				TC.callBacks.Add( onLoadCacheAsyncComplete );
				TC.www			= null;
				m_DicCallbackAsync.Add( assetName, TC );
			}
		}
	}

	/// <summary>
	/// Handler for a finished async task. In the manual case it disposes a pending request,
	/// unloading its bundle if the download had completed, and clears the isLoadAsync flag. In both
	/// cases the entry is removed only when no callbacks remain, and the next queued task is always
	/// started afterwards.
	/// </summary>
	private void EventLoadCacheAsyncFinished( string assetName, bool manual )
	{
		if( m_DicCallbackAsync.ContainsKey( assetName ) )
		{
			SAssetBundleTaskCallback TC = m_DicCallbackAsync[assetName];
			if( manual )
			{
				if( TC.www != null )
				{
					if( TC.www.isDone )
					{
						DownloadHandlerAssetBundle DHAB = TC.www.downloadHandler as DownloadHandlerAssetBundle;
						if( DHAB != null && DHAB.assetBundle != null )
							DHAB.assetBundle.Unload( false );
					}

					TC.www.Dispose();
					TC.www = null;
				}

				// Callers still listed keep the entry alive, so a later LoadCacheAsync can restart
				// its task.
				if( TC.callBacks.Count == 0 )
				{
					m_DicCallbackAsync.Remove( assetName );
					TC.task = null;
				}
				else
				{
					Debug.LogWarning( string.Format( "TC callBacks:{0} {1}", assetName, TC.callBacks.Count ) );
				}

				SAssetBundleRef ABR;
				if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) && ABR.isLoadAsync )
				{
					ABR.isLoadAsync = false;
					m_DicAssetBundles[assetName] = ABR;
				}
			}
			else
			{
				// After a normal run, Co_LoadAsync has already cleared the callback list, so the
				// usual result is that the entry is removed; a non-empty list is kept and logged.
				if( TC.callBacks.Count == 0 )
				{
					TC.task = null;
					m_DicCallbackAsync.Remove( assetName );
				}
				else
				{
					SAssetBundleRef ABR;
					if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
						Debug.LogWarning( string.Format( "Success... TC callBacks:{0} {1} ABR.isLoadAsync:{2}", assetName, TC.callBacks.Count, ABR.isLoadAsync ) );
					else
						Debug.LogWarning( string.Format( "Success... TC callBacks:{0} {1}", assetName, TC.callBacks.Count ) );
				}
			}
		}
		else
		{
			Debug.LogWarning( "EventLoadCacheAsyncFinished... Key: " + assetName );
		}

		NextAsyncTask();
	}

	/// <summary>
	/// First tries one name from the priority set. HashSet order is unspecified, so any one may
	/// come first, and it is dropped whether or not it could start. Then the first entry whose task
	/// is not running is started; running ones are skipped, so several tasks can run at once. An
	/// entry with a null task is removed and the method calls itself again.
	/// </summary>
	private void NextAsyncTask()
	{
		if( m_DicCallbackAsync.Count == 0 )
			return;

		if( m_HashPriorityLoad.Count != 0 )
		{
			HashSet<string>.Enumerator priorityEnumerator = m_HashPriorityLoad.GetEnumerator();
			if( priorityEnumerator.MoveNext() )
			{
				string priorityName = priorityEnumerator.Current;

				SAssetBundleTaskCallback TC;
				if( m_DicCallbackAsync.TryGetValue( priorityName, out TC ) && TC.task != null && !TC.task.Running )
				{
					TC.task.Start();
					m_HashPriorityLoad.Remove( priorityName );
					return;
				}

				m_HashPriorityLoad.Remove( priorityName );
			}
		}

		bool bRemoved = false;
		foreach( KeyValuePair<string, SAssetBundleTaskCallback> pair in m_DicCallbackAsync )
		{
			if( pair.Value.task != null )
			{
				if( !pair.Value.task.Running )
				{
					pair.Value.task.Start();
					// The break right after Start or Remove keeps the foreach from continuing over
					// a dictionary that has just changed.
					break;
				}
			}
			else
			{
				Debug.Log( "task == null m_DicCallbackAsync.Remove: assetName:" + pair.Key );
				m_DicCallbackAsync.Remove( pair.Key );
				bRemoved = true;
				break;
			}
		}

		if( bRemoved )
			NextAsyncTask();
	}

	/// <summary>
	/// Withdraws one caller. The download is cancelled only when no callbacks remain. A running
	/// task is only stopped here and its entry stays; an idle one is cleaned up fully, with its
	/// request disposed, its flag reset and its entry removed.
	/// </summary>
	public void StopCacheAsync( string assetName, Action<Object> callback )
	{
		if( m_HashPriorityLoad.Count != 0 && m_HashPriorityLoad.Contains( assetName ) )
			m_HashPriorityLoad.Remove( assetName );

		if( m_DicCallbackAsync.ContainsKey( assetName ) == false )
			return;

		SAssetBundleTaskCallback TC = m_DicCallbackAsync[assetName];
		if( TC.task == null )
			return;

		TC.callBacks.Remove( callback );
		if( TC.callBacks.Count != 0 )
			return;

		// The indexer throws for unknown names. Async entries are only created after the name was
		// found in m_DicAssetBundles.
		SAssetBundleRef ABR = m_DicAssetBundles[assetName];
		if( TC.task.Running )
		{
			TC.task.Stop();
		}
		else
		{
			TC.task = null;

			if( TC.www != null )
			{
				if( TC.www.isDone )
				{
					DownloadHandlerAssetBundle DHAB = TC.www.downloadHandler as DownloadHandlerAssetBundle;
					if( DHAB != null && DHAB.assetBundle != null )
						DHAB.assetBundle.Unload( false );
				}

				TC.www.Dispose();
				TC.www = null;
			}

			if( ABR.isLoadAsync )
			{
				Debug.LogWarning( "StopCacheAsync... TC.task == nul isLoadAsync == true. assetName:" + assetName );
				ABR.isLoadAsync = false;
				m_DicAssetBundles[assetName] = ABR;
			}

			if( !m_DicCallbackAsync.Remove( assetName ) )
				Debug.LogWarning( "Remove Faild... Assetname:" + assetName );
		}
	}

	/// <summary>
	/// Runs inside a Task. The flag and the request are stored before sending, so a stop or finish
	/// handler can dispose the request mid-download. TC is a struct copy, but its callBacks list is
	/// the same object as the one in the dictionary, so callers added during the download are still
	/// called here.
	/// </summary>
	private IEnumerator Co_LoadAsync( string assetName )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, ABR.URL, assetName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, ABR.version, ABR.crc );

			// Marks the download as in flight, so LoadCacheAsync sends new callers into the
			// isLoadAsync branch.
			ABR.isLoadAsync = true;
			m_DicAssetBundles[assetName] = ABR;

			SAssetBundleTaskCallback TC;
			bool bDicAsync = m_DicCallbackAsync.TryGetValue( assetName, out TC );
			if( bDicAsync )
			{
				TC.www = www;
				m_DicCallbackAsync[assetName] = TC;
			}

			yield return www.Send();

			if( www.error != null )
			{
				Debug.LogWarning( string.Format( "{0} assetName:{1} ABR.isLoadAsync:{2}", www.error, assetName, ABR.isLoadAsync ) );

				ABR.isLoadAsync = false;
				m_DicAssetBundles[assetName] = ABR;

				if( www.error == "Unable to write data" )
					m_ErrorText = IGlobal.DataMgr.GetPatchText( 10007 );

				if( bDicAsync )
				{
					Debug.LogWarning( "www.error != null callBacks count:" + TC.callBacks.Count );

					List<Action<Object>> listCallback = TC.callBacks;
					for( int i = 0 ; i < listCallback.Count ; ++i )
						listCallback[i]( null );

					TC.callBacks.Clear();
				}
			}
			else
			{
				// The asset is looked up by the bundle's file name without its extension and
				// loaded as a GameObject. For "abc.unity3d" the asset "abc" is loaded, unlike
				// Co_Load, which takes the first listed name.
				string inAssetName = Path.GetFileNameWithoutExtension( assetName );
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				AssetBundleRequest ABRequest = DHAB.assetBundle.LoadAssetAsync( inAssetName, typeof( GameObject ) );
				while( ABRequest.isDone == false )
					yield return ABRequest;

				Object asset = ABRequest.asset;
				// Obj here comes from the copy taken when the coroutine began, so a cached object
				// on that copy wins over the newly loaded one.
				if( ABR.Obj != null )
				{
					Debug.LogWarning( "Co_LoadAsync... End... ABR.Obj != null assetName: " + assetName );
					asset = ABR.Obj;
				}
				else if( asset != null )
				{
					ABR.Obj = asset;
				}

				if( bDicAsync )
				{
					for( int i = 0 ; i < TC.callBacks.Count ; ++i )
						TC.callBacks[i]( asset );

					TC.callBacks.Clear();
					TC.www = null;
				}

				// Clears the flag and stores Obj in one write-back. Unload(false) then keeps the
				// loaded asset alive.
				ABR.isLoadAsync = false;
				m_DicAssetBundles[assetName] = ABR;

				DHAB.assetBundle.Unload( false );
			}

			www.Dispose();
			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Each call starts its own download; scene requests are not gathered like object loads.
	/// </summary>
	public void LoadCacheScene( string sceneName, Action<float> onLoadProgress, Action<bool> OnLoadCacheLevel )
	{
		StartCoroutine( Co_LoadScene( sceneName, onLoadProgress, OnLoadCacheLevel ) );
	}

	/// <summary>
	/// Follows the same flow as Co_LoadScene, using WWW without a version or crc.
	/// </summary>
	private IEnumerator Co_LoadSceneFromSA( string assetName, Action<float> onLoadProgress, Action<bool> OnLoadCacheLevel )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, ABR.URL, assetName );
			WWW www = new WWW( path );
			while( !www.isDone )
			{
				if( onLoadProgress != null )
					onLoadProgress( www.progress );

				yield return null;
			}

			if( www.error != null )
			{
				Debug.Log( www.error );
				OnLoadCacheLevel( false );
			}
			else
			{
				if( LoadAssetBundle != null )
					LoadAssetBundle.Unload( false );

				LoadAssetBundle = www.assetBundle;
				OnLoadCacheLevel( true );
			}

			www.Dispose();
			www = null;
		}
		else
		{
			OnLoadCacheLevel( true );
			Debug.LogWarning( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Polls isDone each frame so onLoadProgress receives downloadProgress. On success the bundle
	/// is kept loaded in LoadAssetBundle rather than unloaded, and the previous scene bundle is
	/// released first. An unregistered name is reported as success, with a warning.
	/// </summary>
	private IEnumerator Co_LoadScene( string assetName, Action<float> onLoadProgress, Action<bool> OnLoadCacheLevel )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, ABR.URL, assetName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, ABR.version, ABR.crc );
			www.Send();
			while( !www.isDone )
			{
				if( onLoadProgress != null )
					onLoadProgress( www.downloadProgress );

				yield return null;
			}

			if( www.error != null )
			{
				Debug.Log( www.error );
				OnLoadCacheLevel( false );
			}
			else
			{
				if( LoadAssetBundle != null )
					LoadAssetBundle.Unload( false );

				LoadAssetBundle = ( (DownloadHandlerAssetBundle)www.downloadHandler ).assetBundle;
				OnLoadCacheLevel( true );
			}

			www.Dispose();
			www = null;
		}
		else
		{
			OnLoadCacheLevel( true );
			Debug.LogWarning( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Unload(false) keeps objects already taken from the scene bundle and only frees the bundle.
	/// </summary>
	public void UnloadAssetBundleScene()
	{
		if( LoadAssetBundle == null )
			return;

		LoadAssetBundle.Unload( false );
		LoadAssetBundle = null;
	}

	/// <summary>
	/// Drops a cached object only when no async entry exists for the name; any queued entry, even
	/// an idle empty one, returns false and changes nothing. A registered name returns true even
	/// when nothing was cached. Co_UpdateEquipmentREF deletes a reference entry only when this
	/// returns true.
	/// </summary>
	public bool ReleaseCallbackAsync( string assetName )
	{
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
		{
			if( TC.task != null )
			{
				Debug.LogWarning( "ReleaseCallbackAsync.... ABRA.task... != null assetName:" + assetName );
				return false;
			}

			if( TC.callBacks != null && TC.callBacks.Count != 0 )
			{
				Debug.LogWarning( "Wait... callBacks count != 0 assetName:" + assetName );
				return false;
			}

			return false;
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue( assetName, out ABR ) )
		{
			if( ABR.Obj != null )
			{
				ABR.Obj = null;
				m_DicAssetBundles[assetName] = ABR;
			}

			return true;
		}

		Debug.LogWarning( "Unload... Search not Found... Key:" + assetName );
		return false;
	}

	/// <summary>
	/// Uses the same key rule as AddBundle. Each set gets its own inAssets dictionary, and a
	/// duplicate file name makes Dictionary.Add throw.
	/// </summary>
	public void AddBundleSet( string assetName, uint version, uint crc )
	{
		SAssetBundleSet ABS;
		ABS.crc			= crc;
		ABS.version		= version;
		int index		= assetName.LastIndexOf( "/" );
		ABS.URL			= assetName.Substring( 0, index + 1 );
		ABS.assetBundle	= null;
		ABS.inAssets	= new Dictionary<string, Object>();

		string fileName = Path.GetFileName( assetName );
		m_DicAssetBundleSets.Add( fileName, ABS );
	}

	/// <summary>
	/// When the set is not loaded: an empty asset name only starts the download, while a named
	/// request is queued until the single download for the bundle ends. When the set is loaded,
	/// assets come from inAssets or from a synchronous LoadAsset that is then cached.
	/// </summary>
	public void LoadSetCache( string bundleName, string inAssetName, Action<Object> onLoadCacheComplete )
	{
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle == null )
			{
				// The callback is given straight to Co_LoadSet, so it receives null on success and
				// the manager itself on failure.
				if( string.IsNullOrEmpty( inAssetName ) )
				{
					StartCoroutine( Co_LoadSet( bundleName, onLoadCacheComplete ));
				}	
				else
				{
					// A download is already pending, so the request only joins the queue.
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( ABSA );
					}
					else
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheComplete;
					
						List<SAssetBundleSetAsync> SAssetBundleList = new List<SAssetBundleSetAsync>();
						SAssetBundleList.Add( ABSA );
						m_DicPreloadAssetBundleSet.Add( bundleName, SAssetBundleList );

						StartCoroutine( Co_LoadSet( bundleName, delegate( Object obj )
								{
									// A non-null obj is the error marker from Co_LoadSet, and
									// every queued caller is then told null.
									if( obj != null )
									{
										List<SAssetBundleSetAsync> failedList = m_DicPreloadAssetBundleSet[bundleName];
										m_DicPreloadAssetBundleSet.Remove( bundleName );
										for( int i = 0 ; i < failedList.Count ; ++i )
											if( failedList[i].callback != null )
												failedList[i].callback( null );
										return;
									}

									// On success each queued request is replayed through
									// LoadSetCache, which now finds the bundle loaded and takes
									// the cached or synchronous path.
									List<SAssetBundleSetAsync> preloadList = m_DicPreloadAssetBundleSet[bundleName];
									m_DicPreloadAssetBundleSet.Remove( bundleName );

									for( int i = 0 ; i < preloadList.Count ; ++i )
										LoadSetCache( bundleName, preloadList[i].inAssetName, preloadList[i].callback );
								}
							)
						);	
					}
				}
			}
			else
			{
				// A loaded set given no asset name returns null.
				if( string.IsNullOrEmpty( inAssetName ) )
				{
					if( onLoadCacheComplete != null )
						onLoadCacheComplete(null);
					return;
				}
				
				Object asset;
				if( _AssetBundleSet.inAssets.TryGetValue( inAssetName, out asset ) )
				{
					if( onLoadCacheComplete != null )
						onLoadCacheComplete( asset );
				}
				else
				{
					// LoadAsset with no type returns the first asset of that name. inAssets is a
					// reference shared by the struct copy, so adding to it needs no write-back.
					asset = _AssetBundleSet.assetBundle.LoadAsset( inAssetName );				
					if( asset == null )
					{				
						Debug.LogWarning( string.Format( "res==null bundleName:{0} inAssetName:{1}", bundleName, inAssetName ) );

						if( onLoadCacheComplete != null )
							onLoadCacheComplete( null );

						return;
					}	

					_AssetBundleSet.inAssets.Add( inAssetName, asset );

					if( onLoadCacheComplete != null )
						onLoadCacheComplete( asset );
				}
			}
		}
		else
		{
			Debug.LogError( "First... PatchSystem -> AssetBundleManager.AddBundleSet() " + bundleName );
		}		
	}

	/// <summary>
	/// Follows the same flow as Co_LoadSet but with WWW and no version or crc, and it reports null
	/// whether the download failed or succeeded.
	/// </summary>
	private IEnumerator Co_LoadSetFromSA( string bundleName, Action<Object> onLoadCacheAssetBundle )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ))
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleSet.URL, bundleName );
			WWW www = new WWW( path );
			yield return www;

			if( www.error != null )
			{
				Debug.Log( www.error );

				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( null );
			}
			else
			{
				_AssetBundleSet.assetBundle = www.assetBundle;
				m_DicAssetBundleSets[bundleName] = _AssetBundleSet;
			
				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( null );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + bundleName );
		}
	}

	/// <summary>
	/// Downloads a set bundle and keeps it loaded. On success the callback gets null; on failure it
	/// gets the manager itself, so a non-null argument is the failure signal that the queue
	/// callbacks test.
	/// </summary>
	private IEnumerator Co_LoadSet( string bundleName, Action<Object> onLoadCacheAssetBundle )
	{
		while( !Caching.ready )
		{
			yield return null;
		}
	
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ))
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleSet.URL, bundleName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, _AssetBundleSet.version, _AssetBundleSet.crc );
			yield return www.Send();

			if( www.error != null )
			{
				Debug.Log( www.error );

				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( this );
			}
			else
			{
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				_AssetBundleSet.assetBundle = DHAB.assetBundle;
				m_DicAssetBundleSets[bundleName] = _AssetBundleSet;
				
				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( null );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + bundleName );
		}
	}

	/// <summary>
	/// Follows LoadSetCache while the bundle is not loaded. Once loaded, an uncached asset is
	/// loaded asynchronously by a Task per asset name, and callers asking for the same name join
	/// its list.
	/// </summary>
	public void LoadSetCacheAsync( string bundleName, string inAssetName, Action<Object> onLoadCacheAsyncComplete )
	{
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle == null )
			{
				if( string.IsNullOrEmpty( inAssetName ) )
				{
					StartCoroutine( Co_LoadSet( bundleName, onLoadCacheAsyncComplete ));
				}	
				else
				{
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheAsyncComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( ABSA );
					}
					else
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheAsyncComplete;
						
						List<SAssetBundleSetAsync> SAssetBundleList = new List<SAssetBundleSetAsync>();
						SAssetBundleList.Add( ABSA );
						m_DicPreloadAssetBundleSet.Add( bundleName, SAssetBundleList );
						
						StartCoroutine( Co_LoadSet( bundleName, delegate( Object obj )
								{
									// On failure every queued caller gets null. On success each
									// one is replayed through LoadSetCacheAsync against the loaded
									// bundle.
									List<SAssetBundleSetAsync> preloadList = m_DicPreloadAssetBundleSet[bundleName];
									m_DicPreloadAssetBundleSet.Remove( bundleName );
									
									if( obj != null )
									{
										for( int i = 0 ; i < preloadList.Count ; ++i )
											if( preloadList[i].callback != null )
												preloadList[i].callback( null );
										return;
									}

									for( int i = 0 ; i < preloadList.Count ; ++i )
									{
										Debug.Log( string.Format( "{0} {1}", bundleName, preloadList[i].inAssetName ) );
										LoadSetCacheAsync( bundleName, preloadList[i].inAssetName, preloadList[i].callback );
									}
								}
							)
						);	
					}
				}
			}
			else
			{
				Object asset;
				if( _AssetBundleSet.inAssets.TryGetValue( inAssetName, out asset ) )
				{
					if( onLoadCacheAsyncComplete != null )
						onLoadCacheAsyncComplete( asset );
				}
				else
				{
					// An existing entry may have had its list set to null by a stop or release, so
					// a new list is made before adding.
					SAssetBundleTaskCallback TC;
					if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
					{
						if( TC.callBacks == null )
							TC.callBacks = new List<Action<Object>>();

						TC.callBacks.Add( onLoadCacheAsyncComplete );
					}		
					else
					{
						// autoStart is true, so set-asset tasks start at once and are not queued
						// through NextAsyncTask as LoadCacheAsync tasks are.
						TC.task			= new Task( inAssetName, Co_LoadSetInAssetAsync(bundleName, inAssetName, _AssetBundleSet.assetBundle ), true );
						TC.task.Finished= EventLoadSetCacheAsyncFinished;
						TC.callBacks	= new List<Action<Object>>();
						TC.callBacks.Add( onLoadCacheAsyncComplete );
	
						m_DicCallbackSetAsync.Add( inAssetName, TC );
					}
				}
			}
		}
		else
		{
			Debug.LogError( "First... PatchSystem -> AssetBundleManager.AddBundleSet() bundleName:" + bundleName );
		}
	}

	/// <summary>
	/// Loads one asset as a GameObject, calls every waiting caller with it (null if absent), then
	/// caches it through the indexer, which overwrites any earlier value. The indexer returns a
	/// struct copy whose inAssets is the shared dictionary, so the cache write persists.
	/// </summary>
	IEnumerator Co_LoadSetInAssetAsync( string bundleName, string inAssetName, AssetBundle AB )
	{
		AssetBundleRequest ABRequest = AB.LoadAssetAsync( inAssetName, typeof( GameObject ) );
		while( ABRequest.isDone == false )
			yield return ABRequest;

		List<Action<Object>> listCallback = m_DicCallbackSetAsync[inAssetName].callBacks;
		for( int i = 0 ; i < listCallback.Count ; ++i )
		{
			listCallback[i]( ABRequest.asset );
		}

		m_DicAssetBundleSets[bundleName].inAssets[inAssetName] = ABRequest.asset;
	}

	/// <summary>
	/// Handler for a finished set-asset task. In the manual case every remaining caller gets null;
	/// in either case the entry is removed so the next request starts a new task.
	/// </summary>
	void EventLoadSetCacheAsyncFinished( string inAssetName, bool manual )
	{
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			if( manual == true )
			{
				for( int i = 0 ; i < TC.callBacks.Count ; ++i )
				{
					TC.callBacks[i]( null );
				}

				TC.callBacks.Clear();
				TC.callBacks = null;
			}
		
			TC.task = null;
			m_DicCallbackSetAsync.Remove( inAssetName );
		}
		else
		{
			Debug.LogWarning( "Key: " + inAssetName );
		}
	}

	/// <summary>
	/// Cancels every caller of this asset silently: the existing comment explains the order, and
	/// the callbacks are dropped without being called.
	/// </summary>
	public void StopCacheSetAsync( string inAssetName )
	{
		Debug.Log( string.Format("StopCacheSetAsync: bundleName:{0}", inAssetName ) );

		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			if( TC.task != null )
			{
				// Finished is cleared before Stop so EventLoadSetCacheAsyncFinished does not run.
				// The entry is then removed from the dictionary.
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
				TC.callBacks.Clear();
				TC.callBacks = null;

				m_DicCallbackSetAsync.Remove( inAssetName );
			}
		}
		else
		{
			Debug.LogWarning( "Key: " + inAssetName );
		}
	}
	
	/// <summary>
	/// Withdraws one caller. When the last one leaves, the task is stopped with its Finished
	/// handler still attached; this method leaves the entry in the dictionary.
	/// </summary>
	public void StopCacheSetAsync( string inAssetName, Action<Object> callback )
	{
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			if( TC.task != null )
			{
				TC.callBacks.Remove( callback );

				if( TC.callBacks.Count == 0 )
				{
					TC.task.Stop();
					TC.callBacks = null;
				}
			}
		}
	}

	//Release CallBackSetAsync && BundleSet
	public void ReleaseBundleSet( string bundleName, string assetName )
	{
		// Cancels any pending set-asset task without calling its callers, then drops the cached
		// asset. The bundle itself stays loaded, so a later request loads the asset from it again.
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( assetName, out TC ) )
		{
			if( TC.task != null )
			{
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
			}

			if( TC.callBacks != null )
			{
				TC.callBacks.Clear();
				TC.callBacks = null;
			}

			m_DicCallbackSetAsync.Remove(assetName);
		}

		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle != null )
			{
				Object obj;
				if( _AssetBundleSet.inAssets.TryGetValue( assetName, out obj ) )
				{
					if( obj != null )
					{
						_AssetBundleSet.inAssets.Remove( assetName );
					}
				}
			}
			else
			{
				Debug.LogError( string.Format( "Unload... assetBundle == null bundleName:{0} assetName:{1}", bundleName, assetName ) );
			}			
		}
		else
		{
			Debug.LogError( string.Format( "Unload... Search not Found... bundleName:{0} assetName:{1}", bundleName, assetName ) );
		}
	}

	/// <summary>
	/// Only clears the cached object reference; the bundle was already unloaded after loading. For
	/// example, a cached "abc.unity3d" returns true once, and a second call returns false because
	/// Obj is then null.
	/// </summary>
	public bool UnloadBundle( string AssetName )
	{
		//Erase GameObject Texture
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( AssetName, out _AssetBundleRef ) )
		{
			if( _AssetBundleRef.Obj != null )
			{
				_AssetBundleRef.Obj = null;
				m_DicAssetBundles[AssetName] = _AssetBundleRef;

				return true;
			}
			else
				return false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Unregisters the bundle, so later loads for this name log an error until AddBundle is called
	/// again.
	/// </summary>
	public void RemoveBundle( string AssetName )
	{
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( AssetName, out _AssetBundleRef ) )
		{
			m_DicAssetBundles.Remove( AssetName );
		}
	}

	//Manual remove bundle && unload all loaded objects
	public void RemoveBundleSet( string bundleName, bool unloadAllLoadedObjects )
	{
		// Unity's Unload(true) also destroys objects already loaded from the bundle, and
		// Unload(false) keeps them. After this the set is unregistered and must be added again
		// before use.
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle != null )
			{
				_AssetBundleSet.assetBundle.Unload( unloadAllLoadedObjects );
				_AssetBundleSet.assetBundle = null;
			}

			_AssetBundleSet.inAssets.Clear();
			m_DicAssetBundleSets.Remove( bundleName );
		}
	}

	/// <summary>
	/// Like RemoveBundleSet, but the registration stays so the set can be downloaded again. The
	/// write-back is needed because assetBundle lives in a struct copy.
	/// </summary>
	public void UnloadBundleSet( string bundleName, bool unloadAllLoadedObjects )
	{
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle != null )
			{
				_AssetBundleSet.assetBundle.Unload( unloadAllLoadedObjects );
				_AssetBundleSet.assetBundle = null;
			}

			_AssetBundleSet.inAssets.Clear();
			m_DicAssetBundleSets[bundleName] = _AssetBundleSet;
		}
	}

	/// <summary>
	/// Drops one cached asset while the bundle stays loaded; an entry whose value is null is kept.
	/// </summary>
	public void UnloadBundleSet( string bundleName, string inAssetName )
	{
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.inAssets != null )
			{
				Object obj;
				if( _AssetBundleSet.inAssets.TryGetValue( inAssetName, out obj ) )
				{
					if( obj != null )
					{
						_AssetBundleSet.inAssets.Remove( inAssetName );
					}
				}
			}
		}
	}

	/// <summary>
	/// Empties the asset cache of one set but leaves its bundle loaded, so assets are loaded from
	/// it again on demand.
	/// </summary>
	public void UnloadBundleSetInAsset( string bundleName )
	{
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.inAssets != null )
			{
				_AssetBundleSet.inAssets.Clear();
			}
		}
	}

	public void UnloadAllBundleSet()
	{
		// Keys are copied first because the loop writes values back through the indexer, which
		// would make an enumerator over the dictionary throw. Sets that are not loaded keep their
		// inAssets.
		var keys = m_DicAssetBundleSets.Keys.ToList();
		foreach (var key in keys)
		{
			SAssetBundleSet _AssetBundleSet;
			if( m_DicAssetBundleSets.TryGetValue( key, out _AssetBundleSet ) )
			{
				if( _AssetBundleSet.assetBundle != null )
				{
					_AssetBundleSet.assetBundle.Unload( false );
					_AssetBundleSet.assetBundle = null;
					_AssetBundleSet.inAssets.Clear();
					m_DicAssetBundleSets[key] = _AssetBundleSet;
				}
			}
		}
	}

	/// <summary>
	/// Unlike LoadCache, an unregistered name calls back with null instead of staying silent.
	/// </summary>
	public void LoadCacheAudio( string assetName, Action<Object> onLoadCacheComplete )
	{
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			if( _AssetBundleRef.Obj != null )
			{
				if( onLoadCacheComplete != null )
					onLoadCacheComplete( _AssetBundleRef.Obj );

				return;
			}
		}
		else
		{
			Debug.LogError( "AssetBundle Manifest check -> AssetBundle:" + assetName );

			if( onLoadCacheComplete != null )
				onLoadCacheComplete( null );
			return;
		}

		SAssetBundleTaskCallback _TaskCallback;
		// Unlike LoadCache, a second request while the sound is loading is not queued. It gets
		// null at once.
		if( m_DicCallback.TryGetValue( assetName, out _TaskCallback ) )
		{
			if( onLoadCacheComplete != null )
				onLoadCacheComplete( null );
		}
		else
		{
			_TaskCallback.task		= null;
			_TaskCallback.www		= null;
			_TaskCallback.callBacks = new List<Action<Object>>();
			_TaskCallback.callBacks.Add( onLoadCacheComplete );
			m_DicCallback.Add( assetName, _TaskCallback );
		
			StartCoroutine( Co_LoadAuido( assetName ) );
		}
	}

	/// <summary>
	/// Follows the same flow as Co_LoadAuido using WWW without a version or crc.
	/// </summary>
	IEnumerator Co_LoadAuidoFromSA( string assetName )
	{
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleRef.URL, assetName );
			WWW www = new WWW( path );
			yield return www;

			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				string inAssetName = Path.GetFileNameWithoutExtension( assetName );
				_AssetBundleRef.Obj = www.assetBundle.LoadAsset( inAssetName, typeof( AudioClip ) );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( _AssetBundleRef.Obj );

				m_DicCallback.Remove( assetName );

				m_DicAssetBundles[assetName] = _AssetBundleRef;

				www.assetBundle.Unload( false );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Loads an AudioClip named by the file name without its extension. It does not wait for
	/// Caching.ready as the other loaders do. The cache write-back happens after the callbacks run,
	/// so a callback that asks for the same name again finds Obj still null.
	/// </summary>
	IEnumerator Co_LoadAuido( string assetName )
	{
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleRef.URL, assetName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, _AssetBundleRef.version, _AssetBundleRef.crc );
			yield return www.Send();
		
			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				string inAssetName = Path.GetFileNameWithoutExtension( assetName );
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				_AssetBundleRef.Obj = DHAB.assetBundle.LoadAsset( inAssetName, typeof( AudioClip ) );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( _AssetBundleRef.Obj );

				m_DicCallback.Remove( assetName );

				m_DicAssetBundles[assetName] = _AssetBundleRef;

				DHAB.assetBundle.Unload( false );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Follows LoadCache but loads by type and answers an unregistered name with null. While a
	/// download is pending, later callers join it, and the first caller's type is used for all of
	/// them.
	/// </summary>
	public void LoadCacheType( string assetName, Type type, Action<Object> onLoadCacheComplete )
	{
		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			if( _AssetBundleRef.Obj != null )
			{
				if( onLoadCacheComplete != null )
					onLoadCacheComplete( _AssetBundleRef.Obj );

				return;
			}
		}
		else
		{
			Debug.LogError( "AssetBundle Manifest check -> AssetBundle:" + assetName );
			
			if( onLoadCacheComplete != null )
				onLoadCacheComplete( null );

			return;		
		}

		SAssetBundleTaskCallback _TaskCallback;
		if( m_DicCallback.TryGetValue( assetName, out _TaskCallback ) )
		{
			_TaskCallback.callBacks.Add( onLoadCacheComplete );
		}
		else
		{
			_TaskCallback.task		= null;
			_TaskCallback.www		= null;
			_TaskCallback.callBacks = new List<Action<Object>>();
			_TaskCallback.callBacks.Add( onLoadCacheComplete );
			m_DicCallback.Add( assetName, _TaskCallback );
		
			StartCoroutine( Co_LoadType( assetName, type ) );
		}
	}

	/// <summary>
	/// Follows the same flow as Co_LoadType using WWW without a version or crc.
	/// </summary>
	IEnumerator Co_LoadTypeFromSA( string assetName, Type type )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleRef.URL, assetName );
			WWW www = new WWW( path );
			yield return www;
		
			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				string inAssetName = Path.GetFileNameWithoutExtension( assetName );
				_AssetBundleRef.Obj = www.assetBundle.LoadAsset( inAssetName, type );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( _AssetBundleRef.Obj );

				m_DicCallback.Remove( assetName );
				m_DicAssetBundles[assetName] = _AssetBundleRef;

				www.assetBundle.Unload( false );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	/// <summary>
	/// Loads the asset named by the file name without its extension, restricted to the given type;
	/// LoadAsset returns null if no asset of that type matches.
	/// </summary>
	IEnumerator Co_LoadType( string assetName, Type type )
	{
		while( !Caching.ready )
		{
			yield return null;
		}

		SAssetBundleRef _AssetBundleRef;
		if( m_DicAssetBundles.TryGetValue( assetName, out _AssetBundleRef ) )
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleRef.URL, assetName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, _AssetBundleRef.version, _AssetBundleRef.crc );
			yield return www.Send();
		
			if( www.error != null )
			{
				Debug.LogWarning( www.error );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( null );

				m_DicCallback.Remove( assetName );
			}
			else
			{
				string inAssetName = Path.GetFileNameWithoutExtension( assetName );
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				_AssetBundleRef.Obj = DHAB.assetBundle.LoadAsset( inAssetName, type );

				List<Action<Object>> List = m_DicCallback[assetName].callBacks;
				for( int i = 0 ; i < List.Count ; ++i )
					List[i]( _AssetBundleRef.Obj );

				m_DicCallback.Remove( assetName );

				m_DicAssetBundles[assetName] = _AssetBundleRef;

				DHAB.assetBundle.Unload( false );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + assetName );
		}
	}

	//Load AssetBundle Set Asset Set Type
	public void LoadSetType( string bundleName, string inAssetName, Type type, Action<Object> onLoadCacheComplete )
	{
		// Follows LoadSetCache but loads by type. Co_LoadSetType reports null on success and on
		// failure alike, so the queue callback detects failure by checking whether assetBundle was
		// set. The replay uses the type of the caller that started the download for every queued
		// request.
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ) )
		{
			if( _AssetBundleSet.assetBundle == null )
			{
				if( string.IsNullOrEmpty( inAssetName ) )
				{
					StartCoroutine( Co_LoadSetType( bundleName, onLoadCacheComplete ));
				}	
				else
				{
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( ABSA );
					}
					else
					{
						SAssetBundleSetAsync ABSA;
						ABSA.inAssetName	= inAssetName;
						ABSA.callback		= onLoadCacheComplete;
						
						List<SAssetBundleSetAsync> SAssetBundleList = new List<SAssetBundleSetAsync>();
						SAssetBundleList.Add( ABSA );
						m_DicPreloadAssetBundleSet.Add( bundleName, SAssetBundleList );
						
						StartCoroutine( Co_LoadSetType( bundleName, delegate( Object obj )
								{
									List<SAssetBundleSetAsync> preloadList = m_DicPreloadAssetBundleSet[bundleName];
									m_DicPreloadAssetBundleSet.Remove( bundleName );
									
									SAssetBundleSet loadedSet;
									if( !m_DicAssetBundleSets.TryGetValue( bundleName, out loadedSet ) || loadedSet.assetBundle == null )
									{
										for( int i = 0 ; i < preloadList.Count ; ++i )
											if( preloadList[i].callback != null )
												preloadList[i].callback( null );
										return;
									}

									for( int i = 0 ; i < preloadList.Count ; ++i )
										LoadSetType( bundleName, preloadList[i].inAssetName, type, preloadList[i].callback );
								}
							)
						);	
					}
				}
			}
			else
			{
				if( string.IsNullOrEmpty( inAssetName ) )
				{
					if( onLoadCacheComplete != null )
						onLoadCacheComplete(null);
					return;
				}
				
				Object asset;
				if( _AssetBundleSet.inAssets.TryGetValue( inAssetName, out asset ) )
				{
					if( onLoadCacheComplete != null )
						onLoadCacheComplete( asset );
				}
				else
				{
					asset = _AssetBundleSet.assetBundle.LoadAsset( inAssetName, type );				
					if( asset == null )
					{				
						Debug.LogError( string.Format( "res==null bundleName:{0} inAssetName:{1}", bundleName, inAssetName ) );
						
						if( onLoadCacheComplete != null )
							onLoadCacheComplete( null );
						
						return;
					}	
					
					_AssetBundleSet.inAssets.Add( inAssetName, asset );
					
					if( onLoadCacheComplete != null )
						onLoadCacheComplete( asset );
				}
			}
		}
		else
		{
			Debug.LogError( "First... PatchSystem -> AssetBundleManager.AddBundleSet() " + bundleName );
		}		
	}

	/// <summary>
	/// Unlike Co_LoadSet, this reports null on every outcome, including an unregistered name, so
	/// callers must check the set's assetBundle to learn the result.
	/// </summary>
	IEnumerator Co_LoadSetType( string bundleName, Action<Object> onLoadCacheAssetBundle )
	{
		while( !Caching.ready )
		{
			yield return null;
		}
	
		SAssetBundleSet _AssetBundleSet;
		if( m_DicAssetBundleSets.TryGetValue( bundleName, out _AssetBundleSet ))
		{
			string path = string.Format( "{0}/{1}{2}", GlobalValue.URLDownload, _AssetBundleSet.URL, bundleName );
			UnityWebRequest www = UnityWebRequest.GetAssetBundle( path, _AssetBundleSet.version, _AssetBundleSet.crc );
			yield return www.Send();

			if( www.error != null )
			{
				Debug.Log( www.error );
				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( null );
			}
			else
			{
				DownloadHandlerAssetBundle DHAB = www.downloadHandler as DownloadHandlerAssetBundle;
				_AssetBundleSet.assetBundle = DHAB.assetBundle;
				m_DicAssetBundleSets[bundleName] = _AssetBundleSet;
				
				if( null != onLoadCacheAssetBundle )
					onLoadCacheAssetBundle( null );
			}

 			www.Dispose();
 			www = null;
		}
		else
		{
			Debug.LogError( "search not found:" + bundleName );
			if( null != onLoadCacheAssetBundle )
				onLoadCacheAssetBundle( null );
		}
	}

	/// <summary>
	/// Another name for UnloadBundle that discards its result.
	/// </summary>
	public void UnloadCacheType( string AssetName )
	{
		UnloadBundle( AssetName );
	}

	/// <summary>
	/// Acts only on atlas entries whose Type is 1, releasing the cached object of the bundle named
	/// SpriteName plus ".unity3d".
	/// </summary>
	private void RemoveTextureMark( ushort AtlasFileId )
	{
		SAtlasFileList? AtlasFile = IGlobal.DataMgr.GetAtlasFileList( AtlasFileId );
		if( AtlasFile.HasValue == false )
			return;
		if( AtlasFile.Value.Type != 1 )
			return;

		string AssetBundle = AtlasFile.Value.SpriteName + ".unity3d";
		UnloadBundle( AssetBundle);
	}
	
	/// <summary>
	/// Empties the callback lists of pending synchronous loads so their callers are never called.
	/// The entries themselves stay until each coroutine removes them. Clearing through
	/// enumerator.Current works because the list is a shared reference inside the struct.
	/// </summary>
	public void ClearLoadType()
	{
		Dictionary<string, SAssetBundleTaskCallback>.Enumerator enumerator = m_DicCallback.GetEnumerator();
		while( enumerator.MoveNext() )
		{
			KeyValuePair<string, SAssetBundleTaskCallback> pair = enumerator.Current;
			SAssetBundleTaskCallback TaskCallback = pair.Value;
			if( TaskCallback.callBacks.Count > 0 )
			{
				enumerator.Current.Value.callBacks.Clear();
			}
		}
	}

	/// <summary>
	/// With Destroy false, an existing entry gains one user and its timer resets; a new entry
	/// starts at one user. With Destroy true, a new entry starts unused and stamped with the
	/// current time, but no eviction coroutine is started here; that happens only in
	/// RemoveEquipmentREF.
	/// </summary>
	public void AddEquipmentREF( KeyValuePair<uint, ECHARACTER_GENDER> Key, bool Destroy )
	{
		EquipmentREF _EquipmentREF;
		if( m_DicEquipmentREF.TryGetValue( Key, out _EquipmentREF ) )
		{
			if( Destroy == false )
			{
				_EquipmentREF.REF += 1;
				_EquipmentREF.RefTime = 0.0f;
				m_DicEquipmentREF[ Key ] = _EquipmentREF;
			}
		}
		else
		{
			if( Destroy )
			{
				_EquipmentREF.REF = 0;
				_EquipmentREF.RefTime = Time.time;
			}
			else
			{
				_EquipmentREF.REF = 1;
				_EquipmentREF.RefTime = 0.0f;
			}
			m_DicEquipmentREF.Add( Key, _EquipmentREF );
		}
	}

	/// <summary>
	/// Decrements without going below zero. Reaching zero stamps the time and starts the eviction
	/// coroutine by name, unless it is already running.
	/// </summary>
	public void RemoveEquipmentREF( KeyValuePair<uint, ECHARACTER_GENDER> Key )
	{
		EquipmentREF _EquipmentREF;
		if( m_DicEquipmentREF.TryGetValue( Key, out _EquipmentREF ) )
		{
			if( _EquipmentREF.REF == 0 )
			{
				Debug.LogWarning( string.Format( "CHECK REF... Key:{0}", Key ) );
			}
			else
			{
				_EquipmentREF.REF -= 1;
			}

			if( _EquipmentREF.REF == 0 )
			{
				_EquipmentREF.RefTime = Time.time;
				m_DicEquipmentREF[ Key ] = _EquipmentREF; 
				if( m_bCo_UpdateREF == false )
				{
					m_bCo_UpdateREF = true;
					StartCoroutine( "Co_UpdateEquipmentREF" );
				}
			}
			else
			{
				m_DicEquipmentREF[ Key ] = _EquipmentREF;
			}
		}
		else
		{
			Debug.LogWarning( string.Format( "EQUIPMENT REF...Search Nof Found Key:{0}", Key ) );
		}		
	}
	
	/// <summary>
	/// Polls on a schedule that depends on how many entries exist. Below 32 entries nothing is
	/// released, and the coroutine keeps polling every 30 seconds; after a pass with 32 or more
	/// entries, the next pass below 32 stops it if no entry has zero users. At 32 or more entries,
	/// zero-user entries older than the lifetime are released.
	/// </summary>
	private IEnumerator Co_UpdateEquipmentREF()
	{
		while(true)
		{
			yield return new WaitForSeconds( m_UpdateREFTime );
			
			if( m_DicEquipmentREF.Count < 32 )
			{
				if( m_EndCheck == false )
				{
					m_UpdateREFTime = 30.0f;	//3x Second
					m_REFLifeTime	= 120.0f;	//2min
				}
				else
				{					
					m_EndCheck = false;
					
					//Need Check Key REF
					bool bCloseCoroutine = true;
					Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>.Enumerator enumerator = m_DicEquipmentREF.GetEnumerator();
					while( enumerator.MoveNext() )
					{
						KeyValuePair<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF> pair = enumerator.Current;
						EquipmentREF TempEquipRef = pair.Value; 
						if( TempEquipRef.REF == 0 )
							bCloseCoroutine = false;
					}
					
					// The non-short-circuit | evaluates both sides; either an empty dictionary or
					// no zero-user entry ends the coroutine and restores the default timings.
					if( m_DicEquipmentREF.Count == 0 | bCloseCoroutine )
					{
						m_bCo_UpdateREF = false;
						m_UpdateREFTime = 1.0f;
						m_REFLifeTime	= 120.0f;	//2min	
						break;
					}			
				}
			}
			else
			{
				m_EndCheck = true;
				
				// For example, 50 entries give a 10-second wait and lifetime, so an entry unused
				// for 12 seconds is released on the next pass.
				if( m_DicEquipmentREF.Count >= 32 && m_DicEquipmentREF.Count < 48 )
				{
					m_UpdateREFTime = 20.0f;	//2x Second
					m_REFLifeTime	= 20.0f;	//20Second
				}
				else if( m_DicEquipmentREF.Count >= 48 && m_DicEquipmentREF.Count < 64 )
				{
					m_UpdateREFTime = 10.0f;	//1x Second
					m_REFLifeTime	= 10.0f;	//10Second
				}
				else if( m_DicEquipmentREF.Count >= 64 && m_DicEquipmentREF.Count < 80 )
				{
					m_UpdateREFTime = 8.0f;		//0.8x Second
					m_REFLifeTime	= 8.0f;		//8Second
				}
				else
				{
					m_UpdateREFTime = 4.0f;		//0.4x Second
					m_REFLifeTime	= 4.0f;		//4Second
				}
				
				bool bCloseCoroutine = true;
				Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>.Enumerator enumerator = m_DicEquipmentREF.GetEnumerator();
				while( enumerator.MoveNext() )
				{
					KeyValuePair<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF> pair = enumerator.Current;
					EquipmentREF TempEquipRef = pair.Value; 
					if( TempEquipRef.REF == 0 )
					{
						// RefTime was stamped with Time.time when REF reached zero, so this
						// difference is how long the entry has been unused.
						if( Time.time - enumerator.Current.Value.RefTime >= m_REFLifeTime )
						{
							RemoveList.Add( enumerator.Current.Key );
						}
						bCloseCoroutine = false;
					}
				}

				// The model file name from DataMgr is the cache key released. The entry is removed
				// only if ReleaseCallbackAsync returns true, so an entry with a pending async load
				// is retried on a later pass.
				for( int i = 0 ; i < RemoveList.Count ; ++i )
				{					
					if( ReleaseCallbackAsync( IGlobal.DataMgr.GetModelFileName( RemoveList[i].Key, RemoveList[i].Value, true ) ) )
					{
						m_DicEquipmentREF.Remove( RemoveList[i] );
					}
				}
				RemoveList.Clear();
				
				if( m_DicEquipmentREF.Count == 0 | bCloseCoroutine )
				{
					m_bCo_UpdateREF = false;
					m_EndCheck = false;
					m_UpdateREFTime = 1.0f;
					m_REFLifeTime	= 120.0f;	//2min	
					break;
				}
			}
		}
	}

	/// <summary>
	/// Duplicates are ignored, so each sound id is released once by ReleaseAllSoundREF.
	/// </summary>
	public void AddSoundREF( uint SoundID )
	{
		if( m_HashSoundREF.Contains( SoundID ) )
			return;

		m_HashSoundREF.Add( SoundID );
	}
	
	/// <summary>
	/// Maps each sound id to a path through DataMgr, clears that bundle's cached object, then
	/// forgets all ids.
	/// </summary>
	public void ReleaseAllSoundREF()
	{
		var enumerator = m_HashSoundREF.GetEnumerator();
		while( enumerator.MoveNext() )
		{
			string Temp = IGlobal.DataMgr.GetFileListPath( enumerator.Current );
			UnloadBundle( Temp );
		}
		m_HashSoundREF.Clear();
	}
	
	
	/// <summary>
	/// Registers an atlas as unmarked; an id already registered keeps its current flag.
	/// </summary>
	public void AddTextureMark( uint AtlasId )
	{
		if( m_DicMarkTexture.ContainsKey( AtlasId ) == false )
		{
			m_DicMarkTexture.Add( AtlasId, false );
		}
	}

	/// <summary>
	/// Unlike RemoveTextureMark, this releases any atlas found, whatever its Type, and returns
	/// whether a cached object was cleared.
	/// </summary>
	public bool RemoveAtlasTexture( uint AtlasId )
	{
		SAtlasFileList? AtlasFile = IGlobal.DataMgr.GetAtlasFileList( AtlasId );
		if( AtlasFile.HasValue )
		{
			return UnloadBundle( AtlasFile.Value.SpriteName + ".unity3d" );
		}
		return false;
	}
	
	/// <summary>
	/// Resets every marked flag to false. The ids are gathered first, because writing to the
	/// dictionary while enumerating it would make the enumerator throw.
	/// </summary>
	private void ClearMarkTexture()
	{
		Dictionary<uint, bool>.Enumerator Enumerator = m_DicMarkTexture.GetEnumerator();	
		while( Enumerator.MoveNext() )
		{
			KeyValuePair<uint, bool> Temp = Enumerator.Current;
			if( Temp.Value )
				MarkTextureRemoveList.Add( Enumerator.Current.Key );
		}
		
		for( int i = 0 ; i < MarkTextureRemoveList.Count ; ++i )
		{
			m_DicMarkTexture[MarkTextureRemoveList[i]] = false;
		}

		if( MarkTextureRemoveList.Count > 0 )
		{
			MarkTextureRemoveList.Clear();
		}
	}

	public void SetCallbackFromCollectMarkTexture( Action Callback )
	{
		m_MarkCollectCallback = Callback;
	}
	
	/// <summary>
	/// Mark and sweep: reset every flag, let the callback mark the atlases in use, then remove each
	/// unmarked id and release its atlas bundle object. For example, with ids 5, 7 and 9 where the
	/// callback marks only 7, ids 5 and 9 are released. When Update is true,
	/// Resources.UnloadUnusedAssets then frees assets that are no longer referenced.
	/// </summary>
	public void CollectMarkTexture( bool Update )
	{
		ClearMarkTexture();

		if( m_MarkCollectCallback == null )
		{
			Debug.LogError("m_MarkCollectCallback == null");
		}
		else
		{
			m_MarkCollectCallback();
		}
				
		Dictionary<uint, bool>.Enumerator Enumerator = m_DicMarkTexture.GetEnumerator();	
		while( Enumerator.MoveNext() )
		{
			KeyValuePair<uint, bool> Temp = Enumerator.Current;
			if( Temp.Value == false )
				MarkTextureRemoveList.Add( Enumerator.Current.Key );
		}

		for( int i = 0 ; i < MarkTextureRemoveList.Count ; ++i )
		{
			m_DicMarkTexture.Remove( MarkTextureRemoveList[i] );

			SAtlasFileList? AtlasFile = IGlobal.DataMgr.GetAtlasFileList( MarkTextureRemoveList[i] );
			UnloadBundle(AtlasFile.Value.SpriteName + ".unity3d");
		}

		if( MarkTextureRemoveList.Count > 0 )
		{
			if( Update )
				Resources.UnloadUnusedAssets();

			MarkTextureRemoveList.Clear();
		}
	}

	/// <summary>
	/// Only ids already registered with AddTextureMark can be marked; any other id is ignored.
	/// </summary>
	public void MarkTexture( uint ID )
	{
		if( m_DicMarkTexture.ContainsKey( ID ) )
			m_DicMarkTexture[ID] = true;
	}
	
	/// <summary>
	/// Starting by name lets StopMarkTexture stop the coroutine with StopCoroutine using the same
	/// string.
	/// </summary>
	public void StartMarkTexture()
	{
		if( m_StartUpdateTextureMark )
			return;

		m_StartUpdateTextureMark = true;
		StartCoroutine( "Co_UpdateTextureMark" );
	}
	
	/// <summary>
	/// Stopping also runs one collection, without UnloadUnusedAssets, when more than 16 atlases are
	/// tracked or when the caller asks for it.
	/// </summary>
	public void StopMarkTexture( bool CallCollect )
	{
		if( !m_StartUpdateTextureMark )
			return;

		m_StartUpdateTextureMark = false;
		StopCoroutine( "Co_UpdateTextureMark" );

		if( m_DicMarkTexture.Count > 16 || CallCollect == true )
		{
			CollectMarkTexture( false );
		}
	}
	/// <summary>
	/// The first wait is 180 seconds. After each wait, 16 or fewer atlases means no collection and
	/// another 180-second wait; 17 to 32 means a collection and then 120 seconds; more than 32
	/// means a collection and then 60 seconds. For example, 40 tracked atlases give a collection
	/// with UnloadUnusedAssets followed by a 60-second wait.
	/// </summary>
	private IEnumerator Co_UpdateTextureMark()
	{
		WaitForSeconds[] rgWait = new WaitForSeconds[4];
		rgWait[0] = new WaitForSeconds( 180.0f );
		rgWait[1] = new WaitForSeconds( 120.0f );
		rgWait[2] = new WaitForSeconds( 60.0f );
		rgWait[3] = new WaitForSeconds( 10.0f );

		int WaitIndex = 0;
		while( true )
		{
			yield return rgWait[WaitIndex];

			bool Collect = true;
			if( m_DicMarkTexture.Count <= 16 )
			{
				WaitIndex = 0;
				Collect = false;
			}
			else if( m_DicMarkTexture.Count > 16 && m_DicMarkTexture.Count <= 32 )
				WaitIndex = 1;
			else if( m_DicMarkTexture.Count > 32 )
				WaitIndex = 2;
			else
				WaitIndex = 3;

			if( Collect )
				CollectMarkTexture( true );
		}
	}
}
