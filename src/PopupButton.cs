/*
 * Opens its popup only in BALL_SPAWN, then sets ANIMATION_PLAY so other in-game buttons ignore
 * presses until PopupClose sets BALL_SPAWN again.
 */
using UnityEngine;

public class PopupButton : MonoBehaviour
{
	public GameObject Popup;
	public void DoYourJob()
	{
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
		{
			return;
		}

		// Spawan, Ready / Move 일 때만 작동함
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.BALL_SPAWN)
		{
			Popup.SetActive(true);

			Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;
		}
	}
}
