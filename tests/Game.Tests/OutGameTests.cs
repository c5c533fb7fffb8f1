/*
 * Drives the out-game screens through the UI as a player would: the title, the top and bottom
 * menus, the common menu, the shop's birthday check, several dialogs and the footer. Most tests
 * sign in to the area, send Do steps ("click <path>", "type <field> <text>", "wait N") and then
 * check labels found by hierarchy path, the open dialog's text, the current scene or the player
 * data. The dialog tests only call Game.Start and build each dialog themselves under the system
 * GUI camera. Expected texts are taken from MessageManager where possible, so they follow the
 * message tables and are not copied here.
 */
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
			// The menus are opened only after sign-in has brought the player to the area.
			SignInToArea();
			Singleton<OutGameManager>.I.Menu.OpenTopMenu();
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		}

		[Fact]
		public void ASerialCodeFromTheListIsSentAndTheListCloses()
		{
			StartInArea();
			// Opens the common menu and its serial-code screen, which lists the current campaigns.
			Do("click Button Menu", "click Button (Serial) CommonMenu", "wait 10");

			Assert.Equal("Launch Campaign", Find<UILabel>("UI_SerialCodeListItem(Clone)/Label Title").text);

			// An unknown code must produce the server's invalid-code error message, and OK must
			// dismiss that dialog before the next code is typed.
			Do("type Input Serial NOSUCHCODE", "click Button (Send) Serial", "wait 10");
			Assert.Equal(Singleton<MessageManager>.I.GetErrorMessage(App.Network.Error.ERR_SERIAL_CODE_IS_INVALID), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");

			// A valid code gets a confirmation text, and after it is dismissed the serial input is
			// gone, which shows the screen closed itself.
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
			// The crystal count is shown with a thousands separator, so 3000 appears as "3,000".
			Assert.Equal("3,000", Find<UILabel>("m_TopMenu/m_LabelCrystal").text);

			// each scene opens the bottom menu again, so the next button is there; the portal both menus
			var buttons = new[] { "deck", "gacha", "simcity", "quest", "portal" };
			// Scenes pair with buttons by index, so both arrays must keep the same length and
			// order.
			var scenes = new[] { OutGameManager.Scene.Inn, OutGameManager.Scene.Gacha, OutGameManager.Scene.Town, OutGameManager.Scene.Area, OutGameManager.Scene.Portal };
			for (int i = 0; i < buttons.Length; i++)
			{
				Do("click Button (btn_bottom_" + buttons[i] + ")", "wait 60");
				Assert.Equal(scenes[i], Singleton<OutGameManager>.I.GetCurrentScene());
			}
			Assert.True(Singleton<OutGameManager>.I.Menu.IsActiveTopMenu());
			Assert.NotNull(Commands.Find("BottomMenu/Button (btn_bottom_quest)"));
		}

		[Fact]
		public void TheCommonMenuOpensTheNewsAndHelpAndGoesBackToTheTitleWhoseBackButtonQuits()
		{
			StartInArea();
			Do("click Button Menu", "wait 5", "click Button (News) CommonMenu", "wait 10");

			// News and Help both open the notification web view. Only the start of the first
			// loaded URL is checked, so query parameters do not matter.
			Assert.StartsWith(GlobalDataManager.NotificationUrl_News, Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);
			Assert.Equal("2024-04-01 12:00:00", Find<UILabel>("UI_Notification(Clone)/m_UIObject/Button (btn_open_important) Notification/importantTimeLabel").text);

			Do("click Button (btn_back) Notification", "wait 10", "click Button (Help) CommonMenu", "wait 10");
			Assert.StartsWith(GlobalDataManager.NotificationUrl_Help, Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);

			Do("click Button (btn_back) Notification", "wait 10", "click Button (Title) CommonMenu", "wait 5");
			// Going back to the title asks for confirmation first. Yes returns to the title
			// screen, whose start button must exist.
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_CONFIRM_BACK_TO_TITLE), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 120");
			Assert.NotNull(Commands.Find("UI_Title(Clone)/Button (btn_start)"));
			Do("click UI_Title(Clone)/Button Back");
			// On the title screen, Back asks the application to quit instead of going to a
			// previous screen.
			Assert.True(Application.QuitRequested);
		}

		[Fact]
		public void BuyingCrystalsAsksForTheBirthdayFirstAndRegistersIt()
		{
			StartInArea();
			// Jewel in the shop first opens the birthday input, because no birthday is stored yet.
			Do("click Button (btn_bottom_shop)", "wait 10", "click Button Jewel", "wait 10");

			// without a birthday there is no purchase
			Do("click UI_InputBirthday(Clone)/Sprite BG/Button Back", "wait 10");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_WARN_BIRTHDAY_TO_BUY), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			Assert.Null(Commands.Find("UI_Purchase(Clone)"));

			Do("click Button Jewel", "wait 10");
			// One Year press and two Month presses lead to the year "2001" and the month "3" that
			// the confirmation text is formatted with.
			Do("click Year/Button Up", "click Month/Button Up", "click Month/Button Up", "click UI_InputBirthday(Clone)/Sprite BG/Button OK");
			Assert.Equal(string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CONFIRM_BIRTHDAY), "2001", "3"), DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.REGISTER_BIRTHDAY), DialogText());
			// After Yes, the birthday is stored as year-month-day with the day set to 01.
			Assert.Equal("2001-03-01", Player.info.birthday);
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			Assert.Null(Commands.Find("UI_InputBirthday(Clone)"));
		}

		/// <summary>
		/// Instantiates a dialog prefab of type T under the system GUI camera, where the game's own
		/// system dialogs go.
		/// </summary>
		static T CreateDialog<T>() where T : Component
		{
			return UI_Util.CreateUI<T>(Singleton<UIManager>.I.SystemGUICamera.transform);
		}

		[Fact]
		public void TheImageDialogShowsItsPictureAndClosesOnOK()
		{
			Game.Start();
			// A fresh 4x4 texture is enough here. Assert.Same checks that the dialog shows this
			// very object and not a copy.
			var picture = new Texture2D(4, 4);
			var result = Dialog.Result.None;

			Singleton<UIManager>.I.CommonUI.CreateImageDialog(picture).Open(r => result = r);
			Do("wait 10");
			Assert.Same(picture, Find<UITexture>("UI_ImageDialog(Clone)/Anchor/Texture Image").mainTexture);

			Do("click UI_ImageDialog(Clone)/Anchor/Button OK", "wait 10");
			// OK on the image dialog is reported as Result.Yes.
			Assert.Equal(Dialog.Result.Yes, result);
			Assert.Null(Commands.Find("UI_ImageDialog(Clone)"));
		}

		[Fact]
		public void TheScrollDialogsFitTheirScrollAreaToTheTextAndClose()
		{
			Game.Start();
			var result = Dialog.Result.None;
			var scroll = CreateDialog<UI_ScrollDialog>();
			scroll.Init();
			scroll.Open(Dialog.Type.OK, "one\ntwo\nthree", r => result = r);
			Do("wait 10");
			var body = Find<UILabel>("UI_ScrollDialog(Clone)/Anchor/Label Body");
			// The body label's collider must be exactly as tall as the label, so the scroll area
			// fits the three lines of text.
			Assert.Equal(body.height, (int)body.GetComponent<BoxCollider>().size.y);
			Do("click UI_ScrollDialog(Clone)/Anchor/Button OK", "wait 10");
			Assert.Equal(Dialog.Result.Yes, result);

			bool closed = false;
			var kr = CreateDialog<UI_ScrollDialogKr>();
			kr.Init();
			kr.Open("Notice", "one\ntwo", () => closed = true);
			Do("wait 10");
			Assert.Equal("Notice", Find<UILabel>("UI_ScrollDialogKr(Clone)/Anchor/Sprite TitleBG/Label Title").text);
			var collider = kr.LabelBody.GetComponent<BoxCollider>();
			// The collider's size and center are tied to the label: with a height of 60, the size
			// is 60 and the center is -30, so the collider covers from the label's top down to its
			// bottom.
			Assert.Equal(new Vector2(kr.LabelBody.height, -kr.LabelBody.height / 2f), new Vector2(collider.size.y, collider.center.y));
			Do("click UI_ScrollDialogKr(Clone)/Anchor/Button OK", "wait 10");
			Assert.True(closed);
			Assert.Null(Commands.Find("UI_ScrollDialogKr(Clone)"));
		}

		[Fact]
		public void TheSaveDialogReportsTheChoice()
		{
			Game.Start();
			var result = UI_SaveDialog.Result.None;
			var save = CreateDialog<UI_SaveDialog>();
			save.Init();

			save.Open("Save before leaving?", r => result = r);
			Do("wait 10", "click UI_SaveDialog(Clone)/Anchor/Button DontSave", "wait 10");

			// DontSave is passed to the callback, and the dialog is disabled afterwards.
			Assert.Equal(UI_SaveDialog.Result.DontSave, result);
			Assert.False(save.IsEnable());
		}

		[Fact]
		public void TheTextureDialogPagesThroughItsPicturesAndCloses()
		{
			Game.Start();
			bool closed = false;
			var dialog = CreateDialog<UI_TextureDialog>();

			// Two pictures give two pages, each with a page dot. On the first page there is no
			// cancel button.
			dialog.Open(new System.Collections.Generic.List<string> { "TexturesDL/Help/help_1.png", "TexturesDL/Help/help_2.png" }, () => closed = true);
			Do("wait 5");
			Assert.Equal("img_dot_on", Find<UISprite>("Texture/PageDot0").spriteName);
			Assert.Null(Commands.Find("Button (btn_cancel)"));

			// Next moves the lit dot to the second page, where cancel can be clicked. Cancel runs
			// the callback and deactivates the dialog instead of destroying it.
			Do("click Button (btn_next)", "wait 1");
			Assert.Equal("img_dot_on", Find<UISprite>("Texture/PageDot1").spriteName);
			Do("click Button (btn_cancel)", "wait 1");
			Assert.True(closed);
			Assert.False(dialog.gameObject.activeSelf);
		}

		[Fact]
		public void TheFooterMainButtonsOpenTheirListsAndTheSubButtonsSwitchScenes()
		{
			StartInArea();
			// A footer menu is built under the existing BottomMenu, and each main button is opened
			// with the footer data from GlobalDataManager.
			var footer = UI_Util.CreateUI<UI_FooterMenu>(Commands.Find("BottomMenu").transform, "UI_FooterMenu");
			foreach (var button in footer.GetComponentsInChildren<UI_FooterMainButton>())
				button.Open(Singleton<GlobalDataManager>.I.m_FooterData);

			Do("click UI_FooterMenu(Clone)/Party", "wait 10");
			Assert.True(footer.IsCurrentSelectCategory(UI_FooterMenu.FooterMainCategory.PARTY));
			// The UnitEdit sub button closes the party list, sets the inn's open-edit flag and
			// switches to the Inn scene.
			Do("click Party/SubButtons/Button UnitEdit", "wait 60");
			Assert.Null(Commands.Find("Party/SubButtons"));
			Assert.True(Singleton<GlobalDataManager>.I.isInnOpenEdit);
			Assert.Equal(OutGameManager.Scene.Inn, Singleton<OutGameManager>.I.GetCurrentScene());

			// The bottom menu is opened again before the Portal main button is used.
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
			Do("click UI_FooterMenu(Clone)/Portal", "wait 10", "click Portal/SubButtons/Button Event", "wait 60");
			// The Event sub button sets the location list category to 1 before the Portal scene
			// opens.
			Assert.Equal(1, Singleton<GlobalDataManager>.I.LocationListCategory);
			Assert.Equal(OutGameManager.Scene.Portal, Singleton<OutGameManager>.I.GetCurrentScene());
		}
	}
}
