using UnityEngine;

/// <summary>
/// Store-rating prompt. The rate button opens the platform's store page (GlobalDefines' shop
/// links) and stops the prompt for good; closing it any way calls the sender's method with the
/// return string.
/// </summary>
public class ScriptPopupFiveStar : ScriptPopupClosing
{
	/// <summary>
	/// iPhone gets the App Store page, every other platform the Play Store page. The stored "end"
	/// makes SceneMain.Show_FiveStar skip the prompt from then on.
	/// </summary>
	public void Click_Rate()
	{
		if (this.m_UI_SATATE != ScriptPopupClosing.UI_STATE.READY_TOUCH)
		{
			return;
		}
		Application.OpenURL((Application.platform == RuntimePlatform.IPhonePlayer) ? GlobalDefines.g_AppleShopLink : GlobalDefines.g_GoogleShopLink);
		Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "end");
		this.Close();
	}
}
