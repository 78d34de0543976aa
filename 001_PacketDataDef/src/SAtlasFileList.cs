/*
 * Atlas entry naming a prefab and sprite, keyed by id and type.
 */
using UnityEngine;

public struct SAtlasFileList
{
    public uint Id;
    public ushort Type;
    public string AtlasPrefab;
    public string SpriteName;
}
