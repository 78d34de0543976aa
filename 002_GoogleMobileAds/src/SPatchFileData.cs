/*
 * Holds the patch manifest parsed from INI text: the maintenance flag and message, the notice and
 * download-view URLs, the server app version, two store URLs, the connect-server list and the
 * patch entries keyed by file name. Parse fills every field from one document and copies the two
 * URLs to Global.GameMgr when it exists. A malformed number makes a Parse call throw, which leaves
 * the fields set before it already filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IniParser;
using IniParser.Model;
using IniParser.Parser;


[Serializable]
public struct SPatchFileData
{
    /// <summary>
    /// True only when Notice/Inspection parses above zero: "1" gives true, while "0" or "-1" gives
    /// false.
    /// </summary>
    public bool m_Inspection;
    public string m_InspectionMsg;
    public string m_NoticUrl;
    public string m_DownViewUrl;

    public float m_ServerAppVersion;
    public string[] m_AppURL;//0 = IOS, 1 = Google

    /// <summary>
    /// Maps each file name to its length, version and crc from the Patch List section.
    /// </summary>
    public Dictionary<string, SPatchData> m_DicPatchFile;
    public List<SConnectServerInfo> m_ConServerInfo;

    public void Parse(string text)
    {
        IniDataParser kParser = new IniDataParser();
        IniData kData = kParser.Parse(text);

        //showInspectionPopup
        int iShowInspectionPopup = int.Parse(kData["Notice"]["Inspection"]);
        if (iShowInspectionPopup > 0)
        {
            m_Inspection = true;
        }
        else
        {
            m_Inspection = false;
        }

        m_InspectionMsg = kData["Notice"]["Msg"];
        m_NoticUrl = kData["Notice"]["Url"];
        m_DownViewUrl = kData["Notice"]["DownView"];
		
        if(Global.GameMgr != null)
        {
            Global.GameMgr.URL = m_NoticUrl;
            Global.GameMgr.DownView = m_DownViewUrl;
        }
        
        // float.Parse uses the invariant culture, so the version is read with a dot as the
        // decimal separator on every device.
        m_ServerAppVersion = float.Parse(kData["App Version"]["Ver"], System.Globalization.CultureInfo.InvariantCulture);
        m_AppURL = new string[2];
        m_AppURL[0] = kData["App URL"]["0"];
        m_AppURL[1] = kData["App URL"]["1"];

        // Existing collections are cleared and reused; because this is a struct, copies share the
        // same list and see the clear.
        if (m_ConServerInfo == null)
        {
            m_ConServerInfo = new List<SConnectServerInfo>();
        }
        else
        {
            m_ConServerInfo.Clear();
        }

        // ToDictionary throws ArgumentException if two keys in the section share a name.
        var EnumerativeConnectorCollector = kData["Connect Server"].ToDictionary(k => k.KeyName).GetEnumerator();
        while (EnumerativeConnectorCollector.MoveNext())
        {
            // Only servers whose value is 0 are kept: "host:7000 = 0" adds Ip "host" and Port
            // 7000. A key without a colon makes Token[1] throw.
            if (int.Parse(EnumerativeConnectorCollector.Current.Value.Value) == 0)
            {
                String[] Token  = EnumerativeConnectorCollector.Current.Value.KeyName.Split(':');
                SConnectServerInfo info;
                info.Ip = Token[0];
                info.Port = int.Parse(Token[1]);
                m_ConServerInfo.Add(info);
            }
        }

        if (m_DicPatchFile == null)
        {
            m_DicPatchFile = new Dictionary<string, SPatchData>();
        }
        else
        {
            m_DicPatchFile.Clear();
        }

        var EnumerativeFileTable = kData["Patch List"].ToDictionary(k => k.KeyName).GetEnumerator();
        while (EnumerativeFileTable.MoveNext())
        {
            SPatchData kPatchData;

            var FileName = EnumerativeFileTable.Current.Value.KeyName.Split(':');
            // Keys with fewer than three colon-separated parts are skipped; "data.bin:1024:3 =
            // 12345" gives length 1024, version 3 and crc 12345.
            if (FileName.Length >= 3)
            {
                kPatchData.FileLength   = long.Parse(FileName[1]);
                kPatchData.version      = uint.Parse (FileName[2]);
            }
            else
            {
                continue;
            }
			kPatchData.crc = uint.Parse(EnumerativeFileTable.Current.Value.Value);

            // Add throws ArgumentException if two entries share the same file-name part.
            m_DicPatchFile.Add(FileName[0], kPatchData);
        }
    }
}
