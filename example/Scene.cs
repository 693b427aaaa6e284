// The scene that the engine would load, built in code: names are those that the scripts look for.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public static void Build()
	{
		// Reset clears the objects, coroutines, clock and input of any earlier run before the new
		// scene is made.
		EngineHost.Reset();
		// While Load runs, AddComponent wakes nothing. Awake and OnEnable therefore run only after
		// every reference below has been assigned.
		EngineHost.Load(() =>
		{
			GameObject camera = Make("Main Camera", 0, 0, -10);
			// Camera.main finds the camera by this tag; the EasyTouch stub uses Camera.main to
			// pick objects and Gesture uses it for world points.
			camera.tag = "MainCamera";
			// With the camera's 600-pixel height this gives 30 pixels per unit. A world x of 5,
			// with the camera at 0, maps to screen x 400 + 150 = 550.
			camera.AddComponent<Camera>().orthographicSize = 10;
			camera.AddComponent<UltraSmoothFollow>();
			Make("EasyTouch").AddComponent<EasyTouch>();

			GameObject canvas = Make("Canvas");
			// AddComponent puts a RectTransform in place of the object's Transform. The 800 by 600
			// size matches the camera's pixels, so canvas and screen share one scale.
			canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
			canvas.AddComponent<Canvas>();
			GameSystem gs = Make("GameSystem").AddComponent<GameSystem>();
			gs._canvas = gs.uicanvas = canvas.GetComponent<Canvas>();
			gs._scoreboard = Make("Score", canvas).AddComponent<Text>();
			gs.uistagetime = Make("StageTime", canvas).AddComponent<Text>();
			gs.version = Make("Version", canvas).AddComponent<Text>();
			gs.uijellypower = Make("JellyBallPower", canvas).AddComponent<Slider>();
			gs.cgPauseGroup = Make("PauseGroup", canvas).AddComponent<CanvasGroup>();
			CanvasGroup ropeButtons = Make("RopeButtons", canvas).AddComponent<CanvasGroup>();

			Make("RopeOrigin");
			Make("RopeHolder").tag = "RopeHolder";

			GameObject blob = Make("PinkBlobMed");
			JellySprite jelly = blob.AddComponent<JellySprite>();
			jelly.m_GravityScale = 5;
			jelly.m_Drag = 0.1f;
			BlobTossSystem player = blob.AddComponent<BlobTossSystem>();
			blob.AddComponent<LineRenderer>();
			Circle(blob).radius = 1;
			Make("Eyes", blob).AddComponent<BlobEyes>();
			player.prophat = Make("PropHatOn", blob);
			// Made inactive during loading, so Load does not wake it; its components wake when it
			// is first activated.
			player.prophat.SetActive(false);
			player.shootangle = Make("ShootAngle").AddComponent<LineRenderer>();
			// Both fields refer to the same RopeButtons group.
			player.cg = player.cg2 = ropeButtons;

			// Each Circle collider lets Physics2D.OverlapPoint find the object under the pointer.
			// The default radius is 0.5, while the blob's is set to 1.
			Circle(Make("Rock", 5, 3));
			GameObject spawner = Make("Spawner", -5, 3);
			spawner.AddComponent<CircleSpawnerSystem>();
			Circle(Make("ScrewHead", spawner, -5, 3));
			// Inactive children of the spawner; CircleSpawnerSystem.ShowSpawns activates all of
			// them.
			Make("Spawn1", spawner, -6, 4).SetActive(false);
			Make("Spawn2", spawner, -4, 4).SetActive(false);
			GameObject crate = Make("Crate_01", 3, -3);
			crate.AddComponent<ExplodeSystem>();
			Circle(crate);
			GameObject bubble = Make("Bubble", -3, -3);
			bubble.AddComponent<BubbleSystem>();
			Circle(bubble);
			// One effect object is shared as scorefx by the item ball here and by the pooled shot
			// below.
			GameObject scorefx = Effect("scorefx");
			GameObject item = Make("JellyBall", 6, -2);
			JellyBallSystem itemBall = item.AddComponent<JellyBallSystem>();
			itemBall.isItem = true;
			itemBall.scorefx = scorefx;
			Circle(item);
			Circle(Make("PropHat", -6, -2));
			string[] outOfTheWay = { "Wall", "Water", "WaterLine", "basketball-hoopinner", "basketball-hoopinnerscore" };
			// These are placed at x = 20, 25, 30, 35 and 40. The view spans 800 / 30 ≈ 26.7 units,
			// so about ±13.3 around the camera at 0, and these start outside it.
			for (int i = 0; i < outOfTheWay.Length; i++) Circle(Make(outOfTheWay[i], 20 + 5 * i, 0));

			GameObject jellyFish = Make("JellyFish", 0, -8);
			jellyFish.AddComponent<JellyFishSystem>();
			jellyFish.AddComponent<Rigidbody2D>();
			Circle(jellyFish);

			ItemWheelSystem wheel = Make("ItemWheel").AddComponent<ItemWheelSystem>();
			// Ten stops, 36 degrees apart.
			wheel.rotatePositions = new[] { 0f, 36, 72, 108, 144, 180, 216, 252, 288, 324 };
			wheel.level = 5;
			wheel.itemwheel = Make("Wheel");
			wheel.itemwheel.AddComponent<WheelScript>();

			Make("FireballButton").AddComponent<FireballButtonShuriken>().fireball = Make("Fireball").AddComponent<ParticleSystem>();
			Make("FollowCamera").AddComponent<CameraFollowing>().target = blob.transform;

			// Prefabs: inactive sources of the pool.
			GameObject shot = Make("JellyBallShot");
			// Made inactive before its components are added. CFX_SpawnSystem clones it inactive
			// and wakes each clone only when the clone is activated.
			shot.SetActive(false);
			shot.AddComponent<Rigidbody2D>();
			Circle(shot);
			shot.AddComponent<WaterSplashSystem>();
			shot.AddComponent<JellyBallSystem>().scorefx = scorefx;
			player.jellyball = shot;
			player.jointSpot = Make("JointSpot");
			player.jointSpot.SetActive(false);
			player.jointSpot.AddComponent<DistanceJoint2D>();
			player.jointSpot.AddComponent<LineRenderer>();
			player.touchrings = Effect("touchrings");
			player.jellyropeball = Effect("jellyropeball");
			player.jellyropeflash = Effect("jellyropeflash");
			player.coinsparkle = Effect("coinsparkle");
			player.go = Effect("go");
			player.sparkspow = Effect("sparkspow");
			player.smokepuff = Effect("smokepuff");
			player.electricSparks = Effect("electricSparks");
			player.watersplash = Effect("watersplash");
			player.blowbubbles = Effect("blowbubbles");
		});
	}

	static GameObject Make(string name, float x = 0, float y = 0, float z = 0)
	{
		// Positions are world positions; this overload gives the object no parent.
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = Make(name, x, y);
		// Parenting does not move the child, so the x and y given here are its world position and
		// not an offset from the parent.
		go.transform.SetParent(parent.transform, true);
		return go;
	}

	static CircleCollider2D Circle(GameObject go) => go.AddComponent<CircleCollider2D>();

	static GameObject Effect(string name)
	{
		GameObject effect = Make(name);
		// Inactive like the shot, so its clones are woken only when activated.
		effect.SetActive(false);
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		return effect;
	}
}
