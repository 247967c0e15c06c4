/*
 * Each frame, this sets the object's sprite alpha to zero when its world y is above limit_y, and
 * back to one otherwise.
 */
using UnityEngine;

public class ArrowChild : MonoBehaviour
{
    public float limit_y = 1f;

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        // The comparison is strict, so at exactly limit_y the sprite stays visible.
        if (transform.position.y > limit_y)
        {
            // Color is a struct, so the edited copy must be assigned back to take effect.
            Color temp = GetComponent<SpriteRenderer>().color;
            temp.a = 0;
            GetComponent<SpriteRenderer>().color = temp;
        }
        else
        {
            Color temp = GetComponent<SpriteRenderer>().color;
            temp.a = 1;
            GetComponent<SpriteRenderer>().color = temp;
        }
    }
}
