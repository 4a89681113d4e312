/*
 * Runs one play session of a grid maze game: it owns fixed pools of players, monsters, bullets,
 * qreds, explosions and implosions, builds a four-way mirrored random maze for each level, and
 * drives per-frame logic and drawing. update is called once per frame. It starts the session on
 * its first call, hands control to the text screen while textmode is set, and builds the maze once
 * after next_level raises new_level. It then runs pause, join and quit input, the win or boss
 * check, every pooled object's move, and the spawn timers. Players, qreds and monsters are
 * requested through new_implosion, whose type argument is below zero for a player, zero for a qred
 * and a monster type plus one otherwise. draw renders the text screen or the game into the screen
 * render target.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace crosstown
{
	public class maingame_class : constants_class
	{
		// textures
		public Texture2D block_tex;
		public Texture2D player_tex;
		public Texture2D pixel_tex;
		public Texture2D piggy1_tex;
		public Texture2D monsters_tex;
		public Texture2D qred_tex;
		public Texture2D powerups_tex;
		public Texture2D heartframe_tex;
		public Texture2D press_start_tex;
		public Texture2D AY_buttons_tex;
		public Texture2D back_button_tex;

		// font
		public SpriteFont font;
		
		// audio
		public sfx_class shoot_sfx;
		public sfx_class drill_sfx;
		public sfx_class explode_sfx;
		public sfx_class implode_sfx;
		public sfx_class gameover_sfx;
		public sfx_class pause_sfx;
		public sfx_class qred_sfx;
		public sfx_class wallbreak_sfx;
		public sfx_class reaper_deployed_sfx;

		public sfx_class[] monster_sfx = new sfx_class[NUM_MONSTER_TYPES];
		public sfx_class greetings_sfx;
		public sfx_class win1_sfx;
		public sfx_class win2_sfx;
		public sfx_class[] powerup_sfx = new sfx_class[NUM_POWERUP_TYPES];

		public Song music;

		// other game data
		public textscreen_class textscreen;
		/// <summary>
		/// Maze cells indexed [x, y]; a value above zero is a wall (draw_maze and new_implosion
		/// test &gt; 0), and new_maze writes WALL_STR for walls and 0 for open cells.
		/// </summary>
		public int[,] blocks = new int[ARRAYSIZE, ARRAYSIZE];
		/// <summary>
		/// Per-frame highlight marks: draw_maze draws a marked wall white and then clears every
		/// mark, so a mark only shows if it is set again before each draw.
		/// </summary>
		public bool[,] drilled = new bool[ARRAYSIZE, ARRAYSIZE];

		public int num_players;
		public player_class[] player = new player_class[MAX_PLAYERS];
		
		/// <summary>
		/// Raised by next_level and consumed by update, which builds the maze on the first non-text
		/// frame after it is set.
		/// </summary>
		public bool new_level;

		public explosion_class[] explosion = new explosion_class[MAX_EXPLOSIONS];
		public implosion_class[] implosion = new implosion_class[MAX_EXPLOSIONS];

		public bullet_class[] bullet = new bullet_class[MAX_BULLETS];

		public monster_class[] monster = new monster_class[MAX_MONSTERS];
		/// <summary>
		/// Frames left until the next reaper; reset to REAPER_TIMER_MAX by next_level,
		/// reaper_timer_check and clear_reapers, and shown as TIME in draw_hud.
		/// </summary>
		private int reaper_timer;
		private int monster_timer;
		/// <summary>
		/// Cycles 0..3; implode_monster passes it plus one, so monster colours run 1..4 in turn
		/// from a random start picked by next_level.
		/// </summary>
		public int next_monster_color;

		/// <summary>
		/// 0 is normal play, 1 runs piggy1 each frame, 2 runs piggy_win_check; update switches on
		/// exactly these values.
		/// </summary>
		public int bossfight;

		public qred_class[] qred = new qred_class[MAX_QREDS];

		/// <summary>
		/// Set by new_maze to 2 + 2 * num_players; join_check also adds two qred implosions when a
		/// player joins mid-level.
		/// </summary>
		public int max_qreds_onscreen;

		/// <summary>
		/// A qred that is never placed on the maze; update calls its shine() every frame, and its
		/// colour tints the HUD qreds and the PAUSED and GAME OVER text.
		/// </summary>
		public qred_class hud_qreds_color;
		
		public System.Random random;
		/// <summary>
		/// 0 means no winner yet; otherwise a player index plus one, or a monster slot plus one
		/// during the piggy phase.
		/// </summary>
		public int winner;

		public int level;
		public bool gameover;
		public bool paused;
		public bool started;
		/// <summary>
		/// Index of the player activated by start; it must be a valid player index before the first
		/// update.
		/// </summary>
		public int starting_player;
		public bool textmode;
		/// <summary>
		/// Cleared by next_level; if it is still false when the next level begins in normal mode,
		/// the finished level is marked skippable.
		/// </summary>
		public bool died_on_level;

		public RenderTarget2D screen;

		// input
		public bool[] pause_pressed = new bool[MAX_PLAYERS];
		public bool[] advance_pressed = new bool[MAX_PLAYERS];

		// monster variables
		public int[] monster_points = new int[NUM_MONSTER_TYPES];
		/// <summary>
		/// One list per level, indexed by level minus one (levels 1..40); implode_monster picks
		/// uniformly from the list of the current level.
		/// </summary>
		public List<monster_enum>[] monster_list = new List<monster_enum>[40];
		bool can_join;

		/// <summary>
		/// Starts as every usable monster type in enum order; in endless mode it is partly shuffled
		/// per game and read from the front as levels rise.
		/// </summary>
		public List<monster_enum> endless_monsters = new List<monster_enum>();
		/// <summary>
		/// Indexed directly by level number, so slot 0 is never set true by next_level; loaded and
		/// saved state are handled by storage.
		/// </summary>
		public bool[] level_skippable = new bool[41];

		public storage_class storage;

		public piggy1_class piggy1;

		public Game1 parent;

		/// <summary>
		/// Allocates every pooled object up front so that play never creates new objects; the
		/// render target is MAINSCREEN_SIZE square with no depth buffer.
		/// </summary>
		public maingame_class(GraphicsDevice graphicsDevice, Game1 p)
		{
			parent = p;

			started = false;
			
			screen = new RenderTarget2D(graphicsDevice, MAINSCREEN_SIZE, MAINSCREEN_SIZE, false, SurfaceFormat.Color, DepthFormat.None);
		
			random = new System.Random();

			textscreen = new textscreen_class(this);
			storage = new storage_class(this);
			

			for (int n = 0; n < 41; ++n)
				level_skippable[n] = false;

			// init players
			for (int n = 0; n < MAX_PLAYERS; ++n)
			{
				player[n] = new player_class(this, n);
			}

			// init monsters
			for (int n = 0; n < MAX_MONSTERS; ++n)
			{
				monster[n] = new monster_class(this);
			}

			// init explosions
			for (int n = 0; n < MAX_EXPLOSIONS; ++n)
			{
				explosion[n] = new explosion_class(this);
                implosion[n] = new implosion_class(this);
			}

			// init bullets
			for (int n = 0; n < MAX_BULLETS; ++n)
			{
				bullet[n] = new bullet_class(this);
			}

			// init qreds
			for (int n = 0; n < MAX_QREDS; ++n)
			{
				qred[n] = new qred_class(this);
			}
			// x of -8 keeps this qred away from every maze cell; visible is set so that its
			// shine() animates.
			hud_qreds_color = new qred_class(this);
			hud_qreds_color.x = -8;
			hud_qreds_color.visible = true;

			// brilliantly set the monster_points variable!
			set_monster_points();

			// Must run before the first level starts, because implode_monster reads monster_list.
			set_level_monsters();

			piggy1 = new piggy1_class(this);

			// Fills endless_monsters with types 0 up to NUM_USABLE_MONSTERS - 1;
			// shuffle_endless_monsters later reorders part of it.
			for (int n = 0; n < NUM_USABLE_MONSTERS; ++n)
				endless_monsters.Add((monster_enum)n);
		}

		/// <summary>
		/// The texture and sound paths are content names relative to the ContentManager root;
		/// pixel_tex and font are shared with parent, so parent must have loaded them before this
		/// is called.
		/// </summary>
		public void load_assets(ContentManager Content)
		{
			block_tex = Content.Load<Texture2D>("art/block");
			player_tex = Content.Load<Texture2D>("art/guy");
			monsters_tex = Content.Load<Texture2D>("art/monsters");
			qred_tex = Content.Load<Texture2D>("art/qred");
			powerups_tex = Content.Load<Texture2D>("art/powerups");
			piggy1_tex = Content.Load<Texture2D>("art/piggy");

			heartframe_tex = Content.Load<Texture2D>("art/heartframe");
			press_start_tex = Content.Load<Texture2D>("art/press_start");
			AY_buttons_tex = Content.Load<Texture2D>("art/AY buttons");
			back_button_tex = Content.Load<Texture2D>("art/back_button");

			pixel_tex = parent.pixel_tex;

			font = parent.font;

			shoot_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/shoot"));
			drill_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/drill"));
			explode_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/explode"));
            implode_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/implode"));
			gameover_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/gameover"));
			pause_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/pause"));
			qred_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/qred"));
			wallbreak_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/wallbreak"));
			reaper_deployed_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/reaper_deployed"));

			// Slots 0..19 are filled in this order, and play_sounds calls play() on every one of
			// the NUM_MONSTER_TYPES slots each frame.
			monster_sfx[0] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/neener"));
			monster_sfx[1] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/chom"));
			monster_sfx[2] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/dogdozer"));
			monster_sfx[3] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/tallephant"));
			monster_sfx[4] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/dweeb hive"));
			monster_sfx[5] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/bounceback"));
			monster_sfx[6] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/splood"));
			monster_sfx[7] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/gronk"));
			monster_sfx[8] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/guttersnipe"));
			monster_sfx[9] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/mulector"));
			monster_sfx[10] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/cemanx"));
			monster_sfx[11] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/aggrogator"));
			monster_sfx[12] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/zook"));
			monster_sfx[13] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/umbrellaman"));
			monster_sfx[14] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/myzer"));
			monster_sfx[15] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/cobrapede"));
			monster_sfx[16] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/cobrapede"));
			monster_sfx[17] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/dweeb"));
			monster_sfx[18] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/reaper"));
			monster_sfx[19] = new sfx_class(Content.Load<SoundEffect>("sfx/monsters/piggy2"));

			greetings_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/greetings"));
			win1_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/win1"));
			win2_sfx = new sfx_class(Content.Load<SoundEffect>("sfx/win2"));

			powerup_sfx[0] = new sfx_class(Content.Load<SoundEffect>("sfx/powerups/shoes"));
			powerup_sfx[1] = new sfx_class(Content.Load<SoundEffect>("sfx/powerups/powerdrill"));
			powerup_sfx[2] = new sfx_class(Content.Load<SoundEffect>("sfx/powerups/rapidgun"));

			music = Content.Load<Song>("sfx/lockbox8bit");
			// The song plays once per MediaPlayer.Play call instead of looping, at half volume.
			MediaPlayer.IsRepeating = false;
			MediaPlayer.Volume = 0.5f;

			textscreen.load_assets(Content);
		}

		/// <summary>
		/// Score table indexed by monster type; any type not assigned here keeps the int default of
		/// 0.
		/// </summary>
		private void set_monster_points()
		{
			monster_points[(int)monster_enum.neener] = 1;
			monster_points[(int)monster_enum.dweeb] = 1;
			monster_points[(int)monster_enum.chom] = 2;
			monster_points[(int)monster_enum.dweeb_hive] = 3;
			monster_points[(int)monster_enum.aggrogator] = 4;
			monster_points[(int)monster_enum.dogdozer] = 5;
			monster_points[(int)monster_enum.cemanx] = 5;
			monster_points[(int)monster_enum.tallephant] = 6;
			monster_points[(int)monster_enum.zook] = 6;
			monster_points[(int)monster_enum.umbrellaman] = 7;
			monster_points[(int)monster_enum.splood] = 7;
			monster_points[(int)monster_enum.bounceback] = 8;
			monster_points[(int)monster_enum.guttersnipe] = 9;
			monster_points[(int)monster_enum.mulector] = 10;
			monster_points[(int)monster_enum.gronk] = 0;
			monster_points[(int)monster_enum.myzer] = 11;

			// we won't count the piggy in score-stuff!
			monster_points[(int)monster_enum.piggy2] = 0;
		}

		/// <summary>
		/// Builds the monster roster for each 1-based level: each switch adds one type to every
		/// level named in its cases, so a type appears at most once per list and lists keep switch
		/// order. Level 1 matches no case and stays empty, while level 39 matches all fifteen.
		/// Example: level 3 gets neener then chom, so a monster spawn there is a 50/50 pick between
		/// them.
		/// </summary>
		private void set_level_monsters()
		{
			for (int n = 0; n < 40; ++n)
			{
				monster_list[n] = new List<monster_enum>();

				switch (n + 1)
				{
					case 2:
					case 3:
					case 5:
					case 9:
					case 11:
					case 12:
					case 17:
					case 19:
					case 20:
					case 22:
					case 30:
					case 31:
					case 36:
					case 39:
						monster_list[n].Add(monster_enum.neener);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 3:
					case 4:
					case 6:
					case 7:
					case 8:
					case 11:
					case 13:
					case 18:
					case 19:
					case 21:
					case 23:
					case 31:
					case 34:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.chom);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 5:
					case 6:
					case 7:
					case 12:
					case 13:
					case 14:
					case 15:
					case 19:
					case 21:
					case 25:
					case 39:
						monster_list[n].Add(monster_enum.aggrogator);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 7:
					case 8:
					case 13:
					case 18:
					case 19:
					case 20:
					case 21:
					case 22:
					case 23:
					case 26:
					case 28:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.dweeb_hive);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 16:
					case 18:
					case 19:
					case 23:
					case 24:
					case 32:
					case 35:
					case 37:
					case 39:
						monster_list[n].Add(monster_enum.dogdozer);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 10:
					case 13:
					case 16:
					case 17:
					case 19:
					case 24:
					case 32:
					case 39:
						monster_list[n].Add(monster_enum.cemanx);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 14:
					case 15:
					case 16:
					case 18:
					case 19:
					case 21:
					case 24:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.tallephant);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 15:
					case 16:
					case 17:
					case 19:
					case 21:
					case 24:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.zook);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 22:
					case 23:
					case 24:
					case 26:
					case 28:
					case 30:
					case 34:
					case 38:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.umbrellaman);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 25:
					case 26:
					case 28:
					case 30:
					case 34:
					case 38:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.splood);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 27:
					case 28:
					case 29:
					case 30:
					case 35:
					case 36:
					case 37:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.bounceback);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 29:
					case 30:
					case 36:
					case 38:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.guttersnipe);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 31:
					case 32:
					case 37:
					case 39:
					case 40:
						monster_list[n].Add(monster_enum.mulector);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 33:
					case 34:
					case 36:
					case 39:
						monster_list[n].Add(monster_enum.gronk);
						break;
					default:
						break;
				}

				switch (n + 1)
				{
					case 35:
					case 36:
					case 37:
					case 38:
					case 39:
						monster_list[n].Add(monster_enum.myzer);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Swaps each index from 2 up to cobrapede - 1 with a random index in that same range, so
		/// entries 0 and 1 keep their place and cobrapede and later types are never moved into the
		/// front.
		/// </summary>
		public void shuffle_endless_monsters()
		{
			monster_enum temp;
			int n, m;
			for (n = 2; n < (int)monster_enum.cobrapede; ++n)
			{
				// Random.Next's upper bound is exclusive, so m stays in 2..cobrapede - 1.
				m = random.Next(2, (int)monster_enum.cobrapede);
				temp = endless_monsters[n];
				endless_monsters[n] = endless_monsters[m];
				endless_monsters[m] = temp;
			}
		}


		/// <summary>
		/// Called by update on the first active frame; activating the starting player first makes
		/// the num_players count of 1 match the active set.
		/// </summary>
		public void start()
		{
			started = true;


			player[starting_player].activate();
			num_players = 1;

			new_game();
		}


		/// <summary>
		/// Resets level to 0 so that next_level lifts it to 1. can_join is set after next_level
		/// because next_level clears it; in normal mode this is the only place that reopens joining
		/// besides game over.
		/// </summary>
		public void new_game()
		{
			bossfight = 0;
			level = 0;
			gameover = false;
			paused = false;

			if (parent.mode == mode_enum.endless)
				shuffle_endless_monsters();
			
			next_level();
			can_join = true;
		}


		/// <summary>
		/// Builds one quadrant of PATTERNSIZE square cells and mirrors it into the full ARRAYSIZE
		/// grid, then requests qreds, an optional cobrapede, monsters and active players, and
		/// restarts the monster timer.
		/// </summary>
		public void new_maze()
		{
			int x, y;

			for (x = 0; x < PATTERNSIZE; x++)
			{
				for (y = 0; y < PATTERNSIZE; y++)
				{
					// Cells with both coordinates even become wall posts and every other cell in
					// the pattern starts open; all drill marks are cleared too.
					if (x % 2 != 0 || y % 2 != 0)
						blocks[x, y] = 0;
					else
						blocks[x, y] = WALL_STR;
					drilled[x, y] = false;
				}
			}

			blocks[1, 0] = WALL_STR; // really, need this for very specific 5-block layouts with square in upper left
			blocks[0, 1] = WALL_STR; // same as above
			bool breakout;
			for (y = 0; y < PATTERNSIZE; y += 2)
			{
				for (x = 0; x < PATTERNSIZE; x += 2)
				{
					// Each post grows one wall into a random orthogonal neighbour; a direction
					// that would leave the pattern sets breakout false and the loop draws again,
					// so every post gets exactly one extension. Example: the post at (0,0) can
					// only extend right or down.
					breakout = false;
					while (!breakout)
					{
						breakout = true;
						switch (random.Next(4))
						{
							case 0:
								if (x < PATTERNSIZE - 1)
									blocks[x + 1, y] = WALL_STR;
								else
									breakout = false;
								break;
							case 1:
								if (y < PATTERNSIZE - 1)
									blocks[x, y + 1] = WALL_STR;
								else
									breakout = false;
								break;
							case 2:
								if (x > 0)
									blocks[x - 1, y] = WALL_STR;
								else
									breakout = false;
								break;
							case 3:
								if (y > 0)
									blocks[x, y - 1] = WALL_STR;
								else
									breakout = false;
								break;
						}
					}
				}
			}

			// First copies the pattern columns to the mirrored columns on the right, then copies
			// every full-width row to the mirrored rows at the bottom, so all four quadrants
			// match.
			for (y = 0; y < PATTERNSIZE; y++)
				for (x = 0; x < PATTERNSIZE; x++)
					blocks[ARRAYSIZE - 1 - x, y] = blocks[x, y];
			for (y = 0; y < PATTERNSIZE; y++)
				for (x = 0; x < ARRAYSIZE; x++)
					blocks[x, ARRAYSIZE - 1 - y] = blocks[x, y];


			// Example: with two players, six qred implosions are requested.
			max_qreds_onscreen = 2 + num_players * 2;

			for (x = 0; x < max_qreds_onscreen; ++x)
				new_implosion(0);

			// A cobrapede is placed in the centre on levels 20 and 40 (and every twentieth endless
			// level), but never once the boss fight is active.
			if ((level % SNAKE_FREQ == 0) && (bossfight < 1))
				new_monster(11, 11, (int)monster_enum.cobrapede, 0);

			// Requests one monster per level number, e.g. five on level 5; in normal mode
			// implode_monster returns early on level 1, so that level starts empty.
			for (x = 0; x < level; ++x)
				implode_monster();

			// Overwrites the 0 that next_level stored, so the first timed monster comes a full
			// MONSTER_TIMER_MAX frames after the maze is built.
			monster_timer = MONSTER_TIMER_MAX;

			winner = 0;

			for (x = 0; x < MAX_PLAYERS; ++x)
			{
				if (player[x].active)
					implode_player(x);
			}
			
			if (bossfight > 0)
				piggy1.start();
		}

		public void implode_player(int n)
		{
			// Player n is encoded as type -n - 1 with colour n + 1; player 0 gives type -1 and
			// colour 1, keeping the type below zero for every player.
			new_implosion((int)player[n].startpos.X, (int)player[n].startpos.Y, -n - 1, n + 1);
		}

		/// <summary>
		/// Takes the first slot whose visible is false; if every slot is in use the request is
		/// dropped without notice. The same pattern is used for implosions, bullets, monsters and
		/// qreds.
		/// </summary>
		public void new_explosion(int x, int y, int t)
		{
			// find an open slot in explosion
			int n;
			for (n = 0; n < MAX_EXPLOSIONS; n++)
			{
				if (!explosion[n].visible)
					break;
			}
			if (n == MAX_EXPLOSIONS) return; // return if not found
			explosion[n].start(x, y, t);
		}

		public void new_implosion(int x, int y, int t, int c)
		{
			// find an open slot in implosion
			int n;
			for (n = 0; n < MAX_EXPLOSIONS; n++)
			{
				if (!implosion[n].visible)
					break;
			}
			if (n == MAX_EXPLOSIONS) return; // return if not found
			implosion[n].start(x, y, t, c);
		}

		/// <summary>
		/// Picks a random cell with both coordinates in 3..17, since Next(15) yields 0..14. For
		/// type 0 (qred) it keeps redrawing until the cell holds no visible qred, no visible
		/// implosion, no wall and no piggy1 hit; other types accept the first draw.
		/// </summary>
		public void new_implosion(int t, int c)
		{
			int x, y;

			x = random.Next(15) + 3;
			y = random.Next(15) + 3;

			if (t == 0)
			{
				bool restart;
				do
				{
					x = random.Next(15) + 3;
					y = random.Next(15) + 3;
					restart = false;
					for (int n = 0; n < MAX_QREDS; ++n)
						if(qred[n].visible && qred[n].x == x && qred[n].y == y)
							restart = true;
					for (int n = 0; n < MAX_EXPLOSIONS; ++n)
						if (implosion[n].visible && implosion[n].x == x && implosion[n].y == y)
							restart = true;
					if (blocks[x, y] > 0 || piggy1.hit_check(x,y))
						restart = true;
				} while (restart);
			}

			new_implosion(x, y, t, c);
		}

		public void new_implosion(int t)
		{
			new_implosion(t, 0);
		}

		public void new_bullet(int x, int y, int f, int o)
		{

			// find an open slot in bullet
			int n;
			for (n = 0; n < MAX_BULLETS; n++)
			{
				if (!bullet[n].visible)
					break;
			}
			if (n == MAX_BULLETS) return; // return if not found
			bullet[n].start(x, y, f, o);
		}

		public void new_player(int x, int y, int c)
		{
			// we've only got four players
			player[c - 1].start();
		}

		public void new_monster(int x, int y, int t, int c)
		{
			// find an open slot in monster
			int n;
			for (n = 0; n < MAX_MONSTERS; n++)
			{
				if (!monster[n].visible)
					break;
			}
			if (n == MAX_MONSTERS) return; // return if not found
			// Clears any wall under the new monster so that it never starts inside a block.
			monster[n].start(x, y, t, c);
			if(blocks[x,y] > 0)
				blocks[x, y] = 0;
		}

		public void new_qred(int x, int y)
		{
			// find an open slot in qred
			int n;
			for (n = 0; n < MAX_QREDS; n++)
			{
				if (!qred[n].visible)
					break;
			}
			if (n == MAX_QREDS) return; // return if not found
			qred[n].start(x, y);
		}


		public void implode_monster(int t)
		{
			// Passes the monster type plus one, so type 0 still gives a positive implosion type,
			// and uses the rotating colour before advancing it.
			new_implosion(t + 1, next_monster_color + 1);
			next_monster_color = (next_monster_color + 1) % 4;
		}
		private void implode_monster(monster_enum t)
		{
			implode_monster((int)t);
		}

		/// <summary>
		/// Endless mode widens the pool of candidate types by one every NEW_MTYPE_FREQ levels,
		/// capped at cobrapede, and picks from the front of endless_monsters. Normal mode picks
		/// uniformly from the list for the current level.
		/// </summary>
		public void implode_monster()
		{
			int t;
			if (parent.mode == mode_enum.endless)
			{
				// need to find the max we can generate right now
				t = (level / NEW_MTYPE_FREQ) + 1;
				if (t > (int)monster_enum.cobrapede)
					t = (int)monster_enum.cobrapede;
				implode_monster(endless_monsters[random.Next(t)]);
			}
			else
			{
				// The level 1 list is empty, and indexing it would throw, so no monster is
				// requested there.
				if (level < 2)
				{
					return;
				}
				t = monster_list[level - 1].Count;
				implode_monster(monster_list[level - 1][random.Next(t)]);
			}
		}

		/// <summary>
		/// Decrements once per unpaused frame while there is no winner; on reaching zero it
		/// requests a monster and reloads, using half the delay during a boss fight.
		/// </summary>
		public void monster_timer_check()
		{
			if (gameover) return;
			monster_timer--;
			if (monster_timer > 0) return;
			implode_monster();
			if (bossfight == 0)
				monster_timer = MONSTER_TIMER_MAX;
			else
				monster_timer = MONSTER_TIMER_MAX / 2;
		}

		public void reaper_timer_check()
		{
			if (gameover) return;
			reaper_timer--;
			if (reaper_timer > 0) return;
			// When the timer runs out a reaper (its type plus one) is imploded in colour 6 and the
			// countdown restarts; clear_reapers resets it too.
			new_implosion((int)monster_enum.reaper + 1, 6);
			reaper_timer = REAPER_TIMER_MAX;
			reaper_deployed_sfx.cue();
		}

		public void clear_reapers()
		{
			// Every visible reaper is made to hurt itself, and the countdown restarts.
			for (int n = 0; n < MAX_MONSTERS; ++n)
				if (monster[n].type == (int)monster_enum.reaper && monster[n].visible)
					monster[n].hurt(monster[n]);
			reaper_timer = REAPER_TIMER_MAX;
		}

		/// <summary>
		/// Called once per update, including while paused, after the game logic that cues the
		/// sounds; every effect field and array slot gets a play() call.
		/// </summary>
		public void play_sounds()
		{
			shoot_sfx.play();
			drill_sfx.play();
			explode_sfx.play();
			implode_sfx.play();
			gameover_sfx.play();
			pause_sfx.play();
			qred_sfx.play();
			wallbreak_sfx.play();
			reaper_deployed_sfx.play();
			win1_sfx.play();
			win2_sfx.play();
			for (int n = 0; n < NUM_MONSTER_TYPES; ++n)
				monster_sfx[n].play();
			for (int n = 0; n < NUM_POWERUP_TYPES; ++n)
				powerup_sfx[n].play();
		}

		/// <summary>
		/// Once a winner is set, only that player keeps moving here, because update stops calling
		/// the other players' move while winner is non-zero.
		/// </summary>
		public void winner_check()
		{
			int n;
			if (winner > 0)
			{
				player[winner - 1].move();
			}
			else
				for (n = 0; n < MAX_PLAYERS; ++n)
				{
					// Exact equality: a player must hold exactly QREDS_TO_WIN qreds, and the win
					// adds WIN_POINTS to the score once, because winner is then non-zero.
					if (player[n].qreds == QREDS_TO_WIN)
					{
						player[n].score += WIN_POINTS;
						winner = n + 1;
						win1_sfx.cue();
					}
				}
		}

		public void piggy_win_check()
		{
			int n;
			if (winner > 0)
			{
				// In the piggy phase winner stores a monster slot plus one.
				monster[winner - 1].move();
			}
			else
				for (n = 0; n < MAX_MONSTERS; ++n)
				{
					// Only a piggy2 monster holding exactly QREDS_TO_WIN qreds can win this phase.
					if (monster[n].type == (int)monster_enum.piggy2 && monster[n].qreds == QREDS_TO_WIN)
					{
						winner = n + 1;
						win1_sfx.cue();
					}
				}
		}

		public void bossfight_level_check()
		{
			if (level == BOSSFIGHT_LEVEL)
				bossfight = 1;
		}

		/// <summary>
		/// Hides every pooled object and clears the qred counts, so leftovers never carry into the
		/// next maze. It records skippability for the level just finished, then advances level.
		/// Endless mode returns before the boss check and the text screen, so update builds the
		/// next maze on the very next frame.
		/// </summary>
		public void next_level()
		{
			int n;
			for (n = 0; n < MAX_PLAYERS; ++n)
			{
				player[n].visible = false;
				player[n].qreds = 0;
			}
			for (n = 0; n < MAX_MONSTERS; ++n)
			{
				monster[n].visible = false;
				monster[n].qreds = 0;
			}
			for (n = 0; n < MAX_EXPLOSIONS; ++n)
			{
				explosion[n].visible = false;
				implosion[n].visible = false;
			}
			for (n = 0; n < MAX_BULLETS; ++n)
			{
				bullet[n].visible = false;
			}
			for (n = 0; n < MAX_QREDS; ++n)
			{
				qred[n].visible = false;
			}

			// level > 0 excludes the call made by new_game, where no level has been played yet.
			if (level > 0 && !died_on_level && parent.mode == mode_enum.normal)
				level_skippable[level] = true;

			reaper_timer = REAPER_TIMER_MAX;
            monster_timer = 0;
            next_monster_color = random.Next(4);
			level++;
			new_level = true;
			died_on_level = false;
			can_join = false;

			if (parent.mode == mode_enum.endless)
				return;

			bossfight_level_check();

			textmode = true;
		}

		/// <summary>
		/// Joining is allowed when can_join is set (the first level of a normal game), at game
		/// over, or at any time in endless mode. Start on pad n, or Z on the keyboard for player 0,
		/// activates that player.
		/// </summary>
		public void join_check()
		{
			if (!can_join && !gameover && parent.mode != mode_enum.endless)
				return;

			bool restart_level = false;

			for(int n = 0; n < MAX_PLAYERS; ++n)
			{
				if(!player[n].active)
				{
					bool start = false;
					if (GamePad.GetState((PlayerIndex)n).Buttons.Start == ButtonState.Pressed)
						start = true;
					else if(Keyboard.GetState().IsKeyDown(Keys.Z) && n == 0)
						start = true;

					if(start)
					{
						player[n].activate();
						pause_pressed[n] = true;
						num_players++;
						// A mid-game join brings in the player plus two extra qreds, matching the
						// 2 + 2 * num_players rule that new_maze uses.
						if (!gameover)
						{
							implode_player(n);
							new_implosion(0);
							new_implosion(0);
						}
						else
							restart_level = true;
					}
				}
			}
			// Pressing Start at game over does not resume play; it returns to the title with the
			// new player already activated.
			if (restart_level && gameover)
			{
				return_to_title();
			}
		}

		/// <summary>
		/// Resets all players and leaves the session unstarted, so the next update in game mode
		/// will call start again. Progress is saved only in normal mode.
		/// </summary>
		public void return_to_title()
		{
			for (int n = 0; n < MAX_PLAYERS; ++n)
				player[n].reset();
			gameover = false;
            started = false;
			textmode = false;

			if (parent.mode == mode_enum.normal)
				storage.save();

            parent.mode = mode_enum.title;
		}

		/// <summary>
		/// Recounts num_players from the active flags each frame; the local gameover shadows the
		/// field, and comparing it with this.gameover cues the sound only on the frame the game
		/// becomes over.
		/// </summary>
		public void gameover_check()
		{
			bool gameover = true;
			num_players = 0;
			for (int n = 0; n < MAX_PLAYERS; ++n)
			{
				if (player[n].active)
				{
					gameover = false;
					num_players++;
				}
			}
			if (gameover && (!this.gameover))
				gameover_sfx.cue();

			this.gameover = gameover;
		}

		/// <summary>
		/// Back on any pad or Escape returns to the title, but only while paused or at game over.
		/// </summary>
		public void quit_check()
		{
			bool quit;
			if (!(paused || gameover)) return;
			quit = false;

			for (int n = 0; n < MAX_PLAYERS; ++n)
			{
				if (GamePad.GetState((PlayerIndex)n).Buttons.Back == ButtonState.Pressed)
					quit = true;
			}
			if (Keyboard.GetState().IsKeyDown(Keys.Escape))
				quit = true;
			if (quit)
			{
				return_to_title();
			}
		}

		/// <summary>
		/// Toggles pause on a fresh Start press from any active player; Enter counts as Start for
		/// every active player. While paused, vibration on all pads is set to zero every frame.
		/// </summary>
		public void pause_check()
		{
			bool pause = false;
			for (int n = 0; n < MAX_PLAYERS; ++n)
			{

				if (paused)
				{
					GamePad.SetVibration((PlayerIndex)n, 0.0f, 0.0f);
				}
				if (!player[n].active) continue;
				if (GamePad.GetState((PlayerIndex)n).Buttons.Start == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Enter))
				{
					if (!pause_pressed[n])
					{
						pause = true;
					}
					pause_pressed[n] = true;
				}
				else
					pause_pressed[n] = false;
			}
			if (pause)
			{
				paused = !paused;
				pause_sfx.cue();
			}
		}

		/// <summary>
		/// The order matters: the text screen blocks everything else, the maze is built before
		/// input runs, and the win and boss checks run before movement so that a new winner freezes
		/// players, monsters, bullets and timers on the same frame. Explosions, implosions and qred
		/// shine keep animating after a win.
		/// </summary>
		public void update()
		{
			int n;

			if (!parent.IsActive) return;

			if (!started)
				start();

			if (textmode)
			{
				textscreen.update();
				return;
			}

			if (new_level)
			{
				new_maze();

				new_level = false;
			}

			pause_check();
			join_check();
			quit_check();

			if (!paused && parent.IsActive)
			{
				// Runs the check that matches the bossfight value; at 0 the player win check runs
				// every unpaused frame.
				switch (bossfight)
				{
					case 0:
						winner_check();
						break;
					case 1:
						piggy1.move();
						break;
					case 2:
						piggy_win_check();
						break;
				}

				for (n = 0; n < MAX_EXPLOSIONS; ++n)
				{
					explosion[n].move();
					implosion[n].move();
				}

				for (n = 0; n < MAX_QREDS; ++n)
				{
					qred[n].shine();
				}

				if (winner == 0)
				{
					for (n = 0; n < MAX_PLAYERS; ++n)
					{
						player[n].move();
					}

					for (n = 0; n < MAX_MONSTERS; ++n)
					{
						monster[n].move();
					}

					for (n = 0; n < MAX_BULLETS; ++n)
					{
						bullet[n].move();
					}

					monster_timer_check();
					reaper_timer_check();
				}

				gameover_check();

			}

			play_sounds();

			hud_qreds_color.shine();
		}

		/// <summary>
		/// Draws a translucent qred at double size over any sprite that holds at least one qred.
		/// Grid cells are 8 pixels with a 3-cell border, and a half-step sprite is moved 4 pixels
		/// toward its facing. Example: a sprite at cell (0,0) gets pos (24,24), and with origin
		/// (4,4) it is drawn centred on (28,28).
		/// </summary>
		public void draw_shield(SpriteBatch spriteBatch, sprite_class s)
		{
			if (s.qreds < 1)
				return;
			Vector2 pos = new Vector2((s.x + 3) * 8, (s.y + 3) * 8);
			Vector2 orgn = new Vector2(4, 4);
			if (s.halfstep)
			{
				switch (s.facing)
				{
					case (int)dir.right:
						pos.X += 4;
						break;
					case (int)dir.down:
						pos.Y += 4;
						break;
					case (int)dir.left:
						pos.X -= 4;
						break;
					case (int)dir.up:
						pos.Y -= 4;
						break;
				}
			}

			spriteBatch.Draw(qred_tex, pos + orgn, null, new Color(Color.White, 0.75f),
				0, orgn, 2, SpriteEffects.None, 0f);
		}


		// cool function to draw the hud
		public void draw_player_hud(SpriteBatch spriteBatch, int p)
		{
			// Player p sits in a screen corner: p < 2 is the top row and p >= 2 the bottom row,
			// even p is the left column and odd p the right.
			Vector2 labelpos = new Vector2(), scorepos = new Vector2(), qredpos = new Vector2();
			if (p < 2)
			{
				labelpos.Y = 4;
				scorepos.Y = labelpos.Y + 8;
				qredpos.Y = 24;
			}
			else
			{
				labelpos.Y = 204;
				scorepos.Y = labelpos.Y - 8;
				qredpos.Y = 184;
			}

			if(p % 2 == 0)
			{
				labelpos.X = 24;
				scorepos.X = labelpos.X;
				qredpos.X = 8;
			}
			else
			{
				// Right-side text is right-aligned by subtracting its measured width from x 192.
				labelpos.X = 192 - font.MeasureString("SCORE").X + 1;
				scorepos.X = 192 - font.MeasureString(player[p].score.ToString()).X + 1;
				qredpos.X = 208;
			}

			spriteBatch.DrawString(font, "SCORE", labelpos, sprite_color(p + 1));
			spriteBatch.DrawString(font, player[p].score.ToString(), scorepos, Color.White);

			int n;
			// Top players stack qreds downward from y 24 and bottom players stack upward from y
			// 184, 8 pixels per qred; n carries on past the qreds so the power-up icons continue
			// the same stack.
			for (n = 0; n < player[p].qreds; ++n)
			{
				if(p < 2)
					spriteBatch.Draw(qred_tex, qredpos + new Vector2(0, n * 8), sprite_color(hud_qreds_color.color));
				else
					spriteBatch.Draw(qred_tex, qredpos - new Vector2(0, n * 8), sprite_color(hud_qreds_color.color));
			}

			Rectangle source;
			if(player[p].superspeed)
			{
				source = new Rectangle(0, 0, 8, 8);
				if (p < 2)
					spriteBatch.Draw(powerups_tex, qredpos + new Vector2(0, n * 8), source, Color.White);
				else
					spriteBatch.Draw(powerups_tex, qredpos - new Vector2(0, n * 8), source, Color.White);
				n++;
			}
			if (player[p].powerdrill)
			{
				source = new Rectangle(0, 8, 8, 8);
				if (p < 2)
					spriteBatch.Draw(powerups_tex, qredpos + new Vector2(0, n * 8), source, Color.White);
				else
					spriteBatch.Draw(powerups_tex, qredpos - new Vector2(0, n * 8), source, Color.White);
				n++;
			}
			if (player[p].rapidshot)
			{
				source = new Rectangle(0, 16, 8, 8);
				if (p < 2)
					spriteBatch.Draw(powerups_tex, qredpos + new Vector2(0, n * 8), source, Color.White);
				else
					spriteBatch.Draw(powerups_tex, qredpos - new Vector2(0, n * 8), source, Color.White);
			}

			// draw hearts, or try to join in
			if (p < 2)
			{
				labelpos.Y = 3;
				scorepos.Y = 7;
			}
			else
			{
				labelpos.Y = screen.Height - 4 - 16 - 1;
				scorepos.Y = labelpos.Y + 4;
			}

			if (p % 2 == 0)
			{
				labelpos.X = 4;
				scorepos.X = 8;
			}
			else
			{
				labelpos.X = screen.Width - 4 - 16 + 1;
				scorepos.X = labelpos.X + 4;
			}
			// A player with lives above -1 shows a heart with the lives count; otherwise a
			// blinking press-start icon, whose frame follows halfstep, appears only while joining
			// is possible.
			if (player[p].lives > -1)
			{
				spriteBatch.Draw(heartframe_tex, labelpos, sprite_color(p + 1));
				spriteBatch.DrawString(font, player[p].lives.ToString(),
					scorepos, Color.Black);
			}
			else if(can_join || gameover || (parent.mode == mode_enum.endless))
			{
				source = new Rectangle(player[p].halfstep ? 16 : 0, 0, 16, 16);
				spriteBatch.Draw(press_start_tex, labelpos, source, Color.Gray);
			}
		}

		public void draw_hud(SpriteBatch spriteBatch)
		{
			int offset;

			int timepos = 92;
			int timey = 4;

			spriteBatch.DrawString(font, "TIME",
				new Vector2(timepos, timey),
				sprite_color(4));
			// The reaper countdown is shown divided by 60, e.g. 1250 frames shows 20; a single
			// digit is shifted right 4 pixels more than two digits.
			int time = reaper_timer / 60;
			if (time < 10)
				offset = 12;
			else
				offset = 8;

			spriteBatch.DrawString(font, time.ToString(),
				new Vector2(timepos + offset, timey + 8),
				Color.White);

			int hudpos = 88;
			int hudy = 196;

			

			spriteBatch.DrawString(font, "LEVEL",
				new Vector2(hudpos, hudy),
				sprite_color(1));

			// Shifts the level number left by 4 pixels for each added digit (16, 12 or 8 pixels)
			// to keep it under the LEVEL label.
			if (level < 10)
				offset = 16;
			else if (level > 99)
				offset = 8;
			else
				offset = 12;

			spriteBatch.DrawString(font, level.ToString(),
				new Vector2(hudpos + offset, hudy + 8),
				Color.White);

			// draw each player's hud
			for (int n = 0; n < MAX_PLAYERS; ++n)
			{
				draw_player_hud(spriteBatch, n);
			}
		}


		// user interface and level stuff
		public void draw_maze(SpriteBatch spriteBatch)
		{
			Color c;
			for (int y = 0; y < ARRAYSIZE; y++)
			{
				for (int x = 0; x < ARRAYSIZE; x++)
				{
					// Block colour steps to the next of NUM_BLOCKCOLORS every NEW_BLOCKCOLOR_FREQ
					// levels and wraps around; drilled cells are drawn white for this frame only.
					c = drilled[x, y] ? Color.White : block_color(level/NEW_BLOCKCOLOR_FREQ % NUM_BLOCKCOLORS);

					if (blocks[x, y] > 0)
						spriteBatch.Draw(block_tex, new Vector2((x + 3) * 8, (y + 3) * 8),
							c);
					drilled[x, y] = false; // clear out drill marks for next time...
				}
			}
		}

		public void draw_paused(SpriteBatch spriteBatch)
		{
			if (!paused)
				return;


			Vector2 p = new Vector2(); 
			// Centres the PAUSED text horizontally and places a half-transparent black box behind
			// both lines; the back-button icon is drawn over the leading spaces of the EXIT text.
			p.X = (screen.Width - font.MeasureString("PAUSED").X) / 2;
			p.Y = (screen.Height - 24) / 2;

			// draw dark overlay
			Rectangle r = new Rectangle((int)p.X - 4, (int)p.Y - 12,
				((int)font.MeasureString("PAUSED").X + 8) - 1, 31);
			spriteBatch.Draw(pixel_tex, r, new Color(Color.Black, 0.5f));
			

			// draw PAUSED and EXIT
			p.Y -= 8;
			spriteBatch.DrawString(font, "PAUSED", p, sprite_color(hud_qreds_color.color));
			p.Y += 16;

			spriteBatch.DrawString(font, "  EXIT", p, Color.White);
			spriteBatch.Draw(back_button_tex, p, Color.White);
		}

		public void draw_gameover(SpriteBatch spriteBatch)
		{
			if (!gameover) return;

			Vector2 p = new Vector2();

			// Centres the GAME OVER text both ways and puts a half-transparent box 4 pixels larger
			// on each side behind it.
			p.X = (screen.Width - font.MeasureString("GAME OVER").X) / 2;
			p.Y = (screen.Height - font.MeasureString("GAME OVER").Y) / 2;

			// draw dark overlay
			Rectangle r = new Rectangle((int)p.X - 4, (int)p.Y - 4,
				(int)font.MeasureString("GAME OVER").X + 8 - 1, 15);
			spriteBatch.Draw(pixel_tex, r, new Color(Color.Black, 0.5f));

			spriteBatch.DrawString(font, "GAME OVER", p, sprite_color(hud_qreds_color.color));
		}

		/// <summary>
		/// Draw order sets the layering: HUD and maze first, then piggy1, players, monsters,
		/// bullets, qreds and explosions on top. The game-over overlay takes precedence over the
		/// pause overlay.
		/// </summary>
		private void draw_game()
		{
			SpriteBatch spriteBatch = parent.spriteBatch;

			draw_hud(spriteBatch);
			draw_maze(spriteBatch);

			int n;

			if(bossfight == 1)
			{
				piggy1.draw(spriteBatch, pixel_tex, piggy1_tex);
			}
			
			for (n = 0; n < MAX_PLAYERS; ++n)
			{
				player[n].draw(spriteBatch);
				draw_shield(spriteBatch, player[n]);
			}
			for (n = 0; n < MAX_MONSTERS; ++n)
			{
				monster[n].draw(spriteBatch, monsters_tex);
				draw_shield(spriteBatch, monster[n]);
			}
			for (n = 0; n < MAX_BULLETS; ++n)
			{
				bullet[n].draw(spriteBatch, pixel_tex);
			}
			for (n = 0; n < MAX_QREDS; ++n)
			{
				qred[n].draw(spriteBatch, qred_tex);
			}
			for (n = 0; n < MAX_EXPLOSIONS; ++n)
			{
				explosion[n].draw(spriteBatch, pixel_tex);
				implosion[n].draw(spriteBatch, pixel_tex);
			}

			if (gameover)
				draw_gameover(spriteBatch);
			else if (paused)
				draw_paused(spriteBatch);
		}

		public void draw(SpriteBatch spriteBatch)
		{
			// Everything is drawn into the MAINSCREEN_SIZE render target, and the target is reset
			// to the back buffer afterwards so that the caller can draw screen elsewhere.
			spriteBatch.GraphicsDevice.SetRenderTarget(screen);
			spriteBatch.GraphicsDevice.Clear(Color.Black);


			spriteBatch.Begin();

			if (textmode)
				textscreen.draw();
			else
				draw_game();

			spriteBatch.End();

			spriteBatch.GraphicsDevice.SetRenderTarget(null);
		}
	}
}
