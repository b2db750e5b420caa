/*
 * Abstract base for blocks on the grid. It holds grid coordinates, movement flags, a score value
 * and a set of boxes to notify on destruction, while subclasses supply init, areaEffect,
 * explodeEffects and ballHit. explode runs once per box: it removes any wrapper, plays a sound,
 * notifies dependents, reports val, may launch a yellow penguin and then hands off to
 * explodeEffects. lossExplode and explodeNoEffect instead register the block with the controller
 * and destroy it directly. FixedUpdate hides the core above the screen and handles downward drift
 * and horizontal back-and-forth motion.
 */
using UnityEngine;

using System.Collections.Generic;

using TMPro;

public abstract class Box : MonoBehaviour {
	
	public int x;
	public int y;
	
	public bool ignoreArrayShift;
	
	public bool timedMove;
	public float moveSpeed;

	public bool marked = false;

	public bool trueBox = false;

	public bool yellowPenguin = false;

	public bool big;

	public bool vertMove;
	public bool horizMove;

	public bool questionBox = false;

	public bool slideDrop = false;

	public bool doNotDeparent = false;

	public SoundType explodeSoundType;

	public bool climbingBubble = false;

	public bool cannotBeWrapped = false;
	
	//To move left and right.
	private float blockWidth;
	private float blockHeight;
	private float startX;

	private float timeCreated;

	public bool ignoreRegister = false;

	/// <summary>
	/// Created lazily by addToExplodeNotify. Being a set, a box added twice is notified only once.
	/// </summary>
	public HashSet<Box> explodeNotify;

	public int val;

	/// <summary>
	/// Set on the first explode call so later calls return immediately and effects, sounds and
	/// score are not repeated.
	/// </summary>
	private bool popped = false;

	public AttachedWrapper attachedWrapper;

	public bool ignoreWrapper = false;

	public TestPlane testPlane;

	private GameController gameC;

	private bool launched = false;

	public float lastValShow;

	public bool lateralMove;

	private float acrossSpeed;

	private bool movingForward;

	public float lateralMoveStart;

	public GameObject core;

	public int explodeScore = 0;

	public bool cheapExplode = false;

	// Use this for initialization
	void Start () {
		gameC = GameController.getGameController();

		timeCreated = Time.time;
		
		// The start x and brick width are captured once, so the oscillation always spans from the
		// spawn x to one brick width to its right.
		if (horizMove) {
			
			startX = this.transform.position.x;
			blockWidth = GameController.getGameController().brickWidth;
			movingForward = true;
			
		}
		
	}

	public abstract void init(int val, GameController gc);

	public abstract void areaEffect(int val);

	public void lossExplode(int count) {
		// Only even counts spawn smoke, e.g. counts 0 to 5 give puffs at 0, 2 and 4, halving the
		// puffs in a batch loss.
		if (count % 2 == 0) {
			GameObject puff = GameObject.Instantiate(AssetPool.getPool().lossSmoke,
			                                                     this.transform.position + new Vector3(0, 0, 8),
			                                                     this.transform.rotation);
		}

		// Dependents are notified before Destroy, and null checks skip boxes that have already
		// been destroyed.
		if (this.explodeNotify != null) {
			foreach (Box box in this.explodeNotify) {
				if (box != null) {
					box.notify(this.gameObject);
				}
			}
		}

		GameController.getGameController().registerBlockExplode(this.gameObject, false, false, true);
		Destroy(this.gameObject);
	}
	
	public void explode() {

		if (this.popped) {
			return;
		}

		this.popped = true;

		if (this.attachedWrapper != null) {
			this.attachedWrapper.destroyWrapper();
		}
		
		
		GameController.getGameController().soundStorage.playSound(this.explodeSoundType);

		if (this.explodeNotify != null) {
			foreach (Box box in this.explodeNotify) {
				if (box != null) {
					box.notify(this.gameObject);
				}
			}

		}

		// Only a positive val feeds the controller's bounce count.
		if (this.val > 0) {
			GameController.getGameController().addExplodeBounce(this.val);
		}

		if (this.yellowPenguin && !this.launched) {
			GameController.getGameController().createBird(this.transform.position, GameController.getGameController().yellowPenguin, 0, 0.4f);
			this.launched = true;
		}
		
		this.explodeEffects();
		
	}
	
	public abstract void explodeEffects();

	
	public void explodeNoEffect() {

		GameController.getGameController().registerBlockExplode(this.gameObject, false, false, true);
		Destroy(this.gameObject);
	}
	
	public abstract void ballHit(int force);

	public void setLocation(int nX, int nY) {
		
		x = nX;
		y = nY;
		
	}
	
	public void setTimedMove(float speed) {
		timedMove = true;
		moveSpeed = speed;
	}

	public void setLateralMove(float acrossSpeed) {
		this.acrossSpeed = acrossSpeed;
		this.lateralMove = true;
	}

	public void FixedUpdate() {
		if (this.core != null) {
			// While the block is more than 3 units above the screen top, its core is hidden and
			// the method returns early, so no movement happens until it comes back into view.
			if (this.transform.position.y > this.gameC.screenTop + 3) {
				this.core.SetActive(false);
				return;
			} else {
				this.core.SetActive(true);
			}
		}

		if (timedMove ) {
			if(GameController.getGameController().canMove) {

				float mod = 1;
				// Laterally moving blocks skip the downward step. Otherwise, moveSpeed 50 with mod
				// 1 moves the block down 0.5 units per fixed step.
				if (!this.lateralMove) {
					mod = GameController.getGameController().getBlockSpeedMod();
					this.transform.Translate(new Vector2(0, mod*-(moveSpeed/100)));
				}
				
				
			}
		}


		
		if (horizMove){
			
			//Basic movement:
			Vector3 startPos = this.transform.position;
			
			if (movingForward) {
				
				// MoveTowards moves at most 0.01 units per step, so a width of 1 takes about 100
				// steps each way before the direction flips.
				if (this.transform.position.x < startX + blockWidth) {
					
					this.transform.position = Vector3.MoveTowards(startPos, 
					                                              new Vector3(startX + blockWidth, startPos.y, startPos.z),
					                                              .01f);
					
				} else {
					movingForward = false;
				}
				
			} else {
				
				if (this.transform.position.x > startX) {
					
					this.transform.position = Vector3.MoveTowards(startPos, 
					                                              new Vector3(startX, startPos.y, startPos.z),
					                                              .01f);
				} else {
					movingForward = true;
				}
				
			}
			
		}

	}
	
	/// <summary>
	/// Default does nothing. Subclasses override it to react when a box they registered with
	/// explodes.
	/// </summary>
	public virtual void notify(GameObject go) {}

	public void addToExplodeNotify(Box box) {
		if (this.explodeNotify == null) {
			this.explodeNotify = new HashSet<Box>();
		}

		this.explodeNotify.Add(box);
	}

	/// <summary>
	/// The highlight is added as a child scaled up to 1.1x with a ping-pong tween. It is created
	/// even when val is false.
	/// </summary>
	public void setPenguin(bool val) {
		GameObject penguin = GameController.getGameController().yellowPenguinHighlight;

		GameObject bg = GameObject.Instantiate(penguin, this.transform.position, this.transform.rotation);
		bg.transform.parent = this.transform;

		//scale for second.
		TweenScale tw = TweenScale.Begin(bg, 1.0f, bg.transform.localScale*1.1f);
		tw.style = UITweener.Style.PingPong;

		this.yellowPenguin = val;
    }


	public void setExplodeScore(int val, bool cheapExplode = false) {
		this.explodeScore = val;
		this.cheapExplode = cheapExplode;
	}
    

}
