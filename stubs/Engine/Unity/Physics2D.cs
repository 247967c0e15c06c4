// Stand-in for Unity's 2D physics (Box2D): rigid bodies, circle and box colliders, contact messages and CircleCast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A dynamic body, with no gravity here (the game's scenes use none).
	/// Sleep stops the body and drops its velocity; AddForce and WakeUp wake it.
	/// </summary>
	public class Rigidbody2D : Component
	{
		Vector2 mVelocity;
		internal bool asleep;

		public Vector2 velocity { get { return mVelocity; } set { mVelocity = value; } }
		/// <summary>
		/// Mass is not modelled: the change in velocity is force times fixedDeltaTime. That matches
		/// Unity's default ForceMode2D.Force only for a body of mass 1.
		/// </summary>
		public void AddForce(Vector2 force) { mVelocity += force * Time.fixedDeltaTime; asleep = false; }
		public void Sleep() { asleep = true; mVelocity = Vector2.zero; }
		public void WakeUp() { asleep = false; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D b = t.GetComponent<Rigidbody2D>();
					if (b != null) return b;
				}
				return null;
			}
		}
		internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		internal Vector2 Center
		{
			// There is no offset field, so each shape is centred on its transform's position.
			// Unity would add Collider2D.offset to that position.
			get { return transform.position; }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal Vector2 WorldHalf { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); } }
	}

	/// <summary>What OnCollisionEnter2D receives: the other object of the contact.</summary>
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public float distance { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	/// <summary>Layers: Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5, Wall 8; -1 for other names.</summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Wall" };

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
	}

	/// <summary>
	/// Fixed steps of 0.02 s: each awake body moves by its velocity in sub-steps no longer than half its
	/// circle's radius; its circles bounce elastically off non-trigger colliders that have no moving body (circles and
	/// axis-aligned boxes; rotation ignored), and overlaps with triggers send OnTriggerEnter2D then OnTriggerStay2D.
	/// </summary>
	public static class Physics2D
	{
		/// <summary>
		/// Pairs that stop overlapping are simply left out at the swap in Step. No OnTriggerExit2D,
		/// OnCollisionExit2D or OnCollisionStay2D is ever sent, though Unity sends all three.
		/// </summary>
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> nowTouching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Clear() { touching.Clear(); nowTouching.Clear(); }

		static bool IsStatic(Collider2D c)
		{
			return c.attachedRigidbody == null;
		}

		internal static void Step(float dt)
		{
			nowTouching.Clear();
			List<Collider2D> statics = new List<Collider2D>();
			foreach (Collider2D c in Runtime.colliders.ToArray())
				if (c.Usable && IsStatic(c)) statics.Add(c);
			foreach (Rigidbody2D body in Runtime.bodies.ToArray())
			{
				if (body.destroyed || body.asleep || !body.gameObject.activeInHierarchy) continue;
				List<CircleCollider2D> circles = new List<CircleCollider2D>();
				foreach (CircleCollider2D c in body.GetComponentsInChildren<CircleCollider2D>())
					if (c.Usable && c.attachedRigidbody == body) circles.Add(c);
				float r = float.MaxValue;
				foreach (CircleCollider2D c in circles) r = Math.Min(r, c.WorldRadius);
				float dist = body.velocity.magnitude * dt;
				int n = circles.Count == 0 || r <= 0f ? 1 : Math.Max(1, (int)Math.Ceiling(dist / (r * 0.5f)));
				for (int i = 0; i < n; i++)
				{
					if (body.destroyed || body.asleep || !body.gameObject.activeInHierarchy) break;
					body.transform.position = body.transform.position + (Vector3)(body.velocity * (dt / n));
					foreach (CircleCollider2D c in circles) Contacts(body, c, statics);
				}
			}
			HashSet<(Collider2D, Collider2D)> t = touching; touching = nowTouching; nowTouching = t;
		}

		static void Contacts(Rigidbody2D body, CircleCollider2D circle, List<Collider2D> statics)
		{
			foreach (Collider2D other in statics)
			{
				if (!circle.Usable || body.destroyed) return;
				if (!other.Usable || other.gameObject == circle.gameObject) continue;
				Vector2 c = circle.Center, normal;
				float r = circle.WorldRadius, depth;
				if (!Overlap(c, r, other, out normal, out depth)) continue;
				var pair = (circle as Collider2D, other);
				bool was = !nowTouching.Add(pair) || touching.Contains(pair);
				if (circle.isTrigger || other.isTrigger)
				{
					string msg = was ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					Send(other.gameObject, msg, circle);
					Send(circle.gameObject, msg, other);
					continue;
				}
				body.transform.position = body.transform.position + (Vector3)(normal * depth);
				float vn = Vector2.Dot(body.velocity, normal);
				// Reflects the whole normal component, as if bounciness were 1, and keeps the
				// tangential part unchanged. A Unity collider with no physics material has
				// bounciness 0 and applies friction.
				if (vn < 0f) body.velocity = body.velocity - normal * (2f * vn);
				if (!was)
				{
					Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = circle });
					Send(circle.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other });
				}
			}
		}

		internal static void Send(GameObject go, string message, object arg)
		{
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Runtime.Message((MonoBehaviour)c, message, arg);
		}

		/// <summary>Circle (c, r) against a collider: the normal pushes the circle out by depth.</summary>
		static bool Overlap(Vector2 c, float r, Collider2D other, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero; depth = 0f;
			Vector2 o = other.Center;
			if (other is CircleCollider2D)
			{
				float R = ((CircleCollider2D)other).WorldRadius + r;
				Vector2 d = c - o;
				float m = d.magnitude;
				if (m >= R) return false;
				normal = m > 1e-6f ? d / m : Vector2.up;
				depth = R - m;
				return true;
			}
			if (other is BoxCollider2D)
			{
				Vector2 h = ((BoxCollider2D)other).WorldHalf;
				Vector2 d = c - o;
				Vector2 q = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
				Vector2 diff = d - q;
				float m = diff.magnitude;
				if (m > 1e-6f)
				{
					if (m >= r) return false;
					normal = diff / m;
					depth = r - m;
					return true;
				}
				// The centre is inside the box: leave by the nearest face.
				float px = h.x - Math.Abs(d.x), py = h.y - Math.Abs(d.y);
				if (px < py) { normal = new Vector2(d.x >= 0 ? 1f : -1f, 0f); depth = px + r; }
				else { normal = new Vector2(0f, d.y >= 0 ? 1f : -1f); depth = py + r; }
				return true;
			}
			return false;
		}

		/// <summary>Sweeps a circle against the non-trigger colliders on the masked layers; no hit gives transform null.</summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			foreach (Collider2D col in Runtime.colliders.ToArray())
			{
				// Trigger colliders are always skipped. Unity's casts hit triggers while
				// Physics2D.queriesHitTriggers is true, which is its default.
				if (!col.Usable || col.isTrigger || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				float t; Vector2 n;
				if (!Sweep(origin, radius, dir, col, out t, out n) || t > distance || t >= bestT) continue;
				bestT = t;
				best = new RaycastHit2D { collider = col, distance = t, normal = n };
			}
			return best;
		}

		static bool Sweep(Vector2 o, float r, Vector2 d, Collider2D col, out float t, out Vector2 n)
		{
			Vector2 pn; float depth;
			t = 0f; n = -d;
			if (Overlap(o, r, col, out pn, out depth)) return true;
			Vector2 c = col.Center;
			if (col is CircleCollider2D) return RayCircle(o, d, c, ((CircleCollider2D)col).WorldRadius + r, out t, out n);
			Vector2 h = ((BoxCollider2D)col).WorldHalf;
			bool hit = false;
			t = float.MaxValue;
			// Faces of the box grown by r, then the rounded corners.
			for (int axis = 0; axis < 2; axis++)
				for (int side = -1; side <= 1; side += 2)
				{
					float dc = axis == 0 ? d.x : d.y, oc = axis == 0 ? o.x - c.x : o.y - c.y;
					if (Math.Abs(dc) < 1e-9f) continue;
					float plane = side * ((axis == 0 ? h.x : h.y) + r);
					float tt = (plane - oc) / dc;
					if (tt < 0f || tt >= t || dc * side >= 0f) continue;
					Vector2 p = o + d * tt - c;
					float along = axis == 0 ? p.y : p.x, lim = axis == 0 ? h.y : h.x;
					if (Math.Abs(along) > lim) continue;
					t = tt; n = axis == 0 ? new Vector2(side, 0f) : new Vector2(0f, side); hit = true;
				}
			for (int i = 0; i < 4; i++)
			{
				Vector2 corner = c + new Vector2(i % 2 == 0 ? -h.x : h.x, i < 2 ? -h.y : h.y);
				float tt; Vector2 nn;
				if (RayCircle(o, d, corner, r, out tt, out nn) && tt < t) { t = tt; n = nn; hit = true; }
			}
			return hit;
		}

		static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float R, out float t, out Vector2 n)
		{
			t = 0f; n = Vector2.zero;
			Vector2 m = o - c;
			float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - R * R;
			if (cc > 0f && b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			n = (o + d * t - c).normalized;
			return true;
		}
	}
}
