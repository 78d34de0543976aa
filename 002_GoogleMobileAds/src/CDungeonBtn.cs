using UnityEngine;

/// <summary>
/// A dungeon button of the dungeon enter window. SetInfo binds it to a dungeon (its flag icon and
/// the level gate), and a click calls the window's handler with the button.
/// </summary>
public class CDungeonBtn : CButtonControl
{
    /// <summary>
    /// The dungeon id set in the inspector, for buttons that stand for one fixed dungeon.
    /// </summary>
    public int m_Data;

    /// <summary>
    /// Interface text shown as the button's tip in help mode.
    /// </summary>
    public int m_TipId;

    private ushort m_DungeonID;
    private bool m_DefaultEnabled = true;

    public ushort DungeonID { get { return m_DungeonID; } }

    /// <summary>
    /// Adds a click handler: Target's method MethodName, called with this button.
    /// </summary>
    public void CreateEventDelegate(MonoBehaviour Target, string MethodName)
    {
        EventDelegate Del = new EventDelegate(Target, MethodName);
        Del.parameters[0].obj = this;
        Del.parameters[0].expectedType = typeof(CDungeonBtn);
        m_Button.onClick.Add(Del);
    }

    /// <summary>
    /// Binds the button to the dungeon; it is enabled when the hero meets the dungeon's minimum
    /// level, and that state is what SetDefaultEnabled restores.
    /// </summary>
    public void SetInfo(SIndunDEF? Def)
    {
        if (Def.HasValue == false)
        {
            SetEnabled(false);
            return;
        }

        m_DungeonID = Def.Value.Id;
        if (Def.Value.AtlasId != 0)
            SetSprite(Def.Value.AtlasId);

        m_DefaultEnabled = Global.HERO == null || Def.Value.LevMin == 0 || Def.Value.LevMin <= Global.HERO.ObjectInfo.m_Lev;
        SetEnabled(m_DefaultEnabled);
    }

    public void SetDefaultEnabled()
    {
        SetEnabled(m_DefaultEnabled);
    }
}
