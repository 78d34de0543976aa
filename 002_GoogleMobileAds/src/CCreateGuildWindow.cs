/*
 * Validates a new guild's name and description as typed in the window, then asks the server to
 * create the guild while a waiting indicator plays. InitWindow fills the cost display from the
 * guild-creation definition with id 1 and the icon of the point type it names. Every submit
 * outcome except the already-in-a-guild case empties both labels and both inputs, so after an
 * error the player retypes everything.
 */
using UnityEngine;

public class CCreateGuildWindow : CWindow
{
	public UILabel m_GuildNameLabel;
	public UILabel m_GuildExplainLabel;
	public UILabel m_PointLabel;
	public UIInput m_GuildNameInput;
	public UIInput m_GuildExplainInput;
	public UISprite m_PointSprite;

	protected override void	InitWindow()
	{
		// The cost shown comes from the creation definition with id 1, and its point type selects
		// which point definition supplies the icon.
		SCreateGuildDEF? cCreateGuild		= IGlobal.DataMgr.GetCreateGuild(1);
		SPointDEF? tPointDef				= IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)cCreateGuild.Value.PointType);
		if (true == tPointDef.HasValue)
		{
			// The "{0:n0}" format prints the balance with group separators and no decimals; for
			// example, 1500000 becomes 1,500,000 in an en-US culture.
			m_PointLabel.text				= string.Format("{0:n0}", cCreateGuild.Value.PointBalance);
			IGlobal.DataMgr.SetAtlasSprite(tPointDef.Value.IconId,			m_PointSprite);
		}
	}

	public override void	OnActive( bool bActive )
	{
		if (true == bActive)
		{
		}
	}

	public void	Clear( )
	{
		m_GuildNameLabel.text			= string.Empty;
		m_GuildExplainLabel.text		= string.Empty;
	}


	/// <summary>
	/// Checks run in a fixed order: guild membership, name length, name filter, description length,
	/// then description filter. The first failure shows its message and stops.
	/// </summary>
	public void OnSubmitGuild()
	{
		// A nonzero guild id means the player already belongs to a guild. The submit is then
		// ignored without any message, and the fields keep their text.
		if ( Global.GuildMgr.GuildId != 0 )
		{
			return;
		}

		string GuildName				= m_GuildNameLabel.text;
		string GuildExplain				= m_GuildExplainLabel.text;

		// Only names of 2 to 16 characters pass. For example, a 1- or 17-character name shows
		// error text 2459, the absolute value of -2459.
		if ( GuildName.Length < 2 || GuildName.Length > 16 || string.IsNullOrEmpty( GuildName ) == true )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-2459))));
			m_GuildNameLabel.text		= string.Empty;
			m_GuildNameInput.value		= string.Empty;
			m_GuildExplainLabel.text	= string.Empty;
			m_GuildExplainInput.value	= string.Empty;			
			return;
		}

		// IsFilter returning false rejects the name. The description check below works the same
		// way but shows a different interface text.
		if (false == IGlobal.DataMgr.IsFilter(GuildName))
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(264), EMSG_BOX_STYLE.OK, null, null);
			m_GuildNameLabel.text		= string.Empty;
			m_GuildNameInput.value		= string.Empty;
			m_GuildExplainLabel.text	= string.Empty;
			m_GuildExplainInput.value	= string.Empty;
			return;
		}


		// The description may be empty but may not exceed 30 characters.
		if ( GuildExplain.Length > 30 )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-2460))));
			m_GuildNameLabel.text		= string.Empty;
			m_GuildNameInput.value		= string.Empty;
			m_GuildExplainLabel.text	= string.Empty;
			m_GuildExplainInput.value	= string.Empty;
			return;
		}

		if (false == IGlobal.DataMgr.IsFilter(GuildExplain))
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(265), EMSG_BOX_STYLE.OK, null, null);
			m_GuildNameLabel.text		= string.Empty;
			m_GuildNameInput.value		= string.Empty;
			m_GuildExplainLabel.text	= string.Empty;
			m_GuildExplainInput.value	= string.Empty;
			return;
		}		

		// The label texts sent here are the same strings that were just validated.
		Global.WindowMgr.WaitingWindow.Play( true, true, false, null );
		Global.NetworkMgr.ReqCreateGuild( m_GuildNameLabel.text, m_GuildExplainLabel.text );

		// The fields are emptied after the request is sent, so the window starts blank the next
		// time it is used.
		m_GuildNameLabel.text			= string.Empty;
		m_GuildNameInput.value			= string.Empty;
		m_GuildExplainLabel.text		= string.Empty;
		m_GuildExplainInput.value		= string.Empty;
	}
}
