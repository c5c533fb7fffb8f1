using Host;
using Xunit;

namespace Game.Tests
{
	public class InfiniteDungeonTests : BattleFlowTest
	{
		public InfiniteDungeonTests(ServerFixture fixture) : base(fixture) { }

		static string PortalFloor { get { return Find<UILabel>("UI_InfinitePortal(Clone)/m_LabelFloor").text; } }

		[Fact]
		public void ANewsLinkOpensTheDungeonWhoseFloorsArePlayedInInfiniteModeAndAClearTakesThePlayerAFloorUp()
		{
			SignInToArea();
			Do("click Button Menu", "wait 5", "click Button (News) CommonMenu", "wait 10", "page goto:dungeon:901", "wait 60");
			Assert.Equal("1F", PortalFloor);

			// the floor rewards: floor 1's is the one played for, floor 2's comes after it
			Do("click Button Reward", "wait 10");
			Assert.Equal("> 1F", Find<UILabel>("Reward 1F").text);
			Assert.Equal("×50", Find<UILabel>("Reward 2F/UI_InfiniteRewardItem(Clone)/m_NumLabel").text);
			Do("click UI_InfiniteReward(Clone)/Button Back", "wait 5");
			Assert.Null(Commands.Find("UI_InfiniteReward(Clone)"));

			// floor 1 in infinite mode: its floor shows and no clear condition is asked; its clear puts its reward (item 2 ×3) in the present box
			int presents = Player.status.presentNum;
			Do("click Button Start", "wait 200");
			Assert.True(Singleton<InGameManager>.I.IsInfinite);
			Assert.Null(DialogText());
			Assert.Equal("1F", Find<UILabel>("UI_InGameInfiniteDungeon(Clone)/m_LabelFloor").text);
			Do("click UI_AutoPlayButton(Clone)", "wait 300", "click UI_ResultGameTypeBase(Clone)/Button OK", "wait 200");
			Assert.Equal("2F", PortalFloor);
			Assert.Equal(presents + 1, Player.status.presentNum);

			// floor 2's ogre fells the party (auto play, kept from floor 1, off): no revive is offered, the floor fails here and stays the one to play
			Do("click Button Start", "wait 200", "click UI_AutoPlayButton(Clone)");
			FallBesideTheOgre();
			Assert.Null(DialogText());
			Do("wait 200");
			Assert.Equal("Hint: level up your characters at the inn to make them stronger.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 200");
			Assert.Equal("2F", PortalFloor);

			// floor 2 cleared in auto play gives its 50 crystals at once; past the seed's last floor, both floors' rewards show received
			Do("click Button Start", "wait 200", "click UI_AutoPlayButton(Clone)");
			for (int i = 0; i < 300 && Commands.Find("UI_ResultGameTypeBase(Clone)/Button OK") == null; i++) Do("wait 10");
			Do("click UI_ResultGameTypeBase(Clone)/Button OK", "wait 200", "click Button Reward", "wait 10");
			Assert.Equal(3050, Player.status.crystal);
			Assert.True(Commands.Find("Reward 1F/UI_InfiniteRewardItem(Clone)/m_Complete").activeSelf);
			Assert.True(Commands.Find("Reward 2F/UI_InfiniteRewardItem(Clone)/m_Complete").activeSelf);
			Do("click UI_InfiniteReward(Clone)/Button Back", "wait 5");

			Do("click Button Back", "wait 120");
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
		}
	}
}
