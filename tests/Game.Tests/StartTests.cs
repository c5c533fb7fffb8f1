/*
 * Checks that a bare start, with no sign-in, lands on the title scene with its start button and
 * title screen present.
 */
using UnityEngine;
using Host;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		public StartTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheStartOpensTheTitle()
		{
			Game.Start();

			Assert.True(Singleton<OutGameManager>.IsValid());
			Assert.Equal(OutGameManager.Scene.Title, Singleton<OutGameManager>.I.GetCurrentScene());
			Assert.NotNull(Commands.Find("Button (btn_start)"));
			Assert.Contains("UI_Title(Clone)", Commands.Screen());
		}
	}
}
