// Stands in for the Unity engine's built-in components: camera, canvas, renderers, particles,
// 2D physics bodies, joints and colliders, and the UI text and slider. Plain: no rendering, no
// gravity and no collision detection; the host delivers contacts as messages.
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z; orthographicSize is half the view's height in units.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth = 800, pixelHeight = 600;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		float PixelsPerUnit => pixelHeight / (2 * orthographicSize);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) * PixelsPerUnit + pixelWidth / 2f, (position.y - c.y) * PixelsPerUnit + pixelHeight / 2f, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - pixelWidth / 2f) / PixelsPerUnit + c.x, (position.y - pixelHeight / 2f) / PixelsPerUnit + c.y, position.z + c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		}
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Renderer : Behaviour { }

	public class LineRenderer : Renderer
	{
		Vector3 start, end;
		public void SetPosition(int index, Vector3 position)
		{
			if (index == 0) start = position;
			else end = position;
		}
	}

	/// <summary>Plays when its object is enabled and stays alive for duration seconds of game time.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool isPlaying { get; private set; }
		float playedAt;

		void OnEnable() => Play();

		public void Play()
		{
			isPlaying = true;
			playedAt = Time.time;
		}

		public void Stop() => isPlaying = false;
		public void Clear() { }
		public bool IsAlive(bool withChildren) => isPlaying && Time.time < playedAt + duration;
	}

	public enum ForceMode2D { Force, Impulse }

	/// <summary>Each fixed step moves its transform by its velocity; forces change the velocity at once.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1, mass = 1, drag, angularDrag = 0.05f;

		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
			velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);

		public void WakeUp() { }

		void FixedUpdate() => position += velocity * Time.deltaTime;
	}

	public class DistanceJoint2D : Behaviour
	{
		public float distance = 1;
		public Rigidbody2D connectedBody;
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	/// <summary>A contact, as the host delivers it: the other object and where they touch.</summary>
	public class Collision2D
	{
		public GameObject gameObject { get; }
		public Transform transform => gameObject.transform;
		public ContactPoint2D[] contacts { get; }

		public Collision2D(GameObject other, Vector2 point)
		{
			gameObject = other;
			contacts = new[] { new ContactPoint2D { point = point } };
		}
	}

	public static class Physics2D
	{
		/// <summary>The enabled circle collider of an active object that holds the point, the nearest one first.</summary>
		public static Collider2D OverlapPoint(Vector2 point) =>
			EngineHost.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<CircleCollider2D>())
				.Where(c => c != null && c.enabled && Vector2.Distance(c.transform.position, point) <= c.radius)
				.OrderBy(c => Vector2.Distance(c.transform.position, point)).FirstOrDefault();
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}
