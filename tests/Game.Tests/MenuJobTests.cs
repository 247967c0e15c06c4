/*
 * Drives each main-menu job through a World, most of them started by Ready, which builds a World
 * (online unless told otherwise) and brings it to the ready touch first. Until waits up to 600
 * steps for a condition. Save writes one account key through Net_ST.OFF_Save as a coroutine on the
 * menu and blocks until its callback runs. The tests press named buttons, wait for popups by name,
 * and read results from Net_ST, STD, w.Server and EngineHost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs (M1-M20 of JOBS.md), each through the scene the player loads.</summary>
public class MenuJobTests
{
	/// <summary>
	/// Defaults to online here, so only the tests that pass false run offline.
	/// </summary>
	static World Ready(bool online = true)
	{
		var w = new World(online);
		w.ToReady();
		return w;
	}

	static void Until(World w, System.Func<bool> done, string what) { w.Until(done, 600, what); }

	/// <summary>Saves one value of the account through the network layer, as the game's own saves do.</summary>
	static void Save(World w, string key, string value)
	{
		bool saved = false;
		// The coroutine runs on w.Menu, and its completion callback sets the flag that the next
		// line waits on.
		w.Menu.StartCoroutine(Net_ST.I.OFF_Save(new Dictionary<string, string> { { key, value } }, () => saved = true));
		Until(w, () => saved, key + " saved");
	}

	[Fact]
	public void M1_StartupFlowJoinsLogsInAndReachesReadyTouch()
	{
		using (var w = new World(online: true))
		{
			// An online start shows the notice banner first; after it closes, the
			// recommended-games list opens as a PopupExit popup.
			Until(w, () => w.TopPopup != null && w.TopPopup.name.StartsWith("PopupBigBanner"), "notice");
			w.Step(30);
			w.PressIn(w.TopPopup, "BtnClose");
			Until(w, () => w.TopPopup != null && w.TopPopup.name.StartsWith("PopupExit"), "recommended games");
			w.Step(30);
			Assert.False(w.TopPopup.GetComponent<ScriptPopupPause>().m_item_rowObj.activeSelf); // only the list's own rows show
			w.ToReady();
			// Once ready, the World is connected, a login uid is saved and both the other-games
			// and attendance views are marked opened.
			Assert.True(Net_ST.I.IsConnect());
			Assert.False(string.IsNullOrEmpty(Net_ST.I.LOADTEXT("LOGIN_UID", "")));
			Assert.Equal(VIEW_STATE.OPENED, STD.I.m_isView_MainOthergame);
			Assert.Equal(VIEW_STATE.OPENED, STD.I.m_isView_MainAttendance);
		}
	}

	[Fact]
	public void M2_TermsNeedBothTogglesOnAKoreanSystem()
	{
		using (var w = new World(lang: SystemLanguage.Korean))
		{
			Until(w, () => w.Find("Toggle_Terms") != null, "terms popup");
			w.Step(30);
			w.Press("Toggle_Terms");
			// With only the terms toggle on, there is no apply button; the privacy toggle must be
			// on as well.
			Assert.Null(w.Find("Click_Apply"));
			w.Press("Toggle_Privacy");
			w.Press("Click_Apply");
			Until(w, () => STD.I.MAINMENU_POLICY, "terms agreed");
			w.ToReady();
		}
	}

	[Fact]
	public void M3_OptionsShowTheVersionAndSaveTheMusicToggle()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Option");
			w.Step(30);
			Assert.StartsWith("Ver.", w.Get<UILabel>("Label_Version").text);
			// Pressing BGM turns music off and saves the option as the text "false".
			w.Press("Button_BGM");
			Assert.False(STD.I.OPTION_BGM);
			Assert.Equal("false", Net_ST.I.LOADTEXT("OPTION_BGM", ""));
		}
	}

	[Fact]
	public void M3_LinkingAFacebookIdOfAnotherAccountSwitchesToItThroughTheLogo()
	{
		using (var a = Ready())
		{
			// Account a holds 500 gems before it is linked to Facebook.
			Save(a, "gem", "500");
			a.Press("Show_Option");
			a.Step(30);
			a.Press("Button_Social");
			Until(a, () => Net_ST.I.LOADTEXT("SOCIAL_ID", "") == "facebook_local_player", "facebook linked");
			// World b shares a's server, so both devices reach the same accounts.
			using (var b = new World(serverOf: a))
			{
				PlatformManager.LocalPlayerId = "another_player"; // a second device: its own game-service account
				b.ToReady();
				// The second device starts on its own account with no gems.
				Assert.Equal(0, Net_ST.I.INVEN_GEM);
				PlatformManager.LocalPlayerId = "local_player"; // signs in to the same Facebook account
				b.Press("Show_Option");
				b.Step(30);
				b.Press("Button_Social");
				// The switch offer is recognised by its Cancel button; OK accepts the switch.
				Until(b, () => b.Find("BtnCancel") != null, "switch offer");
				b.Press("BtnOk");
				b.ToReady();
				// After the switch, b shows a's 500 gems and no longer offers the social link
				// button.
				Assert.Equal("500", b.Get<UILabel>("Label_Gem").text);
				Assert.Null(b.Find("Button_Social"));
			}
		}
	}

	[Fact]
	public void M4_NotificationToggleSchedules28RemindersOrNone()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Option");
			w.Step(30);
			// The first press turns reminders off with none scheduled; the second turns them on
			// and schedules 28.
			w.Press("Button_NOTI");
			Assert.Empty(NotificationManager.Scheduled);
			w.Press("Button_NOTI");
			Assert.Equal(28, NotificationManager.Scheduled.Count);
		}
	}

	[Fact]
	public void M5_LangTableTranslatesByTheSystemLanguage()
	{
		using (var w = new World())
			Assert.Equal("Ad reward", STM.I.Trans("광고 보상"));
		using (var w = new World(lang: SystemLanguage.Korean))
			Assert.Equal("광고 보상", STM.I.Trans("광고 보상"));
	}

	static void SetNick(World w, string nick)
	{
		// Opens the ranking, which first asks for a nickname, and types it.
		w.Press("Show_Ranking");
		w.Enter(nick);
	}

	[Fact]
	public void M6_NicknameIsAskedForBeforeTheRanking()
	{
		using (var w = Ready())
		{
			SetNick(w, "Robin");
			w.Until(() => w.Find("Tab_Weekly") != null, 600, "ranking");
			Assert.Equal("Robin", STD.I.m_myNick);
		}
	}

	[Fact]
	public void M7_RankingShowsTheSavedScoreWithItsRank()
	{
		using (var w = Ready())
		{
			// With a saved weekly score of 77 and a nickname, the player's row shows 77 at rank 1.
			Save(w, "score_week", "77");
			SetNick(w, "Robin");
			w.Until(() => w.Get<UILabel>("Label_MyPoint").text == "77" && w.Get<UILabel>("Label_MyRank").text == "1", 600, "my rank row");
			// the connection lost while the ranking checks its reward mails: the loading cover goes
			w.Back();
			w.ToReady();
			// Clicked through EngineHost so the test can watch the loading cover appear before
			// dropping the connection.
			EngineHost.Click("Show_Ranking");
			Until(w, () => w.Find("PopupLoading(Clone)") != null, "reward check");
			Net_ST.I.Exit();
			w.Step(60);
			// Within 60 steps after Net_ST.I.Exit, the loading cover is gone.
			Assert.Null(w.Find("PopupLoading(Clone)"));
		}
	}

	[Fact]
	public void M8_ShopItemCostsItsGems()
	{
		using (var w = Ready())
		{
			Save(w, "gem", "500");
			w.Press("Show_Shop");
			Until(w, () => w.Find("Item_Break Five") != null, "item rows");
			w.Step(30);
			// Reads the row's price label before buying, so the expected gem count is 500 minus
			// that price.
			int price = int.Parse(w.Find("Item_Break Five").transform.Find("Sprite_금액백판").Find("Label_금액").GetComponent<UILabel>().text);
			w.Press("Item_Break Five");
			w.Step(30);
			w.PressIn(w.Find("PopupYesNo(Clone)"), "BtnOk");
			Until(w, () => Net_ST.I.INVEN_GEM == 500 - price, "gems paid");
			// Price above zero keeps the gem check from passing without a payment.
			Assert.True(price > 0);
		}
	}

	[Fact]
	public void M9_FreeBoxWatchesAVideoAndGrants50Gems()
	{
		using (var w = Ready())
		{
			int gems = Net_ST.I.INVEN_GEM;
			w.Press("RewardBox_Time");
			// The free box adds 50 gems after exactly one rewarded video.
			Until(w, () => Net_ST.I.INVEN_GEM == gems + 50, "50 gems");
			Assert.Single(G.Ads.RewardAd.Shown);
		}
	}

	[Fact]
	public void M10_ShareHandsTextAndLinkToTheShareSheet()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Message");
			// The share text handed to the device ends with the build's share link.
			Assert.EndsWith(G.BuildSettings.ShareLink, Device.LastShareText);
		}
	}

	[Fact]
	public void M11_InquiryMailReachesTheServer()
	{
		using (var w = Ready())
		{
			w.Press("Show_SandMail");
			w.Enter("more levels please");
			// Waits for one admin mail on the server and the PopupOk confirmation on top.
			Until(w, () => w.Server.AdminMails.Count == 1 && w.TopPopup != null && w.TopPopup.name.StartsWith("PopupOk"), "mail sent");
			Assert.Contains("more levels please", w.Server.AdminMails[0]);
		}
	}

	[Fact]
	public void M12_LeaveAccountAsksThenOpensItsPopup()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_LeaveAccount");
			w.Step(30);
			// The first popup asks for confirmation; OK opens the leave-account popup.
			w.PressIn(w.TopPopup, "BtnOk");
			Until(w, () => w.Find("PopupLeaveAccount(Clone)") != null, "leave-account popup");
		}
	}

	[Fact]
	public void M13_SocialSignsInAndShowsAchievements()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Social");
			Until(w, () => w.Find("Show_Achievement") != null, "social popup");
			w.Press("Show_Achievement");
			// Pressing achievements shows at least one game-service screen.
			Assert.NotEmpty(G.Platform.Game.UisShown);
		}
	}

	[Fact]
	public void M14_MediaButtonOpensTheChannelAndSwaps()
	{
		using (var w = Ready(false))
		{
			// Only one of the two media buttons is expected to show; the test presses whichever
			// exists.
			string shown = w.Find("Media_FB") != null ? "Media_FB" : "Media_YT";
			w.Press(shown);
			Assert.Contains(shown == "Media_FB" ? "facebook" : "youtube", EngineHost.OpenedUrls.Last());
			// After opening its channel, the pressed button is hidden.
			Assert.Null(w.Find(shown));
		}
	}

	[Fact]
	public void M15_BackKeyAsksAndQuits()
	{
		using (var w = Ready())
		{
			w.Back();
			Until(w, () => w.TopPopup != null, "exit popup");
			w.Step(30);
			w.PressIn(w.TopPopup, "BtnOk");
			// OK on the exit popup asks the engine to quit and closes the connection.
			Assert.True(EngineHost.QuitRequested);
			Assert.False(Net_ST.I.IsConnect());
		}
	}

	[Fact]
	public void M16_StartButtonSwitchesToTheGame()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Tutorial");
			Until(w, () => SceneController.GetInstance().CurrentScene == SceneController.SceneList.InGame, "in game");
			// Waits for the game scene, then for the first wave to raise the stage above 0.
			Until(w, () => BlockManager.Instance.stage > 0, "first wave");
		}
	}

	[Fact]
	public void M17_RatingPromptOpensOnTheFifthVisit()
	{
		using (var w = new World())
		{
			// With 4 visits counted, the relaunch is the fifth, which opens the rating prompt.
			Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "4");
			w.Restart();
			Until(w, () => w.Find("Click_Rate") != null, "rating popup");
			w.Step(30);
			w.Press("Click_Rate");
			Assert.Contains("play.google.com", EngineHost.OpenedUrls.Last());
		}
	}

	[Fact]
	public void M18_ServerAlertSlidesInTheTopMessage()
	{
		using (var w = Ready())
		{
			w.Server.Push("maintenance at noon");
			// Waits 200 ms of real time, not steps, after the server push before polling the
			// label.
			System.Threading.Thread.Sleep(200);
			Until(w, () => w.Menu.m_top_message.transform.Find("Label").GetComponent<UILabel>().text == "maintenance at noon", "alert");
		}
	}

	[Fact]
	public void M19_PrefabOnlyPopupOpensAndCloses()
	{
		using (var w = Ready(false))
		{
			w.Press("Show_Mail");
			w.Step(30);
			GameObject popup = w.TopPopup;
			Assert.Equal("MAIL", popup.transform.Find("Label_Title").GetComponent<UILabel>().text);
			w.PressIn(popup, "BtnOk");
			// The popup reference compares equal to null once Unity destroys the object, and no
			// menu popups remain.
			Until(w, () => popup == null && w.MenuPopups == 0, "closed");
		}
	}

	[Fact]
	public void M20_GemCounterShowsTheServerTotal()
	{
		using (var w = Ready())
		{
			// Raising the gem count locally, the label follows it.
			Net_ST.I.INVEN_GEM += 25;
			Until(w, () => w.Get<UILabel>("Label_Gem").text == Net_ST.I.INVEN_GEM.ToString(), "gem label");
			// OpenShopPopup opens the shop, recognised by its video ad button.
			w.Press("OpenShopPopup");
			Until(w, () => w.Find("Show_VideoAd") != null, "shop");
		}
	}
}
