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
	}
}
