/*
 * A box whose hits go through an attached wrapper first, so only force beyond the wrapper's value
 * reaches the box. The box then loses that value, explodes at zero or below, and plays its hit
 * effects. PLINKER explosions are instantiated directly, while other types come from the asset
 * pool.
 */
using UnityEngine;

public class BigCircleControl : BoxControl {
	public override void registerHit (int force)
	{
		if(attachedWrapper!=null){
			int wVal=attachedWrapper.getVal();
			attachedWrapper.applyForce(force);			
			// Example: force 5 against wrapper value 3 passes 2 on to the box, while force 3 stops
			// here.
			if(force>wVal){
				force-=wVal;
			}else{
				return;
			}
			
		}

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
		
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
		
		changeAlpha();
		
		decreaseValEffect();
	}

	public override void explodeEffects ()
	{
		if(destroyBox){
			return ;
		}
		destroyBox=true;
		if(explodeType==PooledAsset.PLINKER){
			Instantiate(explodeEffect,transform.position+new Vector3(0,0,10),explodeEffect.transform.transform.rotation);						
		}else{

			GameObject obj=AssetPool.getPool().getAsset(explodeType);
			obj.transform.position=transform.position+new Vector3(0,0,10);
			obj.SetActive(true);
		}
		GameController.getGameController().registerBlockExplode(gameObject);
		Destroy(gameObject);
	}
}
