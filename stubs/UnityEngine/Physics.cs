// Stand-in for the engine's 2D physics: box colliders, rigidbodies moved by forces and drag, and
// point queries. No gravity and no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size;

		internal Vector2 min { get { return new Vector2(transform.position.x + center.x - size.x / 2, transform.position.y + center.y - size.y / 2); } }
		internal Vector2 max { get { return new Vector2(transform.position.x + center.x + size.x / 2, transform.position.y + center.y + size.y / 2); } }

		internal bool overlaps(Vector2 otherMin, Vector2 otherMax)
		{
			return otherMin.x <= max.x && otherMax.x >= min.x && otherMin.y <= max.y && otherMax.y >= min.y;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float drag;
		internal Vector2 force;

		/// <summary>
		/// A continuous force, applied over the next physics step.
		/// </summary>
		public void AddForce(Vector2 force)
		{
			this.force += force;
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return Engine.live<BoxCollider2D>().FindAll(c => c.overlaps(point, point)).ToArray();
		}
	}
}
