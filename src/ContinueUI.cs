/*
 * Runs a countdown that offers the player one more try after a loss. When enabled with
 * useReattackChance at 0, it shows an interstitial ad, switches straight to gameOverUI and hides
 * itself. Otherwise it sets up the star button, the video button and the title, and Update counts
 * retryTime down while none of the three pause flags is set. At 0.5 it hands off to gameOverUI.
 * StarReattack pays in stars and VideoSuccess resumes after a reward video; both call
 * BallManager.ReAttak and hide this object, while PopupParent's callbacks clear gameExitPause and
 * poorPause.
 */
using UnityEngine;

public class ContinueUI : MonoBehaviour
{
	float				retryTime;

	public UILabel		retryLabel;
	int					nowCount;

	public GameObject	gameOverUI;
	public GameObject	starButton;
	public GameObject	watchButton;
	public UILabel		starPrice;

	public UILabel		titleLabel;

	public PopupParent	PopPa;

	[System.NonSerialized] public bool pause = false;
	[System.NonSerialized] public bool gameExitPause = false;
	public bool			poorPause = false;

	bool showIntersitial = false;

	void OnEnable()
	{
		showIntersitial = false;

		// 10.9 floors to 10 for the first number shown; the label reaches 0 below 1.0 and the
		// offer ends at 0.5.
		retryTime = 10.9f;
        pause = false;

		watchButton.SetActive(true);
		// Both buttons go back to their side-by-side spots, because an earlier showing may have
		// hidden the star button and centred the video button.
		watchButton.transform.localPosition = new Vector3(100, watchButton.transform.localPosition.y);
		
		starButton.SetActive(true);
		starButton.transform.localPosition = new Vector3(-100, starButton.transform.localPosition.y);

		if ( Singleton<PlayerManager>.Instance.useReattackChance == 0)
		{ 
			#region ADMOB
			Singleton<ADManager>.Instance.IntersitialAd("게임 종료");
			#endregion

			gameOverUI.SetActive(true);
			gameObject.SetActive(false);
			return;
		}

		if (Net_ST.I.IsConnect() == false)
		{
            // The price is half the stage, rounded by Mathf.RoundToInt, which rounds .5 to even:
            // stage 7 gives 4, stage 5 gives 2.
            int needPrice = Mathf.RoundToInt(Singleton<BlockManager>.Instance.stage / 2f);
            if(Net_ST.I.INVEN_GEM < needPrice)
            {
                starButton.SetActive(false);
                watchButton.transform.localPosition = new Vector3(0, watchButton.transform.localPosition.y);
            }
        }

		titleLabel.text = STM.I.Trans("Continue") + "? (" + Singleton<PlayerManager>.Instance.useReattackChance + "/2)";
		starPrice.text = string.Empty + Mathf.RoundToInt(Singleton<BlockManager>.Instance.stage / 2f);

		if ( STD.I.PLAYING_STAGE != "1")
		{
			// The PLAYING_STAGE write waits until the next Update.
			resetStage = true;
		}
	}

	bool resetStage = false;

	void Update ()
	{
		if (resetStage)
		{
			resetStage = false;
			STD.I.PLAYING_STAGE = "1";
		}

		// Setting ANIMATION_PLAY every frame makes PauseButton, PopupButton and StarUI.OpenShop
		// ignore presses while this is open.
		Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;

		if (!pause && !gameExitPause && !poorPause)
		{
			retryTime -= Time.deltaTime;
			// The label grows by half a unit per second and snaps back to scale 1 each time the
			// shown number changes.
			retryLabel.transform.localScale += new Vector3(1, 1, 0) * Time.deltaTime / 2;

			if (Mathf.FloorToInt(retryTime) != nowCount)
			{
				nowCount = Mathf.FloorToInt(retryTime);
				retryLabel.text = nowCount.ToString();
				retryLabel.transform.localScale = Vector3.one;
			}

			if (retryTime <= 0.5f)
			{
                pause = true;
				#region ADMOB
				Singleton<ADManager>.Instance.IntersitialAd( "게임 종료" );
                #endregion
                gameOverUI.SetActive(true);
				gameObject.SetActive(false);
			} 
        }

        if (!poorPause && Input.GetKeyUp(KeyCode.Escape))
        {
            if (!gameExitPause)
            {
                PopPa.PausePopup();
            }
            // The first Escape opens the pause popup and sets the flag; the next press only clears
            // it.
            gameExitPause = !gameExitPause;
        }
    }

	public void CountFast()
	{
		retryTime--;
	}

	public void StarReattack()
	{
		int needPrice = Mathf.RoundToInt(Singleton<BlockManager>.Instance.stage / 2f);
		// When stars run short, poorPause freezes the countdown until a PopupParent shop or cancel
		// callback clears it.
		if (Net_ST.I.INVEN_GEM >= needPrice)
		{
			Singleton<PlayerManager>.Instance.AddStar(-needPrice);
			Singleton<BallManager>.Instance.ReAttak();
			gameObject.SetActive(false);
		}
		else
		{
			poorPause = true;
			PopPa.PoorPopup();
		}
	}

	#region ADMOB
	public void ReAttack()
	{
		if (Net_ST.I.IsConnect() == false)
		{
			return;
		}

		// pause holds the countdown while the video plays; VideoFalse releases it.
		pause = true;

		VideoCallback SuccessCB = new VideoCallback(VideoSuccess);
		VideoCallback FailedCB = new VideoCallback(VideoFalse);

		Singleton<ADManager>.Instance.RewardVideoAd(PopPa.transform, SuccessCB, FailedCB, "이어하기");
	}

	public void VideoSuccess()
	{
		Singleton<BallManager>.Instance.ReAttak();
		gameObject.SetActive(false);
	}

	public void VideoFalse()
	{
		pause = false;
	}
	#endregion
}
