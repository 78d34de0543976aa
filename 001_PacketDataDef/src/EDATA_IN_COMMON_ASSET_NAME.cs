/// <summary>
/// animationdef is fixed at 0, so Max equals 5, the count of entries before it.
/// </summary>
public enum EDATA_IN_COMMON_ASSET_NAME
{
	animationdef=0,
	atlasfilelist,
	filelist,
	modelfilelist,
	modellist,
	Max
}
