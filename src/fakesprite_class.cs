/*
 * Holds a single player or monster figure that walks in its facing direction and is drawn from a
 * two-frame sheet. start sets position and look, or only the look, and clears victory. move calls
 * step once every six calls and flips the walk-frame flag. draw picks the texture, source
 * rectangles, tint and half-tile offset from type, facing and those flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace crosstown {
    public class fakesprite_class : sprite_class {
        /// <summary>
        /// When set, draw uses the player's standing victory frame and clears halfstep; only the
        /// player branch reads it.
        /// </summary>
        public bool victory;

        public fakesprite_class(maingame_class p) {
            parent = p;
        }

        public void start(int xx, int yy, int t, int c, int f) {
            x=xx;
            y=yy;
            type=t;
            color=c;
            facing=f;
            visible=true;
            victory=false;
        }

        /// <summary>
        /// Changes appearance only and keeps the current position, with facing reset to right.
        /// </summary>
        public void start(int t,int c) {
            type=t;
            color=c;
            facing=FACE_RIGHT;
            visible=true;
            victory=false;
        }

        public void move() {
            if(visible==false) return;

            // reload is set to 5 after each step, so step runs on one call in six.
            if (reload > 0) reload--;
            else {
                // Under superspeed superstep toggles instead of halfstep; draw then takes the
                // frame from superstep and forces halfstep false, which removes the half-tile
                // offset.
                if (superspeed) superstep = !superstep;
                else halfstep = !halfstep;
                step(facing);
                reload=5;
            }
        }

        public void draw(SpriteBatch spriteBatch) {
            Texture2D tex;
            Vector2 where;
            Vector2 origin;
            Color c;
            Rectangle r,r2;
            Color c2;

            if(visible==false) return;

            where = new Vector2(x*8, y*8);
            origin = new Vector2(4,4);
            c=sprite_color(color);

            // A negative type selects the player sheet, and any other value is a row index in the
            // monster sheet.
            if(type<0) {
                tex=parent.player_tex;

                // The player is drawn in two halves: c2 tints the top 8x8 row of the sheet and c
                // tints the bottom row.
                if(color==2) c2 = Color.SaddleBrown;
                else c2 = Color.PeachPuff;

                if(victory) {
                    r = new Rectangle(16,0,8,8);
                    r2 = new Rectangle(16,8,8,8);
                    halfstep=false;
                }
                else {
                    if(superspeed) {
                        r = new Rectangle((superstep ? 8 : 0), 0, 8, 8);
                        r2 = new Rectangle((superstep ? 8 : 0), 8, 8, 8);
                        halfstep=false;
                    }
                    else {
                        // Columns 0 and 8 hold the two walk frames, chosen by whichever step flag
                        // is active.
                        r = new Rectangle((halfstep ? 8 : 0), 0, 8, 8);
                        r2 = new Rectangle((halfstep ? 8 : 0), 8, 8, 8);
                    }
                }


                switch(facing)
                {
                    case FACE_RIGHT :
                        // On alternate steps the figure is drawn 4 pixels, half a tile, ahead in
                        // its facing direction.
                        if(halfstep) where+=new Vector2(4,0);
                        spriteBatch.Draw(tex, where, r,c2);
                        spriteBatch.Draw(tex, where, r2,c); //under
                        break;
                    case FACE_LEFT:
                        if(halfstep) where-=new Vector2(4,0);
                        // Flipping turns around origin, so adding origin to where keeps the
                        // flipped sprite on the same 8x8 cell.
                        spriteBatch.Draw(tex, where + origin, r, c2, 0f, origin, Vector2.One, SpriteEffects.FlipHorizontally, 0f);
                        spriteBatch.Draw(tex, where + origin, r2, c, 0f, origin, Vector2.One, SpriteEffects.FlipHorizontally, 0f); //under
                        break;
                }
            }
            else { //monster
              
                tex=parent.monsters_tex;

                if(superspeed) {
                    // Row 8*type picks the monster; type 2 reads the 8x8 block starting at y 16.
                    r = new Rectangle((superstep ? 8 : 0), 8*type, 8, 8);
                    halfstep=false;
                }
                else r = new Rectangle((halfstep ? 8 : 0), 8*type, 8, 8);

                // A facing other than these two draws nothing.
                switch(facing)
                {
                    case FACE_RIGHT :
                        if(halfstep) where+=new Vector2(4,0);
                        spriteBatch.Draw(tex, where, r, c);
                        break;
                    case FACE_LEFT:
                        if(halfstep) where-=new Vector2(4,0);
                        spriteBatch.Draw(tex, where + origin, r, c, 0f, origin, Vector2.One, SpriteEffects.FlipHorizontally, 0f);
                        break;
                }
                
            }
        }
    }
}
