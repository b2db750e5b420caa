/*
 * Cannons at the screen edge slide in and fire physics-driven bubbles sideways. init sets the
 * side, column and lateral speed and starts the slide. Each timedUpdate spawns a bubble, plays a
 * pooled blast and gives the bubble a Rigidbody2D pushed toward the opposite side.
 */
using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class SideCannon : MonoBehaviour
{
	public TweenPosition posTween;

	public GameObject spawnPoint;

	public float downSpeed;

	public float acrossSpeed;

	public GameObject explodeEffect;

	private int xVal;

	private float lateralValue;

	private bool left;

	public GameObject genType;

	public void init(bool left, int xVal, float lateralVal, GameObject genType)
	{
		this.xVal = xVal;
		lateralValue = lateralVal;
		this.left = left;
		// The right cannon slides to x 3.78. The left one is rotated 90 degrees and slides to x
		// -3.78.
		if (!left)
		{
			posTween.to = new UnityEngine.Vector3(3.78f, transform.position.y, transform.position.z);
		}
		else
		{
			transform.rotation = UnityEngine.Quaternion.Euler(0f, 0f, 90f);
			posTween.to = new UnityEngine.Vector3(-3.78f, transform.position.y, transform.position.z);
		}
		posTween.PlayForward();
	}

	public void timedUpdate(int spawnVal, float gravInc, GameController gm)
	{
		slideIn(spawnVal, gravInc, gm);
	}

	public void slideIn(int spawnVal, float gravInc, GameController gm)
	{
		GameObject bubble = formBubble(spawnPoint.transform.position + new UnityEngine.Vector3(0f, 0f, 9f), transform, xVal, spawnVal, lateralValue, true);
		gm.addFreeBubble(bubble);
        GameObject explosion = AssetPool.getPool().getAsset(left ? PooledAsset.CANNON_EXPLODE_LEFT : PooledAsset.CANNON_EXPLODE_RIGHT);
        explosion.transform.position = spawnPoint.transform.position;
		explosion.gameObject.SetActive(value: true);
		bubble.GetComponent<Collider2D>().isTrigger = false;
		Rigidbody2D rigidbody2D = bubble.AddComponent<Rigidbody2D>();
		bubble.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		bubble.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
		float baseGrav = 0f;
		// The 0.075 base gravity applies only when the current level's startGrav is 0, and gravInc
		// is added on top.
		if (gm.currentLevel.startGrav == 0f)
		{
			baseGrav = 0.075f;
		}
		rigidbody2D.gravityScale = baseGrav + gravInc;
		rigidbody2D.mass = 1f;
		rigidbody2D.sleepMode = RigidbodySleepMode2D.NeverSleep;
		// Each shot varies between 80% and 110% of acrossSpeed.
		float shotSpeed = Random.Range(acrossSpeed * 0.8f, acrossSpeed * 1.1f);
		// Force is the random speed plus 90 per unit of gravInc. For example, acrossSpeed 100 and
		// gravInc 0.1 give 88 to 119, pushed right from the left cannon and negated from the right
		// one.
		if (left)
		{
			rigidbody2D.AddForce(new UnityEngine.Vector2(shotSpeed + 90f * gravInc, 0f));
		}
		else
		{
			rigidbody2D.AddForce(new UnityEngine.Vector2(0f - (shotSpeed + 90f * gravInc), 0f));
		}
	}

	public GameObject formBubble(UnityEngine.Vector3 pos, Transform parent, int xVal, int spawnVal, float lateralSpeed, bool slideBubble = false)
	{
		if (gameObject == null)
		{
			return null;
		}
		// A spawn value of 0 is raised to 1.
		if (spawnVal == 0)
		{
			spawnVal = 1;
		}
		GameObject bubble = Instantiate(genType, genType.transform.localScale, genType.transform.rotation);
		bubble.GetComponent<BoxControl>().init(spawnVal, GameController.getGameController());
		bubble.transform.position = pos;
		bubble.GetComponent<Box>().setLateralMove(100f);
		int column = xVal;
		int bossVal = 1;
		// Maps xVal to a column and value: 0 gives column -1 with value 1, 1 gives column 1 with
		// value 2, and any other xVal keeps its column with value 0.
		if (xVal == 0)
		{
			column--;
		}
		else if (xVal == 1)
		{
			bossVal++;
		}
		else
		{
			bossVal--;
		}
		GameController.getGameController().addBubble(bubble, column, bossVal);
		GameController.getGameController().addBossBubble(bubble);
		// Slide bubbles replace the default lateral move of 100 with the cannon's own lateral
		// speed.
		if (slideBubble)
		{
			bubble.GetComponent<Box>().setLateralMove(lateralSpeed);
		}
		return bubble;
	}
}
