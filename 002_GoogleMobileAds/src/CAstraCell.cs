/*
 * Draws one astra card. UpdateData only gathers state: the owned booty, its level and experience,
 * and the experience-table row for that level. The visible front (image, grade and experience bar)
 * is drawn by SetFront when OnfinishedRotate is called, using the state Init stored. Clicking asks
 * the owning window to show this astra's tooltip.
 */
using UnityEngine;

public class CAstraCell : UIReuseScrollViewCell
{
	public TweenRotation m_TweenRot;

	public UI2DSprite m_front;

	public UISprite m_GradeSprite;

	public UILabel m_GradeLabel;

	public UISlider m_ExpSlider;

	public UILabel m_ExpSliderLabel;

	private SBootyExp? m_BootyExp;

	private CBooty m_Bty;

	private short m_CurExp;

	private byte m_CurLev;

	private CAstradata m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CAstradata);
		this.Init();
	}

	private void Init()
	{
		// Init stops without changing the stored booty, level or experience when the data,
		// definition or an active window is missing.
		if (this.m_Data == null)
		{
			return;
		}
		SBootyDEF? bootyDef = this.m_Data.m_BootyDef;
		if (!bootyDef.HasValue)
		{
			return;
		}
		if (null == this.m_Data.m_Win)
		{
			return;
		}
		if (!this.m_Data.m_Win.IsActive())
		{
			return;
		}
		this.m_Bty = Global.BootyMgr.GetBooty(this.m_Data.m_BootyDef.Value.Id);
		// A booty that is not owned, or has an amount of 0 or less, counts as level 0 with 0
		// experience.
		this.m_CurExp = ((this.m_Bty == null || this.m_Bty.GetAmount() <= 0) ? (short)0 : ((short)this.m_Bty.GetExp()));
		this.m_CurLev = ((this.m_Bty == null || this.m_Bty.GetAmount() <= 0) ? (byte)0 : this.m_Bty.GetLevel());
		this.m_BootyExp = IGlobal.DataMgr.GetBootyExpTable(this.m_Data.m_BootyDef.Value.ExpTableId, this.m_CurLev);
		SBootyExp? bootyExp = this.m_BootyExp;
		if (!bootyExp.HasValue)
		{
			return;
		}
		this.m_GradeLabel.text = string.Empty;
	}

	public void OnfinishedRotate()
	{
		this.SetFront();
	}

	private void SetFront()
	{
		if (this.m_Data == null)
		{
			return;
		}
		SBootyDEF? bootyDef = this.m_Data.m_BootyDef;
		if (!bootyDef.HasValue)
		{
			return;
		}
		this.SetImage();
		this.SetGrade();
		this.SetSlider();
	}

	private void SetImage()
	{
		IGlobal.DataMgr.SetAtlasSprite2D((uint)this.m_Data.m_BootyDef.Value.ModelId, this.m_front, true);
		// A booty that is not owned or has zero amount dims the image to 25% gray; an owned booty
		// is shown in white.
		if (this.m_Bty == null)
		{
			this.m_front.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		}
		else if (0 >= this.m_Bty.GetAmount())
		{
			this.m_front.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		}
		else
		{
			this.m_front.color = Color.white;
		}
	}

	private void SetSlider()
	{
		// The bar shows current experience over the table row's Exp, so 30 of 120 gives value 0.25
		// and the label "30 / 120". At level 0, or without a table row, the bar is hidden.
		if (this.m_CurLev > 0 && this.m_BootyExp.HasValue)
		{
			this.m_ExpSlider.gameObject.SetActive(true);
			this.m_ExpSlider.value = (float)this.m_CurExp / (float)this.m_BootyExp.Value.Exp;
			this.m_ExpSliderLabel.text = string.Format("{0} / {1}", this.m_CurExp, this.m_BootyExp.Value.Exp);
		}
		else
		{
			this.m_ExpSlider.gameObject.SetActive(false);
			this.m_ExpSliderLabel.text = string.Empty;
		}
	}

	private void SetGrade()
	{
		// The grade sprite id is 150 + Grade. The level number appears only above level 0;
		// otherwise the sprite is dimmed.
		IGlobal.DataMgr.SetAtlasSprite((uint)(150 + this.m_Data.m_BootyDef.Value.Grade), this.m_GradeSprite);
		if (this.m_CurLev > 0)
		{
			this.m_GradeSprite.color = Color.white;
			this.m_GradeLabel.text = string.Format("{0}", this.m_CurLev);
		}
		else
		{
			this.m_GradeSprite.color = new Color(0.25f, 0.25f, 0.25f, 1f);
			this.m_GradeLabel.text = string.Empty;
		}
	}

	public void OnClick()
	{
		if (this.m_Data == null)
		{
			return;
		}
		SBootyDEF? bootyDef = this.m_Data.m_BootyDef;
		if (!bootyDef.HasValue)
		{
			return;
		}
		if (null == this.m_Data.m_Win)
		{
			return;
		}
		if (!this.m_Data.m_Win.IsActive())
		{
			return;
		}
		this.m_Data.m_Win.SetAstraToolTip(this.m_Data.m_BootyDef);
	}
}
