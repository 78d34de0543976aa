using UnityEngine;

// Asset bundle에 대한 기본 정보
public struct SAssetBundleRef
{
    public uint version;                        // 버전 정보       : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    public uint crc;                            // 파일 체크섬     : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    public string URL;                          // Asset bundle 파일의 URL : Asset bundle, file 정보 파일을 생성하는 툴에서 설정
    /// <summary>
    /// Stays null until the bundle file has loaded, so check it before use.
    /// </summary>
    public Object Obj;                          // Asset bundle 오브젝트   : Asset bundle 파일 load 성공 시 설정
    /// <summary>
    /// While this is set, another request for the same name should wait for the running load
    /// instead of starting a second one.
    /// </summary>
    public bool isLoadAsync;                    // 비동기 로드로 설정된 것인지 : 동시에 하나의 이름으로된 파일 중복 로딩을 방지하기위해 추가된 플래그
}
