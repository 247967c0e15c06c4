/*
 * Base ball behaviour. It caches its Rigidbody2D and collider and nudges nearly horizontal motion
 * vertically. It sets stoped after three seconds at low speed and resets to the origin when it
 * strays past ±1000. RollToPoint slides the ball to a point without physics and then reports to
 * BallManager.DownCallback. Freeze and UnFreeze pause the body and restore its velocity.
 * Subclasses override DownTrigger, which CatchGrass calls on collision.
 */
using UnityEngine;
using System.Collections;

public class Broker : MonoBehaviour
{
	[System.NonSerialized]
	public int					id;
	public g_BallKind			kind	= g_BallKind.BASE;
	[System.NonSerialized]
	private Rigidbody2D			body;
	[System.NonSerialized]
	private CircleCollider2D	colly;
	private Vector3				goalPoint;
	public int					power;
	private Vector2				innerVelo;
	private bool				freeze	= false;
	public bool					stoped	= false;
	private bool				rolled	= false;
	public float				stopTimer;
	private float				rollSpeed = GlobalDefines.g_BallSpeed * 3.0f;

	public Rigidbody2D ownBody {
		get {
			if (body == null) {
				body = GetComponent<Rigidbody2D>();
			}
			return body;
		}
		set {
			body = value;
		}
	}

	public CircleCollider2D ownCollider {
		get {
			if (colly == null) {
				colly = GetComponent<CircleCollider2D>();
			}
			return colly;
		}
		set {
			colly = value;
		}
	}

	public enum g_BallKind {
		BASE = 0,
		NORMAL = BASE,
		COPY,
		BOUNCE,
		BOUNCY_COPY,
		END
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ownBody != null) {
			// When the heading's x part is at least 0.1 in size but its y part is under 0.1, a
			// unit force pushes along the current vertical sign. With y exactly 0, it pushes down
			// above y 2.5 and up otherwise.
			if (ownBody.velocity.normalized.x <= -0.1f || 0.1f <= ownBody.velocity.normalized.x) {
				if (-0.1f < ownBody.velocity.normalized.y && ownBody.velocity.normalized.y < 0.1f) {
					if (ownBody.velocity.normalized.y < 0.0f) {
						ownBody.AddForce(new Vector2(0.0f, -1.0f));
					}
					else if (ownBody.velocity.normalized.y > 0.0f) {
						ownBody.AddForce(new Vector2(0.0f, 1.0f));
					}
					else if (ownBody.transform.localPosition.y > 2.5) {
						ownBody.AddForce(new Vector2(0.0f, -1.0f));
					}
					else {
						ownBody.AddForce(new Vector2(0.0f, 1.0f));
					}
				}
			}
			if (!rolled) {
				if (!freeze) {
					if (!stoped) {
						// A sqrMagnitude under 5 means a speed below about 2.24. Three seconds of
						// that sets stoped, counted only while the ball is not rolling or frozen,
						// and any faster frame resets the count.
						if (ownBody.velocity.sqrMagnitude < 5.0f) {
							stopTimer += Time.deltaTime;
							if (stopTimer > 3.0f) {
								stoped = true;
							}
						}
						else {
							stopTimer = 0.0f;
						}
					}
				}
			}
		}
		// A ball more than 1000 units out on either axis is moved back to (0, 0).
		if (transform.localPosition.x > 1000.0f) {
			transform.localPosition = new Vector3(0.0f, 0.0f);
		}
		if (transform.localPosition.x < -1000.0f) {
			transform.localPosition = new Vector3(0.0f, 0.0f);
		}
		if (transform.localPosition.y > 1000.0f) {
			transform.localPosition = new Vector3(0.0f, 0.0f);
		}
		if (transform.localPosition.y < -1000.0f) {
			transform.localPosition = new Vector3(0.0f, 0.0f);
		}
	}

	public void RollToPoint(Vector3 _goal) {
		goalPoint = _goal;
		rolled = true;
		StartCoroutine(RollRoutine());
	}

	IEnumerator RollRoutine() {

		Vector3 direct = goalPoint - this.transform.localPosition;
		// Travel time is distance over rollSpeed (three times g_BallSpeed) minus 0.01 seconds,
		// followed by a snap to the goal. For example, 300 units at a rollSpeed of 600 take 0.49
		// seconds.
		float rollTime = direct.magnitude / rollSpeed - 0.01f;

		while (rollTime > 0.0f)
		{
			// While BallManager.shootFreeze is set, the roll pauses without using up its time.
			if (!BallManager.Instance.shootFreeze) {
				this.transform.localPosition += direct.normalized * Time.deltaTime * rollSpeed;
				rollTime -= Time.deltaTime;
			}
			yield return null;
		}
		rolled = false;
		this.transform.localPosition = goalPoint;
		ownBody.velocity = new Vector2(0.0f, 0.0f);

		BallManager.Instance.DownCallback(this);
	}

	public void Freeze() {
		if (!freeze) {
			// The velocity is stored before the body sleeps so that UnFreeze can restore it. The
			// freeze flag makes a repeated Freeze or UnFreeze call do nothing.
			innerVelo = ownBody.velocity;
			ownBody.Sleep();
			freeze = true;
		}
	}
	public void UnFreeze() {
		if (freeze) {
			ownBody.WakeUp();
			ownBody.velocity = innerVelo;
			freeze = false;
		}
	}

	/// <summary>origin から見たNuway方向は進行方向から見て正面か</summary>
	private bool DirectCheck(Vector3 _origin, Vector3 _nuway) {
		// For each axis, the test passes when _nuway has the same sign as _origin, with both zero
		// also counting. The result is true if either axis passes.
		bool xCheck = false;
		bool yCheck = false;

			     if (_origin.x >  0.0f) {
		         if (_nuway.x >  0.0f) {
			         xCheck = true;
		         }
         }
		else if (_origin.x == 0.0f) {
		         if (_nuway.x == 0.0f) {
			         xCheck = true;
		         }
		}
		else if (_nuway.x <  0.0f){
			xCheck = true;
		}

			     if (_origin.y >  0.0f) {
		         if (_nuway.y >  0.0f) {
			         yCheck = true;
		         }
         }
		else if (_origin.y == 0.0f) {
		         if (_nuway.y == 0.0f) {
			         yCheck = true;
		         }
		}
		else if (_nuway.y <  0.0f){
			yCheck = true;
		}
		return xCheck || yCheck;
	}

	public virtual void DownTrigger() {
		ownBody.velocity = Vector2.zero;
		// Stops the ball, clamps x to ±343, sets y to 0 and makes the collider a trigger, then
		// hands the ball to BallManager.DownTrigger.
		ownBody.transform.localPosition = new Vector3(Mathf.Clamp(ownBody.transform.localPosition.x, -343.0f, 343.0f), 0.0f);
		ownCollider.isTrigger = true;
		BallManager.Instance.DownTrigger(ownBody.gameObject.GetComponent<Broker>());
	}
}
