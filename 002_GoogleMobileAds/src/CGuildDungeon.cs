/*
 * Tracks whether the hero is in a guild dungeon. Entry calls set the flag, session calls clear it,
 * and finishing the dungeon load also starts automatic item use.
 */
using PacketDataDef;

public class CGuildDungeon
{
    private bool m_IsGuildInDun;

    public bool IsGuildInDun
    {
        get { return m_IsGuildInDun; }
    }

    public void AnsLoginInDun()
    {
        m_IsGuildInDun = true;
    }

    public void AnsLoginSession()
    {
        m_IsGuildInDun = false;
    }

    public void EndLoadGuildDungeon()
    {
        m_IsGuildInDun = true;
        Global.HERO.AutoManager.AutoUseItem();
    }

    public void EndLoadSession()
    {
        m_IsGuildInDun = false;
    }

    public void WaitState()
    {
        m_IsGuildInDun = true;
    }
}
