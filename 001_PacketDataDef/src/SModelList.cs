/// <summary>
/// Links a model ID to an SModelFileList entry through ModelFileId.
/// </summary>
public struct  SModelList
{
	public uint     Id;			// ID
	public uint     ModelFileId;	// 모델 파일 ID
}
