/*
 * Hands the inspector-assigned prefabs, colours, sprites, sounds, score label and start stage to
 * the shared BlockManager singleton in Start, then sets inited, which GameManager polls before
 * starting the game. When no triangle sprites were assigned, they are loaded from Resources first,
 * so BlockManager receives a sized triangle array in that case too.
 */
using UnityEngine;

public class BlockSupport : MonoBehaviour
{
    public GameObject holderSample;
    public GameObject adderSample;
    public GameObject beamSample;
    public GameObject bellSample;
    public GameObject boomSample;
    public GameObject[] blockSamples;
    public Color[] stepColor;
    public Sprite[] triSprite;
    public Sprite[] triShadow;

    public AudioClip[] blockBells;

    public UILabel scoreText;

    public GameObject clearEffect;
    public GameObject nuRecordEffect;


    public int startStage;

    public bool inited;

    // Use this for initialization
    void Start()
    {
        Singleton<BlockManager>.Instance.holderSample = holderSample;
        Singleton<BlockManager>.Instance.adderSample = adderSample;
        Singleton<BlockManager>.Instance.beamSample = beamSample;
        Singleton<BlockManager>.Instance.bellSample = bellSample;
        Singleton<BlockManager>.Instance.boomSample = boomSample;
        Singleton<BlockManager>.Instance.stepColor = stepColor;
        Singleton<BlockManager>.Instance.blockSamples = blockSamples;
        if (triSprite == null || triSprite.Length == 0)
        {
            // Has to run before the triSprite hand-off below, otherwise BlockManager would receive
            // the empty or null array.
            TriSpriteResourceLoad();
        }
        Singleton<BlockManager>.Instance.triSprite = this.triSprite;
        Singleton<BlockManager>.Instance.triShadow = this.triShadow;

        Singleton<BlockManager>.Instance.blockBells = blockBells;

        Singleton<BlockManager>.Instance.scoreText = scoreText;

        Singleton<BlockManager>.Instance.startStage = startStage;

        Singleton<BlockManager>.Instance.clearEffect = clearEffect;
        Singleton<BlockManager>.Instance.nuRecordEffect = nuRecordEffect;

        // This object's transform becomes BlockManager's blockParent.
        Singleton<BlockManager>.Instance.blockParent = transform;

        inited = true;
    }

    void TriSpriteResourceLoad()
    {
        // Four triangle variants for every colour type; the array is indexed as variant + colour *
        // 4.
        triSprite = new Sprite[4 * GlobalDefines.g_BlockColorType];

        string filename;
        string path = "Image/block_tri_";
        
        for (int triIdx = 0; triIdx < 4; triIdx++)
        {
            for (int typeIdx = 0; typeIdx < GlobalDefines.g_BlockColorType; typeIdx++)
            {
                filename = (typeIdx + 1).ToString() + "_";

                switch (triIdx)
                {
                    case 0: filename += "a"; break;
                    case 1: filename += "b"; break;
                    case 2: filename += "c"; break;
                    case 3: filename += "d"; break;
                }

                // Example: colour index 2 with variant index 2 loads "Image/block_tri_3_c" into
                // slot 2 + 2 * 4 = 10. A resource that is not found leaves a null entry.
                triSprite[triIdx + (typeIdx * 4)] = Resources.Load<Sprite>(path + filename);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
