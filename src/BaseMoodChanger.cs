using UnityEngine;

//Responsible for lerping the backgrounds as the platform moves up/down
public class BaseMoodChanger : MonoBehaviour {

	public GameObject platform; //The PlatformLevels object
	public float greenPos;		//Where should the platform be at the greenworld
	public float pinkPos;		//Where should the platform be at the pinkworld
	public Color white;			//White dye
	public Color greenCol;		//Green Dye
	public Color blueCol;		//Blue Dye
	public Color pinkCol;		//Pink Dye

	public ParticleSystem rain;	//Rain
	public SpriteRenderer[] sprites; //Normal colored sprites
	public ParticleSystem[] alphaPts;//Alpha'ed Emitters
	public ParticleSystem[] sparkles;//Confetti cannons
	public SpriteRenderer[] treeSnow;//Snow on trees in green world
	public TweenPosition[] clouds;	//Clouds
	public TweenPosition[] mushrooms; //Mushrooms
	public TweenPosition[] castleWall; //Castle walls
	public TweenPosition mountains;	//Mountains
	public TweenPosition[] trees;	//Trees
	public ParticleSystem[] snow;	//Snow at the top
	public TweenPosition moon;		//Moon

	public float levOffset;			//Base offset

	private float diff, starty;

	public int originLev;			//Original level for this level
	private bool initDone;			

	public float nVal;				//nVal shows the current lerp value

	//Pre:	orig is the original level
	//		plat is the platform standing on
	//Post: Starts the cosmetic and dye changes
	public void init(int orig, PlatformLevels plat){
		platform=plat.gameObject;
		originLev=orig;

		if(orig==0){
			runLerps(0);
		}else{
			// orig/60 is integer division, so it is 0 for any level below 60.
			float val=Mathf.Lerp(0,60,orig/60);
		}
		initDone=true;
	}

	//Pre: A float of where on the hill the platform is
	//Post: Based on that level, does all the lerps like dyes/positions.
	private void runLerps(float val){
		if(val<20){
			//Nothing basically in the green world but snow
			ParticleSystem.EmissionModule em=rain.emission;
			em.enabled=false;

			// Each band rescales to 0..1; for example 30 becomes (30-20)/20 = 0.5 in the second
			// band.
			val/=20;
			//Fade the alpha'ed emitters
			for(int i=0;i<alphaPts.Length;i++){
				Color col=alphaPts[i].startColor;
				// Emitters fade in while tree and top snow fade out as val rises.
				alphaPts[i].startColor=new Color(col.r,col.g,col.b,val);
			}
			
			//Snow On Trees
			for(int i=0;i<treeSnow.Length;i++){
				Color col=treeSnow[i].color;
				treeSnow[i].color=new Color(col.r,col.g,col.b,1-val);
			}
			
			//Snow At The Top
			for(int i=0;i<snow.Length;i++){
				ParticleSystem.EmissionModule emission=snow[i].emission;

				emission.enabled=true;

				Color col=snow[i].startColor;
				snow[i].startColor=new Color(col.r,col.g,col.b,1-val);
			}

			//Clouds
			for(int i=0;i<clouds.Length;i++){
				clouds[i].transform.localPosition=new Vector3(Mathf.Lerp(clouds[i].from.x,clouds[i].to.x,val),
				                                      clouds[i].from.y,
				                                      clouds[i].from.z);
			}

			//WHITE TO GREEN
			Color newCol=Color.Lerp(white,greenCol,val);
			for(int i=0;i<sprites.Length;i++){
				sprites[i].color=newCol;
			}

			//Mushrooms
			for(int i=0;i<mushrooms.Length;i++){
				mushrooms[i].transform.localPosition=new Vector3(mushrooms[i].from.x,
				                                      Mathf.Lerp(mushrooms[i].from.y,mushrooms[i].to.y,val),
				                                      mushrooms[i].from.z);
			}
		}
		//GREEN SKY
		else if(val<40){
			// Entering this band turns rain on and top snow and sparkles off, so scenery switches
			// cleanly when crossing 20 or 40.
			val-=20f;
			ParticleSystem.EmissionModule em=rain.emission;
			em.enabled=true;
			for(int i=0;i<snow.Length;i++){
				ParticleSystem.EmissionModule emission=snow[i].emission;
				emission.enabled=false;
			}
			for(int i=0;i<sparkles.Length;i++){
				ParticleSystem.EmissionModule emission=sparkles[i].emission;
				emission.enabled=false;
			}
			val/=20;
			//Do for mountains
			mountains.transform.localPosition=new Vector3(Mathf.Lerp(mountains.from.x,mountains.to.x,val),
			                                                Mathf.Lerp(mountains.from.y,mountains.to.y,val),
			                                      mountains.from.z);

			//Fade the rain
			Color rainCol=rain.startColor;
			// Rain fades out across this band, reaching transparent at 40.
			rain.startColor=new Color(rainCol.r,rainCol.g,rainCol.b,1-val);

			//GREEN TO BLUE
			Color newCol=Color.Lerp(greenCol,blueCol,val);
			for(int i=0;i<sprites.Length;i++){
				sprites[i].color=newCol;
			}

			moon.transform.localPosition=new Vector3(Mathf.Lerp(moon.from.x,moon.to.x,val),
			                                                Mathf.Lerp(moon.from.y,moon.to.y,val),
			                                                moon.from.z);
		}
		//DAY SKY TO NIGHT SKY
		else if(val<=60){
			// Above 40 rain stops and sparkles switch on; the band below switches the sparkles off.
			val-=40f;
			ParticleSystem.EmissionModule em=rain.emission;
			em.enabled=false;
			val/=20;

			for(int i=0;i<trees.Length;i++){
				trees[i].transform.localPosition=new Vector3(trees[i].from.x,
				                                                 Mathf.Lerp(trees[i].from.y,trees[i].to.y,val),
				                                       trees[i].from.z);
			}

			for(int i=0;i<castleWall.Length;i++){
				castleWall[i].transform.localPosition=new Vector3(Mathf.Lerp(castleWall[i].from.x,castleWall[i].to.x,val),
				                                      castleWall[i].from.y,
				                                                  castleWall[i].from.z);
			}

			for(int i=0;i<sparkles.Length;i++){
				ParticleSystem.EmissionModule emission=sparkles[i].emission;
				emission.enabled=true;
			}
		}
	}

	private void FixedUpdate(){
		if(!initDone){
			return;
		}
		// Waits until the platform has a lowest level before driving the scenery.
		if(platform.GetComponent<PlatformLevels>().lowest==null){
			return ;
		}
		// Platform height scaled by levOffset added to the starting level, clamped to 0..60; for
		// example origin 10, y 5, offset 2 gives 20.
		nVal=originLev+(platform.transform.position.y*levOffset);
		if(nVal<0){
			nVal=0;
		}
		if(nVal>60){
			nVal=60;
		}
		runLerps(nVal);
	}
}
