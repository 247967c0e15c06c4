/*
 * Shows the gem balance each frame at x = 330 + 25 per digit, so 1500 gives 430. OpenShop works
 * only when connected and in BALL_SPAWN. It then sets ANIMATION_PLAY and shopState HOME before
 * opening the shop popup.
 */
using UnityEngine;

public class StarUI : MonoBehaviour
{
	public UILabel starText;

	public PopupParent PopPa;

	void Start()
	{
		starText.text = Net_ST.I.INVEN_GEM.ToString();
	}

	void Update()
	{
		starText.text = Net_ST.I.INVEN_GEM.ToString();

		int cnt = 0;
		int star = Net_ST.I.INVEN_GEM;

		while (star > 0)
		{
			star /= 10;
			cnt++;
		}

		starText.transform.localPosition = new Vector3(330 + cnt * 25, starText.transform.localPosition.y);
	}

	public void OpenShop()
	{
		if (Net_ST.I.IsConnect() == false)
		{
			return;
		}

		if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.BALL_SPAWN)
		{
			Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;
			Singleton<PlayerManager>.Instance.shopState = (int)ShopState.HOME;

			PopPa.ShopLitePopup();
		}
	}
}
