// Stand-in for the Facebook Audience Network native-ad wrapper for NGUI. Attach hands the
// placement to the cover, which shows no ad.
using UnityEngine;

public class FbNativeAdCoverNgui : MonoBehaviour
{
    public string placementName;        // the placement attached, shown nowhere
}

public static class FbNativeAdObject
{
    public static void Attach<T>(T _cover, string _placementName) where T : MonoBehaviour
    {
        FbNativeAdCoverNgui cover = _cover as FbNativeAdCoverNgui;
        if (cover != null)
            cover.placementName = _placementName;
        Debug.Log("[FbNativeAd] attached: " + _placementName);
    }
}
