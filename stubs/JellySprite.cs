// Stands in for the JellySprite soft-body sprite library: when it wakes it makes its reference
// points as child bodies around its centre, passes forces and mass settings on to them, passes
// their contacts on to its own object as OnJelly... messages, and follows its centre.
using System.Collections.Generic;
using UnityEngine;

public class JellySprite : MonoBehaviour
{
	const int PointCount = 7;
	const float Radius = 1f;

	public float m_GravityScale = 1, m_Drag, m_AngularDrag = 0.05f, m_Mass = 1;
	public List<ReferencePoint> ReferencePoints { get; private set; }
	public ReferencePoint CentralPoint => ReferencePoints[0];

	void Awake()
	{
		ReferencePoints = new List<ReferencePoint>();
		for (int i = 0; i < PointCount; i++)
		{
			GameObject point = new GameObject("ReferencePoint" + i);
			point.transform.SetParent(transform, true);
			float angle = 2 * Mathf.Deg2Rad * 180 * i / (PointCount - 1);
			point.transform.position = transform.position + (i == 0 ? Vector3.zero : new Vector3(System.MathF.Cos(angle), System.MathF.Sin(angle)) * Radius);
			point.AddComponent<Rigidbody2D>();
			ReferencePoint referencePoint = point.AddComponent<ReferencePoint>();
			referencePoint.sprite = this;
			ReferencePoints.Add(referencePoint);
		}
		InitMass();
	}

	void LateUpdate() => transform.position = new Vector3(CentralPoint.transform.position.x, CentralPoint.transform.position.y, transform.position.z);

	public void AddForce(Vector2 force)
	{
		foreach (ReferencePoint point in ReferencePoints) point.Body2D.AddForce(force);
	}

	public void InitMass()
	{
		foreach (ReferencePoint point in ReferencePoints)
		{
			point.Body2D.mass = m_Mass;
			point.Body2D.gravityScale = m_GravityScale;
			point.Body2D.drag = m_Drag;
			point.Body2D.angularDrag = m_AngularDrag;
		}
	}

	public void WakeUp()
	{
		foreach (ReferencePoint point in ReferencePoints) point.Body2D.WakeUp();
	}

	public class ReferencePoint : MonoBehaviour
	{
		internal JellySprite sprite;
		public Rigidbody2D Body2D => GetComponent<Rigidbody2D>();

		void OnCollisionEnter2D(Collision2D collision) => Pass("OnJellyCollisionEnter2D", collision);
		void OnCollisionStay2D(Collision2D collision) => Pass("OnJellyCollisionStay2D", collision);
		void OnCollisionExit2D(Collision2D collision) => Pass("OnJellyCollisionExit2D", collision);
		void OnTriggerEnter2D(Collider2D collider) => Pass("OnJellyTriggerEnter2D", collider);
		void OnTriggerStay2D(Collider2D collider) => Pass("OnJellyTriggerStay2D", collider);
		void OnTriggerExit2D(Collider2D collider) => Pass("OnJellyTriggerExit2D", collider);

		void Pass(string message, Collision2D collision) =>
			sprite.gameObject.SendMessage(message, new JellyCollision2D { Collision2D = collision, ReferencePoint = this });

		void Pass(string message, Collider2D collider) =>
			sprite.gameObject.SendMessage(message, new JellyCollider2D { Collider2D = collider, ReferencePoint = this });
	}

	public class JellyCollision2D
	{
		public Collision2D Collision2D;
		public ReferencePoint ReferencePoint;
	}

	public class JellyCollider2D
	{
		public Collider2D Collider2D;
		public ReferencePoint ReferencePoint;
	}
}
