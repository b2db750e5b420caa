/*
 * Keeps one persistent instance that holds the game's audio clips and turns SoundType requests
 * into playing AudioPlayer sounds. Sound effects go through playSound, which maps each type to a
 * clip and a volume, sometimes a random clip or a second layered clip, and returns the playing
 * sound or null. Music goes through playMusic or getGameMusic: each fades the tracked current
 * track out via fadeOutCurrent and then stores a new looping track in current, and currentType
 * then decides whether setMusicVol may touch it. The shop pair instead fades current down without
 * replacing it and later fades it back to its saved volume, so playShopMusic must come before
 * returnFromShop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundStorage : MonoBehaviour {

	public bool playMusicTrue;

	public AudioClip platformMusic;
	/// <summary>
	/// Tracks chosen by index in getGameMusic; getMusicOptions reports how many there are.
	/// </summary>
	public AudioClip[] gameMusic;
	public AudioClip homeMusic;
	public AudioClip shopMusic;
	public AudioClip winMusic;
	public AudioClip failMusic;
	public AudioClip intenseMusic;

	public AudioClip getBall;
	public AudioClip rowColClear;
	public AudioClip blockBreak;
	public AudioClip ballHit;
	public AudioClip coinReceive;
	public AudioClip chirp;
	public AudioClip cannonDestroy;
	public AudioClip dingSparkle;
	public AudioClip fireWorks;
	public AudioClip bigBubblePop;
	public AudioClip bubblePop;    
	public AudioClip coinPop;
	public AudioClip walrusJump;
	public AudioClip fireWorks2;
	public AudioClip menuButton;
	public AudioClip penguinReceived;
	public AudioClip magicPowerup;
	public AudioClip firePowerup;
	public AudioClip electricPowerup;
	public AudioClip grapeExplode;
	public AudioClip discover;

	//RW
	public AudioClip structureBuilt;
	public AudioClip drumRoll;
	public AudioClip chestReveal;
	public AudioClip starCatch;
	public AudioClip brightBell;
	public AudioClip roboPowerDown;
	/// <summary>
	/// One entry is picked at random for each WRAPPER_CRUNCH request, so the array needs at least
	/// one clip.
	/// </summary>
	public AudioClip[] wrapperCrunch;
	public AudioClip wrapperForm;
	public AudioClip jamWhip;
	public AudioClip jamBubble;
	public AudioClip wrapperBreak;
	public AudioClip peppermintBreak;
	public AudioClip lightningPenguin;
	public AudioClip fireExplode;
	public AudioClip fireBurn;
	public AudioClip fireWhoosh;
	/// <summary>
	/// STAR_SLAM1, STAR_SLAM2 and STAR_SLAM3 read indices 0, 1 and 2, so the array needs at least
	/// three clips.
	/// </summary>
	public AudioClip[] starSlams;
	public AudioClip natureLoop;

	//comp fireworks
	public AudioClip[] compFireworks;

	/// <summary>
	/// Filled in Awake from the object tagged GameData, only on the instance that becomes
	/// soundStorage.
	/// </summary>
	public GameData gd;

	AudioPlayer.Sound runningMusic;

    public bool loaded = false;
    public static SoundStorage soundStorage;
    /// <summary>
    /// Holds the tracks handed to fadeOutCurrent; each finished fade removes one entry.
    /// </summary>
    private Queue<AudioPlayer.Sound> musicQueue = new Queue<AudioPlayer.Sound>();
    public string original;

    /// <summary>
    /// Set by playMusic and forced to NONE by getGameMusic; setMusicVol acts only while it is
    /// PLATFORM_MUSIC.
    /// </summary>
    private SoundType currentType;
    /// <summary>
    /// The main music track; the fade methods and the shop pair all act on it.
    /// </summary>
    public AudioPlayer.Sound current;
    public string currentName;

    /// <summary>
    /// Volume of current saved by playShopMusic and restored by returnFromShop.
    /// </summary>
    float origVolume;
    AudioPlayer.Sound shopMusicInst;
	public AudioPlayer.Sound startSceneStartMusic;    

	/// <summary>
	/// The first instance to wake claims the static field and survives scene loads; the lookup of
	/// GameData runs once because of the loaded flag.
	/// </summary>
	void Awake () {
        if (soundStorage != null && soundStorage != this)
        {
            // The whole GameObject is destroyed, not just this component, so the instance already
            // in soundStorage stays the only one.
            Destroy(this.gameObject);
        }
        else
        {
            if (!loaded)
            {
                soundStorage = this;
                loaded = true;
                DontDestroyOnLoad(this.gameObject);
                gd = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
            }
        }    
	}

	/// <summary>
	/// Valid arguments to getGameMusic run from 0 to this value minus one; with three tracks that
	/// is 0, 1 or 2.
	/// </summary>
	public int getMusicOptions(){
		return gameMusic.Length;
	}

	/// <summary>
	/// val must lie in 0 to getMusicOptions() minus one. Game music has no SoundType of its own, so
	/// currentType becomes NONE and setMusicVol leaves the track alone; currentName keeps describing
	/// the previous track.
	/// </summary>
	public AudioPlayer.Sound getGameMusic(int val){
        // The old track fades over 0.6 seconds while the new one starts at once, so the two
        // overlap briefly.
        fadeOutCurrent(0.6f);
        current = AudioPlayer.CreateMusic(gameMusic[val]).SetVolume (.25f).Loop().Play();
        currentType = SoundType.NONE;
        return current;
	}

	//play sfx
	public AudioPlayer.Sound playSound(SoundType st){
		// Any type without a matching branch also ends at the final return null, so callers must
		// handle a null result.
		if (st == SoundType.NONE) {
			return null;
		}
		if (st == SoundType.ROW_COL) {
			return AudioPlayer.CreateSoundEffect (rowColClear).SetVolume (.4f).Play ();
		} else if (st == SoundType.GET_BALL) {
			return AudioPlayer.CreateSoundEffect (getBall).SetVolume(.5f).Play();
		} else if (st == SoundType.CHIRP) {
			return AudioPlayer.CreateSoundEffect (chirp).LockSound (0.02f).SetVolume (.3f).Play ();
		} else if (st == SoundType.BALL_HIT) {
			return AudioPlayer.CreateSoundEffect (ballHit).LockSound (0.02f).Delay(0).SetVolume (.3f).Play ();
		} else if (st == SoundType.BLOCK_BREAK) {
			return AudioPlayer.CreateSoundEffect (blockBreak).LockSound (0.02f).SetVolume (0.5f).Play ();
		} else if (st == SoundType.COIN_RECEIVE) {
			return AudioPlayer.CreateSoundEffect (coinReceive).LockSound (0.02f).SetVolume (.2f).Play ();
		} 
        else if (st == SoundType.FIREWORKS)
        {
            return AudioPlayer.CreateSoundEffect(fireWorks).LockSound(0.02f).SetVolume(.35f).Play();
        }
		else if (st == SoundType.CANNON_DESTROY) {
			// Two clips are layered here; only the cannon clip is returned, so a caller holding
			// the result controls just that one.
			AudioPlayer.CreateSoundEffect (dingSparkle).LockSound (0.02f).SetVolume (.5f).Play ();
			return AudioPlayer.CreateSoundEffect (cannonDestroy).LockSound (0.02f).SetVolume (.8f).Play ();
        }
        else if (st == SoundType.BUBBLE_POP)
        {
            return AudioPlayer.CreateSoundEffect(bubblePop).LockSound(0.02f).SetVolume(.9f).Play();
        } else if(st == SoundType.BIG_BUBBLE_POP){
			return AudioPlayer.CreateSoundEffect(bigBubblePop).LockSound (0.02f).SetVolume (1).Play();
		} 
		else if(st == SoundType.WALRUS_JUMP){
			return AudioPlayer.CreateSoundEffect(walrusJump).LockSound (0.02f).SetVolume (1).Play();
		} 
		else if(st == SoundType.COIN_POP){
			return AudioPlayer.CreateSoundEffect(coinPop).LockSound (0.02f).SetVolume (.8f).Play();
		} 
		else if(st == SoundType.FIREWORKS2){
			return AudioPlayer.CreateSoundEffect(fireWorks2).LockSound (0.02f).SetVolume (.5f).Play();
		} 
		else if(st == SoundType.MENU_BUTTON){
			return AudioPlayer.CreateSoundEffect (menuButton).LockSound (0.02f).SetVolume (1).Play ();
		} 
		else if (st == SoundType.PENGUIN_RECEIVE) {
			return AudioPlayer.CreateSoundEffect (penguinReceived).LockSound (0.02f).SetVolume (.3f).Play ();
		} 
		else if (st == SoundType.MAGIC_POWERUP) {
			return AudioPlayer.CreateSoundEffect (magicPowerup).LockSound (0.1f).SetVolume (.4f).Play ();
		} 
		else if (st == SoundType.FIRE_POWERUP) {
			return AudioPlayer.CreateSoundEffect (firePowerup).LockSound (0.1f).SetVolume (.4f).Play ();
		} 
		else if (st == SoundType.ELECTRIC_POWERUP) {
			return AudioPlayer.CreateSoundEffect (electricPowerup).LockSound (0.02f).SetVolume (.4f).Play ();
		} 
		else if (st == SoundType.GRAPE_EXPLODE) {
			return AudioPlayer.CreateSoundEffect (grapeExplode).LockSound (0.02f).SetVolume (.6f).Play ();
		}
		else if (st == SoundType.COMP_FIREWORKS) {
			// Integer Random.Range excludes its upper bound; with four clips x is 0, 1, 2 or 3.
			int x = Random.Range (0, compFireworks.Length);
			return AudioPlayer.CreateSoundEffect (compFireworks[x]).LockSound (0.02f).SetVolume (1f).Play ();
		}
		else if (st == SoundType.DISCOVER) {
			int x = Random.Range (0, compFireworks.Length);
			return AudioPlayer.CreateSoundEffect (discover).LockSound (0.02f).SetVolume (1f).Play ();
		}

		else if(st == SoundType.STAR_CATCH){
			return AudioPlayer.CreateSoundEffect(starCatch).SetVolume(.4f).Play();
		}
		else if(st == SoundType.STRUCTURE_BUILT){
			return AudioPlayer.CreateSoundEffect(structureBuilt).SetVolume(.5f).Play();
		}
		else if(st == SoundType.DRUM_ROLL){
			return AudioPlayer.CreateSoundEffect(drumRoll).SetVolume(.6f).Play();
		}
		else if(st == SoundType.CHEST_REVEAL){
			return AudioPlayer.CreateSoundEffect(chestReveal).SetVolume(.6f).Play();
		}
		else if(st == SoundType.BRIGHT_BELL){
			return AudioPlayer.CreateSoundEffect(brightBell).SetVolume(.4f).Play();
		}
		else if(st == SoundType.STAR_SLAM1){
			// Each star slam layers ballHit, with the same settings as BALL_HIT, under its slam
			// clip at 0.1 volume; only the slam sound is returned.
			AudioPlayer.CreateSoundEffect (ballHit).LockSound (0.02f).Delay(0).SetVolume (.3f).Play ();
			return AudioPlayer.CreateSoundEffect (starSlams[0]).SetVolume(.1f).Play();
		}
		else if(st == SoundType.STAR_SLAM2){
			AudioPlayer.CreateSoundEffect (ballHit).LockSound (0.02f).Delay(0).SetVolume (.3f).Play ();
			return AudioPlayer.CreateSoundEffect (starSlams[1]).SetVolume(.1f).Play();
		}
		else if(st == SoundType.STAR_SLAM3){
			AudioPlayer.CreateSoundEffect (ballHit).LockSound (0.02f).Delay(0).SetVolume (.3f).Play ();
			return AudioPlayer.CreateSoundEffect (starSlams[2]).SetVolume(.1f).Play();
		}
		else if(st == SoundType.FIRE_EXPLODE){
			return AudioPlayer.CreateSoundEffect (fireExplode).LockSound (0.02f).SetVolume (1f).Play ();
		}
		else if(st == SoundType.ROBO_POWER_DOWN){
			return AudioPlayer.CreateSoundEffect (roboPowerDown).LockSound (0.02f).SetVolume (.7f).Play ();
		}
		else if(st == SoundType.JAM_BUBBLE){
			return AudioPlayer.CreateSoundEffect (jamBubble).LockSound (0.02f).SetVolume (.7f).Play ();
		}
		else if(st == SoundType.JAM_WHIP){
			return AudioPlayer.CreateSoundEffect (jamWhip).LockSound (0.02f).SetVolume (.4f).Play ();
		}
		else if(st == SoundType.WRAPPER_CRUNCH){
			// With three crunch clips x is 0, 1 or 2, giving a random variant for each call.
			int x = Random.Range (0, wrapperCrunch.Length);
			return AudioPlayer.CreateSoundEffect (wrapperCrunch[x]).LockSound (0.02f).SetVolume (.24f).Play ();
		}
		else if(st == SoundType.WRAPPER_FORM){
			return AudioPlayer.CreateSoundEffect (wrapperForm).LockSound (0.02f).SetVolume (.4f).Play ();
		}
		else if(st == SoundType.WRAPPER_BREAK){
			return AudioPlayer.CreateSoundEffect (wrapperBreak).LockSound (0.05f).SetVolume (.4f).Play ();
		}
		else if(st == SoundType.PEPPERMINT_BREAK){
			return AudioPlayer.CreateSoundEffect (peppermintBreak).LockSound (0.05f).SetVolume (.3f).Play ();
		}
		else if(st == SoundType.LIGHTNING_PENGUIN){
			return AudioPlayer.CreateSoundEffect (lightningPenguin).LockSound (0.05f).SetVolume (.8f).Play ();
		}
		else if(st == SoundType.FIRE_BURN){
			return AudioPlayer.CreateSoundEffect (fireBurn).LockSound (0.05f).SetVolume (.8f).Play ();
		}
		else if(st == SoundType.FIRE_WHOOSH){
			return AudioPlayer.CreateSoundEffect (fireWhoosh).LockSound (0.05f).SetVolume (.8f).Play ();
		}
		return null;
	}

	/// <summary>
	/// A positive val restores 0.45, the same volume playMusicInternal gives platform music, and
	/// zero mutes it; negative values and any other music type leave current unchanged.
	/// </summary>
	public void setMusicVol(int val){
        if(current != null && currentType == SoundType.PLATFORM_MUSIC) { 
            if (val > 0)
            {
                current.SetVolume(0.45f);
            }
            else if(val == 0){
                current.SetVolume(0);
            }
        }
	}

    public AudioPlayer.Sound playShopMusic(float fadeOut = 0.4f) {
        // current must be non-null here, and its volume is read before the fade so returnFromShop
        // can restore the level it had before the shop.
        origVolume = current.source.volume;
        // No callback is passed, so unlike fadeOutCurrent nothing here stops the track, and
        // returnFromShop fades this same object back in.
        current.FadeOut(0.5f, null);
        // playMusicInternal starts the shop loop without touching current, currentType or
        // currentName, so the faded track stays the main one.
        shopMusicInst = playMusicInternal(SoundType.SHOP_MUSIC);
        // This returns the faded main track, not the shop loop kept in shopMusicInst.
        return current;
    }

    public AudioPlayer.Sound returnFromShop(float fadeOut = 0.4f) {
        // The shop loop fades for 0.6 seconds and is then stopped, while the main track fades back
        // in over 0.5 seconds, so the two overlap.
        shopMusicInst.FadeOut(.6f, x => {
            shopMusicInst.Stop(true);
        });
        // If current was replaced between the shop calls, this fades in the new track at the
        // volume saved from the old one.
        current.FadeIn(0.5f, null, origVolume);
        return current;
    }

    //play music
    public AudioPlayer.Sound playMusic(SoundType st, float fadeOut = 0.4f){
        fadeOutCurrent(fadeOut);
        // When playMusicInternal returns null, current becomes null while currentName and
        // currentType still name the request; the next fadeOutCurrent then returns early.
        current = playMusicInternal(st);
        // Stores the enum name, for example "HOME_MUSIC" for SoundType.HOME_MUSIC.
        currentName = st.ToString();
        currentType = st;
        return current;
	}

	/// <summary>
	/// Starts a looping track and returns it without recording it anywhere; a type that reaches the
	/// end returns null.
	/// </summary>
	public AudioPlayer.Sound playMusicInternal(SoundType st){
		if (st == SoundType.NONE) {
			return null;
		}
		if (st == SoundType.PLATFORM_MUSIC) {
			return AudioPlayer.CreateMusic (platformMusic).SetVolume (.45f).Loop ().Play ();
		}
		else if(st == SoundType.START_MUSIC){
			
		}
		else if(st == SoundType.HOME_MUSIC){
			return AudioPlayer.CreateMusic (homeMusic).SetVolume (.3f).Loop ().Play ();
		}
		else if(st == SoundType.SHOP_MUSIC){
			return AudioPlayer.CreateSoundEffect (shopMusic).SetVolume (.3f).Loop().Play ();
		}
		else if(st == SoundType.INTENSE_MUSIC){
			return AudioPlayer.CreateMusic (intenseMusic).SetVolume (.4f).Loop().Play ();
		}

		else if(st == SoundType.FAIL_MUSIC){
			return AudioPlayer.CreateMusic (failMusic).SetVolume (.2f).Loop().Play ();
		}
		else if(st == SoundType.NATURE_LOOP){
			return AudioPlayer.CreateMusic (natureLoop).SetVolume (.9f).Loop().Play ();
		}
		else if(st == SoundType.WIN_MUSIC){
			return AudioPlayer.CreateMusic (winMusic).SetVolume (.5f).Loop().Play ();
		}

		return null;
	}

	/// <summary>
	/// current is not cleared here; callers such as playMusic and getGameMusic replace it right
	/// after.
	/// </summary>
	public void fadeOutCurrent(float delay){
		if (current == null) {
			return;
		}

		//IN CASE OF SPAM
		if(musicQueue.Count > 0){
			// The loop drops only null entries at the head; entries are never null when enqueued
			// here, and each finished fade dequeues one, so the queue holds the tracks still fading.
			while(musicQueue.Peek() == null){
				musicQueue.Dequeue ();
			}
		}

		// The local copy lets the callback stop this exact sound even after the caller has put a
		// new track in current.
		AudioPlayer.Sound nSound = current;
		musicQueue.Enqueue (nSound);

		// The fade lasts delay seconds.
		nSound.FadeOut (delay, x => {
			nSound.Stop(true);
			// Dequeue removes the oldest entry in the queue, which is not necessarily nSound.
			musicQueue.Dequeue ();
		});
	}

	/// <summary>
	/// Only stores the reference; nothing in this class plays or fades it.
	/// </summary>
	public void setStartMusic(AudioPlayer.Sound sm){
		startSceneStartMusic = sm;
	}
}
