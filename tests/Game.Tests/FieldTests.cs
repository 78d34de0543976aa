// The field: after the character is chosen on the select window, CSceneManager loads field 1000 from
// its data row, scene objects and navigation map, the hero stands where the stand-in server puts it and the field
// camera follows it, the map window shows the minimap with the field's name and the hero's position; a touch (the
// Player's touch command) walks it on the navigation map around the field's wall; the map window lists the field's NPCs
// and its world map walks the hero to the portal NPC, which takes it to the second field, and the map window (the
// minimap's camera on the field map, off for the world map, the back key closes it) and its field button bring it back;
// the bottom window's joystick walks it, the
// right-top menu's channel button moves it to the second channel, and its system menu leads back to the login screen.
// The notice list: another player's whisper waits as an alarm, shown in the alarm panel once the hero menu closes.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FieldTests
{
    /// <summary>
    /// The hero spawns at the server's 8, 8 on field 1000 with the camera over it; touching 8, 40 on the far side of
    /// the wall (z 24..32, x 0..48) takes it there around the wall's open end, and the server holds the new position;
    /// the map window lists the field's NPCs and its world map walks the hero to the portal NPC, which takes it to field
    /// 1001, and the world map's teleport (for its price) back to 1000, each time where the server puts it; another
    /// player entering the field shows there and walks, is struck in PK mode in 1001, and is told when the hero leaves;
    /// back in 1000 the hero is in peace again.
    /// </summary>
    [Fact]
    public void HeroSpawnsAtTheServersPosition_WalksToATouchedPoint_TakesThePortal_AndReturnsByTheMap()
    {
        GameServer.Character Mate = null;
        using (InField Field = new InField((State, Hero) =>
        {
            bool Inserted;
            Mate = State.AddCharacter(State.GetAccount((ushort)PacketDataDef.EACCOUNT_TYPE.ACCOUNT_GUEST, "mate", out Inserted), Hero.GrpId);
            Mate.Name = "Mate";
            Mate.Race = 2;
            Mate.Class = 2;
            Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 100;       // the world map's teleport (pointuse MAP_BTN)
        }))
        using (OtherPlayer Other = new OtherPlayer(Field.Server.State.Groups[0].Channels[0].Port, "mate", Mate.Idx))
        {
            GameServer.Host Server = Field.Server;
            GameServer.Character Walker = Field.Hero;
            Vector3 Hero = Global.HERO.Unit.UnitTransform.position;
            Assert.Equal(new Vector3(8f, 0f, 8f), Hero);
            Assert.NotNull(Terrain.activeTerrain);
            Assert.NotNull(Camera.main.GetComponent<CCameraFollow>());
            Assert.Equal(Hero.x, Camera.main.transform.position.x, 3);
            Assert.NotNull(Global.MiniMap);
            Assert.Contains("[Game UI Root/Camera/BaseUI/MapWindow(Clone)]\n  Minimap/Name: 초원\n  Minimap/Pos: 008, 008", Player.Screen().Replace("\r", ""));

            // The notice list: a whisper from another player waits as an alarm; closing the hero menu shows the
            // alarm panel (NoticeAlarm; its mail button for the level achievement's reward, waiting since the entry), its whisper
            // button lists the alarm, and the alarm opens the chat's whisper tab.
            Other.Chat(ECHAT_TYPE.WHISPER, "Walker 반가워요");
            Assert.True(EngineHost.RunUntil(() => Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.WHISPER, ENoticeAlarmSubType.WhisperIn), 300));
            foreach (string Line in new[] { "click RightTopWindow(Clone)/Home", "click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton",
                "click NoticeListWindow(Clone)/Notice/Buttons/Whisper" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.Contains("NoticeListWindow(Clone)]\n  Notice/Buttons/Mail/Label: 쪽지\n  Notice/Buttons/Whisper/Label: 귓말\n  Notice/List/Close/Label: 닫기\n"
                + "  Notice/List/Scroll/View/Grid/NoticeListCell(Clone)/Label: Mate님의 귓속말", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click NoticeListWindow(Clone)/Notice/List/Scroll/View/Grid/NoticeListCell(Clone)", TextWriter.Null));
            Assert.Contains("Big/Input/Whisper/Label: Mate", Player.Screen());
            Assert.DoesNotContain("Mate님의 귓속말", Player.Screen());
            Assert.True(Player.Command("click ChatWindow(Clone)/Big/Close", TextWriter.Null));

            // Another player in the field: Mate enters it and the hero shows its name card, and Mate is told of the hero;
            // Mate's move reaches the hero's field, and the hero's leaving the field reaches Mate (below, at the portal).
            Other.Send(new PacketDef.REQ_ENTERMAP { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_ENTERMAP } });
            Assert.Equal("Walker", Other.Wait(PacketDef.EPAKCETCMD.SYN_CHARACTERIN).Read<PacketDef.SYN_CHARACTERIN>().CharacterInfo.szName);
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[NameCard] [ABF200]Mate"), 300), Player.Screen());
            Other.Send(new PacketDef.REQ_MOVECHARACTER { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_MOVECHARACTER },
                PosX = 8f, PosY = 8f, DestPosX = 4f, DestPosY = 12f, CellIdx = Global.NaviMap.m_NaviMesh.FindCell(new Vector3(8f, 0f, 8f)).Index(),
                DestCellIdx = Global.NaviMap.m_NaviMesh.FindCell(new Vector3(4f, 0f, 12f)).Index() });
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(((CCharacter)Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, (uint)Mate.Idx)).Unit.UnitTransform.position,
                new Vector3(4f, 0f, 12f)) < 0.1f, 300));
            // Mate hides its costume helm: the server tells the hero's client, whose model of Mate takes the option.
            Other.Send(new PacketDef.REQ_UPDATECHARACTEROPTION { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_UPDATECHARACTEROPTION },
                Options = (ushort)ECHARACTER_OPTION.COSTUME_HELMET });
            Assert.True(EngineHost.RunUntil(() => ((CCharacter)Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, (uint)Mate.Idx)).ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET), 300));

            float MaxX = 0f;
            Assert.True(Player.Command("touch 8 40", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() =>
            {
                Vector3 P = Global.HERO.Unit.UnitTransform.position;
                MaxX = Math.Max(MaxX, P.x);
                Assert.False(P.x < 47.9f && P.z > 24.1f && P.z < 31.9f, "in the wall at " + P);
                return Vector3.Distance(P, new Vector3(8f, 0f, 40f)) < 0.5f;
            }, 900));
            Assert.True(MaxX > 48f);
            Assert.Equal(Global.HERO.Unit.UnitTransform.position.x, Camera.main.transform.position.x, 3);
            lock (Server.State.Lock)
                Assert.Equal(40f, Walker.PosY, 0);
            Assert.Contains("Minimap/Pos: 008, 040", Player.Screen());

            // The portal NPC at 56, 56 (it walks to its post from where the pool put it). The map window lists the field's
            // NPCs and monsters (the regen data); its world map's walk (`Right`) takes the hero to the portal NPC, talks to
            // it, and the portal takes it to field 1001.
            Assert.True(EngineHost.RunUntil(() =>
            {
                CNpc Portal = Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_NPC, 50001) as CNpc;
                return Portal != null && Portal.Unit != null && Vector3.Distance(Portal.Unit.UnitTransform.position, new Vector3(56f, 0f, 56f)) < 0.1f;
            }, 600));
            Assert.True(Player.Command("click MapWindow(Clone)/Minimap/Open", TextWriter.Null));
            Assert.Contains("CurMap/NPCs/MapInfoCell(Clone)/Name: 이동 / 포탈\n  CurMap/NPCs/MapInfoCell(Clone)/Name: 촌장 / 엘린\n"
                + "  CurMap/NPCs/MapInfoCell(Clone)/Name: 잡화 상인 / 로나\n  CurMap/NPCs/MapInfoCell(Clone)/Name: 강화석 상인 / 브론", Player.Screen().Replace("\r", ""));
            // The monsters' lines show level and name (text 1106). A cell marks its regions on the map (RegenGroupCol), and a
            // tap on 촌장's region walks the hero there.
            Assert.Contains("CurMap/Monsters/MapInfoCell(Clone)/Name: Lv.1 슬라임", Player.Screen());
            Assert.True(Player.Command("click MapWindow(Clone)/CurMap/NPCs/MapInfoCell(Clone)#2/Button", TextWriter.Null));
            Vector3 Region = Global.MiniMap.m_MinimapCamera.WorldToScreenPoint(Player.FindPath("RegenGroup: 2").transform.position);
            EngineHost.SetMouse(0, true, Region);
            EngineHost.RunFrames(1);
            EngineHost.SetMouse(0, false, Region);
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(Global.HERO.Unit.UnitTransform.position, new Vector3(48f, 0f, 56f)) < 2f, 900));
            foreach (string Line in new[] { "click MapWindow(Clone)/Tab/World", "click MapWindow(Clone)/WorldMap/Field1001", "click MsgBox3Btn(Clone)/Right" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1001 && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            EngineHost.RunFrames(30);
            Assert.Equal(new Vector3(56f, 0f, 8f), Global.HERO.Unit.UnitTransform.position);
            Assert.Contains("Minimap/Name: 호숫가", Player.Screen());
            Assert.Equal((uint)Walker.Idx, Other.Wait(PacketDef.EPAKCETCMD.SYN_CHARACTEROUT).Read<PacketDef.SYN_CHARACTEROUT>().Id);

            // Field 1001 is a PvP field (fielddef PvpType 1): the hero state window shows the PK mode, peace. Mate enters
            // the field (beside the hero); the hero picks 전체, which the server keeps and tells Mate; a second change within
            // 30 s gets the window's own popup.
            Assert.Contains("PkMode/Button/Label: 평화", Player.Screen());
            lock (Server.State.Lock)
            {
                Mate.FieldId = 1001;
                Mate.PosX = 52f;
                Mate.PosY = 12f;
            }
            Other.Send(new PacketDef.REQ_ENTERMAP { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_ENTERMAP } });
            Assert.NotNull(Other.Wait(PacketDef.EPAKCETCMD.SYN_CHARACTERIN));
            foreach (string Line in new[] { "click HeroStateWindow(Clone)/PkMode/Button", "click HeroStateWindow(Clone)/PkMode/Back/Mode2" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.Contains("PkMode/Button/Label: 전체", Player.Screen());
            lock (Server.State.Lock)
                Assert.Equal((byte)EOBJECT_PVPSTATE.PVP_ALL, Walker.PvpState);
            Assert.Equal((byte)EOBJECT_PVPSTATE.PVP_ALL, Other.Wait(PacketDef.EPAKCETCMD.SYN_CHANGEPVPSTATE).Read<PacketDef.SYN_CHANGEPVPSTATE>().PvpState);
            // Mate picks 전체 too: its name card turns to the PK colour.
            Other.Send(new PacketDef.REQ_CHANGEPVPSTATE { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_CHANGEPVPSTATE },
                PvpState = (byte)EOBJECT_PVPSTATE.PVP_ALL });
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[NameCard] [FF0000]Mate"), 300), Player.Screen());
            Assert.True(Player.Command("click HeroStateWindow(Clone)/PkMode/Button", TextWriter.Null));
            Assert.Contains("초 후에 바꿀 수 있습니다.", Player.Screen());
            // Both in 전체, the skill bar's strike targets Mate (the target window shows it) and strikes it as a monster: the
            // server tells Mate its damage (the strike's 32 less Mate's level).
            Assert.True(Player.Command("click BottomWindow(Clone)/Skill/Q", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("(bar) Normal/Hp: 0.69"), 300), Player.Screen());
            Assert.Contains("Normal/Name: [ABF200]Lv.1 Mate", Player.Screen());
            PacketDef.SYN_CHARACTERDAMAGE Hit = Other.Wait(PacketDef.EPAKCETCMD.SYN_CHARACTERDAMAGE).Read<PacketDef.SYN_CHARACTERDAMAGE>();
            Assert.Equal(((uint)Mate.Idx, (uint)Walker.Idx, 31), (Hit.TargetId, Hit.Id, Hit.Damage));

            // The map opens on the field map (the minimap's camera over the whole field) and the back key closes it, back to
            // the minimap; its world tab turns the minimap's camera off.
            Assert.True(Player.Command("click MapWindow(Clone)/Minimap/Open", TextWriter.Null));
            Assert.Equal(EMinimpMode.Field_Map, Global.MiniMap.MinimapMode);
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.Equal(EMinimpMode.Minimap, Global.MiniMap.MinimapMode);
            Assert.Contains("(button) Minimap/Open", Player.Screen());
            Assert.DoesNotContain("SystemMenuWindow", Player.Screen());
            Assert.True(Player.Command("click MapWindow(Clone)/Minimap/Open", TextWriter.Null));
            Assert.True(Player.Command("click MapWindow(Clone)/Tab/World", TextWriter.Null));
            Assert.Equal(EMinimpMode.None, Global.MiniMap.MinimapMode);

            // Back by the map window's world map: field 1000's button, teleport (for its price), confirm.
            foreach (string Line in new[] { "click MapWindow(Clone)/WorldMap/Field1000", "click MsgBox3Btn(Clone)/Left" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.Contains("MsgBoxPoint(Clone)]\n  Text: 100 포인트로 순간 이동하시겠습니까?", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click MsgBoxPoint(Clone)/OK", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            EngineHost.RunFrames(30);
            Assert.Equal(new Vector3(8f, 0f, 8f), Global.HERO.Unit.UnitTransform.position);
            Assert.Contains("Minimap/Name: 초원", Player.Screen());
            Assert.Equal(EMinimpMode.Minimap, Global.MiniMap.MinimapMode);
            Assert.Equal(0, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));        // the teleport's 100 gold paid
            lock (Server.State.Lock)
                Assert.Equal(0, Walker.Point((ushort)EPOINT_TYPE.GOLD));
            // Out of the PvP field the hero is in peace again: with Mate entering beside it, Skill/Q picks the slime.
            lock (Server.State.Lock)
            {
                Mate.FieldId = 1000;
                Mate.PosX = 6f;
                Mate.PosY = 8f;
            }
            Other.Send(new PacketDef.REQ_ENTERMAP { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_ENTERMAP } });
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[NameCard] [ABF200]Mate"), 300), Player.Screen());
            Assert.Equal(EOBJECT_PVPSTATE.PVP_FREE, Global.HERO.ObjectState.PVPState);
            Assert.True(Player.Command("click BottomWindow(Clone)/Skill/Q", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Normal/Name: [FF9436]Lv.1 슬라임"), 300), Player.Screen());

            // The joystick of the bottom window (BaseInterface): pushed up for a second, the hero walks north.
            Assert.True(Player.Command("drag BottomWindow(Clone)/Joystick 0 100 30", TextWriter.Null));
            Vector3 Moved = Global.HERO.Unit.UnitTransform.position;
            Assert.True(Moved.z > 12f && Math.Abs(Moved.x - 8f) < 0.5f, "joystick walk ended at " + Moved);

            // The channel button of the right-top menu (BaseMenu): the channel window lists the other channel, and
            // moving there logs in on it and enters the field again.
            Assert.True(Player.Command("click RightTopWindow(Clone)/Channel", TextWriter.Null));
            string Channels = Player.Screen();
            Assert.Contains("ChannelWindow(Clone)]\n  Title: 채널 변경\n  Current: 1 채널\n  Grid/ChannelCell(Clone)/Label: 2 채널", Channels.Replace("\r", ""));
            Assert.True(Player.Command("click ChannelWindow(Clone)/Grid/ChannelCell(Clone)", TextWriter.Null));
            Assert.True(Player.Command("click ChannelWindow(Clone)/Move", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.ChannelMgr.m_CurChannelNum == 2 && Global.HERO != null
                && Global.HERO.Unit != null && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            EngineHost.RunFrames(30);
            Assert.Contains("Channel/Label: 2채널", Player.Screen());
            Assert.Contains("Minimap/Name: 초원", Player.Screen());

            // The system menu: character select (asked first; taken while the hero walks, whose stop after the
            // field is left the server drops) and, from the select window, back to the login screen (the login scene's
            // second CSceneManager gives way to the first).
            foreach (string Line in new[] { "touch 8 40", "click RightTopWindow(Clone)/SysMenu", "click SystemMenuWindow(Clone)/WindowBack/Container/Select" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.Contains("Text: 캐릭터 선택 화면으로 이동하시겠습니까?", Player.Screen());
            System.Collections.Generic.List<string> Exceptions = new System.Collections.Generic.List<string>();
            Application.LogCallback Keep = (Text, Stack, Type) => { if (Type == LogType.Exception) Exceptions.Add(Text); };
            Application.logMessageReceived += Keep;
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Back") != null, 900));
            Application.logMessageReceived -= Keep;
            Assert.Empty(Exceptions);
            Assert.Contains("Hero/Name: Walker", Player.Screen());
            Assert.True(Player.Command("click SelectWindow(Clone)/Back", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("Login/GameStart") != null, 900), Player.Screen());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CSceneManager>());
        }
    }

    /// <summary>
    /// The route that CFieldMoveManager walks between fields (Dijkstra over the portal rows, each portal costing 1):
    /// the fewest portals in their order, none back against one-way portals, none to the field itself.
    /// </summary>
    [Fact]
    public void FieldRoutesTakeTheFewestPortals_InOrder()
    {
        Dijkstra.Path[] Portals =
        {
            new Dijkstra.Path { Source = 1000, Destination = 1003, Cost = 1, Data = "1000>1003" },
            new Dijkstra.Path { Source = 1003, Destination = 1004, Cost = 1, Data = "1003>1004" },
            new Dijkstra.Path { Source = 1004, Destination = 1002, Cost = 1, Data = "1004>1002" },
            new Dijkstra.Path { Source = 1000, Destination = 1001, Cost = 1, Data = "1000>1001" },
            new Dijkstra.Path { Source = 1001, Destination = 1002, Cost = 1, Data = "1001>1002" },
        };
        Assert.Equal(new object[] { "1000>1001", "1001>1002" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
            Dijkstra.Engine.CalculateShortestPathBetween(1000, 1002, Portals), P => P.Data)));
        Assert.Equal(new object[] { "1000>1003", "1003>1004" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
            Dijkstra.Engine.CalculateShortestPathBetween(1000, 1004, Portals), P => P.Data)));
        Assert.Empty(Dijkstra.Engine.CalculateShortestPathBetween(1002, 1000, Portals));
        Assert.Empty(Dijkstra.Engine.CalculateShortestPathBetween(1001, 1001, Portals));
    }
}
