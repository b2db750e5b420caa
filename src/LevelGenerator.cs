/*
 * A level-grid editor that lays out a down-by-across grid of selector cells under an NGUI grid,
 * lets keys paint the cells picked with the mouse, and saves or loads the grid as JSON. Cells are
 * kept row by row in gridList. Each saved node is empty, a raw string (on ice boards or for "b"),
 * or a short code followed by an @ and the cell's integer. Row and column edits never change cells
 * in place: they build a new GenGrid, write it to temp.json or tempIce.json, then call
 * readFields(true), which destroys every cell and rebuilds the grid from that file.
 * currentSelection is shared: a new mouse press clears it, and the key handlers paint it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
public class LevelGenerator : MonoBehaviour
{
    public int level;
    public bool iceBoard;
    public int across;
    public int down;
    public UIGrid grid;
    /// <summary>
    /// Cells in creation order, row by row, so the cell at row r and column c sits at index
    /// r*across+c. Saving and every edit read nodes from it in that order. It stays null until
    /// createFields or readFields runs.
    /// </summary>
    List<GameObject> gridList;
    public GameObject inputField;
    public int initVal;
    public string initString;
    /// <summary>
    /// Cells picked for painting. Entries arrive through addToSelection, and the list is replaced
    /// with an empty one when the grid is cleared or a new mouse press starts.
    /// </summary>
    public List<LGenSelector> currentSelection = new List<LGenSelector>();
    /// <summary>
    /// Set by readFields so the next FixedUpdate copies each cell's iVal into its label once, then
    /// clears itself.
    /// </summary>
    bool doUpdate=false;
    /// <summary>
    /// Left-button state from the previous step, used to spot the step on which a press begins.
    /// </summary>
    public bool mouseDown;
    public int assignVal;

    [ContextMenu("Create fields")]
    public void createFields()
    {
        gridList = new List<GameObject>();
        // With maxPerLine equal to across, Reposition wraps the cells after each row, which
        // matches the row-major index order of gridList.
        grid.maxPerLine = across;
        // Old children are destroyed before new ones are added, so the grid ends with exactly
        // down*across cells. For example, across 3 and down 2 give six cells, indices 0 to 5, row
        // by row.
        removeFields();
        for(int i=0; i<down; i++)
        {
            for(int j=0; j<across;j++)
            {
                // Each clone of the template keeps the template's scale and is bound to this
                // generator through init.
                GameObject go = NGUITools.AddChild(grid.gameObject, inputField);
                gridList.Add(go);
                go.transform.localScale = inputField.transform.localScale;
                go.GetComponent<LGenSelector>().init(this);
            }
        }
        grid.Reposition();
    }

    public void removeFields()
    {
        // GetComponentsInChildren also returns the grid's own Transform, which is skipped so the
        // container survives. Destroying a cell also destroys its children, so later entries can
        // already be gone and compare equal to null; the null check skips them. DestroyImmediate
        // removes them at once, which also works from the context menu outside play mode.
        Transform[] transforms = grid.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++) {
            if (transforms [i] != null && transforms [i].gameObject != grid.gameObject) {
                DestroyImmediate (transforms [i].gameObject);
            } 
        }

        // The old selection refers to destroyed cells, so it is replaced.
        currentSelection = new List<LGenSelector> ();
    }
    [ContextMenu("Save Fields")]
    public void saveFields()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        // One node per cell, in gridList order. On an ice board, or when the cell holds "b", the
        // string is stored as is. Otherwise a named item is stored as its code, an @ and iVal, so
        // "Pink" with iVal 3 gives "n@3". "None" or an empty string gives an empty node.
        for(int i=0; i<gridList.Count; i++)
        {
            LGenSelector lg = gridList[i].GetComponent<LGenSelector>();

            string valString = string.Empty;
            if (iceBoard || lg.setString.Equals ("b")) {
                valString = lg.setString;
            } else if(lg.setString!="None" && lg.setString!=string.Empty) {
                valString = string.Empty + getGridVal (lg.setString) + "@" + lg.iVal;
            } else {
                valString = string.Empty;
            }

            nodes.Add (valString);
        }
        g.nodes = nodes.ToArray ();

        // width and height let readFields restore the shape, since nodes is a flat array.
        g.width = across;
        g.height = down;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);

        if (!iceBoard) {
            // The paths are relative to the process working directory. File.WriteAllText does not
            // create folders, so LevelSets or IceSets must already exist.
            File.WriteAllText ("LevelSets/Level-" + level + ".json", jsonString);
        } else {
            File.WriteAllText ("IceSets/IceBoard-" + level + ".json", jsonString);
        }
    }

    [ContextMenu("Read Fields")]
    public void readFields(bool testfield=false)
    {
        string jsonString = string.Empty;
        // With testfield true it loads the temp file written by the row and column edits.
        // Otherwise it loads the saved file for the current level and iceBoard flag.
        if (testfield) {
            if (iceBoard) {
                jsonString = File.ReadAllText ("tempIce.json");
            } else {
                jsonString = File.ReadAllText ("temp.json");
            }
        } else if (!iceBoard) {
            jsonString = File.ReadAllText ("LevelSets/Level-" + level + ".json");
        } else {
            jsonString = File.ReadAllText ("IceSets/IceBoard-" + level + ".json");
        }
        // The file's width and height replace across and down, so the grid takes the loaded shape.
        // g.nodes needs at least width*height entries, because one node is read per cell below.
        GenGrid g = JsonUtility.FromJson<GenGrid> (jsonString);

        gridList = new List<GameObject>();
        grid.maxPerLine = g.width;
        across = g.width;
        down = g.height;

        // This is the same teardown as removeFields: every child except the grid itself is
        // destroyed and the selection is cleared.
        Transform[] transforms = grid.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++) {
            if (transforms [i] != null && transforms [i].gameObject != grid.gameObject) {
                DestroyImmediate (transforms [i].gameObject);
            }
        }
        currentSelection = new List<LGenSelector> ();

        int nodeCount = 0;
        for(int i=0; i<down; i++)
        {
            for(int j=0; j<across;j++)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, inputField);
                gridList.Add(go);
                go.transform.localScale = inputField.transform.localScale;
                LGenSelector lg = go.GetComponent<LGenSelector>();
                lg.init (this);

                int startindex = 0;
                string val = g.nodes [nodeCount];
                // An empty node leaves the new cell as init set it up.
                if(val.Equals (string.Empty))
                {
                    nodeCount++;
                    continue;
                }

                // Ice boards and "b" keep the cell string raw, mirroring saveFields.
                if (iceBoard || val.Equals ("b")) {
                    lg.setStringInit (val);
                    nodeCount++;
                } else {
                    // Other nodes must contain '@' followed by an integer. The characters before
                    // the first '@' form the code, and the rest is parsed as the value. For
                    // "C3@12" the code is "C3", which getBaseName turns into "Machine3", and the
                    // value is 12.
                    string code = string.Empty;
                    while (val [startindex] != '@') {
                        code += val [startindex];
                        startindex++;
                    }
                    startindex++;
                    int value = int.Parse (val.Substring (startindex));
                    lg.setStringInit (getBaseName (code));
                    lg.setVal (value);
                    nodeCount++;
                }
            }
        }
        grid.Reposition();

        // Labels are refreshed on the next FixedUpdate rather than here.
        doUpdate = true;
    }

    /// <summary>
    /// Each physics step runs the one-off label refresh after a load, then the key bindings, then
    /// the mouse check. GetKey stays true while a key is held, so a held key repaints the selection
    /// every step. When several keys are held, the last matching check in this list wins.
    /// </summary>
    void FixedUpdate()
    {
        if (doUpdate) {
            LGenSelector[] lgs = grid.GetComponentsInChildren<LGenSelector> ();
            foreach (LGenSelector l in lgs) {
                l.lab.text = string.Empty + l.iVal;
            }
            doUpdate = false;
        }

        if (Input.GetKey ("1")) {
            setCurrentSelection ("Pink");
        }
        if (Input.GetKey ("2")) {
            setCurrentSelection ("Yellow");
        }
        if (Input.GetKey ("3")) {
            setCurrentSelection ("Grape");
        }
        if (Input.GetKey ("4")) {
            setCurrentSelection ("WaterV");
        }
        if (Input.GetKey ("5")) {
            setCurrentSelection ("WaterH");
        }
        if (Input.GetKey ("6")) {
            setCurrentSelection ("YellowSmall");
        }
        

        if (Input.GetKey ("7")) {
            setCurrentSelection ("OrangeBig");
        }

        if (Input.GetKey ("i")) {
            setCurrentSelection ("i");
        }
        if (Input.GetKey ("[")) {
            setCurrentSelection ("i2r");
        }
        if (Input.GetKey ("]")) {
            setCurrentSelection ("i2d");
        }
        if (Input.GetKey ("\\")) {
            setCurrentSelection ("i4");
        }

        if (Input.GetKey ("r")) {
            setCurrentSelection ("R");
        }

        if (Input.GetKey ("-")) {
            setCurrentSelection ("%");
        }
        if (Input.GetKey ("b")) {
            setCurrentSelection ("b");
        }
        // Backspace sets the selected cells to an empty string, which saves as an empty node.
        if (Input.GetKey (KeyCode.Backspace)) {
            setCurrentSelection (string.Empty);
        }
        if (Input.GetKey ("h")) {
            setCurrentSelection ("BigBubble");
        }
        if (Input.GetKey ("p")) {
            setCurrentSelection ("Pineapple");
        }

        if (Input.GetKey ("m")) {
            setCurrentSelection ("Machine3");
        }
        if (Input.GetKey ("o")) {
            setCurrentSelection ("Portal");
        }
        if (Input.GetKey ("w")) {
            setCurrentSelection ("Wrapper");
        }
        if (Input.GetKey ("j")) {
            setCurrentSelection ("Jam");
        }
        if (Input.GetKey ("q")) {
            setCurrentSelection ("RedWrapper");
        }
        if (Input.GetKey ("l")) {
            setCurrentSelection ("CloudBubble");
        }
        if (Input.GetKey ("d")) {
            setCurrentSelection ("DragonFireBubble");
        }
        if (Input.GetKey ("t")) {
            setCurrentSelection ("PinkBlock");
        }
        if (Input.GetKey ("y")) {
            setCurrentSelection ("GrapeBlock");
        }
        if (Input.GetKey ("u")) {
            setCurrentSelection ("YellowBlock");
        }


        // On the step the left button goes down, every selected cell is deselected and the list
        // emptied, so each click starts a new selection. Cells added while the button stays held
        // are kept.
        if (Input.GetMouseButton (0)) {
            if (!mouseDown) {
                for (int i = 0; i < currentSelection.Count; i++) {
                    currentSelection [i].deselect ();
                }
                currentSelection = new List<LGenSelector> ();
            }
            mouseDown = true;
        } else {
            mouseDown = false;
        }
    }

    /// <summary>
    /// Paints every selected cell through setStringInit. With an empty selection it does nothing.
    /// </summary>
    void setCurrentSelection(string val)
    {
        for(int i=0; i<currentSelection.Count; i++)
        {
            currentSelection[i].setStringInit (val);
        }
    }

    [ContextMenu("Init Fields")]
    public void initAllInputs() 
    {
        LGenSelector[] lgs = grid.GetComponentsInChildren<LGenSelector>();
        foreach(LGenSelector l in lgs)
        {
            l.setStringInit (initString);
            l.setVal (initVal);
        }
    }

    /// <summary>
    /// Cells join the selection through this method. Duplicates are not filtered out.
    /// </summary>
    public void addToSelection(LGenSelector select)
    {
        currentSelection.Add (select);
    }

    public void assignValToSelected()
    {
        for(int i=0; i<currentSelection.Count; i++)
        {
            currentSelection [i].setVal (assignVal);
        }
    }

    /// <summary>
    /// Builds a grid one column wider by appending a node from a new selector after each row's
    /// across nodes. A 2x2 grid a,b / c,d becomes a,b,x / c,d,x. The result goes through the temp
    /// file, and readFields(true) rebuilds every cell from it.
    /// </summary>
    public void addCol()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        // index walks gridList row by row, in step with k and j.
        int index=0;
        for(int k=0; k<down; k++)
        {
            LGenSelector lg=null;
            for(int j=0; j<across; j++)
            {
                lg = gridList [index].GetComponent<LGenSelector> ();

                addNodeVal (lg, nodes);
                index++;
            }
            lg = new LGenSelector ();
            addNodeVal (lg, nodes);
        }

        g.nodes = nodes.ToArray ();

        g.width = across+1;
        g.height = down;

        string jsonString = JsonUtility.ToJson (g);

        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    /// <summary>
    /// Copies every existing node, then appends across nodes from new selectors, adding one row at
    /// the bottom.
    /// </summary>
    public void addRow()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        for(int i=0; i<gridList.Count; i++)
        {
            LGenSelector lg = gridList[i].GetComponent<LGenSelector>();
            addNodeVal (lg, nodes);
        }

        for(int i=0; i<across; i++)
        {
            LGenSelector lg = new LGenSelector ();
            lg.init (this);
            addNodeVal (lg, nodes);
        }

        g.nodes = nodes.ToArray ();

        g.width = across ;
        g.height = down+1;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    /// <summary>
    /// Works like addRow, but the new row's nodes come first, so the existing rows move down by
    /// one.
    /// </summary>
    public void addRowAbove()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        for(int i=0; i<across; i++)
        {
            LGenSelector lg = new LGenSelector ();
            lg.init (this);
            addNodeVal (lg, nodes);
        }

        for(int i=0; i<gridList.Count; i++)
        {
            LGenSelector lg = gridList[i].GetComponent<LGenSelector>();
            addNodeVal (lg, nodes);
        }

        g.nodes = nodes.ToArray ();

        g.width = across ;
        g.height = down+1;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    /// <summary>
    /// Copying starts at index across, which drops the first row. With across 4, nodes 0 to 3 are
    /// skipped.
    /// </summary>
    public void deleteRowAbove()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        for(int i=across; i<gridList.Count; i++)
        {
            LGenSelector lg = gridList[i].GetComponent<LGenSelector>();
            addNodeVal (lg, nodes);
        }

        g.nodes = nodes.ToArray ();

        g.width = across ;
        g.height = down-1;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    /// <summary>
    /// Copies each row except its last cell (j == across-1). index still moves past the skipped
    /// cell, so the next row starts at the right place.
    /// </summary>
    public void delCol()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        int index=0;
        for(int k=0; k<down; k++)
        {
            LGenSelector lg=null;
            for(int j=0; j<across; j++)
            {
                if (j == across - 1) {
                    index++;
                } else {
                    lg = gridList [index].GetComponent<LGenSelector> ();
                    addNodeVal (lg, nodes);
                    index++;
                }
            }
        }

        g.nodes = nodes.ToArray ();

        g.width = across-1;
        g.height = down;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    /// <summary>
    /// Works like delCol, but the cell skipped in each row is the first one (j == 0).
    /// </summary>
    public void delColLeft()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        int index=0;
        for(int k=0; k<down; k++)
        {
            LGenSelector lg=null;
            for(int j=0; j<across; j++)
            {
                if (j == 0 ) {
                    index++;
                } else {
                    lg = gridList [index].GetComponent<LGenSelector> ();
                    addNodeVal (lg, nodes);
                    index++;
                }
            }
        }

        g.nodes = nodes.ToArray ();

        g.width = across-1;
        g.height = down;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }
        readFields (true);
    }

    public void delRow()
    {
        GenGrid g = new GenGrid();

        List<string> nodes = new List<string>();

        for(int i=0; i<gridList.Count-1; i++)
        {
            LGenSelector lg = gridList[i].GetComponent<LGenSelector>();
            addNodeVal (lg, nodes);
        }

        g.nodes = nodes.ToArray ();

        g.width = across ;
        g.height = down-1;

        string jsonString = JsonUtility.ToJson (g);

        Debug.Log (jsonString);
        if (!iceBoard) {
            File.WriteAllText ("temp.json", jsonString);
        } else {
            File.WriteAllText ("tempIce.json", jsonString);
        }

        readFields (true);
    }

    /// <summary>
    /// Node encoding shared by the edit operations. It has no separate "b" case for normal boards,
    /// so "b" is written as "b@" plus iVal. readFields still turns that back into "b" through
    /// getBaseName and also restores the value.
    /// </summary>
    void addNodeVal(LGenSelector lg, List<string> lnNodeList)
    {
        string valString = string.Empty;
        if (iceBoard) {
            valString = lg.setString;
        } else if(lg.setString!="None" && lg.setString!=string.Empty) {
            valString = string.Empty+getGridVal (lg.setString) +"@"+lg.iVal;
        }
        lnNodeList.Add (valString);
    }
    /// <summary>
    /// Saves the JSON first, then empties the text file and appends one line per row. Each cell is
    /// written as a quoted, space-padded value followed by a comma, and each row is wrapped as
    /// {...},.
    /// </summary>
    public void writeLevelProper()
    {


        int index=0;
        saveFields ();

        if (!iceBoard) {
            // Writing an empty string creates or empties the file, so the appends below start from
            // nothing.
            File.WriteAllText ("ProperLevels/Level" + level + ".txt", string.Empty);
        } else {
            File.WriteAllText ("ProperLevels/Level" + level+"ice" + ".txt", string.Empty);
        }
        
        for (int k = 0; k < down; k++) {
            string Line = "{";
            LGenSelector lg = null;
            for (int j = 0; j < across; j++) {
                // Each cell is padded to seven characters, counting the opening quote, so the
                // columns line up. For n@3, the quote plus n@3 is four characters, so three spaces
                // follow. A value longer than that gets no padding, because the loop runs zero
                // times when count is negative.
                int count = 7;
                lg = gridList [index].GetComponent<LGenSelector> ();

                string valString = string.Empty;
                if (iceBoard || lg.setString.Equals ("b")) {
                    valString = valString + "\"" + lg.setString;
                } else if (lg.setString != "None" && lg.setString != string.Empty) {
                    valString = valString + "\"" + getGridVal (lg.setString) + "@" + lg.iVal;
                } else {
                    valString += "\"";
                }
                count -= valString.Length;


                for(int l=0; l<count; l++)
                {
                    valString += " ";
                }
                valString += "\",";

            
                Line += valString;


                index++;
            }
            if (!iceBoard) {
                File.AppendAllText ("ProperLevels/Level" + level + ".txt", Line + "}," + System.Environment.NewLine);
            } else {
                File.AppendAllText ("ProperLevels/Level" + level +"ice" + ".txt", Line + "}," + System.Environment.NewLine);
            }
        }
        
    }

    /// <summary>
    /// Maps a cell name to its short save code; getBaseName does the reverse. Names outside this
    /// table, such as "i", "R" or "%" set from the keyboard, return an empty string.
    /// </summary>
    public static string getGridVal(string val)
    {
        switch (val) {
        case "Pink":
                return "n";
        case "Yellow":
                return "c";
        case "Grape":
                return "g";
        case "WaterH":
                return "H";
        case "WaterV":
                return "V";
        case "YellowSmall":
                return "f";
        case "OrangeBig":
                return "F";
        case "b":
                return "b";
        case "BigBubble":
                return "B";
        case "Pineapple":
                return "M";
        case "Machine3":  
                return "C3";
        case "Portal":
                return "O";
        case "Wrapper":
                return "W";
        case "RedWrapper":
                return "RW";
        case "Jam":
                return "J";
        case "CloudBubble":
                return "L";
        case "DragonFireBubble":
                return "d";
        case "PinkBlock":
                return "t";
        case "GrapeBlock":
                return "y";
        case "YellowBlock":
                return "u";
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps a save code back to a cell name, so "RW" gives "RedWrapper". Unknown codes give an
    /// empty string.
    /// </summary>
    string getBaseName(string val)
    {
        switch (val) {
        case "n":
                return "Pink";
        case "c":
                return "Yellow";
        case "g":
                return "Grape";
        case "H":
                return "WaterH";
        case "V":
                return "WaterV";
        case "f":
                return "YellowSmall";
        case "F":
                return "OrangeBig";
        case "b":
                return "b";
        case "B":
                return "BigBubble";
        case "M":
                return "Pineapple";
        case "C3":
                return "Machine3";
        case "O":
                return "Portal";
        case "W":
                return "Wrapper";
        case "J":
                return "Jam";
        case "RW":
                return "RedWrapper";
        case "L":
                return "CloudBubble";
        case "d":
                return "DragonFireBubble";
        case "t":
                return "PinkBlock";
        case "y":
                return "GrapeBlock";
        case "u":
                return "YellowBlock";
        }
        return string.Empty;
    }

    string getTypeFromEnum(BubbleType bt)
    {
        return bt.ToString ();
    }

    static Dictionary<string, int> ul;


    static Dictionary<string, int> um;

}
/// <summary>
/// Serializable so JsonUtility can read and write its public fields. nodes is row-major with
/// width*height entries. Nothing here assigns level, so it is written as 0.
/// </summary>
[System.Serializable]    
public class GenGrid {
    public int level;
    public int width;
    public int height;
    public string[] nodes;
}
