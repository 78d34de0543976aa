/*
 * Holds a user's ID, name and e-mail as strings.
 */
using UnityEngine;

public struct UserInfo
{
    public string ID;
    public string Name;
    public string EMail;
}
