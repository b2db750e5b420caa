/*
 * Runs a pooled bubble that bursts once duration seconds have passed since it was enabled. On
 * bursting it plays the fireworks sound, places a pink explosion and one of four random pooled
 * firework effects at its position, awards its points through the controller given to init, shakes
 * the camera, shows score text and deactivates itself.
 */
using UnityEngine;

public class FireworkBubble : MonoBehaviour {
	private float startTime;
	public float duration;
	public GameObject[] fireWork;
	private Vector3 origSize;
	private GameController gm;
	private int points;

	void Awake(){
		origSize = transform.localScale;
	}

	
	void OnEnable(){
		startTime = Time.time;
		// Scale is recomputed from the size captured in Awake on every enable, so reuse from the
		// pool never compounds the size mod.
		transform.localScale = origSize * GameController.getGameController().sizeMod;
	}

	/// <summary>
	/// Must run before the burst, because Update calls addFireworkPoints on the controller stored
	/// here.
	/// </summary>
	public void init(int points, GameController gm){
		this.gm = gm;
		this.points = points;
	}

	void Update () {
		if(Time.time - startTime > duration){
			GameController.getGameController().soundStorage.playSound(SoundType.COMP_FIREWORKS);
			GameObject pBlast = AssetPool.getPool().getAsset(PooledAsset.PINK_EXPLODE);
			pBlast.transform.position = this.transform.position;
			pBlast.SetActive (true);
			int select = Random.Range(0,4);
			PooledAsset asset = PooledAsset.NONE;;
			switch(select){
			case 0:
				asset = PooledAsset.WIN_FIREWORKS1;
				break;
			case 1:
				asset = PooledAsset.WIN_FIREWORKS2;
				break;
			case 2:
				asset = PooledAsset.WIN_FIREWORKS3;
				break;
			case 3:
				asset = PooledAsset.WIN_FIREWORKS4;
				break;
			}
			GameObject fw = AssetPool.getPool().getAsset(asset);
			fw.SetActive(true);
			fw.transform.position = this.transform.position;
			gm.addFireworkPoints(points);
			gameObject.SetActive(false);
			Camera.main.GetComponent<CameraEffects>().doMiniShake();
			GameController.getGameController().addScoreText(points, transform.position, true);
		}
	}
}
