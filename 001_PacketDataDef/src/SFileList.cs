/// <summary>
/// One row of the tab-separated file list: the loader fills Id, PathType and FileName; the path
/// and the asset name are read from them.
/// </summary>
public struct  SFileList
{
	public uint     Id;			// ID
	public ushort     PathType;		// ERESOURCE_PATH
	public string FileName;			// 파일 이름

	// Resource path: the folder that PathType names, then the file name.
	public string FilePath
	{
		get { return IGlobal.ResMgr[(ERESOURCE_PATH)PathType] + FileName; }
	}

	// Name of the asset inside its bundle.
	public string AssetName
	{
		get { return FileName; }
	}
}
