// Stand-in for the video device: MonoGame's DesktopGL Video and VideoPlayer throw
// NotImplementedException. A Video is read from the content builder's video .xnb (its duration
// and size); a VideoPlayer plays it as a black frame of that size for the video's duration.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; internal set; }
        internal Texture2D frame;
    }

    public sealed class VideoPlayer
    {
        private Video video;
        private readonly Stopwatch clock = new Stopwatch();

        /// <summary>
        /// A disposed game clears the readers that were added, so each game's players add it again.
        /// </summary>
        public VideoPlayer()
        {
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new VideoReader());
        }

        public MediaState State
        {
            get { return clock.IsRunning && clock.Elapsed < video.Duration ? MediaState.Playing : MediaState.Stopped; }
        }

        public void Play(Video v)
        {
            video = v;
            clock.Restart();
        }

        public void Stop()
        {
            clock.Reset();
        }

        public Texture2D GetTexture()
        {
            return video.frame;
        }
    }

    internal class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            input.ReadObject<string>();
            Video video = new Video { Duration = TimeSpan.FromMilliseconds(input.ReadObject<int>()) };
            int width = input.ReadObject<int>(), height = input.ReadObject<int>();
            input.ReadObject<float>();
            input.ReadObject<int>();
            GraphicsDevice device = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            video.frame = new Texture2D(device, width, height);
            Color[] black = new Color[width * height];
            Array.Fill(black, Color.Black);
            video.frame.SetData(black);
            return video;
        }
    }
}
