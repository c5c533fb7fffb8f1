using System;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Two game clients against one server stand-in: this test's client and a second host process. Each
	/// test signs in new players; rooms of earlier tests stay on the server.
	/// </summary>
	public class CoopTests : GameTest
	{
		public CoopTests(ServerFixture fixture) : base(fixture) { }

		static int s_Players;

		static CoopManager Coop { get { return Singleton<CoopManager>.I; } }

		/// <summary>A new player names themselves, takes the name's present and opens the co-op portal.</summary>
		static string[] ToPortal(string name)
		{
			return NewPlayerToArea(name).Concat(new[] { ClosePresent, "wait 30", "click Button (btn_bottom_portal)", "wait 60" }).ToArray();
		}

		void StartFirst(string name)
		{
			Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", "coop-a" + (++s_Players));
			Game.Start();
			Do(ToPortal(name));
		}

		static SecondClient StartSecond(string name)
		{
			var second = new SecondClient("coop-b" + (++s_Players));
			second.Do(ToPortal(name));
			return second;
		}

		/// <summary>Runs this client's frames until the condition holds (what the other client sent takes real time to come).</summary>
		static bool WaitUntil(Func<bool> condition)
		{
			for (int i = 0; i < 300 && !condition(); i++)
			{
				FrameLoop.Run(1);
				Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>Picks a quest in the open quest selector.</summary>
		void ClickQuest(string name)
		{
			var item = UnityEngine.Object.FindObjectsOfType<UI_QuestListItem>().First(i => i.gameObject.activeInHierarchy && i.m_Quest.name == name);
			UICamera.Click(item.transform.Find("Button BG").gameObject);
			Do("wait 30");
		}

		void CreateRoom(string quest)
		{
			Do("click Button Create", "wait 5");
			ClickQuest(quest);
		}

		/// <summary>The member's unit list in the room: the slot emptied, the unit of that equipment set (1 the first) picked, OK.</summary>
		static string[] PickUnit(int set)
		{
			return new[] { "click Button Deck", "wait 5", "click Slot0/UI_UnitListItem(Clone)", "click UI_UnitListItem" + (set - 1), "click Button OK", "wait 30" };
		}

		/// <summary>The first player's room, with the second in it (with the unit of that equipment set when given), started by its owner: both play the quest.</summary>
		SecondClient PlayTogether(string owner, string member, string quest = "Goblin Raid", int memberSet = 0)
		{
			StartFirst(owner);
			CreateRoom(quest);
			var second = StartSecond(member);
			second.Do("click RoomListItem(Clone)", "wait 30");
			Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo != null && !string.IsNullOrEmpty(Coop.SlotList[1].clientInfo.accessId)));
			if (memberSet > 0)
			{
				second.Do(PickUnit(memberSet));
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo.equipment.eid == memberSet.ToString()));
			}
			Do("click Button Start");
			// the owner's confirm goes out, the member accepts, then the match starts on both
			for (int i = 0; i < 20 && !Coop.IsInGame(); i++)
			{
				second.Do("wait 5");
				WaitUntil(() => Coop.IsInGame());
			}
			Assert.True(second.WaitFor("MapIcon Player_" + member));
			Assert.True(WaitUntil(() => Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.players != null && Singleton<InGameManager>.I.players[1] != null));
			return second;
		}

		/// <summary>Both players read the quest's clear condition and close it.</summary>
		void CloseClearCondition(SecondClient second)
		{
			Assert.True(second.WaitFor("Clear condition"));
			second.Do("click UI_Dialog(Clone)/Anchor/Button OK");
			Assert.True(WaitUntil(() => Commands.Find("UI_Dialog(Clone)/Anchor/Button OK") != null));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
		}

		/// <summary>Both clients run frames until the condition holds on this one (what one sends, the other takes in its frames).</summary>
		static bool PlayUntil(SecondClient second, Func<bool> condition)
		{
			for (int i = 0; i < 60 && !condition(); i++)
			{
				FrameLoop.Run(10);
				second.Do("wait 10");
			}
			return condition();
		}

		/// <summary>A value the second client prints for "get NAME Type.member".</summary>
		static string Get(SecondClient second, string nameAndMember)
		{
			string member = nameAndMember.Substring(nameAndMember.LastIndexOf(' ') + 1) + " = ";
			string line = second.Do("get " + nameAndMember).Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(member));
			return line == null ? null : line.Substring(member.Length);
		}

		/// <summary>The second client's value once it is the expected one (it runs frames until then, or gives up).</summary>
		static string GetWhen(SecondClient second, string nameAndMember, Func<string, bool> expected)
		{
			string value = Get(second, nameAndMember);
			for (int i = 0; i < 30 && (value == null || !expected(value)); i++)
			{
				second.Do("wait 5");
				value = Get(second, nameAndMember);
			}
			return value;
		}

		[Fact]
		public void ARoomOpenedByOnePlayerIsInTheOthersRoomList()
		{
			StartFirst("Ann");
			CreateRoom("Goblin Raid");
			Assert.True(Coop.IsInLobby());
			Assert.True(Coop.IsHostPlayer());

			using (var second = StartSecond("Bob"))
			{
				string screen = second.Screen();
				Assert.Contains("RoomListItem(Clone)", screen);
				Assert.Contains("[\"Goblin Raid\"]", screen);
				Assert.Contains("[\"Ann\"]", screen);
			}
		}

		[Fact]
		public void TwoPlayersFindAndFollowEachOtherAndOneJoinsTheOthersRoomFromTheMutualFollowScreen()
		{
			using (var second = new SecondClient("coop-b" + (++s_Players)))
			{
				second.Do(NewPlayerToArea("Dee").Concat(new[] { ClosePresent, "wait 30" }).ToArray());
				Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", "coop-a" + (++s_Players));
				Game.Start();
				Do(NewPlayerToArea("Eli").Concat(new[] { ClosePresent, "wait 30", "click Button Menu", "click Button (Friend) CommonMenu", "wait 50", "click Top/Button Search", "click Button Search Name", "wait 20" }).ToArray());
				Do("type SearchPanel/Dialog/Input Dee", "click SearchPanel/Dialog/Button Search", "wait 30", "click UI_FriendListItem0/Button Follow", "wait 5");
				// Dee's followers: the seed's Bob, then Eli, followed back
				second.Do("click Button Menu", "click Button (Friend) CommonMenu", "wait 50", "click Top/Button Follower", "wait 30", "click UI_FriendListItem1/Button Follow", "wait 5");

				Do("click Search/Button Back", "click Button Top Back", "wait 30", "click Button (btn_bottom_portal)", "wait 60");
				CreateRoom("Goblin Raid");
				second.Do("click Follower/Button Back", "click Button Top Back", "wait 30", "click Button Menu", "click Button (News) CommonMenu", "wait 10", "page goto:mutual_follow", "wait 10");
				string screen = second.Screen();
				Assert.Contains("Room0", screen);
				Assert.Contains("\\nGoblin Raid\"]", screen);

				// closed before Dee taps its row: told, and the screen stays; open again, its row joins it
				Do("click Button Leave", "wait 30");
				second.Do("click Room0", "wait 30");
				screen = second.Screen();
				Assert.Contains("ERR_COOP_SEARCH_NOT_FOUND_LOBBY", screen);
				Assert.Contains("UI_MutualFollow(Clone)", screen);
				CreateRoom("Goblin Raid");
				second.Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 40", "click Room0", "wait 90");
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo != null && Coop.SlotList[1].clientInfo.userName == "Dee"));
				screen = second.Screen();
				Assert.DoesNotContain("UI_MutualFollow(Clone)", screen);
				Assert.Contains("Name [\"Eli\"]", screen);
			}
		}

		[Fact]
		public void TheRoomsMonsterInfoButtonListsTheQuestsMonsters()
		{
			StartFirst("Ora");
			CreateRoom("Goblin Raid");

			Do("click Button MonsterInfo", "wait 10");
			Assert.Equal("Goblin", Find<UILabel>("UI_MonsterInfoListItem(Clone)/m_LabelName").text);
			Do("click Button Close", "wait 10");
			Assert.Null(Commands.Find("UI_MonsterInfoList(Clone)"));
		}

		[Fact]
		public void AMemberJoinsSeesTheQuestChangeChangesTheirUnitLeavesAndIsKicked()
		{
			StartFirst("Cat");
			CreateRoom("Goblin Raid");
			using (var second = StartSecond("Dan"))
			{
				second.Do("click RoomListItem(Clone)", "wait 30");
				Assert.Contains("Name [\"Dan\"]", second.Screen());
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo != null && Coop.SlotList[1].clientInfo.userName == "Dan"));

				Do("click Button QuestChange", "wait 5");
				// the list's rows share a name: the host's click takes the second
				Do("click UI_QuestListItem(Clone)/Button BG#2", "wait 30");
				Assert.True(second.WaitFor("[\"Golem Gate\"]"));

				// the unit list: empty the slot, pick the third unit (the lancer, equipment set 3), OK
				second.Do(PickUnit(3));
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo.equipment.eid == "3"));

				second.Do("click Button Leave", "wait 30");
				Assert.Contains("Button Create", second.Screen());
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo == null));

				second.Do("wait 150", "click RoomListItem(Clone)", "wait 30");
				Assert.True(WaitUntil(() => Coop.SlotList[1].clientInfo != null && !string.IsNullOrEmpty(Coop.SlotList[1].clientInfo.accessId)));
				Do("click Player1/Info/Button Kick", "wait 30");
				Assert.Null(Coop.SlotList[1].clientInfo);
				Assert.True(second.WaitFor("Button Create"));
			}
		}

		[Fact]
		public void WhenTheOwnerLeavesTheNextMemberOwnsTheRoom()
		{
			using (var second = StartSecond("Eve"))
			{
				second.Do("click Button Create", "wait 5", "click UI_QuestListItem(Clone)/Button BG", "wait 30");
				StartFirst("Fay");
				Do("click RoomListItem(Clone)", "wait 30");
				Assert.False(Coop.IsHostPlayer());
				Assert.Null(Commands.Find("Button Start"));

				second.Do("click Button Leave", "wait 30");
				Assert.True(WaitUntil(() => Coop.IsHostPlayer()));
				Assert.True(WaitUntil(() => Coop.SlotList[0].clientInfo == null));
				Assert.NotNull(Commands.Find("Button Start"));
				Assert.NotNull(Commands.Find("Button QuestChange"));
			}
		}

		[Fact]
		public void TheOwnerStartsTheQuestAndBothPlayItWithEachOthersCharacter()
		{
			using (var second = PlayTogether("Gil", "Hal"))
			{
				Player[] players = Singleton<InGameManager>.I.players;
				Assert.Same(Singleton<CharacterManager>.I.myChara, players[0]);
				Assert.Equal(StageObject.CoopModeType.ORIGINAL, players[0].CoopMode);
				Assert.Equal("Player_Hal", players[1].name);
				Assert.Equal(StageObject.CoopModeType.PUPPET, players[1].CoopMode);

				Assert.Equal("ORIGINAL", Get(second, "Player_Hal StageObject.CoopMode"));
				Assert.Equal("PUPPET", Get(second, "Player_Gil StageObject.CoopMode"));
			}
		}

		[Fact]
		public void DamageHealPositionAndStatusReachTheSameCharacterOnTheOtherClient()
		{
			using (var second = PlayTogether("Ivy", "Jon"))
			{
				Character me = Singleton<CharacterManager>.I.myChara;
				Player jon = Singleton<InGameManager>.I.players[1];
				int maxHp = me.MaxHp;

				me.Damage(new DamageData { DamageValue = 100, IsDrawFont = false });
				me.Heal(new HealData(30, false));
				me.transform.position = new Vector3(3f, 0f, 4f);
				// a flame hit on the other player's character, three times: its owner's build-up sets it burning
				AttackTable.HitData flame = AttackTable.Datas[3000001].hitDatas[0];
				for (int i = 0; i < 3; i++) jon.Status(new StatusData(me, flame, -1, false));
				Do("wait 100");	// the position goes out every three seconds

				string hp = (maxHp - 70).ToString(), position = new Vector3(3f, 0f, 4f).ToString();
				Assert.Equal(hp, GetWhen(second, "Player_Ivy StageObject.Hp", v => v == hp));
				Assert.Equal(position, GetWhen(second, "Player_Ivy Transform.position", v => v == position));
				Assert.Contains("CharacterStatusBurning", GetWhen(second, "Player_Jon Character.statusList", v => v.Contains("CharacterStatusBurning")));
				Assert.Null(jon.GetStatus(Refer.Status.Burning));
			}
		}

		[Fact]
		public void ACoopClearIsTakenByTheServerAndBothPlayersSeeTheirResult()
		{
			using (var second = PlayTogether("Oli", "Pia"))
			{
				CloseClearCondition(second);
				int money = Player.status.money;

				// the owner's taps fell the goblins as they come
				for (int i = 0; i < 60 && Commands.Find("UI_ResultGameTypeBase(Clone)/Button OK") == null; i++) Do("gesture ShortTap 568 320", "wait 10");
				Assert.NotNull(Commands.Find("UI_ResultGameTypeBase(Clone)/Button OK"));
				Assert.True(second.WaitFor("UI_ResultGameTypeBase(Clone)"));
				// the battle's gold (Goblin Raid is the Forest Path's battle) and the goblins' picked up
				Assert.Equal(money + 200 + 60, Player.status.money);
			}
		}

		[Fact]
		public void AHitByEitherPlayerOnTheOwnersMonsterShowsTheSameHpOnBothScreens()
		{
			using (var second = PlayTogether("Max", "Ned", "Golem Gate"))
			{
				Character ogre = Singleton<CharacterManager>.I.GetEnemies(false).Single();
				Assert.Equal(StageObject.CoopModeType.ORIGINAL, ogre.CoopMode);
				Assert.Equal("PUPPET", Get(second, "Monster_102 StageObject.CoopMode"));
				CloseClearCondition(second);

				// the member's flame slash lands on its copy: the owner's monster takes it and hands its HP back
				second.Do("click UI_SkillButton00", "wait 30");
				Assert.True(WaitUntil(() => ogre.Hp < ogre.MaxHp));
				string hp = ogre.Hp.ToString();
				Assert.Equal(hp, GetWhen(second, "Monster_102 StageObject.Hp", v => v == hp));

				Do("click UI_SkillButton00", "wait 30");
				Assert.True(ogre.Hp < int.Parse(hp));
				hp = ogre.Hp.ToString();
				Assert.Equal(hp, GetWhen(second, "Monster_102 StageObject.Hp", v => v == hp));
			}
		}

		[Fact]
		public void TheOwnersMonsterHitsBothPlayersAndTheMembersHealReachesTheOwnerWithTheSameHpOnBothScreens()
		{
			// the member brings the Mage, whose first skill heals the party around her
			using (var second = PlayTogether("Oli", "Pam", "Golem Gate", 2))
			{
				Player oli = Singleton<InGameManager>.I.players[0], pam = Singleton<InGameManager>.I.players[1];
				CloseClearCondition(second);

				// the ogre bites the owner first; the member's healing light lands on the owner's copy on the member's screen
				Assert.True(PlayUntil(second, () => oli.Hp < oli.MaxHp));
				int bitten = oli.Hp;
				second.Do("click UI_SkillButton00");
				Assert.True(PlayUntil(second, () => oli.Hp > bitten));
				string hp = oli.Hp.ToString();
				Assert.Equal(hp, GetWhen(second, "Player_Oli StageObject.Hp", v => v == hp));

				// the ogre bites the member's copy on the owner's screen: the member's client takes the hit and hands its HP back
				Assert.True(PlayUntil(second, () => pam.Hp < pam.MaxHp));
				Assert.Equal(pam.Hp.ToString(), Get(second, "Player_Pam StageObject.Hp"));
			}
		}

		[Fact]
		public void WhenTheOwnerRetiresMidQuestTheNewOwnersMonsterFightsOn()
		{
			using (var second = PlayTogether("Quin", "Rex", "Golem Gate"))
			{
				CloseClearCondition(second);
				Do("click pauseButton", "click UI_InGamePauseMenu(Clone)/Anchor/Button Retire", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");

				// the member owns the room now: its ogre thinks, and bites the character the owner left on the field
				Assert.Equal("ORIGINAL", GetWhen(second, "Monster_102 StageObject.CoopMode", v => v == "ORIGINAL"));
				Assert.NotEqual("1200", GetWhen(second, "Player_Quin StageObject.Hp", v => v != "1200"));
			}
		}

		[Fact]
		public void AnEmotionAndAStampSentFromTheBattleMenuShowOnTheOtherClient()
		{
			using (var second = PlayTogether("Mia", "Ned"))
			{
				Do("click menuButton", "wait 10", "click Emotion2", "wait 10");
				Assert.Equal("emotion_banzai", GetWhen(second, "Player_Mia Character.currentAnimationName", v => v == "emotion_banzai"));

				// the switch shows the stamps in place of the emotions; the second stamp of the battle deck is stamp 2
				Do("click menuButton", "wait 10", "click switchButton", "click Stamp1", "wait 5");
				Assert.True(second.WaitFor("Stamp2 <stamp_0002>"));
			}
		}

		[Fact]
		public void JoiningARoomThatIsGoneShowsTheErrorAndStaysInThePortal()
		{
			using (var second = StartSecond("Kim"))
			{
				second.Do("click Button Create", "wait 5", "click UI_QuestListItem(Clone)/Button BG", "wait 30");
				StartFirst("Lee");
				second.Do("click Button Leave", "wait 30");

				Do("click RoomListItem(Clone)", "wait 30");
				Assert.False(Coop.IsCoop);
				Assert.Contains("ERR_COOP_SEARCH_NOT_FOUND_LOBBY", Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body").text);
				Assert.NotNull(Commands.Find("Button Create"));
			}
		}

		[Fact]
		public void APacketWithEngineStructsSurvivesTheRelayFormat()
		{
			var sent = new Coop_Model_Position { position = new Vector3(1.5f, 0f, -2f), direction = 90f, dest_object_id = 7 };
			string json = sent.Serialize<Coop_Model_Position>();
			var got = (Coop_Model_Position)Newtonsoft.Json.JsonConvert.DeserializeObject(json, typeof(Coop_Model_Position), JSONSerializer.Settings);

			Assert.Contains("\"position\":{\"x\":1.5,\"y\":0.0,\"z\":-2.0}", json);
			Assert.Equal(sent.position, got.position);
			Assert.Equal(PACKET_TYPE.POSITION, got.packet_type);
			Assert.Equal(7, got.dest_object_id);
		}
	}
}
