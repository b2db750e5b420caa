using UnityEngine;
using System.Collections;

//Controls the bounce block previewer
public class BounceBlockPreview : Previewer {

	public GameObject prevBase;					//our prev base
	public GameObject bounceBlockPiece;			//The bounce piece

	//Pre:	gm is the game controller
	//Post: Runs the show (bloopy.... bloopy... bloopy.... BOOM ad repeat)
	public override IEnumerator runPreview (GameController gm){
		active=true;

		GameObject bounceInst=Instantiate(bounceBlockPiece,pbp.center.transform.position,bounceBlockPiece.transform.rotation);
		bounceInst.transform.parent=transform;
		while(active){
			int count=6;
			bounceInst.GetComponent<PreviewBlock>().setVal(count);
			for(int i=0;i<5;i++){
				yield return new WaitForSeconds(0.2f);
				// active is checked after every wait so the preview stops promptly once turned
				// off.
				if(!active){
					yield break;
				}
				bounceInst.GetComponent<PreviewBlock>().bounce();
				count--;
				bounceInst.GetComponent<PreviewBlock>().setVal(count);
				
			}
			yield return new WaitForSeconds(1.2f);
			if(!active){
				break;
			}
			bounceInst.GetComponent<PreviewBlock>().explode();
			yield return new WaitForSeconds(1.2f);
			if(!active){
				break;
			}
			bounceInst=Instantiate(bounceBlockPiece,pbp.center.transform.position,bounceBlockPiece.transform.rotation);
			bounceInst.transform.parent=transform;

		}
	}
}
