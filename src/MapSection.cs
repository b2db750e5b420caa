using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stretch of the level map (the Resources "MapSections/MapSection{n}" prefabs, with a sprite
/// for their height). It lays out a platform for each level of its range in
/// PlatformLevels.sectionRanges, keeps the links to the sections above and below, and leaves the
/// map once the camera is far from it.
/// </summary>
public class MapSection : MonoBehaviour
{
	public GameObject platformPrefab;

	// Index into PlatformLevels.sectionRanges: n-1 on the prefab MapSection{n}. The centre section
	// of the map is never told its index, so the prefab has to carry it.
	public int sectionIndex;

	public MapSection linkAbove;
	public MapSection linkBelow;

	public float negOffset;
	public float posOffset;

	// A second section closes its world with a door that opens once levelEnd (0-based) is done.
	public bool secondSection;
	public int levelEnd;
	public GameObject door;

	// How far beyond its own height the section may be from the camera before it is removed.
	public float keepDistance = 10f;

	private PlatformLevels platformLevels;
	private List<PlatformInfo> platforms = new List<PlatformInfo> ();

	// Only sections given an index by PlatformLevels are in its list of linked sections.
	private bool inLinkList;

	// True only in the frame the map is built. The reward platform is marked then, and not when its
	// section is removed and placed again after the stars were given.
	private bool buildingMap;

	void Update ()
	{
		buildingMap = false;
	}

	public void setSectionIndex (int index)
	{
		sectionIndex = index;
		inLinkList = true;
	}

	/// <summary>
	/// Levels here are 0-based; the dictionary maps each to its platform. curLevel is the level the
	/// map is centred on, gdLevel the next level to play and giveStarLevel the level whose stars
	/// are about to be given (-1 for none).
	/// </summary>
	public Dictionary<int, GameObject> initPlatforms (GameController gc, int curLevel, int gdLevel, int giveStarLevel, PlatformLevels platformLevels)
	{
		this.platformLevels = platformLevels;

		// The centre section comes first, before the map has a lowest section; the sections
		// placed next to it in the same frame see it as still building.
		buildingMap = platformLevels.lowestMapSection == null
		|| (linkAbove != null && linkAbove.buildingMap)
		|| (linkBelow != null && linkBelow.buildingMap);

		Vector2 range = platformLevels.sectionRanges [sectionIndex];
		int first = (int)range.x;
		int count = (int)range.y - first + 1;

		Bounds bounds = GetComponent <Renderer> ().bounds;
		float step = bounds.size.y / count;

		Dictionary<int, GameObject> byLevel = new Dictionary<int, GameObject> ();

		for (int i = 0; i < count; i++) {
			int lev = first + i;
			float side = (i % 2 == 0) ? -1f : 1f;

			GameObject go = Instantiate (platformPrefab);
			go.transform.parent = transform;
			go.transform.position = new Vector3 (bounds.center.x + side * platformLevels.xOffset, bounds.min.y + step * (i + 0.5f), transform.position.z - 0.5f);

			bool reward = buildingMap && lev == giveStarLevel;
			PlatformInfo pi = go.GetComponent <PlatformInfo> ();
			pi.init (lev + 1, gc, gdLevel, lev == curLevel, reward, platformLevels);

			if (reward)
				platformLevels.setGiveStarMarker (go);

			if (platformLevels.lowest == null || pi.level < platformLevels.lowest.level)
				platformLevels.lowest = pi;
			if (platformLevels.highest == null || pi.level > platformLevels.highest.level)
				platformLevels.highest = pi;

			platforms.Add (pi);
			byLevel [lev] = go;
		}

		if (FriendData.crownLoadingDone) {
			reapplyCrowns ();
		} else if (!FriendData.crownCallbacks.Contains (platformLevels.refreshCrowns)) {
			FriendData.crownCallbacks.Add (platformLevels.refreshCrowns);
		}

		return byLevel;
	}

	/// <summary>
	/// A crown sits on each level where the player's saved score is at least the best among the
	/// friends'.
	/// </summary>
	public void reapplyCrowns ()
	{
		foreach (PlatformInfo pi in platforms) {
			if (pi != null)
				pi.setCrown (holdsCrown (pi.level - 1));
		}
	}

	private bool holdsCrown (int lev)
	{
		int yours = GameData.getGameData ().getLevelScore (lev);
		if (yours < 0 || FriendData.topList == null)
			return false;

		HashSet<MixUser> top;
		if (!FriendData.topList.TryGetValue (lev, out top) || top.Count == 0)
			return true;

		// The top list was made when the friends loaded, so a score the player made since then is
		// compared with the top score, which all its members share.
		int best = -1;
		foreach (MixUser mu in top) {
			if (mu.isYou ())
				return true;
			best = mu.getLevelScore (lev);
		}
		return yours >= best;
	}

	/// <summary>
	/// True when this section was taken off the map: only an end section far from the camera is,
	/// and the map's lowest and highest sections move to the ends of what is left.
	/// </summary>
	public bool checkSectionDistance ()
	{
		if (platformLevels == null)
			return false;

		bool lowestEnd = linkBelow == null && linkAbove != null;
		bool highestEnd = linkAbove == null && linkBelow != null;
		if (!lowestEnd && !highestEnd)
			return false;

		float distance = Mathf.Abs (transform.position.y - Camera.main.transform.position.y);
		if (distance < keepDistance + GetComponent <Renderer> ().bounds.size.y)
			return false;

		MapSection neighbour = lowestEnd ? linkAbove : linkBelow;
		if (lowestEnd)
			neighbour.linkBelow = null;
		else
			neighbour.linkAbove = null;

		// removePlatform takes the new ends from its list, which holds no centre section and throws
		// when left empty; so it is skipped when no listed section would remain, and the ends are
		// set from the links afterwards either way.
		if (!inLinkList || chainHasListedSection (neighbour))
			platformLevels.removePlatform (gameObject);

		MapSection bottom = neighbour;
		while (bottom.linkBelow != null)
			bottom = bottom.linkBelow;
		MapSection top = neighbour;
		while (top.linkAbove != null)
			top = top.linkAbove;

		platformLevels.setNewLowest (bottom.gameObject, bottom.sectionIndex);
		platformLevels.setNewHighest (top.gameObject, top.sectionIndex);

		return true;
	}

	private static bool chainHasListedSection (MapSection start)
	{
		for (MapSection ms = start; ms != null; ms = ms.linkBelow) {
			if (ms.inLinkList)
				return true;
		}
		for (MapSection ms = start.linkAbove; ms != null; ms = ms.linkAbove) {
			if (ms.inLinkList)
				return true;
		}
		return false;
	}
}
