/*
 * Animates a burst of 2 by 2 pixel pieces flying out from a cell and can end the level when it
 * finishes. start gives each piece a random W and Z and picks a lifetime and sound from t. move
 * pushes every piece by pol2cart of its W and Z once per call and counts life down.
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
    public class explosion_class : sprite_class
    {
        private int life;
        private Vector4[] piece = new Vector4[NUM_EXPLOSION_PIECES];
        public explosion_class(maingame_class p)
        {
            parent = p;
            this.visible = false;
        }

        public void start(int x, int y, int t)
        {
            for (int i=0;i<NUM_EXPLOSION_PIECES;i++)
            {
                // Pieces start at the cell centre in pixels, for example x 2 gives 2*8 + 4 + 24 =
                // 44.
                piece[i].X = x*8 + 4 + 24;
                piece[i].Y = y*8 + 4 + 24;
                piece[i].Z = parent.random.Next(3) + 1;
                piece[i].W = parent.random.Next(360);
                visible = true;
                color = t;
                // A negative t marks the level-clearing burst, which lasts 40 calls; a t of 5 is
                // the bullet-on-bullet case and gets the wall-break sound.
                if (t < 0)
                {
                    life = 40;
                    parent.win2_sfx.cue();
                }
                else
                {
                    life = MAX_EXPLOSION_LIFE;
                    if (t == 5) {parent.wallbreak_sfx.cue();}
                    else {parent.explode_sfx.cue();}
                }
            }
        }

        public void move()
        {
            if (!visible) { return;}
            for (int i=0;i<NUM_EXPLOSION_PIECES;i++)
            {
                piece[i].X += pol2cart(piece[i].W,piece[i].Z).X;
                piece[i].Y += pol2cart(piece[i].W,piece[i].Z).Y;
            }
            life--;
            if (life == 0)
            {
                visible = false;
                // Only the negative-colour burst moves play on when it expires, and after game
                // over it clears winner instead.
                if (this.color < 0) 
                {
                    if (!parent.gameover) {parent.next_level();}
                    else {parent.winner = 0;}
                }
            }
        }

        public void draw(SpriteBatch spriteBatch,Texture2D tex)
        {
            if (!visible) { return;}
            Color c;
            for (int i = 0; i < NUM_EXPLOSION_PIECES; i++)
            {
                Rectangle rect = new Rectangle((int)piece[i].X-1, (int)piece[i].Y-1, 2, 2);
                // Colours below 1 flicker, with each piece taking a random colour from 1 to 4 on
                // every frame.
                if (color < 1) { c = sprite_color(parent.random.Next(4) + 1); }
                else { c = sprite_color(color); }
                spriteBatch.Draw(tex, rect, c);
            }
        }
    }
}
