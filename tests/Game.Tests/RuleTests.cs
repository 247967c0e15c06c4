using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void OfflineTheMenuUsesTheLocalDataAndHidesTheServerScreens()
	{
		using (var w = new World())
		{
			w.ToReady();
			bool saved = false;
			// The assert right after needs the callback to have run before StartCoroutine returns,
			// with no frame stepped.
			w.Menu.StartCoroutine(Net_ST.I.OFF_Save(new Dictionary<string, string> { { "gem", "42" }, { "nick", "Local" } }, () => saved = true));
			Assert.True(saved);
			// Same data folder, so the gem and nick read below can only come from what OFF_Save
			// wrote.
			w.Restart();
			w.ToReady();
			Assert.Equal(42, Net_ST.I.INVEN_GEM);
			Assert.Equal("Local", STD.I.m_myNick);
			w.Press("Show_Shop");
			w.Press("Show_Ranking");
			Assert.Equal(0, w.MenuPopups);
		}
	}

	[Fact]
	public void LosingTheServerMidFlowFallsBackToTheOfflineData()
	{
		using (var w = new World(online: true))
		{
			// Waits for the banner notice so the server is lost after it has already answered.
			w.Until(() => w.TopPopup != null && w.TopPopup.name.StartsWith("PopupBigBanner"), 600, "notice");
			w.Server.Stop();
			w.ToReady();
			Assert.False(Net_ST.I.IsConnect());
		}
	}

	[Fact]
	public void ATakenOrForbiddenNicknameIsAskedForAgain()
	{
		using (var a = new World(online: true))
		{
			a.ToReady();
			a.Press("Show_Ranking");
			a.Enter("Robin");
			a.Until(() => STD.I.m_myNick == "Robin", 600, "first nick");
			// b reuses a's port; b's Dispose leaves the shared server running for a.
			using (var b = new World(serverOf: a))
			{
				// Set after b's constructor, which resets the id to "local_player", so b registers
				// as a different player.
				PlatformManager.LocalPlayerId = "another_player";
				b.ToReady();
				b.Press("Show_Ranking");
				// Each nick must leave the nick empty and keep just the one text popup open.
				foreach (string nick in new[] { "Robin", "admin", "x" })
				{
					b.Enter(nick);
					b.Step(60);
					Assert.Equal("", STD.I.m_myNick);
					Assert.Equal(1, b.MenuPopups);
				}
			}
		}
	}

	[Fact]
	public void AGemPackIsRefusedUnpaidAndAFailedVideoGrantsNothing()
	{
		using (var w = new World(online: true))
		{
			w.ToReady();
			w.Press("Show_Shop");
			w.Step(30);
			int gems = Net_ST.I.INVEN_GEM;
			w.Press("ShopDetail_Cash_Buy_Gem_0");
			// Only the next video fails: the gem count must not move, and the second video must
			// add 15.
			RewardAdManager.NextShowFails = true;
			w.Press("Show_VideoAd");
			w.Step(120);
			Assert.Equal(gems, Net_ST.I.INVEN_GEM);
			w.Press("Show_VideoAd");
			w.Until(() => Net_ST.I.INVEN_GEM == gems + 15, 600, "15 gems");
		}
	}

	[Fact]
	public void AboveFiftyBallsEachOfTheFiftyCarriesPower()
	{
		using (var w = new World())
		{
			w.InGame();
			// After Restart the round starts from saved stage 80, where more than 50 balls are
			// owed.
			Net_ST.I.SAVETEXT("Stage", "80");
			w.Restart();
			w.InGame();
			int count = BallManager.Instance.BallIngre;
			Assert.True(count > 50);
			w.Shoot();
			w.Until(() => BallManager.Instance.balls.Count(b => b.gameObject.activeSelf) == 50 && w.Get<TextMesh>("IngreLabel").text == "x0", 1200, "volley fired");
			Assert.Equal(count, BallManager.Instance.balls.Sum(b => b.power));
		}
	}

	[Fact]
	public void TheContinueCountdownHoldsWhileAPopupAsksAndRunsOnWhenItIsDeclined()
	{
		using (var w = new World(online: true))
		{
			w.InGame();
			Net_ST.I.INVEN_GEM = 0;
			GameJobTests.ToEndLine(w);
			UILabel count = w.Get<UILabel>("Label_Count");
			// Lets the countdown start running before the continue popup opens.
			w.Step(70);
			w.Press("Button_StarContinue");
			string held = count.text;
			w.Step(120);
			Assert.Equal(held, count.text);
			w.PressIn(w.GamePopup, "BtnCancel");
			w.Step(70);
			Assert.NotEqual(held, count.text);
			// Back must bring up a popup that holds the countdown the same way.
			w.Back();
			held = count.text;
			w.Step(120);
			Assert.Equal(held, count.text);
			w.PressIn(w.GamePopup, "BtnCancel");
			w.Step(70);
			Assert.NotEqual(held, count.text);
		}
	}

	[Fact]
	public void AnOnlineGameOverAsksForANickAndRanksTheStageReached()
	{
		using (var w = new World(online: true))
		{
			w.InGame();
			GameJobTests.ToEndLine(w);
			int stage = BlockManager.Instance.stage;
			w.Enter("Ace");
			w.Until(() => w.Find("Label_MyPoint") != null && w.Get<UILabel>("Label_MyPoint").text == stage.ToString(), 900, "ranked");
			Assert.Equal("1", w.Get<UILabel>("Label_MyRank").text);
			Assert.Equal("Ace", w.Get<UILabel>("Label_MyNick").text);
		}
	}

	[Fact]
	public void TheBackKeyClosesTheTopPopupThroughItsCancel()
	{
		using (var w = new World())
		{
			w.ToReady();
			w.Press("Show_SandMail");
			w.Step(30);
			w.Back();
			w.Until(() => w.MenuPopups == 0, 120, "text popup closed");
			// With no popup open, Back opens the exit popup; the next Back cancels it without
			// quitting.
			w.Back();
			w.Step(30);
			w.Back();
			w.Until(() => w.MenuPopups == 0, 120, "exit popup closed");
			Assert.False(EngineHost.QuitRequested);
		}
	}
}
