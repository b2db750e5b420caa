/*
 * Reacts to whatever a rocket's trigger touches. Boxes explode for a score of 100, extra balls
 * register a hit, and wrappers blow up their parent box or, without one, are destroyed alone.
 */
using UnityEngine;

public class RocketBurster : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag == "Box" || other.gameObject.tag == "MultiShot" || other.gameObject.tag == "VanishBox" || other.gameObject.GetComponent<BoxControl>() != null) {
			other.gameObject.GetComponent<Box>().setExplodeScore(100, false);
			other.gameObject.GetComponent<Box>().explode();
		}

		else if(other.gameObject.tag == "ExtraBall"){
			other.gameObject.GetComponent<ExtraBallControl>().registerHit();
		}
		else if(other.gameObject.tag == "Wrapper"){
			if(other.gameObject.GetComponent<AttachedWrapper>().parentBox != null){
				other.gameObject.GetComponent<AttachedWrapper>().parentBox.explode();
			}
			else{
				Destroy(other.gameObject);
			}
		}		
	}
}
