/*
 * Holds client-wide static settings chosen by the build's locale and store. GlobalLocal reads the
 * static Loacle, and for some members StoreType, on each access to pick languages, price text,
 * atlas and title ids, feature switches and support links. So Loacle must be assigned before any
 * of these are read, and SetSelectLanguage must run before SelectLanguage is relied on.
 * GetBuildVer assembles a version tag once and caches it. S1 and S2 turn the Android package
 * signature and the file at Application.dataPath into hex hash strings, leaving empty results on
 * any failure. DefenseTimer keeps one shared deadline on Unity's game clock.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public static class ExtensionMethods
{
    /// <summary>
    /// Setting Length to 0 drops every character so the same builder can be refilled. The builder
    /// itself must not be null, because the property set runs on it.
    /// </summary>
    public static void Clear(this StringBuilder StringBuilder)
    {
        StringBuilder.Length = 0;
    }
}

/// <summary>
/// One deadline is shared by every caller because EndTime is static, so a Set from any place
/// replaces the deadline for all readers.
/// </summary>
public class DefenseTimer
{
    static private float EndTime = 0.0f;

    /// <summary>
    /// Measures from Time.time, Unity's scaled game clock, so the deadline moves with time scale.
    /// For example, Set(2) at Time.time 10 gives EndTime 12.
    /// </summary>
    public static void Set(float WaitTime)
    {
        EndTime = Time.time + WaitTime;
    }

    /// <summary>
    /// The comparison is strict: with EndTime 12, the result is false at exactly 12.0 and true just
    /// after. Before any Set, EndTime is 0, so the result turns true as soon as the clock passes 0.
    /// </summary>
    public static bool IsEndTime()
    {
        if (EndTime < Time.time)
            return true;

        return false;
    }
}

/// <summary>
/// Every member is static. The locale-driven properties compute their result from Loacle or
/// StoreType on each access and cache nothing; the stored state is limited to m_SelectLanguage,
/// IsNotSelect and the Ver cache. Any ELOCAL value a switch does not list falls to that member's
/// final return.
/// </summary>
public class GlobalLocal
{
    /// <summary>
    /// Packet commands as the send side names them; the value goes in each header's Cmd.
    /// USER_CONNECT and USER_DISCONNECT are made by the client itself when the socket connects or
    /// closes. PacketDef.EPAKCETCMD has the same values.
    /// </summary>
    public enum PACKET_CMD : short
    {
        /// <summary>
        /// Each value is written out explicitly, so adding a member does not shift the others, but
        /// changing a value changes the command sent or matched. The largest value, 514, fits the
        /// short underlying type.
        /// </summary>
        USER_CONNECT = 1,
        USER_DISCONNECT = 2,
        SYN_HEARTBEAT = 10,
        SYN_CONNECT = 11,
        REQ_SYNCTIME = 12,
        ANS_SYNCTIME = 13,
        ANS_SERVERINFO = 14,
        ANS_SERVERINFOLIST = 15,
        ANS_ENTERSERVER = 16,
        SYN_ENTERSERVER = 17,
        SYN_SERVERSTATE = 18,
        ANS_LOGIN = 19,
        ANS_LOGOUT = 20,
        SYN_LOGOUT = 21,
        ANS_CHANGEUSERSITE = 22,
        ANS_DELETEUSER = 23,
        ANS_UPDATEUSERPUSH = 24,
        ANS_UPDATESOCIALLINK = 25,
        ANS_SOCIALFRIENDLIST = 26,
        ANS_INSERTSOCIALFRIEND = 27,
        ANS_RECVSOCIALFRIENDREWARD = 28,
        ANS_CREATECHARACTER = 29,
        ANS_DELETECHARACTER = 30,
        ANS_CHARACTERLIST = 31,
        ANS_CHARACTERINFO = 32,
        ANS_ENTERMAP = 33,
        ANS_EXITMAP = 34,
        SYN_CHARACTERIN = 35,
        SYN_CHARACTEROUT = 36,
        SYN_CHARACTERMONSTER = 37,
        ANS_MOVECHARACTER = 38,
        SYN_MOVECHARACTER = 39,
        ANS_MOVEMAP = 40,
        SYN_MOVEMAP = 41,
        SYN_CHARACTERSTAT = 42,
        SYN_CHARACTERGEARSCORE = 43,
        ANS_UPDATECHARACTEROPTION = 44,
        SYN_UPDATECHARACTEROPTION = 45,
        ANS_UPDATECHARACTERSTATUS = 46,
        SYN_UPDATECHARACTERSTATUS = 47,
        SYN_CHARACTERHP = 48,
        SYN_CHARACTERMP = 49,
        SYN_CHARACTERTP = 50,
        SYN_CHARACTERPUSHPULL = 51,
        SYN_CHARACTERMOVESPEED = 52,
        SYN_CHARACTERATTACKSPEED = 53,
        SYN_CHARACTERSIZE = 54,
        SYN_CHARACTERRESTRICT = 55,
        SYN_CHARACTERDAMAGE = 56,
        SYN_CHARACTEREXP = 57,
        SYN_CHARACTERLEVELUP = 58,
        ANS_CHARACTER_RESTEXP = 59,
        SYN_UPDATEPOINT = 60,
        SYN_UPDATEPOINTCHARGE = 61,
        ANS_CHARGEPOINT = 62,
        ANS_EXCHANGEPOINT = 63,
        ANS_USEPOINT = 64,
        ANS_REVIVE = 65,
        SYN_REVIVE = 66,
        ANS_TRANSFORM = 67,
        SYN_TRANSFORM = 68,
        ANS_REGISTERTRANSFORM = 69,
        ANS_CHANGEPVPSTATE = 70,
        SYN_CHANGEPVPSTATE = 71,
        ANS_REGISTERQUICKSLOT = 72,
        ANS_REGISTERQUICKSLOTLIST = 73,
        ANS_UPDATEQUICKSLOT = 74,
        ANS_VIEWCHARACTERINFO = 75,
        ANS_FRIENDLIST = 76,
        SYN_FRIENDINFO = 77,
        REQ_INSERTFRIEND = 78,
        ANS_INSERTFRIEND = 79,
        ANS_DELETEFRIEND = 80,
        ANS_CHARACTEREVENT = 81,
        ANS_CHARACTERRANKINGLIST = 82,
        ANS_CHARACTERINDUNRANKINGLIST = 83,
        SYN_RESETCHARACTERRANKING = 84,
        SYN_MONSTERIN = 85,
        ANS_MOVEMONSTER = 86,
        SYN_MOVEMONSTER = 87,
        SYN_MONSTEROUT = 88,
        SYN_MONSTERLEV = 89,
        SYN_MONSTERHP = 90,
        SYN_MONSTERPUSHPULL = 91,
        SYN_MONSTERMOVESPEED = 92,
        SYN_MONSTERATTACKSPEED = 93,
        SYN_MONSTERSIZE = 94,
        SYN_MONSTERRESTRIC = 95,
        SYN_MONSTERDAMAGE = 96,
        SYN_MONSTERPARENTINFO = 97,
        SYN_NPCIN = 98,
        SYN_MOVENPC = 99,
        SYN_NPCOUT = 100,
        ANS_NPCTALK = 101,
        ANS_NPCFRIENDSHIP = 102,
        ANS_NPCFRIENDSHIPGIFT = 103,
        ANS_NPCFRIENDSHIPREWARD = 104,
        ANS_NPCSHOPITEMLIST = 105,
        ANS_CHARACTERUSESKILL = 106,
        ANS_INITSKILL = 107,
        SYN_SKILLCOOLTIME = 108,
        ANS_LEARNSKILL = 109,
        SYN_CHARACTERUSESKILL = 110,
        SYN_CHARACTERUSESKILLASTRA = 111,
        SYN_CHARACTERUSESKILLTRANSFORM = 112,
        SYN_MONSTERUSESKILL = 113,
        SYN_INSERTCHARACTERINFLUENCE = 114,
        SYN_UPDATECHARACTERINFLUENCE = 115,
        SYN_DELETECHARACTERINFLUENCE = 116,
        SYN_CHARACTERINFLUENCEFAIL = 117,
        SYN_INSERTMONSTERINFLUENCE = 118,
        SYN_UPDATEMONSTERINFLUENCE = 119,
        SYN_DELETEMONSTERINFLUENCE = 120,
        ANS_EQUIPITEM = 121,
        SYN_EQUIPITEM = 122,
        ANS_MOVEITEM = 123,
        ANS_BUYITEM = 124,
        ANS_BUYGUILDSHOPITEM = 125,
        ANS_SELLITEM = 126,
        SYN_DROPITEMLIST = 127,
        ANS_PICKITEM = 128,
        SYN_ADDITEM = 129,
        ANS_USEITEM = 130,
        ANS_USEBOXITEM = 131,
        ANS_GACHAITEM = 132,
        ANS_REMOVEITEM = 133,
        SYN_REMOVEITEM = 134,
        ANS_ENHANCEITEM = 135,
        SYN_ENHANCEITEM = 136,
        ANS_REFORGEITEM = 137,
        ANS_CRAFTITEM = 138,
        ANS_POLISHINGITEM = 139,
        ANS_EXTRACTINGITEM = 140,
        ANS_MAKINGITEM = 141,
        ANS_DECOMPOSEITEM = 142,
        ANS_ALCHEMYITEM = 143,
        ANS_DESCENDITEM = 144,
        ANS_UPDATEITEMLIFETIME = 145,
        SYN_UPDATEITEMLIFETIME = 146,
        SYN_UPDATEITEMDUARABILITY = 147,
        ANS_ADDWING = 148,
        ANS_GROWINGUPWING = 149,
        ANS_EQUIPWING = 150,
        ANS_CHANGEWINGCOSTUME = 151,
        ANS_BUYWINGCOSTUME = 152,
        SYN_EQUIPWING = 153,
        SYN_UPDATEBOOTY = 154,
        ANS_TERRITORYLIST = 155,
        SYN_INITTERRITORYLIST = 156,
        ANS_TERRITORY = 157,
        ANS_TERRITORYREWARD = 158,
        SYN_NOTICETERRITORY = 159,
        ANS_UPGRADETERRITORY = 160,
        ANS_SELLBOOTY = 161,
        ANS_LEVELUPBOOTY = 162,
        ANS_EXPANDINVEN = 163,
        SYN_NEWGIFT = 164,
        ANS_RECVGIFT = 165,
        ANS_CHEATMOVEMAP = 166,
        ANS_CHEATADDPOINT = 167,
        ANS_CHEATADDITEM = 168,
        ANS_CHEATADDBOOTY = 169,
        ANS_CHEATRECALLMONSTER = 170,
        ANS_CHEATLEVELUP = 171,
        ANS_CHEATADDEXP = 172,
        ANS_CHEATSETRESTEXP = 173,
        ANS_CHEATDAMAGEMONSTERHP = 174,
        ANS_CHEATKILLMONSTER = 175,
        ANS_CHEATENHANCEITEM = 176,
        ANS_CHEATREFORGEITEM = 177,
        ANS_CHEATCLEARINVEN = 178,
        ANS_CHEATINITACHIEVE = 179,
        ANS_CHEATCLEARQUEST = 180,
        ANS_CHEATRESETQUEST = 181,
        ANS_CHEATCLEARALLQUEST = 182,
        ANS_CHEATWINGGROWUP = 183,
        ANS_CHEATTERRITORYRETIME = 184,
        ANS_CHEATADDINFLUENCE = 185,
        ANS_CHEATCLEARINFLUENCE = 186,
        ANS_CHEATCHARGETP = 187,
        ANS_CHEATTRANSFORM = 188,
        ANS_CHEATINITINDUN = 189,
        ANS_CHEATEXPANDINVEN = 190,
        ANS_CHEATADDGUILDEXP = 191,
        ANS_CHEATADDGUILDMEMBERCONTRIB = 192,
        ANS_CHEATCHANGEGUILDMASTER = 193,
        SYN_QUESTINFO = 194,
        ANS_ADDQUEST = 195,
        ANS_QUESTREWARD = 196,
        ANS_QUESTLIST = 197,
        ANS_CLEARDAILYQUEST = 198,
        ANS_QUESTPROCESS = 199,
        ANS_REWARDACHIEVE = 200,
        ANS_ACHIEVELIST = 201,
        SYN_ACHIEVEINFO = 202,
        SYN_ACHIEVEINIT = 203,
        ANS_POSTLIST = 204,
        ANS_POSTINFO = 205,
        ANS_GETPOSTITEM = 206,
        ANS_DELETEPOST = 207,
        ANS_CLEARPOSTLIST = 208,
        ANS_ADDPOST = 209,
        ANS_POSTCOUNT = 210,
        ANS_MATCHINGINDUN = 211,
        SYN_MATCHINGINDUN = 212,
        ANS_CANCELMATCHINGINDUN = 213,
        REQ_READYMATCHINGINDUN = 214,
        ANS_READYMATCHINGINDUN = 215,
        ANS_INVITEMATCHINGINDUN = 216,
        ANS_JOINMATCHINGINDUN = 217,
        SYN_INDUNSTATE = 218,
        SYN_INDUNSTATUS = 219,
        SYN_INDUNSCENE = 220,
        SYN_INDUNCLEAR = 221,
        ANS_INDUNREWARD = 222,
        ANS_INDUNLIST = 223,
        ANS_INDUNENTER = 224,
        ANS_INDUNMISSION = 225,
        ANS_CONFIRMINDUNMISSION = 226,
        ANS_CLEARINDUNMISSION = 227,
        ANS_INITINDUNCOUNT = 228,
        ANS_INDUNEVENTRANKING = 229,
        ANS_ARENAEVENTSCORE = 230,
        SYN_ARENAEVENTSCORE = 231,
        ANS_ARENAEVENTRANKING = 232,
        ANS_ARENAEVENTMATCHING = 233,
        ANS_SELECTARENACHARACTER = 234,
        ANS_PVPEVENTMATCHING = 235,
        ANS_CANCELPVPEVENTMATCHING = 236,
        ANS_PVPEVENTMATCHINGSTATE = 237,
        ANS_GUILDWAREVENTMATCHING = 238,
        ANS_CANCELGUILDWAREVENTMATCHING = 239,
        ANS_GUILDWAREVENTMATCHINGSTATE = 240,
        ANS_SIEGEWAREVENTMATCHING = 241,
        ANS_SIEGEWAREVENTMATCHINGSTATE = 242,
        SYN_SIEGEWAREVENTMATCHINGSTATE = 243,
        ANS_UPDATESIEGEWAREVENTTAX = 244,
        ANS_DISTRIBSIEGEWAREVENTTAX = 245,
        SYN_UPDATESIEGEWAREVENTTAX = 246,
        ANS_SIEGEWAREVENTGUILD = 247,
        ANS_BATTLEEVENTMATCHING = 248,
        ANS_CANCELBATTLEEVENTMATCHING = 249,
        ANS_BATTLEEVENTMATCHINGSTATE = 250,
        SYN_INDUNSCORE = 251,
        SYN_INDUNMEMBERSCORE = 252,
        SYN_INDUNMEMBERSTATE = 253,
        SYN_INDUNOBJECT = 254,
        SYN_INDUNREGEN = 255,
        ANS_CHATTINGMSG = 256,
        SYN_SYSTEMNOTICE = 257,
        SYN_SYSTEMNOTICEEX = 258,
        SYN_SYSTEMGNOTICE = 259,
        SYN_SYSTEMNOTICEMSG = 260,
        ANS_CREATEGUILD = 261,
        ANS_QUITGUILD = 262,
        SYN_QUITGUILD = 263,
        ANS_GUILDINFO = 264,
        ANS_GUILDLIST = 265,
        ANS_JOINWAITGUILDINFO = 266,
        ANS_GUILDHISTORYLIST = 267,
        ANS_JOINGUILD = 268,
        SYN_JOINGUILD = 269,
        SYN_JOINWAITGUILD = 270,
        ANS_JOINWAITGUILD = 271,
        ANS_CANCELJOINGUILD = 272,
        REQ_INVITEGUILD = 273,
        ANS_INVITEGUILD = 274,
        ANS_REJECTGUILDMEMBER = 275,
        ANS_GUILDWAITLIST = 276,
        ANS_GUILDCONTRIBSTATE = 277,
        ANS_GUILDCONTRIB = 278,
        SYN_GUILDMEMBERCONTRIB = 279,
        SYN_GUILDEXP = 280,
        SYN_GUILDRANKING = 281,
        ANS_INSERTGUILDSKILL = 282,
        SYN_INSERTGUILDSKILL = 283,
        ANS_GUILDSHOPITEMLIST = 284,
        ANS_GUILDRECRUITINFO = 285,
        SYN_SETGUILDRECRUIT = 286,
        SYN_SETGUILDRECRUITMSG = 287,
        SYN_CHANGEGUILDMASTER = 288,
        SYN_CHANGEGUILDPOSITION = 289,
        ANS_ACCEPTJOINGUILD = 290,
        ANS_DELETEGUILD = 291,
        ANS_GUILDCHATLIST = 292,
        SYN_SETGUILDNOTICE = 293,
        SYN_GUILDMEMBERINFO = 294,
        SYN_GUILDIN = 295,
        SYN_GUILDOUT = 296,
        SYN_GUILDERROR = 297,
        ANS_GUILDBOSSLIST = 298,
        ANS_RECALLGUILDBOSS = 299,
        SYN_RECALLGUILDBOSS = 300,
        SYN_GUILDBOSSRECALLEFFECT = 301,
        SYN_GUILDBOSSREWARD = 302,
        ANS_ATTENDLIST = 303,
        ANS_ATTENDREWARD = 304,
        SYN_EVENTCLEAR = 305,
        SYN_EVENTLIST = 306,
        SYN_INDUNEVENTUPDATE = 307,
        SYN_ARENAEVENTUPDATE = 308,
        SYN_PVPEVENTUPDATE = 309,
        SYN_GUILDWAREVENTUPDATE = 310,
        SYN_SIEGEWAREVENTUPDATE = 311,
        SYN_BATTLEEVENTUPDATE = 312,
        REQ_JOINPARTY = 313,
        ANS_JOINPARTY = 314,
        ANS_QUITPARTY = 315,
        SYN_PARTYMEMBER = 316,
        SYN_PARTYMEMBERINFO = 317,
        SYN_PVPTEAMMEMBER = 318,
        ANS_CASHITEMLIST = 319,
        ANS_CASHITEMEVENTLIST = 320,
        ANS_BUYCASHITEM = 321,
        ANS_PAYMENTPAYLOAD = 322,
        ANS_PAYMENTPURCHASEPRODUCT = 323,
        ANS_CANCELPAYMENTPURCHASE = 324,
        ANS_PAYMENTLOGLIST = 325,
        ANS_WITHDRAWPAYMENT = 326,
        ANS_RECVCOUPON = 327,
        SYN_SERVEREVENTLIST = 328,
        SYN_INSERTSERVEREVENT = 329,
        SYN_ERASESERVEREVENT = 330,
        REQ_SERVERINFO = 331,
        REQ_SERVERINFOLIST = 332,
        REQ_ENTERSERVER = 333,
        REQ_LOGIN = 334,
        REQ_LOGOUT = 335,
        REQ_CHANGEUSERSITE = 336,
        REQ_DELETEUSER = 337,
        REQ_UPDATEUSERPUSH = 338,
        REQ_UPDATESOCIALLINK = 339,
        REQ_SOCIALFRIENDLIST = 340,
        REQ_INSERTSOCIALFRIEND = 341,
        REQ_RECVSOCIALFRIENDREWARD = 342,
        REQ_INSERTCHARACTER = 343,
        REQ_DELETECHARACTER = 344,
        REQ_CHARACTERLIST = 345,
        REQ_CHARACTERINFO = 346,
        REQ_UPDATECHARACTEROPTION = 347,
        REQ_UPDATECHARACTERSTATUS = 348,
        REQ_CHARACTERRESTEXP = 349,
        REQ_ENTERMAP = 350,
        REQ_EXITMAP = 351,
        REQ_MOVECHARACTER = 352,
        REQ_CHARACTERUSESKILL = 353,
        REQ_MOVEMAP = 354,
        REQ_MOVEWORLDMAP = 355,
        REQ_EQUIPITEM = 356,
        REQ_MOVEITEM = 357,
        REQ_USEITEM = 358,
        REQ_USEBOXITEM = 359,
        REQ_REMOVEITEM = 360,
        REQ_UPDATEITEMLIFETIME = 361,
        REQ_ENHANCEITEM = 362,
        REQ_REFORGEITEM = 363,
        REQ_CRAFTITEM = 364,
        REQ_POLISHINGITEM = 365,
        REQ_EXTRACTINGITEM = 366,
        REQ_MAKINGITEM = 367,
        REQ_DECOMPOSEITEM = 368,
        REQ_ALCHEMYITEM = 369,
        REQ_DESCENTITEM = 370,
        REQ_GACHAITEM = 371,
        REQ_NPCTALK = 372,
        REQ_NPCFRIENDSHIP = 373,
        REQ_NPCFRIENDSHIPGIFT = 374,
        REQ_NPCFRIENDSHIPREWARD = 375,
        REQ_NPCSHOPITEMLIST = 376,
        REQ_BUYITEM = 377,
        REQ_PICKITEM = 378,
        REQ_SELLITEM = 379,
        REQ_CHARGEPOINT = 380,
        REQ_EXCHANGEPOINT = 381,
        REQ_USEPOINT = 382,
        REQ_CHEAT_MOVEMAP = 383,
        REQ_CHEAT_ADDPOINT = 384,
        REQ_CHEAT_ADDITEM = 385,
        REQ_CHEAT_ADDBOOTY = 386,
        REQ_CHEAT_RECALLMONSTER = 387,
        REQ_CHEAT_LEVELUP = 388,
        REQ_CHEAT_ADDEXP = 389,
        REQ_CHEAT_SETRESTEXP = 390,
        REQ_CHEAT_ADDGUILDEXP = 391,
        REQ_CHEAT_ADDGUILDMEMBERCONTRIB = 392,
        REQ_CHEAT_CHANGEGUILDMASTER = 393,
        REQ_CHEAT_DAMAGE_MONSTERHP = 394,
        REQ_CHEAT_KILL_MONSTER = 395,
        REQ_CHEAT_ENHANCEITEM = 396,
        REQ_CHEAT_REFORGEITEM = 397,
        REQ_CHEAT_CLEARINVEN = 398,
        REQ_CHEAT_EXPANDINVEN = 399,
        REQ_CHEAT_INITACHIEVE = 400,
        REQ_CHEAT_CLEARQUEST = 401,
        REQ_CHEAT_RESETQUEST = 402,
        REQ_CHEAT_CLEARALLQUEST = 403,
        REQ_CHEAT_WINGGROWUP = 404,
        REQ_CHEAT_TERRITORYREDUCETIME = 405,
        REQ_CHEAT_ADDINFLUENCE = 406,
        REQ_CHEAT_CLEARINFLUENCE = 407,
        REQ_CHEAT_CHARGETP = 408,
        REQ_CHEAT_TRANSFORM = 409,
        REQ_CHEAT_INITINDUN = 410,
        REQ_REVIVE = 411,
        REQ_ADDQUEST = 412,
        REQ_QUESTREWARD = 413,
        REQ_QUESTPROCESS = 414,
        REQ_REWARDACHIEVE = 415,
        REQ_POSTCOUNT = 416,
        REQ_POSTLIST = 417,
        REQ_POSTINFO = 418,
        REQ_GET_POSTITEM = 419,
        REQ_DELETEPOST = 420,
        REQ_CLEARPOSTLIST = 421,
        REQ_TRANSFORM = 422,
        REQ_INITSKILL = 423,
        REQ_LEARNSKILL = 424,
        REQ_REGISTERTRANSFORM = 425,
        REQ_REGISTERQUICKSLOT = 426,
        REQ_REGISTERQUICKSLOTLIST = 427,
        REQ_CHATTINGMSG = 428,
        REQ_CHANGEPVPSTATE = 429,
        REQ_MATCHINGINDUN = 430,
        REQ_CANCELMATCHINGINDUN = 431,
        REQ_INVITEMATCHINGINDUN = 432,
        REQ_JOINMATCHINGINDUN = 433,
        REQ_INDUNREWARD = 434,
        REQ_INDUNENTER = 435,
        REQ_INDUNLIST = 436,
        REQ_INDUNMISSION = 437,
        REQ_CONFIRMINDUNMISSION = 438,
        REQ_CLEARINDUNMISSION = 439,
        REQ_INITINDUNCOUNT = 440,
        REQ_CREATEGUILD = 441,
        REQ_GUILDINFO = 442,
        REQ_QUITGUILD = 443,
        REQ_GUILDLIST = 444,
        REQ_JOINWAITGUILDINFO = 445,
        REQ_SETGUILDRECRUIT = 446,
        REQ_GUILDHISTORYLIST = 447,
        REQ_JOINGUILD = 448,
        REQ_REJECTGUILDMEMBER = 449,
        REQ_GUILDWAITLIST = 450,
        REQ_GUILDCONTRIBSTATE = 451,
        REQ_GUILDCONTRIB = 452,
        REQ_INSERTGUILDSKILL = 453,
        REQ_GUILDSHOPITEMLIST = 454,
        REQ_BUYGUILDSHOPITEM = 455,
        REQ_GUILDRECRUITINFO = 456,
        REQ_SETGUILDRECRUITMSG = 457,
        REQ_CHANGEGUILDMASTER = 458,
        REQ_CHANGEGUILDPOSITION = 459,
        REQ_ACCEPTJOINGUILD = 460,
        REQ_DELETEGUILD = 461,
        REQ_SETGUILDNOTICE = 462,
        REQ_CANCELJOINGUILD = 463,
        REQ_GUILDBOSSLIST = 464,
        REQ_RECALLGUILDBOSS = 465,
        REQ_ATTENDLIST = 466,
        REQ_ATTENDREWARD = 467,
        REQ_EXPANDINVEN = 468,
        REQ_INDUNEVENTRANKING = 469,
        REQ_ARENAEVENTSCORE = 470,
        REQ_ARENAEVENTRANKING = 471,
        REQ_ARENAEVENTMATCHING = 472,
        REQ_SELECTARENACHARACTER = 473,
        REQ_PVPEVENTMATCHING = 474,
        REQ_CANCELPVPEVENTMATCHING = 475,
        REQ_PVPEVENTMATCHINGSTATE = 476,
        REQ_GUILDWAREVENTMATCHING = 477,
        REQ_CANCELGUILDWAREVENTMATCHING = 478,
        REQ_GUILDWAREVENTMATCHINGSTATE = 479,
        REQ_SIEGEWAREVENTMATCHING = 480,
        REQ_SIEGEWAREVENTMATCHINGSTATE = 481,
        REQ_UPDATESIEGEWAREVENTTAX = 482,
        REQ_DISTRIBSIEGEWAREVENTTAX = 483,
        REQ_SIEGEWAREVENTGUILD = 484,
        REQ_BATTLEEVENTMATCHING = 485,
        REQ_CANCELBATTLEEVENTMATCHING = 486,
        REQ_BATTLEEVENTMATCHINGSTATE = 487,
        REQ_EQUIP_WING = 488,
        REQ_CHANGE_WING_COSTUME = 489,
        REQ_GROWINGUP_WING = 490,
        REQ_BUY_WING_COSTUME = 491,
        REQ_TERRITORYLIST = 492,
        REQ_TERRITORY = 493,
        REQ_TERRITORYREWARD = 494,
        REQ_UPGRADETERRITORY = 495,
        REQ_SELL_BOOTY = 496,
        REQ_LEVELUP_BOOTY = 497,
        REQ_QUITPARTY = 498,
        REQ_VIEWCHARACTERINFO = 499,
        REQ_DELETEFRIEND = 500,
        REQ_CHARACTEREVENT = 501,
        REQ_CHARACTERRANKINGLIST = 502,
        REQ_CHARACTERINDUNRANKINGLIST = 503,
        REQ_CASHITEMLIST = 504,
        REQ_CASHITEMEVENTLIST = 505,
        REQ_BUYCASHITEM = 506,
        REQ_PAYMENTPAYLOAD = 507,
        REQ_PAYMENTPURCHASEPRODUCT = 508,
        REQ_CANCELPAYMENTPURCHASE = 509,
        REQ_PAYMENTLOGLIST = 510,
        REQ_WITHDRAWPAYMENT = 511,
        REQ_RECVCOUPON = 512,
        REQ_RECVGIFT = 513,
        SYN_APPLICATIONSTATE = 514,
    }

    /// <summary>
    /// Holds the language picked through SetSelectLanguage. Until that runs it keeps the enum's
    /// default value, and SelectLanguage reads it only when UseSelectLanguage is true.
    /// </summary>
    private static ELANGUAGE_TYPE m_SelectLanguage;
    /// <summary>
    /// Cache for GetBuildVer: null until the first call, then the built string for every later
    /// call.
    /// </summary>
    private static StringBuilder Ver = null;

    /// <summary>
    /// Most members below switch on this locale and read it on every access, so it must be assigned
    /// before language, price or URL values are taken.
    /// </summary>
    public static ELOCAL Loacle;
    /// <summary>
    /// Defaults to the Google store and is read by LogoType and InitPlugins. GetBuildVer takes its
    /// own StoreType parameter, which hides this field inside that method.
    /// </summary>
    public static EPAYMENT_STORE StoreType = EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE;
    /// <summary>
    /// True while no valid language choice is stored. SetSelectLanguage clears it only when the
    /// option names a language from GetLanguageList, and leaves it unchanged when UseSelectLanguage
    /// is false.
    /// </summary>
    public static bool IsNotSelect = true;

    /// <summary>
    /// Only the Google store gets GoogleLogo; Apple, OneStore, Cultureland and any other store get
    /// CompanyOnly.
    /// </summary>
    public static ELOGO_TYPE LogoType
    {
        get
       {
            switch (StoreType)
            {
                case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE: return ELOGO_TYPE.GoogleLogo;
                default: return ELOGO_TYPE.CompanyOnly;
            }
        }
    }

    /// <summary>
    /// True only when Loacle is one of the four Korea or four Western variants and StoreType is
    /// Google or Apple. Japan locales, and any other store, reach the break and return false.
    /// </summary>
    public static bool InitPlugins
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:          /// 한국 테스트
                case ELOCAL.Korea_ELVELIA:           /// 한국 serviec
                case ELOCAL.Korea_ELVELIA_ios_Test:  /// 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:       /// 한국 Apple

                case ELOCAL.Western_Test:        /// 아시아/유럽/기타 Test
                case ELOCAL.Western:             /// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:    /// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:         /// 아시아/유럽/기타 Apple
                    switch (StoreType)
                    {
                        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                        case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
                            return true;
                    }
                break;
            }

            return false;
        }
    }
    
    /// <summary>
    /// True for the four Western locales and the two Japan test locales. Japan and Japan_ios
    /// service builds, and all Korea locales, use DefaultLanguage without offering a choice.
    /// </summary>
    public static bool UseSelectLanguage
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:      return true;	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:           return true;	/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:  return true;	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:       return true;	/// 아시아/유럽/기타 Apple

                case ELOCAL.Japan_Test:        return true;	/// 일본 Test
                case ELOCAL.Japan_ios_Test:    return true;	/// 일본 Apple Test
            }

            return false;
        }
    }

    /// <summary>
    /// Follows the current Loacle on each read, so changing Loacle changes the default even after
    /// SetSelectLanguage has run.
    /// </summary>
    public static ELANGUAGE_TYPE DefaultLanguage { get { return GetLoaclLanguage(Loacle); } }
    /// <summary>
    /// Western variants map to eng and Japan variants to jpn; every other value, Korea included,
    /// falls back to kor. Accepts any ELOCAL, not only the current one.
    /// </summary>
    public static ELANGUAGE_TYPE GetLoaclLanguage(ELOCAL Loacl)
    {
        switch (Loacl)
        {
            case ELOCAL.Western_Test:      return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:           return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:  return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:       return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Apple

            case ELOCAL.Japan_Test:        return ELANGUAGE_TYPE.jpn;	/// 일본 Test
            case ELOCAL.Japan:             return ELANGUAGE_TYPE.jpn;	/// 일본 Service
            case ELOCAL.Japan_ios_Test:    return ELANGUAGE_TYPE.jpn;	/// 일본 Apple Test
            case ELOCAL.Japan_ios:         return ELANGUAGE_TYPE.jpn;	/// 일본 Apple
        }

        return ELANGUAGE_TYPE.kor;
    }
    /// <summary>
    /// Ignores the stored choice when the locale offers no selection. With Loacle Japan the result
    /// is jpn whatever m_SelectLanguage holds, while with Western it is whatever SetSelectLanguage
    /// last stored.
    /// </summary>
    public static ELANGUAGE_TYPE SelectLanguage
    {
        get
        {
            if (!UseSelectLanguage)
                return DefaultLanguage;
            else
                return m_SelectLanguage;
        }
    }

    /// <summary>
    /// Builds a new array on each call, and none of the shown cases returns null or an empty array.
    /// Western offers kor, eng, deu and fra; Japan test builds offer kor and jpn; Japan service
    /// builds offer only jpn; Korea and unlisted locales offer only kor.
    /// </summary>
    public static ELANGUAGE_TYPE[] GetLanguageList()
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test:         return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:          return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test: return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:      return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 Apple

            case ELOCAL.Western_Test:          return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:               return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:      return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:           return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Apple

            case ELOCAL.Japan_Test:         return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.jpn };	/// 일본 Test
            case ELOCAL.Japan:              return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.jpn };	/// 일본 Service
            case ELOCAL.Japan_ios_Test:     return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.jpn };	/// 일본 Apple Test
            case ELOCAL.Japan_ios:          return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.jpn };	/// 일본 Apple
        }

        return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 serviec
    }

    /// <summary>
    /// Option is the int form of an ELANGUAGE_TYPE. Zero or negative means no choice and restores
    /// DefaultLanguage.
    /// </summary>
    public static void SetSelectLanguage(int Option)
    {
        // When the locale offers no selection, the option is ignored and the default is stored
        // without touching IsNotSelect.
        if (UseSelectLanguage)
        {
            if (Option <= 0)
            {
                IsNotSelect = true;
                m_SelectLanguage = DefaultLanguage;
            }
            else
            {
                bool IsSameLanguage = false;

                // Option is accepted only if its cast value appears in GetLanguageList for the
                // current locale. For example, under Western, (int)ELANGUAGE_TYPE.deu is stored
                // and IsNotSelect becomes false. Under Japan_Test, (int)ELANGUAGE_TYPE.eng is not
                // listed, so jpn is stored and IsNotSelect is set to true.
                ELANGUAGE_TYPE[] ArrTypeLang = GetLanguageList();

                if(ArrTypeLang != null)
                {
                    for(int i = 0; i < ArrTypeLang.Length; ++i)
                    {
                        if(ArrTypeLang[i] == (ELANGUAGE_TYPE)Option)
                        {
                            IsSameLanguage = true;
                            break;
                        }
                    }
                }

                if (IsSameLanguage)
                {
                    IsNotSelect = false;
                    m_SelectLanguage = (ELANGUAGE_TYPE)Option;
                }
                else
                {
                    IsNotSelect = true;
                    m_SelectLanguage = DefaultLanguage;
                }
            }
        }
        else
            m_SelectLanguage = DefaultLanguage;
    }

    /// <summary>
    /// Only the four Western locales offer a country choice; Japan and Korea return false.
    /// </summary>
    public static bool UseSelectCountry
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:      return true;	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:           return true;	/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:  return true;	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:       return true;	/// 아시아/유럽/기타 Apple
            }

            return false;
        }
    }

    /// <summary>
    /// Picks an atlas id by locale: Korea_Test and Korea_ELVELIA give 282, the four Japan variants
    /// give 283, and every other locale, Korea Apple and Western included, gives 281.
    /// </summary>
    public static uint CashAtlasID
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:			return 282;		/// 한국 Test
                case ELOCAL.Korea_ELVELIA:			return 282;		/// 한국 Service
    
                case ELOCAL.Japan_Test:			return 283;		/// 일본 Test
                case ELOCAL.Japan:				return 283;		/// 일본 Service
                case ELOCAL.Japan_ios_Test:		return 283;		/// 일본 애플 Test
                case ELOCAL.Japan_ios:			return 283;		/// 일본 애플 Service
            }

            return 281;			/// 서양 서비스
        }
    }

    /// <summary>
    /// Korea_Test and Korea_ELVELIA return the stored price unchanged. Every other locale, Korea
    /// Apple included, scales it by PriceRate per thousand. For example, Price 1000 with PriceRate
    /// 900 gives 1000 × 0.9 = 900.
    /// </summary>
    public static float GetPrice(float Price, float PriceRate)
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test:				/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:				/// 한국 serviec
            {	// 원 단위
                return Price;
            }
        }

        // USD 단위
        float fPrice = Price;
        // A PriceRate of 0 leaves the price as given. Otherwise the product is rounded to three
        // decimals; for example, Price 3 with PriceRate 333 gives 3 × 0.333 = 0.999.
        if (PriceRate != 0)
            fPrice = (float)Math.Round(Price * (PriceRate * 0.001f), 3);
        
        return fPrice;        
    }

    /// <summary>
    /// Both branches go through GetPrice first, so Japan and Korea Apple prices are scaled before
    /// formatting, and the digits and separators follow the current culture.
    /// </summary>
    public static string GetPriceText(float Price, float PriceRate, bool bCurrencySymbol = false)
    {
        if (!bCurrencySymbol)
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:			/// 한국 테스트
                case ELOCAL.Korea_ELVELIA:			/// 한국 serviec

                case ELOCAL.Japan_Test:          /// 일본 Test
                case ELOCAL.Japan:               /// 일본 Service
                case ELOCAL.Japan_ios_Test:      /// 일본 애플 Test
                case ELOCAL.Japan_ios:           /// 일본 애플 Service
                    {// 원 단위 or 엔 단위
                        // Without a currency symbol, Korea_Test, Korea_ELVELIA and the Japan
                        // locales print whole numbers with group separators (N0). Every other
                        // locale, Korea Apple included, prints two decimals (F2). For example,
                        // under Japan, Price 1200 with PriceRate 1000 prints 1,200, while under
                        // Western, Price 4.99 with rate 1000 prints 4.99.
                        return string.Format("{0:N0}", GetPrice(Price, PriceRate));
                    }
            }

            // USD 단위
            return string.Format("{0:F2}", GetPrice(Price, PriceRate));
        }

        // 통화표시 추가
        switch (Loacle)
        {
            // With a symbol, the prefix follows the locale group: all four Korea variants get KRW
            // with N0, Western gets USD with F2, and Japan gets JPY with N0. For example,
            // Korea_ELVELIA with Price 5000 gives KRW 5,000 in a culture that groups with commas.
            case ELOCAL.Korea_Test:			/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:			/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test:	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:		/// 한국 Apple
                {// 원 단위
                    return string.Format("KRW {0:N0}", GetPrice(Price, PriceRate));
                }
            case ELOCAL.Western_Test:      	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:           	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:  	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:       	/// 아시아/유럽/기타 Apple
                {
                    return string.Format("USD {0:F2}", GetPrice(Price, PriceRate));
                }
            case ELOCAL.Japan_Test:         /// 일본 Test
            case ELOCAL.Japan:              /// 일본 Service
            case ELOCAL.Japan_ios_Test:     /// 일본 애플 Test
            case ELOCAL.Japan_ios:          /// 일본 애플 Service
                {// 엔 단위
                    return string.Format("JPY {0:N0}", GetPrice(Price, PriceRate));
                }
        }

        // Any locale outside the three groups is shown in USD with two decimals.
        return string.Format("USD {0:F2}", GetPrice(Price, PriceRate));
    }    

    /// <summary>
    /// Returns the title type as an int: LUX for Western, LORD for Japan, and NATION for Korea and
    /// any unlisted locale.
    /// </summary>
    public static int LoginTitleIdx
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:		/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:	/// 아시아/유럽/기타 Apple
                    return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_LUX;

                case ELOCAL.Japan_Test:	/// 일본 Test
                case ELOCAL.Japan:	/// 일본 Service
                case ELOCAL.Japan_ios_Test:	/// 일본 Apple Test
                case ELOCAL.Japan_ios:	/// 일본 Apple
                    return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_LORD;
            }

            return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_NATION;
        }
    }

	/// <summary>
	/// True only for the four Korea locales.
	/// </summary>
	public static bool GameRating
	{
		get
		{
			switch (Loacle)		
			{
			case ELOCAL.Korea_Test:				/// 한국 테스트
			case ELOCAL.Korea_ELVELIA:				/// 한국 serviec	
			case ELOCAL.Korea_ELVELIA_ios_Test:		/// 한국 Apple Test
			case ELOCAL.Korea_ELVELIA_ios:			/// 한국 Apple
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Selects the subject text, the Type code and the title that GetServiceUrl writes.
	/// SERVICE_HELP is 0, and the next two follow as 1 and 2.
	/// </summary>
	public enum ESERVICE_TYPE
	{
		SERVICE_HELP = 0,
		SERVICE_PAYMENT,
		SERVICE_PAYMENT_CANCEL,
	}

	/// <summary>
	/// Pairs with GameRating: Korea locales give 0 and all others give −1.
	/// </summary>
	public static int GameRatingId
	{
		get
		{
			switch (Loacle)
			{
			case ELOCAL.Korea_Test:				/// 한국 테스트
			case ELOCAL.Korea_ELVELIA:				/// 한국 serviec
			case ELOCAL.Korea_ELVELIA_ios_Test:		/// 한국 Apple Test
			case ELOCAL.Korea_ELVELIA_ios:			/// 한국 Apple
				return 0;	// All
			}
			return -1;		// All - Not use
		}
	}

    /// <summary>
    /// Korea and unlisted locales give 1, Western gives 2 and Japan gives 3.
    /// </summary>
    public static uint LoginTitleAtlasId
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return 2;

                case ELOCAL.Japan_Test:			/// 일본 Test
                case ELOCAL.Japan:					/// 일본 Service	
                case ELOCAL.Japan_ios_Test:		/// 일본 Apple Test
                case ELOCAL.Japan_ios:				/// 일본 Apple
                    return 3;
            }

            return 1;
        }
    }

    /// <summary>
    /// Western variants get their own dump endpoint; every other locale shares the fallback one.
    /// </summary>
    public static string DumpUrl
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 service
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return  "http://west.support.example/event/cs/senddump.asp";
            }
            
            return "http://kr.support.example/event/cs/senddump.asp";
        }
    }

    /// <summary>
    /// Only the Western locales show this option.
    /// </summary>
    public static bool OptionFacebookBtn
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 service
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Constant true for every locale; Loacle is not read.
    /// </summary>
    public static bool IsOpenFirstTOSWin
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// False for Western locales; true for Korea, Japan and any other locale.
    /// </summary>
    public static bool IsFirstChannelNum
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:		/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:	/// 아시아/유럽/기타 Apple
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// True for Western and Japan locales, false for Korea and unlisted ones.
    /// </summary>
    public static bool IsEnhancedBuyStoneCashShop
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:
                case ELOCAL.Western:
                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:

                case ELOCAL.Japan_Test:
                case ELOCAL.Japan:
                case ELOCAL.Japan_ios_Test:
                case ELOCAL.Japan_ios:
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Constant true for every locale; Loacle is not read.
    /// </summary>
    public static bool IsCashShopEventWinOpen
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Constant true for every locale; Loacle is not read.
    /// </summary>
    public static bool IsVipAutoMove
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Western Android builds decide on each call from the device system language, so the result
    /// follows that setting. Korea_Test, Korea_ELVELIA and any unlisted locale give true.
    /// </summary>
    public static bool UsePaymentLog
    {
        get
        {
            switch (Loacle)
            {
                // Both the Korea and Western Apple builds return false and every Japan build
                // returns true, so Western Android is the only case that varies at run time.
                case ELOCAL.Korea_ELVELIA_ios_Test:  // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:       // 한국 Apple
                    {
                        return false;
                    }

                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return true;
                    }

                case ELOCAL.Western_ios_Test:   // 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:        // 아시아/유럽/기타 Apple
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        if (Application.systemLanguage == SystemLanguage.Korean)
                            return true;
                        else
                            return false;
                    }
            }

            return true;
        }
    }

    /// <summary>
    /// Same mapping as UsePaymentLog, except that every Japan locale returns false here. Western
    /// Android still depends on the device language being Korean, and Korea_Test, Korea_ELVELIA and
    /// unlisted locales give true.
    /// </summary>
    public static bool UsePaymentLogWithdraw
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_ELVELIA_ios_Test:     // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:          // 한국 Apple
                    {
                        return false;
                    }

                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return false;
                    }

                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        if (Application.systemLanguage == SystemLanguage.Korean)
                            return true;
                        else
                            return false;
                    }
            }

            return true;
        }
    }

    /// <summary>
    /// False only for the Korea and Western Apple builds. Western Android, all Japan locales,
    /// Korea_Test, Korea_ELVELIA and unlisted locales get true; the Western case states explicitly
    /// what the default already returns.
    /// </summary>
    public static bool UseRestore        
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_ELVELIA_ios_Test:     // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:          // 한국 Apple
                    {
                        return false;
                    }
                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        return true;
                    }
            }

            return true;
        }
    }

    /// <summary>
    /// True only for the four Japan locales.
    /// </summary>
    public static bool UseIanPoint
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return true;
                    }
            }

            return false;
        }
    }

    /// <summary>
    /// Western locales use the SINK category; all others use GOODS.
    /// </summary>
    public static ECASHSHOP_CATEGORY_TYPE PointCashshopCategory
    {
        
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:        // 아시아/유럽/기타 Apple
                    {
                        return ECASHSHOP_CATEGORY_TYPE.ECASHSHOP_CATEGORY_TYPE_SINK;
                    }
            }

            return ECASHSHOP_CATEGORY_TYPE.ECASHSHOP_CATEGORY_TYPE_GOODS;
        }
    }

    /// <summary>
    /// Builds a support link. Korea and Japan locales get their own base address followed by a
    /// query. Western locales return the bare base address before any parameter is added, so the
    /// other arguments have no effect for them.
    /// </summary>
    public static string GetServiceUrl(ESERVICE_TYPE Type, string CharacterName, ulong CharacterIDX, string EMail)
    {
        StringBuilder StrBuilderUrl = new StringBuilder();

        switch(Loacle)
        {
            case ELOCAL.Korea_Test:			/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:			/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test:	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:		/// 한국 Apple
                StrBuilderUrl.Append("http://kr.support.example/event/cs/sendmail.asp");
                break;
            case ELOCAL.Japan_Test:         /// 일본 Test
            case ELOCAL.Japan:              /// 일본 Service
            case ELOCAL.Japan_ios_Test:     /// 일본 Apple Test
            case ELOCAL.Japan_ios:          /// 일본 Apple
                StrBuilderUrl.Append("http://jp.support.example/event/cs/sendmail.asp");
                break;
            case ELOCAL.Western_Test:		/// 아시아/유럽/기타 Test
            case ELOCAL.Western:			/// 아시아/유럽/기타 service
            case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:		/// 아시아/유럽/기타 Apple
                {
					StrBuilderUrl.Append("http://www.publisher.example/customer/loa");
               		return StrBuilderUrl.ToString();
                }
        }

        StrBuilderUrl.Append("?");

        StrBuilderUrl.Append("token=");
        StrBuilderUrl.Append(WWW.EscapeURL("YOUR_SERVICE_TOKEN"));

        StrBuilderUrl.Append("&Subject=");

        // Subject and Title carry the same text: the interface string 14002, 14003 or 14004 chosen
        // by Type, followed directly by the character name with no separator.
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004), CharacterName)));
                 break;
        }

        StrBuilderUrl.Append("&Type=");
        // Type codes are 1 for help, 2 for payment and 3 for payment cancel. A Type outside the
        // enum leaves the Subject, Type and Title keys with empty values.
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP: StrBuilderUrl.Append(WWW.EscapeURL("1")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT: StrBuilderUrl.Append(WWW.EscapeURL("2")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL: StrBuilderUrl.Append(WWW.EscapeURL("3")); break;
        }

        StrBuilderUrl.Append("&Title=");
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004), CharacterName)));
                 break;
        }

        StrBuilderUrl.Append("&FromCharacter=");
        // The index is written in decimal; for example, 1234567 becomes FromCharacter=1234567.
        StrBuilderUrl.Append(WWW.EscapeURL(CharacterIDX.ToString()));

        // A null or empty EMail omits the FromMail key entirely.
        if (!string.IsNullOrEmpty(EMail))
        {
            StrBuilderUrl.Append("&FromMail=");
            StrBuilderUrl.Append(WWW.EscapeURL(EMail));
        }

        return StrBuilderUrl.ToString();
    }

    /// <summary>
    /// Produces a tag such as Ver_A_1.50_WA1_42_P: the store letter, the version with two decimals,
    /// the patch server code, the build number, then _P when bPass is set. The first call builds
    /// the tag and caches it in Ver, and every later call returns that cached text whatever
    /// arguments it gets.
    /// </summary>
    public static string GetBuildVer(EPAYMENT_STORE StoreType, ECONNECT_PATCH_SERVER_TYPE PatchType, float m_AppVersion, uint BuildNumber, bool bPass)
    {
        if(Ver != null)
        {
            return Ver.ToString();
        }

        Ver = new StringBuilder();

        Ver.Append("Ver");
        // Uses the StoreType parameter, not the static field of the same name. An unknown store
        // only logs a warning and adds no segment, so the tag goes straight from Ver to the
        // version.
        switch(StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:			Ver.Append("_G");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:		Ver.Append("_O");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:			Ver.Append("_A");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:		Ver.Append("_C");					break;
            default:					                        Debug.LogWarning("Out of Range");   break;
        }

        // Formats two decimals in the current culture: 1.5f gives _1.50, and a culture with a
        // decimal comma gives _1,50.
        Ver.AppendFormat("_{0:0.00}", m_AppVersion);

        // An unknown patch type also logs a warning and skips its segment; for example, Google,
        // 1.5 and build 42 then give Ver_G_1.50_42.
        switch(PatchType)
        {
            case ECONNECT_PATCH_SERVER_TYPE.Korea_Test:		    Ver.Append("_KAT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaELVELIA1:		    Ver.Append("_KA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone_Test:Ver.Append("_KIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone1:	Ver.Append("_KI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone2:	Ver.Append("_KI2");						break;

            case ECONNECT_PATCH_SERVER_TYPE.Western_Test:		Ver.Append("_WT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.Western1:			Ver.Append("_WA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone_Test:	Ver.Append("_WIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone1:		Ver.Append("_WI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone2:		Ver.Append("_WI2");						break;

            case ECONNECT_PATCH_SERVER_TYPE.Japan_Test:			Ver.Append("_JT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.Japan1:				Ver.Append("_JA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone_Test:	Ver.Append("_JIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone1:		Ver.Append("_JI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone2:		Ver.Append("_JI2");						break;
            default:					                        Debug.LogWarning("Out of Range");   break;
        }

        Ver.AppendFormat("_{0}", BuildNumber);

        if(bPass)
        {
            Ver.Append("_P");
        }

        return Ver.ToString();
    }

    /// <summary>
    /// Reads the app's first signing certificate through Android JNI calls. It returns the
    /// certificate's MD5 as 32 lowercase hex characters, plus the Java hashCode of the same
    /// signature.
    /// </summary>
    public static void S1(out int hashCode, out string szHash)
    {
        // Both outputs are set before the try, so they hold 0 and empty if any step throws, for
        // example off Android or when a call returns null. The catch swallows every exception.
        hashCode = 0;
        szHash = string.Empty;

        try
        {
            // UnityPlayer's static currentActivity field gives the running activity, from which
            // the package manager and package name are taken.
            AndroidJavaClass Uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = Uc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            string packageName = currentActivity.Call<String>("getPackageName");
            // Passed as the flags argument to getPackageInfo so that the returned PackageInfo
            // fills its signatures field.
            int GET_SIGNATURES = 64;
            AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);

            AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
            // An empty signatures array leaves both outputs at their defaults. When there are
            // several signatures, only the first is used.
            if (signatures.Length > 0)
            {
                using (MD5 md5 = MD5.Create())
                {
                    // Hashes the signature's character string as converted by Encoding.Default, so
                    // the bytes depend on the platform default encoding. Each hash byte becomes
                    // two hex digits through x2; for example, 0x0A becomes 0a.
                    byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(signatures[0].Call<String>("toCharsString")));
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        sb.Append(hash[i].ToString("x2"));
                    }

                    szHash = sb.ToString();
                }

                // Runs after szHash is set, so if this call throws, szHash keeps the hash while
                // hashCode stays 0.
                hashCode = signatures[0].Call<int>("hashCode");
            }
        }
        catch (Exception)
        {
 
        }
    }

    /// <summary>
    /// Opens Application.dataPath for reading and returns its SHA-1 as lowercase hex. Any failure,
    /// such as the path not opening as a readable file, is swallowed and szHash stays empty.
    /// </summary>
    public static void S2(out string szHash)
    {
        szHash = string.Empty;

        StringBuilder sb = new StringBuilder();

        try
        {
            FileStream fs = new FileStream(Application.dataPath, FileMode.Open, FileAccess.Read);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            // Hashing consumes the whole stream, so the result covers every byte the file holds.
            byte[] hash = sha.ComputeHash(fs);
            fs.Close();

            // Uses the same hex encoding as S1: the 20 SHA-1 bytes become 40 characters.
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            szHash = sb.ToString();
        }
        catch (Exception)
        {

        }
    }
}
