using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : GameTest
	{
		readonly ServerProcess m_Server;

		public MenuTests(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		/// <summary>From the host's start to the area: the first run names the player, later runs sign straight in.</summary>
		void SignIn()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60");
			if (Commands.Find("Input Name") != null)
				Do("type Input Name Hero", "click Toggle Agreement", "click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK");
			Do("wait 120");
		}

		void OpenMenu(string button)
		{
			Do("click Button Menu", "click " + button, "wait 10");
		}

		[Fact]
		public void OptionsKeepTheVolumeAndGraphicsAndReportTheGraphicsToTheServer()
		{
			SignIn();
			OpenMenu("Button (Option) CommonMenu");
			Do("click Button Sound");
			Find<UISlider>("BGM/Slider").value = 0.25f;
			Do("click Button Back Sound", "click Button Quality", "click Button Graphics Mode Performance", "click Button Back Quality", "wait 10", "click Button Back", "wait 2");

			Assert.Contains("\"simple\":1", m_Server.State("graphicOptionLog"));
			Assert.Null(Commands.Find("UI_Option(Clone)"));

			FrameLoop.Reset();
			SignIn();
			OpenMenu("Button (Option) CommonMenu");
			Do("click Button Sound");
			Assert.Equal(0.25f, Find<UISlider>("BGM/Slider").value);
			Assert.Equal(ConfigModel.Param.GraphicsModeType.Performance, Singleton<GlobalDataManager>.I.m_Config.graphicsMode);
		}
	}
}
