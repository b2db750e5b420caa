using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// firebubble for the second bossmap (dragonfire)
/// a block will implement this behaviour through its boxcontrol explode property
/// after its explosion.
/// It spread to other blocks and destroys it.
/// </summary>
public class DragonFireBubble : BoxControl {

	public HomingBlockDestroyer homing;

	private bool destroyed=false;
	public bool multiShotting = false;
	private bool interrupt = false;
	public ParticleSystem fireCore;
	public GameObject enragedFire;
	public GameObject finalExplode;

	/// <summary>
	/// create the fire
	/// </summary>
	public override void explodeEffects(){
		// Guards against a second explosion, including one that arrives while the flames are still
		// being fired.
		if(destroyed || multiShotting){//for safety check that the block is not destroyed yet.
			return;
		}
		destroyed = true;
		GameController gm = GameController.getGameController();

		if(cheapExplode){
			GameObject expEffect = AssetPool.getPool().getAsset(PooledAsset.CHEAP_EXPLODE);
			expEffect.transform.position = transform.position+new Vector3(0,0,10);
			expEffect.SetActive(true);
			Destroy (gameObject);
		}else{
			StartCoroutine(multiShot());
		}
	}

	/// <summary>
	/// the destroyment of all block a coroutine.
	/// </summary>
	/// <returns>The shot.</returns>
	private IEnumerator multiShot(){
		GameController.getGameController().soundStorage.playSound(SoundType.FIRE_BURN);
		multiShotting = true;
		// The block now only hosts the coroutine: it is hidden, its collider is off and it cannot
		// be wrapped, so it is not hit or targeted again.
		cannotBeWrapped = true;
		sprite.enabled=false;
		textMesh.enabled=false;
		GetComponent<Collider2D>().enabled = false;
		enragedFire.SetActive(true);
		var main = fireCore.main;
		main.startSizeMultiplier = 1.2f;
		GameController gm = GameController.getGameController();
		gm.addHomingFlying();
		gm.setDrgonFlame(true);
		List<GameObject> coreList = gm.getAllBubbles();
		List<GameObject> fullList = new List<GameObject>();

		// Short delay so the enraged fire shows before the first flame leaves.
		yield return new WaitForSeconds(0.8f);

		HomingBlockDestroyer homingInst;
		for(int a=0;a<coreList.Count;a++){
			if(coreList[a]==null){
				continue;
			}
			// Only bubbles below modTop+2 are targeted; the index refers back into getAllBubbles,
			// so it assumes that list keeps its order during the wait.
			if(coreList[a].transform.position.y<gm.modTop+2){
				fullList.Add(gm.getAllBubbles()[a]);
			}
		}

		Utils.shuffle(fullList);
		for(int i = 0; i < fullList.Count; i++){
			GameObject blockToBreak = fullList[i];
			// The list includes this block itself, and targets may already be gone by now.
			if(blockToBreak == gameObject || blockToBreak ==null){
				//do not destroy your own block
				continue;
			}
			homingInst = Instantiate(homing,transform.position - new Vector3(0,0,2), homing.transform.rotation);
			homingInst.homeDestroy(blockToBreak, 0);
			int rnd = Random.Range(0,2);
			if(rnd==0){
				GameController.getGameController().soundStorage.playSound(SoundType.FIRE_WHOOSH);
			}else{
				GameController.getGameController().soundStorage.playSound(SoundType.FIRE_POWERUP);
			}
			// Waits after every even index, so flames leave in pairs: with 6 targets, waits come
			// after indices 0, 2 and 4, 0.75s in all.
			if(i%2==0){//fire the homing missile with a interval between 2 blocks
				yield return new WaitForSeconds(0.25f);
			}
		}

		yield return new WaitForSeconds(0.6f);
		gm.setDrgonFlame(false);
		// An interrupt has already destroyed the object and done the cleanup, so the final
		// explosion happens only on the normal path.
		if(!interrupt){
			gm.soundStorage.playSound(SoundType.BLOCK_BREAK);
			Instantiate(finalExplode,transform.position,finalExplode.transform.rotation);
			gm.removeHomingFlying();
			Destroy (gameObject);
		}
		gm.registerBlockExplode(gameObject,false,false,true);
		GameController.getGameController().soundStorage.playSound(SoundType.FIRE_POWERUP);
		yield return null;
	}

	/// <summary>
	/// called when anoter kind of block belows this miss the first flame
	/// interrupts the dragonAttack
	/// </summary>
	public void interruptExplode(){
		interrupt = true;
		// The attack's coroutine stops with the object, so its cleanup is done here.
		if(multiShotting){
			GameController.getGameController().setDrgonFlame(false);
			GameController.getGameController().removeHomingFlying();
		}
		GameController.getGameController().soundStorage.playSound(SoundType.BLOCK_BREAK);
		Instantiate(explodeEffect,transform.position+new Vector3(0,0,10),explodeEffect.transform.rotation);
		Destroy(gameObject);
	}
}
