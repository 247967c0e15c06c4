using UnityEngine;

public class AdControlUI : MonoBehaviour {
    public FbNativeAdCoverNgui adcover;
	// Use this for initialization
	void Start () {
        // Attaches the Facebook native ad to this NGUI cover.
        FbNativeAdObject.Attach<FbNativeAdCoverNgui>(adcover, "페이스북 배너 인게임");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
