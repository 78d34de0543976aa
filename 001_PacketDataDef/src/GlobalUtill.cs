using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Small helpers shared by the windows and managers: null-safe activation, layers, icon part
/// names, string cutting, and conversions between related enums.
/// </summary>
public static class GlobalUtill
{
    /// <summary>
    /// Names of the sprites and labels that CBaseIcon creates, indexed by CBaseIcon.ESPRITE and
    /// CBaseIcon.ELABEL.
    /// </summary>
    public static readonly string[] IconSpriteName = Names("Sprite_", typeof(CBaseIcon.ESPRITE));
    public static readonly string[] IconLabelName = Names("Label_", typeof(CBaseIcon.ELABEL));

    /// <summary>
    /// Interface text id of the first territory collection's name; type n uses this plus n.
    /// </summary>
    public const uint CollectionNameTextBegin = 30100;

    private static string[] Names(string Prefix, Type EnumType)
    {
        string[] Result = Enum.GetNames(EnumType);
        for (int i = 0; i < Result.Length; ++i)
            Result[i] = Prefix + Result[i];
        return Result;
    }

    /// <summary>
    /// Sets the object active or inactive; a null object is ignored, and an object already in
    /// that state is not touched.
    /// </summary>
    public static void GameObjectActive(GameObject Go, bool bActive)
    {
        if (Go == null)
            return;
        if (Go.activeSelf != bActive)
            Go.SetActive(bActive);
    }

    public static void GameObjectActive(Component Comp, bool bActive)
    {
        if (Comp == null)
            return;
        GameObjectActive(Comp.gameObject, bActive);
    }

    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void SetChildLayer(Transform Trans, int Layer)
    {
        if (Trans == null)
            return;
        Trans.gameObject.layer = Layer;
        for (int i = 0; i < Trans.childCount; ++i)
            SetChildLayer(Trans.GetChild(i), Layer);
    }

    /// <summary>
    /// The text cut to Length characters with Tail added, or the text itself when it is short.
    /// </summary>
    public static string CutString(string Text, int Length, string Tail)
    {
        if (string.IsNullOrEmpty(Text) || Text.Length <= Length)
            return Text;
        return Text.Substring(0, Math.Max(0, Length)) + Tail;
    }

    /// <summary>
    /// How many leading characters of Text fit in one line Width pixels wide (at least one).
    /// Nothing is drawn, so glyph widths are estimated from FontSize: full-width characters
    /// (Hangul, CJK) take FontSize, others half of it. NGUI markup ([ff0000], [-], [b] ...) takes
    /// no width and is never split.
    /// </summary>
    public static int CutStringRevisebyWidth(string Text, int Width, Font TextFont, int FontSize = 20)
    {
        string Carry;
        return Cut(Text, Width, out Carry, FontSize);
    }

    /// <summary>
    /// As above; Carry gets the colour tag still open at the cut, so that the next line can start
    /// with it (null when none is open).
    /// </summary>
    public static int CutStringRevisebyWidth(string Text, int Width, ref string Carry, Font TextFont)
    {
        return Cut(Text, Width, out Carry, 20);
    }

    public static int CutStringRevisebyWidth(string Text, int Width, out string Carry, Font TextFont, int FontSize)
    {
        return Cut(Text, Width, out Carry, FontSize);
    }

    private static int Cut(string Text, int Width, out string Carry, int FontSize)
    {
        Carry = null;
        if (string.IsNullOrEmpty(Text))
            return 0;

        float Used = 0f;
        string OpenColor = null;
        int i = 0;
        while (i < Text.Length)
        {
            if (Text[i] == '[')
            {
                int End = Text.IndexOf(']', i);
                if (End > i && End - i <= 9)
                {
                    string Tag = Text.Substring(i, End - i + 1);
                    if (Tag == "[-]")
                        OpenColor = null;
                    else if (Tag.Length == 8 || Tag.Length == 10)
                        OpenColor = Tag;
                    i = End + 1;
                    continue;
                }
            }

            char Ch = Text[i];
            float W = (Ch >= 0x1100 && (Ch <= 0x115F || (Ch >= 0x2E80 && Ch <= 0xA4CF) || (Ch >= 0xAC00 && Ch <= 0xD7A3) || (Ch >= 0xF900 && Ch <= 0xFAFF) || (Ch >= 0xFF00 && Ch <= 0xFF60))) ? FontSize : FontSize * 0.5f;
            if (Used + W > Width && i > 0)
                break;
            Used += W;
            ++i;
            if (Ch == '\n')
                break;
        }

        if (i < Text.Length)
            Carry = OpenColor;
        return Math.Max(1, i);
    }

    /// <summary>
    /// The character option that hides the costume worn in an equipment slot (OPTION_NONE for
    /// slots that cannot be hidden).
    /// </summary>
    public static ECHARACTER_OPTION ConvertToCharacterOption(EITEM_EQUIP Equip)
    {
        switch (Equip)
        {
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD: return ECHARACTER_OPTION.ECharacterOption_COSTUME_HATHIDDEN;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY: return ECHARACTER_OPTION.ECharacterOption_COSTUME_JACKETHIDDEN;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON: return ECHARACTER_OPTION.ECharacterOption_COSTUME_WEAPONHIDDEN;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT: return ECHARACTER_OPTION.ECharacterOption_COSTUME_BOOTHIDDEN;
        }
        return ECHARACTER_OPTION.OPTION_NONE;
    }

    /// <summary>
    /// Interface text id of a territory collection's name.
    /// </summary>
    public static uint ConvertToCollectionNameID(ETERRITORY_TYPE Type)
    {
        return CollectionNameTextBegin + (uint)Type;
    }

    /// <summary>
    /// The point notice that shows a change of this point; EPNOTIC_MAX when none does.
    /// </summary>
    public static EPointNoticType TypeToNoticType(EPOINT_TYPE Type)
    {
        switch (Type)
        {
            case EPOINT_TYPE.HERO_GOLD: return EPointNoticType.EPOINTNOTIC_GOLD;
            case EPOINT_TYPE.ENCHANT_STONE: return EPointNoticType.EPOINTNOTIC_ENCHANTSTONE;
            case EPOINT_TYPE.RUNE: return EPointNoticType.EPOINTNOTIC_RUNE;
            case EPOINT_TYPE.VP: return EPointNoticType.EPOINTNOTIC_VP;
            case EPOINT_TYPE.FP: return EPointNoticType.EPOINTNOTIC_FP;
            case EPOINT_TYPE.CASH: return EPointNoticType.EPOINTNOTIC_CASH;
            case EPOINT_TYPE.REVIVAL_STONE: return EPointNoticType.EPOINTNOTIC_REVIVALSTONE;
            case EPOINT_TYPE.ARENA_COIN: return EPointNoticType.EPOINTNOTIC_ARENACOIN;
            case EPOINT_TYPE.ARENA_POINT: return EPointNoticType.EPOINTNOTIC_ARENARANK;
            case EPOINT_TYPE.BUTLER_POINT: return EPointNoticType.EPOINTNOTIC_BUTLERLOYALTY;
            case EPOINT_TYPE.Exp: return EPointNoticType.EPOINTNOTIC_EXP;
            case EPOINT_TYPE.CLAN_POINT: return EPointNoticType.EPOINTNOTIC_GUILD_CONTRIBUTION;
        }
        return EPointNoticType.EPNOTIC_MAX;
    }

    /// <summary>
    /// The point that a point notice shows; the reverse of TypeToNoticType. A notice with no point
    /// gives a value outside EPOINT_TYPE.
    /// </summary>
    public static EPOINT_TYPE NoticTypeToType(EPointNoticType Type)
    {
        switch (Type)
        {
            case EPointNoticType.EPOINTNOTIC_GOLD: return EPOINT_TYPE.HERO_GOLD;
            case EPointNoticType.EPOINTNOTIC_ENCHANTSTONE: return EPOINT_TYPE.ENCHANT_STONE;
            case EPointNoticType.EPOINTNOTIC_RUNE: return EPOINT_TYPE.RUNE;
            case EPointNoticType.EPOINTNOTIC_VP: return EPOINT_TYPE.VP;
            case EPointNoticType.EPOINTNOTIC_FP: return EPOINT_TYPE.FP;
            case EPointNoticType.EPOINTNOTIC_CASH: return EPOINT_TYPE.CASH;
            case EPointNoticType.EPOINTNOTIC_REVIVALSTONE: return EPOINT_TYPE.REVIVAL_STONE;
            case EPointNoticType.EPOINTNOTIC_ARENACOIN: return EPOINT_TYPE.ARENA_COIN;
            case EPointNoticType.EPOINTNOTIC_ARENARANK: return EPOINT_TYPE.ARENA_POINT;
            case EPointNoticType.EPOINTNOTIC_BUTLERLOYALTY: return EPOINT_TYPE.BUTLER_POINT;
            case EPointNoticType.EPOINTNOTIC_EXP:
            case EPointNoticType.MainExp: return EPOINT_TYPE.Exp;
            case EPointNoticType.EPOINTNOTIC_GUILD_CONTRIBUTION: return EPOINT_TYPE.CLAN_POINT;
        }
        return (EPOINT_TYPE)(-1);
    }

    /// <summary>
    /// True when the exception says the disk (or the storage) is full.
    /// </summary>
    public static bool IsDiskFull(Exception Ex)
    {
        if (!(Ex is IOException))
            return false;
        int Code = Ex.HResult & 0xFFFF;
        if (Code == 0x27 || Code == 0x70 || Code == 28)
            return true;
        string Msg = Ex.Message ?? string.Empty;
        return Msg.IndexOf("No space left", StringComparison.OrdinalIgnoreCase) >= 0 || Msg.IndexOf("disk full", StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
