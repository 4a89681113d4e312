/*
 * Plays a startup logo sequence. The first update call starts the tune, and later calls count up
 * in time. After the 121st call, or as soon as any gamepad's Start is held, update stops the music
 * and switches the parent's mode to title. draw renders into the square screen render target,
 * where draw_logo reveals pieces of the logo texture in stages as time grows. load_assets must run
 * before the first draw, since draw_logo reads the texture's size; draw renders nothing until
 * update has run once.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace crosstown
{
  class commissar_logo_class : constants_class
  {
    private Game1 parent;
    public RenderTarget2D screen;
    private Texture2D logo_tex;
    private Song logo_tune;

    /// <summary>
    /// Set by the first update call; draw checks it so nothing is rendered before the tune has
    /// started.
    /// </summary>
    public bool started;
    private int time;

    public commissar_logo_class( Game1 p )
    {
      parent = p;
      screen = new RenderTarget2D( parent.GraphicsDevice, MAINSCREEN_SIZE, MAINSCREEN_SIZE, false, SurfaceFormat.Color, DepthFormat.None );
      started = false;
  }

    public void load_assets()
    {
      logo_tex = parent.Content.Load<Texture2D>( "art/commissar 6000" );
      logo_tune = parent.Content.Load<Song>( "sfx/commissar_startup" );
    }

    private bool start_button_pressed()
    {
      int p_ind;

      for( p_ind = 0; p_ind < MAX_PLAYERS; p_ind++ )
      {
        if(GamePad.GetState( (PlayerIndex)p_ind ).Buttons.Start == ButtonState.Pressed) return true;
      }
      return false;
    }

    public void update()
    {
      if(!started)
      {
        MediaPlayer.Play( logo_tune );
        time = 0;
        started = true;
      }

      time++;
      // time reads 1 on the first call, so the timeout fires on the 121st call; a held Start on
      // any gamepad ends the logo at once.
      if(time > 120 || start_button_pressed() )
      {
        MediaPlayer.Stop();
        parent.mode = mode_enum.title;
      }
    }

    /// <summary>
    /// Cuts the texture into its top half in three equal columns and its bottom half whole, and
    /// draws each piece where it would sit if the whole texture were centred. The left third
    /// appears once time passes 10, then the middle, right and bottom pieces at 20, 30 and 40.
    /// </summary>
    public void draw_logo( SpriteBatch spriteBatch )
    {
      Vector2 offset = new Vector2();
      Rectangle r;

      if(time > 40)
      {
        r = new Rectangle( 0, logo_tex.Height / 2,
                            logo_tex.Width, logo_tex.Height / 2 );
        offset.X = ( MAINSCREEN_SIZE - logo_tex.Width ) / 2;
        // Centred top plus half the height, so the bottom half lines up under the top pieces.
        offset.Y = MAINSCREEN_SIZE / 2;
        spriteBatch.Draw( logo_tex, offset, r, sprite_color( 0 ) );
      }

      if(time > 30)
      {
        r = new Rectangle( logo_tex.Width * 2 / 3, 0,
                           logo_tex.Width / 3, logo_tex.Height / 2 );
        offset.X = ( MAINSCREEN_SIZE - logo_tex.Width ) / 2;
        offset.Y = ( MAINSCREEN_SIZE - logo_tex.Height ) / 2;
        offset.X += logo_tex.Width * 2 / 3;
        spriteBatch.Draw( logo_tex, offset, r, sprite_color( 3 ) );
      }

      if(time > 20)
      {
        r = new Rectangle( logo_tex.Width / 3, 0,
                           logo_tex.Width / 3, logo_tex.Height / 2 );
        offset.X = ( MAINSCREEN_SIZE - logo_tex.Width ) / 2;
        offset.Y = ( MAINSCREEN_SIZE - logo_tex.Height ) / 2;
        offset.X += logo_tex.Width / 3;
        spriteBatch.Draw( logo_tex, offset, r, sprite_color( 4 ) );
      }

      if(time > 10)
      {
        r = new Rectangle( 0, 0, logo_tex.Width / 3, logo_tex.Height / 2 );
        offset.X = ( MAINSCREEN_SIZE - logo_tex.Width ) / 2;
        offset.Y = ( MAINSCREEN_SIZE - logo_tex.Height ) / 2;
        spriteBatch.Draw( logo_tex, offset, r, sprite_color( 1 ) );
      }
    }

    public void draw()
    {
      if(!started) return;

      parent.spriteBatch.GraphicsDevice.SetRenderTarget( screen );
      parent.spriteBatch.GraphicsDevice.Clear( Color.Black );
      parent.spriteBatch.Begin();
      draw_logo( parent.spriteBatch );
      parent.spriteBatch.End();
      parent.spriteBatch.GraphicsDevice.SetRenderTarget( null );
    }
  }
}
