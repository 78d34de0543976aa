/// <summary>
/// Cloud service capability values; 1 and 256 use separate bits.
/// </summary>
public enum SK_CloudServiceCapability
{
        None = 0,
        MusicCatalogPlayback = 1,
        AddToCloudMusicLibrary = 256
}
