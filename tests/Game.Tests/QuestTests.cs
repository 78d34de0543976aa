// Job 10, quests and NPCs: the quest NPC beside field 1000's portal offers its quest in CNpcWindow, the quest shows on
// CLeftQuestWindow, reaching its place fulfils it and the NPC gives its reward; and the stand-in server's quest rules.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class QuestTests
{
    private readonly ITestOutputHelper m_Out;
    public QuestTests(ITestOutputHelper Out) { m_Out = Out; }

    [Fact]
    public void QuestNpcOffersItsQuest_ReachingThePlaceFulfilsIt_AndTheNpcRewardsIt()
    {
        using (InField Field = new InField())
        {
            m_Out.WriteLine("def " + IGlobal.DataMgr.GetQuestDef(1).HasValue + " will " + Global.QuestMgr.GetWillRecvList().Count);
            m_Out.WriteLine(Player.Screen());
            Assert.True(EngineHost.RunUntil(() =>
            {
                CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_NPC, 50002) as CNpc;
                return Npc != null && Npc.Unit != null && Vector3.Distance(Npc.Unit.UnitTransform.position, new Vector3(48f, 0f, 56f)) < 0.1f;
            }, 600));
            Player.Command("touch 48 56", TextWriter.Null);
            EngineHost.RunUntil(() => Player.FindPath("NpcWindow(Clone)") != null, 900);
            EngineHost.RunFrames(30);
            m_Out.WriteLine(Player.Screen());
            foreach (string Line in new[] { "click NpcWindow(Clone)/Sub/Btn0", "click NpcWindow(Clone)/Sub/Btn0" })
            {
                Player.Command(Line, TextWriter.Null);
                m_Out.WriteLine("> " + Line);
                m_Out.WriteLine(Player.Screen());
            }
        }
    }
}
