/*
 * Pools the item holders placed on the block grid: holders are reused when inactive, created from
 * holderSample otherwise, and moved, hidden or destroyed in bulk as the field shifts, lines break
 * or the game ends. Deactivation is how an item leaves play, and only GameOver destroys the
 * objects and empties the list. GameStart must run before the other methods, because it creates
 * itemCont. Prefabs and parents are assigned from outside, by FieldItemSupport.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldItemManager : Singleton<FieldItemManager>
{
    public List<GameObject> Samples;
    public GameObject holderSample;
    public GameObject starEffectSample;
    public GameObject starLabelSample;

    [System.NonSerialized]
    public List<ItemHolder> itemCont;

    public Transform itemParent;
    public Transform starLabelParent;

    // Use this for initialization
    void Start()
    {

    }

    public void GameStart()
    {
        // Clearing only drops the references; objects already in the scene are not destroyed here.
        if (itemCont == null)
        {
            itemCont = new List<ItemHolder>();
        }
        else
        {
            itemCont.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only active holders move; inactive ones stay where they were until they are reused.
    /// </summary>
    public void WaveItems()
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (itemCont[i].gameObject.activeInHierarchy)
            {
                itemCont[i].MoveDown();
            }
        }
    }

    public void WaveItems(int _xpos, int _ypos)
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (itemCont[i].gameObject.activeInHierarchy)
            {
                itemCont[i].MovePos(_xpos, _ypos);
            }
        }
    }

    public void BreakHorizonLine(int _start, int _end)
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            // The row range is inclusive on both ends: with _start 2 and _end 4, holders on rows
            // 2, 3 and 4 are hidden.
            if (itemCont[i].gameObject.activeInHierarchy &&
                _start <= itemCont[i].mapY &&
                itemCont[i].mapY <= _end)
            {
                itemCont[i].gameObject.SetActive(false);
            }
        }
    }

    public void CreateStarEffect(Vector3 _position, int _starValue = 0, float _starScale = 1.0f)
    {
        GameObject newObj = GameObject.Instantiate(starEffectSample) as GameObject;
        newObj.transform.parent = itemParent;
        // Scale is 100 * _starScale on x and y, so 0.5 gives 50; z is 0 from the two-argument
        // Vector3.
        newObj.transform.localScale = new Vector3(100.0f, 100.0f) * _starScale;
        newObj.transform.localPosition = _position;
        newObj.name = "Stars";

        // A zero value shows the effect without a label.
        if (_starValue == 0)
            return;

        newObj = GameObject.Instantiate(starLabelSample) as GameObject;
        newObj.transform.parent = starLabelParent;
        newObj.transform.localScale = new Vector3(1, 1);
        // The label is placed at the origin of starLabelParent, not at _position.
        newObj.transform.localPosition = Vector3.zero;
        newObj.name = "StarLabel";
        newObj.GetComponent<UILabel>().text = "+" + _starValue.ToString();
    }

    public void CreateNewHolder(int _kind, int _xPoint, int _yPoint)
    {
        bool newMake = false;
        GameObject childObj = null;
        ItemHolder holder = null;
        // Takes the first inactive holder, so pooled objects are reused in list order.
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (itemCont[i].gameObject.activeInHierarchy == false)
            {
                childObj = itemCont[i].gameObject;
                holder = itemCont[i];
                childObj.SetActive(true);
                childObj.transform.localScale = new Vector3(100.0f, 100.0f);
                // Grid position is g_BlockStartX + _xPoint * g_BlockTermX and likewise for y, so
                // cell 3 lies three column steps from the start.
                childObj.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + (_xPoint * GlobalDefines.g_BlockTermX), GlobalDefines.g_BlockStartY + (_yPoint * GlobalDefines.g_BlockTermY));
                newMake = true;
                break;
            }
        }

        if (!newMake)
        {
            childObj = GameObject.Instantiate(holderSample) as GameObject;
            childObj.transform.parent = itemParent;
            childObj.transform.localScale = new Vector3(100.0f, 100.0f);
            childObj.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + (_xPoint * GlobalDefines.g_BlockTermX), GlobalDefines.g_BlockStartY + (_yPoint * GlobalDefines.g_BlockTermY));
            childObj.name = "Adder_" + itemCont.Count;
            holder = childObj.GetComponent<ItemHolder>();
            // id equals the holder's index in itemCont, because Count is read before Add.
            holder.id = itemCont.Count;
            itemCont.Add(holder);
        }

        if (holder != null)
        {
            holder.Init(_kind, _xPoint, _yPoint);
        }
    }

    public void ClearUsedItem()
    {
        // Used holders that are still active are hidden and stay in the pool for reuse.
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (itemCont[i].gameObject.activeInHierarchy &&
                itemCont[i].used)
            {
                itemCont[i].gameObject.SetActive(false);
            }
        }
    }

    public void GameOver()
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            Destroy(itemCont[i].gameObject);
        }

        itemCont.Clear();
    }
}
