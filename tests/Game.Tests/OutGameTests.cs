using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OutGameTests : GameTest
	{
		public OutGameTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>Start, first run (name and terms) and the area with its menus up, as the area opens them.</summary>
		void StartInArea()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60", "type Input Name Hero", "click Toggle Agreement",
				"click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK", "wait 120");
			Singleton<OutGameManager>.I.Menu.OpenTopMenu();
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		}

		string DialogText()
		{
			var label = Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body");
			return label == null ? null : label.text;
		}

		[Fact]
		public void ASerialCodeFromTheListIsSentAndTheListCloses()
		{
			StartInArea();
			Do("click Button Menu", "click Button (Serial) CommonMenu", "wait 10");

			Assert.Equal("Launch Campaign", Find<UILabel>("UI_SerialCodeListItem(Clone)/Label Title").text);

			Do("type Input Serial NOSUCHCODE", "click Button (Send) Serial", "wait 10");
			Assert.Equal(Singleton<MessageManager>.I.GetErrorMessage(App.Network.Error.ERR_SERIAL_CODE_IS_INVALID), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");

			Do("type Input Serial LAUNCH2024", "click Button (Send) Serial", "wait 10");
			Assert.Equal("100 crystals were sent to your presents.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");

			Assert.Null(Commands.Find("m_SerialInput"));
		}

		[Fact]
		public void TheTopMenuShowsThePlayerAndTheFooterButtonsSwitchScenes()
		{
			StartInArea();

			Assert.Equal("Hero", Find<UILabel>("m_TopMenu/m_LabelName").text);
			Assert.Equal("3,000", Find<UILabel>("m_TopMenu/m_LabelCrystal").text);

			// each scene opens the bottom menu again when it is up, as the area did
			var buttons = new[] { "deck", "gacha", "portal", "simcity", "quest" };
			var scenes = new[] { OutGameManager.Scene.Inn, OutGameManager.Scene.Gacha, OutGameManager.Scene.Portal, OutGameManager.Scene.Town, OutGameManager.Scene.Area };
			for (int i = 0; i < buttons.Length; i++)
			{
				Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
				Do("click Button (btn_bottom_" + buttons[i] + ")", "wait 60");
				Assert.Equal(scenes[i], Singleton<OutGameManager>.I.GetCurrentScene());
			}
		}

		[Fact]
		public void BuyingCrystalsAsksForTheBirthdayFirstAndRegistersIt()
		{
			StartInArea();
			Do("click Button (btn_bottom_shop)", "wait 10", "click Button Jewel", "wait 10");

			// without a birthday there is no purchase
			Do("click UI_InputBirthday(Clone)/Sprite BG/Button Back", "wait 10");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_WARN_BIRTHDAY_TO_BUY), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			Assert.Null(Commands.Find("UI_Purchase(Clone)"));

			Do("click Button Jewel", "wait 10");
			Do("click Year/Button Up", "click Month/Button Up", "click Month/Button Up", "click UI_InputBirthday(Clone)/Sprite BG/Button OK");
			Assert.Equal(string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CONFIRM_BIRTHDAY), "2001", "3"), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.REGISTER_BIRTHDAY), DialogText());
			Assert.Equal("2001-03-01", Singleton<GlobalDataManager>.I.m_Player.info.birthday);
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			Assert.Null(Commands.Find("UI_InputBirthday(Clone)"));
		}
	}
}
