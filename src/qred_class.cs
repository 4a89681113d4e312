/*
 * A collectible marker that, once started at a cell with a random phase, cycles its color index
 * through 1 to 4 and draws one tinted sprite.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace crosstown
{
  public class qred_class : sprite_class
  {
    private int c;
    public qred_class(maingame_class p)
    {
      parent = p;
      visible = false;
    }

    public void start(int xx, int yy)
    {
      x = xx;
      y = yy;
      c = parent.random.Next( 4 );
      visible = true;
    }

    public void shine()
    {
      if( !visible ) return;
      // One advance then five countdown calls, so the color changes every sixth shine call.
      if( reload > 0 ) reload--;
      else
      {
        c++;
        c %= 4;
        color = c + 1;
        reload = 5;
      }
    }

    public void draw( SpriteBatch spriteBatch, Texture2D tex )
    {
      if(!visible) return;
      Vector2 pos = new Vector2( ( x + 3 ) * 8, ( y + 3 ) * 8 );
      spriteBatch.Draw( tex, pos, sprite_color( color ) );
    }
  }
}
