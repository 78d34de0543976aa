/*
 * Grid cell bundling an achievement's definition, progress and reward list with the owning window;
 * Index always reads 0 and discards any assignment.
 */
using UnityEngine;

public class CEventAchieveCellData : IReuseCellData
{
    public CEventAchieveWindow          m_Win            = null;
    public SAchieveDEF?                 m_AchieveDef     = null;
    public SAchieveProcess?             m_AchieveProcess = null;
    public System.Collections.Generic.List<SAchieveReward> m_AchieveRewardList = null;

    public int Index
    {
        get { return 0; }
        set { }
    }
}
