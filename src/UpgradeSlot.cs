/*
 * Buys one of four upgrades by kind 1 to 4, each capped by a GlobalDefines maximum and priced at
 * GetUpgradePrice(kind−1). Payment comes from UImama.upgradeStar, not from the gem balance. A
 * shortfall shows PoorPopup and returns before the achievement check and the refresh. Only kind 1
 * also calls BallManager.BallUpgrade.
 */
using UnityEngine;

public class UpgradeSlot : MonoBehaviour
{
	public int kind;
	public PopupClose close;
	public UpgradeUI UImama;

	public void DoYourJob()
	{
		switch (kind)
		{
			case 1:
				if (Singleton<PlayerManager>.Instance.ballUpgrade < GlobalDefines.g_UpgradeBallMax)
				{

					// Example: upgradeStar 10 and price 4 leave 6; price 12 shows the poor popup.
					if (UImama.upgradeStar >= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1))
						UImama.upgradeStar -= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1);
					else
					{
						// 별이 모자라므로 업글을 못함
						UImama.PopPa.PoorPopup();
						return;
					}

					Singleton<BallManager>.Instance.BallUpgrade();
					Singleton<PlayerManager>.Instance.ballUpgrade++;
				}
				break;
			case 2:
				if (Singleton<PlayerManager>.Instance.beamXUpgrade < GlobalDefines.g_UpgradeBeamXMax)
				{

					if (UImama.upgradeStar >= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1))
						UImama.upgradeStar -= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1);
					else
					{
						// 별이 모자라므로 업글을 못함
						UImama.PopPa.PoorPopup();
						return;
					}

					Singleton<PlayerManager>.Instance.beamXUpgrade++;
				}
				break;
			case 3:
				if (Singleton<PlayerManager>.Instance.beamYUpgrade < GlobalDefines.g_UpgradeBeamYMax)
				{

					if (UImama.upgradeStar >= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1))
						UImama.upgradeStar -= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1);
					else
					{
						// 별이 모자라므로 업글을 못함
						UImama.PopPa.PoorPopup();
						return;
					}

					Singleton<PlayerManager>.Instance.beamYUpgrade++;
				}
				break;
			case 4:
				if (Singleton<PlayerManager>.Instance.beamCrossUpgrade < GlobalDefines.g_UpgradeBeamCrossMax)
				{
					if (UImama.upgradeStar >= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1))
						UImama.upgradeStar -= Singleton<PlayerManager>.Instance.GetUpgradePrice(kind - 1);
					else
					{
						// 별이 모자라므로 업글을 못함
						UImama.PopPa.PoorPopup();
						return;
					}

					Singleton<PlayerManager>.Instance.beamCrossUpgrade++;
				}
				break;
		}

		// Also runs when the upgrade is already at its cap or the kind matches no case.
		Singleton<PlayerManager>.Instance.UpgradeAchieveCheck();

		UImama.UIRefresh();
	}
}
