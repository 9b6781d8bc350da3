// The tile prefabs that the chunk text assets (src/Assets/Resources/Levels) name, as a Level scene would hold them:
// placeholder objects with the game's real scripts, colliders sized to a 16-unit tile, tags, layers and blank sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LevelTiles
{
	/// <summary>The only enemy and the only trap group that the chunks name (their enemy and traps properties).</summary>
	public const string Enemy = "cactusmed", TrapGroup = "spikes";

	/// <summary>The prefabs in the form the scene's inspector data takes them.</summary>
	public class Set
	{
		/// <summary>Level.tilePrefabs: tile01, spike01, checkpoint_01, chests01, chests_premium, trophy01, tv01.</summary>
		public List<GameObject> tiles;
		/// <summary>"fruit0" (tag Gem): EnemyInstancer.fruitsToSpawn (and fruitsOnPathToSpawn).</summary>
		public GameObject[] fruits;
		/// <summary>"fruit2" (tag LargeGem): EnemyInstancer.bigFruitsOnPathToSpawn.</summary>
		public GameObject[] bigFruits;
		/// <summary>The "ennemy0" tiles' enemy, named Enemy: for EnemyInstancer's enemy lists.</summary>
		public GameObject enemy;
	}

	const float Tile = 16f;

	public static Set Create()
	{
		GameObject digit = Prefab("digit", 0);
		Sr(digit);
		GameObject block = Block("tile01", "Untagged", "scenery", false);
		return new Set {
			tiles = new List<GameObject> {
				block, Block("spike01", "Spike", "deadly", false), CheckpointSign(digit), Room(false, block, digit),
				Room(true, block, digit), Trophy(digit), Tv() },
			fruits = new[] { Block("fruit0", "Gem", "fruit", true) },
			bigFruits = new[] { Block("fruit2", "LargeGem", "fruit", true) },
			enemy = EnemyPrefab(),
		};
	}

	// A one-tile object: ground and spikes are solid, fruit are triggers with the Fruit script.
	static GameObject Block(string name, string tag, string layer, bool fruit)
	{
		GameObject go = Prefab(name, LayerMask.NameToLayer(layer));
		go.tag = tag;
		Sr(go);
		Scenes.Box(go, Tile, Tile, fruit);
		if (fruit) go.AddComponent<Fruit>();
		return Engine.MakePrefab(go);
	}

	static GameObject EnemyPrefab()
	{
		GameObject go = Prefab(Enemy, LayerMask.NameToLayer("enemy"));
		Sr(go);
		Scenes.Box(go, Tile, Tile);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		EnemyStatic e = go.AddComponent<EnemyStatic>();
		e.stompable = true;
		e.EnemiesToSpawn = new GameObject[0];
		EnemyAnimStatic anim = go.AddComponent<EnemyAnimStatic>();
		anim.shouldPlayAppear = false;
		anim.appearingSprites = Frames(8);
		anim.appearingFPS = 20;
		anim.disappearingSprites = Frames(8);
		anim.disappearingFPS = 20;
		anim.appearEffectSpriteRenderer = Sr(Child(go, "appearEffect", 0, 0));
		return Engine.MakePrefab(go);
	}

	// The checkpoint sign with its arrow and its rosette counter (CheckpointCounter reads the chunk two levels up).
	static GameObject CheckpointSign(GameObject digit)
	{
		GameObject go = Prefab("checkpoint_01", 0);
		Sr(go);
		Sr(Child(go, "chck_arr", 0, 24));
		GameObject counterGo = Child(go, "counter", 0, 40);
		Scenes.Number(counterGo, digit);
		CheckpointCounter counter = counterGo.AddComponent<CheckpointCounter>();
		counter.bunting = Sr(Child(counterGo, "bunting", 0, 8));
		counter.rosette = Sr(Child(counterGo, "rosette", 0, 0));
		counter.trophy = Sr(Child(counterGo, "trophy", 0, -8));
		counter.defaultBunting = new Sprite();
		counter.bronzeBunting = new Sprite();
		counter.silverBunting = new Sprite();
		counter.defaultRosette = new Sprite();
		counter.bronzeRosette = new Sprite();
		counter.silverRosette = new Sprite();
		counter.bronzeTrophy = new Sprite();
		counter.silverTrophy = new Sprite();
		CheckpointSign sign = go.AddComponent<CheckpointSign>();
		sign.audioItem = "tick";
		sign.currentCheckpointCounter = counter;
		return Engine.MakePrefab(go);
	}

	// The door room: the tile stands one tile above the checkpoint's height (TwoChests unlocks at its y - 16);
	// the door's four tiles hang below (0, 32) and the chests stand one tile down, right of the door.
	static GameObject Room(bool premium, GameObject block, GameObject digit)
	{
		GameObject go = Prefab(premium ? "chests_premium" : "chests01", 0);
		TwoChests room = go.AddComponent<TwoChests>();
		room.premiumRoom = premium;
		room.unlitRoofTile = new Sprite();
		room.unlitNeon = new Sprite();
		room.unlitChest = new Sprite();
		room.litRoofTile = new Sprite();
		room.litNeon = new Sprite();
		room.litChest = new Sprite();
		room.textDisabledColor = Color.gray;

		Door door = Child(go, "door", 0, 2 * Tile).AddComponent<Door>();
		door.doorTile = block;
		door.doorHeight = 4;
		door.chestControllerObject = go;
		door.fruitCounterDisabledColor = Color.gray;
		room.door = door;

		AnimatedElement confetti = Scenes.Anim(Child(go, "confetti", 2 * Tile, 0), false, false);
		GameObject fruitSign = Child(go, "fruitSign", Tile, 1.5f * Tile);
		Sr(fruitSign);
		GameObject price = Child(go, "fruitPrice", Tile, 2.5f * Tile);
		Scenes.Number(price, digit);
		price.AddComponent<FruitPrice>();
		door.fruitSign = fruitSign;
		door.fruitCounter = price;
		room.fruitChestSign = fruitSign.GetComponent<SpriteRenderer>();
		room.fruitPriceSign = price;
		room.fruitChestFruit = Sr(Child(go, "fruitChestFruit", Tile, 2 * Tile));
		room.fruitLight = Scenes.Anim(Child(go, "fruitLight", Tile, 3 * Tile), true, true).GetComponent<SpriteRenderer>();
		room.fruitRoofTiles = new[] { Sr(Child(go, "fruitRoof", Tile, 3.5f * Tile)) };
		room.fruitChest = Chest(go, "fruitChest", Tile, room, confetti);
		room.fruitChest.premiumChest = premium;

		FlagController flags = Child(go, "flags", 2 * Tile, 3 * Tile).AddComponent<FlagController>();
		Flag flag = Child(flags.gameObject, "flag", 0, 0).AddComponent<Flag>();
		Sr(flag.gameObject);
		flag.flagOpenSprites = Frames(4);
		flag.flagOpenFPS = 12;
		flag.flagWaveSprites = Frames(4);
		flag.flagWaveFPS = 12;
		flags.flags = new[] { flag };
		flags.numberAnim = Scenes.Anim(Child(flags.gameObject, "numberAnim", 0, Tile), false, false);
		room.flagController = flags;

		if (premium) return Engine.MakePrefab(go);

		GameObject adSign = Child(go, "adSign", 2 * Tile, 1.5f * Tile);
		Sr(adSign);
		door.adSign = adSign;
		room.adChestSign = adSign.GetComponent<SpriteRenderer>();
		room.adChestNoAdsSign = Sr(Child(go, "noAdsSign", 2 * Tile, 2 * Tile));
		room.adChestNoAdsSign.enabled = false;
		room.adLight = Scenes.Anim(Child(go, "adLight", 2 * Tile, 3 * Tile), true, true).GetComponent<SpriteRenderer>();
		room.adRoofTiles = new[] { Sr(Child(go, "adRoof", 2 * Tile, 3.5f * Tile)) };
		room.adChest = Chest(go, "adChest", 2 * Tile, room, confetti);
		room.adChest.advertChest = true;

		GameObject iapGo = Child(go, "iapChest", 3 * Tile, -Tile);
		Sr(iapGo);
		IAPChest iap = iapGo.AddComponent<IAPChest>();
		iap.bc = Scenes.Box(iapGo, Tile, Tile, true);
		iap.newSize = new Vector2(Tile, Tile / 2);
		iap.newOffset = new Vector2(0, -Tile / 4);
		iap.confettiTarget = confetti;
		iap.animationSprites = Frames(4);
		iap.animationFPS = 12;
		iap.checkpointLogic = room;
		iap.disabledChestSprite = new Sprite();
		iap.noConnectionObject = Child(go, "noConnection", 3 * Tile, 0);
		Sr(iap.noConnectionObject).enabled = false;
		return Engine.MakePrefab(go);
	}

	// A chest one tile below the room's tile; its trigger box is what the player touches.
	static Chest Chest(GameObject room, string name, float x, TwoChests logic, AnimatedElement confetti)
	{
		GameObject go = Child(room, name, x, -Tile);
		Sr(go);
		Chest chest = go.AddComponent<Chest>();
		chest.bc = Scenes.Box(go, Tile, Tile, true);
		chest.newSize = new Vector2(Tile, Tile / 2);
		chest.newOffset = new Vector2(0, -Tile / 4);
		chest.twoChestRef = logic;
		chest.confettiTarget = confetti;
		chest.animationSprites = Frames(4);
		chest.animationFPS = 12;
		chest.deniedSprites = Frames(4);
		chest.deniedFPS = 12;
		return chest;
	}

	// The finish trophy (a trigger), with the percent sign prefab it instantiates and its share icon.
	static GameObject Trophy(GameObject digit)
	{
		GameObject percent = Prefab("fruitPercent", 0);
		Scenes.Number(Child(percent, "percent", 0, 0), digit);
		GameObject share = Child(percent, "share", 0, -Tile);
		share.AddComponent<ShareTag>();
		Sr(Child(share, "shareIcon", 0, 0)).enabled = false;
		Engine.MakePrefab(percent);

		GameObject go = Prefab("trophy01", 0);
		Sr(go);
		Scenes.Box(go, Tile, Tile, true);
		Trophy trophy = go.AddComponent<Trophy>();
		trophy.animationSprites = Frames(4);
		trophy.appleCrown = Frames(4);
		trophy.animationFPS = 12;
		trophy.fruitPercent = percent;
		trophy.appleShare = new Sprite();
		trophy.googleShare = new Sprite();
		trophy.fruitBeam = new Sprite();
		trophy.beamingRenderer = Sr(Child(go, "beam", 0, Tile));
		trophy.beamingRenderer.enabled = false;
		trophy.characterRenderer = Sr(Child(go, "character", 0, Tile));
		trophy.characterRenderer.enabled = false;
		return Engine.MakePrefab(go);
	}

	// The TV: one channel per theme, named by the theme's prefix (what Level.GetThemePrefix gives).
	static GameObject Tv()
	{
		GameObject go = Prefab("tv01", 0);
		Sr(go);
		Tv tv = go.AddComponent<Tv>();
		tv.channels = Enum.GetValues(typeof(Level.Theme)).Cast<Level.Theme>().Where(t => t != Level.Theme.MAX)
			.Select(t => new Tv.Channel { name = t.ToString().ToLowerInvariant(), image = new Sprite { name = t.ToString().ToLowerInvariant() } })
			.ToList();
		tv.anim = Scenes.Anim(Child(go, "screen", 0, 0), false, true);
		tv.screen = tv.anim.GetComponent<SpriteRenderer>();
		tv.tomorrowSprite = new Sprite { name = "tomorrow" };
		tv.offAnim = Frames(2);
		tv.flicker = Sr(Child(go, "flicker", 0, 0));
		tv.playerRenderer = Scenes.Anim(Child(go, "player", 0, -Tile / 2), false, true).GetComponent<SpriteRenderer>();
		return Engine.MakePrefab(go);
	}

	// --- helpers: the root is a prefab from the start, so that nothing under it wakes while it is built ---

	static GameObject Prefab(string name, int layer)
	{
		GameObject go = Scenes.Prefab(name);
		go.layer = layer;
		return go;
	}

	static GameObject Child(GameObject parent, string name, float x, float y)
	{
		return Scenes.Make(name, new Vector3(x, y, 0), parent.transform);
	}

	static SpriteRenderer Sr(GameObject go)
	{
		return go.GetComponent<SpriteRenderer>() ?? Scenes.Sprite(go);
	}

	static Sprite[] Frames(int count) { return Scenes.Sprites(count).ToArray(); }
}
