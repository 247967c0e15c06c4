/*
 * Draws an animated dotted line of clones of Sample that march upward from the local origin toward
 * a goal height. Init sizes the line by reusing pooled dots and instantiating more only when
 * needed. Update moves active dots up, hides any that pass the goal and moves one back to the
 * bottom to keep the flow looping. AnchorLine tints the visible dots and halves their speed. Init
 * relies on the list created in Start, so it must run after Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObjectParade : MonoBehaviour
{
    [SerializeField]
    public GameObject Sample;

    /// <summary>
    /// Ordered bottom to top: Update re-inserts recycled dots at index 0, just below the previous
    /// lowest dot.
    /// </summary>
    private List<GameObject> pool;

    /// <summary>
    /// Local height the dots rise toward; it sets both how many dots Init places and where Update
    /// hides them.
    /// </summary>
    private float goal;

    private bool anchored;

    private float arrowSpeed = 2f;

    /// <summary>
    /// Number of 0.1-unit dot slots left empty below the goal.
    /// </summary>
    private int dotGap = 2;

    private float startPoint;

    void Start()
    {
        if (pool == null || pool.Count == 0)
        {
            pool = new List<GameObject>();
        }
    }

    /// <summary>
    /// Dots are spaced 0.1 apart, so goal*10 - dotGap dots fill the line. With goal 1 and dotGap 2
    /// that makes 8 dots, indices 0 to 7.
    /// </summary>
    public void Init(float _goal, int _dotGap, float _startPoint = 0.0f)
    {
        bool enough = false;

        dotGap = _dotGap;
        startPoint = _startPoint;
        anchored = false;
        int i = 0;

        goal = _goal;

        for (i = 0; i < pool.Count; i++)
        {
            pool[i].SetActive(true);
            pool[i].transform.localPosition = new Vector3(0, 0.1f * i);
            pool[i].GetComponent<SpriteRenderer>().color = Color.white;
            // Reaching the target index ends reuse. The dot at that index is switched off again by
            // the next loop, so exactly the target count stays active.
            if (i >= (goal * 10 - dotGap))
            {
                enough = true;
                break;
            }
        }

        // Hides every pooled dot beyond the needed count. When the pool is too small, this loop
        // does nothing.
        for (int j = i; j < pool.Count; j++)
        {
            pool[j].SetActive(false);
        }

        GameObject add = null;
        if (enough == false)
        {
            // Continues from where reuse stopped. A pool of 3 with a target of 8 instantiates
            // indices 3 to 7.
            for (; i < goal * 10 - dotGap; i++)
            {
                add = GameObject.Instantiate(Sample);
                add.transform.parent = this.transform;
                add.transform.localPosition = new Vector3(0f, startPoint + 0.1f * i);
                add.transform.localScale = new Vector3(0.1f, 0.1f);
                add.name = "Arrow_" + i;
                pool.Add(add);
            }
        }
        return;
    }

    void Update()
    {
        if (pool != null && pool.Count > 0)
        {
            // Anchoring halves the climb rate.
            float addSpeed = anchored ? 0.5f : 1.0f;

            int jumpTargetIndex = -1;
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i].activeInHierarchy == true)
                {
                    // At arrowSpeed 2 a dot rises 0.2 units per second, or 0.1 when anchored.
                    pool[i].transform.localPosition += new Vector3(0.0f, 0.1f) * arrowSpeed * Time.deltaTime * addSpeed;

                    // With goal 1 and dotGap 2 the cutoff is 1 - 0.175 = 0.825. Only the last dot
                    // past it in this frame is remembered for recycling.
                    if (pool[i].transform.localPosition.y > goal - (0.1f * dotGap - 0.025f))
                    {
                        jumpTargetIndex = i;
                        pool[i].SetActive(false);
                    }
                }
            }

            if (jumpTargetIndex != -1)
            {
                // The dot is recycled only once the bottom dot has risen past 0.025. It is then
                // placed 0.1 below that dot, keeping the 0.1 spacing.
                if (pool[0].transform.localPosition.y > 0.025f)
                {
                    var target = pool[jumpTargetIndex];
                    target.SetActive(true);
                    pool.RemoveAt(jumpTargetIndex);
                    target.transform.localPosition = pool[0].transform.localPosition - new Vector3(0.0f, 0.1f);
                    pool.Insert(0, target);
                }
            }
        }
    }

    /// <summary>
    /// Only currently active dots are recoloured. Hidden dots keep their old colour until Init
    /// resets them to white.
    /// </summary>
    public void AnchorLine(bool _anchored)
    {
        if (_anchored == true)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i].activeInHierarchy == true)
                {
                    pool[i].GetComponent<SpriteRenderer>().color = new Color(0.92941176470588238f, 0.59215686274509804f, 0.20392156862745098f);
                }
            }
        }
        else
        {
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i].activeInHierarchy == true)
                {
                    pool[i].GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
        }

        anchored = _anchored;
    }
}
