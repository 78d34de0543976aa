/*
 * Keeps string ids, a name, a picture URL and a Texture2D per entry; Index stays 0, while m_Ui_Idx
 * is a separate public index.
 */
using System;
using UnityEngine;

public class CFaceBookFriendListData : IReuseCellData
{
	public int m_Ui_Idx;
	public string m_Id;
	public string m_InviteId;
	public string m_Name;
	public string m_PictureUrl;
	public Texture2D m_Picture;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
