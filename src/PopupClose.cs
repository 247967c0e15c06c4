/*
 * Closes the target popup. It turns ANIMATION_PLAY back into BALL_SPAWN, restores a zero timeScale
 * to 1 and hides the target. Update lets the back key do the same while in ANIMATION_PLAY.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour
{
	public GameObject target;

	public void DoYourJob()
	{
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
		{
			Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.BALL_SPAWN;
		}

		if (Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}

		target.SetActive(false);
	}

	void Update()
	{
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
		{
			if (STM.I.Is_PRESS_BACK(this))
			{
				DoYourJob();
			}
		}
    }
}
