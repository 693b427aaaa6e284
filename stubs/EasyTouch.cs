// Stands in for the EasyTouch gesture library: a component that turns the pointer (Input's mouse
// position and button 0) into one-finger gestures each frame and raises them as static events.
// There is one pointer, so the two-finger events are declared for their listeners and never raised.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other }

	public delegate void TouchHandler(Gesture gesture);

#pragma warning disable CS0067
	public static event TouchHandler On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap;
	public static event TouchHandler On_TouchStart2Fingers, On_TouchDown2Fingers, On_TouchUp2Fingers, On_SimpleTap2Fingers;
#pragma warning restore CS0067

	// A tap is shorter and moves less than these; a drag shorter than a swipe's length has no direction.
	const float MaxTapTime = 0.3f, MaxTapMove = 10f, MinSwipeLength = 20f;
	static readonly SwipeDirection[] sectors = { SwipeDirection.Right, SwipeDirection.UpRight, SwipeDirection.Up, SwipeDirection.UpLeft,
		SwipeDirection.Left, SwipeDirection.DownLeft, SwipeDirection.Down, SwipeDirection.DownRight };

	Gesture gesture;
	float startTime;

	void Update()
	{
		Vector2 position = Input.mousePosition;
		bool held = Input.GetMouseButton(0);
		if (gesture == null)
		{
			if (!held) return;
			startTime = Time.time;
			gesture = new Gesture { startPosition = position, position = position, pickedObject = Pick(position) };
			On_TouchStart?.Invoke(gesture);
			return;
		}
		Vector2 drag = position - gesture.startPosition;
		gesture.deltaPosition = position - gesture.position;
		gesture.position = position;
		gesture.swipeLength = drag.magnitude;
		gesture.swipe = drag.magnitude < MinSwipeLength ? SwipeDirection.None
			: sectors[((int)System.Math.Round(System.Math.Atan2(drag.y, drag.x) / (System.Math.PI / 4)) + 8) % 8];
		gesture.pickedObject = Pick(position);
		if (held)
		{
			On_TouchDown?.Invoke(gesture);
			return;
		}
		Gesture ended = gesture;
		gesture = null;
		if (Time.time - startTime < MaxTapTime && drag.magnitude < MaxTapMove) On_SimpleTap?.Invoke(ended);
		On_TouchUp?.Invoke(ended);
	}

	static GameObject Pick(Vector2 screenPosition)
	{
		Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(screenPosition));
		return hit ? hit.gameObject : null;
	}
}

public class Gesture
{
	public GameObject pickedObject;
	public Vector2 startPosition, position, deltaPosition;
	public EasyTouch.SwipeDirection swipe;
	public float swipeLength;

	public Vector3 GetTouchToWorldPoint(float z) => Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));

	// No UI takes pointer hits here.
	public bool IsOverUIElement() => false;
}
