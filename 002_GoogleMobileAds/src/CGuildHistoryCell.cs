/*
 * Turns one guild history record into a dated line of text. UpdateData copies the stored date
 * string. It then chooses an interface text template by the record type and fills it with the
 * character name, the numeric value, or a skill or monster name looked up from that value. Types
 * with no case clear the text. Cells are reused, so every branch that writes the label replaces
 * what the row showed before, and a branch that skips writing leaves the old text.
 */
using UnityEngine;

public class CGuildHistoryCell : UIReuseScrollViewCell
{
    public UILabel m_TimeLabel;
    public UILabel m_HistoryLabel;

    private CGuildHistoryCellData m_Data;


    public override void UpdateData(IReuseCellData CellData)
    {
        // No null check follows, so the cell data must be a CGuildHistoryCellData.
        m_Data = CellData as CGuildHistoryCellData;

        m_TimeLabel.text = m_Data.m_strDate;

        switch ((EGUILD_HISTORY)m_Data.m_Type)
        {
            // 길드생성
            case EGUILD_HISTORY.CREATE:
                // The creation, join and leave templates take only the character name, as argument
                // 0.
                m_HistoryLabel.text = string.Format( 
                        IGlobal.DataMgr.GetInterFaceText(4125), 
                        m_Data.m_CharName);
                break;

            // 새로운 멤버가 가입하였음
            case EGUILD_HISTORY.ADD_GUILD:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4135), 
                        m_Data.m_CharName);
                break;

            // 멤버가 탈퇴하였음.
            case EGUILD_HISTORY.DEL_GUILD:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4134), 
                        m_Data.m_CharName);
                break;
            
            // 길드 레벨업
            case EGUILD_HISTORY.EGUILD_HISTORY_LEVELUP:
                // Level up passes the numeric value, not a name, as argument 0.
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4152),
                        m_Data.m_Value);
                break;

            // 멤버가 직위를 변경하였음
            case EGUILD_HISTORY.CHG_AUTHORITY:
                // An authority change takes the name as argument 0 and the value as argument 1.
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4129),
                        m_Data.m_CharName,
                        m_Data.m_Value);
                break;

            // 캐릭터가 다른 캐릭터와 임명을 변경합니다.
            case EGUILD_HISTORY.CHG_MAN:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4130),
                        m_Data.m_CharName);
                break;

            // 길드 공지사항이 등록되었습니다
            case EGUILD_HISTORY.REG_NOTICE:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4158),
                        m_Data.m_CharName);
                break;

            // 길드 마크 등록
            case EGUILD_HISTORY.REG_MARK:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4153),
                        m_Data.m_CharName);
                break;

            // SkillId  스킬 레벨업
            case EGUILD_HISTORY.SKILL_LEVELUP:
                {
                    // The value is cut to ushort and used as a skill id; if no skill matches, the
                    // label is left unchanged and keeps any earlier text of this row.
                    SSkillDEF? _Skill = IGlobal.DataMgr.GetSkillDef((ushort)m_Data.m_Value);
                    if (_Skill.HasValue)
                    {
                        string _SkillName = IGlobal.DataMgr.GetNameText(_Skill.Value.NameId);
                        m_HistoryLabel.text = string.Format(
                            IGlobal.DataMgr.GetInterFaceText(4161),
                            m_Data.m_CharName,
                            _SkillName);
                    }
                }
                break;

            // 길드 가입 조건 변경
            case EGUILD_HISTORY.REG_NEEDINFO:
                // No argument is supplied, so the template text is used as it is.
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4163));
                break;

            // 길드 가입 공지 변경
            case EGUILD_HISTORY.REG_RECUITINFO:
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4164));
                break;

            // 길드 몬스터 처치
            case EGUILD_HISTORY.KILL_GUILD_MONSTER:
                {
                    // The value is read as a monster id for guild monster kills; a missing
                    // definition leaves the label unchanged.
                    SMonsterDEF? _Monster = IGlobal.DataMgr.GetMonsterDef((ushort)m_Data.m_Value);
                    if (_Monster.HasValue)
                    {
                        string _MonsterName = IGlobal.DataMgr.GetNameText(_Monster.Value.NameId);
                        m_HistoryLabel.text = string.Format(
                            IGlobal.DataMgr.GetInterFaceText(4172),
                            m_Data.m_CharName,
                            _MonsterName);
                    }
                }
                break;

            // 길드 보스 처치
            case EGUILD_HISTORY.KILL_BOSS_MONSTER:
                {
                    // Boss kills use the same lookup with a different template.
                    SMonsterDEF? _Monster = IGlobal.DataMgr.GetMonsterDef((ushort)m_Data.m_Value);
                    if(_Monster.HasValue)
                    {
                        string _MonsterName = IGlobal.DataMgr.GetNameText(_Monster.Value.NameId);
                        m_HistoryLabel.text = string.Format(
                            IGlobal.DataMgr.GetInterFaceText(4173),
                            m_Data.m_CharName,
                            _MonsterName);
                    }
                }
                break;

            // 패배
            case EGUILD_HISTORY.LOSE_GUILD_WAR:
                // A lost war shows a fixed text with no arguments.
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4170));
                break;

            // 승리
            case EGUILD_HISTORY.WIN_GUILD_WAR:
                // A won war passes the numeric value as argument 0.
                m_HistoryLabel.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(4171),
                        m_Data.m_Value);
                break;

            default:
                // Unknown record types show an empty line rather than stale text.
                m_HistoryLabel.text = string.Empty;
                break;
        }


    }
	
}
