/*
 * Abstract base for a machine piece placed on the game grid, which finds a shortest neighbor path
 * to a core and relays charge along it. Subclasses supply connectNodes and formBubble. After
 * setLoc, init gathers neighboring nodes or cores from the eight surrounding cells of both grids.
 * findNodeDepth then walks those neighbors to set minDepth, rootNode and connectNode. addConnected
 * spreads a known core through connected nodes. chargeConnection lights this node and steps the
 * charge along connectNode until it reaches the root core.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class MachineNode : MonoBehaviour {
    public GameObject core; // Reference to core sprite for flashing
    public GameObject wirePref; // Reference to wire prefab sprite
    public GameObject wireInst; // Reference to wire instance sprite for copying the reference wirePref
    public int xPos = 0;
    public int yPos = 0;
    public Sprite chargedSprite; // Sprite to set when line charges
    public Sprite originalWheel;
    public Sprite wheelCharged;
    public Sprite normalWire;

    public GameObject attachedBubble;

    private GameController gm;
    public List<MachineNode> connectedNodes;
    public List<GameObject> neighbors;

    private GameObject closestCore;

    public bool triggerSet = false;
    public SpriteRenderer setLight;

    /// <summary>
    /// 10000 marks a node with no known path to a core, since any real depth is smaller.
    /// </summary>
    public int minDepth = 10000;
    private bool hasConnected = false;

    public GameObject connectNode;
    public MachineCore rootNode;

    // Needed when connected to bubbles to record value of bubble
    protected int bubbleVal = 0;

    private bool chargingConnection = false;

    public abstract void connectNodes(); // Give each prefab the ability to connect themselves
    public abstract GameObject formBubble(bool start=false); // Give each prefab the abilty to create a bubble



    /// <summary>
    /// Reads xPos and yPos, so setLoc must run first. It rebuilds neighbors and resets minDepth on
    /// each call.
    /// </summary>
    public void init(GameController gm, List<GameObject> cores) {
        this.gm = gm;
        GameObject[,] grid = gm.getMatrixLocs();
        minDepth = 10000;
        neighbors = new List<GameObject>();
        

        
        // Offsets -1 to 1 cover the eight cells around the node. At (0,0) only (0,1), (1,0) and
        // (1,1) pass the bounds check in checkLoc.
        for(int i = -1; i < 2; i++) {
            for(int k = -1; k < 2; k++) {
                if(i == 0 && k == 0) {
                    continue;
                }

                if(checkLoc(xPos + i, yPos + k, grid)) {
                    neighbors.Add(grid[xPos + i, yPos + k]);
                }

                // A cell filled in both grids adds two neighbors.
                if(checkLoc(xPos + i, yPos + k, gm.getBoxLocs())) {
                    neighbors.Add(gm.getBoxLocs()[xPos + i, yPos + k]);
                }
            }
        }
    }


    public struct NodeInfo {
        public MachineCore mc;
        public int depth;

        public NodeInfo(MachineCore m, int d) {
            mc = m;
            depth = d;
        }
    }


    /// <summary>
    /// Returns the best core and depth reachable while skipping objects in ignore, and stores them
    /// on this node. A neighboring core gives depth 1. A neighbor with minDepth 2 gives 3, because
    /// val starts at minDepth.
    /// </summary>
    public NodeInfo findNodeDepth(HashSet<GameObject> ignore) {

        NodeInfo val = new NodeInfo(null, minDepth);

        foreach(GameObject g in neighbors) {

            if(ignore.Contains(g)) {
                continue;
            }

            // No result can beat depth 1, so the loop stops here.
            if(g.GetComponent<MachineCore>() != null) {
                minDepth = 1;
                rootNode = g.GetComponent<MachineCore>();
                connectNode = g;
                val = new NodeInfo(g.GetComponent<MachineCore>(), 1);
                break;
            } else {
                // checkLoc admits only nodes and cores, so a non-core neighbor is taken to have a
                // MachineNode.
                MachineNode mn = g.GetComponent<MachineNode>();
                if(mn.minDepth < val.depth) {
                    minDepth = g.GetComponent<MachineNode>().minDepth + 1;
                    rootNode = g.GetComponent<MachineNode>().rootNode;
                    connectNode = g;
                    val = new NodeInfo(rootNode, minDepth);

                } else {
                    // Adds this node to the shared ignore set before recursing, so the deeper
                    // search does not come back through it. The set keeps growing across sibling
                    // branches.
                    ignore.Add(gameObject);
                    NodeInfo testVal = g.GetComponent<MachineNode>().findNodeDepth(ignore); // Recurse on node
                    if(testVal.depth < val.depth) {
                        minDepth = testVal.depth + 1;
                        rootNode = testVal.mc;
                        connectNode = g;
                        val = new NodeInfo (rootNode, minDepth);
                    }
                }
            }
        }

        return val;
    }

    /// <summary>
    /// If either side already knows a core, it is passed to the side without one.
    /// </summary>
    public void addConnected(MachineNode mn) {
        connectedNodes.Add(mn);

        if(mn.rootNode != null) {
            registerCoreFound(mn.rootNode);
        } else if (rootNode != null) {
            mn.registerCoreFound(rootNode);
        }

    }

    /// <summary>
    /// Sets the core here, then recurses through every connected node.
    /// </summary>
    private void registerCoreFound(MachineCore foundCore) {
        rootNode = foundCore;
        for(int i = 0; i < connectedNodes.Count; i++) {
            connectedNodes[i].registerCoreFound(foundCore);
        }
    }

    public void setRoot(MachineCore core) {
        rootNode = core;
    }

    public void setLoc(int x, int y) {
        xPos = x;
        yPos = y;
    }

    private bool checkLoc(int a, int b, GameObject[,] grid) {
        if(a >= 0 && a < grid.GetLength(0) && b >= 0 && b < grid.GetLength(1) && grid[a,b] != null) {
            if(grid[a, b].GetComponent<MachineNode>() != null) {
                return true;
            }

            if(grid[a, b].GetComponent<MachineCore>() != null) {
                return true;
            }
        }

        return false;
    }

    public void setBubbleVal(int val) {
        bubbleVal = val;
    }

    /// <summary>
    /// Clears the trigger state and hides the light before a subclass builds the new bubble.
    /// </summary>
    public void spawnNewBubble(bool start=false) {
        triggerSet = false;
        setLight.gameObject.SetActive(false);
        attachedBubble = formBubble(start);
    }

    /// <summary>
    /// The flag drops repeat calls while a charge is running. It needs connectNode and rootNode set
    /// by findNodeDepth. Each hop starts the next node's coroutine, so the glow runs toward the
    /// root.
    /// </summary>
    public IEnumerator chargeConnection() {
        if(chargingConnection) {
            yield break;
        }

        
        chargingConnection = true;
        Vector3 origScale = wireInst.transform.localScale;

        wireInst.transform.localScale *= 1f;
        wireInst.GetComponent<SpriteRenderer>().sprite = chargedSprite;
        core.GetComponent<SpriteRenderer>().sprite = wheelCharged;

        if(attachedBubble != null) {
            attachedBubble.GetComponent<BoxControl>().setBrightSprite();
        }

        if(connectNode.gameObject != rootNode.gameObject) {
            StartCoroutine(connectNode.GetComponent<MachineNode>().chargeConnection());
        }
        yield return new WaitForSeconds(1.2f);
        if(attachedBubble != null) {
            attachedBubble.GetComponent<BoxControl>().setNormalSprite();
        }

        // Unity's == reports a destroyed object as null, so the sprite restore is skipped if the
        // node was destroyed during the wait.
        if(gameObject == null) {
            yield break;
        }

        wireInst.transform.localScale = origScale;
        core.GetComponent<SpriteRenderer>().sprite = originalWheel;
        wireInst.GetComponent<SpriteRenderer>().sprite = normalWire;
        chargingConnection = false;
    }

    /// <summary>
    /// The attached bubble explodes before the node is removed.
    /// </summary>
    public void runDestroy() {
        if(attachedBubble != null) {
            attachedBubble.GetComponent<Box>().explode();
        }
        Destroy(gameObject);
    }

}
