/*
 * Handles projectiles touching the collector. A PANDA starts its smasher, projectiles already in
 * position or returned are ignored, and the rest are collected through collectBall with a 0.2
 * delay. A climbing penguin arriving while the main camera is above y=0 also triggers the
 * controller's loss routine, and preview projectiles are destroyed.
 */
using UnityEngine;

public class BallCollector : MonoBehaviour {

	public GameController gameController;

	void OnCollisionEnter2D(Collision2D other) {
		if(other.gameObject.tag=="projectile"){
			Projectile p=other.gameObject.GetComponent<Projectile>();
			if(p.projectileType==ProjectileType.PANDA){
				other.gameObject.GetComponent<PandaControl>().startSmasher();	
				return;
			}
			if(p.inPosition){
				return;
			}
			if(p.returned){
				return;
			}
			if(other.gameObject.GetComponent<ClimbingPenguinControl>()!=null){
				if(Camera.main.transform.position.y>0){
					other.gameObject.GetComponent<Projectile>().collectBall(gameController,false,0.2f);
					gameController.runLossPub();
					return;
				}
			}
			other.gameObject.GetComponent<Projectile>().collectBall(gameController,false,0.2f);
		}
		if(other.gameObject.tag=="PreviewProjectile"){
			Destroy(other.gameObject);
		}
	}
}
