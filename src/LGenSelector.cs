/*
 * Editor cell of the level generator that shows a number and a block type. A chosen set name,
 * taken from the popup label by setType or passed to setStringInit, is turned into a short type
 * code by getTypeStringFromSet. setTypeInternal then picks the texture and layout for that code.
 * init must run before either setter because the code lookup reads lGen. Selection goes through
 * the generator, and the cell itself only changes its highlight colour.
 */
using UnityEngine;

public class LGenSelector : MonoBehaviour {

	public UILabel lab;

	public UILabel selectLab;

	public UIButton but;

	public UIPopupList upl;

	public Texture[] textures;

	public UITexture mainTex;

	public Vector3 originalOffset;

	public Vector3 originalScale;

	public Vector3 bigSize;

	public Vector3 bigOffset;

	public string typeString;

	public int iVal;

	public string setString;

	public UITexture highlightTex;

	private LevelGenerator lGen;

	public void setType()
	{
		setString = selectLab.text;
		setTypeInternal();
	}

	
	void Start () {
		lab.text = string.Empty + iVal;
	}

	public void setTypeInternal()
	{
		typeString = getTypeStringFromSet();
		// Codes i, i2r, i2d, i4 and % only arrive on ice boards, where setString is used as the
		// code unchanged. A code with no case keeps the previous texture, and textures needs at
		// least 23 entries.
		switch(typeString)
		{
		case "n":
			mainTex.mainTexture = textures[0];
			break;
		case "c":
			mainTex.mainTexture = textures[1];
			break;
		case "g":
			mainTex.mainTexture = textures[2];
			break;
		case "H":
			mainTex.mainTexture = textures[3];
			break;
		case "V":
			mainTex.mainTexture = textures[4];
			break;
		case "F":
			mainTex.mainTexture = textures[5];
			break;
		case "f":
			mainTex.mainTexture = textures[6];
			break;
		case "i":
			mainTex.mainTexture = textures[7];
			break;
		case "i2r":
			mainTex.mainTexture = textures[6];
			break;
		case "i2d":
			mainTex.mainTexture = textures[6];
			break;
		case "i4":
			mainTex.mainTexture = textures[5];
			break;
		case "%":
			mainTex.mainTexture = textures[9];
			break;
		case "R":
			mainTex.mainTexture = textures[8];
			break;
		case "b":
			mainTex.mainTexture = textures[10];
			break;
		case "B":
			mainTex.mainTexture = textures[11];
			break;
		case "M":
			mainTex.mainTexture = textures[12];
			break;
		case "C3":
			mainTex.mainTexture = textures[13];
			break;
		case "O":
			mainTex.mainTexture = textures[14];
			break;
		case "W":
			mainTex.mainTexture = textures[15];
			break;
		case "J":
			mainTex.mainTexture = textures[16];
			break;
		case "Q":
			mainTex.mainTexture = textures[17];
			break;
		case "L":
			mainTex.mainTexture = textures[18];
			break;
		case "d":
			mainTex.mainTexture = textures[19];
			break;
		case "t":
			mainTex.mainTexture = textures[20];
			break;
		case "y":
			mainTex.mainTexture = textures[21];
			break;
		case "u":
			mainTex.mainTexture = textures[22];
			break;
		}
		// Layout is reset to the original first, so a type change never keeps an earlier offset.
		mainTex.transform.localScale = originalScale;
		mainTex.transform.localPosition = originalOffset;
		if(typeString == "F" || typeString == "i4" || typeString == "B" || typeString == "C3")
		{
			mainTex.transform.localScale = bigSize;
			mainTex.transform.localPosition = bigOffset;
		}
		else if(typeString == "i2r")
		{
			mainTex.transform.localPosition += new Vector3(bigOffset.x, 0, 0);
		}
		else if(typeString == "i2d")
		{
			mainTex.transform.localPosition -= new Vector3(0, bigOffset.x/2f, 0);
		}
		// B and C3 move further from bigOffset, by bigOffset.x up and left; with bigOffset (10, 4,
		// 0) they end at (0, 14, 0).
		if(typeString == "B" || typeString == "C3")
		{
			mainTex.transform.localPosition += new Vector3(0, bigOffset.x, 0);
			mainTex.transform.localPosition -= new Vector3(bigOffset.x, 0, 0);
		}
		// An empty code, which comes from an unknown set name, clears the texture.
		if(typeString == string.Empty)
		{
			mainTex.mainTexture = null;
		}
	}

	string getTypeStringFromSet()
	{
		if(lGen.iceBoard)
		{
			return setString;
		}
		switch(setString)
		{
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
		case "OrangeBig":
			return "F";
		case "YellowSmall":
			return "f";
		case "R":
			return "R";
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
			return "Q";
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
		default:
			return string.Empty;
		}
	}

	public void setVal(int v)
	{
		// Keeps iVal and the label in step.
		iVal = v;
		lab.text = string.Empty + v;
	}

	public void setStringInit(string st)
	{
		setString = st;
		setTypeInternal();
	}

	public void init(LevelGenerator lgener)
	{
		lGen = lgener;
	}

	public void setSelected()
	{
		// Registers this cell with the generator's selection before tinting it.
		lGen.addToSelection(this);
		highlightTex.color = new Color(0.8f,0.2f,0.8f);
	}

	public void deselect()
	{
		// Only the tint is reset here; the generator's selection is not touched.
		highlightTex.color = new Color(0,0,0);
	}

}
