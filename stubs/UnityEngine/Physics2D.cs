// Stand-in for Unity's 2D physics components: they hold their values; there is no simulation.
namespace UnityEngine
{
	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;

		// The body's pose is its transform's.
		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}
		public float rotation => transform.rotation.eulerAngles.z;
		public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(0f, 0f, angle);

		// Unit mass: an impulse changes the velocity at once.
		public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D { }

	public class Collision2D
	{
		public Collider2D collider { get; set; }
	}
}
