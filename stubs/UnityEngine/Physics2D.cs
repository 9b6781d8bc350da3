// Stand-in for Unity's 2D physics: axis-aligned boxes and circles, Rigidbody2D with gravity and velocity,
// solid colliders that stop bodies (moved x then y) and report OnCollision*2D, triggers that report OnTrigger*2D,
// a layer collision matrix, and the queries (Raycast, Linecast, BoxCast, OverlapArea, OverlapCircleAll).
// Rotated boxes are treated by their axis-aligned extents; solid contacts use those boxes for circles too.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezePosition = 3,
		FreezeRotation = 4,
		FreezeAll = 7
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }

		// The body is put at p (world) on the next physics step.
		public void MovePosition(Vector2 p)
		{
			Physics2D.pendingMoves[this] = p;
		}

		// A force in the body's own frame, applied over one fixed step.
		public void AddRelativeForce(Vector2 force)
		{
			Vector2 world = transform.TransformDirection(new Vector3(force.x, force.y, 0f));
			velocity += world * (Time.fixedDeltaTime / mass);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		public Rigidbody2D attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody2D>(); }
		}

		// World axis-aligned box of the collider.
		public Bounds bounds
		{
			get
			{
				Physics2D.Shape s = Physics2D.Measure(this);
				return new Bounds(new Vector3(s.cx, s.cy, transform.position.z), new Vector3(s.maxX - s.minX, s.maxY - s.minY, 0f));
			}
		}

		// Touching or overlapping any live collider of the given layers (not the ones of its own body).
		public bool IsTouchingLayers(int layerMask = ~0)
		{
			if (!this || !enabled || !gameObject.activeInHierarchy) return false;
			Physics2D.Shape self = Physics2D.Measure(this);
			Rigidbody2D body = attachedRigidbody;
			foreach (Collider2D c in Physics2D.Live())
			{
				if (ReferenceEquals(c, this) || !Physics2D.InMask(c, layerMask)) continue;
				if (Physics2D.Ignored(gameObject.layer, c.gameObject.layer)) continue;
				if (body != null && ReferenceEquals(c.attachedRigidbody, body)) continue;
				if (Physics2D.Overlap(self, Physics2D.Measure(c), Physics2D.Skin)) return true;
			}
			return false;
		}

		// Fills s with the world shape (box extents, and centre/radius for circles).
		internal abstract void Measure(Physics2D.Shape s);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override void Measure(Physics2D.Shape s)
		{
			Transform t = transform;
			float hx = size.x / 2f, hy = size.y / 2f;
			s.minX = s.minY = float.PositiveInfinity;
			s.maxX = s.maxY = float.NegativeInfinity;
			for (int i = 0; i < 4; i++)
			{
				float lx = offset.x + ((i & 1) == 0 ? -hx : hx);
				float ly = offset.y + ((i & 2) == 0 ? -hy : hy);
				Vector3 w = t.TransformPoint(new Vector3(lx, ly, 0f));
				s.minX = System.MathF.Min(s.minX, w.x);
				s.maxX = System.MathF.Max(s.maxX, w.x);
				s.minY = System.MathF.Min(s.minY, w.y);
				s.maxY = System.MathF.Max(s.maxY, w.y);
			}
			s.circle = false;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override void Measure(Physics2D.Shape s)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			float sx = 1f, sy = 1f;
			for (Transform p = t; p != null; p = p.parent)
			{
				sx *= System.MathF.Abs(p.localScale.x);
				sy *= System.MathF.Abs(p.localScale.y);
			}
			float r = radius * System.MathF.Max(sx, sy);
			s.circle = true;
			s.radius = r;
			s.minX = c.x - r;
			s.maxX = c.x + r;
			s.minY = c.y - r;
			s.maxY = c.y + r;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		// Points from the other collider toward the receiver.
		public Vector2 normal { get; internal set; }
		// The receiver's own collider.
		public Collider2D otherCollider { get; internal set; }
	}

	// What OnCollision*2D receives: "collider" etc. are the other side's.
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get; internal set; }
		public Transform transform { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public bool enabled { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		// Gap within which shapes count as touching.
		internal const float Skin = 0.01f;

		static readonly int[] ignoredLayers = new int[32];
		internal static readonly Dictionary<Rigidbody2D, Vector2> pendingMoves = new Dictionary<Rigidbody2D, Vector2>(ReferenceEqualityComparer.Instance);
		// Pairs touching at the end of the last step, by (lower id, higher id, trigger).
		static Dictionary<(int, int, bool), Pair> touching = new Dictionary<(int, int, bool), Pair>();

		internal class Shape
		{
			public Collider2D collider;
			public GameObject gameObject, bodyObject;
			public Transform transform;
			public Rigidbody2D body;
			public int layer;
			public bool trigger, circle;
			public float radius;
			public float minX, minY, maxX, maxY;

			public float cx { get { return (minX + maxX) / 2f; } }
			public float cy { get { return (minY + maxY) / 2f; } }
			public float Lo(int axis) { return axis == 0 ? minX : minY; }
			public float Hi(int axis) { return axis == 0 ? maxX : maxY; }
			public float Mid(int axis) { return axis == 0 ? cx : cy; }

			public void Shift(float dx, float dy)
			{
				minX += dx; maxX += dx;
				minY += dy; maxY += dy;
			}
		}

		class Pair
		{
			public Shape a, b;
			public bool trigger;
			public Vector2 point, normal; // normal points from b toward a
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
			{
				ignoredLayers[layer1] |= 1 << layer2;
				ignoredLayers[layer2] |= 1 << layer1;
			}
			else
			{
				ignoredLayers[layer1] &= ~(1 << layer2);
				ignoredLayers[layer2] &= ~(1 << layer1);
			}
		}

		internal static bool Ignored(int layer1, int layer2)
		{
			return (ignoredLayers[layer1] & (1 << layer2)) != 0;
		}

		internal static bool InMask(Collider2D c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0;
		}

		// Enabled colliders on active, not destroyed objects (triggers included).
		internal static List<Collider2D> Live()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (c && c.enabled) list.Add(c);
			}
			return list;
		}

		internal static Shape Measure(Collider2D c)
		{
			Shape s = new Shape();
			s.collider = c;
			s.gameObject = c.gameObject;
			s.transform = c.transform;
			s.layer = s.gameObject.layer;
			s.trigger = c.isTrigger;
			c.Measure(s);
			return s;
		}

		static Shape Box(float minX, float minY, float maxX, float maxY)
		{
			Shape s = new Shape();
			s.minX = minX; s.minY = minY; s.maxX = maxX; s.maxY = maxY;
			return s;
		}

		static Shape Circle(Vector2 c, float r)
		{
			Shape s = Box(c.x - r, c.y - r, c.x + r, c.y + r);
			s.circle = true;
			s.radius = r;
			return s;
		}

		// Length of the overlap of two intervals (negative: the gap between them).
		static float Overlap1(float lo1, float hi1, float lo2, float hi2)
		{
			return System.MathF.Min(hi1, hi2) - System.MathF.Max(lo1, lo2);
		}

		// Exact shapes overlap or lie within tol of each other.
		internal static bool Overlap(Shape a, Shape b, float tol)
		{
			if (a.circle && b.circle)
			{
				float dx = a.cx - b.cx, dy = a.cy - b.cy, r = a.radius + b.radius + tol;
				return dx * dx + dy * dy <= r * r;
			}
			if (a.circle) return BoxCircle(b, a, tol);
			if (b.circle) return BoxCircle(a, b, tol);
			return Overlap1(a.minX, a.maxX, b.minX, b.maxX) >= -tol && Overlap1(a.minY, a.maxY, b.minY, b.maxY) >= -tol;
		}

		static bool BoxCircle(Shape box, Shape circle, float tol)
		{
			float x = System.Math.Clamp(circle.cx, box.minX, box.maxX);
			float y = System.Math.Clamp(circle.cy, box.minY, box.maxY);
			float dx = circle.cx - x, dy = circle.cy - y, r = circle.radius + tol;
			return dx * dx + dy * dy <= r * r;
		}

		// ---------------------------------------------------------------- simulation

		// Forgets the pairs and moves of the last run (the layer matrix and gravity are settings and stay).
		internal static void Reset()
		{
			touching.Clear();
			pendingMoves.Clear();
		}

		// One fixed step: move the bodies, then report the pairs that touch (Enter/Stay) or stopped touching (Exit).
		internal static void Simulate(float dt)
		{
			List<Shape> shapes = new List<Shape>();
			Dictionary<Rigidbody2D, List<Shape>> owned = new Dictionary<Rigidbody2D, List<Shape>>(ReferenceEqualityComparer.Instance);
			foreach (Collider2D c in Live())
			{
				Shape s = Measure(c);
				s.body = c.GetComponentInParent<Rigidbody2D>();
				shapes.Add(s);
				if (s.body == null) continue;
				s.bodyObject = s.body.gameObject;
				if (!owned.TryGetValue(s.body, out List<Shape> list)) owned[s.body] = list = new List<Shape>();
				list.Add(s);
			}

			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
			{
				if (rb) bodies.Add(rb);
			}
			// Kinematic bodies first, so that the dynamic ones meet them where they now are.
			foreach (Rigidbody2D rb in bodies)
			{
				if (rb.isKinematic) Step(rb, Own(owned, rb), shapes, dt);
			}
			foreach (Rigidbody2D rb in bodies)
			{
				if (!rb.isKinematic) Step(rb, Own(owned, rb), shapes, dt);
			}
			pendingMoves.Clear();

			// Re-measure the moved shapes (rotation, bodies nested in moved bodies).
			foreach (Shape s in shapes)
			{
				if (s.body != null && s.collider) s.collider.Measure(s);
			}
			Report(shapes);
		}

		static List<Shape> Own(Dictionary<Rigidbody2D, List<Shape>> owned, Rigidbody2D rb)
		{
			return owned.TryGetValue(rb, out List<Shape> list) ? list : new List<Shape>();
		}

		static void Step(Rigidbody2D rb, List<Shape> own, List<Shape> shapes, float dt)
		{
			RigidbodyConstraints2D cons = rb.constraints;
			bool freezeX = (cons & RigidbodyConstraints2D.FreezePositionX) != 0;
			bool freezeY = (cons & RigidbodyConstraints2D.FreezePositionY) != 0;

			if (pendingMoves.TryGetValue(rb, out Vector2 target))
			{
				Vector3 p = rb.transform.position;
				MoveBy(rb, own, target.x - p.x, target.y - p.y);
			}
			else if (rb.isKinematic)
			{
				Vector2 v = rb.velocity;
				MoveBy(rb, own, freezeX ? 0f : v.x * dt, freezeY ? 0f : v.y * dt);
			}
			else
			{
				Vector2 v = rb.velocity + gravity * (rb.gravityScale * dt);
				if (freezeX) v.x = 0f;
				if (freezeY) v.y = 0f;
				List<Shape> solids = own.FindAll(s => !s.trigger);
				List<Shape> near = Near(solids, shapes, System.MathF.Abs(v.x * dt), System.MathF.Abs(v.y * dt));
				Depenetrate(rb, own, solids, near, ref v);
				for (int axis = 0; axis < 2; axis++)
				{
					float d = Sweep(rb, solids, near, axis, (axis == 0 ? v.x : v.y) * dt, out bool blocked);
					if (axis == 0) MoveBy(rb, own, d, 0f); else MoveBy(rb, own, 0f, d);
					if (blocked)
					{
						if (axis == 0) v.x = 0f; else v.y = 0f;
					}
				}
				rb.velocity = v;
			}

			if ((cons & RigidbodyConstraints2D.FreezeRotation) == 0 && rb.angularVelocity != 0f)
			{
				rb.transform.Rotate(0f, 0f, rb.angularVelocity * dt);
			}
		}

		// The shapes that the solids could meet this step: within their box grown by its own size and the move.
		static List<Shape> Near(List<Shape> solids, List<Shape> shapes, float mx, float my)
		{
			if (solids.Count == 0) return solids;
			float minX = float.PositiveInfinity, minY = float.PositiveInfinity, maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
			foreach (Shape s in solids)
			{
				minX = System.MathF.Min(minX, s.minX); maxX = System.MathF.Max(maxX, s.maxX);
				minY = System.MathF.Min(minY, s.minY); maxY = System.MathF.Max(maxY, s.maxY);
			}
			float gx = maxX - minX + mx + 1f, gy = maxY - minY + my + 1f;
			Shape region = Box(minX - gx, minY - gy, maxX + gx, maxY + gy);
			return shapes.FindAll(o => Overlap1(region.minX, region.maxX, o.minX, o.maxX) >= 0f && Overlap1(region.minY, region.maxY, o.minY, o.maxY) >= 0f);
		}

		static void MoveBy(Rigidbody2D rb, List<Shape> own, float dx, float dy)
		{
			if (dx == 0f && dy == 0f) return;
			Transform t = rb.transform;
			Vector3 p = t.position;
			t.position = new Vector3(p.x + dx, p.y + dy, p.z);
			foreach (Shape s in own) s.Shift(dx, dy);
		}

		// A solid of another body or a static solid, whose layer collides with the moving shape's.
		static bool Blocks(Shape o, Rigidbody2D rb, Shape mover)
		{
			return !o.trigger && !ReferenceEquals(o.body, rb) && !Ignored(mover.layer, o.layer);
		}

		// Pushes the body out of solids it sits in (e.g. a platform that moved into it), along the shallower axis.
		static void Depenetrate(Rigidbody2D rb, List<Shape> own, List<Shape> solids, List<Shape> shapes, ref Vector2 v)
		{
			foreach (Shape s in solids)
			{
				foreach (Shape o in shapes)
				{
					float ox = Overlap1(s.minX, s.maxX, o.minX, o.maxX);
					float oy = Overlap1(s.minY, s.maxY, o.minY, o.maxY);
					if (ox <= Skin || oy <= Skin || !Blocks(o, rb, s)) continue;
					if (ox < oy)
					{
						float dx = s.cx < o.cx ? -ox : ox;
						MoveBy(rb, own, dx, 0f);
						if (dx * v.x < 0f) v.x = 0f;
					}
					else
					{
						float dy = s.cy < o.cy ? -oy : oy;
						MoveBy(rb, own, 0f, dy);
						if (dy * v.y < 0f) v.y = 0f;
					}
				}
			}
		}

		// How far the solids can move by d along the axis before meeting a solid that lies ahead of them.
		static float Sweep(Rigidbody2D rb, List<Shape> solids, List<Shape> shapes, int axis, float d, out bool blocked)
		{
			blocked = false;
			if (d == 0f) return 0f;
			int other = 1 - axis;
			foreach (Shape s in solids)
			{
				foreach (Shape o in shapes)
				{
					if (Overlap1(s.Lo(other), s.Hi(other), o.Lo(other), o.Hi(other)) <= Skin || !Blocks(o, rb, s)) continue;
					if (d > 0f && s.Hi(axis) <= o.Lo(axis) + Skin && s.Hi(axis) + d > o.Lo(axis))
					{
						d = System.MathF.Max(0f, o.Lo(axis) - s.Hi(axis));
						blocked = true;
					}
					else if (d < 0f && s.Lo(axis) >= o.Hi(axis) - Skin && s.Lo(axis) + d < o.Hi(axis))
					{
						d = System.MathF.Min(0f, o.Hi(axis) - s.Lo(axis));
						blocked = true;
					}
				}
			}
			return d;
		}

		static bool Dynamic(Rigidbody2D rb)
		{
			return rb is not null && !rb.isKinematic;
		}

		// Solid boxes that touch along a side (within Skin) or overlap; normal from b toward a.
		static bool Touch(Shape a, Shape b, out Vector2 point, out Vector2 normal)
		{
			point = normal = Vector2.zero;
			float ox = Overlap1(a.minX, a.maxX, b.minX, b.maxX);
			float oy = Overlap1(a.minY, a.maxY, b.minY, b.maxY);
			if (ox < -Skin || oy < -Skin || (ox <= Skin && oy <= Skin)) return false;
			int axis = ox < oy ? 0 : 1, other = 1 - axis;
			float side = a.Mid(axis) >= b.Mid(axis) ? 1f : -1f;
			float along = (System.MathF.Max(a.Lo(other), b.Lo(other)) + System.MathF.Min(a.Hi(other), b.Hi(other))) / 2f;
			float across = side > 0f ? (a.Lo(axis) + b.Hi(axis)) / 2f : (a.Hi(axis) + b.Lo(axis)) / 2f;
			normal = axis == 0 ? new Vector2(side, 0f) : new Vector2(0f, side);
			point = axis == 0 ? new Vector2(across, along) : new Vector2(along, across);
			return true;
		}

		static void Report(List<Shape> shapes)
		{
			Dictionary<(int, int, bool), Pair> current = new Dictionary<(int, int, bool), Pair>();
			List<(int, int, bool)> order = new List<(int, int, bool)>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				if (a.body is null) continue;
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					// Pairs of two bodies are looked at once, from the lower index.
					if (j == i || (b.body is not null && j < i)) continue;
					if (Overlap1(a.minX, a.maxX, b.minX, b.maxX) < -Skin || Overlap1(a.minY, a.maxY, b.minY, b.maxY) < -Skin) continue;
					if (ReferenceEquals(a.body, b.body) || Ignored(a.layer, b.layer)) continue;
					Pair pair = new Pair { a = a, b = b, trigger = a.trigger || b.trigger };
					if (pair.trigger)
					{
						if (!Overlap(a, b, Skin)) continue;
					}
					else if (!(Dynamic(a.body) || Dynamic(b.body)) || !Touch(a, b, out pair.point, out pair.normal))
					{
						continue;
					}
					int ida = a.collider.GetInstanceID(), idb = b.collider.GetInstanceID();
					(int, int, bool) key = (System.Math.Min(ida, idb), System.Math.Max(ida, idb), pair.trigger);
					if (current.ContainsKey(key)) continue;
					current[key] = pair;
					order.Add(key);
				}
			}

			Dictionary<(int, int, bool), Pair> previous = touching;
			touching = current;
			foreach ((int, int, bool) key in order)
			{
				Notify(current[key], previous.ContainsKey(key) ? "Stay" : "Enter");
			}
			foreach (KeyValuePair<(int, int, bool), Pair> kv in previous)
			{
				if (!current.ContainsKey(kv.Key)) Notify(kv.Value, "Exit");
			}
		}

		static void Notify(Pair p, string state)
		{
			Send(p.a, p.b, p, p.normal, state);
			Send(p.b, p.a, p, -p.normal, state);
		}

		// Tells the receiver's collider object and, if different, its body's object about the other side.
		static void Send(Shape self, Shape other, Pair p, Vector2 normal, string state)
		{
			string name = (p.trigger ? "OnTrigger" : "OnCollision") + state + "2D";
			object arg = other.collider;
			if (!p.trigger)
			{
				Vector2 otherVelocity = other.body != null ? other.body.velocity : Vector2.zero;
				Vector2 selfVelocity = self.body != null ? self.body.velocity : Vector2.zero;
				ContactPoint2D[] contacts = state == "Exit"
					? new ContactPoint2D[0]
					: new[] { new ContactPoint2D { point = p.point, normal = normal, otherCollider = self.collider } };
				arg = new Collision2D
				{
					collider = other.collider,
					gameObject = other.gameObject,
					transform = other.transform,
					contacts = contacts,
					relativeVelocity = otherVelocity - selfVelocity,
					enabled = true
				};
			}
			Deliver(self.gameObject, name, arg);
			if (self.bodyObject != null && !ReferenceEquals(self.bodyObject, self.gameObject)) Deliver(self.bodyObject, name, arg);
		}

		static void Deliver(GameObject go, string name, object arg)
		{
			if (go && go.activeInHierarchy) go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}

		// ---------------------------------------------------------------- queries

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, Vector2.zero, direction, distance, layerMask);
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = end - start;
			return Cast(start, Vector2.zero, d, d.magnitude, layerMask);
		}

		// The box (angle ignored: axis-aligned) swept from origin along direction.
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, new Vector2(System.MathF.Abs(size.x), System.MathF.Abs(size.y)), direction, distance, layerMask);
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Shape area = Box(System.MathF.Min(pointA.x, pointB.x), System.MathF.Min(pointA.y, pointB.y),
				System.MathF.Max(pointA.x, pointB.x), System.MathF.Max(pointA.y, pointB.y));
			foreach (Collider2D c in Live())
			{
				if (InMask(c, layerMask) && Overlap(area, Measure(c), 0f)) return c;
			}
			return null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			Shape circle = Circle(point, radius);
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Live())
			{
				if (InMask(c, layerMask) && Overlap(circle, Measure(c), 0f)) found.Add(c);
			}
			return found.ToArray();
		}

		// Every live collider containing p (for the engine's pointer picking).
		internal static List<Collider2D> CollidersAt(Vector2 p)
		{
			Shape point = Box(p.x, p.y, p.x, p.y);
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Live())
			{
				if (Overlap(point, Measure(c), 0f)) found.Add(c);
			}
			return found;
		}

		// Nearest collider met by a point (size zero) or a box swept from origin; a start inside is a hit at 0.
		static RaycastHit2D Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
		{
			float len = direction.magnitude;
			Vector2 dir = len > 0f ? direction / len : Vector2.zero;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			float hx = size.x / 2f, hy = size.y / 2f;
			foreach (Collider2D c in Live())
			{
				if (!InMask(c, layerMask)) continue;
				Shape s = Measure(c);
				float t;
				Vector2 n;
				bool hit = s.circle && hx == 0f && hy == 0f
					? RayCircle(origin, dir, new Vector2(s.cx, s.cy), s.radius, distance, out t, out n)
					: RayBox(origin, dir, s.minX - hx, s.minY - hy, s.maxX + hx, s.maxY + hy, distance, out t, out n);
				if (hit && t < bestT)
				{
					bestT = t;
					best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = n, distance = t };
				}
			}
			return best;
		}

		static bool RayBox(Vector2 o, Vector2 d, float minX, float minY, float maxX, float maxY, float maxDist, out float t, out Vector2 n)
		{
			t = 0f;
			n = -d;
			if (o.x >= minX && o.x <= maxX && o.y >= minY && o.y <= maxY) return true;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			if (!Slab(o.x, d.x, minX, maxX, new Vector2(1f, 0f), ref enter, ref exit, ref n)) return false;
			if (!Slab(o.y, d.y, minY, maxY, new Vector2(0f, 1f), ref enter, ref exit, ref n)) return false;
			t = enter;
			return enter <= exit && enter >= 0f && enter <= maxDist;
		}

		// Narrows [enter, exit] to where the ray lies between min and max on one axis; n is the face entered.
		static bool Slab(float o, float d, float min, float max, Vector2 axis, ref float enter, ref float exit, ref Vector2 n)
		{
			if (d == 0f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			Vector2 face = -axis;
			if (t1 > t2)
			{
				float tmp = t1; t1 = t2; t2 = tmp;
				face = axis;
			}
			if (t1 > enter)
			{
				enter = t1;
				n = face;
			}
			if (t2 < exit) exit = t2;
			return true;
		}

		static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, float maxDist, out float t, out Vector2 n)
		{
			t = 0f;
			n = -d;
			Vector2 m = o - c;
			float cc = Vector2.Dot(m, m) - r * r;
			if (cc <= 0f) return true;
			float b = Vector2.Dot(m, d);
			float disc = b * b - cc;
			if (b > 0f || disc < 0f) return false;
			t = -b - System.MathF.Sqrt(disc);
			if (t > maxDist) return false;
			n = (o + d * t - c).normalized;
			return true;
		}
	}
}
