/// <summary>
/// Groups a quest ID with nullable definition, progress and info records, any of which may be
/// absent.
/// </summary>
public class CQuest
{
    public ushort m_QuestID;
    public SQuestDEF? m_QuestDef;
    public SQuestProcess? m_QuestProcess;
    public PacketDataDef.SYN_QUEST_INFO? m_QuestInfo;
}
