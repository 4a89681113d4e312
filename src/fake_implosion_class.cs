/*
 * Shows an effect of small colored 2x2 pieces that start scattered around a tile's center and are
 * pulled in step by step until the effect hides itself. start places the pieces, resets the life
 * counter and cues the implode sound. move advances the pieces and counts life down. draw renders
 * them while visible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace crosstown {
    public class fake_implosion_class : sprite_class {
        /// <summary>
        /// Each piece keeps its pixel position in X and Y, a step size of 1 to 3 in Z and an angle
        /// of 0 to 359 in W.
        /// </summary>
        Vector4[] piece = new Vector4[NUM_EXPLOSION_PIECES];
        int life;


        public fake_implosion_class(maingame_class p) {
            parent = p;
            visible=false;
        }

        public void start(int xx, int yy,int c) {
            x=xx;
            y=yy;
            life=MAX_EXPLOSION_LIFE;
            visible=true;
            color=c;

            for(int i=0;i<NUM_EXPLOSION_PIECES;i++) {
                // x and y are tile coordinates, so times 8 plus 4 gives the pixel center of an
                // 8-pixel tile; tile 3 gives pixel 28.
                piece[i].X=x*8+4;
                piece[i].Y=y*8+4;
                piece[i].Z=parent.random.Next(3)+1;
                piece[i].W=parent.random.Next(360);
                // The starting offset uses radius Z times life, and move later subtracts the
                // radius-Z offset once per life tick.
                piece[i].X+=pol2cart(piece[i].W,piece[i].Z*life).X;
                piece[i].Y+=pol2cart(piece[i].W,piece[i].Z*life).Y;
            }

            parent.implode_sfx.cue();
        }

        public void move() {
            if(visible==false) return;

            halfstep=!halfstep;
            // Pieces advance only on every second call, so the effect lasts twice
            // MAX_EXPLOSION_LIFE calls to move.
            if(halfstep==false) return;

            for(int i=0;i<NUM_EXPLOSION_PIECES;i++) {
                piece[i].X -=pol2cart(piece[i].W,piece[i].Z).X;
                piece[i].Y -=pol2cart(piece[i].W,piece[i].Z).Y;
            }
            life --;

            if(life==0) {
                visible=false;
            }
        }

        public void draw(SpriteBatch spriteBatch, Texture2D tex) {
            Color c;
            Rectangle r;

            if(visible==false) return;

            for(int i=0;i<NUM_EXPLOSION_PIECES;i++) {
                r=new Rectangle((int)piece[i].X-1, (int)piece[i].Y-1, 2, 2);
                // Color 0 picks a new random color for each piece on every frame.
                if(color==0) c=sprite_color(parent.random.Next(4)+1);
                else c = sprite_color(color);
                spriteBatch.Draw(tex, r, c);
            }
        }
    }
}
