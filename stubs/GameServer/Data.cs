// The stand-in game server's view of the client's data tables: the data bundle's files under Assets/StreamingAssets,
// read with the client's own loaders (CDataManager), so that the server's rules follow the same rows as the client
// (and its name texts, for the texts that the server sends).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public static class Data
    {
        public const string Bundle = "StreamingAssets/Android/data/korea/datafile_kor.unity3d";
        /// <summary>The dynamic data bundle beside it: the text lists and the fields' regen files.</summary>
        public const string DynamicBundle = "ddatafile_kor.unity3d";
        public const string Texts = "ddatafile_kor.unity3d";      // the text lists' bundle beside it

        public static readonly CDataManager Tables = Load();

        private static CDataManager Load()
        {
            CDataManager tables = new CDataManager();
            string dir = FindBundle();
            Read(dir, "itemdef", tables.LoadItemDef);
            Read(dir, "skilldef", tables.LoadSkillDef);
            Read(dir, "fielddef", tables.LoadFieldDef);
            Read(dir, "npcdef", tables.LoadNpcDef);
            Read(dir, "npcfunclist", tables.LoadNpcFuncList);
            Read(dir, "npcfriendship", tables.LoadNpcFriendship);
            Read(dir, "npcfriendshipgift", tables.LoadNpcFriendshipGiftList);
            Read(dir, "npcfriendshipreward", tables.LoadNpcFriendshipRewardList);
            Read(dir, "bootydef", tables.LoadBootyDef);
            Read(dir, "bootyexptable", tables.LoadBootyExpTable);
            Read(dir, "regendef", tables.LoadRegenDef);
            // The regen data of each field that has regen points, from the file its fielddef row names (as the client
            // loads it on entering the field: CSceneManager.LoadFieldRegenData).
            HashSet<ushort> fields = new HashSet<ushort>();
            foreach (SRegenDEF r in tables.GetRegenDef().Values)
                if (fields.Add(r.FieldId))
                    Read(Path.Combine(Path.GetDirectoryName(dir), DynamicBundle), Path.GetFileNameWithoutExtension(tables.GetFieldDef(r.FieldId).Value.RegenFileName),
                        reader => tables.LoadRegenDataDef(reader));
            Read(dir, "itemlimit", tables.LoadItemLimit);
            Read(dir, "invenexpanddef", tables.LoadInvenExpandDef);
            Read(dir, "pointuse", tables.LoadPointUse);
            Read(dir, "attendrewardlist", tables.LoadAttendRewardList);
            Read(dir, "cashshopcategoryevent", tables.LoadCashShopCategoryEventList);
            Read(dir, "cashproductitemlist", tables.LoadCashProductItemList);
            Read(dir, "characterevent", tables.LoadCharacterEvent);
            Read(dir, "charactereventrewardlist", tables.LoadCharacterEventReward);
            using (StreamReader reader = new StreamReader(Path.Combine(dir, "..", Texts, "nametextlist_kor.txt")))
                tables.LoadNameTextList(reader);
            Read(dir, "guildpermit", tables.LoadGuildPermit);
            Read(dir, "guildcontribreward", tables.LoadGuildContribReward);
            Read(dir, "maxpointlist", tables.LoadMaxPointTable);
            Read(dir, "monsterdef", tables.LoadMonsterDef);
            Read(dir, "transformdef", tables.LoadTransformDef);
            Read(dir, "indundef", tables.LoadIndunDef);
            Read(dir, "indunreward", tables.LoadIndunRewardList);
            Read(dir, "indunrewardprice", tables.LoadIndunRewardPriceList);
            return tables;
        }

        /// <summary>What the regen data places of one object type (SRegenDataDEF.ObjectType, EOBJECT_TYPE), on every field.</summary>
        public static List<SRegenDataDEF> Placed(EOBJECT_TYPE Type)
        {
            List<SRegenDataDEF> rows = new List<SRegenDataDEF>();
            foreach (List<SRegenDataDEF> regen in Tables.GetRegenDataDef().dic.Values)
                rows.AddRange(regen.FindAll(r => r.ObjectType == (ushort)Type));
            return rows;
        }

        /// <summary>An NPC's object id on the wire (NPC_INFO.Id): 50000 and its SNpcDEF id.</summary>
        public static uint NpcObjectId(ushort NpcDefId)
        {
            return 50000u + NpcDefId;
        }

        /// <summary>Whether an NPC is a portal: its only function is PORTAL, as the client reads it (CRecvParser_Npc).</summary>
        public static bool IsPortal(ushort NpcDefId)
        {
            SNpcDEF? npc = Tables.GetNpcDef(NpcDefId);
            List<SNpcFunc> funcs = npc == null ? null : Tables.GetNpcFuncList(npc.Value.FuncListId);
            return funcs != null && funcs.Count == 1 && funcs[0].FuncId == (ushort)ENPC_FUNC.PORTAL;
        }

        private static void Read(string Dir, string Name, Action<BinaryReader> Loader)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(Dir, Name + ".bytes"))))
                Loader(reader);
        }

        /// <summary>The data bundle's folder in the Assets folder above the working or the program's directory.</summary>
        private static string FindBundle()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", Bundle)))
                        return Path.Combine(d.FullName, "Assets", Bundle);
            throw new DirectoryNotFoundException("Assets/" + Bundle);
        }
    }
}
