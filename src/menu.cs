/*
 * Shows the start menu on a 216x216 render target and turns pad or keyboard input into a mode
 * change on Game1. update polls input, moves the highlighted item with wraparound, and cycles the
 * highlight colour. On A or Z it calls do_choice, which sets parent.mode and resets the highlight.
 * draw renders the items, a block row and a prompt into screen, which Game1.Draw later scales onto
 * the window. Outside trial mode the buy item is skipped in both navigation and layout.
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
	/// <summary>
	/// A menu entry's label, plus the text shown above the list while that entry is highlighted.
	/// </summary>
	class menu_item_class
	{
		public string name;
		public string description;

		public menu_item_class(string n, string d)
		{
			name = n;
			description = d;
		}
	}

	/// <summary>
	/// Inherits constants_class for its constants and sprite_color.
	/// </summary>
	class menu_class : constants_class
	{
		const int NUM_MENU_ITEMS = 4;

		Game1 parent;

		public RenderTarget2D screen;

		menu_item_class[] menu_item = new menu_item_class[NUM_MENU_ITEMS];

		int cur_item;

		Texture2D pixel_tex;
		public SpriteFont font;

		/// <summary>
		/// cur_color is a sprite_color index that cycles from 1 to 4; reload counts frames until
		/// the next change.
		/// </summary>
		int cur_color;
		int reload;

		/// <summary>
		/// Per pad, whether the stick or d-pad was already held last frame, so holding it moves the
		/// cursor only once.
		/// </summary>
		bool[] joystick_pressed = new bool[MAX_PLAYERS];

		public menu_class(GraphicsDevice graphicsDevice, Game1 p)
		{
            // 216 x 216 screen
			screen = new RenderTarget2D(graphicsDevice, MAINSCREEN_SIZE, MAINSCREEN_SIZE, false, SurfaceFormat.Color, DepthFormat.None);
			
			parent = p;

			cur_color = 0;

			cur_item = 0;

			reload = 0;
        }

		public void load_assets(ContentManager Content)
		{
            pixel_tex = parent.pixel_tex;
            font = parent.font;

            menu_item[(int)menu_item_enum.normal] = new menu_item_class("NORMAL", " JOURNEY TO THE\nMYSTERIOUS HEART\n  OF CROSSTOWN!");
            menu_item[(int)menu_item_enum.endless] = new menu_item_class("ENDLESS", "PLAY FOR A WHILE...\n   PLAY FOREVER!");
            menu_item[(int)menu_item_enum.buy] = new menu_item_class("BUY", "     PURCHASE\nTHE FULL VERSION OF\n    CROSSTOWN!");
            menu_item[(int)menu_item_enum.quit] = new menu_item_class("QUIT", "\nEXIT THE GAME");
        }

		/// <summary>
		/// Normal mode starts only if storage.load() returns true; otherwise the menu stays up.
		/// cur_item goes back to 0 for any choice, so the menu reopens on the first item.
		/// </summary>
		public void do_choice()
		{
			switch (cur_item)
			{
				case (int)menu_item_enum.normal:
					if (parent.maingame.storage.load())
					{
						parent.mode = mode_enum.normal;

						parent.maingame.textmode = true;
                    }
					break;

				case (int)menu_item_enum.endless:
					parent.mode = mode_enum.endless;
					break;

                case (int)menu_item_enum.buy:
                    parent.mode = mode_enum.buy;
                    break;

                case (int)menu_item_enum.quit:
                    parent.Exit();
                    break;
            }

			cur_item = 0;
		}

		public void update()
		{
			// No input is read while the window is inactive.
			if (!parent.IsActive)
				return;

			// Every pad is polled each frame; the keyboard counts as the first player's, so one
			// key press acts once.
			for (int n = 0; n < MAX_PLAYERS; n++)
			{
				// advance_pressed is set for the pad that chose, and starting_player records which
				// pad it was.
				if ((GamePad.GetState((PlayerIndex)n).Buttons.A == ButtonState.Pressed) || (Keyboard.GetState().IsKeyDown(Keys.Z) && n == 0))
				{
					parent.maingame.advance_pressed[n] = true;

					parent.maingame.starting_player = n;
					do_choice();
				}
				else if ((GamePad.GetState((PlayerIndex)n).ThumbSticks.Left.Y < -0.5f) || (GamePad.GetState((PlayerIndex)n).DPad.Down == ButtonState.Pressed) || (Keyboard.GetState().IsKeyDown(Keys.Down) && n == 0))
				{
					if (joystick_pressed[n] == false)
					{
						// Down adds 1. Outside trial mode, landing on 2 is stepped on to 3, so
						// going down from 1 reaches 3.
						cur_item++;
                        if (cur_item == 2 && !Guide.IsTrialMode) cur_item++; // skip buy option in full version
						parent.maingame.pause_sfx.cue();
					}
					joystick_pressed[n] = true;
				}
				else if ((GamePad.GetState((PlayerIndex)n).ThumbSticks.Left.Y > 0.5f) || (GamePad.GetState((PlayerIndex)n).DPad.Up == ButtonState.Pressed) || (Keyboard.GetState().IsKeyDown(Keys.Up) && n == 0))
				{
					if (joystick_pressed[n] == false)
					{
						// Adding 3 is one step up once reduced mod 4, and it keeps cur_item
						// non-negative. From 0 it gives 3. From 3 outside trial mode it gives 6,
						// stepped to 5, which reduces to 1, so 2 is skipped going up as well.
						cur_item += 3;
                        if (cur_item == 6 && !Guide.IsTrialMode) cur_item--; // skip buy option in full version
						parent.maingame.pause_sfx.cue();
					}
					joystick_pressed[n] = true;
				}
				else
					joystick_pressed[n] = false;
			}

			// Wraps the sums from the loop, which can pass 3 when more than one pad moves in a
			// frame; for example, 4 becomes 0.
			cur_item %= NUM_MENU_ITEMS;

			parent.maingame.pause_sfx.play();

			if (reload > 0)
				reload--;
			else
			{
				// With MAX_RELOAD at 5, the colour changes every sixth frame. Taking mod 4 and
				// then adding 1 maps 4 back to 1, so the indices run 1, 2, 3, 4 and never 0.
				reload = MAX_RELOAD;
				cur_color %= 4;
				cur_color++;
			}
		}

		/// <summary>
		/// Draws one item centred horizontally, and draws the description only for the highlighted
		/// item.
		/// </summary>
		public void draw_menu_item(int n, SpriteBatch spriteBatch)
		{
			Color c;
			int t;

			t = (screen.Width - (int)font.MeasureString(menu_item[n].name).X) / 2;

			// With a 216 screen and BLOCKSIZE 8, rows land at y = 116, 132, 148 and 164 for n = 0
			// to 3. Outside trial mode, the item at n = 3 moves up 16 to 148 to take the empty
			// slot.
			int tl = screen.Height / 2 + BLOCKSIZE * n * 2 + BLOCKSIZE;

            if (!Guide.IsTrialMode && n > 2)
                tl -= 2*BLOCKSIZE; // hacky - skip buy screen 

			if (n == cur_item)
				c = sprite_color(cur_color);
			else
				c = Color.White;

			spriteBatch.DrawString(font, menu_item[n].name, new Vector2(t, tl), c);

			if (n != cur_item)
				return;

			t = (screen.Width - (int)font.MeasureString(menu_item[n].description).X) / 2;
			// The description sits at a quarter of the height, y = 54, above the block row.
			tl = screen.Height / 4;
			spriteBatch.DrawString(font, menu_item[n].description, new Vector2(t, tl), Color.White);
		}

		void draw_other_menu_stuff(SpriteBatch spriteBatch)
		{
			Vector2 v;

			// draw tops where blocks should go
			for (int n = BLOCKSIZE; n < (screen.Width - BLOCKSIZE); n += BLOCKSIZE)
			{
				v = new Vector2(n, screen.Height / 2 - 2 * BLOCKSIZE);
				spriteBatch.Draw(parent.maingame.block_tex, v, sprite_color(5));
			}

			int t = (screen.Width - (int)font.MeasureString("PRESS A TO SELECT").X) / 2;
			int tl = screen.Height - 2 * BLOCKSIZE;
			spriteBatch.DrawString(font, "PRESS A TO SELECT", new Vector2(t, tl), Color.White);
			// Redraws the A in lime over the white text. The six spaces only line up with "PRESS "
			// if a space advances as far as a letter in this font.
			spriteBatch.DrawString(font, "      A", new Vector2(t, tl), Color.Lime);
		}

		public void draw(SpriteBatch spriteBatch)
		{
			// Fill screen black
			spriteBatch.GraphicsDevice.SetRenderTarget(screen);
			spriteBatch.GraphicsDevice.Clear(Color.Black);

			spriteBatch.Begin();

			for (int n = 0; n < NUM_MENU_ITEMS; n++)
                if (n != (int)menu_item_enum.buy || Guide.IsTrialMode) //  skip buy screen if not trial
				draw_menu_item(n, spriteBatch);

			draw_other_menu_stuff(spriteBatch);

			spriteBatch.End();

			// set render target back to window.
			spriteBatch.GraphicsDevice.SetRenderTarget(null);
		}
	}
}
