using UnityEngine;
using System.Collections.Generic;

public struct SAssetBundleSet
{
    public uint version;                        // 버전 정보       : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    public uint crc;                            // 파일 체크섬     : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    public string URL;                          // Asset bundle 파일의 URL : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    /// <summary>
    /// Set only after the load finishes; null means the bundle is not loaded yet.
    /// </summary>
    public AssetBundle assetBundle;             // Asset bundle이 로드된 후 Asset bundle을 이 변수에서 관리
    /// <summary>
    /// Cache of assets already read from the bundle, keyed by asset name; being a struct field, it
    /// is null until it is assigned.
    /// </summary>
    public Dictionary<string, Object> inAssets; // Asset bundle로 부터 읽혀진 개별 Asset들을 이 Dictionary에서 관리
}
