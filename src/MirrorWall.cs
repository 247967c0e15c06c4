/*
 * Turns a trigger area into a one-way reflecting wall for balls. When an object tagged "Ball"
 * overlaps it, one velocity component of the ball's Broker body is negated. That only happens
 * while the ball moves toward the side chosen by the two flags. The same test runs on enter and on
 * every stay frame. A ball already moving away is left alone, so it is never flipped back while it
 * lingers in the trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class MirrorWall : MonoBehaviour
{
    /// <summary>
    /// Picks which sign gets reversed: true reverses a positive component, false reverses a
    /// negative one.
    /// </summary>
    public bool plus;

    /// <summary>
    /// True makes the wall act on the x component of velocity; false makes it act on y.
    /// </summary>
    public bool horizontal;
    
    private void Start()
    {

    }
    
    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.gameObject.tag == "Ball")
        {
            // Assumes every object tagged "Ball" carries a Broker whose ownBody is the rigidbody
            // being steered.
            Broker component = _col.gameObject.GetComponent<Broker>();
            if (this.horizontal)
            {
                if (this.plus)
                {
                    // The sign test is what makes the reflection one-way. With plus set and vx = 5
                    // the ball gets vx = -5, while vx = -5 is left as it is.
                    if (component.ownBody.velocity.x > 0f)
                    {
                        component.ownBody.velocity = new Vector2(-component.ownBody.velocity.x, component.ownBody.velocity.y);
                    }
                }
                else if (component.ownBody.velocity.x < 0f)
                {
                    component.ownBody.velocity = new Vector2(-component.ownBody.velocity.x, component.ownBody.velocity.y);
                }
            }
            else if (this.plus)
            {
                if (component.ownBody.velocity.y > 0f)
                {
                    component.ownBody.velocity = new Vector2(component.ownBody.velocity.x, -component.ownBody.velocity.y);
                }
            }
            else if (component.ownBody.velocity.y < 0f)
            {
                component.ownBody.velocity = new Vector2(component.ownBody.velocity.x, -component.ownBody.velocity.y);
            }
        }
    }

    /// <summary>
    /// Repeats the enter logic each frame of overlap. A ball that entered moving away and then
    /// turns back toward the wall is still reflected.
    /// </summary>
    private void OnTriggerStay2D(Collider2D _col)
    {
        if (_col.gameObject.tag == "Ball")
        {
            Broker component = _col.gameObject.GetComponent<Broker>();
            if (this.horizontal)
            {
                if (this.plus)
                {
                    if (component.ownBody.velocity.x > 0f)
                    {
                        component.ownBody.velocity = new Vector2(-component.ownBody.velocity.x, component.ownBody.velocity.y);
                    }
                }
                else if (component.ownBody.velocity.x < 0f)
                {
                    component.ownBody.velocity = new Vector2(-component.ownBody.velocity.x, component.ownBody.velocity.y);
                }
            }
            else if (this.plus)
            {
                if (component.ownBody.velocity.y > 0f)
                {
                    component.ownBody.velocity = new Vector2(component.ownBody.velocity.x, -component.ownBody.velocity.y);
                }
            }
            else if (component.ownBody.velocity.y < 0f)
            {
                component.ownBody.velocity = new Vector2(component.ownBody.velocity.x, -component.ownBody.velocity.y);
            }
        }
    }
}
