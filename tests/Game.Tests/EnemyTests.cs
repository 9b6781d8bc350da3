// The enemies as the host runs them: in the daily level an enemy appears, turns, is stomped and spawns,
// and the level's reset after a death revives it; the newer enemies' parts (the bouncy bullet, the tongue plant) meet the player.
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
	/// <summary>The level's enemy (the one its chunks name), placed as a chunk would place it.</summary>
	static EnemyBase Enemy(Vector3 position)
	{
		return Object.Instantiate(Find<EnemyInstancer>().backupEnemyBasic, position, Quaternion.identity).GetComponent<EnemyBase>();
	}

	static int Clones(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	/// <summary>A child with a sprite and a box collider, both off until the script turns them on.</summary>
	static GameObject Part(GameObject parent, string name, float x, float width)
	{
		GameObject go = Scenes.Make(name, new Vector3(x, 0, 0), parent.transform);
		Scenes.Sprite(go).enabled = false;
		Scenes.Box(go, width, 8).enabled = false;
		return go;
	}

	/// <summary>The tongue plant as its prefab holds it: the plant, its tongue and the spike on the tongue's tip.</summary>
	static GameObject TonguePlant()
	{
		GameObject go = Scenes.Prefab("tonguePlant");
		Scenes.Sprite(go);
		go.AddComponent<AppearDisappear>();
		Scenes.Anim(go, true, true);
		EnemyPlayerHelper eph = go.AddComponent<EnemyPlayerHelper>();
		// The player counts as near within 20 units vertically and 100 horizontally.
		eph.maxVerticalDiff = 20;
		eph.maxHorizontalDiff = 100;
		TonguePlant plant = go.AddComponent<TonguePlant>();
		plant.tongueObject = Part(go, "tongue", 0, 8);
		plant.spikeObject = Part(go, "spike", 32, 8);
		// All four states share the same four sprites.
		plant.idleSprites = plant.shootingSprites = plant.closingSprites = plant.struggleSprites = Scenes.Sprites(4).ToArray();
		plant.movementSpeed = 0.5f;
		return Engine.MakePrefab(go);
	}

	/// <summary>The bouncy bullet with its smoke, the effect it leaves and the two pieces it breaks into.</summary>
	static GameObject BouncyBullet()
	{
		GameObject piece = Scenes.Prefab("bulletPiece");
		piece.AddComponent<Rigidbody2D>();
		GameObject puff = Scenes.Prefab("smokePuff");
		Scenes.Sprite(puff);

		GameObject go = Scenes.Prefab("bouncyBullet");
		Scenes.Sprite(go);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		Scenes.Box(go, 8, 8, true);
		BouncyBullet bullet = go.AddComponent<BouncyBullet>();
		// Both pieces come from one prefab, so a break leaves two "bulletPiece(Clone)" objects.
		bullet.LeftPiece = bullet.RightPiece = piece;
		bullet.ExplodeEffect = Scenes.Prefab("bulletExplosion");
		GameObject smoke = Scenes.Make("smoke", Vector3.zero, go.transform);
		bullet.Smoke = smoke.AddComponent<ConstantParticles>();
		bullet.Smoke.particles = smoke.AddComponent<Particles>();
		bullet.Smoke.particles.particleList = new[] { puff };
		bullet.Smoke.particles.capacity = 4;
		return Engine.MakePrefab(go);
	}

	// --- an enemy in the daily level ---

	[Fact]
	public void AnEnemyPlaysTheRespawnSoundOnceAsItAppears()
	{
		Open();
		// the clip as the level scene holds it (the host's list has only the sounds of the objects it builds)
		SoundManager.instance.soundItems.Add(new SoundManager.MusicItem { name = "enemy_respawn", clip = new AudioClip("enemy_respawn", 2) });
		// The enemy is placed 60 units above the player and plays its appear animation at 10
		// frames per second.
		EnemyBase enemy = Enemy(Player.transform.position + new Vector3(0, 60, 0));
		EnemyAnimBase anim = enemy.GetComponent<EnemyAnimBase>();
		anim.shouldPlayAppear = true;
		anim.appearingFPS = 10;
		Do("wait 2.5");
		Assert.Equal(EnemyAnimBase.EFFECT_STATE.FINISHED, anim.playingAppear);
		// The clip plays on exactly one source, so the appear animation did not restart it on
		// later frames.
		Assert.Equal(1, Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying && a.clip.name == "enemy_respawn"));
	}

	[Fact]
	public void AMeleeEnemyThatTurnsAroundTurnsToAPlayerBehindIt()
	{
		Open();
		// Placed 400 units from the player's start, away from the level's own enemies.
		Vector3 at = Player.transform.position + new Vector3(-400, 0, 0);
		EnemyBase enemy = Enemy(at);
		enemy.melee = enemy.turnsAround = enemy.goingRight = true;
		// The player stands 17 units behind the enemy, which faces right, and one frame turns it.
		Player.transform.position = at - new Vector3(17, 0, 0);
		Engine.Step();
		Assert.False(enemy.goingRight);
	}

	// --- after a death the level resets its enemies ---

	[Fact]
	public void AStompedSpawnerThatTheLevelResetsStaysPutAndSpawnsAgain()
	{
		Open();
		Vector3 start = Player.transform.position;
		EnemyBase enemy = Enemy(start + new Vector3(-400, 0, 0));
		enemy.spawning = EnemyBase.SPAWNING.OBJECT;
		enemy.EnemiesToSpawn = new[] { Scenes.Prefab("egg") };
		enemy.spawnMax = 1;
		// At most one egg, tried every 0.2 s.
		enemy.spawnTimer = 0.2f;
		Do("wait 1.5");
		Assert.Equal(1, Clones("egg(Clone)"));

		// Landing from 20 units above stomps the enemy.
		Put(enemy.transform.position + new Vector3(0, 20, 0), 0.15f);
		Assert.True(enemy.dead);
		// The player goes back to the start before the reset, so the revived enemy is not stomped
		// again.
		Put(start, 0.05f);
		enemy.reset();
		Vector3 revived = enemy.transform.position;
		Do("wait 1");
		Assert.False(enemy.dead);
		// The revived enemy stays within 0.1 units of where the reset put it.
		Assert.True(Vector3.Distance(revived, enemy.transform.position) < 0.1f, "enemy at " + enemy.transform.position);
		// The first egg is still there, so 2 eggs means the reset started spawning again despite
		// spawnMax 1.
		Assert.Equal(2, Clones("egg(Clone)"));
	}

	// --- the newer enemies' parts ---

	[Fact]
	public void ABouncyBulletThatHitsThePlayerBreaks()
	{
		Open();
		BouncyBullet bullet = Object.Instantiate(BouncyBullet(), Player.transform.position + new Vector3(-400, 0, 0), Quaternion.identity).GetComponent<BouncyBullet>();
		Do("wait 0.6");
		// The bullet is moved onto the player after flying for 0.6 s.
		bullet.transform.position = Player.transform.position;
		Engine.Step();
		// A destroyed UnityEngine.Object converts to false.
		Assert.False((bool)bullet);
		Assert.Equal(2, Clones("bulletPiece(Clone)"));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void ATonguePlantShootsItsSpikeOutInFrontOfItWhicheverWayItFaces()
	{
		Open();
		float y = Player.transform.position.y;
		GameObject prefab = TonguePlant(), wall = Level.instance.getTilePrefab("tile01");
		TonguePlant right = Object.Instantiate(prefab, new Vector3(40, y, 0), Quaternion.identity).GetComponent<TonguePlant>();
		// The left plant keeps its default facing, so its spike is mirrored to −32.
		TonguePlant left = Object.Instantiate(prefab, new Vector3(168, y, 0), Quaternion.identity).GetComponent<TonguePlant>();
		right.facingRight = true;
		left.spikeObject.transform.localPosition = new Vector3(-32, 0, 0);
		// The walls at 88 and 120 sit 48 units from each plant and mirror each other about 104, so
		// both tongues meet the same space and must reach the same length.
		Object.Instantiate(wall, new Vector3(88, y, 0), Quaternion.identity);
		Object.Instantiate(wall, new Vector3(120, y, 0), Quaternion.identity);
		Do("wait 0.8");
		float outRight = right.spikeObject.transform.position.x - right.transform.position.x;
		float outLeft = left.transform.position.x - left.spikeObject.transform.position.x;
		// Beyond 32 means the spike has left its resting offset.
		Assert.True(outRight > 32, "spike " + outRight + " in front");
		Assert.Equal(outRight, outLeft, 1);
	}
}
