/*
 * Holds the player's friend list, a block list saved per character in a text file, and social
 * friend and invite data. Server updates come in through InsertFriend, DeleteFriend and
 * SynFriendInfo. LoadBlockList and WriteBlockList move the block list between memory and
 * "Block_<index>.txt" lines of the form Race,Class,Name,CharacterIdx. Social friend requests are
 * limited to one per minute, and the caller's callback is kept in m_SocialUpdateCall until
 * EndReqSocialFriendInfo reports the result.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class CFriendManager
{
    private List<PacketDataDef.FRIEND_INFO> m_FriendList = new List<PacketDataDef.FRIEND_INFO>();
    private List<sBLockInfo> m_BlockList = new List<sBLockInfo>();

    // 소셜 친구 정보(SDK 내부에서 가져오는 친구 정보)
    private Dictionary<string, PacketDataDef.USER_SOCIALFRIENDINFO> m_SocialFriendInfo = null;
    /// <summary>
    /// Time of the last social friend request. MinValue means none yet, so the first request always
    /// goes through.
    /// </summary>
    private DateTime m_LastTimeSocialUpdate = DateTime.MinValue;
    private Action<bool> m_SocialUpdateCall = null;

    // 초대 메시지 
    private Dictionary<string, string> m_SocialInvite = null;

    // 소셜 친구(페이스북) 제한 명수
    public ushort SocialFriendMax = 0;

    /// <summary>
    /// Reused by WriteBlockList for each line it writes.
    /// </summary>
    private StringBuilder SB = new StringBuilder();


    public List<PacketDataDef.FRIEND_INFO> FriendList
    {
        get { return m_FriendList; }
    }
    public List<sBLockInfo> BlockList
    {
        get { return m_BlockList; }
    }

    /// <summary>
    /// Clears friend and social data and resets the request timer. The block list is left alone;
    /// Clear empties it.
    /// </summary>
    public void Init()
    {
        m_FriendList.Clear();
        if (m_SocialFriendInfo != null)
            m_SocialFriendInfo.Clear();

        if (m_SocialInvite != null)
            m_SocialInvite.Clear();

        m_LastTimeSocialUpdate = DateTime.MinValue;
    }
    public void Clear()
    {
        m_FriendList.Clear();
        m_BlockList.Clear();
    }

    /// <summary>
    /// Uses the hero's index when a hero exists, even if iCharIdx is given. It returns null only
    /// when there is no hero and iCharIdx is 0.
    /// </summary>
    string GetFilePath(ulong iCharIdx = 0)
    {
        if (Global.HERO == null && iCharIdx == 0)
            return null;

        if (Global.HERO != null)
        {
            return Util.CFilePath.GetApplicationPathForFile(string.Format("Block_{0}.txt", Global.HERO.ObjectIdentity.m_Idx));
        }
        return Util.CFilePath.GetApplicationPathForFile(string.Format("Block_{0}.txt", iCharIdx));
    }
    /// <summary>
    /// Each line is split at its first three commas. For example, "1,2,Name,500" gives Race 1 and
    /// Class 2, then Name, then CharacterIdx 500 from the text after the third comma. If no file
    /// exists, the list stays empty.
    /// </summary>
    public void LoadBlockList(ulong iCharIdx = 0)
    {
        m_BlockList.Clear();

        string path = GetFilePath(iCharIdx);

        if (File.Exists(path))
        {
            using (FileStream fs = File.OpenRead(path))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    string szLine = reader.ReadLine();

                    char cSeparator = ',';

                    while (szLine != null)
                    {
                        sBLockInfo stBlockInfo = new sBLockInfo();

                        int Index = szLine.IndexOf(cSeparator, 0);

                        stBlockInfo.Race = ushort.Parse(szLine.Substring(0, Index));

                        int Index1 = szLine.IndexOf(cSeparator, Index + 1);

                        stBlockInfo.Class = ushort.Parse(szLine.Substring(Index + 1, Index1 - Index - 1));

                        int Index2 = szLine.IndexOf(cSeparator, Index1 + 1);

                        stBlockInfo.szName = szLine.Substring(Index1 + 1, Index2 - Index1 - 1);

                        stBlockInfo.CharacterIdx = ulong.Parse(szLine.Substring(Index2 + 1, szLine.Length - Index2 - 1));

                        m_BlockList.Add(stBlockInfo);

                        szLine = reader.ReadLine();
                    }
                }
            }
        }


    }
    /// <summary>
    /// Saves only when CurrentFieldID is 1000 or more and ServerIdx is neither 0 nor
    /// ulong.MaxValue.
    /// </summary>
    public void EndWriteBlockList()
    {
        if (Global.SceneMgr.CurrentFieldID >= 1000)
        {
            if (GlobalValue.ServerIdx != ulong.MaxValue && GlobalValue.ServerIdx != 0)
                WriteBlockList();
        }
    }
	/// <summary>
	/// The old file is deleted first, so an empty list leaves no file behind. It also matters
	/// because File.OpenWrite does not truncate: writing over a longer old file would leave its
	/// tail behind.
	/// </summary>
	public void WriteBlockList()
    {
        string path = GetFilePath();

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        if (m_BlockList.Count < 1)
            return;

        using (FileStream fs = File.OpenWrite(path))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                for(int i = 0;i < m_BlockList.Count; ++i)
                {
                    SB.Clear();
                    SB.AppendFormat("{0},{1},{2},{3}", m_BlockList[i].Race, m_BlockList[i].Class, m_BlockList[i].szName, m_BlockList[i].CharacterIdx);
                    writer.WriteLine(SB.ToString());
                }

            }
        }
    }
    public void DeleteBlockList()
    {
        string path = GetFilePath();

        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public PacketDataDef.FRIEND_INFO GetFriend(int i)
    {
        return m_FriendList[i];
    }
    /// <summary>
    /// Removes any entry with the same Idx before adding, so a repeated insert replaces the entry
    /// and moves it to the end.
    /// </summary>
    public void InsertFriend(PacketDataDef.FRIEND_INFO FriendData)
    {
        DeleteFriend(FriendData.Idx);

        m_FriendList.Add(FriendData);
    }
    public void DeleteFriend(ulong FriendIdx)
    {
        for (int i = 0; i < m_FriendList.Count; ++i)
        {
            if (FriendIdx == m_FriendList[i].Idx)
            {
                m_FriendList.Remove(m_FriendList[i]);
                break;
            }
        }

    }

    public sBLockInfo GetBlock(int i)
    {
        return m_BlockList[i];
    }
    /// <summary>
    /// Duplicates are checked by name, not by CharacterIdx; DeleteBlock matches by CharacterIdx.
    /// </summary>
    public void InsertBlock(ushort Class, ushort Race, string szName, ulong CharacterIdx)
    {
        for (int i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].szName == szName)
                return;
        }

        sBLockInfo stBLockInfo = new sBLockInfo();
        stBLockInfo.Class = Class;
        stBLockInfo.Race = Race;
        stBLockInfo.szName = szName;
        stBLockInfo.CharacterIdx = CharacterIdx;
        m_BlockList.Add(stBLockInfo);
    }
    public void DeleteBlock(ulong CharacterIdx)
    {
        for (int i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].CharacterIdx == CharacterIdx)
            {
                m_BlockList.Remove(m_BlockList[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Updates level, gear score and connection state for the matching friend. The entry is copied
    /// out, changed, and stored back at the same index. Unknown characters are ignored.
    /// </summary>
    public void SynFriendInfo(PacketDef.SYN_FRIENDINFO SynData)
    {
        for (int i = 0; i < m_FriendList.Count; ++i)
        {
            if (SynData.CharacterIdx == m_FriendList[i].Idx)
            {
                PacketDataDef.FRIEND_INFO Info = m_FriendList[i];
                Info.Lev = SynData.Lev;
                Info.GearScore = SynData.GearScore;
                Info.bConnect = SynData.bConnect;
                m_FriendList[i] = Info;
                return;
            }
        }
    }

    public bool IsFriend(ulong Idx)
    {
        for (int i = 0; i < m_FriendList.Count; ++i)
        {
            if (m_FriendList[i].Idx == Idx)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True once the list holds 50 or more friends.
    /// </summary>
    public bool IsFriendMax()
    {
        if (50 > m_FriendList.Count)
        {
            return false;
        }
        return true;
    }

    public bool IsBlockUser(ulong CharIdx)
    {
        for (int i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].CharacterIdx == CharIdx)
                return true;
        }
        return false;
    }

    //#. Social - 초대, 
    public void AddSocialInvite(string InviteId, string UId)
    {
        if (m_SocialInvite == null)
            m_SocialInvite = new Dictionary<string, string>();

        if (m_SocialInvite.ContainsKey(InviteId))
        {
            m_SocialInvite[InviteId] = UId;
        }
        else
        {
            m_SocialInvite.Add(InviteId, UId);
        }
    }
    public string GetSocialInvite(string InviteId)
    {
        if (m_SocialInvite != null && m_SocialInvite.ContainsKey(InviteId))
        {
            return m_SocialInvite[InviteId];
        }
        return null;
    }
    public void AddSocialFriendInfo(PacketDataDef.USER_SOCIALFRIENDINFO Info)
    {
        if (m_SocialFriendInfo == null)
        {
            m_SocialFriendInfo = new Dictionary<string, PacketDataDef.USER_SOCIALFRIENDINFO>();
        }

        if (m_SocialFriendInfo.ContainsKey(Info.szUId))
        {
            m_SocialFriendInfo[Info.szUId] = Info;
        }
        else
        {
            m_SocialFriendInfo.Add(Info.szUId, Info);
        }
    }
    public PacketDataDef.USER_SOCIALFRIENDINFO? GetSocialFriendInfo(string szUId)
    {
        if (m_SocialFriendInfo != null && m_SocialFriendInfo.ContainsKey(szUId))
        {
            return m_SocialFriendInfo[szUId];
        }
        return null;
    }
    public int GetSocialFriendCount()
    {
        if (m_SocialFriendInfo == null)
            return 0;

        return m_SocialFriendInfo.Count;
    }
    /// <summary>
    /// Within one minute of the last request, the callback gets false at once and nothing is sent.
    /// Otherwise the first 50 social friends are requested and a waiting indicator runs until
    /// EndReqSocialFriendInfo. A second call before that replaces the stored callback.
    /// </summary>
    public void ReqSocialFriendInfo(Action<bool> SocialUpdateCall)
    {
        m_SocialUpdateCall = SocialUpdateCall;

        if (m_LastTimeSocialUpdate.AddMinutes(1.0f) > DateTime.Now)
        {
            if (m_SocialUpdateCall != null)
            {
                m_SocialUpdateCall.Invoke(false);
                m_SocialUpdateCall = null;
            }
            return;
        }

        Debug.Log("ReqSocialFriendInfo");

        m_LastTimeSocialUpdate = DateTime.Now;

        Global.NetworkMgr.ReqSocialFriendList(0, 50);
        Global.WindowMgr.WaitingWindow.Play(true, true);
    }

    /// <summary>
    /// Stops the waiting indicator and reports success once to the stored callback, then drops it.
    /// </summary>
    public void EndReqSocialFriendInfo()
    {
        Global.WindowMgr.WaitingWindow.Stop();

        if (m_SocialUpdateCall != null)
        {
            m_SocialUpdateCall.Invoke(true);
            m_SocialUpdateCall = null;
        }
    }

    public struct sBLockInfo
    {
        public ushort Race;
        public ushort Class;

        public string szName;
        public ulong  CharacterIdx;
    };
}
