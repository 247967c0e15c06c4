/*
 * The item panel fills its price labels on enable. Each frame it shows the gem balance, shifted
 * right by its digit count. Disabling the panel hides the info panel.
 */
using UnityEngine;

public class ItemUseUI : MonoBehaviour
{
	public UILabel nowStar;
	public UILabel[] Prices;

	public PopupParent PopPa;

	public GameObject ItemInfo;

	void OnEnable()
	{
		UIRefresh();
	}

	public void UIRefresh()
	{
		for (int i=0; i<Prices.Length; i++)
		{
			Prices[i].text = Singleton<PlayerManager>.Instance.GetItemPrice(i).ToString();
		}
	}

	void Update()
	{
		nowStar.text = Net_ST.I.INVEN_GEM.ToString();

		int cnt = 0;
		int star = Net_ST.I.INVEN_GEM;
		
		// Counts digits: 250 gives 3, so x = 84; a balance of 0 gives x = 0.
		while (star > 0)
		{
			star /= 10;
			cnt++;
		}
		
		nowStar.transform.localPosition = new Vector3( cnt * 28, nowStar.transform.localPosition.y);
	}

	public void InfoClick()
	{
		ItemInfo.SetActive(true);
	}

	void OnDisable()
	{
		ItemInfo.SetActive(false);
	}
}
