/*
 * Starts the game as a new player and checks the first-run name entry, the terms page, a refused
 * sign-in and the tutorial present. EnterName types a name and presses OK; each test then reads
 * the warning dialog, the player's stored name or the current scene. Two tests change the sign-in
 * id, through an environment variable or the device id, and put it back in finally so later tests
 * sign in as before.
 */
using Host;
using Xunit;

namespace Game.Tests
{
	public class FirstRunTests : GameTest
	{
		public FirstRunTests(ServerFixture fixture) : base(fixture) { }

		void EnterName(string name)
		{
			Do("type Input Name " + name, "click Sprite BG/Button OK", "wait 5");
		}

		[Fact]
		public void ANewPlayerNamesThemselvesAndTheAreaOpens()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60");
			Assert.NotNull(Commands.Find("Input Name"));

			Do("click Toggle Agreement", "click Toggle PrivacyPolicy(Clone)");
			// An empty name and an eleven-character one both bring the same over-length warning.
			EnterName("");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_NAME_WARNING_OVER), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");

			EnterName("ElevenChars");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_NAME_WARNING_OVER), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");

			// sent JSON-escaped (\uXXXX, \/), taken as typed
			EnterName("하늘바람/별빛7");
			Do("wait 120");

			// The name comes back exactly as typed, slash and non-Latin letters included.
			Assert.Equal("하늘바람/별빛7", Player.info.name);
			Assert.True(Player.info.IsModiedName);
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
		}

		[Fact]
		public void TheFirstNameEarnsATutorialPresentThatTheAreaHandsOver()
		{
			Game.Start();
			Do(NewPlayerToArea("Hero"));

			// The present's textures show the name bonus taken and the level-up bonus not yet.
			Assert.Equal("UI_tutorialbonus_name", Find<UITexture>("UI_TutorialPresentDialog(Clone)/Anchor/Texture Top").mainTexture.name);
			Assert.Equal("UI_tutorialbonus_name_on", Find<UITexture>("UI_TutorialPresentDialog(Clone)/Anchor/Texture Sub0").mainTexture.name);
			Assert.Equal("UI_tutorialbonus_levelup_off", Find<UITexture>("UI_TutorialPresentDialog(Clone)/Anchor/Texture Sub1").mainTexture.name);

			Do("click UI_TutorialPresentDialog(Clone)/Anchor/Button OK", "wait 30");

			Assert.Null(Commands.Find("UI_TutorialPresentDialog(Clone)"));
			// the server's state: taken
			Assert.Equal(2, Player.tutorialPresent.updateUserName);
		}

		[Fact]
		public void TheTermsLinkOpensItsPageInTheWebViewAndBackClosesIt()
		{
			// Set before Game.Start and cleared in finally, so tests after this one sign in
			// without it.
			System.Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", "terms-reader"); // a new player of its own
			try
			{
				Game.Start();
				Do("click Button (btn_start)", "wait 60", "click Label Agreement", "wait 10");
			}
			finally { System.Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", null); }

			Assert.StartsWith(GlobalDataManager.NotificationUrl_Agreement_Play, Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);

			Do("click Button (btn_back) Notification", "wait 5");
			Assert.Null(Commands.Find("UI_Notification(Clone)/m_UIObject"));
			Assert.Null(Find<WebViewObject>("UI_Notification(Clone)"));
		}

		[Fact]
		public void NoToARefusedSignInGoesToTheFatalScreen()
		{
			// a device that signs in with no player id, which the server refuses
			string device = UnityEngine.SystemInfo.deviceUniqueIdentifier;
			System.Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", null);
			UnityEngine.SystemInfo.deviceUniqueIdentifier = string.Empty;
			try
			{
				Game.Start();
				// No on the refusal dialog leads to the fatal scene.
				Do("click Button (btn_start)", "wait 60", "click UI_Dialog(Clone)/Anchor/Button No", "wait 60");
			}
			finally { UnityEngine.SystemInfo.deviceUniqueIdentifier = device; }

			Assert.Equal(OutGameManager.Scene.Fatal, Singleton<OutGameManager>.I.GetCurrentScene());
			Assert.NotNull(Find<UIController>("UIParent/UI_Fatal(Clone)"));
		}

		[Fact]
		public void WithoutTheTermsTickedTheNameIsNotSent()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60");

			EnterName("Hero");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_NAME_WARNING_TERMS), DialogText());
			// With the terms not ticked the warning shows and the name is never marked as changed.
			Assert.False(Player.info.IsModiedName);
		}
	}
}
