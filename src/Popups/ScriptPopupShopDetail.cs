using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Package detail popup opened over the shop (ScriptPopupShopLite.ShopDetail_Pakage): the
/// package's name, its contents (each non-zero buy_gem, buy_gold, buy_heart) and its price, taken
/// as the shop row takes it: the first non-zero of buy_gem, buy_gold, buy_heart.
/// </summary>
public class ScriptPopupShopDetail : ScriptPopupClosing
{
	public GameObject m_nameLabel;

	public GameObject m_contentsLabel;

	public GameObject m_priceLabel;

	/// <summary>
	/// _parent and _priceDb are not read; the package row holds everything shown.
	/// </summary>
	public void InvenDetail_Init(GameObject _parent, JsonData _package, Dictionary<int, JsonData> _priceDb)
	{
		string contents = string.Empty;
		int price = 0;
		string[] keys = new string[] { "buy_gem", "buy_gold", "buy_heart" };
		string[] names = new string[] { "별", "골드", "하트" };
		for (int i = 0; i < keys.Length; i++)
		{
			int count = (int)_package[keys[i]];
			if (count > 0)
			{
				contents += ((contents.Length > 0) ? "\n" : string.Empty) + names[i] + " x" + count;
				price = (price > 0) ? price : count;
			}
		}
		this.m_nameLabel.GetComponent<UILabel>().text = (string)_package["name"];
		this.m_contentsLabel.GetComponent<UILabel>().text = contents;
		this.m_priceLabel.GetComponent<UILabel>().text = price.ToString();
	}
}
