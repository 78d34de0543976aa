/*
 * Drives the startup patch flow. First it builds the patch-list, manifest and download URLs from
 * the locale, platform and load type. It then fetches and parses the patch list and gates entry on
 * the inspection flag and the app version. Next it loads the AssetBundleManifest and either
 * registers every bundle directly or checks the Unity cache and downloads missing bundles. Start
 * must run InitData before ConnectPatch, which begins a chain of coroutines: GetPatchFile,
 * CheckPatchFiles, GetAssetBundleManifest, FinishAssetBundleManifest and, if needed,
 * StartDownload. During download, a producer coroutine and a polling coroutine share
 * m_DownloadQueue and the byte counters, which drive the login window's progress bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.Networking;

public class CPatch : MonoBehaviour
{
    /// <summary>
    /// Platform folder URL under the patch root, such as "{root}/{os}/Android"; InitData sets it
    /// for every supported platform.
    /// </summary>
    public string m_URL;
    /// <summary>
    /// Full URL of the PatchList file. Its extension follows m_PatchListZip, and when m_Patch is
    /// false it is rewritten to the "00 Server" folder at the end of InitData.
    /// </summary>
    private string m_URLPatchListFile;
    /// <summary>
    /// URL of the bundle that holds the AssetBundleManifest. With m_Patch it includes the os
    /// segment and a ".unity3d" suffix; without it, it is "{root}/Iphone/Iphone" or
    /// "{root}/Android/Android".
    /// </summary>
    private string m_URLAssetBundleManifestFile;

    /// <summary>
    /// Its ToString() text becomes the {os} path segment of every patch URL.
    /// </summary>
    public ECONNECT_PATCH_SERVER_TYPE m_ConnectPatchServerType;

    /// <summary>
    /// When true, CheckPatchFiles lets the player through even if the parsed patch data has its
    /// inspection flag set.
    /// </summary>
    public bool m_InspectionPass;

    public SPatchFileData m_PatchFileData;

    public List<SPatchData> m_ListPatchFile;

    public bool m_Patch;

    /// <summary>
    /// Selects ".zip" or ".txt" for the patch-list URL, and whether GetPatchFile unzips the
    /// response before parsing.
    /// </summary>
    public bool m_PatchListZip;
    /// <summary>
    /// Copied into GlobalValue.AppVersion in Start, which is the value CheckAppVersion compares
    /// against the server version.
    /// </summary>
    public float m_AppVersion;

    /// <summary>
    /// Bundles missing from the cache, filled by CheckCacheVersion; DownloadQueue and the queue
    /// checker address entries by their index here.
    /// </summary>
    private List<SDownloadPatchData> m_ListDownloadFile;

    /// <summary>
    /// Sum of FileLength, in bytes, over every entry in m_ListDownloadFile; it is the denominator
    /// of all progress fractions.
    /// </summary>
    private long m_DownloadFileLength;


    /// <summary>
    /// Bytes of fully finished downloads; it grows only in onCompleteDownloadFile on success.
    /// </summary>
    private long m_CurDownloadFileLength;


    /// <summary>
    /// Fraction of bytes from finished files only, from 0 to 1; this is what drives the download
    /// bar value.
    /// </summary>
    private float m_fProgress;

    /// <summary>
    /// Like m_fProgress but also counts the in-flight part of running requests; it feeds the
    /// percentage text.
    /// </summary>
    private float m_fProgressParticle;

    /// <summary>
    /// Count of successfully finished files; Co_Download ends only when it reaches
    /// m_ListDownloadFile.Count.
    /// </summary>
    private int m_nCurDownloadCnt;

    /// <summary>
    /// Cap on simultaneous requests in m_DownloadQueue. StartDownload raises it to 3, 5 or 7 by
    /// memory level; otherwise it stays 1.
    /// </summary>
    private int m_DownloadCount = 1;

    /// <summary>
    /// Index of the next entry in m_ListDownloadFile to request; it only moves forward.
    /// </summary>
    private int m_DownloadFileIDX;

    /// <summary>
    /// In-flight requests keyed by their index in m_ListDownloadFile, so the checker can find each
    /// request's patch data.
    /// </summary>
    private Dictionary<int, UnityWebRequest> m_DownloadQueue = new Dictionary<int, UnityWebRequest>();

    private float m_MaxFileSize; ///< MB

    /// <summary>
    /// Set after the first failed file; DownloadQueue then starts no new requests.
    /// </summary>
    private bool m_bDownloadStop;

    private void Awake()
    {
        // Zero marks "not yet parsed"; CheckAppVersion treats it as a broken patch list.
        m_PatchFileData.m_ServerAppVersion = 0;
    }


    private void Start()
    {
        // When the game manager exists and the data is already loaded, this object is removed so
        // the patch flow does not run again.
        if (Global.GameMgr != null && (bool)IGlobal.DataMgr.m_bIsLoad)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }


        // InitData only builds URLs; nothing is fetched until ConnectPatch is called.
        this.InitData();

        GlobalValue.AppVersion = m_AppVersion;
    }

    void InitData()
    {
        string hostPatchFileRootPath = String.Empty;

        // With m_Patch, the root is a remote host chosen by locale, and the dev-server flag picks
        // the dev host for every group except the plain Korean ones, which always use it.
        if (m_Patch)
        {
            // Patching needs cached asset bundles. With any other load type, this logs and returns
            // before any URL is assigned.
            if (GlobalValue.ResurceLoadType != ERESOURCE_LOAD_TYPE.asset_bundle_cache) { UnityEngine.Debug.LogError("<color=green>Inspector값 수정요망.</color>Patch가 true면 <color=red>Resource Load Type은 Asset Bundle Cache</color>로 바꿔줘야 합니다."); return; }


            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korean:
                case ELOCAL.Korean_TEST: /// 한국

                    hostPatchFileRootPath = "http://dev.patch-host-a.example/patch/client5";
                    break;
                case ELOCAL.Korean_Real: /// 한국
                case ELOCAL.Korean_Real_TEST:
                    if (Global.GameMgr.m_DevServer) { hostPatchFileRootPath = "http://dev.patch-host-a.example/patch/client5"; }
                    else { hostPatchFileRootPath = "http://res.patch-host-b.example/client5"; }
                    break;
                case ELOCAL.English:
                case ELOCAL.Thai:
                case ELOCAL.English_TEST:
                case ELOCAL.Thai_TEST:
                    if (Global.GameMgr.m_DevServer) { hostPatchFileRootPath = "http://dev.patch-host-a.example/patch/client5"; }
                    else { hostPatchFileRootPath = "http://res.patch-host-c.example/client5"; }
                    break;
                case ELOCAL.English_Real:
                case ELOCAL.Thai_Real:
                case ELOCAL.English_Real_TEST:
                case ELOCAL.Thai_Real_TEST:
                    if(Global.GameMgr.m_DevServer){hostPatchFileRootPath = "http://dev.patch-host-a.example/patch/client5"; }
                    else { hostPatchFileRootPath = "http://res.patch-host-b.example/client5"; }
                    break;
            }
        }
        else
        {
            // Without m_Patch, every listed locale reads from local StreamingAssets; an unlisted
            // locale logs and leaves the URLs unset.
            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korean:
                case ELOCAL.Korean_Real:
                case ELOCAL.English:
                case ELOCAL.Thai:
                case ELOCAL.Korean_TEST:
                case ELOCAL.Korean_Real_TEST:
                case ELOCAL.English_TEST:
                case ELOCAL.Thai_TEST:
                case ELOCAL.English_Real:
                case ELOCAL.Thai_Real:
                case ELOCAL.English_Real_TEST:
                case ELOCAL.Thai_Real_TEST:
                    switch (GlobalValue.ResurceLoadType)
                    {
                        case ERESOURCE_LOAD_TYPE.streamingAssets: ///< StreamingAssets에서 로딩, io개선
                        case ERESOURCE_LOAD_TYPE.streamingAssets_with_pool: ///< StreamingAssets, 풀링

                            switch (Application.platform)
                            {
                                case RuntimePlatform.WindowsEditor:
                                case RuntimePlatform.OSXEditor:
                                case RuntimePlatform.WindowsPlayer:
                                    hostPatchFileRootPath = string.Format("file://{0}", Application.streamingAssetsPath);
                                    break;
                                case RuntimePlatform.Android:
                                    hostPatchFileRootPath = Application.streamingAssetsPath;
                                    break;
                                case RuntimePlatform.IPhonePlayer:
                                    hostPatchFileRootPath = string.Format("file://{0}/Raw", Application.dataPath);
                                    break;
                                case RuntimePlatform.OSXPlayer:
                                    break;
                            }
                            break;
                        // Bundle caching is only valid together with m_Patch, so this combination
                        // is logged but still falls through to URL building.
                        case ERESOURCE_LOAD_TYPE.asset_bundle_cache: UnityEngine.Debug.LogError("AssetBundleCache & m_Patch"); break; ///< 에러
                        default:
                            UnityEngine.Debug.LogWarning("PatchSystem : Disable");
                            return;
                    }
                    break;
                default:
                    UnityEngine.Debug.LogError("Out of Range patch loadtype");
                    return;
            }
        }

        string isZIP;

        if (m_PatchListZip) { isZIP = ".zip"; }else { isZIP = ".txt"; }

        // For example, with the list zipped, the Android patch-list URL becomes
        // "{root}/{os}/Android/PatchList.zip".
        string os = m_ConnectPatchServerType.ToString();


        // iOS and the macOS editor use the Iphone folder and Android uses the Android folder.
        // Other platforms, including WindowsPlayer and OSXPlayer, log and return with no URLs set.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                m_URL = string.Format("{0}/{1}/Iphone", hostPatchFileRootPath, os);
                m_URLPatchListFile = string.Format("{0}/{1}/Iphone/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                if (m_Patch) m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Iphone/Iphone.unity3d", hostPatchFileRootPath, os);
                else
                    m_URLAssetBundleManifestFile = string.Format("{0}/Iphone/Iphone", hostPatchFileRootPath);
                GlobalValue.URLDownload = string.Format("{0}/{1}/Iphone/down", hostPatchFileRootPath, os);
                break;
            case RuntimePlatform.WindowsEditor:
                // In the Windows editor, the locale decides the folder: ordinary locales use
                // Android and the _TEST locales use Iphone, so iOS data can be tried from a
                // Windows machine.
                switch (GlobalValue.Loacle)
                {
                    case ELOCAL.Korean:
                    case ELOCAL.Korean_Real:
                    case ELOCAL.English:
                    case ELOCAL.Thai:
                    case ELOCAL.English_Real:
                    case ELOCAL.Thai_Real:
                        m_URL = string.Format("{0}/{1}/Android", hostPatchFileRootPath, os);
                        m_URLPatchListFile = string.Format("{0}/{1}/Android/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                        if (m_Patch) m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Android/Android.unity3d", hostPatchFileRootPath, os);
                        else
                            m_URLAssetBundleManifestFile = string.Format("{0}/Android/Android", hostPatchFileRootPath);
                        GlobalValue.URLDownload = string.Format("{0}/{1}/Android/down", hostPatchFileRootPath, os);
                        break;
                    case ELOCAL.Korean_TEST:
                    case ELOCAL.Korean_Real_TEST:
                    case ELOCAL.English_TEST:
                    case ELOCAL.Thai_TEST:
                    case ELOCAL.English_Real_TEST:
                    case ELOCAL.Thai_Real_TEST:
                        m_URL = string.Format("{0}/{1}/Iphone", hostPatchFileRootPath, os);
                        m_URLPatchListFile = string.Format("{0}/{1}/Iphone/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                        if (m_Patch) m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Iphone/Iphone.unity3d", hostPatchFileRootPath, os);
                        else
                            m_URLAssetBundleManifestFile = string.Format("{0}/Iphone/Iphone", hostPatchFileRootPath);
                        GlobalValue.URLDownload = string.Format("{0}/{1}/Iphone/down", hostPatchFileRootPath, os);
                        break;
                    default:
                        UnityEngine.Debug.LogError("Out of Range... ELOCAL: " + GlobalValue.Loacle);
                        return;

                }
                break;
            case RuntimePlatform.Android:
                m_URL = string.Format("{0}/{1}/Android", hostPatchFileRootPath, os);
                m_URLPatchListFile = string.Format("{0}/{1}/Android/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                if (m_Patch) m_URLAssetBundleManifestFile = string.Format("{0}/{1}/Android/Android.unity3d", hostPatchFileRootPath, os);
                else
                    m_URLAssetBundleManifestFile = string.Format("{0}/Android/Android", hostPatchFileRootPath);
                GlobalValue.URLDownload = string.Format("{0}/{1}/Android/down", hostPatchFileRootPath, os);
                break;
            default:
                UnityEngine.Debug.LogError("Out of Range... platform");
                return;
        }

        // For local loading, the download root and patch list move to the platform folder's "00
        // Server/{os}" layout. The TEST and non-TEST split here mirrors the Windows editor choice
        // above.
        if (!m_Patch)
        {
            switch (GlobalValue.Loacle)
            {
                case ELOCAL.Korean:
                case ELOCAL.Korean_Real:
                case ELOCAL.English:
                case ELOCAL.Thai:
                case ELOCAL.English_Real:
                case ELOCAL.Thai_Real:
                    GlobalValue.URLDownload = hostPatchFileRootPath + "/Android";
                    m_URLPatchListFile = string.Format("{0}/Android/00 Server/{1}/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                    break;
                case ELOCAL.Korean_TEST:
                case ELOCAL.Korean_Real_TEST:
                case ELOCAL.English_TEST:
                case ELOCAL.Thai_TEST:
                case ELOCAL.English_Real_TEST:
                case ELOCAL.Thai_Real_TEST:
                    GlobalValue.URLDownload = hostPatchFileRootPath + "/Iphone";
                    m_URLPatchListFile = string.Format("{0}/Iphone/00 Server/{1}/PatchList{2}", hostPatchFileRootPath, os, isZIP);
                    break;
                default:
                    UnityEngine.Debug.LogError("Out of Range... ELOCAL: " + GlobalValue.Loacle);
                    return;
            }
        }

    }

    /// <summary>
    /// Both branches start the same web-request fetch, and CheckPatchFiles receives the result as
    /// its connect flag.
    /// </summary>
    public void ConnectPatch()
    {
        if (m_Patch) StartCoroutine(GetPatchFile(this.CheckPatchFiles));
        else
             StartCoroutine(GetPatchFile(this.CheckPatchFiles));
    }

    /// <summary>
    /// Older WWW-based fetch of the patch list that polls isDone each frame. It stops the waiting
    /// window on both outcomes.
    /// </summary>
    private IEnumerator GetPatchFileFromSA(Action<bool> FinishPatchFile)
    {
        Global.WindowMgr.WaitingWindow.Play();
        WWW www = new WWW(m_URLPatchListFile);
        while (!www.isDone)
        {
            yield return true;
        }
        if (www.error != null)
        {
            Debug.LogWarning("WWW download had an error:" + www.error + ":" + m_URLPatchListFile);
            FinishPatchFile(false);
        }
        else
        {
            // Parse fills m_PatchFileData, including the server app version, the inspection
            // fields, the app URLs, the server info and the file dictionary that later steps read.
            m_PatchFileData.Parse(www.text);
            FinishPatchFile(true);
            www.Dispose();
            www = null;
        }
        Global.WindowMgr.WaitingWindow.Stop(0);
    }

    /// <summary>
    /// Fetches the patch list, parses it into m_PatchFileData and reports success or failure to the
    /// callback. The waiting window is stopped only on the success path.
    /// </summary>
    private IEnumerator GetPatchFile(Action<bool> FinishPatchFile)
    {
        Global.WindowMgr.WaitingWindow.Play();
        UnityWebRequest www = UnityWebRequest.Get(m_URLPatchListFile);
        // Yielding the send operation suspends the coroutine until the request has completed or
        // failed.
        yield return www.Send();
        if (www.error != null)
        {
            Debug.LogWarning("WWW download had an error:" + www.error + ":" + m_URLPatchListFile);
            FinishPatchFile(false);
        }
        else
        {
            
            // For a zipped list, each archive entry is read whole into a buffer sized by the entry
            // length, decoded as UTF-8 and passed to Parse, once per entry in archive order.
            if (m_PatchListZip)
            {
                byte[] bytes = www.downloadHandler.data;


                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(ms))
                    {

                        while (s.GetNextEntry() != null)
                        {
                            using (MemoryStream memory = new MemoryStream())
                            {
                                byte[] readData = new byte[s.Length];
                                s.Read(readData, 0, (int)s.Length);
                                memory.Write(readData, 0, readData.Length);

                                memory.Position = 0;

                                using (StreamReader r = new StreamReader(memory, new UTF8Encoding()))
                                {
                                    string jsonText = r.ReadToEnd();
                                    m_PatchFileData.Parse(jsonText);
                                }
                            }
                        }
                    }
                }

            }
            else { m_PatchFileData.Parse(www.downloadHandler.text); }
                    

            // The callback runs before the waiting window stops, so any message box or new
            // coroutine it opens starts while the window is still playing.
            FinishPatchFile(true);
            Global.WindowMgr.WaitingWindow.Stop(0);
        }
        // Reached on both paths, so the request is disposed after the callback has finished with
        // the parsed data.
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Applies the gates in order: connection failure, then inspection, then app version. Only when
    /// all pass does it apply the server address and move on to the manifest.
    /// </summary>
    private void CheckPatchFiles(bool Connect)
    {
        if (!Connect)
        {
            // Both buttons retry, because the delegate ignores bResult; the player stays in a
            // retry loop until the list loads.
            CMsgBox MsgBoxWnd = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10002), EMSG_BOX_STYLE.OK_CANCEL, null, delegate (bool bResult)
            {
                ConnectPatch();
            }
            );

            CButtonControl buttonControl = MsgBoxWnd.m_OkButton.GetComponent<CButtonControl>();

            if (buttonControl != null)
            {
                buttonControl.SetText(IGlobal.DataMgr.GetPatchText(138));
            }

            return;
        }



        // An inspection flag in the patch data blocks entry unless m_InspectionPass is set; either
        // button then quits the app.
        if (m_PatchFileData.m_Inspection && !m_InspectionPass)
        {
            // The server message carries literal backslash-n sequences, which are turned into real
            // line breaks before display.
            string inspectionMsg = m_PatchFileData.m_InspectionMsg.Replace(@"\n", "\n");

            CMsgBox MsgBoxWnd = Global.WindowMgr.CreateMsgBox(inspectionMsg, EMSG_BOX_STYLE.OK_CANCEL, null, delegate (bool bResult)
            {
                Global.GameMgr.AppliactionQuit();
            }
            );

            CButtonControl buttonControl = MsgBoxWnd.m_OkButton.GetComponent<CButtonControl>();

            if (buttonControl != null)
            {
                buttonControl.SetText(IGlobal.DataMgr.GetPatchText(138));
            }

            return;
        }

        // An outdated app is sent to a store and never reaches the manifest step, because of the
        // return below.
        if (!CheckAppVersion())
        {
            if (Global.GameMgr != null)
            {
                // With no store type, a two-step custom dialog offers the first app URL. Declining
                // shows a second dialog that opens a link from patch text 9995 or quits.
                if (Global.GameMgr.m_StoreType == EPAYMENT_STORE.NONE)
                {
                    Global.WindowMgr.CreateMsgBoxCustom(IGlobal.DataMgr.GetPatchText(9999), IGlobal.DataMgr.GetPatchText(9994), IGlobal.DataMgr.GetPatchText(9993), delegate (bool bResult)
                    {
                        if (bResult)
                        {
                            Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                        }
                        else
                        {
                            Global.WindowMgr.CreateMsgBoxCustom(IGlobal.DataMgr.GetPatchText(9998), IGlobal.DataMgr.GetPatchText(9997), IGlobal.DataMgr.GetPatchText(9996), delegate (bool bResult2)
                            {
                                if (bResult2)
                                {
                                    Application.OpenURL(IGlobal.DataMgr.GetPatchText(9995));
                                }
                                else
                                {
                                    Global.GameMgr.AppliactionQuit();
                                }
                            }
                            );
                        }

                    }
                    );
                }
                else
                {
                    CMsgBox MsgBoxWnd = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(9999), EMSG_BOX_STYLE.OK_CANCEL, null, delegate (bool bResult)
                    {
                        if (bResult)
                        {
                            // The store type picks the index in m_AppURL: 0 for Google and none, 1
                            // for Apple, 2 for Amazon. The app quits after opening the link or on
                            // cancel.
                            switch (Global.GameMgr.m_StoreType)
                            {
                                case EPAYMENT_STORE.NONE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                                    break;
                                case EPAYMENT_STORE.TYPE_APPLE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[1]);
                                    break;
                                case EPAYMENT_STORE.TYPE_GOOGLE:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                                    break;
                                case EPAYMENT_STORE.TYPE_AMAZON:
                                    Application.OpenURL(m_PatchFileData.m_AppURL[2]);
                                    break;
                                default:
                                    Debug.LogError("Out of Range... storeType");
                                    break;
                            }
                            Global.GameMgr.AppliactionQuit();
                        }
                        else
                        {
                            Global.GameMgr.AppliactionQuit();

                        }
                    }
                    );

                    CButtonControl buttonControl = MsgBoxWnd.m_OkButton.GetComponent<CButtonControl>();

                    if (buttonControl != null)
                    {
                        buttonControl.SetText(IGlobal.DataMgr.GetPatchText(140));
                    }

                }

            }

            return;
        }

        if (Global.GameMgr != null)
        {
            // Server connection info from the patch list is passed to the game manager when
            // present; otherwise the existing address is kept.
            if (m_PatchFileData.m_ConServerInfo != null)
            {
                Global.GameMgr.SetIPAndPort(m_PatchFileData.m_ConServerInfo);
            }
        }
        else
        {
            Debug.LogWarning("GameManager == null");
        }

        ConnectAssetBundleManifest();
    }


    /// <summary>
    /// Maps the platform to the bundle folder name. The Windows player and editor share Android's
    /// folder, and macOS shares Iphone's.
    /// </summary>
    private string GetPlatformFolderForAssetBundles()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                return "Iphone";
            default:
                UnityEngine.Debug.LogError("Out of Range... RuntimePlatform: " + Application.platform);
                return null;
        }
    }

    private void ConnectAssetBundleManifest()
    {
        // The manifest coroutine reports back to FinishAssetBundleManifest, which decides between
        // registering bundles and downloading them.
        StartCoroutine(GetAssetBundleManifest(GetPlatformFolderForAssetBundles(), FinishAssetBundleManifest));
    }

    private IEnumerator GetAssetBundleManifestFromSA(string AssetBundleMainfestName, Action<bool> FinishManifest)
    {
        Global.WindowMgr.WaitingWindow.Play();
        WWW www = new WWW(m_URLAssetBundleManifestFile);
        while (!www.isDone)
        {
            yield return true;
        }
        if (www.error != null)
        {
            FinishManifest(false);
            UnityEngine.Debug.LogError("WWW download had an error:" + www.error);
        }
        else
        {
            AssetBundleManifest am = www.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;

            if (am == null)
            {
                UnityEngine.Debug.LogError("Critical Error.... AssetBundleManifest == null");
                FinishManifest(false);
            }
            else
            {
                IGlobal.AssetBundleMgr.AssetBundleManifestObject = am;
                FinishManifest(true);
            }
        }
        Global.WindowMgr.WaitingWindow.Stop(0);
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Fetches the manifest bundle from m_URLAssetBundleManifestFile and publishes its
    /// AssetBundleManifest to the asset-bundle manager. The name argument does not affect the URL.
    /// </summary>
    private IEnumerator GetAssetBundleManifest(string AssetBundleMainfestName, Action<bool> FinishManifest)
    {
        Global.WindowMgr.WaitingWindow.Play();
        UnityWebRequest www = UnityWebRequest.GetAssetBundle(m_URLAssetBundleManifestFile);
        yield return www.Send();

        if (www.error != null)
        {
            FinishManifest(false);
            UnityEngine.Debug.LogError("WWW download had an error:" + www.error);
        }
        else
        {
            // GetAssetBundle installs a DownloadHandlerAssetBundle, so this cast yields the
            // handler that holds the loaded bundle.
            DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;

            // The manifest asset inside a build manifest bundle is named "AssetBundleManifest"; a
            // missing asset is reported as a failure rather than stored.
            AssetBundleManifest am = handler.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;

            if (am == null)
            {
                UnityEngine.Debug.LogError("Critical Error.... AssetBundleManifest == null");
                FinishManifest(false);
            }
            else
            {
                IGlobal.AssetBundleMgr.AssetBundleManifestObject = am;
                FinishManifest(true);
            }
        }
        // The waiting window is stopped after either outcome, unlike the patch-list fetch.
        Global.WindowMgr.WaitingWindow.Stop(0);
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// With m_Patch, compares the cache with the patch list and either shows the web notice or asks
    /// to download; without it, registers every bundle straight away.
    /// </summary>
    private void FinishAssetBundleManifest(bool Connect)
    {
        if (!Connect)
        {
            // As with the patch list, both buttons retry the manifest fetch.
            CMsgBox MsgBoxWnd = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10004), EMSG_BOX_STYLE.OK_CANCEL, null, delegate (bool bResult)
            {
                ConnectAssetBundleManifest();
            }
            );

            CButtonControl buttonControl = MsgBoxWnd.m_OkButton.GetComponent<CButtonControl>();

            if (buttonControl != null)
            {
                buttonControl.SetText(IGlobal.DataMgr.GetPatchText(138));
            }

            return;
        }

        if (m_Patch)
        {
            // CheckCacheVersion must run first, because it fills m_ListDownloadFile and
            // m_DownloadFileLength, which the size prompt uses.
            CheckCacheVersion();

            if (m_ListDownloadFile.Count == 0)
            {
                if ((bool)Global.WindowMgr.LoginWindow)
                {
                    Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
                }
            }
            else
            {
                // Bytes to megabytes for the prompt; for example, 52428800 bytes gives 50.0.
                float fSize = m_DownloadFileLength / (float)(1024 * 1024); ///< MB
                string sFormat = string.Format(IGlobal.DataMgr.GetPatchText(10000), fSize);

                CMsgBox MsgBoxWnd = Global.WindowMgr.CreateMsgBox(sFormat, EMSG_BOX_STYLE.YES_NO, null, delegate (bool bResult)
                {
                    if (bResult)
                    {
                        // Accepting starts the download and declining quits, so there is no path
                        // into the game with missing bundles.
                        StartDownload();
                    }
                    else
                    {
                        Global.GameMgr.AppliactionQuit();
                    }
                }
                );

                CButtonControl buttonControl = MsgBoxWnd.m_YesButton.GetComponent<CButtonControl>();

                if (buttonControl != null)
                {
                    buttonControl.SetText(IGlobal.DataMgr.GetPatchText(138));
                }

                buttonControl = MsgBoxWnd.m_NoButton.GetComponent<CButtonControl>();

                if (buttonControl != null)
                {
                    buttonControl.SetText(IGlobal.DataMgr.GetPatchText(139));
                }
            }
        }
        else
        {
            // Local loading skips the cache check: every listed bundle is registered with its
            // version and CRC, either as a set or as a single bundle.
            foreach (KeyValuePair<string, SPatchData> pair in m_PatchFileData.m_DicPatchFile)
            {
                if (IGlobal.AssetBundleMgr.IsAssetBundleSet(pair.Key)) { IGlobal.AssetBundleMgr.AddBundleSet(pair.Key, pair.Value.version, pair.Value.crc); }
                else { IGlobal.AssetBundleMgr.AddBundle(pair.Key, pair.Value.version, pair.Value.crc); }
            }

            if ((bool)Global.WindowMgr.LoginWindow)
            {
                Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
            }
        }
    }

    /// <summary>
    /// Returns true when the app version is at least the server version. For example, an app at 1.2
    /// with a server at 1.3 gives false, while 1.3 against 1.3 gives true. A server version of 0
    /// means the list did not supply one.
    /// </summary>
    public bool CheckAppVersion()
    {
        if (m_PatchFileData.m_ServerAppVersion == 0) { UnityEngine.Debug.LogError("Check Patch System"); return false; }

        if (GlobalValue.AppVersion >= m_PatchFileData.m_ServerAppVersion) { return true; }

        return false;
    }

    /// <summary>
    /// Resets the byte counters and queues every listed bundle that is not cached at its version,
    /// summing their sizes. Every bundle, cached or not, is registered with the asset-bundle
    /// manager.
    /// </summary>
    public void CheckCacheVersion()
    {
        m_DownloadFileLength = 0;
        m_CurDownloadFileLength = 0;

        // The list is created once and never cleared here, so a second call appends to entries
        // already present.
        if (m_ListDownloadFile == null) { m_ListDownloadFile = new List<SDownloadPatchData>(); }

        foreach (KeyValuePair<string, SPatchData> pair in m_PatchFileData.m_DicPatchFile)
        {
            ///목록
            string fullPath = string.Format("{0}/{1}", GlobalValue.URLDownload, pair.Key);

            if (!Caching.IsVersionCached(fullPath, (int)pair.Value.version))
            {
                SDownloadPatchData sDownload = new SDownloadPatchData();
                sDownload.DownloadURLPath = fullPath;
                sDownload.patchData = pair.Value;

                m_ListDownloadFile.Add(sDownload);

                m_DownloadFileLength += sDownload.patchData.FileLength;
            }
            else
            {
                // Marking a cached bundle as used refreshes its last-used time, so cache cleanup
                // is less likely to evict it; a false return is only logged.
                bool bMarkCheck = Caching.MarkAsUsed(fullPath, (int)pair.Value.version);

                if (!bMarkCheck)
                {
                    UnityEngine.Debug.LogError(string.Format("MarkAsUsed Error : FiePath:{0} Version{1}", fullPath, pair.Value.version));
                }
            }

            if (IGlobal.AssetBundleMgr.IsAssetBundleSet(pair.Key))
            {
                IGlobal.AssetBundleMgr.AddBundleSet(pair.Key, pair.Value.version, pair.Value.crc);
            }
            else { IGlobal.AssetBundleMgr.AddBundle(pair.Key, pair.Value.version, pair.Value.crc); }
        }
    }


    /// <summary>
    /// Prepares the login window's download UI, sets concurrency from the device memory level and
    /// starts two coroutines. Co_Download feeds requests into the queue, and Co_DownloadQueueCheck
    /// polls and retires them.
    /// </summary>
    private void StartDownload()
    {
        // The frame rate is forced to 60 during the download; CompleteDownload hands it back to
        // the options through CalcFrameRate.
        Application.targetFrameRate = 60;
        m_fProgress = 0;
        m_fProgressParticle = 0;
        m_bDownloadStop = false;
        m_MaxFileSize = m_DownloadFileLength / (float)(1024 * 1024); ///< MB

        if ((bool)Global.WindowMgr.LoginWindow)
        {
            // Below 20 files, the m_Down component is disabled. At 20 or more, the window is
            // switched to patch mode and m_Down is enabled. Its GameObject is activated in both
            // cases.
            if (m_ListDownloadFile.Count < 20)
            {
                if (Global.WindowMgr.LoginWindow.m_Down.enabled)
                {
                    Global.WindowMgr.LoginWindow.m_Down.enabled = false;
                }
            }
            else
            {
                Global.WindowMgr.LoginWindow.SetPatch(true);

                if (!Global.WindowMgr.LoginWindow.m_Down.enabled)
                {
                    Global.WindowMgr.LoginWindow.m_Down.enabled = true;
                }
            }


            Global.WindowMgr.LoginWindow.m_Down.gameObject.SetActive(true);

            Global.WindowMgr.LoginWindow.m_DownloadBar.value = 0;

            float curSize = m_CurDownloadFileLength / (float)(1024 * 1024);

            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), curSize, m_MaxFileSize, m_fProgress * 100f);
        }

        switch (Global.GameMgr.m_Option.DevieMemoryLevel)
        {
            case EDEVICE_MEMORY_LEVEL.Low: m_DownloadCount = 3; break;
            case EDEVICE_MEMORY_LEVEL.MID: m_DownloadCount = 5; break;
            case EDEVICE_MEMORY_LEVEL.High: m_DownloadCount = 7; break;
        }

        // Started by name, so it can be stopped by name with StopCoroutine.
        StartCoroutine("Co_Download");
        StartCoroutine(Co_DownloadQueueCheck(this.onUpdateDownloadProgressParticle, this.onCompleteDownloadFile));
    }


    /// <summary>
    /// Each frame, this tries to add one more request until the success count equals the list size.
    /// Because failures never raise m_nCurDownloadCnt, a failed download keeps this loop waiting
    /// and CompleteDownload is not reached.
    /// </summary>
    private IEnumerator Co_Download()
    {

        m_nCurDownloadCnt = 0;
        while (true)
        {

            if (m_nCurDownloadCnt >= m_ListDownloadFile.Count) { break; } ///< 모두 받음
            yield return 0;


            DownloadQueue();
        }

        CompleteDownload();


    }

    /// <summary>
    /// Starts at most one request per call, and only when the cache is ready, the number in flight
    /// is below m_DownloadCount, entries remain and no failure has stopped the run.
    /// </summary>
    public void DownloadQueue()
    {
        // 캐시폴더가 리셋되고 있을때
        if (!Caching.ready) { return; }

        if (m_DownloadQueue.Count >= m_DownloadCount) { return; }
        if (m_ListDownloadFile.Count <= m_DownloadFileIDX) { return; }
        if (m_bDownloadStop) { return; }

        SDownloadPatchData downloadData = m_ListDownloadFile[m_DownloadFileIDX];


        // Passing the version and CRC makes Unity store the bundle in the version-keyed cache and
        // check its CRC when it arrives.
        UnityWebRequest www = UnityWebRequest.GetAssetBundle(downloadData.DownloadURLPath, downloadData.patchData.version, downloadData.patchData.crc);
        // Send is not awaited here; completion is picked up by Co_DownloadQueueCheck polling
        // isDone.
        www.Send();

        m_DownloadQueue.Add(m_DownloadFileIDX, www);

        m_DownloadFileIDX++;


    }

    /// <summary>
    /// Every frame, this walks the in-flight requests. For an unfinished request it reports partial
    /// progress; for a finished one it reports success or failure, then removes it from the queue.
    /// </summary>
    private IEnumerator Co_DownloadQueueCheck(Action<float, long> onDownloadProgress, Action<bool, long, string> onCompleteDownLoad)
    {
        List<int> RemoveList = new List<int>();

        while (true)
        {
            yield return true;

            // This recomputes the fraction from finished files only before the partial updates
            // below add in-flight bytes.
            m_fProgressParticle = (float)m_CurDownloadFileLength / (float)m_DownloadFileLength;

            Dictionary<int, UnityWebRequest>.Enumerator IE = m_DownloadQueue.GetEnumerator();

            while (IE.MoveNext())
            {
                UnityWebRequest www = IE.Current.Value;
                int IDX = IE.Current.Key;

                SDownloadPatchData downloadData = m_ListDownloadFile[IDX];


                // The progress callback gets the request's 0 to 1 progress plus the file's full
                // size, so it can estimate bytes received.
                if (!www.isDone)
                {
                    if (onDownloadProgress != null)
                    {
                        onDownloadProgress(www.downloadProgress, downloadData.patchData.FileLength);
                    }

                    continue;
                }

                // 캐시폴더가 리셋되고 있을때
                if (!Caching.ready)
                {
                    UnityEngine.Debug.Log("Caching.ready");
                    continue;
                }

                if (www.error != null)
                {
                    UnityEngine.Debug.Log(www.error);

                    if (onCompleteDownLoad != null)
                    {
                        onCompleteDownLoad(false, downloadData.patchData.FileLength, www.error);
                    }
                }
                else
                {
                    // A null bundle after a request without errors counts as a failure, reported
                    // with patch text 10005.
                    AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(www);
                    if (assetBundle != null)
                    {
                        if (onCompleteDownLoad != null)
                        {
                            onCompleteDownLoad(true, downloadData.patchData.FileLength, null);
                        }

                        // The bundle is only needed to confirm the download; it is unloaded
                        // without its assets while the cached copy stays on disk.
                        assetBundle.Unload(false);
                    }
                    else
                    {
                        if (onCompleteDownLoad != null)
                        {
                            onCompleteDownLoad(false, downloadData.patchData.FileLength, IGlobal.DataMgr.GetPatchText(10005)); /// version
                        }
                    }
                }

                // Finished requests are collected and removed after the walk, because removing
                // from a Dictionary while enumerating it would invalidate the enumerator.
                RemoveList.Add(IDX);
            }

            if (RemoveList.Count > 0)
            {
                for (int i = 0; i < RemoveList.Count; ++i)
                {

                    m_DownloadQueue.Remove(RemoveList[i]);

                }

                RemoveList.Clear();
            }

        }
    }


    /// <summary>
    /// Updates the text with an estimate that includes one in-flight file. For example, with 10 MB
    /// finished of 50 MB and a 5 MB file at 0.4, (10 + 2) / 50 gives 24%. The bar still shows only
    /// finished files.
    /// </summary>
    private void onUpdateDownloadProgressParticle(float value, long fileSize)
    {
        //value: 0~ 1
        float fCurSize = fileSize * value;

        // Each in-flight request overwrites this value in turn, so only the last file polled in a
        // frame is reflected.
        m_fProgressParticle = (m_CurDownloadFileLength + fCurSize) / m_DownloadFileLength;

        if ((bool)Global.WindowMgr.LoginWindow)
        {
            float cutSize = (m_CurDownloadFileLength + fCurSize) / (float)(1024 * 1024);

            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), cutSize, m_MaxFileSize, m_fProgressParticle * 100f);

            Global.WindowMgr.LoginWindow.m_DownloadBar.value = m_fProgress;
        }
    }

    /// <summary>
    /// On failure, closes any open web notice, shows the error with a quit option and stops new
    /// requests. On success, adds the file's bytes and count and refreshes the bar and text.
    /// </summary>
    private void onCompleteDownloadFile(bool success, long fileSize, string errorMsg)
    {
        if (!success)
        {
            CWebNoticeWindow webNoticeWnd = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);

            if (webNoticeWnd != null)
            {
                if (webNoticeWnd.IsActive())
                {
                    webNoticeWnd.CloseWebView(false);
                    webNoticeWnd.SetActiveWindow(false);
                }
            }

            Global.WindowMgr.CreateMsgBox(errorMsg, EMSG_BOX_STYLE.OK_CANCEL, null, delegate(bool b)
            {
                if (b)
                {
                    Global.GameMgr.AppliactionQuit();
                }
            });

            UnityEngine.Debug.LogWarning("Restart And patch");
            // Requests already in flight still finish and report; only new ones are held back.
            m_bDownloadStop = true;
            return;
        }


        m_CurDownloadFileLength += fileSize;
        // This count is what lets Co_Download finish once every listed file has succeeded.
        m_nCurDownloadCnt++;


        // For example, after 20 MB of 50 MB have finished, both fractions become 0.4 and the text
        // shows 40%.
        m_fProgress = (float)m_CurDownloadFileLength / (float)m_DownloadFileLength;
        m_fProgressParticle = (float)m_CurDownloadFileLength / (float)m_DownloadFileLength;

        if ((bool)Global.WindowMgr.LoginWindow)
        {
            float curSize = m_CurDownloadFileLength / (float)(1024 * 1024);

            Global.WindowMgr.LoginWindow.m_DownloadBarText.text = string.Format(IGlobal.DataMgr.GetPatchText(10003), curSize, m_MaxFileSize, m_fProgress * 100f);
            Global.WindowMgr.LoginWindow.m_DownloadBar.value = m_fProgress;
        }

    }

    /// <summary>
    /// Runs once Co_Download sees every file done. It restores the option-based frame rate, hides
    /// the download UI, leaves patch mode and shows the web notice.
    /// </summary>
    private void CompleteDownload()
    {
        Global.GameMgr.m_Option.CalcFrameRate();

        if ((bool)Global.WindowMgr.LoginWindow)
        {
            Global.WindowMgr.LoginWindow.m_Down.gameObject.SetActive(false);
            Global.WindowMgr.LoginWindow.SetPatch(false);
            Global.WindowMgr.LoginWindow.EnableWebNoticeGUI(true);
        }
    }
}
