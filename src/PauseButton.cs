/*
 * Opens the pause popup from the button, the back key or a move to the background, but only when
 * the state is not ANIMATION_PLAY. The previous state is kept in PauseUI.saveState, which restores
 * it on disable. The component also times how long the app stays in the background. When focus
 * returns after more than 10 seconds, it shows an interstitial, unless ADManager.AdShow is set, in
 * which case it only clears that flag.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public GameObject Popup;

	public PauseUI UImama;

	 bool losing;
	 float losingTimer;
	 float lostAt;

	public void DoYourJob()
	{
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
		{
			return;
		}

		// Spawan, Ready / Move 일 때만 작동함
		Popup.SetActive(true);

		if (Singleton<BallManager>.Instance.gameState != BallManager.GAME_STATE.ANIMATION_PLAY)
		{
			UImama.saveState = Singleton<BallManager>.Instance.gameState;
		}

		Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;
	}

	void Update()
	{
		if(Singleton<BallManager>.Instance.gameState != BallManager.GAME_STATE.ANIMATION_PLAY)
			if (STM.I.Is_PRESS_BACK(this))
			{
				// Spawan, Ready / Move 일 때만 작동함
				Popup.SetActive(true);

				if (Singleton<BallManager>.Instance.gameState != BallManager.GAME_STATE.ANIMATION_PLAY)
				{
					UImama.saveState = Singleton<BallManager>.Instance.gameState;
				}

				Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;
			}
    }

	void OnApplicationPause(bool pauseStatus)
    {
		// All of the app pause and focus handling is skipped in the Windows editor.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			return;
		}

		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
			return;

		if (pauseStatus)
		{
			// Starts timing the time in the background until focus returns; no frame runs there.
			losing = true;
			lostAt = Time.realtimeSinceStartup;
			DoYourJob();
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			return;
		}

		if (losing)
		{
			// Example: paused at 100 s and focused at 115 s gives 15, which passes the 10-second
			// check.
			losingTimer = Time.realtimeSinceStartup - lostAt;
		}

		if (losingTimer > 10 && Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY && hasFocus)
		{
			if ( Singleton<ADManager>.Instance.AdShow == true)
			{
				Singleton<ADManager>.Instance.AdShow = false;
				return;
			}
			Singleton<ADManager>.Instance.IntersitialAd("백그라운드 복귀");
		}

		// Resets on every focus event, so one absence is counted only once.
		losing = false;
		losingTimer = 0;
	}
}
