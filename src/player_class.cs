/*
 * Controls one player. It reads that player's gamepad along with the shared keyboard, then walks,
 * turns, shoots or drills through the parent game and spends qreds on powerups or to survive a
 * hit. It draws the sprite rotated to its facing. The constructor fixes identity from index n,
 * reset takes the player out of the game, activate grants lives, and start puts the player on its
 * corner with powerups cleared. move gates every action behind the reload countdown, while hurt
 * handles death, respawn through an implosion, and kill points.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace crosstown
{
    public class player_class : sprite_class
    {
        /// <summary>
        /// active means the player takes part in the game at all, while visible means the player is
        /// currently alive on the board.
        /// </summary>
        public bool active;
        private bool shooting;
        public int score;
        public int lives;
        /// <summary>
        /// Calls of invulnerability left after start; while it is above zero, a hit only plays a
        /// sound.
        /// </summary>
        public int grace;
        /// <summary>
        /// Left and right gamepad motor strengths, clamped to 1 and sent to the pad at the start of
        /// each move.
        /// </summary>
        public float lvibe;
        public float rvibe;

        public Vector2 startpos = new Vector2();
        public player_class(maingame_class p, int n)
        {
            parent = p;
            // Index n becomes type -n-1 and colour n+1. Bullets are fired with type -colour, which
            // equals this type, so hurt recovers the shooter as -type - 1. For example, player 2
            // has colour 3, fires type -3, and -(-3) - 1 = 2.
            type = -n - 1;
            color = n + 1;
            this.set_startpos(n);
            this.reset();
        }
        public void reset()
        {
            this.active = false;
            this.visible = false;
            this.score = 0;
            // lives of -1 marks a player not taking part, and activate sets the real count.
            this.lives = -1;
        }
        public void start()
        {
            x = (int)startpos.X;
            y = (int)startpos.Y;
            // Odd colours start in column 1 and face right, while even colours start in column 19
            // and face left, so each player starts facing inward.
            if (color % 2 == 1) { facing = FACE_RIGHT; }
            else { facing = FACE_LEFT; }
            visible = true;
            qreds = 0;
            reload = 0;
            halfstep = false;
            powerdrill = false;
            superspeed = false;
            rapidshot = false;
            grace = MAX_GRACE;
            lvibe = 0;
            rvibe = 0;
        }
        public void activate()
        {
            this.active = true;
            this.lives = STARTING_LIVES;
            this.score = 0;
        }
        public void set_startpos(int n)
        {
            // Index n picks a corner: 0 is (1,1), 1 is (19,1), 2 is (1,19) and 3 is (19,19).
            if (n < 2) { startpos.Y = 1; }
            else { startpos.Y = 19; }
            if (n % 2 == 0) { startpos.X = 1; }
            else { startpos.X = 19; }
        }

        public int get_controls()
        {
            // The gamepad slot is colour minus 1, but the keyboard is not split, so every player
            // reads the same keys.
            GamePadState gamePad = GamePad.GetState((PlayerIndex)(color-1));
            KeyboardState keyboard = Keyboard.GetState();
            bool usedPowerup = false;
            if (gamePad.Buttons.A == ButtonState.Pressed) { shooting = true; }
            else if (keyboard.IsKeyDown(Keys.Z)) { shooting = true; }
            else { shooting = false; }
            // Each powerup starts only if it is not already on and a qred is held; the button and
            // the key are alternatives.
            if (gamePad.Buttons.B == ButtonState.Pressed && !superspeed && qreds > 0)
            {
                superspeed = true;
                usedPowerup = true;
                parent.powerup_sfx[0].cue();
            }
            else if (keyboard.IsKeyDown(Keys.A) && !superspeed && qreds > 0)
            {
                superspeed = true;
                usedPowerup = true;
                parent.powerup_sfx[0].cue();
            }
            if (gamePad.Buttons.Y == ButtonState.Pressed && !powerdrill && qreds > 0)
            {
                powerdrill = true;
                usedPowerup = true;
                parent.powerup_sfx[1].cue();
            }
            else if (keyboard.IsKeyDown(Keys.S) && !powerdrill && qreds > 0)
            {
                powerdrill = true;
                usedPowerup = true;
                parent.powerup_sfx[1].cue();
            }
            if (gamePad.Buttons.X == ButtonState.Pressed && !rapidshot && qreds > 0)
            {
                rapidshot = true;
                usedPowerup = true;
                parent.powerup_sfx[2].cue();
            }
            else if (keyboard.IsKeyDown(Keys.D) && !rapidshot && qreds > 0)
            {
                rapidshot = true;
                usedPowerup = true;
                parent.powerup_sfx[2].cue();
            }
            // One qred is spent per call, even if several powerups were switched on in that call.
            if (usedPowerup)
            {
                qreds--;
                parent.new_implosion(0);
            }
            // Direction priority is right, down, left, then up, with a stick threshold of 0.5
            // where stick Y is positive upward; 0 means no direction.
            if (gamePad.ThumbSticks.Left.X > .5 || gamePad.DPad.Right == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Right)) { return FACE_RIGHT; }
            else if (gamePad.ThumbSticks.Left.Y < -.5 || gamePad.DPad.Down == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Down)) { return FACE_DOWN; }
            else if (gamePad.ThumbSticks.Left.X < -.5 || gamePad.DPad.Left == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Left)) { return FACE_LEFT; }
            else if (gamePad.ThumbSticks.Left.Y > .5 || gamePad.DPad.Up == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Up)) { return FACE_UP; }
            else { return 0; }
        }

        protected void set_vibration()
        {
            // SetVibration expects 0 to 1 per motor, so larger values are cut to 1.
            if (lvibe > 1) { lvibe = 1; }
            if (rvibe > 1) { rvibe = 1; }
            GamePad.SetVibration((PlayerIndex)(color-1), lvibe, rvibe);
        }

        /// <summary>
        /// For players out of the game, halfstep flips once every 51 calls (50 countdown calls plus
        /// the flip), and the first flip stops the left motor set by the final death.
        /// </summary>
        private void inactive_move()
        {
            rvibe = 0;
            if (reload > 0)
            {
                reload--;
            }
            else
            {
                lvibe = 0;
                halfstep = !halfstep;
                reload = 50;
            }
        }
        public void move()
        {
            // Vibration is sent first, so strengths set by hurt on an earlier call take effect
            // here.
            this.set_vibration();
            int controls;
            if (!active) { inactive_move();return; }
            if (!visible) { rvibe = 0; return; }
            lvibe = 0;
            if (grace > 0) { grace--; }
            // A winning player outside a boss fight dances instead of playing, with the right
            // motor following reload.
            if (parent.winner == color && parent.bossfight < 1)
            {
                this.victory_dance();
                rvibe = (float)reload / 100;
                return;
            }
            if (reload > 0)
            {
                reload--;
                return;
            }
            // piggy1 touching the player's cell counts as a hit; the method stops if that hit
            // killed the player.
            if (parent.piggy1.hit_check(x, y)) { hurt(parent.piggy1); if (!visible) { return; } }
            controls = this.get_controls();
            if (shooting)
            {
                // Holding fire with a direction turns the player without walking, and clearing
                // halfstep drops the half-cell draw offset.
                if (controls < 5 && controls > 0 && controls != facing)
                {
                    facing = controls;
                    halfstep = false;
                }
                // A clear cell ahead gets a bullet tagged -colour, while a wall ahead is drilled
                // instead.
                if (wallcheck(facing))
                {
                    parent.new_bullet(x,y,facing,-color);
                    parent.shoot_sfx.cue();
                }
                else { this.drill(); }
            }
            else
            {
                // Standing still sets no reload, so the next input acts at once; otherwise the
                // wait is 5 calls, or 10 when firing without rapidshot.
                if (controls == 0)
                {
                    return;
                }
                this.walk(controls);
            }
            if (shooting && !rapidshot) { reload = 10; }
            else { reload = 5; }
        }

        public void hurt(sprite_class attacker)
        {
            if (grace > 0) { parent.wallbreak_sfx.cue(); return; }
            // A held qred absorbs the hit: one is spent and a flickering type 0 explosion is
            // shown, but the player survives.
            if (qreds > 0)
            {
                qreds--;
                parent.new_implosion(0);
                parent.new_explosion(x,y,0);
                return;
            }
            visible = false;
            // The player respawns while lives stay at 0 or above. For example, with 1 life dying
            // leaves 0 and an implosion at the start corner; dying again leaves -1, which takes
            // the player out and starts inactive_move's 50-call timer.
            lives--;
            parent.died_on_level = true;
            lvibe = .75f;
            parent.new_explosion(x,y,color);
            parent.clear_reapers();
            if (lives > -1) {parent.new_implosion((int)startpos.X,(int)startpos.Y,type,color);}
            else
            {
                active = false;
                reload = 50;
            }
            // Kill points go to the shooting player unless it shot itself.
            if (attacker.is_player_bullet())
            {
                int shooter = -attacker.type - 1;
                if (shooter != color - 1)
                {
                    parent.player[shooter].score += PK_POINTS;
                }
            }
        }
       

        public void draw(SpriteBatch spriteBatch)
        {
            if (!visible) { return; }
            Rectangle legs;
            Rectangle body;
            Texture2D tex;
            Vector2 position;
            Vector2 origin;
            Color col;
            Color priCol;
            tex = parent.player_tex;
            // (x+3)*8 puts cell 0 at pixel 24. origin is the middle of an 8 by 8 frame, so drawing
            // at position + origin with that origin rotates or flips the frame about its centre
            // while keeping it on the cell.
            position = new Vector2((x + 3) * 8, (y + 3) * 8);
            origin = new Vector2(4, 4);
            col = sprite_color(color);
            // The legs use a tone that differs for colour 2, and the body uses the player colour.
            if (color == 2) { priCol = Color.SaddleBrown; }
            else { priCol = Color.PeachPuff; }
            // Victory frames sit at texture x 16. Four qred sprites 90 degrees apart are placed at
            // pol2cart of reload*4 + i*90 and reload/4, with colour cycling every 5 reload steps.
            // This draw also forces halfstep off and facing right.
            if (parent.winner == color && parent.bossfight < 1)
            {
                legs = new Rectangle(16,0,8,8);
                body = new Rectangle(16,8,8,8);
                halfstep = false;
                facing = FACE_RIGHT;
                for (int i=0;i<4;i++)
                {
                    spriteBatch.Draw(parent.qred_tex,pol2cart(reload*4 + i*90, reload/4) + position,sprite_color(reload/5%4 + 1));
                }
            }
            else
            {
                // Under superspeed the frame follows superstep and halfstep is forced off, so no
                // half-cell offset is drawn.
                if (superspeed)
                {
                    legs = new Rectangle(superstep ? 8 : 0, 0, 8, 8);
                    body = new Rectangle(superstep ? 8 : 0, 8, 8, 8);
                    halfstep = false;
                }
                else
                {
                    // Frame x alternates between 0 and 8 with halfstep; texture row 0 holds the
                    // legs and row 8 the body.
                    legs = new Rectangle(halfstep ? 8 : 0, 0, 8, 8);
                    body = new Rectangle(halfstep ? 8 : 0, 8, 8, 8);
                }
            }
            // Right is drawn as stored, down and up turn by plus and minus a quarter turn, and
            // left flips horizontally; halfstep shifts the sprite 4 pixels along its facing.
            switch (facing)
            {
                case FACE_RIGHT:
                    if (halfstep) { position += new Vector2(4, 0); }
                    spriteBatch.Draw(tex, position, legs, priCol);
                    spriteBatch.Draw(tex, position, body, col);
                    break;
                case FACE_DOWN:
                    if (halfstep) { position += new Vector2(0, 4); }
                    spriteBatch.Draw(tex, position + origin, legs, priCol, (float)Math.PI / 2, origin, new Vector2(1, 1), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex, position + origin, body, col, (float)Math.PI / 2, origin, new Vector2(1, 1), SpriteEffects.None, 0);
                    break;
                case FACE_LEFT:
                    if (halfstep) { position -= new Vector2(4, 0); }
                    spriteBatch.Draw(tex, position + origin, legs, priCol, 0, origin, new Vector2(1, 1), SpriteEffects.FlipHorizontally, 0);
                    spriteBatch.Draw(tex, position + origin, body, col, 0, origin, new Vector2(1, 1), SpriteEffects.FlipHorizontally, 0);
                    break;
                case FACE_UP:
                    if (halfstep) { position -= new Vector2(0, 4); }
                    spriteBatch.Draw(tex, position + origin, legs, priCol, -(float)Math.PI / 2, origin, new Vector2(1, 1), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex, position + origin, body, col, -(float)Math.PI / 2, origin, new Vector2(1, 1), SpriteEffects.None, 0);
                    break;
            }
        }
    }
}
