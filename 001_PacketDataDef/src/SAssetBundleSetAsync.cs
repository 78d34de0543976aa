using UnityEngine;
using System;

// 비동기를 위한 개별 요청의 콜백 관리를 위한 구조체
public struct SAssetBundleSetAsync
{
    /// <summary>
    /// Names one asset inside the bundle file, not the bundle itself.
    /// </summary>
    public string inAssetName;              // Asset bundle의 한 파일 안에서 로드될 개별 파일의 이름
    public System.Action<UnityEngine.Object> callback;  // 비동기가 완료되었을 때 callback할 function
}
