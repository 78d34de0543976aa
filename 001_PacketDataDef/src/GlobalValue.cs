/*
 * Holds process-wide static settings: asset bundle file names, session values such as account and
 * server index, and Unity layer bitmasks. The two language-dependent bundle name properties pick a
 * file name from GlobalLocal.DefaultLanguage on every read. The Mask properties stay zero until
 * InitCommonLayerMaskField has been called, so that call must come before any mask is used.
 */
using UnityEngine;

public partial class GlobalValue
{
    public static readonly string g_CommonDataBundleName = "cdatafile.unity3d";
    public static readonly string g_CommonMaterialEffectName = "commonmaterialeffect.unity3d";

    public static string DataBundleName
    {
        get
        {
            // Starts empty so that an unlisted language makes the getter return an empty string,
            // after the warning, rather than null.
            string szFileName = string.Empty;

            // The language is read on each access, so a language change affects the next name
            // returned; for example kor gives "datafile_kor.unity3d".
            switch (GlobalLocal.DefaultLanguage)
            {
                case ELANGUAGE_TYPE.kor: szFileName = "datafile_kor.unity3d"; break;
                case ELANGUAGE_TYPE.jpn: szFileName = "datafile_jpn.unity3d"; break;
                case ELANGUAGE_TYPE.eng: szFileName = "datafile_eng.unity3d"; break;
                case ELANGUAGE_TYPE.deu: szFileName = "datafile_deu.unity3d"; break;
                default: Debug.LogWarning("Out of Range..."); break;
            }

            return szFileName;
        }
    }
    public static string DynamicDataBundleName
    {
        get
        {
            string szFileName = string.Empty;

            // Same selection as DataBundleName, with the "ddatafile_" prefix and the same
            // empty-string result for an unlisted language.
            switch (GlobalLocal.DefaultLanguage)
            {
                case ELANGUAGE_TYPE.kor: szFileName = "ddatafile_kor.unity3d"; break;
                case ELANGUAGE_TYPE.jpn: szFileName = "ddatafile_jpn.unity3d"; break;
                case ELANGUAGE_TYPE.eng: szFileName = "ddatafile_eng.unity3d"; break;
                case ELANGUAGE_TYPE.deu: szFileName = "ddatafile_deu.unity3d"; break;
                default: Debug.LogWarning("Out of Range..."); break;
            }

            return szFileName;
        }
    }

    public static ERESOURCE_LOAD_TYPE ResurceLoadType;
    public static ELOCAL Loacle;

    public static bool m_bServerChecking;

    public static float AppVersion;
    public static string AccountID;
    public static string EMail;
    public static string URLDownload;

    public static ulong ServerIdx = ulong.MaxValue;
    public static ulong CharacterIdx;

    public static bool IsApplicationQuit;

    /// <summary>
    /// Each mask has one bit set at the layer's index, for example a layer at index 8 gives 1
    /// &lt;&lt; 8 = 256. NameToLayer returns -1 for an unknown name, and C# masks the shift count
    /// to its low five bits, so that case yields 1 &lt;&lt; 31, int.MinValue.
    /// </summary>
    public static void InitCommonLayerMaskField()
    {
        MaskHero = 1 << LayerMask.NameToLayer(ELayerName.Hero.ToString());
        MaskMonster = 1 << LayerMask.NameToLayer(ELayerName.Monster.ToString());
        MaskNpc = 1 << LayerMask.NameToLayer(ELayerName.Npc.ToString());
        MaskUnit = 1 << LayerMask.NameToLayer(ELayerName.Unit.ToString());
        MaskTerrain = 1 << LayerMask.NameToLayer(ELayerName.Terrain.ToString());
        MaskDefault = 1 << LayerMask.NameToLayer("Default");
    }

    #region CommonLayerMask
    /// <summary>
    /// Setters are protected, so only this class or a subclass can assign a mask.
    /// </summary>
    public static int MaskHero { get; protected set; }
    public static int MaskMonster { get; protected set; }
    public static int MaskNpc { get; protected set; }
    public static int MaskUnit { get; protected set; }
    public static int MaskTerrain { get; protected set; }
    public static int MaskDefault { get; protected set; }
    #endregion
}
