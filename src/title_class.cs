/*
 * Runs the title screen. update waits until no Start, Enter or Z is held, then calls start, which
 * plays the music and builds fresh fake sprites, explosions, an implosion and four qreds. After
 * that, each update call reads Start or Enter to switch to the menu, cycles the logo stripes and
 * blinking PRESS START text, and advances a scripted animation. Animation steps are gated by the
 * music's play position against anim_time, so their pace follows the song. draw renders everything
 * into the square screen target; load_assets must run before it, since draw_title reads the title
 * texture and font.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace crosstown
{
  class title_class : constants_class
  {
    public const int TITLE_STRIP_SIZE = 4,
                     TITLE_COLOR_RELOAD = 2,
                     NUM_FAKE_SPRITES = 20;
    private Game1 parent;
    public RenderTarget2D screen;
    private Texture2D title_tex,
                      pixel_tex;
    public SpriteFont font;
    private int next_color, reload, ps_reload;
    private Vector2 title_pos,
                    press_start_pos;
    private bool press_start_visible,
                 halfstep;
    public bool started;
    private fake_implosion_class implosion;
    private int title_anim_step;
    /// <summary>
    /// Music positions at which each animation step may begin, indexed by title_anim_step. The last
    /// entry is zero, so step 13 is always due, but no case handles it and the animation stops
    /// there.
    /// </summary>
    private void set_anim_times()
    {
      anim_time.Add( new TimeSpan( 0, 0, 0, 00, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 11, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 18, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 30, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 36, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 42, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 47, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 49, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 51, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 52, 500 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 54, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 1, 00, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 1, 06, 000 ) );
      anim_time.Add( new TimeSpan( 0, 0, 0, 00, 000 ) );
    }

    private fakesprite_class[] sprite = new fakesprite_class[NUM_FAKE_SPRITES];
    private explosion_class[] explosion = new explosion_class[2];
    private qred_class[] qred = new qred_class[4];
    private List<TimeSpan> anim_time = new List<TimeSpan>();

    public title_class( GraphicsDevice graphicsDevice, Game1 p )
    {
      parent = p;
      screen = new RenderTarget2D( graphicsDevice, MAINSCREEN_SIZE, MAINSCREEN_SIZE, false, SurfaceFormat.Color, DepthFormat.None );
      next_color = 0;
      press_start_visible = false;
      started = false;
      title_anim_step = 0;
      set_anim_times();
    }

    public void load_assets( ContentManager Content )
    {
      title_tex = Content.Load<Texture2D>( "art/title_neg" );
      pixel_tex = parent.pixel_tex;
      font = parent.font;
      title_pos = new Vector2( ( MAINSCREEN_SIZE - title_tex.Width ) / 2, 54 );
      press_start_pos = new Vector2(
        ( MAINSCREEN_SIZE - font.MeasureString( "PRESS START" ).X ) / 2, 162 );
    }

    private void update_title_anim()
    {
      int i;

      for ( i = 0; i < 4; i++ ) qred[i].shine();
      // A step only runs once the song has reached its time; after that it runs on every call
      // until it advances title_anim_step itself.
      if(MediaPlayer.PlayPosition >= anim_time[title_anim_step]) switch(title_anim_step)
      {
        case 0:
          sprite[0].start( -4, 15, -1, 1, FACE_RIGHT );
          sprite[0].reload = 0;
          title_anim_step = 1;
          break;
        case 1:
          // A lone sprite walks in from x -4. From column 28 on, fifteen more sprites of types 0
          // to 14 line up behind it, plus a dweeb at its x plus 27, and all head left.
          if( sprite[0].x < 28 ) sprite[0].move();
          else
          {
            int t = 2;
            for( i = 0; i < 15; i++ )
            {
              sprite[i + 1].start( sprite[0].x + 3 + i, 15, i, t, FACE_LEFT );
              // t runs 2, 3, 4, 1, 2, and so on: 4 % 4 is 0, then 1.
              t %= 4;
              t++;
            }
            sprite[0].facing = FACE_LEFT;
            sprite[17].start( sprite[0].x + 15 + 12, 15, (int)monster_enum.dweeb, 1, FACE_LEFT );
            title_anim_step = 2;
          }
          break;
        case 2:
          // All eighteen move until the trailing dweeb is off screen at x -5.
          if(sprite[17].x > -5)
          {
            for ( i = 0; i < 18; i++ ) sprite[i].move();
          }
          else
          {
            sprite[0].start( -1, 15, (int)monster_enum.dweeb, 1, FACE_RIGHT );
            sprite[1].start( -3, 15, (int)monster_enum.chom, 3, FACE_RIGHT );
            title_anim_step = 3;
          }
          break;
        case 3:
          if(sprite[1].x < 27)
          {
            sprite[0].move();
            sprite[1].move();
          }
          else
          {
            // The dweeb becomes an aggrogator and the chase reverses.
            sprite[0].type = (int)monster_enum.aggrogator;
            sprite[0].color = 2;
            sprite[0].facing = FACE_LEFT;
            sprite[1].facing = FACE_LEFT;
            title_anim_step = 4;
          }
          break;
        case 4:
          if(sprite[0].x > -1)
          {
            sprite[0].move();
            sprite[1].move();
          }
          else
          {
            // Nine dweebs in a 3 by 3 block, starting off screen at x -4 to -2 and rows 14 to 16.
            for( i = 0; i < 9; i++ )
            {
              int x = i % 3,
                  y = i / 3;
              sprite[i + 1].start( x - 4, y + 14, (int)monster_enum.dweeb, 4, FACE_RIGHT );
              sprite[i + 1].reload = 0;
              sprite[i + 1].halfstep = false;
            }
            sprite[0].facing = FACE_RIGHT;
            sprite[0].x = 0;
            title_anim_step = 5;
          }
          break;
        case 5:
          if(sprite[1].x < 28) for( i = 0; i < 10; i++ ) sprite[i].move();
          else
          {
            sprite[0].visible = false;
            sprite[1].visible = false;
            // From here superstep serves as a one-shot flag: case 6 expects it true on sprite 0
            // and case 7 expects it false, so each case starts its implosion once.
            sprite[0].superspeed = true;
            sprite[1].superspeed = true;
            sprite[0].superstep = true;
            sprite[1].superstep = false;
            title_anim_step = 6;
          }
          break;
        case 6:
          if(sprite[0].superstep)
          {
            sprite[0].superstep = false;
            implosion.start( 10, 15, 0 );
          }
          else if(implosion.visible) implosion.move();
          else
          {
            sprite[0].start( 10, 15, (int)monster_enum.splood, 2, FACE_RIGHT );
            title_anim_step++;
          }
          break;
        case 7:
          if(!sprite[0].superstep)
          {
            sprite[0].superstep = true;
            implosion.start( 16, 15, 0 );
          }
          else if(implosion.visible) implosion.move();
          else
          {
            sprite[1].start( 16, 15, (int)monster_enum.splood, 4, FACE_LEFT );
            title_anim_step++;
          }
          break;
        case 8:
          if(sprite[0].visible)
          {
            // Explosions and qreds are placed three columns and rows below the sprite cell, as in
            // case 12.
            explosion[0].start( 7, 12, 0 );
            sprite[0].visible = false;
            sprite[1].superstep = true;
          }
          else if(explosion[0].visible) explosion[0].move();
          else title_anim_step++;
          break;
        case 9:
          if(sprite[1].visible)
          {
            explosion[1].start( 13, 12, 0 );
            sprite[1].visible = false;
          } else if(explosion[1].visible) explosion[1].move();
          else title_anim_step++;
          break;
        case 10:
          int q = 5;
          // One qred per pass: the first hidden one gets an implosion at column 5, 10, 15 or 20.
          // When that implosion has finished on its column, the qred appears there, shifted by
          // three, which qred_class.draw adds back. The break keeps i below 4 until all four qreds
          // are visible.
          for( i = 0; i < 4; i++ )
            if(!qred[i].visible)
            {
              if(implosion.visible) implosion.move();
              else
              {
                if(implosion.x == q*(i + 1))
                {
                  qred[i].start( q*(i + 1) - 3, 12 );
                } 
                else implosion.start( q*(i + 1), 15, 0);
              }
              break;
            }
          if(i == 4)
          {
            sprite[0].start( -2, 15, -1, 1, FACE_RIGHT );
            sprite[0].superspeed = false;
            sprite[0].halfstep = true;
            title_anim_step++;
          }
          break;
        case 11:
          if(qred[3].visible)
          {
            sprite[0].move();
            // Sprite x equals qred.x + 3 exactly on the qred's drawn column, so the walker hides
            // each qred as it passes.
            for( i = 0; i < 4; i++ ) if(sprite[0].x == qred[i].x + 3) qred[i].visible = false;
          }
          else
          {
            sprite[0].victory = true;
            title_anim_step++;
          }
          break;
        case 12:
          if(sprite[0].visible)
          {
            sprite[0].visible = false;
            explosion[0].start( sprite[0].x - 3, sprite[0].y - 3, 0 );
          }
          else if(explosion[0].visible)
          {
            explosion[0].move();
          }
          else title_anim_step++;
          break;
      }
    }

    private void draw_title_anim( SpriteBatch spriteBatch )
    {
      int i;

      // Qreds are drawn first, under the sprites, with explosions and the implosion on top.
      for ( i = 0; i < 4; i++ ) qred[i].draw( spriteBatch,
        parent.maingame.qred_tex );
      for(i = 0; i < NUM_FAKE_SPRITES; i++) sprite[i].draw( spriteBatch );

      for(i = 0; i < 2; i++) explosion[i].draw( spriteBatch,
                               parent.maingame.pixel_tex );
      implosion.draw( spriteBatch, parent.maingame.pixel_tex );
    }

    private void clear_title_anim()
    {
      int i;

      for( i = 0; i < 4; i++) qred[i].visible = false;
      for(i = 0; i < NUM_FAKE_SPRITES; i++) sprite[i].visible = false;
      for(i = 0; i < 2; i++) explosion[i].visible = false;
      implosion.visible = false;
    }

    /// <summary>
    /// Draws one solid stripe every TITLE_STRIP_SIZE pixels across the logo's width in colors 1 to
    /// 4, then the logo texture tinted black over them, so only its transparent pixels show the
    /// stripes. On halfstep, every stripe after the first shifts left by half a width and a half
    /// stripe closes the right end, so the stripes appear to slide.
    /// </summary>
    private void draw_title( SpriteBatch spriteBatch )
    {
      Rectangle r;
      int x, c = 0;

      while(c < title_tex.Width / TITLE_STRIP_SIZE)
      {
        x = c * TITLE_STRIP_SIZE + (int)title_pos.X;
        if(halfstep && c > 0) x -= TITLE_STRIP_SIZE / 2;
        r = new Rectangle( x, (int)title_pos.Y,
          TITLE_STRIP_SIZE, title_tex.Height );
        // Example: stripe 2 with next_color 7 gives (2 + 7) % 4 + 1 = 2.
        int color_ind = ( c + next_color ) % 4 + 1;
        spriteBatch.Draw( pixel_tex, r, sprite_color( color_ind ) );
        c++;
      }
      if(halfstep)
      {
        x = c * TITLE_STRIP_SIZE + (int)title_pos.X - TITLE_STRIP_SIZE / 2;
        r = new Rectangle( x, (int)title_pos.Y,
          TITLE_STRIP_SIZE / 2, title_tex.Height );
        int color_ind = (c + next_color) % 4 + 1;
        spriteBatch.Draw( pixel_tex, r, sprite_color(color_ind));
      }


      spriteBatch.Draw( title_tex, title_pos, Color.Black );
      if(press_start_visible) spriteBatch.DrawString( font, "PRESS START",
        press_start_pos, Color.White );

    }

    public void start()
    {
      MediaPlayer.Play( parent.maingame.music );

      int i;

      // New objects are built on each start, so every run of the animation begins from blank
      // sprites.
      for ( i = 0; i < NUM_FAKE_SPRITES; i++ ) sprite[i] = new fakesprite_class(parent.maingame);
      for(i = 0; i < 2; i++) explosion[i] = new explosion_class(parent.maingame);
      implosion = new fake_implosion_class(parent.maingame);
      for(i = 0; i < 4; i++) qred[i] = new qred_class(parent.maingame);
      title_anim_step = 0;
      started = true;
    }

    public void update()
    {
      int p_ind;

      // Starting is held off while any Start, Enter or Z is down, so a press that is still held is
      // not read as a new one.
      if(!started) 
      {
        for(p_ind = 0; p_ind < MAX_PLAYERS; p_ind++)
          if(GamePad.GetState( (PlayerIndex)p_ind ).Buttons.Start == ButtonState.Pressed)
        return;        
        if(Keyboard.GetState().IsKeyDown( Keys.Enter ) || Keyboard.GetState().IsKeyDown(Keys.Z))
          return;
        start();
      }
      // Input is read only while the game window is active.
      if(parent.IsActive)
      {
        for(p_ind = 0; p_ind < MAX_PLAYERS; p_ind++)
          if (GamePad.GetState((PlayerIndex)p_ind).Buttons.Start == ButtonState.Pressed)
          {
            // Holding both shoulder buttons with Start turns on XNA's simulated trial mode.
            if (GamePad.GetState((PlayerIndex)p_ind).Buttons.LeftShoulder == ButtonState.Pressed && GamePad.GetState((PlayerIndex)p_ind).Buttons.RightShoulder == ButtonState.Pressed) Guide.SimulateTrialMode = true;
            parent.mode = mode_enum.menu;
            parent.maingame.pause_sfx.cue();
            MediaPlayer.Stop();
            parent.maingame.pause_pressed[p_ind] = true;
            started = false;
            clear_title_anim();
          }

        if (Keyboard.GetState().IsKeyDown(Keys.Enter))
        {
          parent.mode = mode_enum.menu;
          parent.maingame.pause_sfx.cue();
          MediaPlayer.Stop();
          parent.maingame.pause_pressed[0] = true;
          started = false;
        }
      }

      // reload counts 2, 1, 0 and then resets, so halfstep flips every third call and next_color
      // advances every sixth; PRESS START toggles every eleventh call.
      if (reload > 0) reload--;
      else
      {
        reload = TITLE_COLOR_RELOAD;
        halfstep = !halfstep;
        if (!halfstep) next_color++;
      }
      if( ps_reload > 0) ps_reload--;
      else
      {
        press_start_visible = !press_start_visible;
        ps_reload = 10;
      }

      update_title_anim();
    }

    public void draw( SpriteBatch spriteBatch )
    {
      if( !started ) return;

      // Renders into screen, then passes a null target to return drawing to the back buffer.
      spriteBatch.GraphicsDevice.SetRenderTarget( screen );
      spriteBatch.GraphicsDevice.Clear( Color.Black );
      spriteBatch.Begin();
      draw_title( spriteBatch );
      draw_title_anim( spriteBatch );
      spriteBatch.End();
      spriteBatch.GraphicsDevice.SetRenderTarget( null );
    }
  }
}
