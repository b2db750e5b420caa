using UnityEngine;
using TMPro;

/// <summary>
/// One level's platform on the map (tag "Platform", with a 3D collider for the map's ray cast).
/// It shows the level number, the saved stars, a lock until the level is reached and the friends'
/// crown; a tap opens the level panel.
/// </summary>
public class PlatformInfo : MonoBehaviour
{
	public int level;
	public TextMeshPro levelLabel;
	public GameObject[] stars;
	public GameObject lockIcon;
	public GameObject currentHighlight;
	public GameObject crown;

	// A press that ends after the map has scrolled further than this is a drag, not a tap.
	private const float TAP_MOVE_LIMIT = 0.3f;

	private PlatformLevels platformLevels;
	private bool locked;
	private bool pressed;
	private float pressY;
	private Vector3 baseScale;

	/// <summary>
	/// level is 1-based. Levels past gdLevel (0-based, the next level to play) are locked. The
	/// reward platform shows all its stars empty: the map paints the ones held before and slams in
	/// the new ones.
	/// </summary>
	public void init (int level, GameController gc, int gdLevel, bool current, bool reward, PlatformLevels platformLevels)
	{
		this.level = level;
		this.platformLevels = platformLevels;
		baseScale = transform.localScale;
		int lev0 = level - 1;

		levelLabel.text = "" + level;
		locked = lev0 > gdLevel;
		lockIcon.SetActive (locked);
		currentHighlight.SetActive (current);
		crown.SetActive (false);

		int earned = 0;
		if (!locked && !reward) {
			earned = getEarnedStars (gc, lev0);
		}

		for (int i = 0; i < stars.Length; i++) {
			stars [i].SetActive (!locked);
			if (i < earned) {
				stars [i].GetComponent <SpriteRenderer> ().sprite = platformLevels.levStars [0];
			}
		}
	}

	private int getEarnedStars (GameController gc, int lev0)
	{
		int score = GameData.getGameData ().getLevelScore (lev0);
		if (score < 0)
			return 0;

		LevelControl lc = gc.getLevelControl (lev0);
		int earned = 0;
		if (score >= lc.bronzeStarBouncePoints)
			earned++;
		if (score >= lc.silverStarBouncePoints)
			earned++;
		if (score >= lc.goldStarBouncePoints)
			earned++;
		return earned;
	}

	public GameObject[] getStars ()
	{
		return stars;
	}

	public void setCrown (bool val)
	{
		crown.SetActive (val);
	}

	public void onMouseDown ()
	{
		if (locked)
			return;

		pressed = true;
		pressY = transform.position.y;
		TweenScale.Begin (gameObject, 0.1f, baseScale * 0.9f);
	}

	public void onMouseUp ()
	{
		if (!pressed)
			return;

		bool dragged = Mathf.Abs (transform.position.y - pressY) > TAP_MOVE_LIMIT;
		release ();

		if (!dragged)
			platformLevels.showLevel (level);
	}

	public void release ()
	{
		if (!pressed)
			return;

		pressed = false;
		TweenScale.Begin (gameObject, 0.1f, baseScale);
	}
}
