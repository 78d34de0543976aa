/// <summary>
/// 객체 정보 셋
/// </summary>
public class CBaseObjectIdentity
{
	/// <summary>
	/// Id is the key for the unload queue and log messages.
	/// </summary>
	public uint					m_Id;			///< ID
	public ulong				m_Idx;			///< IDX
	public EOBJECT_TYPE			m_Type;			///< 유닛 종류
	public string				m_Name;			///< 이름
	public ulong				m_GuildId;		///< 길드유니크 아이디
	public string				m_GuildName;	///< 길드 이름
	public string				m_JobName;		///< 직업 이름
	public bool					m_SetNameEnable;
}
