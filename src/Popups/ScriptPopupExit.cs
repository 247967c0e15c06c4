/// <summary>
/// Exit dialog (prefab PopupExit). It is ScriptPopupPause under the name the callers use: the same
/// POPUP_TYPE and init_yes_no; OTHERS is the recommended-games form with the other-apps list.
/// </summary>
public class ScriptPopupExit : ScriptPopupPause
{
}
