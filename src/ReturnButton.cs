using UnityEngine;

public class ReturnButton : MonoBehaviour
{
	float buttonTerm;	// 공들을 되돌리려는 버튼을 연타하면 에러가 나지만 이렇게 연타차단 하면 안에러 나게 만듬(오류 제거를 위해 코드수정 X)
	public void DoYourJob()
	{
		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.ANIMATION_PLAY)
			return;

		if(buttonTerm <= 0)
		{
			Singleton<BallManager>.Instance.ReturnAllBall();
			// Allows one return per second; Update keeps counting down below zero.
			buttonTerm = 1;
		}
	}

	void Update()
	{
		buttonTerm -= Time.deltaTime;
	}
}
