/// <summary>
/// Full-screen notice banner of the start-up flow. Closing it (OK, Close, the shadow or the back
/// key) calls the sender's method with the return string, which lets the flow go on.
/// </summary>
public class ScriptPopupBannerBig : ScriptPopupClosing
{
}
