/*
 * Moves a rocket piece along the rows of a grid of bubble cells. On moveEnd it scans forward for
 * the last row with free cells, picks the free cell in that row nearest on screen, and runs an A*
 * search over free cells to get a path. FixedUpdate then flies the piece cell by cell along the
 * queued path, turning and changing face as it goes, and overshoots the final cell slightly before
 * easing back. Reaching the level array's last row starts a fly-off that notifies the game
 * controller, while reset drops the piece and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RocketPenguin : MonoBehaviour {

	private GameController gm;
	public int xPos;
	public int yPos;

	public int hXLoc;
	public int hYLoc;

	private Quaternion originalRotation;

	public SpriteRenderer mainSprite;

	private int origX;
	private int origY;

	public bool doingTransition;

	/// <summary>
	/// Copied from the controller in moveEnd. Rows from y on are judged by level text rather than
	/// placed boxes, and the search tables start at x minus one.
	/// </summary>
	private Vector2 setRange;
	private Vector3 nextTarget;
	private Vector2 nextVec;
	/// <summary>
	/// Remaining path cells; FixedUpdate dequeues one each time the current target is reached.
	/// </summary>
	private Queue<Vector2> transitionQueue;
	public int queueCount;
	private Quaternion targRotation;

	public GameObject eyes;
	public Vector3 eyeStartPos;
	public float eyeDistanceMod;
	public float maxDistDelta;

	public Sprite neutralFace;
	public Sprite determinedFace;
	public Sprite excitedFace;

	public TweenPosition rocketNudge;
	private float lastBlink;
	private float blinkWait;
	public GameObject blink;

	/// <summary>
	/// realTarget holds the true final cell position while nextTarget is pushed past it. bumpSet
	/// marks a pending overshoot, and bumpReturn marks the slower ease back.
	/// </summary>
	private Vector3 realTarget;
	private bool bumpSet;
	private bool bumpReturn;

	// Use this for initialization
	public void init(int x, int y, GameController gameCont) {
		origX = x;
		origY = y;
		xPos = x;
		yPos = y;
		originalRotation = transform.localRotation;

		gm = gameCont;

		// The int overload of Random.Range excludes its maximum, so this is 5 to 9 seconds.
		blinkWait = Random.Range(5,10);
	}
	
	public bool moveEnd() {
		// Refreshed before any scan or search, since both read it.
		setRange = gm.setLevelRange;
		moveToNextPosition();
		return true;
	}

	public void moveToNextPosition() {
		// Unity's overloaded equality makes this == null true once destroyed. A flight already
		// under way is never replaced.
		if (doingTransition || this == null || gameObject == null) {
			return;
		}
		
		GameObject[,] boxLocs = gm.getBoxLocs();
		
		hXLoc = -1;
		hYLoc = -1;

		List<Vector2> rowStack = new List<Vector2>();
		// Rows more than five behind the current one are skipped, the same limit getNeighbors
		// uses.
		int startX = xPos - 5;
		if (startX < 0) {
			startX = 0;
		}
		for (int i = startX; i < boxLocs.GetLength(0); i++) {
			List<Vector2> subStack = new List<Vector2>();
			bool allFull = true;

			for (int j = 0; j < boxLocs.GetLength(1); j++) {
				// From setRange.y on, a blank level entry means free; in earlier rows, a cell with
				// no box object is free.
				if (i >= (int)setRange.y) {
					string[,] lev = GameController.getGameController().levelArray;
					if (lev[i, j].Trim() == string.Empty && i >= hXLoc) {
						hXLoc = i;
						hYLoc = j;
						
						subStack.Add(new Vector2(hXLoc, hYLoc));

						allFull = false;
					}
				} else {
					if (boxLocs[i, j] == null && i >= hXLoc) {
						hXLoc = i;
						hYLoc = j;
						
						subStack.Add(new Vector2(hXLoc, hYLoc));

						allFull = false;
					}
				}
			}

			if (subStack.Count > 0) {
				rowStack = subStack;
			}

			// The first row with no free cell ends the scan, and the target is the last row before
			// it that had one; e.g. rows 0 to 6 with free cells and row 7 full choose row 6. Only
			// a row past the current one starts a move.
			if (allFull) {
				if (hXLoc > xPos) {
					Vector2 closest = getClosest(rowStack);
					doTransition((int)closest.x, (int)closest.y);
				}

				return;
			}
		}
		if (hXLoc > xPos) {
			Vector2 closest = getClosest(rowStack);
			doTransition((int)closest.x, (int)closest.y);
		}
	}

	Vector2 getClosest(List<Vector2> rowList) {
		Vector3 closest = rowList[0];
		float lowestDist = float.MaxValue;

		for (int j = 0; j < rowList.Count; j++) {
			Vector2 nextPos = getNextPosition((int)rowList[j].x, (int)rowList[j].y);
			// The Vector2 is widened with z of zero; every candidate shares the same z offset, so
			// the ranking is unchanged. Ties keep the earlier cell.
			float dist = Vector3.Distance(transform.localPosition, nextPos);
			if (dist < lowestDist) {
				lowestDist = dist;
				closest = rowList[j];
			}
		}
		return closest;
	}

	void doTransition(int x, int y) {

		if (doingTransition) {
			return;
		}

		List<Vector2> transitions = getTransitionPath(x, y);
		if (transitions != null && transitions.Count > 0) {
			// A path ending at or behind the current row is dropped, so the piece only moves
			// forward.
			if (transitions[transitions.Count - 1].x <= xPos) {
				doingTransition = false;
				return;
			}
		}
		transitionQueue = new Queue<Vector2>();
		for (int i = 0; i < transitions.Count; i++) {
			transitionQueue.Enqueue(transitions[i]);
		}

		// The path starts with the current cell, so this first target is the piece's own position
		// and FixedUpdate moves on to the next cell at once.
		Vector2 dequeue = transitionQueue.Dequeue();
		this.nextTarget = getNextPosition((int)dequeue.x, (int)dequeue.y);
		// Keeps the piece's z so the arrival distance check ignores depth.
		nextTarget = new Vector3(nextTarget.x, nextTarget.y, transform.localPosition.z);
		Vector3 dir = this.nextTarget - transform.localPosition;
		dir.Normalize();

		float rot_z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; 
		targRotation = Quaternion.Euler(0f, 0f, rot_z - 90);

		doingTransition = true;
	}

	void FixedUpdate() {

		if (gameObject == null) {
			return;
		}

		if (Time.time - lastBlink > blinkWait) {
			blink.SetActive(true);
			blinkWait = Random.Range(5,10);
			lastBlink = Time.time;
		}
		// Turns at most 7 degrees per physics step toward the current heading.
		transform.rotation = Quaternion.RotateTowards(transform.localRotation, targRotation, 7f);

		if (transitionQueue != null) {
			queueCount = transitionQueue.Count;
		}

		if (!doingTransition) {
			// While idle the eyes drift back to centre, and the neutral face is held off during
			// the fly-off.
			if (!flyingOff)
				setFace(neutralFace);
			checkEyes(Vector3.zero);
		} else {

			checkEyes(nextTarget - transform.localPosition);

			doingTransition = true;
			if (!bumpReturn) {
				setFace(excitedFace);
			}
			// Each arrival within 0.001 units updates the distance display with the current row.
			if (Vector3.Distance(transform.localPosition, nextTarget) < 0.001f) {
				GameController.getGameController().rocketDistance.setDistance(xPos);
				// The level array's last row ends pathing and starts the fly-off.
				if (xPos >= GameController.getGameController().levelArray.GetLength(0) - 1) {
					doingTransition = false;
					StartCoroutine(finalFlyOff());
					return;
				}
				// After the overshoot, the target returns to the real cell and the slower 0.8
				// speed applies until arrival.
				if (bumpSet) {
					nextTarget = realTarget;
					rocketNudge.ResetToBeginning();
					rocketNudge.PlayForward();

					setFace(determinedFace);
					bumpSet = false;
					bumpReturn = true;
				} else if (transitionQueue.Count == 0) {
					doingTransition = false;
					targRotation = originalRotation;
					bumpReturn = false;
				} else {
					// getNextPosition must run before xPos and yPos change, since it offsets from
					// the current cell; e.g. from (4,2) to (5,3) it adds one modBrickHeight to y
					// and one modBrickWidth to x.
					nextVec = transitionQueue.Dequeue();
					Vector2 nextTarg = getNextPosition((int)nextVec.x, (int)nextVec.y);
					xPos = (int)nextVec.x;
					yPos = (int)nextVec.y;
					nextTarget = new Vector3(nextTarg.x, nextTarg.y, transform.localPosition.z);
					nextTarget = new Vector3(nextTarget.x, nextTarget.y, transform.localPosition.z);

					Vector3 dir = nextTarget - transform.localPosition;
					dir.Normalize();

					// For the last path cell, the target is pushed 0.15 units further along the
					// travel direction to give a bump.
					if (transitionQueue.Count == 0) {
						bumpSet = true;
						realTarget = nextTarget;
						nextTarget = nextTarget + dir * 0.15f;
					}
					float rot_z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; 
					targRotation = Quaternion.Euler(0f, 0f, rot_z - 90);

					GameController.getGameController().checkRocketMove();
				}
			} else {
				if (bumpReturn) {
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextTarget, Time.deltaTime * 0.8f);
				} else {
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextTarget, Time.deltaTime * 3f);
				}
			}
		}
	}

	void checkEyes(Vector3 dir) {
		if (eyes == null) {
			return;
		}
		// A zero vector normalizes to zero, so idle eyes return to eyeStartPos; otherwise they aim
		// eyeDistanceMod along the direction, moving at most maxDistDelta per step.
		dir = dir.normalized * eyeDistanceMod;
		eyes.transform.localPosition = Vector3.MoveTowards(eyes.transform.localPosition, eyeStartPos + dir, maxDistDelta);
	}

	void setFace(Sprite sp) {
		mainSprite.sprite = sp;
	}
	
	Vector2 getNextPosition(int x, int y) {
		float tarX, tarY;
		
		tarX = transform.localPosition.x;
		tarY = transform.localPosition.y;
		
		int diffX = x - xPos;
		int diffY = y - yPos;
		
		// Row differences map to screen y and column differences to screen x, measured from the
		// piece's current cell.
		return new Vector2(tarX + gm.modBrickWidth * diffY, tarY + gm.modBrickHeight * diffX);
	}

	internal class PathNode {
		public int xPos;
		public int yPos;
		public Vector2 v;

		public PathNode(int x, int y) {
			this.xPos = x;
			this.yPos = y;
			this.v = new Vector2(x, y);
		}

		public override int GetHashCode() {
			// Hashes the text form, such as "3 5", so equal coordinates hash equally, as Equals
			// needs.
			string s = string.Empty + xPos + " " + yPos;
			return s.GetHashCode();
		}

		public override bool Equals(object obj) {
			// Equality by coordinates lets the fresh nodes from getNeighbors match entries already
			// in the sets and score tables.
			if (obj.GetType() == typeof(PathNode)) {
				PathNode otherNode = (PathNode)obj;
				if (otherNode.v.x == this.v.x && otherNode.v.y == this.v.y) {
					return true;
				}
			}
			return false;
		}
	}

	private HashSet<PathNode> closedSet;
	private HashSet<PathNode> openSet;
	private Dictionary<PathNode, PathNode> cameFrom;
	//For each node, the cost of getting from the start node to that node.
	private Dictionary<PathNode, float> gScore;
	//The total cost of getting from the start node to the goal
	//by passing by that node.  That value is partly known, partly
	//heuristic.
	private Dictionary<PathNode, float> fScore;

	public List<Vector2> lastList;

	public List<Vector2> getTransitionPath(int targX, int targY) {

		this.closedSet = new HashSet<PathNode>();
		this.openSet = new HashSet<PathNode>();
		this.cameFrom = new Dictionary<PathNode, PathNode>();
		this.gScore = new Dictionary<PathNode, float>();
		this.fScore = new Dictionary<PathNode, float>();

		List<Vector2> transitionList = new List<Vector2>();
		GameObject[,] bubs = gm.getBoxLocs();
		
		// The score tables cover rows setRange.x-1 through setRange.y; e.g. a range of (3, 8)
		// covers rows 2 to 8.
		int startX = (int)setRange.x - 1;
		int endX = (int)setRange.y + 1;

		PathNode start = new PathNode(xPos, yPos);
		PathNode furthest = start;

		PathNode goal = new PathNode(targX, targY);
		PathNode closestPathNode = new PathNode(targX, targY);

		for (int i = startX; i < endX; i++) {
			for (int j = 0; j < bubs.GetLength(1); j++) {
				PathNode nxt = new PathNode(i, j);
				gScore.Add(nxt, float.MaxValue);
				fScore.Add(nxt, float.MaxValue);
			}
		}

		openSet.Add(start);
		gScore[start] = 0;
		// The heuristic is straight-line grid distance, while every step, including diagonals,
		// costs 1.
		fScore[start] = Vector2.Distance(start.v, new Vector2(targX, targY));
		
		while(openSet.Count > 0) {
			PathNode current = getLowestFscore();

			if (current.Equals(goal)) {
				return reconstructPath(cameFrom, current);
			}
			
			openSet.Remove(current);

			// Tracks the furthest row expanded, used as the fallback destination.
			if (current.xPos > furthest.xPos) {
				furthest = current;
			}

			closedSet.Add(current);
			
			List<PathNode> neighbors = getNeighbors(current, bubs);

			foreach (PathNode neighbor in neighbors) {
				if (closedSet.Contains(neighbor)) {
					continue; //Ignore the neighbor which is already evaluated.
				}
				
				float tentative_gScore = gScore[current] + 1; // length of this path.
				
				if (!openSet.Contains(neighbor)) {
					openSet.Add (neighbor);	//Discover a new node
				} else if (tentative_gScore >= gScore[neighbor]) {
					continue;
				}
				
				//This path is the best until now. Record it!
				cameFrom[neighbor] = current;
				gScore[neighbor] = tentative_gScore;
				fScore[neighbor] = gScore[neighbor] + Vector2.Distance(neighbor.v, goal.v);
			}
		}

		// Reached only when the goal is unreachable; the path then leads to the furthest row
		// explored.
		return reconstructPath(cameFrom, furthest);
	}

	List<PathNode> getNeighbors(PathNode cur, GameObject[,] bubbles) {
		List<PathNode> neighbors = new List<PathNode>();
		// All eight surrounding cells are candidates, diagonals included.
		for (int i = -1; i < 2; i++) {
			for (int j = -1; j < 2; j++) {
				
				if (i == 0 && j == 0) {
					continue ;
				}
				int nX = cur.xPos + i;
				int nY = cur.yPos + j;

				if (nX < xPos - 5) {
					continue;
				} else if (nX < 0 || nX > bubbles.GetLength(0) - 1 || nY < 0 || nY > bubbles.GetLength(1) -1) {
					continue;
				} else if (nX >= (int)setRange.y) {
					string[,] lev = GameController.getGameController().levelArray;
					if (lev[nX, nY].Trim() != string.Empty) {
						continue;
					}
				}
				// Only a Box with trueBox set blocks a cell; other occupants are passable.
				if (bubbles[nX, nY] != null && bubbles[nX, nY].GetComponent<Box>() != null && bubbles[nX, nY].GetComponent<Box>().trueBox) {
					continue;
				}

				neighbors.Add(new PathNode(cur.xPos + i, cur.yPos + j));

				
			}
		}
		return neighbors;
	}

	PathNode getLowestFscore() {
		//the vertex in the open set having the lowest fScore value. 
		PathNode retNode = null;
		float lowestScore = float.MaxValue;

		foreach (PathNode c in openSet) {
			if (fScore[c] < lowestScore) {
				lowestScore = fScore[c];
				retNode = c;
			}
		}
		
		return retNode;
	}

	List<Vector2> reconstructPath(Dictionary<PathNode, PathNode> cameFrom, 
	              			 PathNode current) {

		List<Vector2> path = new List<Vector2>();
		// Walks back from the end node through cameFrom to the start, which has no entry, and then
		// reverses the list into start-first order.
		path.Add(current.v);

		while(cameFrom.ContainsKey(current)) {
			current = cameFrom[current];
			path.Add(current.v);
		}
		path.Reverse();
		lastList = path;
		return path;
	}

	bool flyingOff;

	IEnumerator finalFlyOff() {

		if (gameObject == null) {
			yield break;
		}

		float transformX = transform.localPosition.x;

		// Drifts to x=0 and 2 units further in y over 2 seconds while the heading is restored at 3
		// degrees per frame. It then spawns the effect, notifies the controller 1.4 seconds later,
		// and flies up 45 units.
		TweenPosition.Begin(gameObject, 2f, new Vector3(0, transform.localPosition.y + 2f, transform.localPosition.z));

		targRotation = originalRotation;
		while (transform.localRotation != originalRotation) {
			transform.rotation = Quaternion.RotateTowards(transform.localRotation, targRotation, 3f);

			yield return null;
		}
		flyingOff = true;
		setFace(excitedFace);

		Instantiate(AssetPool.getPool().breakThroughEffect, transform.position, AssetPool.getPool().breakThroughEffect.transform.rotation);

		yield return new WaitForSeconds(1.4f);

		GameController.getGameController().rocketPenguinTopReached();
		
		yield return new WaitForSeconds(0.5f);
		
		TweenPosition.Begin(gameObject, 3.5f, transform.localPosition + new Vector3(0, 45, 0));
		
		yield return new WaitForSeconds(5f);
	}

	public void reset() {
		doingTransition = false;
		xPos = origX;
		yPos = origY;

		// Grid coordinates reset at once, then the piece drops 10 units and is destroyed when that
		// tween finishes.
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.5f, transform.localPosition - new Vector3(0, 10, 0));
		EventDelegate.Add(tp.onFinished, () => {
			Destroy(gameObject);
		});
	}

	public bool nearFinish() {
		// True within the last seven rows; e.g. with 30 rows, from row 23 on.
		if (xPos >= GameController.getGameController().levelArray.GetLength(0) - 7) {
			return true;
		}
		return false;
	}
}
