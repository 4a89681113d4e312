/*
 * Main creates the game, runs it, and disposes of it when Run returns through the using block.
 * constants_class gathers the sizes, limits and enums shared across the game, along with a
 * polar-to-screen conversion and two colour tables. Classes such as menu_class inherit it so they
 * can use these members unqualified.
 */
#region Using Statements
using System;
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
		static class Program
		{
			static void Main(string[] args)
			{
				using (Game1 game = new Game1())
				{
					game.Run();
				}
			}
		}

		public class constants_class 
		{
			// constants
			public const int PATTERNSIZE = 11;
			/// <summary>
			/// With PATTERNSIZE at 11, ARRAYSIZE is 21 and MAINSCREEN_SIZE is (21 + 6) * 8 = 216
			/// pixels, which is the menu's render target size.
			/// </summary>
			public const int ARRAYSIZE = 2 * PATTERNSIZE - 1;
			public const int BLOCKSIZE = 8;
			public const int MARGIN = 3;
			public const int MAINSCREEN_SIZE = (ARRAYSIZE + 2 * MARGIN) * BLOCKSIZE;

			public const int PLAY_WIDTH = ARRAYSIZE;
			public const int PLAY_HEIGHT = ARRAYSIZE;

			public const int FACE_RIGHT = 1;
			public const int FACE_DOWN = 2;
			public const int FACE_LEFT = 3;
			public const int FACE_UP = 4;
			/// <summary>
			/// dir values equal the FACE constants, 1 to 4, so an int facing value casts to dir
			/// directly.
			/// </summary>
			public enum dir { right = FACE_RIGHT, down = FACE_DOWN, left = FACE_LEFT, up = FACE_UP }

			public const int MAX_RELOAD = 5;
			public const int DWEEB_HIVE_RELOAD = 100;

			public const int WALL_STR = 4;

			public const int MAX_PLAYERS = 4;

			public const int MAX_EXPLOSIONS = 1000;
			public const int NUM_EXPLOSION_PIECES = 100;
			public const int MAX_EXPLOSION_LIFE = 20;

			public const int MAX_BULLETS = 1000;

			public const int MAX_MONSTERS = 200;

			public const int QREDS_TO_WIN = 4;

			public const int MAX_QREDS = 13;

			public const int MONSTER_TIMER_MAX = 180;

			public enum monster_enum
			{ neener, chom, dogdozer, tallephant, dweeb_hive, bounceback, splood, 
                gronk, guttersnipe, mulector, cemanx, aggrogator, zook, umbrellaman, 
                myzer, cobrapede, segment, dweeb, reaper, piggy2, }
			/// <summary>
			/// Must match the 20 members of monster_enum by hand; NUM_USABLE_MONSTERS then works
			/// out to 15.
			/// </summary>
			public const int NUM_MONSTER_TYPES = 20;
			public const int NEW_MTYPE_FREQ = 2;
			public const int NUM_USABLE_MONSTERS = (NUM_MONSTER_TYPES - 5);

			public const int NUM_POWERUP_TYPES = 3;
			public const int SAFEZONE = 3;

			public const int REAPER_TIMER_MAX = 60 * 60;

            public const int BOSSFIGHT_LEVEL = 40;

			public const int SNAKE_FREQ = 20;

			public const int NUM_BLOCKCOLORS = 10;
			public const int NEW_BLOCKCOLOR_FREQ = 4;

			public const int STARTING_LIVES = 3;
			public const int MAX_GRACE = 3 * 60;

            public const int WIN_POINTS = 100;
            public const int PK_POINTS = 100;

            public const int NUM_CHAPTERS = 41;

            public const int MAX_PAGES = 4;

            public const int MAX_TEXTLINE_WIDTH = 22; // number of chars wide to format a line for the text parser

            public const int TRIAL_END_LEVEL = 44;

			/// <summary>
			/// Takes a in degrees, measured clockwise from up, with y growing downward: a = 0 gives
			/// (0, -r) and a = 90 gives (r, about 0).
			/// </summary>
			public Vector2 pol2cart(double a, double r)
			{
				return new Vector2((float)(Math.Sin(a * Math.PI / 180.0) * r), (float)(-Math.Cos(a * Math.PI / 180.0) * r));
			}

			/// <summary>
			/// Any index outside 1 to 5, negatives included, falls to default and shares case 0,
			/// giving white.
			/// </summary>
			public Color sprite_color(int n)
			{
				switch (n)
				{
					default:
					case (0):
                        return Color.White;
					case (1):
                        return new Color(64, 64, 255);
					case (2):
						return Color.Yellow;
					case (3):
						return Color.Lime;
					case (4):
						return Color.Red;
					case (5):
						return Color.Gray;
				}
			}

			/// <summary>
			/// Ten colours for indices 0 to 9, matching NUM_BLOCKCOLORS. Any other index gives
			/// gray, the same as index 0.
			/// </summary>
			public Color block_color(int n)
			{
				switch (n)
				{
					default:
					case (0):
						return Color.Gray;
					case (1):
						return Color.Olive;
					case (2):
						return Color.Maroon;
					case (3):
						return Color.Chocolate;
					case (4):
						return Color.Purple;
					case (5):
						return Color.DarkSeaGreen;
					case (6):
						return Color.Sienna;
					case (7):
						return Color.OliveDrab;
					case (8):
						return Color.DarkOrchid;
					case (9):
						return Color.DarkSlateBlue;
				}
			}
		}
}
