/*
 * Fills the hero status panel on activation. It sets the level, class, race and exp labels, then
 * the country flag and name when country selection is enabled. After that it adds one grid cell
 * per status type. Each status value is scaled by a factor read from interface text and formatted
 * with that status's own text template.
 */
using System;
using System.Text;

public class CHeroStatusWindow : CWindow
{
    public UILabel m_Level;
    public UILabel m_Class;
    public UILabel m_Race;
    public UILabel m_Exp;

    public UI2DSprite m_CountrySprite;
    public UILabel m_CountryLabel;

    public UIReuseGrid m_Grid;

    protected override void InitWindow()
    {
        // The grid starts empty; SetStatus fills it.
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            SetStatus();
        }
    }

    public void SetStatus()
    {
        if (Global.HERO == null)
            return;

        m_Level.text = string.Format("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(14), Global.HERO.ObjectInfo.m_Lev);
        // The class name id is 10000 plus the class value.
        m_Class.text = string.Format("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(11), IGlobal.DataMgr.GetNameText(10000u + Global.HERO.ObjectInfo.m_Class));
        m_Race.text = string.Format("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(10), IGlobal.DataMgr.GetNameText(Global.HERO.m_CharacterDef.Value.NameId));
        // The format #,##0 groups digits, so 1234567 becomes 1,234,567.
        m_Exp.text = string.Format("{0} : {1:#,##0} / {2:#,##0}", IGlobal.DataMgr.GetInterFaceText(13), Global.HERO.ObjectInfo.m_Exp, Global.HERO.ObjectInfo.m_MaxExp);

        if (GlobalLocal.UseSelectCountry == true)
        {
            SCountryDef? country = IGlobal.DataMgr.GetCountryDef(Global.HERO.ObjectInfo.m_Country);
            if (country.HasValue == true)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(country.Value.AtlasId, m_CountrySprite, true);

                m_CountryLabel.text = country.Value.Name;
            }
            else
            {
                m_CountrySprite.sprite2D = null;
                m_CountryLabel.text = string.Empty;
            }
        }
        else
        {
            m_CountrySprite.sprite2D = null;
            m_CountryLabel.text = string.Empty;
        }
      

        StringBuilder text = new StringBuilder();
        // Cells are added without refreshing, and UpdateAllCellData redraws them once at the end.
        m_Grid.ClearItem(false);
        for (int i = 0; i < (int)ESTATUS_TYPE.ESTATUS_TYPE_MAX; i++)
        {
            
            float value = Global.HERO.ObjectStatusEx.m_Status[i];
            // The factor text is parsed with the invariant culture, so "." is the decimal point:
            // "0.1" times 250 gives 25. Text that is not a number makes Convert.ToSingle throw.
            float Adjust = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(3220 + i)), System.Globalization.CultureInfo.InvariantCulture);
            
            value *= Adjust;

            text.Clear();
            text.AppendFormat(string.Format(IGlobal.DataMgr.GetInterFaceText((uint)(3120 + i)), value));

            CStatusCellData data = new CStatusCellData();
            data.m_Type = (ESTATUS_TYPE)i;
            data.m_Status = value;
            data.m_Text = text.ToString();
            m_Grid.AddItem(data, false);
        }

        m_Grid.UpdateAllCellData();
    }
}
