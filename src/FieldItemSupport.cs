/*
 * Passes its inspector-assigned prefabs and label parent to the FieldItemManager singleton on
 * Start, makes its own transform the item parent, then sets inited for GameManager to poll.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldItemSupport : MonoBehaviour
{
    public List<GameObject> Samples;
    public GameObject holderSample;
    public GameObject starEffectSample;
    public GameObject starLabelSample;
    public Transform starLabelParent;

    public bool inited;

    // Use this for initialization
    void Start()
    {
        Singleton<FieldItemManager>.Instance.Samples = Samples;
        Singleton<FieldItemManager>.Instance.holderSample = holderSample;
        Singleton<FieldItemManager>.Instance.starEffectSample = starEffectSample;
        Singleton<FieldItemManager>.Instance.starLabelSample = starLabelSample;
        Singleton<FieldItemManager>.Instance.starLabelParent = starLabelParent;
        Singleton<FieldItemManager>.Instance.itemParent = transform;
        // Set last, so GameManager cannot start the game before these references are in place.
        inited = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
