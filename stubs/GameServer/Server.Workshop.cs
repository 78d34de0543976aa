// The stand-in game server, the item workshop: enhance, reforge, craft, polishing, extract, making,
// decompose, alchemy and descent. Each answer takes the materials and the gold that the workshop item's facts name
// from the character's items and points and gives back the changed records. It knows the workshop rows of the
// client's data tables (itemdef, itemenhance, itemenhancematerial ...) by the few facts its answers need; every
// attempt succeeds (no dice).
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The character's items by position (0..31 worn, 32.. the bag) and its points by EPOINT_TYPE.</summary>
        public List<ITEM_INFO> Items = new List<ITEM_INFO>();
        public Dictionary<ushort, long> Points = new Dictionary<ushort, long>();

        private static long s_NextItemIdx = 1;

        public int FindItem(ushort Pos)
        {
            return Items.FindIndex(i => i.Pos == Pos);
        }

        public long Point(ushort Type)
        {
            long v;
            return Points.TryGetValue(Type, out v) ? v : 0;
        }
    }

    /// <summary>What the server knows of a workshop item (the rows the client's tables hold for it).</summary>
    public struct WorkshopFacts
    {
        public ushort ItemId;
        public byte EnhanceMax;             // itemenhance rows 1..EnhanceMax; 0: not enhanceable
        public long EnhanceGold;            // each level's material list: gold and one stone kind
        public ushort EnhanceMatId;
        public short EnhanceMatAmount;
        public ushort DecomposeToId;        // itemdecompose: what one item gives; 0: not decomposable
        public short DecomposeToAmount;
        public ushort ExtractToId;          // extracting: what the item gives; 0: not extractable
        public short ExtractToAmount;
        public long ReforgeGold;            // reforge: gold per exp fed (itemreforge's PriceRate); 0: not reforgeable
        public uint[] ReforgeCaps;          // itemreforge rows by level: the exp that fills the level
        public uint ReforgeExp;             // the exp the item gives as a reforge material (itemdef Exp x MinItemAmount)
        public long CraftGold;              // craft: gold per option (itemcraft's Price); 0: no craft
        public byte CraftSlots;             // itemcraft's ItemCount: the option slots that open
        public long PolishingGold;          // polishing: gold per attempt (itempolishingprice); 0: no polishing
        public byte PolishingMax;           // itempolishing's last ability row: a slot's highest level
        public ushort DescentMatId;         // itemdescent: what handing a level down takes
        public short DescentMatAmount;
    }

    /// <summary>A making or alchemy recipe: what it gives for what it takes (per count).</summary>
    public struct WorkshopRecipe
    {
        public ushort Id;                   // making id, or the alchemy's material item id (as the client asks for it)
        public ushort ItemId;               // the item it gives
        public ushort MatId;
        public short MatAmount;
        public long Gold;
    }

    public partial class Server
    {
        // EERROR_CODE's item and point members as they cross the wire (see Rtn).
        public const short INVALID_ITEM = -1600, INVALID_ITEMPOS = -1601, NOTENOUGH_ITEM = -1602, NOTENOUGH_ITEMSLOT = -1603,
            DONTEXIST_ITEM = -1607, DONTENHANCE_ITEM = -1609, NOMOREENHANCE_ITEM = -1611, DONTREFORGE_ITEM = -1612,
            DONTCRAFT_ITEM = -1614, DONTPOLISHING_ITEM = -1618, DONTMAKING_ITEM = -1621, DONTDECOMPOSE_ITEM = -1622,
            DONTALCHEMY_ITEM = -1623, TOOLOW_DESCENTMATITEM = -1626, DIFFTYPE_DESCENTITEM = -1627, INVALID_DESCENTITEM = -1628,
            DONTEXTRACTING_ITEM = -1631, NOTENOUGH_POINT = -1701;

        public const ushort Gold = 1;       // EPOINT_TYPE.GOLD

        public static readonly WorkshopFacts[] Workshop =
        {
            new WorkshopFacts { ItemId = 101, EnhanceMax = 3, EnhanceGold = 1000, EnhanceMatId = 201, EnhanceMatAmount = 1,
                DecomposeToId = 202, DecomposeToAmount = 2, ExtractToId = 203, ExtractToAmount = 1,
                DescentMatId = 201, DescentMatAmount = 1 },
            // guardian charm: itemreforge 1 (levels of 100, 200, 300 exp, 4 gold an exp), 50 exp as a material
            new WorkshopFacts { ItemId = 102, ReforgeGold = 4, ReforgeCaps = new uint[] { 100, 200, 300 }, ReforgeExp = 50 },
            // silver ring: itempolishing 1 (two levels), itempolishingprice 1 (200 gold)
            new WorkshopFacts { ItemId = 103, PolishingGold = 200, PolishingMax = 2 },
            // iron helm: itemcraft 1 (two slots, 200 gold); adventurer's costume: itemcraft 2 (one slot, 300 gold)
            new WorkshopFacts { ItemId = 104, CraftGold = 200, CraftSlots = 2 },
            new WorkshopFacts { ItemId = 105, CraftGold = 300, CraftSlots = 1 },
        };

        public static readonly WorkshopRecipe[] Making = { new WorkshopRecipe { Id = 1, ItemId = 201, MatId = 202, MatAmount = 2, Gold = 100 } };
        public static readonly WorkshopRecipe[] Alchemy = { new WorkshopRecipe { Id = 202, ItemId = 203, MatId = 202, MatAmount = 3, Gold = 200 } };

        public static WorkshopFacts? FindFacts(ushort ItemId)
        {
            foreach (WorkshopFacts f in Workshop)
                if (f.ItemId == ItemId)
                    return f;
            return null;
        }

        private static WorkshopRecipe? FindRecipe(WorkshopRecipe[] List, ushort Id)
        {
            foreach (WorkshopRecipe r in List)
                if (r.Id == Id)
                    return r;
            return null;
        }

        /// <summary>
        /// A new character's workshop items, after the inventory's: an apprentice sword and two enhance stones, two
        /// guardian charms (reforge), a silver ring (polishing), an iron helm (craft), a costume and a ribbon for it,
        /// and five iron pieces (making).
        /// </summary>
        private static void GiveWorkshopItems(Character c)
        {
            c.AddToBag(101, 1);
            c.AddToBag(201, 2);
            c.AddToBag(102, 1);
            c.AddToBag(102, 1);
            c.AddToBag(103, 1);
            c.AddToBag(104, 1);
            c.AddToBag(105, 1);
            c.AddToBag(205, 1);
            c.AddToBag(202, 5);
        }

        /// <summary>The workshop's requests; false for a command that is not one.</summary>
        private bool WorkshopPacket(Link Link, CMD Cmd, CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_ENHANCEITEM: EnhanceItem(Link, Reader.Read<REQ_ENHANCEITEM>()); return true;
                case CMD.REQ_REFORGEITEM: ReforgeItem(Link, Reader); return true;
                case CMD.REQ_CRAFTITEM: CraftItem(Link, Reader.Read<REQ_CRAFTITEM>()); return true;
                case CMD.REQ_POLISHINGITEM: PolishingItem(Link, Reader.Read<REQ_POLISHINGITEM>()); return true;
                case CMD.REQ_EXTRACTINGITEM: ExtractingItem(Link, Reader.Read<REQ_EXTRACTINGITEM>()); return true;
                case CMD.REQ_MAKINGITEM: MakingItem(Link, Reader.Read<REQ_MAKINGITEM>()); return true;
                case CMD.REQ_DECOMPOSEITEM: DecomposeItem(Link, Reader); return true;
                case CMD.REQ_ALCHEMYITEM: AlchemyItem(Link, Reader.Read<REQ_ALCHEMYITEM>()); return true;
                case CMD.REQ_DESCENTITEM: DescentItem(Link, Reader.Read<REQ_DESCENTITEM>()); return true;
            }
            return false;
        }

        /// <summary>ANS_CHARACTERINFO followed by the character's item and point records (their counts in the answer).</summary>
        private void AnswerCharacterInfo(Link Link, ANS_CHARACTERINFO Ans, Character c, string Note, Guild Guild = null)
        {
            Ans.bGuildInfo = (byte)(Guild != null ? 1 : 0);
            List<ITEM_INFO> items = c != null ? c.Items : new List<ITEM_INFO>();
            List<KeyValuePair<ushort, long>> points = c != null ? new List<KeyValuePair<ushort, long>>(c.Points) : new List<KeyValuePair<ushort, long>>();
            Ans.ItemNum = (ushort)items.Count;
            Ans.PointNum = (ushort)points.Count;
            List<CHARACTEREVENT_INFO> events = c != null ? CharacterEvents(c, DateTime.Now) : new List<CHARACTEREVENT_INFO>();
            Ans.EventNum = (ushort)events.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(Ans);
            foreach (ITEM_INFO i in items)
                writer.Write(i);
            foreach (KeyValuePair<ushort, long> p in points)
                writer.Write(new POINT_INFO { Type = p.Key, Balance = p.Value });
            if (c != null)
                WriteGrowthBooty(writer, c);
            if (Ans.SkillNum > 0)
            {
                WriteHeroSkills(writer);
                foreach (ushort id in c.Skills)
                    writer.Write(new SKILL_INFO { SkillId = id });
                WriteHeroQuickSlots(writer);
                WriteAstraSlots(writer, c);
            }
            foreach (CHARACTEREVENT_INFO e in events)
                writer.Write(e);                                            // the cash shop's character events
            if (c != null)
                WriteGrowthWing(writer, c);
            if (Guild != null)
                writer.Write(new CHARACTER_GUILDINFO { GuildIdx = Guild.Idx, szGuildName = Guild.Name });     // the hero's guild
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CHARACTERINFO " + Note + ", " + items.Count + " items, " + points.Count + " points");
        }

        /// <summary>Takes the whole items at Positions out of the character's items; their records (amount 0: gone) go to Changed.</summary>
        public static void TakeAt(Character c, List<short> Positions, List<ITEM_INFO> Changed)
        {
            foreach (short p in Positions)
            {
                int m = c.FindItem((ushort)p);
                ITEM_INFO mat = c.Items[m];
                c.Items.RemoveAt(m);
                mat.Amount = 0;
                Changed.Add(mat);
            }
        }

        /// <summary>
        /// Takes Amount of item ItemId from the bag (stack by stack); the changed records (amount 0: gone) go to
        /// Changed. False, and nothing taken, when the bag holds fewer.
        /// </summary>
        public static bool TakeItem(Character c, ushort ItemId, int Amount, List<ITEM_INFO> Changed)
        {
            int held = 0;
            foreach (ITEM_INFO i in c.Items)
                if (i.ItemId == ItemId && i.Pos >= Character.BagStart && i.Pos < Character.BagEnd)
                    held += i.Amount;
            if (held < Amount)
                return false;
            for (int n = 0; n < c.Items.Count && Amount > 0; )
            {
                ITEM_INFO i = c.Items[n];
                if (i.ItemId != ItemId || i.Pos < Character.BagStart || i.Pos >= Character.BagEnd)
                {
                    ++n;
                    continue;
                }
                int take = Math.Min(Amount, (int)i.Amount);
                Amount -= take;
                i.Amount = (short)(i.Amount - take);
                if (i.Amount == 0)
                    c.Items.RemoveAt(n);
                else
                    c.Items[n++] = i;
                Changed.Add(i);
            }
            return true;
        }

        /// <summary>Adds Amount of item ItemId to the bag (State.Inventory's AddToBag); the record goes to Changed.</summary>
        public static bool GiveItem(Character c, ushort ItemId, short Amount, List<ITEM_INFO> Changed)
        {
            ITEM_INFO? added = c.AddToBag(ItemId, Amount);
            if (added == null)
                return false;
            Changed.Add(added.Value);
            return true;
        }

        /// <summary>
        /// The enhance rule: the item at InvenPos exists and is enhanceable below its last level, the bag holds the
        /// level's stones and the points its gold; then the stones and gold are taken and the level rises by one.
        /// </summary>
        public static short Enhance(Character c, ushort InvenPos, List<ITEM_INFO> Changed, out ITEM_INFO Item)
        {
            Item = default(ITEM_INFO);
            int n = c.FindItem(InvenPos);
            if (n < 0)
                return DONTEXIST_ITEM;
            Item = c.Items[n];
            WorkshopFacts? facts = FindFacts(Item.ItemId);
            if (facts == null || facts.Value.EnhanceMax == 0)
                return DONTENHANCE_ITEM;
            if (Item.Enhanced >= facts.Value.EnhanceMax)
                return NOMOREENHANCE_ITEM;
            if (c.Point(Gold) < facts.Value.EnhanceGold)
                return NOTENOUGH_POINT;
            if (!TakeItem(c, facts.Value.EnhanceMatId, facts.Value.EnhanceMatAmount, Changed))
                return NOTENOUGH_ITEM;
            c.Points[Gold] = c.Point(Gold) - facts.Value.EnhanceGold;
            n = c.FindItem(InvenPos);
            Item = c.Items[n];
            Item.Enhanced++;
            c.Items[n] = Item;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_ENHANCEITEM → ANS_ENHANCEITEM with the item's new level, the used stones and the gold left.</summary>
        private void EnhanceItem(Link Link, REQ_ENHANCEITEM Req)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            ITEM_INFO item = default(ITEM_INFO);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Enhance(c, Req.InvenPos, changed, out item);
            ANS_ENHANCEITEM ans = new ANS_ENHANCEITEM();
            ans.Header = Head(CMD.ANS_ENHANCEITEM, result);
            CPacketWriter writer = new CPacketWriter();
            if (result == Rtn.SUCCESS)
            {
                ans.ItemInfo = item;
                ans.ItemNum = (ushort)changed.Count;
                ans.PointNum = 1;
            }
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
            {
                foreach (ITEM_INFO i in changed)
                    writer.Write(i);
                writer.Write(new POINT_INFO { Type = Gold, Balance = c.Point(Gold) });
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_ENHANCEITEM pos " + Req.InvenPos + " rtn " + result + (result == Rtn.SUCCESS ? " level " + item.Enhanced : ""));
        }

        /// <summary>
        /// The reforge rule: the item at InvenPos is reforgeable below its last level's full exp; each material
        /// position holds another bag item that gives reforge exp; the points hold the fed exp times the gold per exp.
        /// Then the materials go (records of amount 0 to Changed), the gold is paid and the exp fills the levels.
        /// </summary>
        public static short Reforge(Character c, ushort InvenPos, List<short> Mats, List<ITEM_INFO> Changed, out ITEM_INFO Item)
        {
            Item = default(ITEM_INFO);
            int n = c.FindItem(InvenPos);
            if (n < 0)
                return DONTEXIST_ITEM;
            Item = c.Items[n];
            WorkshopFacts? facts = FindFacts(Item.ItemId);
            if (facts == null || facts.Value.ReforgeGold == 0 || facts.Value.ReforgeCaps == null)
                return DONTREFORGE_ITEM;
            uint[] caps = facts.Value.ReforgeCaps;
            if (Item.Lev >= caps.Length - 1 && Item.Exp >= caps[caps.Length - 1])
                return DONTREFORGE_ITEM;
            if (Mats.Count == 0)
                return NOTENOUGH_ITEM;
            uint gain = 0;
            for (int k = 0; k < Mats.Count; ++k)
            {
                int m = c.FindItem((ushort)Mats[k]);
                if (m < 0 || Mats[k] == InvenPos || Mats.IndexOf(Mats[k]) != k || Mats[k] < Character.BagStart || Mats[k] >= Character.BagEnd)
                    return NOTENOUGH_ITEM;
                WorkshopFacts? mat = FindFacts(c.Items[m].ItemId);
                if (mat == null || mat.Value.ReforgeExp == 0)
                    return DONTREFORGE_ITEM;
                gain += mat.Value.ReforgeExp;
            }
            long gold = gain * facts.Value.ReforgeGold;
            if (c.Point(Gold) < gold)
                return NOTENOUGH_POINT;
            TakeAt(c, Mats, Changed);
            c.Points[Gold] = c.Point(Gold) - gold;
            n = c.FindItem(InvenPos);
            Item = c.Items[n];
            Item.Exp += gain;
            while (Item.Lev < caps.Length - 1 && Item.Exp >= caps[Item.Lev])
                Item.Exp -= caps[Item.Lev++];
            Item.Exp = Math.Min(Item.Exp, caps[Item.Lev]);
            c.Items[n] = Item;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_REFORGEITEM (then the material positions) → ANS_REFORGEITEM with the item's level and exp, the gold left and the used materials.</summary>
        private void ReforgeItem(Link Link, CPacketReader Reader)
        {
            REQ_REFORGEITEM req = Reader.Read<REQ_REFORGEITEM>();
            List<short> mats = new List<short>();
            for (int k = 0; k < req.ItemPosNum; ++k)
                mats.Add(Reader.Read<short>());
            if (Character.InPetBag(req.InvenPos) || req.InvenPos == Character.PetSlot)
            {
                PetReforgeItem(Link, req, mats);
                return;
            }
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            ITEM_INFO item = default(ITEM_INFO);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Reforge(c, req.InvenPos, mats, changed, out item);
            ANS_REFORGEITEM ans = new ANS_REFORGEITEM();
            if (result == Rtn.SUCCESS)
            {
                ans.ItemInfo = item;
                ans.PointType = Gold;
                ans.Point = c.Point(Gold);
                ans.ItemNum = (ushort)changed.Count;
            }
            ans.Header = Head(CMD.ANS_REFORGEITEM, result);
            SendWith(Link, ans, changed, "ANS_REFORGEITEM pos " + req.InvenPos + " rtn " + result + (result == Rtn.SUCCESS ? " level " + item.Lev + " exp " + item.Exp : ""));
        }

        /// <summary>
        /// The craft rule: the item at InvenPos has craft slots and OptionPos is an open, empty one; the material is
        /// another bag item; the points hold the craft's gold. Then one material goes (its record to Changed), the gold
        /// is paid and the material's item id fills the option slot.
        /// </summary>
        public static short Craft(Character c, ushort InvenPos, ushort MatInvenPos, ushort OptionPos, List<ITEM_INFO> Changed, out ITEM_INFO Item)
        {
            Item = default(ITEM_INFO);
            int n = c.FindItem(InvenPos);
            if (n < 0)
                return DONTEXIST_ITEM;
            Item = c.Items[n];
            WorkshopFacts? facts = FindFacts(Item.ItemId);
            if (facts == null || facts.Value.CraftGold == 0 || OptionPos >= facts.Value.CraftSlots || Option(Item, OptionPos) != 0)
                return DONTCRAFT_ITEM;
            int m = c.FindItem(MatInvenPos);
            if (m < 0 || m == n || MatInvenPos < Character.BagStart || MatInvenPos >= Character.BagEnd)
                return NOTENOUGH_ITEM;
            if (c.Point(Gold) < facts.Value.CraftGold)
                return NOTENOUGH_POINT;
            ushort matId = c.Items[m].ItemId;
            ITEM_INFO mat = c.Items[m];
            mat.Amount--;
            if (mat.Amount == 0)
                c.Items.RemoveAt(m);
            else
                c.Items[m] = mat;
            Changed.Add(mat);
            c.Points[Gold] = c.Point(Gold) - facts.Value.CraftGold;
            n = c.FindItem(InvenPos);
            Item = c.Items[n];
            if (OptionPos == 0) Item.Option0 = matId;
            else if (OptionPos == 1) Item.Option1 = matId;
            else if (OptionPos == 2) Item.Option2 = matId;
            else Item.Option3 = matId;
            c.Items[n] = Item;
            return Rtn.SUCCESS;
        }

        private static ushort Option(ITEM_INFO Item, int Pos)
        {
            return Pos == 0 ? Item.Option0 : Pos == 1 ? Item.Option1 : Pos == 2 ? Item.Option2 : Item.Option3;
        }

        /// <summary>REQ_CRAFTITEM → ANS_CRAFTITEM (the equipment's and the costume's craft): the item with its options, the gold left, the used material.</summary>
        private void CraftItem(Link Link, REQ_CRAFTITEM Req)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            ITEM_INFO item = default(ITEM_INFO);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Craft(c, Req.InvenPos, Req.MatInvenPos, Req.OptionPos, changed, out item);
            ANS_CRAFTITEM ans = new ANS_CRAFTITEM();
            if (result == Rtn.SUCCESS)
            {
                ans.ItemInfo = item;
                ans.PointType = Gold;
                ans.Point = c.Point(Gold);
                ans.MatItemNum = (ushort)changed.Count;
            }
            ans.Header = Head(CMD.ANS_CRAFTITEM, result);
            SendWith(Link, ans, changed, "ANS_CRAFTITEM pos " + Req.InvenPos + " slot " + Req.OptionPos + " rtn " + result);
        }

        /// <summary>
        /// The polishing rule: the item at InvenPos polishes and the points hold its gold; then the gold is paid and
        /// the chosen ability slot (AbilityPos 4: the first slot still at level 0, else the next in turn) rises one
        /// level up to the last polishing row, and the count of polishings grows.
        /// </summary>
        public static short Polish(Character c, ushort InvenPos, ushort AbilityPos, out ITEM_INFO Item)
        {
            Item = default(ITEM_INFO);
            int n = c.FindItem(InvenPos);
            if (n < 0)
                return DONTEXIST_ITEM;
            Item = c.Items[n];
            WorkshopFacts? facts = FindFacts(Item.ItemId);
            if (facts == null || facts.Value.PolishingGold == 0)
                return DONTPOLISHING_ITEM;
            if (c.Point(Gold) < facts.Value.PolishingGold)
                return NOTENOUGH_POINT;
            int slot = AbilityPos < 4 ? AbilityPos : -1;
            for (int k = 0; k < 4 && slot < 0; ++k)
                if (((Item.Ability >> (k * 8)) & 0xFF) == 0)
                    slot = k;
            if (slot < 0)
                slot = Item.AbilityCount % 4;
            uint level = Math.Min(((Item.Ability >> (slot * 8)) & 0xFF) + 1u, facts.Value.PolishingMax);
            c.Points[Gold] = c.Point(Gold) - facts.Value.PolishingGold;
            Item.Ability = (Item.Ability & ~(0xFFu << (slot * 8))) | (level << (slot * 8));
            Item.AbilityCount++;
            c.Items[n] = Item;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_POLISHINGITEM → ANS_POLISHINGITEM with the item's abilities, then the gold left (its price record is a point).</summary>
        private void PolishingItem(Link Link, REQ_POLISHINGITEM Req)
        {
            Character c = Link.Hero;
            ITEM_INFO item = default(ITEM_INFO);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Polish(c, Req.InvenPos, Req.AbilityPos, out item);
            ANS_POLISHINGITEM ans = new ANS_POLISHINGITEM();
            ans.Header = Head(CMD.ANS_POLISHINGITEM, result);
            CPacketWriter writer = new CPacketWriter();
            if (result == Rtn.SUCCESS)
            {
                ans.ItemInfo = item;
                ans.PriceType = 1;       // EPROPERTY_TYPE.POINT
                ans.PriceNum = 1;
            }
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
                writer.Write(new POINT_INFO { Type = Gold, Balance = c.Point(Gold) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_POLISHINGITEM pos " + Req.InvenPos + " rtn " + result + (result == Rtn.SUCCESS ? " ability " + item.Ability.ToString("X8") : ""));
        }

        /// <summary>REQ_EXTRACTINGITEM → ANS_EXTRACTINGITEM: the item is gone and what it gives is in the bag.</summary>
        private void ExtractingItem(Link Link, REQ_EXTRACTINGITEM Req)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS;
            int n = c == null ? -1 : c.FindItem(Req.InvenPos);
            WorkshopFacts? facts = n < 0 ? null : FindFacts(c.Items[n].ItemId);
            if (result == Rtn.SUCCESS && n < 0)
                result = DONTEXIST_ITEM;
            else if (result == Rtn.SUCCESS && (facts == null || facts.Value.ExtractToId == 0 || Req.InvenPos < Character.BagStart || Req.InvenPos >= Character.BagEnd))
                result = DONTEXTRACTING_ITEM;
            ANS_EXTRACTINGITEM ans = new ANS_EXTRACTINGITEM();
            if (result == Rtn.SUCCESS)
            {
                c.Items.RemoveAt(n);
                GiveItem(c, facts.Value.ExtractToId, facts.Value.ExtractToAmount, changed);
                ans.InvenPos = Req.InvenPos;
                ans.MatItemNum = (ushort)changed.Count;
            }
            ans.Header = Head(CMD.ANS_EXTRACTINGITEM, result);
            SendWith(Link, ans, changed, "ANS_EXTRACTINGITEM pos " + Req.InvenPos + " rtn " + result);
        }

        /// <summary>REQ_MAKINGITEM → ANS_MAKINGITEM: Count times the recipe's materials and gold for Count of its item.</summary>
        private void MakingItem(Link Link, REQ_MAKINGITEM Req)
        {
            ANS_MAKINGITEM ans = new ANS_MAKINGITEM();
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            short result = Recipe(Link.Hero, FindRecipe(Making, Req.MakingId), Req.Count, DONTMAKING_ITEM, changed);
            ans.Header = Head(CMD.ANS_MAKINGITEM, result);
            if (result == Rtn.SUCCESS)
            {
                ans.PointInfo = new POINT_INFO { Type = Gold, Balance = Link.Hero.Point(Gold) };
                ans.ItemNum = (ushort)changed.Count;
            }
            SendWith(Link, ans, changed, "ANS_MAKINGITEM id " + Req.MakingId + " x" + Req.Count + " rtn " + result);
        }

        /// <summary>REQ_ALCHEMYITEM → ANS_ALCHEMYITEM: as making, the recipe named by its material item.</summary>
        private void AlchemyItem(Link Link, REQ_ALCHEMYITEM Req)
        {
            ANS_ALCHEMYITEM ans = new ANS_ALCHEMYITEM();
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            short result = Recipe(Link.Hero, FindRecipe(Alchemy, Req.ItemId), Req.Count, DONTALCHEMY_ITEM, changed);
            ans.Header = Head(CMD.ANS_ALCHEMYITEM, result);
            if (result == Rtn.SUCCESS)
            {
                ans.PointInfo = new POINT_INFO { Type = Gold, Balance = Link.Hero.Point(Gold) };
                ans.ItemNum = (ushort)changed.Count;
            }
            SendWith(Link, ans, changed, "ANS_ALCHEMYITEM item " + Req.ItemId + " x" + Req.Count + " rtn " + result);
        }

        public static short Recipe(Character c, WorkshopRecipe? r, int Count, short NoRecipe, List<ITEM_INFO> Changed)
        {
            if (c == null)
                return Rtn.NOTFOUND_CHARACTERINFO;
            if (r == null || Count <= 0)
                return NoRecipe;
            if (c.Point(Gold) < r.Value.Gold * Count)
                return NOTENOUGH_POINT;
            if (!TakeItem(c, r.Value.MatId, r.Value.MatAmount * Count, Changed))
                return NOTENOUGH_ITEM;
            c.Points[Gold] = c.Point(Gold) - r.Value.Gold * Count;
            GiveItem(c, r.Value.ItemId, (short)Count, Changed);
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_DECOMPOSEITEM (then the positions) → ANS_DECOMPOSEITEM with the positions emptied, then the records
        /// of what they gave.
        /// </summary>
        private void DecomposeItem(Link Link, CPacketReader Reader)
        {
            REQ_DECOMPOSEITEM req = Reader.Read<REQ_DECOMPOSEITEM>();
            List<ushort> positions = new List<ushort>();
            for (int k = 0; k < req.InvenPosNum; ++k)
                positions.Add(Reader.Read<ushort>());
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : positions.Exists(Character.InPetBag) ? PetDecompose(c, positions, changed) : Decompose(c, positions, changed);
            ANS_DECOMPOSEITEM ans = new ANS_DECOMPOSEITEM();
            ans.Header = Head(CMD.ANS_DECOMPOSEITEM, result);
            CPacketWriter writer = new CPacketWriter();
            if (result == Rtn.SUCCESS)
            {
                ans.InvenPosNum = (ushort)positions.Count;
                ans.ItemNum = (ushort)changed.Count;
            }
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
            {
                foreach (ushort p in positions)
                    writer.Write(p);
                foreach (ITEM_INFO i in changed)
                    writer.Write(i);
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_DECOMPOSEITEM " + positions.Count + " items rtn " + result);
        }

        /// <summary>The decompose rule: every position holds a decomposable bag item; each goes and gives its pieces.</summary>
        public static short Decompose(Character c, List<ushort> Positions, List<ITEM_INFO> Changed)
        {
            if (Positions.Count == 0)
                return DONTEXIST_ITEM;
            foreach (ushort p in Positions)
            {
                int n = c.FindItem(p);
                if (n < 0 || p < Character.BagStart || p >= Character.BagEnd)
                    return DONTEXIST_ITEM;
                WorkshopFacts? facts = FindFacts(c.Items[n].ItemId);
                if (facts == null || facts.Value.DecomposeToId == 0)
                    return DONTDECOMPOSE_ITEM;
            }
            foreach (ushort p in Positions)
            {
                int n = c.FindItem(p);
                WorkshopFacts facts = FindFacts(c.Items[n].ItemId).Value;
                c.Items.RemoveAt(n);
                GiveItem(c, facts.DecomposeToId, facts.DecomposeToAmount, Changed);
            }
            return Rtn.SUCCESS;
        }

        /// <summary>Whether two items are of one kind for a descent: the same type and subtype of their itemdef rows, as the
        /// client's descent window asks (CDescentWindow).</summary>
        public static bool SameKind(ushort ItemId, ushort OtherId)
        {
            SItemDEF? a = Data.Tables.GetItemDef(ItemId), b = Data.Tables.GetItemDef(OtherId);
            return a != null && b != null && a.Value.Type == b.Value.Type && a.Value.SubType == b.Value.SubType;
        }

        /// <summary>
        /// REQ_DESCENTITEM → ANS_DESCENTITEM: the material item (same type and subtype, higher level) hands its level
        /// down to the item and is used up, with the stones that its facts name.
        /// </summary>
        private void DescentItem(Link Link, REQ_DESCENTITEM Req)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS;
            int n = c == null ? -1 : c.FindItem(Req.InvenPos);
            int m = c == null ? -1 : c.FindItem(Req.MatInvenPos);
            if (result == Rtn.SUCCESS && (n < 0 || m < 0 || n == m))
                result = INVALID_DESCENTITEM;
            else if (result == Rtn.SUCCESS && !SameKind(c.Items[n].ItemId, c.Items[m].ItemId))
                result = DIFFTYPE_DESCENTITEM;
            else if (result == Rtn.SUCCESS && c.Items[m].Enhanced <= c.Items[n].Enhanced)
                result = TOOLOW_DESCENTMATITEM;
            WorkshopFacts? facts = result == Rtn.SUCCESS ? FindFacts(c.Items[m].ItemId) : null;
            if (result == Rtn.SUCCESS && (facts == null || facts.Value.DescentMatId == 0))
                result = INVALID_DESCENTITEM;
            else if (result == Rtn.SUCCESS && !TakeItem(c, facts.Value.DescentMatId, facts.Value.DescentMatAmount, changed))
                result = NOTENOUGH_ITEM;
            ANS_DESCENTITEM ans = new ANS_DESCENTITEM();
            if (result == Rtn.SUCCESS)
            {
                n = c.FindItem(Req.InvenPos);
                m = c.FindItem(Req.MatInvenPos);
                ITEM_INFO mat = c.Items[m];
                ITEM_INFO item = c.Items[n];
                item.Enhanced = mat.Enhanced;
                c.Items[n] = item;
                c.Items.RemoveAt(m);
                mat.Amount = 0;
                changed.Add(mat);
                ans.ItemInfo = item;
                ans.ItemNum = (ushort)changed.Count;
            }
            ans.Header = Head(CMD.ANS_DESCENDITEM, result);
            SendWith(Link, ans, changed, "ANS_DESCENTITEM pos " + Req.InvenPos + " rtn " + result);
        }

        /// <summary>An answer followed by item records (sent only on success: the client reads none after an error).</summary>
        private static void SendWith<T>(Link Link, T Ans, List<ITEM_INFO> Items, string Note) where T : struct
        {
            CPacketWriter writer = new CPacketWriter();
            writer.Write(Ans);
            foreach (ITEM_INFO i in Items)
                writer.Write(i);
            Link.Send(writer);
            Log.Write(Link.Name, "-> " + Note);
        }
    }
}
