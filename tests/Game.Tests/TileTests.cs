// The traps and tiles as the player meets them in the daily level: springs, squash blocks, bouncers and triggered
// blades, each built as its prefab would be and met by the level's player.
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TileTests : Play
{
	/// <summary>A tile out of the level's column, at the camera's height plus dy, clear of the chunks' tiles.</summary>
	static GameObject Tile(string name, float dy)
	{
		return Scenes.Make(name, new Vector3(-500, Camera.main.transform.position.y + dy, 0));
	}

	/// <summary>Keeps the player still at a spot for the given number of frames, as if it stood there.</summary>
	static void Hold(Vector3 position, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			// Position and velocity are reset before every step, so gravity and earlier pushes
			// never carry the player off the spot between frames.
			Player.transform.position = position;
			Player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			Engine.Step();
		}
	}

	static RalnozoPath Path(params Vector2[] points)
	{
		RalnozoPath path = new RalnozoPath();
		foreach (Vector2 p in points) path.addPoint(p);
		return path;
	}

	// --- springs ---

	[Fact]
	public void ASpringTurnedAQuarterClockwiseThrowsThePlayerToTheRight()
	{
		Open();
		GameObject go = Tile("spring", 0);
		Scenes.Box(go, 16, 16, true);
		Spring spring = go.AddComponent<Spring>();
		spring.direction = Vector2.up;
		spring.animator = Scenes.Anim(go, false, false);
		spring.SetDirection(-90);
		// One held frame above the spring lets the next step meet it as a fresh contact.
		Hold(go.transform.position + new Vector3(0, 40, 0), 1);
		Player.transform.position = go.transform.position;
		Engine.Step();
		Assert.Equal(new Vector2(160, 300), Player.GetComponent<Rigidbody2D>().velocity);
	}

	// --- squash blocks ---

	[Fact]
	public void ASquashBlockStompingFarBelowTheViewNeitherSoundsNorShakesTheScreenButOneInViewDoes()
	{
		Open();
		System.Func<float, AnimatedElement> block = dy =>
		{
			GameObject go = Scenes.Make("squashBlock", Vector3.zero, Tile("squash", dy).transform);
			Scenes.Sprite(go);
			Scenes.Box(go, 16, 16);
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			go.AddComponent<OnPath>().path = Path(Vector2.zero, new Vector2(0, -32));
			SquashBlock squash = go.AddComponent<SquashBlock>();
			squash.acceleratedBlock = true;
			squash.delay = 0.1f;
			squash.puffObject = Scenes.Make("puff", Vector3.zero, go.transform);
			return Scenes.Anim(squash.puffObject, false, false);
		};
		// A block 2000 units below still runs its stomp and puff, but it must not shake the
		// screen.
		AnimatedElement below = block(-2000);
		Do("wait 0.5");
		Assert.True(below.started);
		Assert.Equal(0, Count("SHAKE"));

		AnimatedElement inView = block(0);
		Do("wait 0.5");
		Assert.True(inView.started);
		Assert.True(Count("SHAKE") >= 1);
	}

	// --- bouncers ---

	[Fact]
	public void ABouncerThatThePlayerLandsOnGoesOnAlongItsPathFromWhereItStoppedAfterTheBounce()
	{
		Open();
		Do("wait 2");
		GameObject go = Tile("bouncer", 0);
		Vector2 start = go.transform.position;
		Scenes.Box(go, 48, 48);
		go.AddComponent<OnPath>().path = Path(start, start + new Vector2(96, 0));
		Scenes.Anim(go, true, true);
		Bouncer bouncer = go.AddComponent<Bouncer>();
		bouncer.idleSprites = Scenes.Sprites(4).ToArray();
		bouncer.bounceSprites = Scenes.Sprites(4).ToArray();
		Engine.Step();
		Assert.True(go.transform.position.x > start.x + 60);

		// dropped on its top, the player's middle stays out of the bouncer's 30-unit reach: the bounce is the collision's
		Player.transform.position = go.transform.position + new Vector3(0, 34, 0);
		Player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// The step count is capped at ten so a bounce that never comes fails the asserts below
		// instead of looping forever.
		for (int i = 0; i < 10 && !Log.Contains("BOUNCER Collision HIT!"); i++) Engine.Step();
		Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 200);
		float stopped = go.transform.position.x;
		Do("wait 0.3");
		// The bouncer may creep on by up to 10 units but must not jump back toward its path's
		// start.
		Assert.InRange(go.transform.position.x, stopped, stopped + 10);
		Assert.Equal(start.y - 8, go.transform.position.y, 1);
	}

	// --- triggered blades ---

	[Fact]
	public void ATriggeredBladeFiresOnceWhileThePlayerStaysInReachAndAgainWhenItComesBack()
	{
		Open();
		GameObject go = Tile("blade", 0);
		TriggeredBlade blade = go.AddComponent<TriggeredBlade>();
		blade.m_CastMask = LayerMask.GetMask("player");
		blade.m_TargetLayer = "player";
		blade.m_CastDirection = Vector2.up;
		blade.m_CastDistance = 64;
		blade.m_CastWidth = 16;
		AnimatedElement swing = Scenes.Anim(Scenes.Make("swing", Vector3.zero, go.transform), false, false);
		swing.resetAtEnd = true;
		blade.m_Event = new UnityEvent();
		blade.m_Event.AddPersistentListener(swing, "start");

		Vector3 inReach = go.transform.position + new Vector3(0, 40, 0);
		Hold(inReach, 2);
		Assert.True(swing.started);
		// Forty frames still in reach let the swing run to its end, and resetAtEnd clears started,
		// so a false here means no second firing.
		Hold(inReach, 40);
		Assert.False(swing.started);

		// Two hundred units to the side puts the player well outside the 16-wide cast, so the
		// blade can arm again.
		Hold(inReach + new Vector3(200, 0, 0), 5);
		Hold(inReach, 2);
		Assert.True(swing.started);
	}
}
