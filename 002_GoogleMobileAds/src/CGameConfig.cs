/*
 * Persists client-side settings as INI-style text files under the application path: a global file
 * with the last server and the last character per server, a file with the last instance
 * connection, and one option file per character. Each nested struct follows the same cycle. Init
 * resolves its file path and empties its maps, LoadData reads the file when it exists and hands
 * the text to Parse, and Save rewrites the whole file from the fields. CGameConfig runs that cycle
 * for the game-info and instance structs, in that order. m_CharacterOption is not touched by those
 * calls and takes a character index in its own Init. Errors raised while the lines are being
 * written are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using IniParser.Model;
using IniParser.Parser;
using Util;

/// <summary>
/// Holds the three setting groups as struct fields. Because they are value types, the calls below
/// change these fields in place, whereas a copy taken into a local variable would be changed
/// without affecting them.
/// </summary>
public class CGameConfig {
    /// <summary>
    /// Per-character options, whose file name is built from the character index given to its Init.
    /// </summary>
    public CGameConfig.SCharacterOption m_CharacterOption;

    public CGameConfig.SGameInfo m_GameInfo;

    public CGameConfig.SIndunInfo m_IndunInfo;

    public CGameConfig()
    {
    }

    /// <summary>
    /// Must run before LoadData and Save. Without a path, LoadData finds no file because
    /// File.Exists returns false for null, and Save returns at once.
    /// </summary>
    public void Init()
    {
        this.m_GameInfo.Init("GameConfig");
        this.m_IndunInfo.Init("IndunInfo");
    }

    /// <summary>
    /// Game info loads before instance info. A missing file leaves that struct's current values
    /// unchanged.
    /// </summary>
    public void LoadData()
    {
        this.m_GameInfo.LoadData();
        this.m_IndunInfo.LoadData();
    }

    public void Save()
    {
        this.m_GameInfo.Save();
        this.m_IndunInfo.Save();
    }

    /// <summary>
    /// Remembers the last instance connection (character index, time, token, id, port and address)
    /// in a [lastindun] section.
    /// </summary>
    public struct SIndunInfo
    {
        public ulong m_CharacterIdx;

        public DateTime m_Time;

        public uint m_Token;

        public ushort m_Id;

        public ushort m_Port;

        public string m_Ip;

        private string m_FilePath;

        /// <summary>
        /// Overwrites all six values in memory only; nothing reaches disk until Save.
        /// </summary>
        public void Set(ulong _CharacterIdx, DateTime _Time, uint _Token, ushort _Id, ushort _Port, string _Ip)
        {
            this.m_CharacterIdx = _CharacterIdx;
            this.m_Time = _Time;
            this.m_Token = _Token;
            this.m_Id = _Id;
            this.m_Port = _Port;
            this.m_Ip = _Ip;
        }

        /// <summary>
        /// Only the path is set; no field is reset, so values from an earlier load or Set survive.
        /// </summary>
        public void Init(string FileName)
        {
            this.m_FilePath = CFilePath.GetApplicationPathForFile(FileName);
        }

        /// <summary>
        /// A malformed number or date in the file makes Parse throw, and that exception propagates
        /// out of LoadData.
        /// </summary>
        public void LoadData()
        {
            if (File.Exists(this.m_FilePath))
            {
                using (FileStream fileStream = File.OpenRead(this.m_FilePath))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string text = streamReader.ReadToEnd();
                        this.Parse(text);
                        streamReader.Close();
                    }
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Each numeric key and the time are applied only when present and non-empty, so absent
        /// keys keep their earlier values. The ip key is copied without that check whenever the
        /// section exists.
        /// </summary>
        public void Parse(string text)
        {
            IniDataParser iniDataParser = new IniDataParser();
            IniData iniData = iniDataParser.Parse(text);
            if (iniData["lastindun"] != null)
            {
                if (!string.IsNullOrEmpty(iniData["lastindun"]["cid"]))
                {
                    this.m_CharacterIdx = ulong.Parse(iniData["lastindun"]["cid"]);
                }
                if (!string.IsNullOrEmpty(iniData["lastindun"]["time"]))
                {
                    // DateTime.Parse uses the current culture, matching how Save formats m_Time
                    // through "{0}", so the round trip assumes the same culture at save and load
                    // time.
                    this.m_Time = DateTime.Parse(iniData["lastindun"]["time"]);
                }
                if (!string.IsNullOrEmpty(iniData["lastindun"]["token"]))
                {
                    this.m_Token = uint.Parse(iniData["lastindun"]["token"]);
                }
                if (!string.IsNullOrEmpty(iniData["lastindun"]["id"]))
                {
                    this.m_Id = ushort.Parse(iniData["lastindun"]["id"]);
                }
                if (!string.IsNullOrEmpty(iniData["lastindun"]["port"]))
                {
                    this.m_Port = ushort.Parse(iniData["lastindun"]["port"]);
                }
                this.m_Ip = iniData["lastindun"]["ip"];
            }
        }

        /// <summary>
        /// Rewrites the whole file and returns without writing when Init has not set a path.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.m_FilePath))
            {
                return;
            }
            // The writer is created outside the try, so a failure while opening the file
            // propagates to the caller; only errors from the writes reach the catch.
            using (TextWriter textWriter = new StreamWriter(this.m_FilePath))
            {
                try
                {
                    textWriter.WriteLine("[lastindun]");
                    textWriter.WriteLine("cid={0}", this.m_CharacterIdx);
                    // Written in the current culture's default DateTime format, which Parse reads
                    // back with DateTime.Parse; fractions of a second are not kept.
                    textWriter.WriteLine("time={0}", this.m_Time);
                    textWriter.WriteLine("token={0}", this.m_Token);
                    textWriter.WriteLine("id={0}", this.m_Id);
                    textWriter.WriteLine("port={0}", this.m_Port);
                    textWriter.WriteLine("ip={0}", this.m_Ip);
                    textWriter.Close();
                }
                catch (Exception ex)
                {
                    // A disk-full error shows the fixed interface text with id 12144; any other
                    // error shows the exception message.
                    if (GlobalUtill.IsDiskFull(ex))
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12144u), EMSG_BOX_STYLE.Ok, null, null);
                    }
                    else
                    {
                        Global.WindowMgr.CreateMsgBox(ex.Message, EMSG_BOX_STYLE.Ok, null, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remembers the last server chosen and, per server id, the last character index used there,
    /// stored in [lastserver] and [lastinfo] sections.
    /// </summary>
    public struct SGameInfo
    {
        public ushort m_ServerNum;

        public ushort m_LastServer;

        /// <summary>
        /// Null until Init creates it. SetLastCharacterIdx, GetLastCharacterIdx and Parse all
        /// dereference it, so Init has to run first.
        /// </summary>
        private Dictionary<ushort, ulong> m_LastServerCharacter;

        private string m_FilePath;

        public void SetLastServer(ushort _LastServer)
        {
            this.m_LastServer = _LastServer;
        }

        /// <summary>
        /// Inserts or overwrites, so repeated calls for one server keep only the latest character
        /// index.
        /// </summary>
        public void SetLastCharacterIdx(ushort ServerId, ulong CharacterIdx)
        {
            if (this.m_LastServerCharacter.ContainsKey(ServerId))
            {
                this.m_LastServerCharacter[ServerId] = CharacterIdx;
            }
            else
            {
                this.m_LastServerCharacter.Add(ServerId, CharacterIdx);
            }
        }

        /// <summary>
        /// Returns 0 for a server with no recorded character, for example an id that was never set
        /// and is absent from the file.
        /// </summary>
        public ulong GetLastCharacterIdx(ushort ServerId)
        {
            if (this.m_LastServerCharacter.ContainsKey(ServerId))
            {
                return this.m_LastServerCharacter[ServerId];
            }
            return 0uL;
        }

        /// <summary>
        /// Reuses and clears an existing map instead of replacing it, so each Init starts from an
        /// empty map.
        /// </summary>
        public void Init(string FileName)
        {
            this.m_FilePath = CFilePath.GetApplicationPathForFile(FileName);
            if (this.m_LastServerCharacter == null)
            {
                this.m_LastServerCharacter = new Dictionary<ushort, ulong>();
            }
            else
            {
                this.m_LastServerCharacter.Clear();
            }
        }

        public void LoadData()
        {
            if (File.Exists(this.m_FilePath))
            {
                using (FileStream fileStream = File.OpenRead(this.m_FilePath))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string text = streamReader.ReadToEnd();
                        this.Parse(text);
                        streamReader.Close();
                    }
                    fileStream.Close();
                }
            }
        }

        public void Parse(string text)
        {
            IniDataParser iniDataParser = new IniDataParser();
            IniData iniData = iniDataParser.Parse(text);
            if (iniData["lastserver"] != null && !string.IsNullOrEmpty(iniData["lastserver"]["sid"]))
            {
                this.m_LastServer = ushort.Parse(iniData["lastserver"]["sid"]);
            }
            if (iniData["lastinfo"] != null)
            {
                Dictionary<string, KeyData>.Enumerator enumerator = iniData["lastinfo"].ToDictionary(k => k.KeyName).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ushort key = ushort.Parse(enumerator.Current.Value.KeyName);
                    // The default integer style of ulong.Parse allows leading and trailing white
                    // space, so the trailing space Save writes after each value does not break the
                    // read.
                    ulong value = ulong.Parse(enumerator.Current.Value.Value);
                    this.m_LastServerCharacter.Add(key, value);
                }
            }
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(this.m_FilePath))
            {
                return;
            }
            using (TextWriter textWriter = new StreamWriter(this.m_FilePath))
            {
                try
                {
                    textWriter.WriteLine("[lastserver]");
                    textWriter.WriteLine("sid={0}", this.m_LastServer);
                    textWriter.WriteLine("[lastinfo]");
                    // One key=value line per server, in the dictionary's enumeration order, each
                    // followed by a trailing space.
                    Dictionary<ushort, ulong>.Enumerator enumerator = this.m_LastServerCharacter.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        textWriter.WriteLine("{0}={1} ", enumerator.Current.Key, enumerator.Current.Value);
                    }
                    textWriter.Close();
                }
                catch (Exception ex)
                {
                    if (GlobalUtill.IsDiskFull(ex))
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12144u), EMSG_BOX_STYLE.Ok, null, null);
                    }
                    else
                    {
                        Global.WindowMgr.CreateMsgBox(ex.Message, EMSG_BOX_STYLE.Ok, null, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Options for one character, stored in a file named after its index: auto-battle settings,
    /// display flags, and per-id timestamps or quest ids that decide whether a notice or popup was
    /// already dismissed today.
    /// </summary>
    public struct SCharacterOption
    {
        public ulong m_CharacterIdx;

        public float m_AutoBattlePotionPercent;

        public bool m_AutoDungeon;

        public bool m_AutoCounterAttack;

        public bool m_bShowMaileage;

        public bool m_bGPGInit;

        public Dictionary<ushort, DateTime> m_PurchasingGuidanceData;

        private Dictionary<ushort, DateTime> m_CashShopEvent;

        private Dictionary<ushort, ushort> m_QuestSystemNoticePopup;

        private DateTime m_DungeonGearScoreNotice;

        private string m_FilePath;

        /// <summary>
        /// Resets every option except m_bShowMaileage, empties the three maps while reusing
        /// existing instances, and derives the path; for example, index 42 gives C_42.opt.
        /// </summary>
        public void Init(ulong CharacterIdx)
        {
            this.m_CharacterIdx = CharacterIdx;
            // 0.7 is the default potion threshold, the same value SetDefault restores.
            this.m_AutoBattlePotionPercent = 0.7f;
            this.m_AutoDungeon = true;
            this.m_AutoCounterAttack = false;
            this.m_bGPGInit = false;
            if (this.m_PurchasingGuidanceData == null)
            {
                this.m_PurchasingGuidanceData = new Dictionary<ushort, DateTime>();
            }
            else
            {
                this.m_PurchasingGuidanceData.Clear();
            }
            if (this.m_CashShopEvent == null)
            {
                this.m_CashShopEvent = new Dictionary<ushort, DateTime>();
            }
            else
            {
                this.m_CashShopEvent.Clear();
            }
            this.m_DungeonGearScoreNotice = DateTime.MinValue;
            if (this.m_QuestSystemNoticePopup == null)
            {
                this.m_QuestSystemNoticePopup = new Dictionary<ushort, ushort>();
            }
            else
            {
                this.m_QuestSystemNoticePopup.Clear();
            }
            string fileName = string.Format("C_{0}.opt", CharacterIdx);
            this.m_FilePath = CFilePath.GetApplicationPathForFile(fileName);
        }

        /// <summary>
        /// Resets only the scalar options, including m_bShowMaileage. The maps, the gear-score date
        /// and the file path stay as they are.
        /// </summary>
        public void SetDefault()
        {
            this.m_AutoBattlePotionPercent = 0.7f;
            this.m_AutoDungeon = true;
            this.m_AutoCounterAttack = false;
            this.m_bShowMaileage = false;
            this.m_bGPGInit = false;
        }

        /// <summary>
        /// Returns without change when the file is absent, so the values from Init remain in
        /// effect.
        /// </summary>
        public void LoadData()
        {
            if (File.Exists(this.m_FilePath))
            {
                using (FileStream fileStream = File.OpenRead(this.m_FilePath))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string text = streamReader.ReadToEnd();
                        this.Parse(text);
                        streamReader.Close();
                    }
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Applies only the sections that exist and leaves the other fields untouched. Map sections
        /// are merged into the maps, replacing the value for a repeated id rather than throwing.
        /// </summary>
        public void Parse(string text)
        {
            IniDataParser iniDataParser = new IniDataParser();
            IniData iniData = iniDataParser.Parse(text);
            if (iniData["auto"] != null)
            {
                if (!string.IsNullOrEmpty(iniData["auto"]["potion"]))
                {
                    // float.Parse uses the current culture, the same culture Save uses to write
                    // the number.
                    this.m_AutoBattlePotionPercent = float.Parse(iniData["auto"]["potion"]);
                }
                if (!string.IsNullOrEmpty(iniData["auto"]["dungeon"]))
                {
                    // bool.Parse ignores case, so it reads back the True/False text that Save
                    // writes.
                    this.m_AutoDungeon = bool.Parse(iniData["auto"]["dungeon"]);
                }
                if (!string.IsNullOrEmpty(iniData["auto"]["counter_attack"]))
                {
                    this.m_AutoCounterAttack = bool.Parse(iniData["auto"]["counter_attack"]);
                }
            }
            if (iniData["PurchaseGuiding"] != null)
            {
                Dictionary<string, KeyData>.Enumerator enumerator = iniData["PurchaseGuiding"].ToDictionary(k => k.KeyName).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Only entries with a key name are taken. A missing value becomes
                    // DateTime.MinValue, which IsTodayNotOpen_PurchaseGuiding later treats as not
                    // today and removes.
                    if (enumerator.Current.Value.KeyName != null)
                    {
                        ushort key = ushort.Parse(enumerator.Current.Value.KeyName);
                        DateTime date;
                        if (enumerator.Current.Value.Value != null)
                        {
                            date = DateTime.Parse(enumerator.Current.Value.Value);
                        }
                        else
                        {
                            date = DateTime.MinValue;
                        }
                        if (!this.m_PurchasingGuidanceData.ContainsKey(key))
                        {
                            this.m_PurchasingGuidanceData.Add(key, date);
                        }
                        else
                        {
                            this.m_PurchasingGuidanceData[key] = date;
                        }
                    }
                }
            }
            if (iniData["showMaileage"] != null && !string.IsNullOrEmpty(iniData["showMaileage"]["buy"]))
            {
                this.m_bShowMaileage = bool.Parse(iniData["showMaileage"]["buy"]);
            }
            if (iniData["GPG"] != null && !string.IsNullOrEmpty(iniData["GPG"]["init"]))
            {
                this.m_bGPGInit = bool.Parse(iniData["GPG"]["init"]);
            }
            if (iniData["cashshopevent"] != null)
            {
                Dictionary<string, KeyData>.Enumerator enumerator2 = iniData["cashshopevent"].ToDictionary(k => k.KeyName).GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    if (enumerator2.Current.Value.KeyName != null)
                    {
                        ushort key2 = ushort.Parse(enumerator2.Current.Value.KeyName);
                        DateTime date2;
                        if (enumerator2.Current.Value.Value != null)
                        {
                            date2 = DateTime.Parse(enumerator2.Current.Value.Value);
                        }
                        else
                        {
                            date2 = DateTime.MinValue;
                        }
                        if (!this.m_CashShopEvent.ContainsKey(key2))
                        {
                            this.m_CashShopEvent.Add(key2, date2);
                        }
                        else
                        {
                            this.m_CashShopEvent[key2] = date2;
                        }
                    }
                }
            }
            // A present NotOpenTime replaces the date; otherwise the DateTime.MinValue from Init
            // stays, meaning no date is stored.
            if (iniData["DungeonGearScoreNotice"] != null && !string.IsNullOrEmpty(iniData["DungeonGearScoreNotice"]["NotOpenTime"]))
            {
                this.m_DungeonGearScoreNotice = DateTime.Parse(iniData["DungeonGearScoreNotice"]["NotOpenTime"]);
            }
            // This section name must match the one Save writes, letter for letter, or saved popups
            // are not read back.
            if (iniData["QyestSystemNoticePopup"] != null)
            {
                Dictionary<string, KeyData>.Enumerator enumerator3 = iniData["QyestSystemNoticePopup"].ToDictionary(k => k.KeyName).GetEnumerator();
                while (enumerator3.MoveNext())
                {
                    if (enumerator3.Current.Value.KeyName != null)
                    {
                        ushort questType = 0;
                        ushort questId = 0;
                        questType = ushort.Parse(enumerator3.Current.Value.KeyName);
                        if (enumerator3.Current.Value.Value != null)
                        {
                            questId = ushort.Parse(enumerator3.Current.Value.Value);
                        }
                        // Pairs with a zero quest type or a zero quest id are dropped, so the file
                        // never puts a 0 into the map.
                        if (questType != 0 && questId != 0)
                        {
                            if (!this.m_QuestSystemNoticePopup.ContainsKey(questType))
                            {
                                this.m_QuestSystemNoticePopup.Add(questType, questId);
                            }
                            else
                            {
                                this.m_QuestSystemNoticePopup[questType] = questId;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the id with the current local time, which makes IsTodayNotOpen_PurchaseGuiding
        /// return true for it until the calendar day changes.
        /// </summary>
        public void AddPurchaseGuiding(ushort id)
        {
            if (!this.m_PurchasingGuidanceData.ContainsKey(id))
            {
                this.m_PurchasingGuidanceData.Add(id, DateTime.Now);
            }
            else
            {
                this.m_PurchasingGuidanceData[id] = DateTime.Now;
            }
        }

        /// <summary>
        /// Writes every section from the in-memory state, replacing the file's previous content,
        /// and returns without writing when Init has not set a path.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.m_FilePath))
            {
                return;
            }
            using (TextWriter textWriter = new StreamWriter(this.m_FilePath))
            {
                try
                {
                    textWriter.WriteLine("[auto]");
                    textWriter.WriteLine("potion={0}", this.m_AutoBattlePotionPercent);
                    textWriter.WriteLine("dungeon={0}", this.m_AutoDungeon);
                    textWriter.WriteLine("counter_attack={0}", this.m_AutoCounterAttack);
                    textWriter.WriteLine("[cash]");
                    textWriter.WriteLine("[PurchaseGuiding]");
                    Dictionary<ushort, DateTime>.Enumerator enumerator = this.m_PurchasingGuidanceData.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        textWriter.WriteLine("{0}={1} ", enumerator.Current.Key, enumerator.Current.Value);
                    }
                    textWriter.WriteLine("[showMaileage]");
                    textWriter.WriteLine("buy={0}", this.m_bShowMaileage);
                    textWriter.WriteLine("[GPG]");
                    textWriter.WriteLine("init={0}", this.m_bGPGInit);
                    textWriter.WriteLine("[cashshopevent]");
                    Dictionary<ushort, DateTime>.Enumerator enumerator2 = this.m_CashShopEvent.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        textWriter.WriteLine("{0}={1} ", enumerator2.Current.Key, enumerator2.Current.Value);
                    }
                    textWriter.WriteLine("[DungeonGearScoreNotice]");
                    // DateTime.MinValue is written when no date was saved; Parse reads it back and
                    // IsTodayNotOpen_DungeonGearScore treats it as no date.
                    textWriter.WriteLine("NotOpenTime={0}", this.m_DungeonGearScoreNotice);
                    textWriter.WriteLine("[QyestSystemNoticePopup]");
                    Dictionary<ushort, ushort>.Enumerator enumerator3 = this.m_QuestSystemNoticePopup.GetEnumerator();
                    while (enumerator3.MoveNext())
                    {
                        textWriter.WriteLine("{0}={1} ", enumerator3.Current.Key, enumerator3.Current.Value);
                    }
                    textWriter.Close();
                }
                catch (Exception ex)
                {
                    if (GlobalUtill.IsDiskFull(ex))
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12144u), EMSG_BOX_STYLE.Ok, null, null);
                    }
                    else
                    {
                        Global.WindowMgr.CreateMsgBox(ex.Message, EMSG_BOX_STYLE.Ok, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Records the current time for the category, replacing any earlier stamp, in memory only.
        /// Does nothing before Init has created the map.
        /// </summary>
        public void SaveCashShopEvent(ushort Category)
        {
            if (this.m_CashShopEvent == null)
            {
                return;
            }
            if (this.m_CashShopEvent.ContainsKey(Category))
            {
                this.m_CashShopEvent.Remove(Category);
            }
            this.m_CashShopEvent.Add(Category, DateTime.Now);
        }

        /// <summary>
        /// Replaces any stored id for the quest type with the given one; Save is needed to persist
        /// it.
        /// </summary>
        public void SaveQuestSystemNoticePopup(ushort iQuestType, ushort iQuestId)
        {
            if (this.m_QuestSystemNoticePopup == null)
            {
                return;
            }
            if (this.m_QuestSystemNoticePopup.ContainsKey(iQuestType))
            {
                this.m_QuestSystemNoticePopup.Remove(iQuestType);
            }
            this.m_QuestSystemNoticePopup.Add(iQuestType, iQuestId);
        }

        /// <summary>
        /// Stores the time as given; IsTodayNotOpen_DungeonGearScore compares only its calendar
        /// day.
        /// </summary>
        public void SaveDungeonGearScoreNotice(DateTime time)
        {
            this.m_DungeonGearScoreNotice = time;
        }

        /// <summary>
        /// True only when a date is stored and it falls on today's local calendar day. For example,
        /// a stamp at 09:00 checked at 23:00 the same day gives true; checked the next day, it
        /// gives false.
        /// </summary>
        public bool IsTodayNotOpen_DungeonGearScore()
        {
            return DateTime.MinValue != this.m_DungeonGearScoreNotice && (this.m_DungeonGearScoreNotice.Year == DateTime.Now.Year && this.m_DungeonGearScoreNotice.Month == DateTime.Now.Month && this.m_DungeonGearScoreNotice.Day == DateTime.Now.Day);
        }

        /// <summary>
        /// Compares year, month and day with today. A stamp from any other day is deleted here, so
        /// the check also prunes stale entries, and the id reads as absent afterwards.
        /// </summary>
        public bool IsTodayNotOpen_PurchaseGuiding(ushort id)
        {
            if (this.m_PurchasingGuidanceData == null)
            {
                return false;
            }
            if (!this.m_PurchasingGuidanceData.ContainsKey(id))
            {
                return false;
            }
            if (this.m_PurchasingGuidanceData[id].Year != DateTime.Now.Year || this.m_PurchasingGuidanceData[id].Month != DateTime.Now.Month || this.m_PurchasingGuidanceData[id].Day != DateTime.Now.Day)
            {
                this.m_PurchasingGuidanceData.Remove(id);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rule as the purchase-guiding check, applied to cash-shop categories: true only for
        /// a stamp from today, and an older stamp is removed.
        /// </summary>
        public bool IsTodayNotOpen(ushort Category)
        {
            if (this.m_CashShopEvent == null)
            {
                return false;
            }
            if (!this.m_CashShopEvent.ContainsKey(Category))
            {
                return false;
            }
            if (this.m_CashShopEvent[Category].Year != DateTime.Now.Year || this.m_CashShopEvent[Category].Month != DateTime.Now.Month || this.m_CashShopEvent[Category].Day != DateTime.Now.Day)
            {
                this.m_CashShopEvent.Remove(Category);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when no id is stored for the type or the stored id is lower than the given one. For
        /// example, with 5 stored, asking 7 gives true while asking 5 or 3 gives false. Before Init
        /// has created the map it returns false.
        /// </summary>
        public bool IsQuestSystemPopupOpen(ushort iQuestType, ushort iQuestId)
        {
            if (this.m_QuestSystemNoticePopup == null)
            {
                return false;
            }
            if (!this.m_QuestSystemNoticePopup.ContainsKey(iQuestType))
            {
                return true;
            }
            if (this.m_QuestSystemNoticePopup[iQuestType] < iQuestId)
            {
                return true;
            }
            return false;
        }
    }
}
