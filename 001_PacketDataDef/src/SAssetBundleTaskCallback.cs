using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using System;

// AssetBundle 비동기 로드 완료 대 callback을 관리하기 위한 struct
public struct SAssetBundleTaskCallback
{
    /// <summary>
    /// One task and one request are shared by every caller waiting on the same bundle.
    /// </summary>
    public Task task;                               // 비동기 로드 안료 대 callback 하기 위한 task
    public UnityWebRequest www;                     // Asset을 읽기 위한 웹서비스
    /// <summary>
    /// All callbacks collected while the load runs are invoked once it completes.
    /// </summary>
    public List<Action<UnityEngine.Object>> callBacks;          // 동시에 요청들어온 리턴 함수를 저장하기 위한 List
}
