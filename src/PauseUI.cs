/*
 * Enabling the pause popup opens PopupParent's dialog and stops all balls. Disabling it restores
 * BallManager.gameState from saveState. It either resumes the balls or, when PopupParent's home
 * callback has set sceneMoved, stops BallManager's coroutines and clears shootFreeze. CallBack
 * acts on the text before the first '|'.
 */
using UnityEngine;

public class PauseUI : MonoBehaviour
{
	[System.NonSerialized]public int saveState;

	public PopupParent popPa;

	public bool sceneMoved = false;

	void OnEnable()
	{
		popPa.PausePopupHasMain();
		Singleton<BallManager>.Instance.StopAllBall();
	}

	void OnDisable()
	{
		// Skips the whole restore when the BallManager instance is null.
		if(Singleton<BallManager>.Instance != null)
		{
			if(sceneMoved == false)
				Singleton<BallManager>.Instance.PlayAllBall();
			else
			{
				Singleton<BallManager>.Instance.StopAllCoroutines();
				Singleton<BallManager>.Instance.shootFreeze = false;
			}

			Debug.Log(saveState);

			Singleton<BallManager>.Instance.gameState = saveState;
		}
	}

	public void GoHome()
	{
	}


    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        string _key = _type.Split('|')[0];
        switch (_key)
        {
            case "ok_홈으로":
            {
                SceneController.GetInstance().SwitchSceneWithEyeCatch(transform, SceneController.SceneList.MainMenu, null);
            } break;
            case "ok_게임종료":
            {
                Net_ST.I.Exit();
                Application.Quit();
            } break;
            case "ok_일시정지취소":
            {
                gameObject.SetActive(false);
            } break;
            case "ok_게임종료취소":
            {

            } break;
        }
    }
}
