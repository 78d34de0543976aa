/// <summary>
/// Holds an optional SNoticeAlarm, message text and a Top/Center/Bottom type; Index reads 0, and
/// m_MsgType defaults to Top.
/// </summary>
public class CNoticeListData : IReuseCellData
{
	public enum EType
	{
		Top,
		Center,
		Bottom
	}

	public SNoticeAlarm? m_NoticeAlarm;
	public string m_NoticeMsg;
	public CNoticeListData.EType m_MsgType;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
