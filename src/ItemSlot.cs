/*
 * Buys and applies one of four items, numbered 1 to 4 by kind and priced at index kind−1. Gems are
 * deducted before the effect runs. A short balance shows PoorPopup and stops. Kind 2 is refused
 * once multiplyUsed is set. After the effect, the use is recorded, player data is saved, the
 * prices are refreshed and the popup is closed.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	public int kind;
	public PopupClose close;
	public ItemUseUI UImama;
	public void DoYourJob()
	{
		if (kind == 2 && Singleton<BallManager>.Instance.multiplyUsed)
		{
			return;
		}

		if (Net_ST.I.INVEN_GEM >= Singleton<PlayerManager>.Instance.GetItemPrice(kind - 1))
			Singleton<PlayerManager>.Instance.AddStar(-Singleton<PlayerManager>.Instance.GetItemPrice(kind - 1));
		else
		{
			// 별이 모자라므로 아이템을 못삼
			UImama.PopPa.PoorPopup();
			return;
		}

		switch (kind)
		{
			case 1:
				Singleton<BlockManager>.Instance.BreakBlockRandom(5);
				break;
			case 2:
				Singleton<BallManager>.Instance.MultiplyBallIngre(2);
				break;
			case 3:
				Singleton<BlockManager>.Instance.BreakRollUp(1);
				break;
			case 4:
				Singleton<BlockManager>.Instance.BreakBlockAll();
				break;
		}
		Singleton<PlayerManager>.Instance.UseItem(kind - 1);
		Singleton<DataManager>.Instance.Save_playerData();

		UImama.UIRefresh();
		close.DoYourJob();
	}
}
