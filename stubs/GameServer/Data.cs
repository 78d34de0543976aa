// The stand-in game server's view of the client's data tables: the data bundle's files under Assets/StreamingAssets,
// read with the client's own loaders (CDataManager), so that the server's rules follow the same rows as the client.
using System;
using System.IO;

namespace GameServer
{
    public static class Data
    {
        public const string Bundle = "StreamingAssets/Android/data/korea/datafile_kor.unity3d";

        public static readonly CDataManager Tables = Load();

        private static CDataManager Load()
        {
            CDataManager tables = new CDataManager();
            string dir = FindBundle();
            Read(dir, "itemdef", tables.LoadItemDef);
            Read(dir, "maxpointlist", tables.LoadMaxPointTable);
            Read(dir, "monsterdef", tables.LoadMonsterDef);
            Read(dir, "transformdef", tables.LoadTransformDef);
            Read(dir, "indundef", tables.LoadIndunDef);
            return tables;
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
