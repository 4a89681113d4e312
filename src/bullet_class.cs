/*
 * Moves one bullet from the game's bullet array across the grid and settles what it runs into.
 * start places it one cell ahead of the shooter. move advances it one cell every fourth call and
 * draws a half-cell offset in between. hit_check runs on each call and passes contact with
 * monsters, other bullets, players and piggy1 to their hurt methods or to the game. A bullet ends
 * by clearing visible.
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
    public class bullet_class : sprite_class
    {
        public bullet_class(maingame_class p)
        {
            parent = p;
            this.visible = false;
        }

        public void start(int xx, int yy, int f, int t)
        {
            x = xx;
            y = yy;
            // Negative t is kept as the type, so a player's bullet carries that player's negative
            // number; any t of zero or more becomes -5.
            if (t > -1) {type = -5;}
            else {type = t;}
            halfstep = false;
            facing = f;
            switch (f)
            {
                // When the shooter stands on the far edge, the bullet keeps the shooter's cell and
                // starts half a cell ahead through halfstep instead.
                case FACE_RIGHT: if (x == PLAY_WIDTH - 1) {halfstep = true;} else {x++;} break;
                case FACE_DOWN: if (y == PLAY_HEIGHT - 1) {halfstep = true;} else {y++;} break;
                case FACE_LEFT: if (x == 0) {halfstep = true;} else {x--;} break;
                case FACE_UP: if (y == 0) {halfstep = true;} else {y--;} break;
            }
            this.loop_around();
            visible = true;
        }
        public void hit_check()
        {
            int i;
            // Monsters are checked first and the first hit returns, so one bullet hurts at most
            // one monster.
            for(i=0;i<MAX_MONSTERS;i++)
            {
                if (!parent.monster[i].visible){continue;}
                if (parent.monster[i].x == x && parent.monster[i].y == y)
                {
                    parent.monster[i].hurt(this);
                    this.visible = false;
                    return;
                }
            }
            for(i=0;i<MAX_BULLETS;i++)
            {
               // Two bullets on one cell cancel: both vanish and a type 5 explosion marks the
               // spot.
               if (parent.bullet[i] == this || !parent.bullet[i].visible){continue;}
               if (parent.bullet[i].x == x && parent.bullet[i].y == y)
               {
                   parent.new_explosion(x,y,5);
                   parent.bullet[i].visible = false;
                   this.visible = false;
                   return;
               }
            }
            // There is no return here, so every visible player on the cell is hurt and piggy1 can
            // be hurt in the same check.
            for(i=0;i<MAX_PLAYERS;i++)
            {
                if (!parent.player[i].visible){continue;}
                if (parent.player[i].x == x && parent.player[i].y == y)
                {
                    parent.player[i].hurt(this);
                    this.visible = false;
                }
            }
            if (parent.piggy1.visible && parent.piggy1.x == x && parent.piggy1.y == y)
            {
                parent.piggy1.hurt();
                this.visible = false;
            }
        }

        public void move()
        {
            if (!visible) { return;}
            // Checking before the step as well as after it catches targets that walk into the
            // bullet's cell on calls where the bullet stays put.
            this.hit_check();
            halfstep = !halfstep;
            if (halfstep) { return;}
            // Trace after a step, with halfstep false and reload 1: call 1 sets halfstep and
            // returns, call 2 spends reload, call 3 sets halfstep again, and call 4 moves one
            // cell.
            if (reload > 0)
            {
                reload--;
                return;
            }
            if (!this.wallcheck(facing))
            {
                visible = false;
                return;
            }
            switch (facing)
            {
                case FACE_RIGHT: if (x==PLAY_WIDTH - 1) {x=0;} else {x++;} break;
                case FACE_DOWN: if (y==PLAY_HEIGHT - 1) {y=0;} else {y++;} break;
                case FACE_LEFT: if (x==0) {x=PLAY_WIDTH - 1;} else {x--;} break;
                case FACE_UP: if (y==0) {y=PLAY_HEIGHT - 1;} else {y--;} break;
            }
            this.hit_check();
            reload = 1;
        }
        public void draw(SpriteBatch spriteBatch,Texture2D tex)
        {
            if (!visible){return;}
            int border = MARGIN * BLOCKSIZE;
            Rectangle r;
            int xx = x*8 + border;
            int yy = y*8 + border;
            // Odd facings are drawn as 8 by 2 horizontal streaks and even facings as 2 by 8
            // vertical ones, each centred in the cell; halfstep shifts the streak 4 pixels along
            // its travel.
            if (facing % 2 == 1)
            {
                if (halfstep)
                {
                    if (facing == FACE_RIGHT) { xx += 4; }
                    else { xx -= 4; }
                }
                r = new Rectangle(xx, yy + 4 - 1, 8, 2);
            }
            else
            {
                if (halfstep)
                {
                    if (facing == FACE_DOWN) { yy += 4; }
                    else { yy -= 4; }
                }
                r = new Rectangle(xx + 4 - 1, yy, 2, 8);
            }
            spriteBatch.Draw(tex, r, Color.White);
        }
    }
}
