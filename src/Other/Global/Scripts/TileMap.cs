/*
 * Turns a chunk described in XML into a queue of tile definitions, then instantiates them as
 * children of this object and links paths, paired connections and portals. LoadLevel or
 * LoadLevelFromData fill tilesToInstantiate, pathToLink, connToLink and the enemy attributes.
 * Update then builds one tile per frame; once the queue is empty it places path-following traps,
 * links paths and connections, starts portal animations and disables itself.
 * InstantiateWholeLevelFromTileMap builds the whole queue in one call instead. Spawned enemies are
 * moved under a shared "SpawnedEnemies" object, and their spawn points are kept in
 * originalPositions so resetEnemies can spawn them again.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using Ralnozo;

public class TileMap : MonoBehaviour {
	public Level level;
	protected int width;
	protected int height;
	/// <summary>
	/// Grid cell size in world units. Every tile position is a grid coordinate times these values.
	/// </summary>
	protected float tileWidth = 16;
	protected float tileHeight = 16;
	protected int currentTileIndex;
	protected string currentLayer;
	/// <summary>
	/// Offsets tile indices per layer: active 0, fg 1, bg 2, times 10000. For example, cell 5 of
	/// the bg layer gets index 20005, so the layers don't overwrite each other's entries in objects
	/// while width*height stays below 10000.
	/// </summary>
	protected int currentLayerMultiplier;
	protected string preferredEnemyName;
    protected string chunkName = string.Empty;

	/// <summary>
	/// Instances keyed by tile index. LinkPaths and LinkConnections look up their targets here.
	/// </summary>
	public Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();

	[HideInInspector]
    public int checkpointNum;
	[HideInInspector]
	public int chunkNumber;
	[HideInInspector]
	public bool endChunk;

	/// <summary>
	/// Filled in cell order by processLayer. InstantiateNextTile takes items from the end.
	/// </summary>
	protected List<TileDef> tilesToInstantiate = new List<TileDef>();
	/// <summary>
	/// Prefabs with OnPath are held here until the main queue is empty, so they are built after
	/// every other tile.
	/// </summary>
	protected List<TileDef> trapsForLateInstantiate = new List<TileDef>();
	protected List<PathDef> pathToLink = new List<PathDef>();
	protected List<ConnDef> connToLink = new List<ConnDef>();
	protected List<GameObject> portalsToSync = new List<GameObject>();
	protected List<EnemyTypesDef> enemiesToSet = new List<EnemyTypesDef> ();
	/// <summary>
	/// Used as a set of enemy property tokens seen in the chunk's enemy elements.
	/// </summary>
	protected Dictionary<string, bool> enemyTypesUsed = new Dictionary<string, bool>();

	protected struct TileDef {
		public bool isEnemy;
		public int index;
		public GameObject prefab;
		public Vector3 position;
		public Vector3 rotation;
		public string sortingLayer;
		public string enemyAttrs;
	}
	protected struct PathDef {
		public int index;
		public string path;
	}
	protected struct ConnDef {
		public int index1;
		public int index2;
		public string connection;
	}
	protected struct EnemyTypesDef {
		public int index;
		public string attrs;
	}

	/// <summary>
	/// Filled in LoadLevelFromData. getTileDefWithEdgeTile reads slots 0, 1 and 7.
	/// </summary>
	private GameObject[] edgeTile = new GameObject[15];
	private GameObject[] specialEdgeTile = new GameObject[2];

	/// <summary>
	/// On the left edge, every row whose number is a multiple of this value gets
	/// specialEdgeTile[0].
	/// </summary>
	private static int specialEdgeTileFrequency = 10;

	/// <summary>
	/// Added to a tile's local y when getTileDefWithEdgeTile counts rows, so the special-edge
	/// rhythm is measured from this value rather than from the chunk's own origin.
	/// </summary>
	private float baseHeight;

	/// <summary>
	/// Spawn record for an enemy: its world position, the prefab chosen, its tile index and, for
	/// path followers, the path that findEnemy attached.
	/// </summary>
	public struct ORIGINAL_POSITION {
		public Vector3 p;
		public GameObject prefab;
		public int index;
		public RalnozoPath path;
	}
	
	public List<ORIGINAL_POSITION> originalPositions = new List<ORIGINAL_POSITION>();
	public List<GameObject> enemiesInThisChunk = new List<GameObject>();

	/// <summary>
	/// Spreads construction over frames. Linking has to wait until the queue is empty, because
	/// paths and connections refer to instances that must already exist in objects.
	/// </summary>
	public void Update() {
		if (tilesToInstantiate.Count > 0) {
			InstantiateNextTile();
		} else {
			LateInstantiateTraps();
			LinkPaths();
			LinkConnections();
			SyncPortals();
			enabled = false;
		}
	}

    public void InstantiateNextTile() {
		// Pops the last item, so cells are built from the highest index down.
		TileDef def = tilesToInstantiate[tilesToInstantiate.Count - 1];
		tilesToInstantiate.RemoveAt(tilesToInstantiate.Count - 1);
			
		if (def.isEnemy) {
            // An enemy is spawned only when fewer than 14 items remain or only enemies remain.
            // Otherwise it goes back to the front of the queue. With 30 mixed items left, for
            // example, the enemy moves to slot 0 and is reached again only after the other tiles.
            if (tilesToInstantiate.Count < 14 || tilesToInstantiate.TrueForAll(d => d.isEnemy))
            {
                // The concrete enemy prefab is chosen now, from the attributes the enemy XML
                // element attached and the chunk's preferred enemy.
                def.prefab = EnemyInstancer.instance.getEnemyToSpawnFromRange(def.enemyAttrs, preferredEnemyName, endChunk);
                GameObject t = Instantiate(def.prefab);
                // The enemy is parented to the chunk first, then moved under SpawnedEnemies with
                // the chunk's position added to its cell position.
                t.transform.parent = gameObject.transform;
                t.transform.localPosition = def.position;
                objects[def.index] = t;
                t.transform.SetParent(GameObject.Find("SpawnedEnemies").transform);
                t.transform.localPosition = def.position + gameObject.transform.position;
                // A NewEnemyBase takes precedence. An EnemyBase also receives this chunk as its
                // parent object.
                if (t.GetComponent<NewEnemyBase>() != null)
                {
                    t.GetComponent<NewEnemyBase>().originalPosition = gameObject.transform.position;
                }
                else if (t.GetComponent<EnemyBase>() != null)
                {
                    t.GetComponent<EnemyBase>().setOriginalPosition(gameObject.transform.position);
                    t.GetComponent<EnemyBase>().setParentChunkObject(gameObject);
                }
                SetEnemySeed(t);
                SetTileMap(t);
                // Records the spawn so resetEnemies can recreate it and LinkPaths can attach a
                // path through findEnemy.
                addEnemyPosition(t.transform.position, def.prefab, def.index);
                enemiesInThisChunk.Add(t);
            }
            else
            {
                tilesToInstantiate.Insert(0, def);
            }
		} else {
			// Inserting at the front while popping from the back leaves trapsForLateInstantiate in
			// ascending index order.
			if (def.prefab.GetComponent<OnPath>() != null) {
				trapsForLateInstantiate.Insert(0, def);
			} else {
				GameObject t = Instantiate(def.prefab);
				t.transform.parent = gameObject.transform;
				t.transform.localPosition = def.position;
				t.transform.rotation = Quaternion.Euler(def.rotation);
				
				if (t.GetComponent<Portal>() != null) {
					portalsToSync.Add(t);
				}
				
				Vector3 loc = t.transform.localPosition;
				Vector3 prefabSize = new Vector3 ();
				if (t.GetComponent<BoxCollider2D>() != null) {
					prefabSize = t.GetComponent<BoxCollider2D>().bounds.size;
				}
				// Offsets the rotated tile by one cell size according to its quarter turn: 90
				// moves x by +16, 180 moves x by +16 and y by -16, 270 moves y by -16. Other
				// angles are left unchanged.
				if (Mathf.Abs (def.rotation.z) == 90f) {
					loc.x += tileWidth;
				} else if (Mathf.Abs (def.rotation.z) == 180f) {
					loc.y -= tileHeight;
					loc.x += tileWidth;
				} else if (Mathf.Abs (def.rotation.z) == 270f) {
					loc.y -= tileHeight;
				}
				t.transform.localPosition = loc;
				
				objects[def.index] = t;
			}
		}
	}
	
	/// <summary>
	/// Builds every queued tile in list order, in a single call. Enemies spawn immediately with no
	/// re-queueing, and OnPath prefabs are built inline instead of being deferred. Portals are not
	/// collected for SyncPortals.
	/// </summary>
	public void InstantiateWholeLevelFromTileMap() {
		for (int i = 0; i < tilesToInstantiate.Count; i++) {
			TileDef def = tilesToInstantiate[i];
			
			if (def.isEnemy) {
				def.prefab = EnemyInstancer.instance.getEnemyToSpawnFromRange(def.enemyAttrs, preferredEnemyName, endChunk);
				GameObject t = Instantiate(def.prefab);
				t.transform.SetParent(gameObject.transform);
				t.transform.localPosition = def.position;
				if (def.sortingLayer != null) {
					t.GetComponent<Renderer>().sortingLayerName = def.sortingLayer;
				}
				t.transform.SetParent(GameObject.Find("SpawnedEnemies").transform);
				t.transform.localPosition = def.position + gameObject.transform.position;
				if (t.GetComponent<NewEnemyBase>() != null) {
					t.GetComponent<NewEnemyBase>().originalPosition = gameObject.transform.position;
				} else if (t.GetComponent<EnemyBase>() != null) {
					t.GetComponent<EnemyBase>().setOriginalPosition(gameObject.transform.position);
					t.GetComponent<EnemyBase>().setParentChunkObject(gameObject);
				}
				SetEnemySeed(t);
				SetTileMap(t);
				addEnemyPosition(t.transform.position, def.prefab, def.index);
				enemiesInThisChunk.Add(t);
				objects[def.index] = t;
            } else {
				GameObject t = Instantiate(def.prefab);
				t.transform.SetParent(gameObject.transform);
				t.transform.localPosition = def.position;
				t.transform.rotation = Quaternion.Euler(def.rotation);
				
				Vector3 loc = t.transform.localPosition;
				Vector3 prefabSize = new Vector3 ();
				if (t.GetComponent<BoxCollider2D>() != null) {
					prefabSize = t.GetComponent<BoxCollider2D>().bounds.size;
				}
				if (Mathf.Abs (def.rotation.z) == 90f) {
					loc.x += tileWidth;
				} else if (Mathf.Abs (def.rotation.z) == 180f) {
					loc.y -= tileHeight;
					loc.x += tileWidth;
				} else if (Mathf.Abs (def.rotation.z) == 270f) {
					loc.y -= tileHeight;
				}
				t.transform.localPosition = loc;
				
				if (def.sortingLayer != null) {
					t.GetComponent<Renderer>().sortingLayerName = def.sortingLayer;
				}
				
				objects[def.index] = t;
			}
		}
		// Emptying the queue keeps Update from building these tiles again. Paths are linked right
		// away, because every instance already exists.
		tilesToInstantiate.Clear();
		LinkPaths();
		LinkConnections();
	}
	
	/// <summary>
	/// For each recorded path, gives the instance at that index a new RalnozoPath parsed from the
	/// points string and initialises it. The path is also attached to any enemy spawn record with
	/// the same index. Indices with no instance, or whose instance lacks OnPath, are skipped.
	/// </summary>
	protected void LinkPaths() {
		if (pathToLink.Count > 0) {
			foreach (PathDef def in pathToLink) {
				GameObject t = objects.ContainsKey(def.index) ? objects[def.index] : null;
				if (t != null) {
					OnPath op = t.GetComponent<OnPath>();
					if (op != null) {
						op.path = new RalnozoPath();
						op.path.processPoints(this, def.path);
						op.init();
						findEnemy(def.index, op.path);
					}
				}
			}
			pathToLink.Clear();
		}
	}
	
	/// <summary>
	/// Builds the deferred OnPath prefabs with the same placement and rotation offsets as ordinary
	/// tiles, so LinkPaths can find them in objects.
	/// </summary>
	private void LateInstantiateTraps() {
		for (int i = 0; i < trapsForLateInstantiate.Count; i++) {
			TileDef def = trapsForLateInstantiate[i];
			
			GameObject t = Instantiate(def.prefab);
			t.transform.parent = gameObject.transform;
			t.transform.localPosition = def.position;
			t.transform.rotation = Quaternion.Euler(def.rotation);
			
			if (t.GetComponent<Portal>() != null) {
				portalsToSync.Add(t);
			}
			
			Vector3 loc = t.transform.localPosition;
			Vector3 prefabSize = new Vector3 ();
			if (t.GetComponent<BoxCollider2D>() != null) {
				prefabSize = t.GetComponent<BoxCollider2D>().bounds.size;
			}
			if (Mathf.Abs (def.rotation.z) == 90f) {
				loc.x += tileWidth;
			} else if (Mathf.Abs (def.rotation.z) == 180f) {
				loc.y -= tileHeight;
				loc.x += tileWidth;
			} else if (Mathf.Abs (def.rotation.z) == 270f) {
				loc.y -= tileHeight;
			}
			t.transform.localPosition = loc;
			
			objects[def.index] = t;
		}
		trapsForLateInstantiate.Clear();
	}

	/// <summary>
	/// Starts the animation of each portal flagged delayAnimStart, once all tiles exist.
	/// </summary>
	protected void SyncPortals() {
		for (int i = 0; i < portalsToSync.Count; i++) {
			if (portalsToSync[i].GetComponent<Portal>().delayAnimStart) {
				portalsToSync[i].GetComponent<AnimatedElement>().start();
			}
		}
		portalsToSync.Clear();
	}

    /// <summary>
    /// Pairs the two OnConnection components named by each record so that each one points to the
    /// other. Records whose indices are missing, whose instances are null, or whose instances lack
    /// OnConnection are skipped.
    /// </summary>
    protected void LinkConnections()
    {
        if (connToLink.Count > 0)
        {
            for (int i = 0; i < connToLink.Count; i++)
            {
                if (objects.ContainsKey(connToLink[i].index1))
                {
                    if (objects.ContainsKey(connToLink[i].index2))
                    {
                        GameObject A = objects[connToLink[i].index1];
                        GameObject B = objects[connToLink[i].index2];
                        if (A != null && B != null)
                        {
                            OnConnection o1 = A.GetComponent<OnConnection>();
                            OnConnection o2 = B.GetComponent<OnConnection>();
                            if (o1 != null && o2 != null)
                            {
                                o1.other = o2;
                                o2.other = o1;
                            }
                        }

                    }
                }
            }
            connToLink.Clear();
        }
    }
	
	/// <summary>
	/// Expects a "level" element with integer w and h attributes. Its children are handled by name:
	/// active, bg and fg carry tile runs, path, conn and enemy refer to cells, and any other
	/// element is ignored. Missing required attributes throw during parsing.
	/// EnemyInstancer.preselectedEnemies must have at least one entry.
	/// </summary>
	public void LoadLevelFromData(String data, float baseHeight) {
        preferredEnemyName = EnemyInstancer.instance.preselectedEnemies[0].name;

		specialEdgeTile[0] = level.getTilePrefab ("tile13");
		specialEdgeTile[1] = level.getTilePrefab ("tile14");
		
		edgeTile[0] = level.getTilePrefab ("tile11");
		edgeTile[1] = level.getTilePrefab ("tile12");
		edgeTile[2] = level.getTilePrefab ("trap100");
		edgeTile[3] = level.getTilePrefab ("trap101");
		edgeTile[4] = level.getTilePrefab ("trap102");
		edgeTile[5] = level.getTilePrefab ("trap103");
		edgeTile[6] = level.getTilePrefab ("trap104");
		edgeTile[7] = level.getTilePrefab ("trap04");
        edgeTile[8] = level.getTilePrefab("trap112");
        edgeTile[9] = level.getTilePrefab("trap113");
        edgeTile[10] = level.getTilePrefab("trap114");
        this.baseHeight = baseHeight;
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(data);
		XmlNodeList l = doc.GetElementsByTagName ("level");
		XmlNode xn = null;
		if (l.Count > 0) {
			xn = l.Item (0);
		}
		if (xn != null) {
			width = XmlConvert.ToInt32(xn.Attributes.GetNamedItem ("w").Value);
			height = XmlConvert.ToInt32(xn.Attributes.GetNamedItem ("h").Value);
			foreach (XmlNode cxn in xn.ChildNodes) {
                // Each layer restarts at cell 0 with its own index offset, so the three layers
                // share one grid.
                if (cxn.Name == "active" && cxn.FirstChild.NodeType == XmlNodeType.Text) {
                    currentTileIndex = 0;
                    currentLayer = null;
                    currentLayerMultiplier = 0;
					processLayer (cxn.InnerText);
				} else if (cxn.Name == "bg" && cxn.FirstChild.NodeType == XmlNodeType.Text) {
                    currentTileIndex = 0;
                    currentLayer = null;
                    currentLayerMultiplier = 2;
					processLayer (cxn.InnerText);
				} else if (cxn.Name == "fg" && cxn.FirstChild.NodeType == XmlNodeType.Text) {
                    currentTileIndex = 0;
                    currentLayer = null;
                    currentLayerMultiplier = 1;
					processLayer (cxn.InnerText);
				} else if (cxn.Name == "path") {
					int sx = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("x").Value);
					int sy = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("y").Value);
					string pts = cxn.Attributes.GetNamedItem ("pts").Value;
					PathDef def;
					// Cell index = x + y * width, the same numbering the active layer uses. With
					// width 14, for example, (3, 2) gives 31. Paths and connections can therefore
					// only target active-layer tiles.
					def.index = sx + sy * width;
					def.path = pts;

					pathToLink.Add (def);
				} else if (cxn.Name == "conn") {
					int sx = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("sx").Value);
					int sy = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("sy").Value);
					int mx = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("mx").Value);
					int my = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("my").Value);
					string conn = string.Format("{0},{1},{2},{3}", sx, sy, mx, my); 
					ConnDef def;
					def.index1 = sx + sy * width;
					def.index2 = mx + my * width;
					def.connection = conn;

					connToLink.Add (def);
                } else if (cxn.Name == "enemy") {
					char[] delimiter = new char[]{'#'};
					// Tokens are recorded as used enemy types only when the value splits into more
					// than one piece. For example, "a#b" records both a and b, while a single
					// token records nothing.
					string[] splitproperties = cxn.Attributes.GetNamedItem ("properties").Value.Split(delimiter);
					if (splitproperties.Length > 1) {
						foreach (var prop in splitproperties) {
							enemyTypesUsed[prop] = true;
						}
					}

					int sx = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("sx").Value);
					int sy = XmlConvert.ToInt32(cxn.Attributes.GetNamedItem ("sy").Value);
					string attrs = cxn.Attributes.GetNamedItem ("properties").Value;

					EnemyTypesDef etd;
					etd.index = sx + sy * width;
					etd.attrs = attrs;
					enemiesToSet.Add (etd);

					// Attaches the attributes to the first queued tile with that index. This
					// matches only when the active layer element comes before the enemy element in
					// the document.
					for (int i = 0; i < tilesToInstantiate.Count; i++) {
						TileDef def = tilesToInstantiate[i];
						if (def.index == etd.index) {
							TileDef tempDef = tilesToInstantiate[i];
							tempDef.enemyAttrs = attrs;
							tilesToInstantiate[i] = tempDef;
							break;
						}
					}
				}
			}
			//if there were specific enemies, swap the preferred enemy from what it already was to one of the enemies that was used, so there is more of one kind of enemy.
			if (enemyTypesUsed.Count > 0) {
				string[] enemyNames = new string[enemyTypesUsed.Keys.Count];
				enemyTypesUsed.Keys.CopyTo (enemyNames, 0);
				// Draws from Globals.enemyRNG, so the pick follows that shared generator's
				// sequence.
				preferredEnemyName = enemyNames[Globals.enemyRNG.Range(0,enemyNames.Length)];
			}
		}
	}

	/// <summary>
	/// Tries the preloaded chunk text first. If the name is absent, the KeyNotFoundException falls
	/// back to loading a TextAsset of the same name from Resources.
	/// </summary>
	public void LoadLevel(string levelName, float baseHeight) {
        try 
        {
            LoadLevelFromData(level.preloadedChunks[levelName], baseHeight);
        }
        catch (KeyNotFoundException)
        {
			Debug.Log("######### RESOURCE LOAD !!! " + levelName);
            TextAsset textAsset = (TextAsset)Resources.Load(levelName, typeof(TextAsset));
            LoadLevelFromData(textAsset.text, baseHeight);
        }
	}
	
	private void processLayer(String value) {
		for (int i = 0; i < value.Length; i++) {
			String tileName = string.Empty;
			String tileCount = string.Empty;
			String tileRotation = string.Empty;
			Single rotVal = 0f;
			for (; i < value.Length; i++) {
				if (value[i] == ':' || value[i] == ',' || value[i] == '@') {
					break;
				}
				tileName += value[i];
			}
			if (i < value.Length && value[i] == '@') {
				i++;
				for (; i < value.Length; i++) {
					if (value[i] == ',' || value[i] == ':' || value[i] == ',') {
						break;
					}
					tileRotation += value[i];
				}
				// The rotation must be an integer, because XmlConvert.ToInt32 throws on anything
				// else.
				rotVal = XmlConvert.ToInt32(tileRotation);
			}
			if (i >= value.Length || value[i] == ',') {
				appendTiles(tileName, 1, rotVal);
				continue;
			}
			i++;
			for (; i < value.Length; i++) {
				if (value[i] == ',') {
					break;
				}
				tileCount += value[i];
			}
			appendTiles(tileName, XmlConvert.ToInt32(tileCount), rotVal);
		}
	}
	
	private GameObject appendTiles(String tileName, int count) {
		return appendTiles(tileName, count, 0);
	}
	
	/// <summary>
	/// Queues count consecutive cells of one prefab. If the prefab lookup fails, the index still
	/// advances by count, so the cell stays empty and later runs keep their grid positions.
	/// </summary>
	private GameObject appendTiles(String tileName, int count, float rotation) {
		// The lookup receives the position of the run's first cell only.
		GameObject tilePrefab = level.getTilePrefab (tileName, getCurrentTilePosition ());
		if (tilePrefab) {
			for (int i = 0; i < count; i++) {
				TileDef def;
				def.enemyAttrs = string.Empty;
				def.isEnemy = false;
				// Only the tile name "ennemy0" marks a cell as an enemy placeholder.
				if (tileName == "ennemy0") {
					def.isEnemy = true;
				}
				// The rotation is negated before it is stored as the Euler z angle.
				def.rotation = new Vector3 (0f, 0f, -rotation);
				def.prefab = tilePrefab;
				def.position = getCurrentTilePosition ();
				def.index = currentTileIndex + currentLayerMultiplier * 10000;
				def.sortingLayer = currentLayer;
				tilesToInstantiate.Add (getTileDefWithEdgeTile (def));
				currentTileIndex++;
			}
			return tilePrefab;
		} else {
			currentTileIndex += count;
		}
		return null;
	}
	
	/// <summary>
	/// Converts currentTileIndex in row-major order, with row 0 at the top. For example, with width
	/// 14 and height 20, index 31 gives column 3 and row 2, so x = 48 and y = 320 - 32 = 288.
	/// </summary>
	public Vector2 getCurrentTilePosition() {
		Vector2 currentTilePosition;
		currentTilePosition.x = currentTileIndex % width;
		currentTilePosition.y = (currentTileIndex - currentTilePosition.x) / width;
		currentTilePosition.x *= tileWidth;
		currentTilePosition.y *= tileHeight;
		currentTilePosition.y = (height * tileHeight) - currentTilePosition.y;
		return currentTilePosition;
	}
	
	/// <summary>
	/// Uses the same top-down row mapping as getCurrentTilePosition, for explicit grid coordinates.
	/// </summary>
	public Vector2 getPosition(int x, int y) {
		return new Vector2 (x * tileWidth, (height * tileHeight) - y * tileHeight);
	}

	/// <summary>
	/// The seed is the sum of the ASCII bytes of this GameObject's name, where characters outside
	/// ASCII count as '?'. An EnemyBase receives that sum plus the number of enemy XML elements.
	/// Every enemy in the chunk therefore gets the same seed. The returned value excludes the
	/// count.
	/// </summary>
	public int SetEnemySeed(GameObject o) {
		//In a similar manner to the enemy spawner, we want to set a seed so that the enemy gets deterministic random.
		int seed = 0;
		byte[] Buffer = System.Text.Encoding.ASCII.GetBytes(name);
		for (int i = 0; i < Buffer.Length; i++) {
			seed += Buffer[i];
		}
		if (o.GetComponent<EnemyBase>() != null) {
			o.GetComponent<EnemyBase>().RandSeed = seed + enemiesToSet.Count;
		}
		return seed;
	}

	public void SetTileMap(GameObject o) {
		if (o.GetComponent<EnemyBase> () != null) {
			o.GetComponent<EnemyBase> ().GetTileMap = this;
        }
    }

    public float getHeight() {
        if (chunkName == "Levels/checkpoint" || chunkName == "checkpoint" || chunkName == "Levels/checkpoint_premium")
        {
			//HACK: Keeping the height at the stipulated size seems to leave a gap in the map.
			//Manually chopping off a little bit
            return (height - 5)*tileHeight;
        }
		// For example, height 20 gives 320, while the listed checkpoint chunks return 240.
		return height * tileHeight;
	}
	
	/// <summary>
	/// Replaces edge prefabs at the chunk's side columns. At column 0, any of the three becomes
	/// edgeTile[0], or specialEdgeTile[0] every tenth row. At column 13, trap04 becomes its
	/// right-edge variant and the others become edgeTile[1]. The row adds half a tile (8) before
	/// the division truncates. With baseHeight 0 and y 152, for example, the row is 10, which
	/// selects the special tile.
	/// </summary>
	protected TileDef getTileDefWithEdgeTile(TileDef def) {
		int xCoordinateInTiles = (int)(def.position.x/tileWidth);
		int yCoordinateInTiles = (int)((baseHeight + def.position.y + 8f) / tileHeight);

		if (def.prefab == edgeTile[0] || def.prefab == edgeTile[1] || def.prefab == edgeTile[7]) {
			if (xCoordinateInTiles == 0) {
				if (yCoordinateInTiles % specialEdgeTileFrequency == 0) {
					def.prefab = specialEdgeTile[0];
				} else {
					def.prefab = edgeTile[0];
				}
			} else if (xCoordinateInTiles == 13) {
				if (def.prefab == edgeTile[7]) {
					def.prefab = level.getTilePrefab("trap04_right_edge");
				} else {
					def.prefab = edgeTile[1];
				}
			}
		}
		return def;
	}
	
	public void setChunkName(String n) {
		chunkName = n;
	}
	
	public void addEnemyPosition(Vector3 p, GameObject prefab, int index) {
		ORIGINAL_POSITION temp;
		
		temp.p = p;
		temp.prefab = prefab;
		temp.index = index;
		// The path stays null until findEnemy attaches one.
		temp.path = null;
		
		originalPositions.Add (temp);
	}

    /// <summary>
    /// Shifts every stored spawn position by d, so respawns follow a chunk that has moved.
    /// </summary>
    public void fixEnemyPositions(Vector3 d)
    {
        for (int i = 0; i < originalPositions.Count; i++)
        {
            ORIGINAL_POSITION orig = originalPositions[i];
            orig.p += d;
            originalPositions[i] = orig;
        }
    }

	/// <summary>
	/// Drops the current enemy references without destroying those objects. It then respawns only
	/// the recorded enemies at or above the player's current height.
	/// </summary>
	public void resetEnemies() {
		enemiesInThisChunk.Clear ();
		for (int i = 0; i < originalPositions.Count; i++) {
			ORIGINAL_POSITION orig = originalPositions[i];
				if (orig.p.y >= Player.instance.transform.position.y) {
					GameObject temp = Instantiate (originalPositions[i].prefab, originalPositions[i].p, Quaternion.identity);
				
					SetEnemySeed(temp);
					SetTileMap(temp);
					
					OnPath op = temp.GetComponent<OnPath>();
					EnemyBase eb = temp.GetComponent<EnemyBase>();
					NewEnemyBase neb = temp.GetComponent<NewEnemyBase>();
					
					if (op != null) {
						op.path = originalPositions[i].path;
						// The path's start time is reset only for spawns that have neither enemy
						// component.
						if(eb == null && neb == null)
						{
						op.path.resetStartTime();
						}
					}
					if (neb != null) {
						neb.originalPosition = gameObject.transform.position;
					}
					if (eb != null) {
						eb.setOriginalPosition(gameObject.transform.position);
                        eb.setParentChunkObject(gameObject);
					}
					
					temp.transform.SetParent(EnemyBase.spawnedEnemies.transform);
					enemiesInThisChunk.Add (temp);
				}
		}
	}
	
	/// <summary>
	/// Updates every spawn record with a matching tile index, because the records are structs and
	/// must be copied back into the list.
	/// </summary>
	public void findEnemy(int index, RalnozoPath p) {
		for(int i = 0; i < originalPositions.Count; i++) {
			if(originalPositions[i].index == index) {
				ORIGINAL_POSITION temp = originalPositions[i];
				temp.path = p;
				originalPositions[i] = temp;
			}
		}
	}

	public int getNumberOfEnemies()
	{
		return enemiesInThisChunk.Count;
	}

    /// <summary>
    /// Returns positions in enemiesInThisChunk, not tile indices.
    /// </summary>
    public List<int> getListOfIndexesEnemiesNotDead ()
    {
		int numberAlive = 0;
		
		List<int> enemiesAlive = new List<int>();

		for (int i = 0; i < enemiesInThisChunk.Count; i++) {
			if (isEnemyAtIndexAlive(i)) {
				numberAlive += 1;
				enemiesAlive.Add (i);
			}
		}

		return enemiesAlive;
    }

	/// <summary>
	/// Out-of-range indices count as not alive. EnemyBase is checked first, with NewEnemyBase as
	/// the fallback.
	/// </summary>
	public bool isEnemyAtIndexAlive(int index)
	{
        bool result = false;
		if (index >= 0 && index < enemiesInThisChunk.Count) {
            EnemyBase eb = enemiesInThisChunk[index].GetComponent<EnemyBase>();
            result = eb != null ? !eb.dead : !enemiesInThisChunk[index].GetComponent<NewEnemyBase>().dead;
		}
        return result;
	}
}
