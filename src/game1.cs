/*
 * Runs the game as one XNA Game whose mode field picks, every frame, which screen updates and
 * which screen draws. Startup goes through the constructor, then Initialize (window size, mode set
 * to intro, screen objects created), then LoadContent. LoadContent loads the shared pixel, frame
 * and font before each screen's load_assets, then starts the intro video. Update hands each frame
 * to the screen for the current mode, and a skippable video moves the mode on once its player
 * stops. Draw first lets the screen render into its own target, then draws either the video over
 * the full window or the screen's texture magnified inside the frame.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace crosstown
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// MAINGAME_MAG scales the square screen texture. MAINGAME_X shifts its centre and is given
		/// in pixels of the 1280-wide target; Draw rescales it to the real viewport width.
		/// </summary>
		public const float MAINGAME_MAG = 3f;
		public const int MAINGAME_X = -40;
		public const int MAINGAME_Y = 0;
		public const int TARGET_W = 1280;
		public const int TARGET_H = 720;

		public mode_enum mode;

		public GraphicsDeviceManager graphics;
		public SpriteBatch spriteBatch;

        commissar_logo_class commissar_logo;

        title_class title;

        menu_class menu;
		public maingame_class maingame;

		public Video intro_video;
		public Video ending_video;

		public VideoPlayer intro_videoPlayer;
		public VideoPlayer ending_videoPlayer;

		public Texture2D pixel_tex;
		public Texture2D frame_tex;
		public SpriteFont font;

		public Game1()
            : base()
        {
			graphics = new GraphicsDeviceManager(this);

			intro_videoPlayer = new VideoPlayer();
			ending_videoPlayer = new VideoPlayer();

			Content.RootDirectory = "Content";

			Components.Add(new GamerServicesComponent(this));
        }

		protected override void Initialize()
		{
			// set window size
			this.graphics.PreferredBackBufferWidth = TARGET_W;
			this.graphics.PreferredBackBufferHeight = TARGET_H;
			this.graphics.ApplyChanges();

			mode = mode_enum.intro;

            commissar_logo = new commissar_logo_class(this);

            title = new title_class(this.GraphicsDevice, this);

            menu = new menu_class(this.GraphicsDevice, this);

            maingame = new maingame_class(this.GraphicsDevice, this);


			// The screen objects must exist before base.Initialize, because XNA calls LoadContent
			// from it and LoadContent calls their load_assets.
			base.Initialize();

            Guide.NotificationPosition = NotificationPosition.BottomRight;
        }
		
		protected override void LoadContent()
		{
			this.spriteBatch = new SpriteBatch(this.GraphicsDevice); 

			pixel_tex = Content.Load<Texture2D>("art/white_pixel");
			frame_tex = Content.Load<Texture2D>("art/frame");
			font = Content.Load<SpriteFont>("art/cga font");

			intro_video = Content.Load<Video>("video/intro");
			ending_video = Content.Load<Video>("video/end");
            
            // Screens are loaded after the shared assets because menu load_assets copies
            // parent.pixel_tex and parent.font.
            commissar_logo.load_assets();
            title.load_assets(this.Content);
            menu.load_assets(this.Content);
            maingame.load_assets(this.Content);

			// start the intro
			intro_videoPlayer.Play(intro_video);
		}
		
		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Returns true while any pad's A or Start, or the Enter or Z key, is held. It reads the
		/// current state rather than a fresh press, so a held button keeps reporting true.
		/// </summary>
		bool stop_video_check()
		{
			for (int i = 0; i < constants_class.MAX_PLAYERS; i++)
				if (GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed)
					return true;


			for (int i = 0; i < constants_class.MAX_PLAYERS; i++)
				if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
					return true;

			if (Keyboard.GetState().IsKeyDown(Keys.Enter) || Keyboard.GetState().IsKeyDown(Keys.Z))
				return true;

            return false;
        }

        /// <summary>
        /// Only starts playback; Update watches ending_videoPlayer only while mode is ending.
        /// </summary>
        public void play_ending()
        {
            ending_videoPlayer.Play(ending_video);
        }

		protected override void Update(GameTime gameTime)
		{
			switch (mode)
			{
				case (mode_enum.intro):
					// A skip only stops the player. The mode switch happens on a later frame, when
					// the state reads Stopped, which is the same path as the video ending by
					// itself.
					if (this.intro_videoPlayer.State == MediaState.Stopped)
						mode = mode_enum.commissar_logo;
					else if (stop_video_check())
						intro_videoPlayer.Stop();
					break;

                case (mode_enum.ending):
                    if (this.ending_videoPlayer.State == MediaState.Stopped)
                    {
                        mode = mode_enum.credits;
                        // Music starts as the credits begin.
                        MediaPlayer.Play(maingame.music);
                    }
                    else if (stop_video_check())
						ending_videoPlayer.Stop();
                    break;

                case (mode_enum.commissar_logo):
                    commissar_logo.update();
					break;
                    
                case (mode_enum.title):
                    title.update();
                    break;

                case (mode_enum.menu):
                    menu.update();
                    break;
                    
                case (mode_enum.buy):
                    maingame.storage.buy();
                    break;

                // Every mode not listed here, such as normal, endless and credits, runs the main
                // game's update.
                default:   
					maingame.update();
					break;
			}

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			// First pass: each screen renders into its own render target. The video modes have
			// nothing to render here.
			switch (mode)
			{
				case (mode_enum.intro):
				case (mode_enum.ending):
					break;
				case mode_enum.commissar_logo:
                    commissar_logo.draw();
					break;

                case mode_enum.title:
					title.draw(spriteBatch); 
					break;

                case mode_enum.menu:
					menu.draw(spriteBatch); 			
					break;

                default:
					maingame.draw(spriteBatch);
					// The clear comes after maingame.draw, so on credits, where no frame is drawn,
					// the window around the game texture is black.
					GraphicsDevice.Clear(Color.Black);
					break;
            }

			// Point filtering keeps the 3x magnified pixels sharp.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);
			
			int ms, cx, cy;
			Rectangle r;

			if (mode == mode_enum.intro)
			{
				if (this.intro_videoPlayer.State == MediaState.Playing)
					spriteBatch.Draw(intro_videoPlayer.GetTexture(), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), Color.White);
			}
			else if (mode == mode_enum.ending)
			{
				if (this.ending_videoPlayer.State == MediaState.Playing)
					spriteBatch.Draw(ending_videoPlayer.GetTexture(), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), Color.White);
			}

			else
			{
				// Credits draws the game texture without the surrounding frame.
				if (mode != mode_enum.credits)
					spriteBatch.Draw(frame_tex, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), Color.White);

                // Worked at a 1280x720 viewport with a 216-pixel-wide screen texture: ms = 648, cx
                // = 640 + (-40 * 1280) / 1280 = 600, cy = 360, so r = (276, 36, 648, 648). Because
                // the multiplication comes before the division, the integer offset is not
                // truncated to zero.
                ms = (int)(maingame.screen.Width * MAINGAME_MAG);

                cx = GraphicsDevice.Viewport.Width/2 + MAINGAME_X * GraphicsDevice.Viewport.Width/TARGET_W;
                cy = GraphicsDevice.Viewport.Height / 2;

                // r is square and sized from maingame.screen alone, so every screen's texture is
                // stretched into the same box.
                r = new Rectangle(cx - ms / 2, cy - ms / 2, ms, ms);


				switch (mode)
				{
					case mode_enum.commissar_logo:
                        if (commissar_logo.started)
                            spriteBatch.Draw(commissar_logo.screen, r, Color.White);
						break;

					case mode_enum.title:
                        if (title.started)
                            spriteBatch.Draw(title.screen, r, Color.White);
						break;

					case mode_enum.menu:
						spriteBatch.Draw(menu.screen, r, Color.White);
						break;

					// Buy mode shows only the frame.
					case mode_enum.buy:
						break;

					default:
						spriteBatch.Draw(maingame.screen, r, Color.White);
						break;
				}
			}

			spriteBatch.End();

			base.Draw(gameTime);
		}

    }
}
