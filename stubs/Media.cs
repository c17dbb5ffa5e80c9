// Stand-in for the XNA Framework 3.1 media (Microsoft.Xna.Framework.Media): songs and the media player,
// videos and the video player. Silent: a song "plays" until it is stopped; a video has no length, so its
// playback ends at once.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing
    }

    /// <summary>
    /// A song loaded through the content manager; its name is the asset name.
    /// </summary>
    public sealed class Song
    {
        public Song(string assetName)
        {
            Name = assetName;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The songs of the media player: the active song is the one last played, until Stop.
    /// </summary>
    public sealed class MediaQueue
    {
        internal MediaQueue()
        {
        }

        public Song ActiveSong { get; internal set; }
    }

    /// <summary>
    /// Plays songs as background music.
    /// </summary>
    public static class MediaPlayer
    {
        static readonly MediaQueue queue = new MediaQueue();
        static float volume = 1.0f;

        public static MediaQueue Queue
        {
            get { return queue; }
        }

        /// <summary>
        /// Music volume from 0 to 1; the value set is kept.
        /// </summary>
        public static float Volume
        {
            get { return volume; }
            set { volume = Math.Max(0.0f, Math.Min(1.0f, value)); }
        }

        public static void Play(Song song)
        {
            queue.ActiveSong = song;
        }

        public static void Stop()
        {
            queue.ActiveSong = null;
        }

        public static void Pause()
        {
        }

        public static void Resume()
        {
        }
    }

    /// <summary>
    /// A video loaded through the content manager; it has no length.
    /// </summary>
    public sealed class Video
    {
        public Video(string assetName)
        {
        }
    }

    /// <summary>
    /// Plays a video: the video has no length, so playback is over as soon as it starts.
    /// </summary>
    public sealed class VideoPlayer : IDisposable
    {
        /// <summary>
        /// Size of the blank frame GetTexture gives.
        /// </summary>
        const int FrameWidth = 1280;
        const int FrameHeight = 720;

        Texture2D frame;

        public MediaState State { get; private set; }

        public void Play(Video video)
        {
            State = MediaState.Stopped;
        }

        /// <summary>
        /// The current frame: a blank texture.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (frame == null)
                frame = new Texture2D(null, FrameWidth, FrameHeight);
            return frame;
        }

        public void Dispose()
        {
            frame = null;
        }
    }
}
