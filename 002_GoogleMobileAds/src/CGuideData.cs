/*
 * Persists tutorial-guide progress as three 32-bit integers in a binary file under the application
 * path: current guide id, current step, and the last completed guide definition id. LoadData reads
 * the file, trying the bare name and then the ".gd" name, and falls back to zeros. Each mutator
 * sets the fields and then calls SaveData, which deletes the bare-name file and rewrites the ".gd"
 * one.
 */
using UnityEngine;
using System.IO;
using Util;
using System;

public class CGuideData
{
    private string m_FileName = "";
    public int GuideID = 0;
    public EGUIDE_STEP GuideStep = EGUIDE_STEP.None;
    public int GuideDefComplteID = 0;
    public CGuideData(string FileName)
    {
        m_FileName = FileName;
    }


    /// <summary>
    /// True only when the stored completed id equals the Id of the definition looked up at index
    /// GetGuideMax(); zero means nothing was completed.
    /// </summary>
    public bool GuideComplete
    {
        get
        {
            if (GuideDefComplteID == 0)
                return false;

            SGuideDef? OpenGuide = IGlobal.DataMgr.GetGuideDef((ushort)IGlobal.DataMgr.GetGuideMax());
            if (GuideDefComplteID == OpenGuide.Value.Id)
                return true;

            return false;
        }
    }
    public void LoadData()
    {
        string filePath = CFilePath.GetApplicationPathForFile(m_FileName);
        // The bare name is tried first; SaveData deletes that file, so after any save only the
        // ".gd" file is read.
        if (!File.Exists(filePath))
        {
            filePath = CFilePath.GetApplicationPathForFile(string.Format("{0}.gd", m_FileName));
        }
        if (System.IO.File.Exists(filePath))
        {
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                using (BinaryReader binaryReader = new BinaryReader(fileStream))
                {
                    // Read order must match SaveData's write order: guide id, step as int,
                    // completed id.
                    GuideID = binaryReader.ReadInt32();
                    GuideStep = (EGUIDE_STEP)binaryReader.ReadInt32();
                    GuideDefComplteID = binaryReader.ReadInt32();
                }
            }
        }
        else
        {
            GuideID = 0;
            GuideStep = EGUIDE_STEP.None;
            GuideDefComplteID  = 0;
        }
    }

    /// <summary>
    /// Returns true once the hero's level reaches the limit, e.g. limit 10 and level 10 gives true.
    /// </summary>
    public bool CheckEndActiveGuide()
    {
        if (IGlobal.DataMgr.GuideLimitLevelMAX <= Global.HERO.ObjectInfo.m_Lev)
            return true;
        return false;
    }

    public void SaveData()
    {
        string filePath = CFilePath.GetApplicationPathForFile(m_FileName);
        if (File.Exists(filePath))
        {
            try
            {
                // A failed delete is only logged, so the write below still runs.
                File.Delete(filePath);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
        }
        filePath = CFilePath.GetApplicationPathForFile(string.Format("{0}.gd", m_FileName));
        try
        {
            using (FileStream fileStream = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
                {
                    binaryWriter.Write(GuideID);
                    binaryWriter.Write((int)GuideStep);
                    binaryWriter.Write(GuideDefComplteID);
                }
            }
        }
        catch (Exception ex)
        {
            // Write failures surface as a message box, with localized text for a full disk; the
            // in-memory fields keep their new values.
            if (GlobalUtill.IsDiskFull(ex))
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)ui_text_type.UI_TEXT_NOT_DISK_SPACE), EMSG_BOX_STYLE.EMESSAGE_BOX_STYLE_BADLY, null, null);
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(ex.Message, EMSG_BOX_STYLE.EMESSAGE_BOX_STYLE_BADLY, null, null);
            }
        }
    }

    public void Reset()
    {
        GuideID = 0;
        GuideStep = EGUIDE_STEP.None;
        GuideDefComplteID = 0;
        SaveData();
    }

    public void SaveGuideStep(EGUIDE_STEP step , int guideID)
    {
        GuideID = guideID;
        GuideStep = step;
        SaveData();
    }

    /// <summary>
    /// Clearing the id and step while storing CompleteID is what GuideComplete later compares
    /// against.
    /// </summary>
    public void SaveCompleteGuide(int CompleteID)
    {
        GuideID = 0;
        GuideStep = EGUIDE_STEP.None;
        GuideDefComplteID = CompleteID;
        SaveData();
    }
}
