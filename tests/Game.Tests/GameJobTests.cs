/*
 * Drives each game job end to end through a World, stepping frames, pressing named buttons and
 * feeding pointer, collision and trigger events through EngineHost, then reads the result from the
 * BallManager and BlockManager singletons, the saved user data and PlayerPrefs. Each test builds
 * and disposes its own World in a using block, and most call InGame first to reach a round. Board
 * flattens the visible round into one string, so two loads can be compared for equality. ToEndLine
 * ends turns until the continue screen appears. Several tests Restart the World and call InGame
 * again to check what survives a relaunch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs (G1-G17 of JOBS.md), each through the scene the player loads.</summary>
public class GameJobTests
{
	/// <summary>
	/// DataManager.GameState values cast to int once, so they can be compared with Balls.gameState
	/// in Assert.Equal and in Until conditions.
	/// </summary>
	const int BeforeShoot = (int)DataManager.GameState.BeforeShoot, Shooting = (int)DataManager.GameState.Shooting;

	/// <summary>
	/// These getters read the singleton on every call instead of caching it, so after w.Restart
	/// they reach the current instances.
	/// </summary>
	static BallManager Balls { get { return BallManager.Instance; } }
	static BlockManager Blocks { get { return BlockManager.Instance; } }
	static int Stage { get { return (int)BlockManager.Instance.stage; } }
	/// <summary>
	/// The first ball of the pool, used by the tests as the ball that is shot and that collisions
	/// and triggers are fed with.
	/// </summary>
	static GameObject Ball { get { return BallManager.Instance.balls[0].gameObject; } }

	/// <summary>
	/// Keeps only objects active in the hierarchy; ToList fixes the set at the moment of the call
	/// instead of re-filtering when the result is enumerated later.
	/// </summary>
	static IEnumerable<T> Active<T>(IEnumerable<T> pool) where T : Component
	{
		return pool.Where(c => c.gameObject.activeInHierarchy).ToList();
	}

	/// <summary>The round as the player sees it: stage, balls, aim point, blocks with counts, adders.</summary>
	static string Board()
	{
		// Only the x of the aim point is used, and block and adder entries are sorted as strings
		// so pool order never changes the text; stage 2 with 3 balls aimed from x 1.5 starts "2 x3
		// from 1.5 | " followed by entries such as "4,1:2".
		return Stage + " x" + Balls.BallIngre + " from " + Balls.shootPoint.x + " | "
			+ string.Join(" ", Active(Blocks.blockCont).Select(h => h.mapX + "," + h.mapY + ":" + h.Glood).OrderBy(s => s)) + " | "
			+ string.Join(" ", Active(Blocks.adderCont).Select(a => a.mapX + "," + a.mapY).OrderBy(s => s));
	}

	/// <summary>Ends turns (the way a landed volley does) until the blocks reach the end line.</summary>
	internal static void ToEndLine(World w)
	{
		// At most 12 turns, each followed by 30 steps; the loop stops as soon as an object named
		// ContinueUI exists.
		for (int i = 0; i < 12 && w.Find("ContinueUI") == null; i++)
		{
			Balls.NextTurn();
			w.Step(30);
		}
		// Fails the test if 12 turns did not bring the blocks to the end line.
		Assert.NotNull(w.Find("ContinueUI"));
	}

	[Fact]
	public void G1_NewRoundIsStageOneSavedAndResumedAfterRestart()
	{
		using (var w = new World())
		{
			w.InGame();
			Assert.Equal(1, Stage);
			// The first wave of a new round has exactly two active blocks.
			Assert.Equal(2, Active(Blocks.blockCont).Count());
			// The user data is already saved once the first wave is placed.
			Assert.NotEmpty(Net_ST.I.LOADTEXT("userData", ""));
			string board = Board();
			w.Restart();
			Random.InitState(7); // a new app run draws other numbers, so a fresh round would differ
			w.InGame();
			// Equal text means the stage, ball count, aim point, blocks and adders were all read
			// back from the save rather than drawn again.
			Assert.Equal(board, Board());
		}
	}

	[Fact]
	public void G2_DragAimsWithTheArrowAndReleaseFiresTheBall()
	{
		using (var w = new World())
		{
			w.InGame();
			// Press at (360, 400), then drag while held to (100, 900) and give it 3 steps to enter
			// the aiming state.
			EngineHost.SetPointer(new Vector2(360, 400), true);
			w.Step();
			EngineHost.SetPointer(new Vector2(100, 900), true);
			w.Step(3);
			Assert.Equal((int)DataManager.GameState.Aiming, Balls.gameState);
			Assert.True(Balls.ShootArrow.activeInHierarchy);
			Assert.NotNull(w.Find("Cap")); // the aim line was cast up to a wall
			// Release at the dragged point; 3 steps later the volley is in flight.
			EngineHost.SetPointer(new Vector2(100, 900), false);
			w.Step(3);
			Assert.Equal(Shooting, Balls.gameState);
			// The finger ended left of and above the press point, so the velocity is expected to
			// point up-left.
			Vector2 v = Ball.GetComponent<Rigidbody2D>().velocity;
			Assert.True(v.y > 0 && v.x < 0, "ball flies up-left toward the finger: " + v);
		}
	}

	[Fact]
	public void G3_HitLowersABlocksCountAndClearingAllBurstsThemForFiveStars()
	{
		using (var w = new World())
		{
			w.InGame();
			w.PlayTurn();
			// Stage one has a block with count 2, so one hit can be seen to lower it without
			// breaking it.
			BlockHolder block = Active(Blocks.blockCont).First(h => h.Glood == 2);
			EngineHost.Collide(block.coffee.gameObject, Ball);
			w.Step(2);
			// The count label reads 1 after the single hit, and the block is still active.
			Assert.Equal("1", block.gloodLabel.text);
			Assert.True(block.gameObject.activeSelf);
			// Collides again and again with no step between until each block turns inactive, so
			// the loop only ends if each hit takes effect within Collide.
			foreach (BlockHolder h in Active(Blocks.blockCont))
				while (h.gameObject.activeSelf)
					EngineHost.Collide(h.coffee.gameObject, Ball);
			w.Step();
			Assert.Empty(Active(Blocks.blockCont));
			Assert.NotNull(w.Find("Awesome"));
			// Clearing the whole board gives five stars, read here as the gem count.
			Assert.Equal(5, Net_ST.I.INVEN_GEM);
		}
	}

	[Fact]
	public void G4_VolleyLandsOnTheFloorAndTheTurnEndsThere()
	{
		using (var w = new World())
		{
			w.InGame();
			w.Shoot();
			Assert.Equal(Shooting, Balls.gameState);
			// Waits up to 6000 steps for the volley to land and the state to return to
			// BeforeShoot.
			w.Until(() => Balls.gameState == BeforeShoot, 6000, "turn end");
			// Converting localPosition to Vector2 drops z, so the next lines compare only x and y.
			Vector2 landed = Ball.transform.localPosition;
			Assert.Equal(0f, landed.y);
			Assert.NotEqual(0f, landed.x); // it left the start point x 0 and came down elsewhere
			Assert.Equal(landed, Balls.shootPoint); // the next volley starts where the first ball landed
			Assert.Equal(Vector2.zero, Ball.GetComponent<Rigidbody2D>().velocity);
			Assert.Equal(0f, PlayerPrefs.GetFloat("ShootY")); // no shot left to resume
		}
	}

	[Fact]
	public void G5_NextWaveRaisesTheStageMovesBlocksDownAndSaves()
	{
		using (var w = new World())
		{
			w.InGame();
			// After the played turn, 30 steps let the next wave arrive.
			w.PlayTurn();
			w.Step(30);
			Assert.Equal(2, Stage);
			List<BlockHolder> blocks = Active(Blocks.blockCont).ToList();
			Assert.Contains(blocks, h => h.mapY == 1);
			// the new row (now row 1) has the stage's count; the first row moved to row 2
			Assert.All(blocks, h => Assert.Equal(h.mapY == 1 ? 2 : 1, h.Glood));
			// Row y is 421 minus 103 per row, e.g. row 1 at 318 and row 2 at 215, checked to 2
			// decimal places.
			Assert.All(blocks, h => Assert.Equal(421f - 103f * h.mapY, h.transform.localPosition.y, 2));
			Assert.Contains(Active(Blocks.adderCont), a => a.mapY == 1);
			// Both the on-screen score and the saved Stage read the new stage 2.
			Assert.Equal("2", w.Get<UILabel>("Label_Score").text);
			Assert.Equal("2", Net_ST.I.LOADTEXT("Stage", ""));
		}
	}

	[Fact]
	public void G6_BallTouchingAnAdderAddsABall()
	{
		using (var w = new World())
		{
			w.InGame();
			// Single fails unless stage one holds exactly one active adder.
			BallAdder adder = Active(Blocks.adderCont).Single();
			int balls = Balls.BallIngre;
			Blocks.WaveBlocks(); // touched while it slides a row down
			w.Step();
			// The trigger is fed one step after WaveBlocks starts the slide.
			EngineHost.Trigger(adder.gameObject, Ball);
			w.Step();
			Assert.Equal(balls + 1, Balls.BallIngre);
			Assert.False(adder.gameObject.activeSelf);
			// The +1 message is looked for in the screen text the World collects.
			Assert.Contains("plusBallMessage: +1", w.Screen);
			// placed again, it moves with the rows: a roll-up lifts it one row
			Blocks.CreateNewAdder(3, 4);
			// A block on the board gives BreakRollUp something to lift along with the adder.
			Blocks.CreateNewBlock(0, 0, 6, 5);
			Blocks.BreakRollUp(1);
			// The same adder object taken earlier is active again, so CreateNewAdder reused it
			// from the pool; placed with 4, the roll-up of 1 leaves it at row 3.
			Assert.True(adder.gameObject.activeSelf);
			Assert.Equal(3, adder.mapY);
		}
	}

	[Fact]
	public void G7_StarItemTouchedByABallGivesAStarAndLeavesTheSavedMap()
	{
		using (var w = new World())
		{
			w.InGame();
			FieldItemManager.Instance.CreateNewHolder(9, 3, 2); // 9: g_FieldItem.STAR, in the empty row 2
			ItemHolder star = FieldItemManager.Instance.itemCont.Last();
			DataManager.Instance.Save_userdata(); // as a wave saves the map with its item
			EngineHost.Trigger(star.coffee.gameObject, Ball);
			w.Step();
			// The star starts the count at 0 and makes it 1.
			Assert.Equal(1, Net_ST.I.INVEN_GEM);
			Assert.Contains("StarLabel: +1", w.Screen);
			Assert.False(star.coffee.gameObject.activeSelf);
			// After the pickup, entry 3 of the saved map's mapBlockGlood3 reads 0, so the star is
			// gone from the save made before it.
			Assert.Equal(0, JsonUtility.FromJson<UserData>(Net_ST.I.LOADTEXT("userData", "")).mapBlockGlood3[3]);
			BallManager.Instance.NextTurn(); // the next wave saves the map again
			// 120 steps for the next wave to run and save the map.
			w.Step(120);
			w.Restart();
			w.InGame();
			// After the relaunch no active item of kind 9 is loaded back.
			Assert.DoesNotContain(Active(FieldItemManager.Instance.itemCont), h => h.kind == 9);
			// a ball of power 1 shot straight up through a beam-X item: each block of its row loses 1, once per pass
			Blocks.CreateNewBlock(0, 0, 3, 9);
			Blocks.CreateNewBlock(0, 6, 3, 9);
			FieldItemManager.Instance.CreateNewHolder(1, 3, 3); // 1: g_FieldItem.BEAM_X, above the ball
			ItemHolder beam = FieldItemManager.Instance.itemCont.Last();
			// Shot from x 360 toward (360, 900), straight up through the beam item.
			w.Shoot(360, 900);
			// Waits up to 600 steps until the beam item is marked used.
			w.Until(() => beam.used, 600, "beam item passed");
			// Both row-3 blocks started at 9 and read 8, so each was hit by the beam once.
			Assert.Equal(new[] { 8, 8 }, Active(Blocks.blockCont).Where(h => h.mapY == 3).Select(h => h.Glood));
			// an item cleared by a roll-up while it slides down is reused and moves with the next wave
			FieldItemManager.Instance.CreateNewHolder(2, 5, 0);
			ItemHolder slid = FieldItemManager.Instance.itemCont.Last();
			FieldItemManager.Instance.WaveItems();
			w.Step();
			Blocks.BreakRollUp(1);
			// A roll-up during the slide clears the item.
			Assert.False(slid.gameObject.activeSelf);
			FieldItemManager.Instance.CreateNewHolder(2, 5, 4);
			// The next item placed reuses the same cleared object.
			Assert.True(slid.gameObject.activeSelf);
			FieldItemManager.Instance.WaveItems();
			// The wave moves the reused item from row 4 down to row 5.
			Assert.Equal(5, slid.mapY);
		}
	}

	[Fact]
	public void G8_ReturnButtonRecallsTheBallsAndStartsTheNextTurn()
	{
		using (var w = new World())
		{
			w.InGame();
			w.Shoot();
			// A few steps into the volley, so balls are still flying when Return is pressed.
			w.Step(5);
			Assert.Equal(Shooting, Balls.gameState);
			w.Press("Button_Return");
			// The stage is already 2 when Press returns, so the recall ends the turn and runs the
			// next wave at once.
			Assert.Equal(2, Stage);
			Assert.Equal(BeforeShoot, Balls.gameState);
			// All balls are recalled to the new aim point and stopped.
			Assert.Equal((Vector2)Ball.transform.localPosition, Balls.shootPoint);
			Assert.Equal(Vector2.zero, Ball.GetComponent<Rigidbody2D>().velocity);
		}
	}

	[Fact]
	public void G9_EndLineOffersAStarContinueThenTimesOutToGameOverAndRetry()
	{
		using (var w = new World())
		{
			w.InGame();
			// 10 gems, enough for one star continue.
			Net_ST.I.INVEN_GEM = 10;
			ToEndLine(w);
			// The title shows "(2/2)" the first time the end line is reached.
			Assert.Contains("(2/2)", w.Get<ContinueUI>("ContinueUI").titleLabel.text);
			// Price is half the stage, rounded by Mathf.RoundToInt, which rounds .5 to even: stage
			// 7 gives 3.5 and costs 4, stage 5 gives 2.5 and costs 2.
			int price = Mathf.RoundToInt(Stage / 2f);
			w.Press("Button_StarContinue");
			Assert.Equal(10 - price, Net_ST.I.INVEN_GEM);
			Assert.Null(w.Find("ContinueUI"));
			Assert.All(Active(Blocks.blockCont), h => Assert.True(h.mapY <= 5)); // rolled up 3 rows
			// At the second end line no continue is taken, so the screen times out on its own
			// within 700 steps.
			ToEndLine(w);
			w.Until(() => w.Find("GameOverUI") != null, 700, "time out");
			// The final score label and the saved weekly score both equal the stage reached.
			Assert.Equal(Stage.ToString(), w.Get<UILabel>("Label_FinalScore").text);
			Assert.Equal(Stage.ToString(), Net_ST.I.LOADTEXT("OFF_score_week", ""));
			w.Press("Button_Retry");
			Assert.Null(w.Find("GameOverUI"));
			// Retry starts a fresh round at stage 1 with its two blocks.
			Assert.Equal(1, Stage);
			Assert.Equal(2, Active(Blocks.blockCont).Count());
		}
	}

	[Fact]
	public void G10_ShotCutShortIsFiredAgainAndTheTurnsSaveIsResumed()
	{
		using (var w = new World())
		{
			w.InGame();
			w.Shoot();
			// A nonzero ShootY marks a volley in flight as saved for resuming.
			Assert.NotEqual(0f, PlayerPrefs.GetFloat("ShootY"));
			w.Restart(); // the app is killed mid-shot
			w.InGame(); // waits for the turn the resumed volley ends
			Assert.Equal(2, Stage);
			// The resumed volley ended its turn, so stage 2 is reached and ShootY is cleared.
			Assert.Equal(0f, PlayerPrefs.GetFloat("ShootY"));
			// A second relaunch must load the same board the resumed turn saved.
			string board = Board();
			w.Restart();
			w.InGame();
			Assert.Equal(board, Board());
		}
	}

	[Fact]
	public void G11_ItemIsPaidWithStarsAndDoublesTheBallsElsePoorPopup()
	{
		using (var w = new World())
		{
			w.InGame();
			// 30 gems: enough for the slot 2 item but not the 50 the ALL item costs.
			Net_ST.I.INVEN_GEM = 30;
			w.Press("Button_Item");
			int price = PlayerManager.Instance.GetItemPrice(1);
			// The price label of ItemSlot_2 shows GetItemPrice(1).
			Assert.Equal(price.ToString(), w.Find("ItemSlot_2").transform.Find("Label_Price").GetComponent<UILabel>().text);
			w.Press("ItemSlot_2");
			Assert.Equal(30 - price, Net_ST.I.INVEN_GEM);
			// The bought item doubles the balls to x2 and adds a second ball object; the item
			// popup closes after the purchase.
			Assert.Equal("x2", Balls.IngreLabel.text);
			Assert.Equal(2, Balls.balls.Count);
			Assert.Null(w.Find("ItemUseUI"));
			w.Press("Button_Item");
			w.Press("ItemSlot_4"); // ALL costs 50
			// The refused purchase opens a PopupOk popup and takes no gems.
			Assert.StartsWith("PopupOk", w.GamePopup.name);
			Assert.Equal(30 - price, Net_ST.I.INVEN_GEM);
		}
	}

	[Fact]
	public void G12_BallUpgradeRaisesLevelAndPriceAndIsKeptAfterRestart()
	{
		using (var w = new World())
		{
			w.InGame();
			Net_ST.I.INVEN_GEM = 120;
			w.Press("Button_Upgrade");
			UpgradeUI ui = w.Get<UpgradeUI>("UpgradeUI");
			// Level 0 costs 50; after one upgrade the level reads Lv.1 and the next price 100.
			Assert.Equal("50", ui.Prices[0].text);
			w.Press("UpgradeSlot_1");
			Assert.Equal("Lv.1", ui.Levels[0].text);
			Assert.Equal("100", ui.Prices[0].text);
			Assert.Equal(2, Balls.BallIngre);
			w.Press("Upgrade_Close");
			// 120 minus the 50 paid leaves 70.
			Assert.Equal(70, Net_ST.I.INVEN_GEM);
			w.Restart();
			w.InGame();
			// Level, ball count and gems are all read back after the relaunch.
			Assert.Equal(1, PlayerManager.Instance.ballUpgrade);
			Assert.Equal(2, Balls.BallIngre);
			Assert.Equal(70, Net_ST.I.INVEN_GEM);
		}
	}

	[Fact]
	public void G13_PauseFreezesTheBallsResumesAndGoesHome()
	{
		using (var w = new World())
		{
			w.InGame();
			w.Shoot();
			Transform ball = Ball.transform;
			// Pausing mid-volley opens the pause popup with a home option.
			w.Press("Button_Pause");
			Assert.StartsWith("PopupPause_hasMain", w.GamePopup.name);
			Vector3 at = ball.localPosition;
			// 30 steps while paused leave the ball where it was.
			w.Step(30);
			Assert.Equal(at, ball.localPosition);
			// Cancel closes the pause popup; within 3 steps the volley moves on.
			w.PressIn(w.GamePopup, "BtnCancel");
			w.Step(3);
			Assert.Equal(Shooting, Balls.gameState);
			Assert.NotEqual(at, ball.localPosition);
			w.Step(30);
			EngineHost.Background(12); // away mid-volley: the pause popup, and an interstitial on the way back
			Assert.True(ADManager.Instance.AdShow);
			w.Home();
			// Waits up to 120 steps for the main menu scene and its start button.
			w.Until(() => SceneController.GetInstance().CurrentScene == SceneController.SceneList.MainMenu && w.Find("Show_Tutorial") != null, 120, "home");
			w.ToReady();
			w.Press("Show_Tutorial");
			// Starting again resumes the volley cut short at HOME, seen as the ball rising above y
			// 50.
			w.Until(() => !SceneController.IsLoading && Ball.transform.localPosition.y > 50, 300, "the volley cut short at HOME fired again");
		}
	}

	[Fact]
	public void G14_FastButtonCyclesTheTimeScale()
	{
		using (var w = new World())
		{
			w.InGame();
			// Each press moves the time scale 1 to 2 to 3 and back to 1; the button sprite
			// follows, shown here as speed_2.
			w.Press("Button_Fast");
			Assert.Equal(2f, Time.timeScale);
			Assert.Equal("speed_2", w.Find("Button_Fast").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			w.Press("Button_Fast");
			Assert.Equal(3f, Time.timeScale);
			w.Press("Button_Fast");
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void G15_StarCounterShowsTheGemsAndOpensTheShopOnline()
	{
		// This test uses an online World, unlike the others in this class.
		using (var w = new World(online: true))
		{
			w.InGame();
			int gems = Net_ST.I.INVEN_GEM;
			PlayerManager.Instance.AddStar(7);
			// The star counter catches up to the old count plus 7 within 300 steps.
			w.Until(() => w.Get<UILabel>("Label_Star").text == (gems + 7).ToString(), 300, "star counter");
			w.Press("Button_StarShop");
			Assert.StartsWith("PopupShop", w.GamePopup.name);
			// While the shop popup is open the ball manager is in its ANIMATION_PLAY state.
			Assert.Equal(BallManager.GAME_STATE.ANIMATION_PLAY, Balls.gameState);
		}
	}

	[Fact]
	public void G16_BackgroundsArePickedAndMusicFollowsTheOption()
	{
		using (var w = new World())
		{
			MainBGUI menu = w.Get<MainBGUI>("Background");
			// The menu background file is BGname at the bgKind index plus ".spb", and its music
			// plays.
			Assert.Equal(menu.BGname[PlayerManager.Instance.bgKind] + ".spb", menu.main.m_spriteFile);
			Assert.True(menu.GetComponent<AudioSource>().isPlaying);
			w.InGame();
			BGCollecter bg = w.Get<BGCollecter>("BackGround");
			AudioSource music = bg.GetComponent<AudioSource>();
			// The in-game sprite number is bgKind plus 1, and the music loops.
			Assert.Equal("bg_ingame_" + (PlayerManager.Instance.bgKind + 1), bg.paper.sprite.name);
			Assert.True(music.isPlaying && music.loop);
			// Turning OPTION_BGM off stops the music within one step, and turning it on plays it
			// again.
			STD.I.OPTION_BGM = false;
			w.Step();
			Assert.False(music.isPlaying);
			STD.I.OPTION_BGM = true;
			w.Step();
			Assert.True(music.isPlaying);
			w.Home(); // HOME loads the scene again
			w.Until(() => w.Find("Background") != null, 120, "home");
			w.Step();
			// The names checked after HOME are fixed ones, not worked out from bgKind.
			Assert.Equal("bg_2.spb", w.Get<MainBGUI>("Background").main.m_spriteFile);
			w.InGame();
			Assert.Equal("bg_ingame_2", w.Get<BGCollecter>("BackGround").paper.sprite.name);
		}
	}

	[Fact]
	public void G17_EyeCatchSwitchesTheRootsAndDestroysItself()
	{
		using (var w = new World())
		{
			w.InGame();
			w.Home();
			// Waits up to 120 steps for the menu root with the eye-catch clone already destroyed.
			w.Until(() => w.Find("MainUI") != null && w.Find("PopupEyeCatch(Clone)") == null, 120, "menu, eye-catch gone");
			// Going home removes the game root.
			Assert.Null(w.Find("InGameUI"));
			w.ToReady();
			w.Press("Show_Tutorial");
			w.Until(() => !SceneController.IsLoading, 120, "eye-catch gone");
			// After the eye-catch is gone, the scene is InGame, the menu root is removed and the
			// game root exists.
			Assert.Equal(SceneController.SceneList.InGame, SceneController.GetInstance().CurrentScene);
			Assert.Null(w.Find("MainUI"));
			Assert.NotNull(w.Find("InGameUI"));
		}
	}
}
