using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene on a reset engine and drives it as the host does.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each fact, so the scene is rebuilt before every one.
	/// </summary>
	public GameTests() => Scene.Build();

	static GameObject Find(string name) => Host.Find(name);
	static T Get<T>(string name) => Find(name).GetComponent<T>();
	static BlobTossSystem Player => Get<BlobTossSystem>("PinkBlobMed");
	/// <summary>
	/// The JellySprite stub names its bodies ReferencePoint0 to ReferencePoint6, and index 0 is the
	/// centre.
	/// </summary>
	static Rigidbody2D Point(int index) => Get<Rigidbody2D>("ReferencePoint" + index);
	static Slider Power => Get<Slider>("JellyBallPower");
	static string Score => Get<Text>("Score").text;
	static string StageTime => Get<Text>("StageTime").text;
	/// <summary>
	/// The hold time lets RopeTapGateRejectsLongOrDraggedTouches try taps of 0.4 and 0.6 seconds.
	/// </summary>
	static void Tap(int x, int y, float seconds = 0.1f) => Host.Run($"press {x} {y}", $"wait {seconds}", "release", "wait 0.02");
	/// <summary>
	/// The drag goes halfway and then the full way, so Swipe(700, 100, 150) passes through y 175
	/// and ends at 250.
	/// </summary>
	static void Swipe(int x, int y, int dy) =>
		Host.Run($"press {x} {y}", "wait 0.05", $"drag {x} {y + dy / 2}", "wait 0.05", $"drag {x} {y + dy}", "release", "wait 0.02");

	[Fact]
	public void J01_FollowCameraTrailsTheBlobsTurnAndLooksAtIt()
	{
		Host.Run("wait 0.1");
		Transform cam = Find("FollowCamera").transform;
		Assert.Equal(new Vector3(0, 0, -2), cam.position);
		// Turning the blob 90 degrees about y must move the camera to negative x within one 0.02 s
		// step, but not as far as -2, and the camera must still face the blob in x and z.
		Find("PinkBlobMed").transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Run("wait 0.02");
		Assert.InRange(cam.position.x, -1.9f, -0.01f);
		Vector3 toBlob = (Find("PinkBlobMed").transform.position - cam.position).normalized;
		Assert.Equal(toBlob.x, cam.forward.x, 3);
		Assert.Equal(toBlob.z, cam.forward.z, 3);
		Vector3 before = cam.position;
		// With no target the camera must hold its position even though the blob turns back.
		Get<CameraFollowing>("FollowCamera").target = null;
		Find("PinkBlobMed").transform.rotation = Quaternion.identity;
		Host.Run("wait 0.2");
		Assert.Equal(before, cam.position);
	}

	[Fact]
	public void J02_FireballButtonPutsFireballAtWholeSpotAndPlays()
	{
		// Repeating the click samples many random spots, and each one must lie within the bounds
		// at whole-number x and z with y fixed at 10.
		for (int i = 0; i < 20; i++)
		{
			Host.Run("click FireballButton");
			Vector3 p = Find("Fireball").transform.position;
			Assert.InRange(p.x, -4, 3);
			Assert.InRange(p.z, 3, 12);
			Assert.Equal(10, p.y);
			Assert.Equal(Math.Round(p.x), p.x);
			Assert.Equal(Math.Round(p.z), p.z);
		}
		Assert.True(Get<ParticleSystem>("Fireball").isPlaying);
	}

	[Fact]
	public void J03_SpentEffectIsParkedForReuseOrDestroyed()
	{
		// After 1.3 s the spent sparkle must be inactive and parked at (1000, 1000, 0), and the
		// next coin must reactivate that same object rather than clone a new one.
		Host.Run("call GameSystem CoinScored Rock", "wait 1.3");
		GameObject sparkle = Find("coinsparkle(Clone)");
		Assert.False(sparkle.activeSelf);
		Assert.Equal(new Vector3(1000, 1000, 0), sparkle.transform.position);
		Host.Run("call GameSystem CoinScored Rock");
		Assert.Same(sparkle, Find("coinsparkle(Clone)"));
		Assert.True(sparkle.activeSelf);

		// With OnlyDeactivate cleared on go, the clone that spawnCluster makes must be destroyed;
		// the engine's object bool test turns false once it is destroyed.
		Get<CFX_AutoDestructShuriken>("go").OnlyDeactivate = false;
		Host.Run("call PinkBlobMed spawnCluster Rock");
		GameObject cluster = Find("go(Clone)");
		Host.Run("wait 1.3");
		Assert.False(cluster);
	}

	[Fact]
	public void J04_StageClockCountsDownAndRestartsAtZero()
	{
		GameSystem gs = Get<GameSystem>("GameSystem");
		Host.Run("wait 0.75");
		Assert.Equal("400", StageTime);
		gs.IncreaseStageTime(5);
		Host.Run("wait 0.7");
		Assert.Equal("404", StageTime);
		// After 403 is taken off and time runs at half speed, the clock must reach 0 within 1.4 s,
		// load the title level and set timeScale back to 1.
		gs.IncreaseStageTime(-403);
		Time.timeScale = 0.5f;
		Host.Run("wait 1.4");
		Assert.Equal("0", StageTime);
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void J05_CoinScoresHundredWithSparkleAndPopup()
	{
		// The sparkle appears at (5, 3), the same spot where J13's rope joint lands after a tap on
		// the rock.
		Host.Run("call GameSystem CoinScored Rock");
		Assert.Equal("0000100", Score);
		GameObject popup = Find("+100");
		Assert.Equal("Canvas", popup.transform.parent.name);
		Assert.Equal(new Vector2(150, 90), popup.GetComponent<RectTransform>().anchoredPosition);
		GameObject sparkle = Find("coinsparkle(Clone)");
		Assert.True(sparkle.activeSelf);
		Assert.Equal(new Vector3(5, 3, 0), sparkle.transform.position);
	}

	[Fact]
	public void ScoreTextKeepsSevenDigitsAndPopupNameCarriesTheSign()
	{
		GameSystem gs = Get<GameSystem>("GameSystem");
		(int points, string text, string popup)[] steps = { (9, "0000009", "+9"), (33, "0000042", "+33"), (1458, "0001500", "+1458"), (-500, "0001000", "-500"), (0, "0001000", "+0"), (9000, "0010000", "+9000") };
		foreach (var step in steps)
		{
			gs.IncreaseScore(step.points, Vector3.zero);
			Assert.Equal(step.text, Score);
			Assert.NotNull(EngineHost.Find(step.popup));
		}
	}

	[Fact]
	public void J06_JellyPowerGainsOnePerSecond()
	{
		// One point is gained per whole second, so 2.05 s gives 2.
		Host.Run("wait 2.05");
		Assert.Equal(2, Power.value);
	}

	[Fact]
	public void J07_EscapePausesAndFreezesClocks()
	{
		CanvasGroup pause = Get<CanvasGroup>("PauseGroup");
		// Pausing shows the pause group, makes it interactive and sets timeScale to 0.
		Host.Run("key Escape", "wait 0.1");
		Assert.Equal((1f, true, true, 0f), (pause.alpha, pause.interactable, pause.blocksRaycasts, Time.timeScale));
		// While paused neither clock moves: the stage text stays empty and power stays 0 for 2 s.
		Host.Run("wait 2");
		Assert.Equal(("", 0f), (StageTime, Power.value));
		Host.Run("key Escape", "wait 0.1");
		Assert.Equal((0f, false, false, 1f), (pause.alpha, pause.interactable, pause.blocksRaycasts, Time.timeScale));
		Host.Run("wait 1");
		Assert.Equal(1, Power.value);
	}

	[Fact]
	public void J08_AxesPushTheBlob()
	{
		// Holding Vertical at 1 for 0.05 s must give point 1 an upward velocity of 6.
		Host.Run("wait 0.1", "axis Vertical 1", "wait 0.05", "axis Vertical 0");
		Assert.Equal(6, Point(1).velocity.y, 3);
		// A 0.3 reading after the -1 must leave point 2's x velocity at -6.
		Host.Run("axis Horizontal -1", "wait 0.05", "axis Horizontal 0.3", "wait 0.05");
		Assert.Equal(-6, Point(2).velocity.x, 3);
		Host.Run("axis Horizontal 1", "axis Vertical -1", "wait 0.02");
		// JellySprite.AddForce pushes every point alike, so the centre keeps the earlier pushes: x
		// is -6 plus 2 and y is 6 less 2, which gives (-4, 4).
		Assert.Equal((-4f, 4f), ((float)Math.Round(Point(0).velocity.x, 3), (float)Math.Round(Point(0).velocity.y, 3)));
	}

	[Fact]
	public void J09_VersionShownOnAwake()
	{
		Assert.Equal("Version 1.0", Get<Text>("Version").text);
		Assert.Equal("1.0", Manager.Version);
	}

	[Fact]
	public void J10_WheelSpinsThenStandsAtTheOutcome()
	{
		// The wheel must still spin 1 s after SpinWheel with spinTime 5, and must stop by 5.1 s
		// with its z angle, rounded to two places, equal to a listed end position.
		WheelScript wheel = Get<WheelScript>("Wheel");
		Host.Run("wait 0.1", "call ItemWheel SpinWheel", "wait 1");
		Assert.True(wheel.startSpinning);
		Assert.Equal(5, wheel.spinTime);
		Host.Run("wait 4.1");
		Assert.False(wheel.startSpinning);
		Assert.Contains(wheel.endPosition, Get<ItemWheelSystem>("ItemWheel").rotatePositions);
		Assert.Equal(wheel.endPosition, Math.Round(Find("Wheel").transform.eulerAngles.z, 2));
	}

	[Fact]
	public void WheelOutcomeRangeFollowsLevel()
	{
		ItemWheelSystem itemWheel = Get<ItemWheelSystem>("ItemWheel");
		Host.Run("wait 0.02");
		// Reseeds the generator and then spins, so each level and seed gives one repeatable slot;
		// Array.IndexOf returns -1 if the end position is not listed.
		int Outcome(int level, int seed)
		{
			itemWheel.level = level;
			UnityEngine.Random.InitState(seed);
			itemWheel.SpinWheel();
			return Array.IndexOf(itemWheel.rotatePositions, Get<WheelScript>("Wheel").endPosition);
		}
		// At level 3, seeds 0 to 299 must reach all ten slots.
		Assert.Equal(10, Enumerable.Range(0, 300).Select(seed => Outcome(3, seed)).Distinct().Count());
		// The first Range(0, 10) draw after a reseed is repeated here as rand, and the slot must
		// fall between rand - reach and rand + reach - 1, clipped to 0..9; for example rand 5 with
		// reach 3 allows 2 to 7.
		foreach ((int level, int reach) in new[] { (5, 3), (7, 3), (8, 1), (9, 1) })
			for (int seed = 0; seed < 50; seed++)
			{
				UnityEngine.Random.InitState(seed);
				int rand = UnityEngine.Random.Range(0, 10);
				Assert.InRange(Outcome(level, seed), Math.Max(rand - reach, 0), Math.Min(rand + reach, 10) - 1);
			}
	}

	[Fact]
	public void J11_BallLayersAndBasket()
	{
		// A shot ball must be on layer playerpower and go back to items when deactivated, while
		// the scene's JellyBall starts on layer 0 and moves to items within 1 s.
		GameObject item = Find("JellyBall");
		Host.Run("wait 0.1", "call PinkBlobMed ShootJellySwipe");
		GameObject shot = UnityEngine.Object.FindObjectOfType<WaterSplashSystem>().gameObject;
		Assert.Equal(LayerMask.NameToLayer("playerpower"), shot.layer);
		shot.SetActive(false);
		Assert.Equal(LayerMask.NameToLayer("items"), shot.layer);
		Assert.Equal(0, item.layer);
		Host.Run("wait 1");
		Assert.Equal(LayerMask.NameToLayer("items"), item.layer);

		// Passing the inner hoop and then the score hoop adds one point, shows scorefx and widens
		// the ball's collider to 1.2; 0.35 s later the clock reads 404, and by a further 1.7 s the
		// ball is inactive with radius 0.5.
		Host.Run("trigger JellyBall basketball-hoopinner", "trigger JellyBall basketball-hoopinnerscore");
		Assert.Equal("0000001", Score);
		Assert.True(Find("scorefx(Clone)").activeSelf);
		Assert.Equal(1.2f, item.GetComponent<CircleCollider2D>().radius);
		Host.Run("wait 0.35");
		Assert.Equal("404", StageTime);
		Host.Run("wait 1.7");
		Assert.False(item.activeSelf);
		Assert.Equal(0.5f, item.GetComponent<CircleCollider2D>().radius);
	}

	[Fact]
	public void BasketScoresOnlyInnerThenScoreHoop()
	{
		// A score hoop with no inner hoop first, or with another trigger in between, must score
		// nothing, so the text stays empty.
		Host.Run("trigger JellyBall basketball-hoopinnerscore",
			"trigger JellyBall basketball-hoopinner", "trigger JellyBall Wall", "trigger JellyBall basketball-hoopinnerscore");
		Assert.Equal("", Score);
		// A second score hoop after the one that counted must not add another point.
		Host.Run("trigger JellyBall basketball-hoopinner", "trigger JellyBall basketball-hoopinnerscore", "trigger JellyBall basketball-hoopinnerscore");
		Assert.Equal("0000001", Score);
	}

	[Fact]
	public void J12_JellyFishBobsChasesAndScores()
	{
		// The fish's gravity scale must be -0.3 at 3.05 s and 0.4 three seconds later; touching
		// WaterLine sets it to 3 and stops the fish.
		Rigidbody2D fish = Get<Rigidbody2D>("JellyFish");
		Host.Run("wait 3.05");
		Assert.Equal(-0.3f, fish.gravityScale);
		Host.Run("wait 3");
		Assert.Equal(0.4f, fish.gravityScale);
		Host.Run("trigger JellyFish WaterLine");
		Assert.Equal(3, fish.gravityScale);
		Assert.Equal(Vector2.zero, fish.velocity);
		// Once the blob's centre enters the water, the fish must move up within 0.2 s.
		Host.Run("trigger ReferencePoint0 Water", "wait 0.2");
		Assert.True(fish.velocity.y > 0);
		// A ball hitting the fish scores 25, deactivates the fish and shows a sparkle.
		Host.Run("collide JellyFish JellyBall");
		Assert.Equal("0000025", Score);
		Assert.False(Find("JellyFish").activeSelf);
		Assert.True(Find("coinsparkle(Clone)").activeSelf);
	}

	[Fact]
	public void J13_TapOnRockThrowsRopeThenPulls()
	{
		// Captures standard error during start-up and requires it to stay empty, then restores an
		// auto-flushing writer on the real stream.
		var errors = new System.IO.StringWriter();
		Console.SetError(errors);
		Host.Run("wait 0.5");
		Console.SetError(new System.IO.StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		Assert.Equal("", errors.ToString());
		// Screen (550, 390) is on the rock, and the joint must not exist until some time after the
		// tap.
		Tap(550, 390);
		Assert.Null(Player.djoint);
		Host.Run("wait 0.7");
		DistanceJoint2D joint = Player.djoint;
		Assert.Equal(new Vector2(5, 3), (Vector2)joint.transform.position);
		// sqrt(34), about 5.831, is the length of (5, 3); taking off three steps of 4% leaves
		// about 5.131.
		Assert.Equal(Math.Sqrt(34) * (1 - 3 * 0.04), joint.distance, 3);
		Assert.Same(Point(0), joint.connectedBody);
		Assert.True(joint.GetComponent<LineRenderer>().enabled);

		Host.Run("wait 1.5");
		// Tapping the screw head at (-5, 3) must move the rope onto the centre point there, detach
		// the old joint and hide its line.
		Vector3 screwHead = Camera.main.WorldToScreenPoint(new Vector3(-5, 3, 0));
		Tap((int)screwHead.x, (int)screwHead.y);
		Host.Run("wait 0.7");
		Assert.Same(Point(0), Player.djoint.connectedBody);
		Assert.Null(joint.connectedBody);
		Assert.False(joint.GetComponent<LineRenderer>().enabled);
	}

	[Fact]
	public void RopeTapOnScrewHeadShowsSpawnsAndEmptyTapDoesNothing()
	{
		Host.Run("wait 0.5");
		// (100, 500) hits nothing, and (250, 390) is the screw head: screen 250 and 550 lie 150 px
		// either side of 400, which is world x -5 and 5.
		Tap(100, 500);
		Host.Run("wait 0.5");
		Assert.Null(Player.djoint);
		Tap(250, 390);
		Host.Run("wait 0.5");
		Assert.True(Find("Spawn1").activeSelf && Find("Spawn2").activeSelf);
		Assert.Equal(new Vector2(-5, 3), (Vector2)Player.djoint.transform.position);
	}

	[Fact]
	public void RopeTapGateRejectsLongOrDraggedTouches()
	{
		Host.Run("wait 0.5");
		// A 0.6 s hold and a 30 px drag are both rejected while a 0.4 s hold is accepted, and
		// after the rebuild a 20 px drag is accepted, so the hold limit lies between 0.4 and 0.6 s
		// and the drag limit between 20 and 30 px.
		Tap(550, 390, 0.6f);
		Host.Run("press 520 390", "wait 0.05", "drag 550 390", "wait 0.05", "release", "wait 0.6");
		Assert.Null(Player.djoint);
		Tap(550, 390, 0.4f);
		Host.Run("wait 0.6");
		Assert.NotNull(Player.djoint);
		Scene.Build();
		Host.Run("wait 0.5", "press 530 390", "wait 0.05", "drag 550 390", "wait 0.05", "release", "wait 0.6");
		Assert.NotNull(Player.djoint);
	}

	[Fact]
	public void RopeSwipesAndButtons()
	{
		Host.Run("wait 0.5");
		Tap(550, 390);
		Host.Run("wait 0.6");
		DistanceJoint2D joint = Player.djoint;
		// One step is 4% of sqrt(34), about 0.233.
		float step = (float)Math.Sqrt(34) * 0.04f, length = joint.distance;
		// A 100 px downward drag on screen shortens the rope by five steps, and the same drag
		// upwards restores it.
		Host.Run("press 700 100", "wait 0.05", "drag 700 150", "wait 0.05", "drag 700 200", "wait 0.05", "release", "wait 0.2");
		Assert.Equal(length - 5 * step, joint.distance, 3);
		Host.Run("press 700 300", "wait 0.05", "drag 700 250", "wait 0.05", "drag 700 200", "wait 0.05", "release", "wait 0.2");
		Assert.Equal(length, joint.distance, 3);
		// StartRopePull for 0.1 s takes off two steps, and StartRopeExtend for 0.2 s must leave
		// the rope four steps longer than the starting length.
		Host.Run("call PinkBlobMed StartRopePull", "wait 0.1");
		Assert.Equal(length - 2 * step, joint.distance, 3);
		Host.Run("call PinkBlobMed StartRopeExtend", "wait 0.2");
		Assert.Equal(length + 4 * step, joint.distance, 3);
		Host.Run("call PinkBlobMed PullUpRope");
		Assert.Equal(length + 4 * step - 0.01f, joint.distance, 3);
		// With the distance set to 99.995, PullDownRope must detach the rope.
		joint.distance = 99.995f;
		Host.Run("call PinkBlobMed PullDownRope");
		Assert.Null(joint.connectedBody);

		Tap(550, 390);
		Host.Run("wait 0.6");
		Assert.NotNull(Player.djoint.connectedBody);
		// A 150 px swipe, unlike the 100 px drag above, detaches the rope, and so does the detach
		// button.
		Swipe(700, 100, 150);
		Assert.Null(Player.djoint.connectedBody);
		Tap(550, 390);
		Host.Run("wait 0.6", "call PinkBlobMed DetatchRopeButton");
		Assert.Null(Player.djoint.connectedBody);
	}

	[Fact]
	public void J14_DragFromTheBlobShootsBalls()
	{
		Power.value = 10;
		// A 120 px drag to the right from the blob at screen (400, 300) fires a ball horizontally
		// and sets the eyes' look direction to (1200, 0), ten times the drag.
		Host.Run("wait 0.1", "press 400 300", "wait 0.05", "drag 520 300", "wait 0.05", "release", "wait 0.02");
		GameObject ball = UnityEngine.Object.FindObjectOfType<WaterSplashSystem>().gameObject;
		Assert.Equal("JellyBall", ball.name);
		Assert.Equal(0.35f, ball.transform.localScale.x);
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0 && ball.GetComponent<Rigidbody2D>().velocity.y == 0);
		Assert.Equal(new Vector2(1200, 0), Get<BlobEyes>("Eyes").lookdirection);
		// The drag shot costs no power, but ShootJellySwipe costs one, and at 0.5 power it fires a
		// smaller ball of scale 0.1.
		Assert.Equal(10, Power.value);
		Host.Run("call PinkBlobMed ShootJellySwipe");
		Assert.Equal(9, Power.value);
		Power.value = 0.5f;
		ball.SetActive(false);
		Host.Run("call PinkBlobMed ShootJellySwipe");
		Assert.Equal(0.1f, ball.transform.localScale.x);
	}

	[Fact]
	public void J15_TouchCollectsBallExplodesCrateAndPopsBubble()
	{
		// Here screen (400, 300) lines up with world (0, 0) at 30 px per unit, so (490, 210) is
		// the crate at (3, -3), where the smoke appears.
		Host.Run("wait 0.1");
		Tap(580, 240);
		Assert.False(Find("JellyBall").activeSelf);
		Assert.Equal(10, Power.value);
		Assert.True(Find("sparkspow(Clone)").activeSelf);
		Tap(490, 210);
		Assert.Null(EngineHost.Find("Crate_01"));
		Assert.Equal(new Vector3(3, -3, 0), Find("smokepuff(Clone)").transform.position);
		// A drag across y 210 from x 250 to 350 must pop and remove the bubble.
		Host.Run("press 250 210", "wait 0.05", "drag 310 210", "wait 0.05", "drag 350 210", "release", "wait 0.02");
		Assert.Null(EngineHost.Find("Bubble"));
	}

	[Fact]
	public void J16_SwipePushesTheBlobUnlessPinchedJustBefore()
	{
		Host.Run("wait 0.5");
		Swipe(700, 100, 60);
		// 30 * 60 / 200 is 9, so a 60 px swipe gives point 1 an upward velocity of 540 times
		// fixedDeltaTime.
		Assert.Equal(60 * (30 * 60f / 200) * Time.fixedDeltaTime, Point(1).velocity.y, 2);
		Vector2 velocity = Point(1).velocity;
		// Right after a two-finger touch, the same swipe must leave the velocity exactly as it
		// was.
		Player.On_TouchStart2Fingers(new Gesture());
		Swipe(700, 100, 60);
		Assert.Equal(velocity, Point(1).velocity);
	}

	[Fact]
	public void J17_ContactCollectsBallAndHardImpactDropsOne()
	{
		// Touching the ball collects it and sets power to 10; after 0.15 s of upward push, a hit
		// on the wall must drop one ball at (20, 0, 0), cost one power and show go(Clone).
		Host.Run("wait 0.6", "collide ReferencePoint0 JellyBall");
		Assert.False(Find("JellyBall").activeSelf);
		Assert.Equal(10, Power.value);
		Host.Run("axis Vertical 1", "wait 0.15", "axis Vertical 0");
		Host.Run("collide ReferencePoint0 Wall");
		Assert.Equal(9, Power.value);
		Assert.True(Find("go(Clone)").activeSelf);
		GameObject dropped = UnityEngine.Object.FindObjectOfType<WaterSplashSystem>().gameObject;
		Assert.Equal(("JellyBall", new Vector3(20, 0, 0)), (dropped.name, dropped.transform.position));
	}

	[Fact]
	public void HardImpactDropsOnlyAfterHalfASecondWithoutOne()
	{
		// A hit without the earlier push drops nothing.
		Host.Run("wait 0.6", "collide ReferencePoint0 Wall");
		Assert.Null(EngineHost.Find("go(Clone)"));
		Host.Run("axis Vertical 1", "wait 0.15", "axis Vertical 0");
		float power = Power.value;
		// Two hits in a row drop one ball. Then 0.3 s after a drop another hit drops none, while
		// at 0.85 s one does, which brackets the half second.
		Host.Run("collide ReferencePoint0 Wall", "collide ReferencePoint0 Wall");
		Assert.Equal(power - 1, Power.value);
		Host.Run("wait 0.3");
		power = Power.value;
		Host.Run("collide ReferencePoint0 Wall");
		Assert.Equal(power, Power.value);
		Host.Run("wait 0.55");
		power = Power.value;
		Host.Run("collide ReferencePoint0 Wall");
		Assert.Equal(power - 1, Power.value);
	}

	[Fact]
	public void J18_PropellerHatFliesAndLands()
	{
		JellySprite jelly = Get<JellySprite>("PinkBlobMed");
		// Picking up the hat removes it and shows PropHatOn with sparks; 0.55 s later the centre
		// has gravity -0.8, mass 0.4 and sprite drag 0, and a rope tap is ignored while flying.
		Host.Run("wait 0.5", "collide ReferencePoint0 PropHat");
		Assert.Null(EngineHost.Find("PropHat"));
		Assert.True(Find("PropHatOn").activeSelf && Find("ElectricSparks").activeSelf);
		Host.Run("wait 0.55");
		Assert.Equal((-0.8f, 0.4f, 0f), (Point(0).gravityScale, Point(0).mass, jelly.m_Drag));
		Tap(550, 390);
		Host.Run("wait 0.6");
		Assert.Null(Player.djoint);
		// Taking the hat off shows smoke, and 0.55 s later restores gravity 5, mass 1 and drag 0.1
		// and hides PropHatOn.
		Host.Run("call PinkBlobMed DeActivatePropellerHat");
		Assert.True(Find("SmokePuff").activeSelf);
		Host.Run("wait 0.55");
		Assert.Equal((5f, 1f, 0.1f), (Point(0).gravityScale, Point(0).mass, Point(0).drag));
		Assert.False(Find("PropHatOn").activeSelf);
	}

	[Fact]
	public void J19_WaterSwimsBlowsBubblesAndLeaves()
	{
		// Entering the water splashes and starts swimming, and point 2, not just the centre, must
		// get drag 1 and gravity 1.
		Host.Run("wait 0.1", "trigger ReferencePoint0 Water");
		Assert.True(Find("watersplash(Clone)").activeSelf);
		Assert.True(Player.isSwimming);
		Assert.Equal((1f, 1f), (Point(2).drag, Point(2).gravityScale));
		Assert.Null(EngineHost.Find("blowbubbles(Clone)"));
		// Bubbles must appear only after about five seconds in the water, and leaving it must
		// restore drag 0.1 and gravity 5.
		Host.Run("wait 5.1");
		Assert.NotNull(EngineHost.Find("blowbubbles(Clone)"));
		Host.Run("untrigger ReferencePoint0 Water");
		Assert.False(Player.isSwimming);
		Assert.Equal((0.1f, 5f), (Point(2).drag, Point(2).gravityScale));
	}

	[Fact]
	public void J20_CameraRecoversABlobOutOfView()
	{
		UltraSmoothFollow follow = Get<UltraSmoothFollow>("Main Camera");
		Host.Run("wait 0.1");
		// With the camera aimed at the rock, the pushed blob goes out of view.
		follow.target = Find("Rock").transform;
		Host.Run("axis Horizontal 1", "wait 0.3", "axis Horizontal 0");
		// Polls for up to 1 s, 20 steps of 0.05 s, for the speed-up to start, which must also
		// point the camera back at the blob; by 1.5 s later the speed-up must end with the camera
		// past x 20.
		for (int i = 0; i < 20 && !follow.isSpeedUpSmoothing; i++) Host.Run("wait 0.05");
		Assert.True(follow.isSpeedUpSmoothing);
		Assert.Same(Find("PinkBlobMed").transform, follow.target);
		Host.Run("wait 1.5");
		Assert.False(follow.isSpeedUpSmoothing);
		Assert.True(follow.transform.position.x > 20);
	}
}
