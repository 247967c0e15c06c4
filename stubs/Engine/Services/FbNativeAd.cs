// Stand-in for the Facebook Audience Network native-ad wrapper for NGUI. Attach logs the
// placement; the cover shows no ad.
using UnityEngine;

public class FbNativeAdCoverNgui : MonoBehaviour { }

public static class FbNativeAdObject
{
    public static void Attach<T>(T _cover, string _placementName) where T : MonoBehaviour
    {
        Debug.Log("[FbNativeAd] attached: " + _placementName);
    }
}
