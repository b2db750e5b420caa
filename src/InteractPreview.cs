/*
 * Drives one tutorial dialogue. runPreview or runCardPreview sets up covers, the guide and the
 * first line, then each notify shows the next line of textToUse. When the lines run out, a normal
 * preview sets readyToHide and Update starts the hide sequence. That sequence fades the covers,
 * clears the previewer and, unless hideNotify is set, creates the boss and destroys both objects.
 * A card preview instead spawns a hand pointer and waits for revealCardTut.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class InteractPreview : MonoBehaviour 
{
	public Texture penguinTexture;
	public Texture walrusTexture;
	public UITexture characterTex;

	public TweenPosition characterTween;
	public TweenPosition panelTween;
	public TMPro.TextMeshPro text;

	public TweenScale textBoxScale;

	public TweenAlpha backgroundAlphaCutout;
	public TweenAlpha backgroundAlphaFull;

	public bool readyToHide;
	public TutorialGuide tutGuide;

	public bool tutComplete;


	float timeCreated;
	public InteractData id;
    public GameObject handPointerOne;
    public GameObject handPointerTwo;

    GameObject cardOneInst;
    GameObject cardTwoInst;

    float lastNotify;

    bool textBoxShown;

    bool secondary;

    DialogueNode currentNode;
    string[] textToUse;

    public bool cardTut;

    bool cardNotify;

    public GameObject cardrevealCover;
    public GameObject cardRevealCoverInst;


    DialogueNode current;
	bool hidden;
	bool notified;
	int notifyCount;
	public bool hideNotify;

	public bool cardTapDone;

    int currentDiaCount;
    bool hidingInternal;

	public virtual void runPreview(InteractData idata, bool sec)
	{
		id = idata;
        tutComplete = false;
        secondary = sec;
        
        // A spawn value of 0 is treated as 1 and written back to the data object.
        if(id.spawnValue == 0)
            id.spawnValue = 1;
       
      
        timeCreated = Time.time;
        
        textToUse = id.text;
        Texture tex2Use = null;
        backgroundAlphaCutout.gameObject.SetActive(false);
        backgroundAlphaFull.gameObject.SetActive(false);
        // Cutout wins if both cover flags are set; with neither, both covers stay hidden.
        if(id.coverCutout)
        {
            backgroundAlphaCutout.gameObject.SetActive(true);
            backgroundAlphaCutout.PlayForward();
        }
	    else if(id.coverFull)
        {
            backgroundAlphaFull.gameObject.SetActive(true);
            backgroundAlphaFull.PlayForward();
        }

        if(id.penguinCharacter)
        {
            tex2Use = penguinTexture;
        }
        else
        {
            tex2Use = walrusTexture;
        }
       
        
        panelTween.PlayForward();
        tutGuide.flyOut(this,id.guideType);
       
       	
        text.text = textToUse[0];
       

        notifyCount++;


        GameController gc = GameController.getGameController();

        // The left and right bubbles sit one modified brick width to either side of the main
        // bubble's spawn position.
        gc.createBubble(id.mainBubble,6,2,gc.previewBubbleSpawnPos,gc.brickParent.transform,id.spawnValue,false);
        gc.createBubble(id.leftBubble,6,1,gc.previewBubbleSpawnPos - new Vector3(gc.getModBrickWidth(),0,0),gc.brickParent.transform,id.spawnValue,false);
        gc.createBubble(id.rightBubble,6,3,gc.previewBubbleSpawnPos + new Vector3(gc.getModBrickWidth(),0,0),gc.brickParent.transform,id.spawnValue,false);
	}

    public void runCardPreview(InteractData idata)
    {
        GameController.getGameController().cardManager.cardException = true;
        id = idata;
      
        GameController.getGameController().cardManager.tutHold = true;
        GameController.getGameController().cardManager.exitBlocked = true;
        GameController.getGameController().cardManager.cardBlocked = true;
      
        backgroundAlphaFull.duration = 1;
        backgroundAlphaFull.gameObject.SetActive(true);
        backgroundAlphaFull.GetComponent<TweenAlpha>().PlayForward();

        if(id.spawnValue == 0)
            id.spawnValue = 1;
       
        timeCreated = Time.time;
      
        tutGuide.flyOutCard(this);
        textToUse = id.text;
        text.text = textToUse[0];
       

        notifyCount++;
        cardTut = true;

        GameController gc = GameController.getGameController();

    }

	public void showTextBox()
	{
		textBoxShown = true;
		textBoxScale.PlayForward();
	}

	public void Update()
	{

		if(Time.time - timeCreated > 2 && readyToHide)
		{
			hide();
		}
		
	}

    public void hide()
    {
        
        // The hidden flag makes hide start hideInternal only once, until notifyBallReturned clears
        // it.
        if(!hidden)
        {
             hidden = true;
            StartCoroutine(hideInternal());
        }

       
    }

	public virtual void notify()
	{
        // Notifies are ignored until showTextBox runs, and within 0.5 s of the last accepted one.
        if(!textBoxShown)
            return;

        if(Time.time - lastNotify < 0.5f)
            return;

        if(readyToHide)
        {
            textBoxScale.ResetToBeginning();
        }
  
		lastNotify = Time.time;
		textBoxScale.delay = 0;		
		if(notifyCount  < textToUse.Length)
		{

			text.text = textToUse[notifyCount];
	
            textBoxScale.ResetToBeginning();
			textBoxScale.PlayForward();
		}
		else
		{   

            if(!cardTut)
            {
             

                readyToHide = true;
            }
            else if(cardTut && cardOneInst == null)
            {
                // The hand is spawned only once, because cardOneInst stays set until revealCardTut
                // destroys it.
                cardOneInst = setHand(handPointerOne);
                GameController.getGameController().raisePowerupBar();
    
            }
    	}
        tutGuide.notify();
        notifyCount++;
    }

    public IEnumerator revealCardTut()
    {     
        Destroy(cardOneInst);
        TweenPosition.Begin(tutGuide.gameObject,1,tutGuide.flyOutTween.to);
        textBoxShown = false;

        // Time scale is restored first because WaitForSeconds uses scaled time and would never
        // finish at a scale of 0.
        Time.timeScale = 1;
      
        backgroundAlphaFull.PlayReverse();
        yield return new WaitForSeconds(0.8f);
        text.text = "Now aim and fire!";
        textBoxScale.ResetToBeginning();
        backgroundAlphaFull.gameObject.SetActive(false);
        backgroundAlphaFull.duration = 1;
        cardRevealCoverInst.GetComponent<TweenAlpha>().PlayReverse();
        textBoxScale.PlayForward();
        lastNotify = Time.time;
        textBoxShown = true;
        cardTut = false;

        GameController.getGameController().clearPreviewer();
        GameController.getGameController().previewExempt = true;


    }

    GameObject setHand(GameObject hand)
    {
        // The copy is parented to this preview's parent and takes handPointerTwo's local position
        // and scale, but the given prefab's rotation.
        var inst = NGUITools.AddChild(this.transform.parent.gameObject,hand);
        inst.transform.localPosition = handPointerTwo.transform.localPosition;
        inst.transform.localScale =  handPointerTwo.transform.localScale;
        inst.transform.rotation = hand.transform.rotation;
        return inst;

    }

    public void setDialogue(DialogueNode dNode)
	{
		textToUse = dNode.text;
		text.text = dNode.text[0];
		notifyCount = 1;
	}

	public virtual void notifyBallReturned()
	{
		Debug.Log("Notify ball returned called");
        tutGuide.flyOutCard(this);
		textToUse = id.text2;
		notifyCount = 1;
		readyToHide = false;
		hidden = false;
		hideNotify = false;
		// Setting lastNotify 0.2 s ahead, together with the 0.5 s debounce, blocks notify for 0.7
		// s.
		lastNotify = Time.time+0.2f;
		text.text = textToUse[0];
    	cardTut = false;
	}

    IEnumerator hideInternal()
    {         
        // hidingInternal stops a second run from overlapping one already in progress.
        if(hidingInternal)
            yield break;
        hidingInternal = true;
        Debug.Log("Hide internal");
        if(cardTut)     
            yield break;       
        yield return new WaitForSeconds(0.4f);

        tutGuide.finish();
          if(id.coverFull)
            backgroundAlphaFull.PlayReverse();
        if(id.coverCutout)
            backgroundAlphaCutout.PlayReverse();
         textBoxScale.ResetToBeginning();
        GameController.getGameController().clearPreviewer();

        

        // Unless hideNotify is set, the full close-out runs: cannons for secondary previews,
        // tutComplete after 0.2 s, then the boss 0.4 s later. That is about 1 s after hiding
        // began, and it is followed by destroying the data object and this preview.
        if(!hideNotify)
        { 
            if(secondary)
                GameController.getGameController().activateCannons();

            yield return new WaitForSeconds(0.2f);

            tutComplete = true;
            yield return new WaitForSeconds(0.4f);
           
            GameController.getGameController().createBoss();

            Destroy(id.gameObject);
            Destroy(this.gameObject);
        }


        hidingInternal = false;
    }
}
