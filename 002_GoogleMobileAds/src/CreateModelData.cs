using UnityEngine;

/// <summary>
/// What CObjectManager needs to create one object and its model: the object id, where it stands,
/// walks to and faces, its name, the model file and kind, and the object once it exists.
/// </summary>
public struct CreateModelData
{
    public uint m_Id;
    public Vector3 m_Pos;
    public Vector3 m_DestPos;
    public Vector3 m_Dir;
    public string m_Name;
    public string m_ModelPath;
    public EMODEL_TYPE m_ModelType;
    public CBaseObject m_BaseObject;
}
