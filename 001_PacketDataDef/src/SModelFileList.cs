/// <summary>
/// Two parallel pairs of path and bundle name, the 01 fields going with each other and the 02
/// fields with each other.
/// </summary>
public struct  SModelFileList
{
	public uint     Id;			// ID
	public ushort     BasePartsActive01;
	public ushort     BasePartsActive02;
	public string FilePath01;			// 파일 경로
	public string FilePath02;			// 파일 경로
	public string BundleName01;			// 번들 이름
	public string BundleName02;			// 번들 이름
}
