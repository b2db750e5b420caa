/*
 * Plays music and sound effects through AudioSource components on one persistent player object.
 * Sound wraps a clip with chainable settings. Play borrows a source, schedules its own Stop after
 * the clip length plus delay, and registers itself in activeSounds. Stop gives sound effect
 * sources back to a shared queue and destroys music ones. A clip that has just played is blocked
 * for its lock time, and VolumeUpdated reapplies the global music or sound volume from GameData to
 * every active sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour
{

    private static bool created = false;

    internal enum SoundType
    {
        Music,
        SoundEffect
    }

    private static AudioPlayer _instance;

    private static HashSet<Sound> activeSounds = new HashSet<Sound>();
    private static Queue<AudioSource> unusedSources = new Queue<AudioSource>();
    /// <summary>
    /// Play refuses clips in this set until they are taken out by the delayed removal that Play
    /// schedules, or by UnblockSound.
    /// </summary>
    private static HashSet<AudioClip> blockedSounds = new HashSet<AudioClip>();

    private void Awake()
    {
        // The first instance survives scene loads and becomes the shared _instance, and any later
        // copy is destroyed, both object and component.
        if (!created)
        {
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(this);
            created = true;
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
            Destroy(this);
        }
    }


	public static void clearSources()
	{
		while (unusedSources.Count > 0) {
			Destroy (unusedSources.Dequeue ());
		}
	}
    private static AudioSource GetAudioSource()
    {
        // Without an idle source, a new one is added to the player object; this returns null when
        // no player exists.
        if (unusedSources.Count == 0)
        {
            return _instance == null ? null : _instance.gameObject.AddComponent<AudioSource>();
        }

        return unusedSources.Dequeue();
    }

    public class Sound
    {
        internal OnAudioComplete onComplete;

        private AudioClip clip;
        private float volume;
        private float globalVolume;

        internal AudioSource source;
        internal Coroutine co;
        internal SoundType st;

        private float lockTime;
        private GameData gd;
        internal float delay;
        private bool loop;

        internal bool playing;

        internal Sound(AudioClip clip, SoundType st)
        {
            this.clip = clip;
            this.st = st;

            volume = 1;
            loop = false;
            delay = 0;
            // With the default 0.08-second lock, a second Play of the same clip from any Sound
            // within that window returns null and plays nothing. volume starts at 1, before the
            // global factor is applied.
            lockTime = 0.08f;
            gd = GameData.gameData;

            UpdateVolume();
        }

        public Sound Play()
        {
            if (blockedSounds.Contains(clip))
            {
                return null;
            }
            // Replaying a non-looping sound that is still playing stops it first, which releases
            // its old source and fires onComplete.
            if (playing)
            {
                Stop();
            }
            if (lockTime > 0f)
            {
                blockedSounds.Add(clip);
                Utils.DelayedCall(_instance, () => blockedSounds.Remove(clip), lockTime);
            }
            source = GetAudioSource();
            source.clip = clip;
            source.loop = loop;
            SetVolume(volume);
            // Stop is scheduled at clip length plus delay; for looping sounds Stop ignores it
            // unless forced. A stop still pending from an earlier play is cancelled first.
            if (co != null)
            {
                _instance.StopCoroutine(co);
            }
            co = Utils.DelayedCall(_instance, () => { Stop(); }, source.clip.length + delay);
            if (delay <= 0)
            {
                source.Play();
            }
            else
            {
                Utils.DelayedCall(_instance, source.Play, delay);
            }
            // A delayed sound counts as playing and active from the moment Play returns.
            playing = true;

            activeSounds.Add(this);
            return this;
        }

        public bool IsPlaying()
        {
            return playing;
        }

        public Sound Stop(bool force=false)
        {
            // A sound that was never played, or has already stopped, has no source and is returned
            // unchanged.
            if (source == null)
            {
                return this;
            }
            if (loop && !force)
            {
                return this;
            }
            source.Stop();
            playing = false;
            if (onComplete != null)
            {
                onComplete(source.clip);
            }

            activeSounds.Remove(this);
            if (st == SoundType.SoundEffect)
            {
                unusedSources.Enqueue(source);
            }
            else
            {
                Destroy(source);
            }
            source = null;

            return this;
        }

        internal void UpdateVolume()
        {
            if (st == SoundType.Music)
            {
                // The global factor comes from the GameData instance captured at construction,
                // chosen by sound type.
                this.globalVolume = gd.getMusicVolume();
            }
            else if (st == SoundType.SoundEffect)
            {
                this.globalVolume = gd.getSoundVolume();
            }
            SetVolume(volume);
        }

        public Sound SetVolume(float volume)
        {
            this.volume = Mathf.Clamp01(volume);
            if (source != null)
            {
                // The source volume is the requested value times the global factor, so 0.5 with a
                // global 0.8 gives 0.4.
                source.volume = volume * globalVolume;
            }
            return this;
        }

        public Sound FadeOut(float time,OnAudioComplete fadeFinished=null)
        {
            if (source == null || _instance == null || source.clip == null)
            {
                return null;
            }
            if (fadeFinished != null)
            {
                Utils.DelayedCall(_instance, () => fadeFinished(clip), time);
            }

            // The fade starts from the sound's current volume and scales it by 1 - step. It only
            // changes the volume and does not stop the sound.
            float currentVolume = volume;
            Utils.For(_instance, time, delegate (float step)
            {
                SetVolume(currentVolume * (1-step));
            });

			return this;
        }

        public Sound FadeIn(float time, OnAudioComplete fadeFinished = null,float curVol = -1)
        {
            
			if (fadeFinished != null)
			{
				Utils.DelayedCall(_instance, () => fadeFinished(clip), time);
			}

            float currentVolume = curVol;
            // Passing -1, the default, uses the sound's current volume as the target, which is
            // then set to the target times step. For example, FadeIn(2) at volume 0.8 rises toward
            // 0.8.
            if (curVol == -1)
            {
                currentVolume = volume;
            }
			Utils.For(_instance, time, delegate (float step)
			{
			
				SetVolume(currentVolume * step);
			});

			return this;
        }
        

        public Sound Loop()
        {
            // Loop and DisableLoop change the current source, if there is one, and the flag used
            // by the next Play.
            if (source != null)
            {
                source.loop = true;
            }
            loop = true;
            return this;
        }

        public Sound DisableLoop()
        {
            if (source != null)
            {
                source.loop = false;
            }
            loop = false;
            return this;
        }

        public Sound SetOnComplete(OnAudioComplete onComplete)
        {
            this.onComplete = onComplete;
            return this;
        }

        public Sound LockSound(float time)
        {
            // A time of zero or less turns off blocking on later plays.
            lockTime = time;
            return this;
        }

        public Sound UnblockSound()
        {
            if (blockedSounds.Contains(clip))
            {
                blockedSounds.Remove(clip);
            }
            return this;
        }

        public Sound Delay(float time)
        {
            delay = time;
            return this;
        }
        void RemoveBlock()
        {
            blockedSounds.Remove(clip);
        }
        void StopPlaying()
        {
            Stop();
        }
    }

    public delegate void OnAudioComplete(AudioClip clip);

    public static Sound CreateMusic(AudioClip clip)
    {
        return new Sound(clip, SoundType.Music);
    }

    public static Sound CreateSoundEffect(AudioClip clip)
    {
        return new Sound(clip, SoundType.SoundEffect);
    }

    /// <summary>
    /// Call this after the player's volume settings change so that every active sound picks up the
    /// new global factor.
    /// </summary>
    public static void VolumeUpdated()
    {
        foreach (Sound sound in activeSounds)
        {
            sound.UpdateVolume();
        }
    }
}
