/*
 * Reacts to objects entering the base line trigger. Boxes, multishots, vanish boxes and wrappers
 * carrying an AttachedWrapper count as line hits only in regular or move mode. A line hit plays
 * the alpha tween, reports to the game controller, slows time to 0.4, shakes the camera and spawns
 * a hit effect at the object's x. Other objects are handled by tag: climbing bubbles are
 * destroyed, portals removed and extra balls told of a hit, and reset and the clear methods undo
 * the tween and remove the vaporize effect.
 */
using UnityEngine;
using System.Collections;

public class BaseLine : MonoBehaviour {

	public GameController gameController;
	public GameObject lineHit;
	public Color fromCol;
	public TweenAlpha ta;
	public GameObject lineVaporize;

	private Vector3 startPos;

	GameObject hitEffectInst;

	void Awake(){
		startPos=transform.position;
	}

	void OnTriggerEnter2D(Collider2D other){
		if(gameController.gameOver||gameController.runningContinue){
			return;	
		}

		if(checkValid(other)){
			showLineHit(other.gameObject);
		}else{
			if(other.gameObject.tag=="ClimbingBubble"){
				ClimbingPenguinControl cpc=other.gameObject.GetComponentInChildren<ClimbingPenguinControl>();
				if(cpc!=null){
					if(cpc.hasBeenLaunched){
						// Detaching a launched penguin before its bubble's parent is destroyed
						// keeps it from being destroyed along with that hierarchy.
						cpc.gameObject.transform.parent=null;
						gameController.runLossPub();			
					}
				}

				Destroy(other.gameObject.transform.parent.gameObject);
			}
			else if(other.gameObject.tag=="Portal"){
				other.gameObject.GetComponent<BubblePortal>().destroyPortals();
			}else if(other.gameObject.tag=="ExtraBall"){
				other.gameObject.GetComponent<ExtraBallControl>().registerHit();
			}
		}
	}

	private bool checkValid(Collider2D other){
		if(gameController.gameOver){
			return false;
		}
		if(gameController.currentLevel.regularMode||gameController.currentLevel.moveMode){
			if(other.gameObject.tag=="Box"||other.gameObject.tag=="MultiShot"||other.gameObject.tag=="VanishBox"){
				return true;
			}else if(other.gameObject.tag=="Wrapper"&&other.gameObject.GetComponent<AttachedWrapper>()!=null){
				return true;
			}
		}
		return false;
	}

	public void showLineHit(GameObject other){
		if(gameController.runningContinue){
			return;	
		}

		ta.PlayForward();

		// At most one vaporize effect is kept; repeated hits reuse it until clearHitEffectFull or
		// clearHitEffectOnly destroys it.
		if(hitEffectInst==null){
			hitEffectInst=Instantiate(lineVaporize);
		}

		gameController.lineHit(1);
		Time.timeScale=0.4f;
		gameController.runCameraShake();
		Instantiate(lineHit,new Vector3(other.transform.position.x,transform.position.y,transform.position.z),lineHit.transform.rotation);
	}

	//Only a cosmetic effect
	public IEnumerator showLineHitCosmetic(GameObject other){
		yield return new WaitForSeconds(0.05f);
		GetComponent<SpriteRenderer>().color=new Color(1,0,0,1);
		Instantiate(lineHit,new Vector3(other.transform.position.x,transform.position.y,transform.position.z),lineHit.transform.rotation);
		gameController.lineHit(0.2f);
	}

	public void reset(){
		ta.ResetToBeginning();
	}

	public void clearHitEffectFull(){
		ta.Toggle();
		Debug.Log("toggling");
		Destroy(hitEffectInst);
	}

	public void clearHitEffectOnly(){
		Destroy(hitEffectInst);
	}
}
