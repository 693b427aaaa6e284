/*
 * Drives a soft-body player from EasyTouch gestures and its own collisions and triggers. A tap
 * away from the blob throws a rope: an animated line ends in a pooled DistanceJoint2D joined to
 * the blob, and the coroutines change its length on vertical swipes. A touch that starts on the
 * blob aims instead, and each drag frame fires a pooled jelly ball, which costs power on the UI
 * slider. Touch handlers share per-touch flags and must run in order: On_TouchStart records the
 * start point and time, On_TouchDown updates speed and swipe direction each frame, and On_TouchUp
 * or On_SimpleTap acts on them. The component registers itself in Singleton<Manager>, and several
 * coroutines reach the joint through that entry, so it must be set before a rope is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlobTossSystem : MonoBehaviour
{
    /// <summary>
    /// Screen point the current aim or drag is measured from; On_TouchStart sets it to the touch
    /// start, ShootJellySwipe to the blob's screen position.
    /// </summary>
    private Vector2 start;
    /// <summary>
    /// Seconds between On_TouchStart and the latest SwipeSpeed call; ActivateRope refuses a rope
    /// when this reaches 0.5.
    /// </summary>
    private float touchtime;
    private float starttime = 0;
    public GameObject visual;
    public GameObject jellyball;
    public GameObject jellyropeflash;
    public GameObject jellyropeball;
    public GameObject coinsparkle;

    public Vector2 jellyshootdirection;
    public Slider uijellypower;
    public GameObject spawnmini;
    public GameObject spawnmedium;
    public GameObject jointSpot;
    public bool swipeToJump;
    private float activetouchtime;
    public JellySprite body;

    public bool doubletouch;

    /// <summary>
    /// Grows by the fixed step in FixedUpdate and is zeroed by two-finger touches; On_TouchUp skips
    /// swipe handling while it is at most 0.3 s.
    /// </summary>
    public float time_since_pinch;
    /// <summary>
    /// True from the moment ThrowRope attaches the joint until DetatchRope releases it; while
    /// false, LateUpdate collapses the rope line.
    /// </summary>
    private bool isUsingRope;
    /// <summary>
    /// Set when a touch begins on the blob; makes On_TouchDown aim and fire and On_TouchUp fire
    /// once more, and makes DetatchRope return early.
    /// </summary>
    private bool isTouchingJelly;
    private Transform ropeorigin;
    public GameObject lastjointInstance;
    public DistanceJoint2D djoint;
    private bool active;
    /// <summary>
    /// 40% of the distance at attach time; each pull or extend step moves the joint by a tenth of
    /// it, e.g. a 10-unit rope gives 4 and steps of 0.4.
    /// </summary>
    private float ropepullamount;
    /// <summary>
    /// Raised by 0.0001 per pull or extend step and reset only in ActivateRope; pulls stop
    /// shortening once it reaches ropepullamount, extends once it reaches twice that.
    /// </summary>
    private float ropepulled;
    public CanvasGroup cg2;
    private GameObject lastjointball;
    /// <summary>
    /// Set by SwipeProcess for most swipe directions and cleared at touch start or tap;
    /// ActivateRope returns early while it is set.
    /// </summary>
    private bool swipetriggered;
    private float newdist;
    public CanvasGroup cg;
    /// <summary>
    /// Raised in ActivateRope and lowered at the end of ThrowRope, so a second activation during a
    /// throw first returns the camera to the player.
    /// </summary>
    private bool isRopeActivated;
    private float dragdistance;
    /// <summary>
    /// Progress of the rope-throw line animation, from 0 to 1.
    /// </summary>
    private float counter;
    /// <summary>
    /// True while ThrowRope animates the line toward the touch point; stops LateUpdate from
    /// collapsing the line during that time.
    /// </summary>
    private bool isStartRopeTossed;
    private Vector3 lasttouchedPosition;
    public bool isRopeUsed;
    public GameObject uiDeactivaterope;
    private BlobEyes blobeyes;
    private bool isJellyButtonShooting;
    public GameObject touchrings;
    public GameObject ropeholder;
    public bool isSimpleTapped;
    /// <summary>
    /// Drag length in pixels divided by 20 with integer division; used as the step count for
    /// RopePull and RopeExtend.
    /// </summary>
    private int swipedistance;
    private bool isShootAngleVisible;

    public Vector3 shootoffset;
    public RectTransform JellyButton;
    private Vector3 buttonoffset;
    /// <summary>
    /// Finger speed in pixels per second, from the last frame's movement divided by Time.deltaTime.
    /// </summary>
    public float nowdelta;
    private bool isTouchedObject;
    private EasyTouch.SwipeDirection swipedirection;
    public bool isShooting;
    public GameObject go;
    public TouchSystem ts;
    public UltraSmoothFollow ultrasmoothfollow;
    public LineRenderer lineRenderer;
    public LineRenderer shootangle;
    public float lastcollisiontime;
    private LineRenderer activeropeline;
    /// <summary>
    /// Every layer except "player", built by bit inversion in Start.
    /// </summary>
    private LayerMask mask;
    public float current_velocity_x;
    public float current_velocity_y;
    public bool isVisible;
    public Vector2 centralvelocity;

    /// <summary>
    /// ThrowRope adds 0.01 / 0.1 = 0.1 to counter every 0.04 s, so the line reaches the touch point
    /// in about ten ticks.
    /// </summary>
    private float lineDrawSpeed = 0.1f;

    public GameObject FireballPurple;
    private GameObject instance;
    /// <summary>
    /// ShootJelly adds 0.2 per ball and takes one unit off the power slider each time this reaches
    /// 1, so roughly one unit per five balls.
    /// </summary>
    private float jellyshot;
    public bool isPropHatActive;
    public GameObject prophat;
    public GameObject electricSparks;
    private float springDamping;

    /// <summary>
    /// ShootAngleFader lowers this by 0.01 every 0.05 s until it drops below zero and then puts it
    /// back to 0.5.
    /// </summary>
    private float fadeend = 0.5f;
    private float fadestart = 0.1f;
    public float normalx;
    public float normaly;
    public GameObject smokepuff;
    public GameObject bubblesEnviro;
    public GameObject lastbubbleenviro;
    public GameObject blowbubbles;
    public bool isSwimming;

    /// <summary>
    /// Upper caps applied by LimitVelocity to the sampled velocity components.
    /// </summary>
    public Vector2 maxVelocity = new Vector2(20, 20);
    public Vector2 minVelocity = new Vector2(-20, -20);
    public GameObject watersplash;
    private GameObject lastsplash;
    private BubbleEnviromentSystem bubbleenviromentsystem;
    /// <summary>
    /// Threshold for hard impacts: a reference-point velocity component beyond plus or minus this
    /// value counts as one.
    /// </summary>
    private float jellyballabsorb = 2;
    public GameObject sparkspow;
    private float collisionamount = 14;
    private float springStiffness = 8;
    private float springFlyingStiffness = 20;
    private float springFlyingDamping = 5;

    /// <summary>
    /// Drag and gravity values that the propeller hat and swimming transitions swap in and out;
    /// gravityPull is doubled to -0.8 so the body rises.
    /// </summary>
    private float normalDrag = 0.1f;
    private float FlyingDrag = 1;
    private float gravityPull = -0.4f;
    private float gravityNorm = 5;

    /// <summary>
    /// Fixed push vectors for MovePlayer; left points along +x and right along -x, as the code has
    /// them.
    /// </summary>
    private Vector2 up = new Vector2(0, 10);
    private Vector2 down = new Vector2(0, -10);
    private Vector2 left = new Vector2(10, 0);
    private Vector2 right = new Vector2(-10, 0);

    private float gravityInwater = 1f;
    public Vector3 BubbleEnviromentOffset = new Vector3(0, 0, -2);

    /// <summary>
    /// Subscribes the handlers to EasyTouch's static events; OnDisable and OnDestroy remove the
    /// same set, and removing a delegate that is no longer attached does nothing.
    /// </summary>
    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
        EasyTouch.On_TouchDown += On_TouchDown;

        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;

        EasyTouch.On_TouchUp2Fingers += On_TouchUp2Fingers;

        EasyTouch.On_TouchDown2Fingers += On_TouchDown2Fingers;

        EasyTouch.On_SimpleTap2Fingers += On_SimpleTap2Fingers;
    }

    private void OnDisable()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;

        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers;

        EasyTouch.On_TouchDown2Fingers -= On_TouchDown2Fingers;

        EasyTouch.On_SimpleTap2Fingers -= On_SimpleTap2Fingers;
    }

    private void OnDestroy()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;

        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers;

        EasyTouch.On_TouchDown2Fingers -= On_TouchDown2Fingers;

        EasyTouch.On_SimpleTap2Fingers -= On_SimpleTap2Fingers;
    }

    /// <summary>
    /// Caches the JellySprite and registers this controller early so that other Awake or Start code
    /// can find it through the Manager singleton.
    /// </summary>
    private void Awake()
    {
        body = GetComponent<JellySprite>();
        Singleton<Manager>._player = this.transform;
        Singleton<Manager>._playercontroller = this;
    }



    /// <summary>
    /// Shortens the rope in two steps; the joint must already exist, because RopePull reads its
    /// distance on the first step.
    /// </summary>
    public void StartRopePull()
    {
        StartCoroutine(RopePull(2));
    }
    /// <summary>
    /// Lengthens the rope with RopeExtend's default of six steps.
    /// </summary>
    public void StartRopeExtend()
    {
        StartCoroutine(RopeExtend());
    }



    /// <summary>
    /// Marks the touch as spent on an object before releasing, so the button press is not read as a
    /// world touch.
    /// </summary>
    public void DetatchRopeButton()
    {
        isTouchedObject = true;

        DetatchRope();
    }


    /// <summary>
    /// Cancels any pending throw animation, returns the camera to the player, and, unless the touch
    /// is on the blob, unhooks the joint and hides its line and anchor ball. The catch ignores any
    /// exception inside, such as a missing follow script or line, and the remaining steps are then
    /// skipped.
    /// </summary>
    public void DetatchRope()
    {
        isStartRopeTossed = false;
        if (cg2) {
            cg2.interactable = false;
        }
        try
        {
            ultrasmoothfollow.target = transform;
            if (isTouchingJelly)
            {
                return;
            }
            isUsingRope = false;
			if (djoint != null)
			{
                djoint.connectedBody = null;
                activeropeline.enabled = false;
                lastjointball.gameObject.SetActive(false);
            }
        }
        catch
        {
        }
    }


    /// <summary>
    /// Shortens the joint by ropepullamount * 0.1 per step for up to `amount` steps, waiting about
    /// a frame between them. For example, 10 units gives a 4 pull amount, so three steps take the
    /// rope to 8.8. At a distance of 1 or less it also starts a two-step RopeExtend, which keeps a
    /// pulled rope from closing to zero.
    /// </summary>
    public IEnumerator RopePull(int amount = 6)
    {
        Debug.Log("Ropepull Started");

        for (int i = 0; i < amount; i++)
        {
            // Goes through the singleton's joint rather than a local field, so it acts on
            // whichever controller is registered.
            if (Singleton<Manager>._playercontroller.djoint.distance <= 1f)
            {
                Singleton<Manager>._playercontroller.StartCoroutine(RopeExtend(2));
            }
            ropepulled += 0.0001f;
            // Once the pull budget is used up, the step neither shortens nor waits, so the
            // remaining steps finish in the same frame.
            if (ropepulled >= ropepullamount)
            {
                active = false;
            }
            else
            {
                Singleton<Manager>._playercontroller.djoint.distance -= ropepullamount * 0.1f;
                yield return new WaitForSeconds(0.0051f);
            }
        }

        Debug.Log("Ropepull End");
        yield return null;
    }


    /// <summary>
    /// Mirror of RopePull that lengthens by a tenth of ropepullamount per step, against a budget
    /// twice as large, and detaches the rope if the distance is 1 or less.
    /// </summary>
    public IEnumerator RopeExtend(int amount = 6)
    {
        Debug.Log("RopeExtend Started");

        for (int i = 0; i < amount; i++)
        {
            if (Singleton<Manager>._playercontroller.djoint.distance <= 1f)
            {
                Singleton<Manager>._playercontroller.DetatchRope();
            }
            ropepulled += 0.0001f;
            if (ropepulled >= ropepullamount * 2)
            {
                active = false;
            }
            else
            {
                Singleton<Manager>._playercontroller.djoint.distance += ropepullamount * 0.1f;
                yield return new WaitForSeconds(0.0051f);
            }
        }
        Debug.Log("Ropepull End");
        yield return null;
    }

    /// <summary>
    /// Taps are ignored while flying with the hat or swimming. Otherwise the per-touch rope and
    /// swipe flags are cleared and the picked object decides: a screw head shows its spawner and
    /// throws a rope, the blob releases the rope, and anything else throws a rope. A tap that picks
    /// no object does nothing further. isSimpleTapped is consumed by On_TouchUp.
    /// </summary>
    public void On_SimpleTap(Gesture gesture)
    {
        swipetriggered = false;
        isSimpleTapped = true;
        if (isPropHatActive || isSwimming)
        {
            return;
        }
        Debug.Log("Touched   tapped  Rope Activating");
        isRopeUsed = false;
        isTouchingJelly = false;

        if (gesture.pickedObject != null)
        {
            Debug.Log("Touched  " + gesture.pickedObject);
            if (gesture.pickedObject.name == "ScrewHead")
            {
                // Assumes the screw head has a CircleSpawnerSystem on itself or a parent;
                // GetComponentInParent returns null otherwise, and the next line would throw.
                CircleSpawnerSystem cs = gesture.pickedObject.GetComponentInParent<CircleSpawnerSystem>();
                cs.ShowSpawns();
                ActivateRope(gesture);
            }
            else if (gesture.pickedObject.name == "PinkBlobMed")
            {
                isTouchingJelly = true;
                DetatchRope();
            }
            else
            {
                isTouchingJelly = false;
                ActivateRope(gesture);
            }
        }
    }

    /// <summary>
    /// Retargets the camera follow script; does nothing if none was found in Start.
    /// </summary>
    public void CameraFollow(Transform target)
    {
        if (ultrasmoothfollow)
        {
            ultrasmoothfollow.target = target;
        }
    }

    /// <summary>
    /// Accepts only a short, still touch: no swipe, no rope used this touch, touchtime under 0.5 s
    /// and under 25 px of movement. A 0.3 s touch that moved 10 px passes; one that moved 30 px is
    /// rejected. When not swimming it resets the pull budget, marks the throw as started, places
    /// touch rings at the world point and runs ThrowRope.
    /// </summary>
    public void ActivateRope(Gesture gesture)
    {
        dragdistance = Vector2.Distance(gesture.startPosition, gesture.position);
        Debug.Log("* ActivateRope  " + gesture.swipe + "   Swipe Distance " + isRopeActivated + "  " + gesture.swipeLength + "  dragdistance " + dragdistance + "  touchtime:" + touchtime + "  nowdelta magnitude  " + nowdelta + "   swimming: " + isSwimming + "  swipetriggered " + swipetriggered);

        if (swipetriggered)
        {
            return;
        }

        if (isRopeUsed)
        {
            return;
        }


        if (touchtime >= 0.5f)
        {
            return;
        }

        if (dragdistance >= 25)
        {
            return;
        }

        Debug.Log("* ActivatedRope tests passed ");


        if (isRopeActivated)
        {
            CameraFollow(transform);
            isRopeActivated = false;
        }

        isRopeActivated = true;

        if (!isSwimming)
        {
            ropepulled = 0;
            counter = 0;
            isStartRopeTossed = true;

            // Projects the screen touch to a world point 100 units in front of the camera; this
            // becomes both the anchor and the end of the throw animation.
            lasttouchedPosition = gesture.GetTouchToWorldPoint(100f);

            GameObject rings = CFX_SpawnSystem.GetNextObject(touchrings);
            rings.transform.position = lasttouchedPosition;


            StartCoroutine(ThrowRope());

            Debug.Log("ActivateRope **  Rope Activated ** ");
        }
    }

    public void On_SimpleTap2Fingers(Gesture gesture)
    {
    }

    /// <summary>
    /// Zeroing the pinch timer here and on two-finger down stops the single-finger release right
    /// after a pinch from acting as a swipe.
    /// </summary>
    public void On_TouchStart2Fingers(Gesture gesture)
    {
        time_since_pinch = 0;
    }

    public void On_TouchUp2Fingers(Gesture gesture)
    {
    }

    public void On_TouchDown2Fingers(Gesture gesture)
    {
        time_since_pinch = 0;
    }

    /// <summary>
    /// The int cast comes before the division, so 130.7 px becomes 130 and then 6 steps, and
    /// anything under 20 px gives 0 steps. Speed is this frame's movement over Time.deltaTime, e.g.
    /// 15 px in 0.016 s is about 937 px/s. The log line prints the speed from before this update.
    /// </summary>
    private void SwipeSpeed(Gesture gesture)
    {
        swipedistance = (int)Vector2.Distance(gesture.startPosition, gesture.position) / 20;
        Debug.Log(" SwipeSpeed nowdelta " + nowdelta + " gesture.swipeLength " + swipedistance);
        touchtime = Time.time - starttime;
        nowdelta = gesture.deltaPosition.magnitude;
        nowdelta /= Time.deltaTime;
    }

    /// <summary>
    /// Entry point for an on-screen shoot control: it enters aiming mode, measures later drags from
    /// the blob's screen position, and fires one ball at once using the last jellyshootdirection.
    /// </summary>
    public void ShootJellySwipe()
    {
        isTouchingJelly = true;
        isShooting = true;
        isJellyButtonShooting = true;
        isShootAngleVisible = true;

        start = Camera.main.WorldToScreenPoint(transform.position);

        if (isTouchingJelly)
        {
            ShootJelly();
        }
    }

    /// <summary>
    /// Checks run in a fixed order, and each early return stops the later ones. The order is: final
    /// shot if aiming, ball pickup, consumed tap, blob release or rope attempt, pinch window,
    /// double touch, and then swipe handling with a push. The push is the screen drag scaled by
    /// nowdelta/200, so a 200 px drag at 1000 px/s gives a force of 1000 along the drag. blobeyes
    /// must be set by Start before this runs.
    /// </summary>
    public void On_TouchUp(Gesture gesture)
    {
        Debug.Log("BlobTossSystem On_TouchUp  SWIPE: " + gesture.swipe);
        SwipeSpeed(gesture);

        if (isTouchingJelly)
        {
            ShootJelly();
            isTouchingJelly = false;
            isShooting = false;
            return;
        }

        // Picking up a ball adds its powerlevel to the slider, spawns the pooled effect at the
        // ball and deactivates the ball so the pool can reuse it.
        if (gesture.pickedObject != null)
        {
            switch (gesture.pickedObject.gameObject.name)
            {
                case "JellyBall":
                    uijellypower.value += gesture.pickedObject.gameObject.GetComponent<JellyBallSystem>().powerlevel;
                    GameObject effect = CFX_SpawnSystem.GetNextObject(go);
                    gesture.pickedObject.gameObject.SetActive(false);
                    effect.transform.position = gesture.pickedObject.gameObject.transform.position;
                    break;
            }
        }


        if (isSimpleTapped)
        {
            isSimpleTapped = false;
            isTouchingJelly = false;
            return;
        }


        if (gesture.pickedObject != null)
        {
            if (gesture.pickedObject.name == "PinkBlobMed")
            {
                Debug.Log("BlobTossSystem On_TouchUp overui:" + gesture.IsOverUIElement() + "  " + gesture.pickedObject.name);
                isTouchingJelly = true;
                DetatchRope();
                return;
            }
            else
            {
                isTouchingJelly = false;
                ActivateRope(gesture);
            }
        }

        // Touches ending within 0.3 s of a two-finger touch skip the swipe and push, so pinch
        // gestures do not fling the blob.
        if (time_since_pinch <= 0.3f)
        {
            return;
        }


        if (doubletouch)
        {
            doubletouch = false;
            isTouchingJelly = false;
            return;
        }
        SwipeProcess(gesture);
        body.AddForce((gesture.position - start) * (nowdelta / 200));
        Debug.Log("BlobTossSystem On_TouchUp END direction " + blobeyes.lookdirection);
        isTouchingJelly = false;
    }

    /// <summary>
    /// Codes 1 to 4 apply a force of magnitude 100 (a 10-length vector times 10); any other code
    /// does nothing.
    /// </summary>
    public void MovePlayer(int direction)
    {
        switch (direction)
        {
            case 1:
                body.AddForce(up * 10);
                break;
            case 2:
                body.AddForce(down * 10);
                break;
            case 3:
                body.AddForce(left * 10);
                break;
            case 4:
                body.AddForce(right * 10);
                break;
        }
    }

    /// <summary>
    /// Fires a ball every 0.05 s while fadeend counts down from 0.5 by 0.01, which makes about 51
    /// balls over about 2.5 s, then restores the fade values and hides the aim line.
    /// </summary>
    private IEnumerator ShootAngleFader()
    {
        while (fadeend >= 0)
        {
            yield return new WaitForSeconds(0.05f);

            fadeend -= 0.01f;
            fadestart -= 0.01f;
            ShootJelly();
        }
        fadeend = 0.5f;
        fadestart = 0.1f;
        isShootAngleVisible = false;
    }


    /// <summary>
    /// Works only in aiming mode. A finger within 3 world units of the blob changes nothing, so the
    /// last aim is kept. Otherwise the world offset drives the aim line drawn in LateUpdate, and
    /// the screen drag times 10 becomes the shot direction and eye direction. A ball is fired on
    /// every call, so dragging fires continuously.
    /// </summary>
    public void UpdateShootAngle(Gesture gesture)
    {
        isShootAngleVisible = true;

        if (isTouchingJelly)
        {
            Vector3 pos3d = gesture.GetTouchToWorldPoint(100f);
            float dist = Vector2.Distance(pos3d, transform.position);

            if (dist <= 3)
            {
                return;
            }

            if (isJellyButtonShooting)
            {
                shootoffset = pos3d - transform.position;
            }
            else
            {
                shootoffset = pos3d - transform.position;
            }

            pos3d = new Vector3(pos3d.x, pos3d.y, 0);
            jellyshootdirection = (gesture.position - start) * 10;
            blobeyes.lookdirection = jellyshootdirection;

            ShootJelly();
        }
    }

    /// <summary>
    /// Resets the per-touch state and records where and when the touch began for SwipeSpeed.
    /// Contains matches children such as "PinkBlobMed-inner", where the tap and release handlers
    /// compare names exactly. TouchedObject's result is stored for the rest of the touch.
    /// </summary>
    public void On_TouchStart(Gesture gesture)
    {
        Debug.Log("BlobTossSystem On_TouchStart " + gesture.position);
        start = gesture.startPosition;
        starttime = Time.time;
        swipetriggered = false;

        isRopeUsed = false;
        if (gesture.pickedObject != null)
        {
            if (gesture.pickedObject.name.Contains("PinkBlobMed"))
            {
                isTouchingJelly = true;
            }
            else
            {
                isTouchingJelly = false;
            }
            Debug.Log("BlobTossSystem Touched   tapped " + gesture.pickedObject.name);
            isTouchedObject = TouchedObject(gesture.pickedObject);
            Debug.Log("BlobTossSystem On_TouchStart " + gesture.pickedObject.gameObject.name);
        }
    }

    /// <summary>
    /// Shortens the joint by 0.01 per call with no lower limit; PullDownRope lengthens it by the
    /// same amount and releases the rope once it reaches 100.
    /// </summary>
    public void PullUpRope()
    {
        if (djoint)
        {
            djoint.distance -= .01f;
        }
    }

    public void PullDownRope()
    {

        if (djoint)
        {
            djoint.distance += .01f;
            if (djoint.distance >= 100)
            {
                DetatchRope();
            }
        }
    }

    /// <summary>
    /// Acts on the swipe direction last seen in On_TouchDown; directions not listed return without
    /// changes. Up pulls and Down extends by swipedistance steps, and a swipe at 3500 px/s or
    /// faster while attached also releases the rope. Diagonal, None, Left and Right swipes only set
    /// the flags that block rope throws until the next touch or tap.
    /// </summary>
    private void SwipeProcess(Gesture gesture)
    {
        switch (swipedirection)
        {
            default:
                return;
            case EasyTouch.SwipeDirection.Other:
                swipetriggered = false;
                break;
            case EasyTouch.SwipeDirection.Down:
                swipetriggered = true;
                isRopeUsed = true;
                Singleton<Manager>._playercontroller.StartCoroutine(RopeExtend(swipedistance));
                Singleton<Manager>._playercontroller.CameraFollow(Singleton<Manager>._playercontroller.transform);
                if (isUsingRope)
                {
                    if (nowdelta >= 3500)
                    {
                        DetatchRope();
                    }
                }
                break;
            case EasyTouch.SwipeDirection.Up:
                swipetriggered = true;
                isRopeUsed = true;
                Singleton<Manager>._playercontroller.StartCoroutine(RopePull(swipedistance));
                Singleton<Manager>._playercontroller.CameraFollow(Singleton<Manager>._playercontroller.transform);
                if (isUsingRope)
                {
                    if (nowdelta >= 3500)
                    {
                        DetatchRope();
                    }
                }
                break;
            case EasyTouch.SwipeDirection.None:
                swipetriggered = true;
                isRopeUsed = true;
                break;
            case EasyTouch.SwipeDirection.UpLeft:
                swipetriggered = true;
                break;
            case EasyTouch.SwipeDirection.UpRight:
                swipetriggered = true;
                break;
            case EasyTouch.SwipeDirection.DownLeft:
                swipetriggered = true;
                break;
            case EasyTouch.SwipeDirection.DownRight:
                swipetriggered = true;
                break;
            case EasyTouch.SwipeDirection.Left:
                isRopeUsed = true;
                swipetriggered = true;
                break;
            case EasyTouch.SwipeDirection.Right:
                isRopeUsed = true;
                swipetriggered = true;
                break;
        }
    }

    /// <summary>
    /// Runs repeatedly while the finger is held. It keeps the swipe direction and speed current for
    /// On_TouchUp, and in aiming mode updates the aim and fires before returning. Otherwise,
    /// touching a jelly ball collects it and touching an object named "Bubble" pops it.
    /// </summary>
    public void On_TouchDown(Gesture gesture)
    {
        SwipeSpeed(gesture);

        swipedirection = gesture.swipe;
        activetouchtime = Time.time - starttime;

        if (isTouchingJelly)
        {
            UpdateShootAngle(gesture);
            isShooting = true;
            return;
        }
        if (gesture.pickedObject != null)
        {
            switch (gesture.pickedObject.gameObject.name)
            {
                case "JellyBall":
                    uijellypower.value += gesture.pickedObject.gameObject.GetComponent<JellyBallSystem>().powerlevel;
                    GameObject effect = CFX_SpawnSystem.GetNextObject(go);
                    gesture.pickedObject.gameObject.SetActive(false);
                    effect.transform.position = gesture.pickedObject.gameObject.transform.position;
                    break;
            }

            if (gesture.pickedObject.name == "Bubble")
            {
                gesture.pickedObject.GetComponent<BubbleSystem>().PopBubble();
            }
        }

        nowdelta = gesture.deltaPosition.magnitude;
        nowdelta /= Time.deltaTime;
    }

    /// <summary>
    /// Registers the controller again and looks up scene objects by name, tag or type. "RopeOrigin"
    /// and "JellyBallPower" must exist, because Start dereferences them directly and would throw
    /// otherwise. The LineRenderer on this object is the rope line used by LateUpdate and
    /// ThrowRope.
    /// </summary>
    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        Debug.Log("Player Controller Init Started");
        Singleton<Manager>._player = this.transform;
        Singleton<Manager>._playercontroller = this;

        mask = ~(1 << LayerMask.NameToLayer("player"));

        gravityNorm = 5;
        ropeorigin = GameObject.Find("RopeOrigin").transform;
        blobeyes = GetComponentInChildren<BlobEyes>();
        bubbleenviromentsystem = FindObjectOfType<BubbleEnviromentSystem>();

        ropeholder = GameObject.FindGameObjectWithTag("RopeHolder");
        uijellypower = GameObject.Find("JellyBallPower").GetComponent<Slider>();

        ts = FindObjectOfType<TouchSystem>();
        ultrasmoothfollow = Camera.main.GetComponent<UltraSmoothFollow>();

        CameraFollow(transform);
        StopCoroutine(CheckIfVisible());
        StartCoroutine(CheckIfVisible());

        Debug.Log("Player Controller Init Finished");
    }

    /// <summary>
    /// Runs after physics so that the lines follow the blob's final positions. With no rope and no
    /// throw running, both rope ends sit on the first reference point, hiding the line. The aim
    /// line is drawn from the blob to blob plus shootoffset at z + 1.8. The first rope point is
    /// then moved to the rope origin every frame.
    /// </summary>
    private void LateUpdate()
    {
        if (!isUsingRope)
        {
            if (!isStartRopeTossed)
            {
                lineRenderer.SetPosition(0, body.ReferencePoints[0].Body2D.position);
                lineRenderer.SetPosition(1, body.ReferencePoints[0].Body2D.position);
            }
        }

        if (isShootAngleVisible)
        {
            Singleton<Manager>._playercontroller.shootangle.SetPosition(1, transform.position + new Vector3(0, 0, 1.8f));
            Singleton<Manager>._playercontroller.shootangle.SetPosition(0, transform.position + shootoffset + new Vector3(0, 0, 1.8f));
        }

        if (lineRenderer)
        {
            Vector3 origin = ropeorigin.position + new Vector3(0, 0, 0);
            Vector3 position = (djoint != null ? djoint.transform.position : origin) - new Vector3(0, 0, -1);

            lineRenderer.SetPosition(0, origin);
        }
    }

    /// <summary>
    /// Sets a velocity component to its limit when the sampled velocity of reference point 1
    /// reaches the maximum, or when the central point's y falls to the minimum.
    /// </summary>
    private void LimitVelocity()
    {
        if (current_velocity_x >= maxVelocity.x)
        {
            body.CentralPoint.Body2D.velocity = new Vector2(maxVelocity.x, body.CentralPoint.Body2D.velocity.y);
        }
        if (current_velocity_y >= maxVelocity.y)
        {
            body.CentralPoint.Body2D.velocity = new Vector2(body.CentralPoint.Body2D.velocity.x, maxVelocity.y);
        }
        if (current_velocity_x >= maxVelocity.x)
        {
            body.CentralPoint.Body2D.velocity = new Vector2(maxVelocity.x, body.CentralPoint.Body2D.velocity.y);
        }
        if (centralvelocity.y <= minVelocity.y)
        {
            body.CentralPoint.Body2D.velocity = new Vector2(body.CentralPoint.Body2D.velocity.x, minVelocity.y);
        }
        if (centralvelocity.y <= minVelocity.y)
        {
            body.CentralPoint.Body2D.velocity = new Vector2(minVelocity.x, body.CentralPoint.Body2D.velocity.y);
        }
    }

    /// <summary>
    /// Every 0.3 s checks whether the renderer is seen by the main camera; when it is off-screen
    /// and no speed-up is running, the camera retargets the player and starts a faster catch-up.
    /// </summary>
    private IEnumerator CheckIfVisible()
    {
        while (true)
        {
            yield return new WaitForSeconds(.3f);
            if (GetComponent<Renderer>().IsVisibleFrom(Camera.main))
            {
                isVisible = true;
            }
            else
            {
                isVisible = false;
            }

            if (!isVisible && !ultrasmoothfollow.isSpeedUpSmoothing)
            {
                ultrasmoothfollow.target = transform;
                StartCoroutine(ultrasmoothfollow.SpeedUpSmooth());
            }
        }
    }

    /// <summary>
    /// Spawns the anchor ball, animates the line from the blob to the touch point, then places a
    /// pooled joint there. The joint's distance is set to the current gap, so attaching causes no
    /// jerk. It then follows the anchor with the camera, releases at once if the anchor is within
    /// 1.2 units or the touch is on the blob, and finishes with a three-step pull.
    /// </summary>
    private IEnumerator ThrowRope()
    {
        Debug.Log("ThrowRope  Rope Starting ");

        // A rope still attached lets go before the new one is thrown.
        if (djoint != null)
        {
            djoint.connectedBody = null;
            activeropeline.enabled = false;
            lastjointball.SetActive(false);
        }
        lastjointball = CFX_SpawnSystem.GetNextObject(jellyropeball);
        lastjointball.transform.position = lasttouchedPosition;

        counter = 0;
        if (isStartRopeTossed)
        {
            while (counter < 1f)
            {
                yield return new WaitForSeconds(0.04f);
                if (counter < 1f)
                {
                    counter += 0.01f / lineDrawSpeed;
                    Vector3 lineDraw = Vector3.Lerp(body.ReferencePoints[0].Body2D.position, lasttouchedPosition, counter);
                    lineRenderer.SetPosition(1, lineDraw);
                }
            }
        }

        isStartRopeTossed = false;

        lastjointInstance = CFX_SpawnSystem.GetNextObject(jointSpot);
        lastjointInstance.transform.position = lasttouchedPosition;

        djoint = lastjointInstance.GetComponent<DistanceJoint2D>();

        // If either object is missing, newdist keeps its value from the previous throw.
        if (lastjointInstance && body)
        {
            newdist = Vector2.Distance(lastjointInstance.transform.position, body.ReferencePoints[0].Body2D.position);
        }
        djoint.distance = newdist;
        ropepullamount = newdist * 0.4f;

        GameObject lastjointflash = CFX_SpawnSystem.GetNextObject(jellyropeflash);
        lastjointflash.transform.position = lastjointInstance.transform.position;
        djoint.connectedBody = body.ReferencePoints[0].Body2D;

        CameraFollow(djoint.transform);
        activeropeline = djoint.GetComponent<LineRenderer>();
        activeropeline.enabled = true;

        isUsingRope = true;

        if (cg)
        {
            cg.interactable = true;
        }
        if (djoint.distance <= 1.2f || isTouchingJelly)
        {
            DetatchRope();
        }

        // Started through the singleton's controller, so the pull runs on that MonoBehaviour.
        Singleton<Manager>._playercontroller.StartCoroutine(RopePull(3));
        isRopeActivated = false;
        Debug.Log("**** ThrowRope  Rope Thrown **** ");
    }

    /// <summary>
    /// Samples velocities for LimitVelocity and the collision handler, and advances the collision
    /// and pinch timers; inside FixedUpdate, Time.deltaTime is the fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        Debug.DrawLine(body.CentralPoint.Body2D.position, (Vector3)body.CentralPoint.Body2D.position + new Vector3(40, 0, 0), Color.red);

        current_velocity_x = body.ReferencePoints[1].Body2D.velocity.x;
        current_velocity_y = body.ReferencePoints[1].Body2D.velocity.y;
        centralvelocity = body.CentralPoint.Body2D.velocity;
        lastcollisiontime += Time.deltaTime;
        time_since_pinch += Time.deltaTime;
    }

    /// <summary>
    /// Spawns a single pooled effect at the given point, flattened to z = 0.
    /// </summary>
    public void spawnCluster(Vector3 pos)
    {
        for (int j = 0; j < 1; j++)
        {
            GameObject effect = CFX_SpawnSystem.GetNextObject(go);
            effect.transform.position = new Vector3(pos.x, pos.y, 0);
        }
    }

    /// <summary>
    /// Each call costs 0.2 toward a slider unit. A full-size ball (0.35) needs at least 1 power,
    /// and otherwise a small one (0.1) is fired. The pooled ball is reset (lifetime, position,
    /// scale, velocity) before a force of jellyshootdirection * 1.5 is applied, e.g. a 50 px drag
    /// gives 500 and then 750. Naming it "JellyBall" lets the pickup checks recognise it later.
    /// </summary>
    public void ShootJelly()
    {
        float jellyscale = 0.35f;
        jellyshot += 0.2f;
        if (jellyshot >= 1f)
        {
            uijellypower.value--;
            jellyshot = 0;
        }


        if (uijellypower.value >= 1f)
        {
            instance = CFX_SpawnSystem.GetNextObject(jellyball);
        }
        else
        {
            instance = CFX_SpawnSystem.GetNextObject(jellyball);
            jellyscale = 0.1f;
        }

        Rigidbody2D mproj = instance.GetComponent<Rigidbody2D>();
        WaterSplashSystem wtss = instance.transform.GetComponent<WaterSplashSystem>();
        wtss.timealive = 0;
        instance.transform.position = body.ReferencePoints[0].Body2D.position;
        instance.transform.localScale = new Vector3(jellyscale, jellyscale, jellyscale);

        mproj.velocity = Vector2.zero;
        mproj.angularVelocity = 0;
        mproj.AddForce(jellyshootdirection*1.5f);
        instance.transform.name = "JellyBall";
    }

    /// <summary>
    /// Shows smoke, and after 0.5 s restores ground gravity, drag, mass and angular drag; InitMass
    /// pushes these values to the body's points.
    /// </summary>
    public IEnumerator DeActivatePropellerHat()
    {
        GameObject smoke = CFX_SpawnSystem.GetNextObject(smokepuff);
        smoke.transform.position = (Vector3)body.ReferencePoints[0].Body2D.position - new Vector3(.5f, -1f, 0);
        smoke.transform.name = "SmokePuff";

        yield return new WaitForSeconds(.5f);


        body.m_GravityScale = gravityNorm;
        body.m_Drag = normalDrag;
        body.m_Mass = 1;
        body.m_AngularDrag = .05f;
        body.InitMass();
        isPropHatActive = false;
        prophat.SetActive(false);
    }

    /// <summary>
    /// The flag is set at once so that taps are ignored right away. After 0.5 s gravity becomes
    /// -0.8 so the blob floats, drag drops to 0, and mass ends at 0.4 because the later assignment
    /// wins. WakeUp makes sleeping bodies react to the new settings.
    /// </summary>
    private IEnumerator ActivatePropellerHat()
    {
        isPropHatActive = true;
        prophat.SetActive(true);
        body.m_Drag = FlyingDrag;

        GameObject sparks = CFX_SpawnSystem.GetNextObject(electricSparks);
        sparks.transform.position = (Vector3)body.ReferencePoints[0].Body2D.position - new Vector3(.5f, -1f, 0);
        sparks.transform.name = "ElectricSparks";

        yield return new WaitForSeconds(.5f);

        body.m_GravityScale = gravityPull * 2;
        body.m_Mass = .5f;
        body.m_AngularDrag = .01f;
        body.m_Mass = .4f;
        body.m_AngularDrag = 0;
        body.m_Drag = 0;
        body.InitMass();
        body.WakeUp();
        Debug.Log("About to Fly " + body.m_GravityScale);
    }

    /// <summary>
    /// Jelly balls are collected and hat pickups destroyed and started, each ending the method. Any
    /// other hit counts as hard when a velocity component of the touching point is beyond plus or
    /// minus 14. A hard hit sparks at the first contact and, if over 0.5 s has passed since the
    /// previous hard hit, drops a ball and costs one power. Each hard hit restarts the timer, so
    /// bumps closer than 0.5 s apart drop nothing.
    /// </summary>
    public void OnJellyCollisionEnter2D(JellySprite.JellyCollision2D collision)
    {
        if (collision.Collision2D.gameObject.name == "JellyBall")
        {
            uijellypower.value += collision.Collision2D.gameObject.GetComponent<JellyBallSystem>().powerlevel;
            GameObject effect = CFX_SpawnSystem.GetNextObject(go);
            collision.Collision2D.gameObject.SetActive(false);
            effect.transform.position = collision.Collision2D.gameObject.transform.position;
            
            return;
        }

        if (collision.Collision2D.gameObject.name == "PropHat")
        {
            Destroy(collision.Collision2D.gameObject);
            StartCoroutine(ActivatePropellerHat());
            return;
        }
        
        normalx = collision.ReferencePoint.GetComponent<Rigidbody2D>().velocity.x;
            normaly = collision.ReferencePoint.GetComponent<Rigidbody2D>().velocity.y;

            if (normalx >= collisionamount || normaly >= collisionamount || normalx <= -1 * collisionamount || normaly <= -1 * collisionamount)
            {
                spawnCluster(collision.Collision2D.contacts[0].point);

                if (lastcollisiontime > 0.5f)
                {
                    GameObject droppedball = CFX_SpawnSystem.GetNextObject(jellyball);
                    droppedball.transform.position = collision.Collision2D.contacts[0].point;
                    droppedball.name = "JellyBall";
                    uijellypower.value--;
                }
                lastcollisiontime = 0;
            }
    }

    /// <summary>
    /// Waits a random whole 3 to 5 seconds (the integer overload excludes 6); while swimming it
    /// releases bubbles at the blob and schedules itself again, and otherwise the chain ends.
    /// </summary>
    private IEnumerator BlowBubbles()
    {
        yield return new WaitForSeconds(Random.Range(3, 6));
        if (isSwimming)
        {
            lastsplash = CFX_SpawnSystem.GetNextObject(blowbubbles);
            lastsplash.transform.position = body.ReferencePoints[0].transform.position;

            StartCoroutine(BlowBubbles());
        }
        else
        {
            StopCoroutine(BlowBubbles());
        }
    }

    /// <summary>
    /// Swimming raises drag and angular drag and sets gravity scale to 1; InitMass applies the
    /// values to the body's points.
    /// </summary>
    public void ActivateSwimming()
    {
        isSwimming = true;
        body.m_Drag = 1;
        body.m_AngularDrag = .8f;
        body.m_GravityScale = gravityInwater;
        body.InitMass();
    }

    /// <summary>
    /// Restores the ground drag, angular drag and gravity used elsewhere on land.
    /// </summary>
    public void DeActivateSwimming()
    {
        isSwimming = false;
        body.m_Drag = normalDrag;
        body.m_AngularDrag = .05f;

        body.m_GravityScale = gravityNorm;
        body.InitMass();
    }

    /// <summary>
    /// Entering a collider named "Water" splashes at the touching point, switches to swimming
    /// physics and starts a bubble chain.
    /// </summary>
    public void OnJellyTriggerEnter2D(JellySprite.JellyCollider2D col)
    {
        if (col.Collider2D.name == "Water")
        {
            lastsplash = CFX_SpawnSystem.GetNextObject(watersplash);
            lastsplash.transform.position = col.ReferencePoint.transform.position;
            ActivateSwimming();
            StartCoroutine(BlowBubbles());
        }
    }

    public void OnJellyTriggerExit2D(JellySprite.JellyCollider2D col)
    {
        if (col.Collider2D.name == "Water")
        {
            lastsplash = CFX_SpawnSystem.GetNextObject(watersplash);
            lastsplash.transform.position = col.ReferencePoint.transform.position;
            DeActivateSwimming();
        }
    }

    public void OnJellyCollisionStay2D(JellySprite.JellyCollision2D collision)
    {
    }

    private void OnJellyTriggerStay2D(JellySprite.JellyCollider2D jellyCollider)
    {
    }

    public void OnJellyCollisionExit2D(JellySprite.JellyCollision2D collision)
    {
    }

    /// <summary>
    /// Returns true when the touched object was handled here. A crate gets smoke, a spark cluster
    /// and its ExplodeSystem touch response; a jelly ball is collected; the blob's inner part
    /// releases the rope. Any other name returns false.
    /// </summary>
    public bool TouchedObject(GameObject pickedObject)
    {

        switch (pickedObject.gameObject.name)
        {
            case "Crate_01":
                GameObject smoke = CFX_SpawnSystem.GetNextObject(smokepuff);
                smoke.transform.position = pickedObject.gameObject.transform.position;
                ExplodeSystem es = pickedObject.gameObject.GetComponent<ExplodeSystem>();
                spawnCluster(smoke.transform.position);
                es.ExplodeTouch();
                return true;
            case "JellyBall":
                uijellypower.value += pickedObject.gameObject.GetComponent<JellyBallSystem>().powerlevel;
                GameObject effect = CFX_SpawnSystem.GetNextObject(this.sparkspow);
                pickedObject.gameObject.SetActive(false);
                effect.transform.position = pickedObject.gameObject.transform.position;
                return true;
            case "PinkBlobMed-inner":
                DetatchRope();
                return true;
            default:
                return false;
        }
    }
}
