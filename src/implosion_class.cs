/*
 * Plays an explosion in reverse to bring something into being on a cell. The pieces start spread
 * out and are pulled back in. When life runs out, the implosion spawns a qred, a monster or a
 * player there, depending on type. move does work only on every second call, so an implosion lasts
 * twice MAX_EXPLOSION_LIFE calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace crosstown
{
    public class implosion_class : sprite_class
    {
        private int life;
        private Vector4[] piece = new Vector4[NUM_EXPLOSION_PIECES];
        public implosion_class(maingame_class p)
        {
            parent = p;
            this.visible = false;
        }

        public void start(int xx, int yy, int t, int c)
        {
            x = xx;
            y = yy;
            life = MAX_EXPLOSION_LIFE;
            visible = true;
            type = t;
            color = c;
            for (int i = 0; i < NUM_EXPLOSION_PIECES; i++)
            {
                piece[i].X = x * 8 + 4 + 24;
                piece[i].Y = y * 8 + 4 + 24;
                piece[i].Z = parent.random.Next(3) + 1;
                piece[i].W = parent.random.Next(360);
                // Each piece is pushed out by pol2cart of W and Z times the full life, and move
                // then subtracts pol2cart of W and Z on each of the life steps, walking the piece
                // back inward.
                piece[i].X += pol2cart(piece[i].W, piece[i].Z * life).X;
                piece[i].Y += pol2cart(piece[i].W, piece[i].Z * life).Y;
            }
            parent.implode_sfx.cue();
        }

        public void move()
        {
            if (!visible) { return; }
            halfstep = !halfstep;
            if (halfstep) { return; }
            for (int i = 0; i < NUM_EXPLOSION_PIECES; i++)
            {
                piece[i].X -= pol2cart(piece[i].W, piece[i].Z).X;
                piece[i].Y -= pol2cart(piece[i].W, piece[i].Z).Y;
            }
            life--;
            if (life == 0)
            {
                visible = false;
                // Type 0 spawns a qred. A positive type spawns monster type minus 1 in this
                // colour. A negative type, as passed by a dying player, spawns a player.
                if (type == 0) { parent.new_qred(x, y); }
                else
                {
                    if (type > 0) { parent.new_monster(x, y, type - 1, color); }
                    else { parent.new_player(x, y, color); }
                }
            }
        }

        public void draw(SpriteBatch spriteBatch, Texture2D tex)
        {
            if (!visible){return;}
            Color c;
            for (int i = 0; i < NUM_EXPLOSION_PIECES; i++)
            {
                Rectangle rect = new Rectangle((int)piece[i].X-1, (int)piece[i].Y-1, 2, 2);
                // qred implosions flicker through random colours 1 to 4 on each frame.
                if (type == 0) { c = sprite_color(parent.random.Next(4) + 1); }
                else { c = sprite_color(color); }
                spriteBatch.Draw(tex, rect, c);
            }
        }
    }
}
