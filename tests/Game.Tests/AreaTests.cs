using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AreaTests : GameTest
	{
		public AreaTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>The first run from the title to the area map.</summary>
		void OpenArea()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60", "type Input Name Hero", "click Toggle Agreement",
				"click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK", "wait 180");
		}

		static string Label(string name)
		{
			var label = Find<UILabel>(name);
			return label == null ? null : label.text;
		}

		/// <summary>Fingers on the screen for one frame, as the engine reports them.</summary>
		static void Touch(params Vector2[] fingers)
		{
			Input.Touches.Clear();
			for (int i = 0; i < fingers.Length; i++) Input.Touches.Add(new Touch { fingerId = i, position = fingers[i], phase = TouchPhase.Moved });
			FrameLoop.Run(1);
		}

		[Fact]
		public void TheAreaMapOpensAfterTheTitle()
		{
			OpenArea();

			Assert.Empty(FrameLoop.Exceptions);
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
			Assert.Equal(1, Singleton<GlobalDataManager>.I.m_CurrentArea.areaId);
			Assert.Equal("Forest Edge", Label("UI_AreaLocation(Clone)0/m_NameLabel"));
			Assert.Equal("Ogre Hollow", Label("UI_AreaLocation(Clone)1/m_NameLabel"));
			Assert.NotNull(Commands.Find("UI_AreaMenuKr(Clone)/Row/Button Offer"));
		}

		[Fact]
		public void TheCameraFollowsTouchDragAndRotate()
		{
			OpenArea();
			var camera = Find<UI_AreaCamera>("PlaceMap/3DCamera");
			UICamera.lastHit = new RaycastHit();
			Vector3 start = camera.transform.position;

			// one finger drags to the right: the map follows it, so the camera goes left
			for (int x = 400; x <= 700; x += 20) Touch(new Vector2(x, 300));
			Touch();
			Assert.True(camera.transform.position.x < start.x - 1f);
			Assert.Equal(start.z, camera.transform.position.z, 3);

			// two fingers twist a quarter turn: the camera turns about the ground point it looks at
			float yaw = camera.transform.eulerAngles.y;
			Vector3 look = camera.GetLookGround(camera.transform);
			var centre = new Vector2(568, 320);
			for (int a = 0; a <= 90; a += 10)
			{
				var arm = new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * 150f;
				Touch(centre - arm, centre + arm);
			}
			Touch();
			Assert.NotEqual(yaw, camera.transform.eulerAngles.y, 1);
			Assert.True(Vector3.Distance(look, camera.GetLookGround(camera.transform)) < 1f);
		}

		[Fact]
		public void ChoosingALocationListsItsQuestsAndPickingOneStartsTheBattle()
		{
			OpenArea();
			Do("click UI_AreaLocation(Clone)1", "wait 90");
			Assert.Equal("Ogre Den", Label("UI_QuestListItem0/PageName/Label Name"));
			Assert.Null(Commands.Find("UI_QuestListItem1"));

			Do("click UI_QuestListItem0/Button BG", "wait 60");
			Assert.Equal("Aria", Label("UI_FriendListItem0/m_LabelName"));
			Do("click UI_FriendListItem0", "wait 60", "click PlaceDeck/BtnStart", "wait 120");

			Assert.True(Singleton<InGameManager>.IsValid());
			Assert.False(Singleton<OutGameManager>.IsValid());
			Assert.Equal(102, Singleton<GlobalDataManager>.I.m_CurrentQuest.questId);
			Assert.Equal(2001, Singleton<GlobalDataManager>.I.m_HelperInfo.userInfo.id);
			Assert.False(string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt));
		}
	}
}
