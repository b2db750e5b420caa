/*
 * Holds the text, bubbles, character, cover and card settings for one tutorial interaction. init
 * spawns a preview from the controller's previewBase and keeps its InteractPreview. The notify
 * methods forward to that preview, so init must run first.
 */
using UnityEngine;

public class InteractData : MonoBehaviour 
{
	public string[] text;
	public string[] text2;
    public string textOne;
    public string textTwo;
    public string textThree;
	public GameObject mainBubble;
	public GameObject leftBubble;
	public GameObject rightBubble;

    public bool penguinCharacter;
    public bool walrusCharacter;

	public GuideType guideType;
	public int spawnValue;

	public bool coverCutout;
	public bool coverFull;
	public bool noCover;

	public bool doEyeBrows;

    public bool cardPreview;
    public CardType cardType;

    InteractPreview ip;


	/// <summary>
	/// secondary is passed only to runPreview; card previews ignore it.
	/// </summary>
	public virtual void init(bool secondary = false)
	{
		GameObject prev = NGUITools.AddChild(GameController.getGameController().UIRoot,GameController.getGameController().previewBase);
        if(cardPreview)
        {
            prev.GetComponent<InteractPreview>().runCardPreview(this);
        }
        else
        {
            prev.GetComponent<InteractPreview>().runPreview(this,secondary); 
        }
        ip = prev.GetComponent<InteractPreview>();
       
	}

    public virtual void notifyPowerupPressed()
    {
        // The coroutine runs on this object, so it stops if this object is destroyed or
        // deactivated.
        StartCoroutine(ip.revealCardTut());
    }

	public virtual void notifyButtonPressed()
	
	{

	}

	public virtual void notify()
	{
		ip.notify();
	}

    public virtual void notifyBallReturned()
    {
        ip.notifyBallReturned();
    }

    public void setCardTapDone(bool val)
    {
        ip.cardTapDone = val;
    }
}
