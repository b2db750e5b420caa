/*
 * A box that holds penguins: addBirdToList records each one and tells the game controller to
 * restrain a ball. When the box explodes, every recorded penguin is released, the controller
 * releases the same number of balls, and the list is cleared. The destroyBox flag keeps the
 * explosion effects from running twice.
 */
using UnityEngine;
using System.Collections.Generic;

//Controls the black box
public class BlackBoxControl : BoxControl {

	private List<GameObject> birdList=new List<GameObject>();

	public override void registerHit (int force)
	{
		if(inert){
			return;
		}
		
		if(val<=0){
			return;
		}

		val-=force;

		if(val<=0){
			explode();
		}
		changeAlpha();
		
		decreaseValEffect();
	}

	public override void explodeEffects ()
	{
		if(destroyBox){
			return ;
		}
		Debug.Log("Destroying");

		//Effects
		Instantiate(explodeEffect,transform.position+new Vector3(0,0,10),explodeEffect.transform.transform.rotation);						
		destroyBox=true;
		GameController.getGameController().registerBlockExplode(gameObject);

		GameController.getGameController().soundStorage.playSound(SoundType.BLOCK_BREAK);


		//Penguins escape
		foreach(GameObject go in birdList){
			go.GetComponent<ProjectileControl>().releaseFromBlackBox();
		}
		GameController.getGameController().releaseBalls(birdList.Count);
		birdList=new List<GameObject>();
		Destroy(gameObject);
	}

	//Pre:	go is the penguin hit
	//Post: Adds the penguin to the list
	public void addBirdToList(GameObject go){
		Debug.Log("Adding");
		birdList.Add(go);
		GameController.getGameController().restrainBall();
	}
}
