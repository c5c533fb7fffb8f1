using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Battle faults a new player met from the title: each run as the player played it.</summary>
	public class BattleFaultTests : BattleFlowTest
	{
		public BattleFaultTests(ServerFixture fixture) : base(fixture) { }

		static Character Ogre { get { return Singleton<CharacterManager>.I.GetEnemies(false)[0]; } }

		/// <summary>From the area, Ogre Den without a helper and the party's member of that panel called in.</summary>
		void FightTheOgreAloneWith(int member)
		{
			StartOgreQuestFromArea(true);
			Do("click UI_InGamePlayer(Clone) Player" + member, "wait 90");
		}

		/// <summary>The damage each of so many taps deals the ogre, a second apart.</summary>
		int[] Taps(int count)
		{
			var dealt = new int[count];
			for (int i = 0; i < count; i++)
			{
				int hp = Ogre.Hp;
				Do("gesture ShortTap 568 320", "wait 30");
				dealt[i] = hp - Ogre.Hp;
			}
			return dealt;
		}

		[Fact]
		public void APauseInTheFrameTheGoblinsFallHoldsTheBlowUntilItClosesAndTheResultHasTheDropsAndGold()
		{
			SignInToArea();
			Do(StartFromArea(0));
			var status = Player.status;
			int money = status.money;

			// the helper's blow fells both goblins in the 12th frame after the clear condition closes: the pause comes in that frame,
			// and while time stands still no blow lands
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 11", "click pauseButton", "wait 100");
			Assert.Equal(2, Singleton<CharacterManager>.I.GetEnemies(false).Count);
			Assert.Null(Commands.Find("UI_ResultGameTypeBase(Clone)"));

			Do("click UI_InGamePauseMenu(Clone)/Anchor/Button Close", "wait 300");
			Assert.Equal("60", Find<UILabel>("UI_ResultGameTypeBase(Clone)/Label Gold").text);
			Assert.Equal("item_2", Find<UITexture>("Drops/UI_ResultDropItem(Clone)/Icon").mainTexture.name);
			Assert.Equal(money + 200 + 60, Player.status.money);
		}

		[Fact]
		public void APenetratingShotThroughTheBitingOgreHurtsItOnce()
		{
			SignInToArea();
			FightTheOgreAloneWith(2);

			// the ogre's next bite begins; its attack box opens half a second on, as the Mage's shot flies through the box into the ogre
			for (int i = 0; i < 200 && Ogre.GetCurrentSkillId() == 5000001; i++) Do("wait 1");
			for (int i = 0; i < 200 && Ogre.GetCurrentSkillId() != 5000001; i++) Do("wait 1");
			Do("wait 8", "click UI_SkillButton02", "wait 30");

			// penetrating shot (100%) of her 460, raised by the Swordsman's leader skill, less the ogre's defence
			Assert.Equal(12000 - 560, Ogre.Hp);
		}

		[Fact]
		public void TheMageAndTheLancerHitWithEveryTapOfTheirWeaponsChain()
		{
			// the Mage's weapon type's attacks 1 to 3 (100%, 110%, 80% and 150%), then the first again
			SignInToArea();
			FightTheOgreAloneWith(2);
			Assert.Equal(new[] { 560, 617, 1292, 560 }, Taps(4));

			// the Lancer's weapon type's three
			Do("click UI_InGamePlayer(Clone) Player3", "wait 90");
			Assert.Equal(new[] { 659, 716, 1544 }, Taps(3));
		}

		[Fact]
		public void TheLunchsAttackUpRaisesTheCooksHits()
		{
			// cooking, then a tap: the Mage's first attack (560) makes a lunch at her feet, which she takes once it may be taken
			SignInToArea();
			FightTheOgreAloneWith(2);
			Do("click UI_SkillButton03", "wait 30", "gesture ShortTap 568 320", "wait 30");
			Assert.NotNull(Me.GetStatus(Refer.Status.AtkUp));

			// her second attack (617 without it) with her attack 30% up
			Do("gesture ShortTap 568 320", "wait 30");
			Assert.Equal(12000 - 560 - 807, Ogre.Hp);
		}

		[Fact]
		public void ACharacterDrawnFromTheGachaFightsWithItsActionSkills()
		{
			// ten legend draws: the Dragon Knight joins the party as its fourth member
			SignInToArea();
			Do("click Button (btn_bottom_gacha)", "wait 90", "click UI_GachaCharaCrystal1/Buttons/Eleven/Gacha Eleven Button", "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 90",
				"click Button Back", "wait 10", "click Button (btn_bottom_quest)", "wait 120");
			FightTheOgreAloneWith(4);
			Assert.Equal("Dragon Knight", Me.unit.Card.name);

			// a tap plays its weapon type's first attack (110% of its 450, raised by the Swordsman's leader skill); its hook is on the first skill button
			Assert.Equal(new[] { 603 }, Taps(1));
			Do("click UI_SkillButton00", "wait 5");
			Assert.Equal(3000012, Me.GetCurrentSkillId());
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	/// <summary>A new player's first clear: on a server of their own, as the other tests clear Forest Path.</summary>
	public class FirstClearTests : BattleFlowTest
	{
		public FirstClearTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheFirstClearOpensTheLockedMineTheGoNextNamesTheNextPlaceAndTheBattlesCharactersGoWithIt()
		{
			// a new player's tap on the Old Mine is refused until Forest Path is cleared
			SignInToArea();
			Do("click UI_AreaLocation(Clone)4", "wait 90");
			Assert.Equal("Clear Forest Path to unlock.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button No", "wait 30");

			Do(StartFromArea(0));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "click UI_AutoPlayButton(Clone)", "wait 300", "click UI_ResultGameTypeBase(Clone)/Button OK", "wait 150");
			// the go-next screen names the place of the next quest, Ogre Den, and shows its background
			Assert.Equal("Ogre Hollow", Find<UILabel>("UI_AreaGoNext/Deck/Label Location").text);
			Assert.NotNull(Commands.Find("loc_12(Clone)"));

			Do("click Button (btn_back) Deck", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 200");
			Assert.Empty(Object.FindObjectsOfType<Character>());
			Do("click UI_AreaLocation(Clone)4", "wait 90");
			Assert.Equal("Mine Goblins", Find<UILabel>("UI_QuestListItem0/PageName/Label Name").text);
		}
	}
}
