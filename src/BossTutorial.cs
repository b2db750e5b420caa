/*
 * Tutorial steps for the boss: each method drives the guide's teleporter or the side text panel,
 * then sets actionComplete so the tutorial can move on.
 */
using UnityEngine;

//Event delegates for the boss
public class BossTutorial : HBTutorial {

	public GameObject sideTextPanel;
	private GameObject sideTextPanelInst;

	public void showTeleporter(){
		guide.GetComponent<HBGuide>().showTeleporter();
		actionComplete=true;
	}

	public void beginTeleport(){
		guide.GetComponent<HBGuide>().doTeleporterEffects();
		actionComplete=true;
	}

	public void hideTeleporter(){
		guide.GetComponent<HBGuide>().hideTeleporter();
		actionComplete=true;
	}

	public void showSideText(){
		sideTextPanelInst=Utils.AddUIChildToParent(GameController.getGameController().UIRoot,sideTextPanel);
		actionComplete=true;
	}

	public void hideSideText(){
		EventDelegate closeInt=new EventDelegate(delegate() {
			Destroy(sideTextPanelInst);
		});
		// The panel is destroyed only after its scale tween finishes in reverse, and the delegate
		// is added as one-shot so it fires once.
		EventDelegate.Add(sideTextPanelInst.GetComponent<TweenScale>().onFinished,closeInt,true);
		sideTextPanelInst.GetComponent<TweenScale>().PlayReverse();
		actionComplete=true;
	}
}
