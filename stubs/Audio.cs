// Stand-in for the XNA Framework 3.1 audio (Microsoft.Xna.Framework.Audio): XACT engine, wave and sound
// banks, cues, categories and sound effects. Silent: no file is read, and a placeholder sound has no
// length, so a cue that is played is stopped at once. Category volumes are kept.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// The XACT engine built from the game's settings file; it keeps the category volumes.
    /// </summary>
    public class AudioEngine
    {
        readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
        }

        public AudioCategory GetCategory(string name)
        {
            lock (categoryVolumes)
            {
                if (!categoryVolumes.ContainsKey(name))
                    categoryVolumes[name] = 1.0f;
            }
            return new AudioCategory(this, name);
        }

        internal float GetVolume(string name)
        {
            lock (categoryVolumes)
            {
                return categoryVolumes[name];
            }
        }

        internal void SetVolume(string name, float volume)
        {
            lock (categoryVolumes)
            {
                categoryVolumes[name] = volume;
            }
        }
    }

    /// <summary>
    /// A named category of sounds of an engine.
    /// </summary>
    public struct AudioCategory
    {
        readonly AudioEngine engine;
        readonly string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        /// <summary>
        /// TEST HOOK: the volume last set on the category (1 at first).
        /// </summary>
        public float Volume
        {
            get { return engine.GetVolume(name); }
        }

        public void SetVolume(float volume)
        {
            engine.SetVolume(name, volume);
        }
    }

    /// <summary>
    /// The game's wave bank; nothing is loaded.
    /// </summary>
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    /// <summary>
    /// The game's sound bank: hands out cues by name.
    /// </summary>
    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        /// <summary>
        /// A new cue, prepared and not yet played.
        /// </summary>
        public Cue GetCue(string name)
        {
            return new Cue();
        }

        /// <summary>
        /// Plays a cue and forgets it.
        /// </summary>
        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    /// <summary>
    /// One play of a sound. The placeholder sound has no length, so Play leaves the cue stopped;
    /// Pause and Resume change nothing.
    /// </summary>
    public class Cue
    {
        bool prepared = true;

        internal Cue()
        {
        }

        public bool IsPrepared
        {
            get { return prepared; }
        }

        public bool IsPlaying
        {
            get { return false; }
        }

        public bool IsPaused
        {
            get { return false; }
        }

        public bool IsStopped
        {
            get { return !prepared; }
        }

        public void Play()
        {
            prepared = false;
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }
    }

    /// <summary>
    /// A sound loaded through the content manager.
    /// </summary>
    public class SoundEffect
    {
        public SoundEffect(string assetName)
        {
        }

        /// <summary>
        /// Plays the sound (silently, at once over).
        /// </summary>
        public bool Play()
        {
            return true;
        }
    }
}
