// The stand-in game server, growth's pets: pets are items of the pet bag (positions 182..245; the worn pet in
// equipment slot 30) that a new character finds two of; the pet window puts one on (the inventory's equip answer),
// reforges one with others as its material (their exp, for as much gold, up the reforge levels, never to the hero's
// level), decomposes them into iron pieces and summons new ones for gold. It knows the client's pet rows (itemdef,
// itemreforge, itemdecompose, itemgacha) by the few facts its answers need. No game rules beyond them.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The pet bag (EITEM_GLOBALS' PETITEM_INVEN_POS_MIN..MAX) and the worn pet's slot (EITEM_EQUIP.ITEM_TICKET_PET).</summary>
        public const ushort PetBagStart = 182, PetBagEnd = 246, PetSlot = 30;

        public static bool InPetBag(ushort Pos)
        {
            return Pos >= PetBagStart && Pos < PetBagEnd;
        }

        /// <summary>Puts a pet (reforge level 0) into the first empty pet bag position; null when the pet bag is full.</summary>
        public ITEM_INFO? AddPet(ushort ItemId)
        {
            int free = FreePos(PetBagStart, PetBagEnd);
            if (free < 0)
                return null;
            ITEM_INFO pet = new ITEM_INFO { Idx = s_NextItemIdx++, Pos = (ushort)free, ItemId = ItemId, Amount = 1 };
            Items.Add(pet);
            return pet;
        }
    }

    public partial class Server
    {
        /// <summary>The pets of itemdef: the exp each gives as reforge material.</summary>
        public static readonly Dictionary<ushort, uint> PetExp = new Dictionary<ushort, uint> { { 9901, 50 }, { 9902, 50 } };

        /// <summary>The pets' reforge rows (itemreforge 9901): the exp of each level 0..2; the gold is the exp added (rate 1).</summary>
        public static readonly uint[] PetReforgeExp = { 100, 200, 300 };

        /// <summary>What one pet gives when decomposed (itemdecompose 9901): three iron pieces.</summary>
        public const ushort PetDecomposeToId = 202;
        public const short PetDecomposeToAmount = 3;

        /// <summary>A new character's pets: a wolf cub and a fox cub.</summary>
        private static void GivePets(Character c)
        {
            c.AddPet(9901);
            c.AddPet(9902);
        }

        /// <summary>
        /// The pet reforge rule: the target is a pet below the hero's level, the materials other pets of the pet bag; their
        /// exp (and as much gold) goes to the target, which goes up the levels whose exp it fills (the last level's exp is
        /// its cap). Changed gets the used-up materials (amount 0); Item the target after it.
        /// </summary>
        public static short PetReforge(Character c, ushort Pos, List<short> Materials, List<ITEM_INFO> Changed, out ITEM_INFO Item)
        {
            Item = default(ITEM_INFO);
            int n = c.FindItem(Pos);
            if (n < 0)
                return DONTEXIST_ITEM;
            if (!PetExp.ContainsKey(c.Items[n].ItemId))
                return DONTREFORGE_ITEM;
            if (c.Items[n].Lev >= c.Lev || c.Items[n].Lev >= PetReforgeExp.Length - 1 && c.Items[n].Exp >= PetReforgeExp[PetReforgeExp.Length - 1])
                return DONTREFORGE_ITEM;
            if (Materials.Count == 0 || Materials.Exists(p => p == Pos || !Character.InPetBag((ushort)p) || c.FindItem((ushort)p) < 0
                    || !PetExp.ContainsKey(c.Items[c.FindItem((ushort)p)].ItemId)))
                return NOTENOUGH_ITEM;
            uint add = 0;
            foreach (short p in Materials)
                add += PetExp[c.Items[c.FindItem((ushort)p)].ItemId];
            if (c.Point(Gold) < add)
                return NOTENOUGH_POINT;
            TakeAt(c, Materials, Changed);
            c.Points[Gold] = c.Point(Gold) - add;
            n = c.FindItem(Pos);
            ITEM_INFO pet = c.Items[n];
            pet.Exp += add;
            while (pet.Lev + 1 < PetReforgeExp.Length && pet.Exp >= PetReforgeExp[pet.Lev])
                pet.Exp -= PetReforgeExp[pet.Lev++];
            pet.Exp = Math.Min(pet.Exp, PetReforgeExp[pet.Lev]);
            c.Items[n] = pet;
            Item = pet;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_REFORGEITEM for a pet → ANS_REFORGEITEM with the pet's new level and exp, the gold left and the used-up materials.</summary>
        private void PetReforgeItem(Link Link, REQ_REFORGEITEM Req, List<short> Materials)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> changed = new List<ITEM_INFO>();
            ITEM_INFO item = default(ITEM_INFO);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : PetReforge(c, Req.InvenPos, Materials, changed, out item);
            ANS_REFORGEITEM ans = new ANS_REFORGEITEM();
            ans.Header = Head(CMD.ANS_REFORGEITEM, result);
            if (result == Rtn.SUCCESS)
            {
                ans.ItemInfo = item;
                ans.PointType = Gold;
                ans.Point = c.Point(Gold);
                ans.ItemExpRate = 1.0f;
                ans.ItemNum = (ushort)changed.Count;
            }
            SendWith(Link, ans, changed, "ANS_REFORGEITEM pet " + Req.InvenPos + " lev " + ans.ItemInfo.Lev + " exp " + ans.ItemInfo.Exp + " rtn " + result);
        }

        /// <summary>The pet summon (itemgacha 1, group 1): 100 gold a pet; the pets come in turn (no dice).</summary>
        public const ushort PetGachaId = 1;
        public const long PetGachaGold = 100;
        private static readonly ushort[] PetGachaPets = { 9901, 9902 };
        private int m_NextGachaPet;

        /// <summary>
        /// The pet summon rule: the pet gacha, the gold for Count pets and as many free pet bag positions; the pets go into the
        /// pet bag (New) and the gold is paid.
        /// </summary>
        public short PetGacha(Character c, ushort GachaId, ushort Count, List<ITEM_INFO> New)
        {
            if (GachaId != PetGachaId || Count == 0)
                return INVALID_ITEM;
            if (c.Point(Gold) < PetGachaGold * Count)
                return NOTENOUGH_POINT;
            int free = 0;
            for (ushort pos = Character.PetBagStart; pos < Character.PetBagEnd; ++pos)
                if (c.FindItem(pos) < 0)
                    ++free;
            if (free < Count)
                return NOTENOUGH_ITEMSLOT;
            c.Points[Gold] = c.Point(Gold) - PetGachaGold * Count;
            for (int i = 0; i < Count; ++i)
                New.Add(c.AddPet(PetGachaPets[m_NextGachaPet++ % PetGachaPets.Length]).Value);
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_GACHAITEM → ANS_GACHAITEM with the summoned pets' records and the gold left.</summary>
        private void GachaItem(Link Link, REQ_GACHAITEM Req)
        {
            Character c = Link.Hero;
            List<ITEM_INFO> pets = new List<ITEM_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : PetGacha(c, Req.GachaId, Req.Count, pets);
            ANS_GACHAITEM ans = new ANS_GACHAITEM();
            ans.Header = Head(CMD.ANS_GACHAITEM, result);
            ans.GachaId = Req.GachaId;
            ans.ItemNum = (ushort)pets.Count;
            ans.PointNum = (ushort)(result == Rtn.SUCCESS ? 1 : 0);
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            foreach (ITEM_INFO i in pets)
                writer.Write(i);
            if (result == Rtn.SUCCESS)
                writer.Write(new POINT_INFO { Type = Gold, Balance = c.Point(Gold) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GACHAITEM gacha " + Req.GachaId + " x" + Req.Count + " rtn " + result);
        }

        /// <summary>The pet decompose rule: every position holds a pet of the pet bag; each goes and gives its iron pieces.</summary>
        public static short PetDecompose(Character c, List<ushort> Positions, List<ITEM_INFO> Changed)
        {
            if (Positions.Count == 0)
                return DONTEXIST_ITEM;
            foreach (ushort p in Positions)
            {
                int n = c.FindItem(p);
                if (n < 0 || !Character.InPetBag(p))
                    return DONTEXIST_ITEM;
                if (!PetExp.ContainsKey(c.Items[n].ItemId))
                    return DONTDECOMPOSE_ITEM;
            }
            foreach (ushort p in Positions)
            {
                c.Items.RemoveAt(c.FindItem(p));
                GiveItem(c, PetDecomposeToId, PetDecomposeToAmount, Changed);
            }
            return Rtn.SUCCESS;
        }
    }
}
