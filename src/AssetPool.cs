/*
 * Keeps reusable effect objects for each PooledAsset kind, behind a static instance that Awake
 * sets. getAsset hands back an inactive instance of the requested kind if one exists; otherwise it
 * instantiates the mapped prefab under this object and records it. Callers position and activate
 * what they get, and an object returns to the pool simply by becoming inactive. resetPool destroys
 * everything and starts an empty pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetPool : MonoBehaviour {

	public GameObject pinkExplode;
	public GameObject yellowExplode;
	public GameObject bigPop;
	public GameObject smoke_puff;
	public GameObject star_burst_ui;
	public GameObject multi_explode;
	public GameObject extra_penguin;
	public GameObject homing_fireball;
	public GameObject rowColClear;
	public GameObject cannonExplodeLeft;
	public GameObject cannonExplodeRight;
	public GameObject electricPulse;
	/// <summary>
	/// These lists only grow, and an entry is reused whenever it is inactive in the hierarchy.
	/// </summary>
	Dictionary<PooledAsset ,List<GameObject>> assetPool = new Dictionary<PooledAsset, List<GameObject>>();
	public GameObject breakableIce;
	public GameObject breakableIceBurst;

	public GameObject disco4peng;
	public GameObject yelloPeng;
	public GameObject scoreText;
	public GameObject scoreTextSuper;
	public GameObject bigText;
	public GameObject grapeExplode;
	/// <summary>
	/// These four counters rise only when a new instance of their kind is created, because
	/// getPrefab runs only when no inactive instance was found.
	/// </summary>
	public int pinkCount;
	public int smokeCount;
	public int yellowCount;
	public int starCount;
	public GameObject fireworkBubble;
	public GameObject cheapExplode;
	public GameObject[] winFireWorks;
	public GameObject firePenguin;
	public GameObject firepowerupBlast;
	public GameObject electricPenguin;
	public static AssetPool pool;
	public GameObject tutGuide;
	public GameObject dancingFirework;
	public Texture lightningTex;
	public Texture fireTex;
	public GameObject portalEffect;
	public GameObject attachedWrapper;
	public GameObject redWrapper;
	public GameObject wrapperBreak;
	public GameObject redWrapperBreak;
	public GameObject jamBurst;
	public GameObject jamBurstBig;
	public GameObject lossSmoke;
	public GameObject cannonExplode;
	public GameObject successFireW;
	public GameObject homingCloud;
	public GameObject cloudExplode;
	public GameObject homingCloudBoss;
	public GameObject topRocketLine;
	public GameObject breakThroughEffect;

	void Awake()
	{

		pool = this;
	}

	/// <summary>
	/// Fetches one object for each of four kinds, creating it if none is inactive, and moves it to
	/// (100, 100, 100) without activating it.
	/// </summary>
	public void init()
	{
		getAsset (PooledAsset.SCORE_TEXT).transform.position = new Vector3 (100, 100, 100);
		getAsset (PooledAsset.SCORE_TEXT_SUPER).transform.position = new Vector3 (100, 100, 100);
		getAsset (PooledAsset.PINK_EXPLODE).transform.position = new Vector3 (100, 100, 100);
		getAsset (PooledAsset.CHEAP_EXPLODE).transform.position = new Vector3 (100, 100, 100);

	}


	public GameObject getAsset(PooledAsset name)
	{
		// Adding an empty list on the first request lets checkExisting index the dictionary
		// without a key check.
		if (!assetPool.ContainsKey (name)) {
			assetPool.Add (name, new List<GameObject> ());
		}
		return checkExisting (name);
	}

	public void resetPool()
	{
		foreach (KeyValuePair<PooledAsset,List<GameObject>> item in assetPool) {
			for (int i = 0; i < item.Value.Count; i++) {
				Destroy(item.Value[i]);
			}
		}
		// GetComponentsInChildren includes this object's own Transform, hence the check, so only
		// descendants are destroyed.
		foreach (Transform child in GetComponentsInChildren<Transform>()) {
			if (child.gameObject != gameObject) {
				Destroy (child.gameObject);
			}
		}
		// Destroy takes effect at the end of the frame, and the fresh dictionary makes later
		// requests build new instances instead of returning those.
		assetPool = new Dictionary<PooledAsset, List<GameObject>> ();
	}

	GameObject checkExisting(PooledAsset name)
	{
		// A linear scan in which the first inactive instance wins.
		for (int i = 0; i < assetPool [name].Count; i++) {
			if (!assetPool [name] [i].activeInHierarchy) {
				return assetPool [name] [i];
			}
		}
		//create a new one
		var toCreate = getPrefab (name);
		// Kinds with no case in getPrefab land here: nothing is created or recorded, and the
		// caller gets null.
		if (toCreate == null) {
			Debug.Log ("Invalid prefab name");
			return null;
		}
		GameObject newGO = GameObject.Instantiate (toCreate);
		newGO.transform.parent = this.transform;
		assetPool [name].Add (newGO);
		return newGO;
	}

	GameObject getPrefab(PooledAsset name)
	{
		// WIN_FIREWORKS1 to 4 read winFireWorks entries 0 to 3, so the array needs at least four
		// entries. BREAKABLE_ICE yields the breakableIceBurst prefab.
		switch (name) {
		case PooledAsset.PINK_EXPLODE:
			pinkCount++;
			return pinkExplode;
		case PooledAsset.YELLOW_EXPLODE:
			yellowCount++;
			return yellowExplode;
		case PooledAsset.BIG_POP:
			return bigPop;
		case PooledAsset.SMOKE_PUFF:
			smokeCount++;
			return smoke_puff;
		case PooledAsset.STAR_BURST_UI:
			starCount++;
			return star_burst_ui;
		case PooledAsset.MULTI_EXPLODE:
			return multi_explode;
		case PooledAsset.EXTRA_PENGUIN:
			return extra_penguin;
		case PooledAsset.HOMING_FIREBALL:
			return homing_fireball;
		case PooledAsset.ROW_COL_CLEAR:
			return rowColClear;
		case PooledAsset.CANNON_EXPLODE_LEFT:
			return cannonExplodeLeft;
		case PooledAsset.CANNON_EXPLODE_RIGHT:
			return cannonExplodeRight;
		case PooledAsset.ELECTRIC_PULSE:
			return electricPulse;
		case PooledAsset.SCORE_TEXT:
			return scoreText;
		case PooledAsset.SCORE_TEXT_SUPER:
			return scoreTextSuper;
		case PooledAsset.BIG_TEXT:
			return bigText;
		case PooledAsset.GRAPE_EXPLODE:
			return grapeExplode;
		case PooledAsset.FIREWORK_BUBBLE:
			return fireworkBubble;
		case PooledAsset.CHEAP_EXPLODE:
			return cheapExplode;
		case PooledAsset.WIN_FIREWORKS1:
			return winFireWorks [0];
		case PooledAsset.WIN_FIREWORKS2:
			return winFireWorks [1];
		case PooledAsset.WIN_FIREWORKS3:
			return winFireWorks [2];
		case PooledAsset.WIN_FIREWORKS4:
			return winFireWorks [3];
		case PooledAsset.DANCING_FIREWORK:
			return dancingFirework;
		case PooledAsset.PORTAL_EFFECT:
			return portalEffect;
		case PooledAsset.WRAPPER_BREAK:
			return wrapperBreak;
		case PooledAsset.RED_WRAPPER_BREAK:
			return redWrapperBreak;
		case PooledAsset.JAM_BURST:
			return jamBurst;
		case PooledAsset.JAM_BURST_BIG:
			return jamBurstBig;
		case PooledAsset.BREAKABLE_ICE:
			return breakableIceBurst;
		case PooledAsset.CANNON_EXPLODE:
			return cannonExplode;
		case PooledAsset.SUCCESS_FIREWORKS:
			return successFireW;
		case PooledAsset.HOMING_CLOUD:
			return homingCloud;
		case PooledAsset.CLOUD_EXPLODE:
			return cloudExplode;
		case PooledAsset.HOMING_CLOUD_BOSS:
			return homingCloudBoss;
		}
		return null;
	}

	/// <summary>
	/// Returns the instance stored by the most recent Awake, or null before any Awake has run.
	/// </summary>
	public static AssetPool getPool()
	{
		return pool;
	}
}
