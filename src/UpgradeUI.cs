using UnityEngine;

/// <summary>
/// The upgrade panel (ball, beam X, beam Y, cross). UpgradeSlot pays from upgradeStar, the stars
/// taken when the panel opens; closing the panel saves the levels and the stars spent.
/// </summary>
public class UpgradeUI : MonoBehaviour
{
	public UILabel nowStar;
	public UILabel[] Prices;
	public UILabel[] Levels;

	public PopupParent PopPa;

	public int upgradeStar;

	void OnEnable()
	{
		upgradeStar = Net_ST.I.INVEN_GEM;
		UIRefresh();
	}

	public void UIRefresh()
	{
		PlayerManager player = Singleton<PlayerManager>.Instance;
		int[] levels = { player.ballUpgrade, player.beamXUpgrade, player.beamYUpgrade, player.beamCrossUpgrade };

		for (int i = 0; i < Prices.Length; i++)
		{
			// -1 means the upgrade is at its cap.
			int price = player.GetUpgradePrice(i);
			Prices[i].text = price < 0 ? "MAX" : price.ToString();
		}
		for (int i = 0; i < Levels.Length; i++)
		{
			Levels[i].text = "Lv." + levels[i];
		}
		nowStar.text = upgradeStar.ToString();
	}

	void OnDisable()
	{
		// Only a purchase spends stars, so an unchanged count has nothing to save.
		if (upgradeStar != Net_ST.I.INVEN_GEM)
		{
			// A negative pay: UpgradeSave stores INVEN_GEM + pay, the stars left.
			Singleton<PlayerManager>.Instance.UpgradeSave(upgradeStar - Net_ST.I.INVEN_GEM);
		}
	}
}
