/// <summary>
/// Three resource loading modes, valued 0, 1 and 2 in declared order.
/// </summary>
public enum ERESOURCE_LOAD_TYPE
{
	asset_bundle_cache,
	streamingAssets,
	streamingAssets_with_pool,
}
