/*
 * Runs the per-tick behaviour and drawing for the board's monsters and for the piggy boss. Each
 * tick, monster_class.move waits out a reload countdown and then tries a contact attack on the
 * facing tile. If no attack lands, it picks a type-specific plan: chase, flee, seek a target,
 * shoot or wander. Nearly every plan ends in charge, which steps, drills or turns and sets the
 * next reload. hurt settles damage: bounces, the qred shield, scoring, death and the cobrapede
 * chain. piggy1_class is a fixed-position boss that takes hits until its hp runs out, then grows a
 * square, strikes every sprite and finally hands over to a piggy2 monster.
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
    /// <summary>
    /// A single board creature whose behaviour depends entirely on its integer type. It relies on
    /// the shared parent game for its monster, player and qred arrays and the block grid. Fields
    /// such as reload, facing, halfstep and follower carry state between move calls.
    /// </summary>
    public class monster_class : sprite_class
    {
        public monster_class(maingame_class p)
        {
            parent = p;            
        }

        /// <summary>
        /// Resets the sprite for reuse at (xx, yy) with type t and color c. follower pointing at
        /// itself marks a cobrapede with no body. Any ability flags left from an earlier life are
        /// recomputed here.
        /// </summary>
        public void start(int xx, int yy, int t, int c)
        {
            x = xx;
            y = yy;
            type = t;
            color = c;
            qreds = 0;
            follower = this;
            halfstep = false;
            visible = true;
            // Random.Next(4)+1 yields 1 to 4, the same range of direction codes that the loops
            // over i = 1..4 elsewhere use.
            if (type == (int)constants_class.monster_enum.dweeb_hive)
                facing = FACE_RIGHT;
            else
                facing = parent.random.Next(4) + 1;
            powerdrill = (type == (int)constants_class.monster_enum.dogdozer ||
                type == (int)constants_class.monster_enum.cobrapede);
            superspeed = (type == (int)constants_class.monster_enum.tallephant ||
                type == (int)constants_class.monster_enum.dweeb_hive);
            parent.monster_sfx[t].cue();
        }

        /// <summary>
        /// Returns true only when something was actually engaged on the facing tile; move then sets
        /// a 10-tick reload and skips its normal movement.
        /// </summary>
        private bool attack()
        {
            int p;
            if (type == (int)constants_class.monster_enum.splood && visible)
                return false;

            // occupied reports 0 for an empty tile, -(index+1) for a player and +(index+1) for a
            // monster, so p = -1 means player[0] and p = 3 means monster[2].
            p = occupied(facing);
            if (p == 0)
                return false;
            if (p < 0) {
                // Same-colored players are spared; neeners and gronks never damage players at all.
                if (parent.player[-p - 1].color == color || type == (int)constants_class.monster_enum.neener ||
                    type == (int)constants_class.monster_enum.gronk)
                    return false;
                parent.player[-p - 1].hurt(this);
            } else {
                int m = parent.monster[p - 1].type;
                // A body segment ahead blocks every type except the cobrapede. The cobrapede first
                // tries to reverse onto an empty tile behind it. Only when boxed in does it hit
                // the segment, which segment.hurt turns into just a drill sound, yet it still
                // counts as an attack.
                if (m == (int)constants_class.monster_enum.segment) {
                    if (type == (int)constants_class.monster_enum.cobrapede) {
                        if (occupied(opposite_dir(facing)) == 0) {
                            facing = opposite_dir(facing);
                            return false;
                        }
                        hurt(parent.monster[p - 1]);
                        return true;
                    }
                    return false;
                }
                // Reapers, piggy2 and cobrapede heads are never harmed by ordinary contact
                // attacks.
                if (m == (int)constants_class.monster_enum.reaper ||
                    m == (int)constants_class.monster_enum.piggy2 ||
                    m == (int)constants_class.monster_enum.cobrapede)
                    return false;
                // Neeners never damage other monsters, and dweebs never attack their own hives.
                if (type == (int)constants_class.monster_enum.neener) return false;
                if (type == (int)constants_class.monster_enum.dweeb && m == (int)constants_class.monster_enum.dweeb_hive)
                    return false;
                parent.monster[p - 1].hurt(this);
            }

            return true;
        }

        /// <summary>
        /// Moves one tile forward when possible and sets the next reload. If the way ahead is not
        /// open it drills with a longer 10-tick reload. If another sprite stands there, no reload
        /// is set, so move retries on the next tick.
        /// </summary>
        private void charge()
        {
            if (!wallcheck(facing)) {
                drill();
                reload = 10;
            } else if (occupied(facing) == 0) {
                // Superspeed monsters flip superstep instead of halfstep. draw uses whichever flag
                // applies to choose the animation frame and the half-tile offset.
                if (superspeed)
                    superstep = !superstep;
                else
                    halfstep = !halfstep;
                // A cemanx leaves a block of value 4 on each tile it leaves.
                if (type == (int)constants_class.monster_enum.cemanx)
                    parent.blocks[x, y] = WALL_STR;
                step(facing);
                loop_around();
                reload = 5;
                // The pickup check runs after loop_around, so it sees the tile the monster finally
                // lands on.
                qred_get_check();
            } else if (type == (int)constants_class.monster_enum.cobrapede && occupied(facing) > 0 &&
                parent.monster[occupied(facing) - 1].type == (int)constants_class.monster_enum.segment) {
                    // A cobrapede blocked by a segment turns round unless a segment also sits
                    // behind it. So an empty tile, a player or any other monster behind it lets it
                    // reverse.
                    int o = opposite_dir(facing);
                    if (occupied(o) < 1 || parent.monster[occupied(o) - 1].type != (int)constants_class.monster_enum.segment)
                        facing = o;
            }
        }

        /// <summary>
        /// Heads for the nearest visible qred by Manhattan distance, then charges. Ties go to the
        /// lowest index because the comparison is strict. For example, qreds at distances 3 and 5
        /// select the one at 3.
        /// </summary>
        private void seek_qred()
        {
            // Starting the best distance at 42 means a target 42 or more tiles away is treated as
            // not found.
            int n = 42;
            int dif;
            int w = -1;
            for (int i = 0; i < MAX_QREDS; i++) {
                if (!parent.qred[i].visible)
                    continue;
                dif = Math.Abs(x - parent.qred[i].x) + Math.Abs(y - parent.qred[i].y);
                if (dif < n) {
                    n = dif;
                    w = i;
                }
            }
            // The fallbacks chain for piggy2: no qred sends it to seek_player, which falls through
            // to seek_monster. Other types just take a random walk of 0 to 4 with a 5-tick reload.
            if (w < 0) {
                // can't find a QRed to save our lives...
                if (type == (int)constants_class.monster_enum.piggy2) seek_player();
                else {
                    walk(parent.random.Next(5));
                    reload = 5;
                }
            } else {
                // Facing is only re-aimed while halfstep is clear, so the heading stays fixed
                // across the second half of each toggle.
                if (!halfstep) {
                    int xx, yy;
                    xx = parent.qred[w].x;
                    yy = parent.qred[w].y;
                    if (Math.Abs(x - xx) > Math.Abs(y - yy))
                        facing = (x < xx ? FACE_RIGHT : FACE_LEFT);
                    else
                        facing = (y < yy ? FACE_DOWN : FACE_UP);
                    // The first open direction that closes the gap, tried in the order right,
                    // down, left, up, overrides the axis choice. Example: from (5,5) to (8,6) the
                    // axis rule picks right. If right is walled but down is open, it goes down. If
                    // both are walled, it keeps facing right and charge drills.
                    if (x < xx && wallcheck(FACE_RIGHT))
                        facing = FACE_RIGHT;
                    else if (y < yy && wallcheck(FACE_DOWN))
                        facing = FACE_DOWN;
                    else if (x > xx && wallcheck(FACE_LEFT))
                        facing = FACE_LEFT;
                    else if (y > yy && wallcheck(FACE_UP))
                        facing = FACE_UP;
                }
                charge();
            }
        }

        /// <summary>
        /// Same targeting as seek_qred, applied to visible players. Used by reapers and as piggy2's
        /// second fallback.
        /// </summary>
        private void seek_player()
        {
            int n = 42;
            int dif;
            int w = -1;
            for (int i = 0; i < MAX_PLAYERS; i++) {
                if (!parent.player[i].visible)
                    continue;
                dif = Math.Abs(x - parent.player[i].x) + Math.Abs(y - parent.player[i].y);
                if (dif < n) {
                    n = dif;
                    w = i;
                }
            }
            // Only piggy2 escalates to chasing other monsters; every other type wanders.
            if (w < 0) {
                // no player left...
                if (type == (int)constants_class.monster_enum.piggy2) seek_monster();
                else {
                    walk(parent.random.Next(5));
                    reload = 5;
                }
            } else {
                if (!halfstep) {
                    int xx, yy;
                    xx = parent.player[w].x;
                    yy = parent.player[w].y;
                    if (Math.Abs(x - xx) > Math.Abs(y - yy))
                        facing = (x < xx ? FACE_RIGHT : FACE_LEFT);
                    else
                        facing = (y < yy ? FACE_DOWN : FACE_UP);
                    if (x < xx && wallcheck(FACE_RIGHT))
                        facing = FACE_RIGHT;
                    else if (y < yy && wallcheck(FACE_DOWN))
                        facing = FACE_DOWN;
                    else if (x > xx && wallcheck(FACE_LEFT))
                        facing = FACE_LEFT;
                    else if (y > yy && wallcheck(FACE_UP))
                        facing = FACE_UP;
                }
                charge();
            }
        }

        /// <summary>
        /// Same targeting again over other visible monsters, reached from seek_player once no
        /// player is visible.
        /// </summary>
        private void seek_monster()
        {
            int n = 42;
            int dif;
            int w = -1;
            for (int i = 0; i < MAX_MONSTERS; i++) {
                if (!parent.monster[i].visible || parent.monster[i] == this)
                    continue;
                // Reapers and segments are never chosen as targets.
                if (parent.monster[i].type == (int)constants_class.monster_enum.reaper ||
                    parent.monster[i].type == (int)constants_class.monster_enum.segment)
                    continue;
                dif = Math.Abs(x - parent.monster[i].x) + Math.Abs(y - parent.monster[i].y);
                if (dif < n) {
                    n = dif;
                    w = i;
                }
            }
            if (w < 0) {
                // no monsters to follow...
                if (type == (int)constants_class.monster_enum.cobrapede) seek_qred();
                else {
                    walk(parent.random.Next(5));
                    reload = 5;
                }
            } else {
                if (!halfstep) {
                    int xx, yy;
                    xx = parent.monster[w].x;
                    yy = parent.monster[w].y;
                    if (Math.Abs(x - xx) > Math.Abs(y - yy))
                        facing = (x < xx ? FACE_RIGHT : FACE_LEFT);
                    else
                        facing = (y < yy ? FACE_DOWN : FACE_UP);
                    if (x < xx && wallcheck(FACE_RIGHT))
                        facing = FACE_RIGHT;
                    else if (y < yy && wallcheck(FACE_DOWN))
                        facing = FACE_DOWN;
                    else if (x > xx && wallcheck(FACE_LEFT))
                        facing = FACE_LEFT;
                    else if (y > yy && wallcheck(FACE_UP))
                        facing = FACE_UP;
                }
                charge();
            }
        }

        /// <summary>
        /// Picks a facing toward s, testing right, down, left, up in that order. An invisible
        /// target gives a random direction from 1 to 4. Callers only pass sprites in the same row
        /// or column, so the first matching test points straight at it.
        /// </summary>
        private void pursue(sprite_class s)
        {
            if (!s.visible) facing = parent.random.Next(1, 5);
            else if (s.x > x) facing = FACE_RIGHT;
            else if (s.y > y) facing = FACE_DOWN;
            else if (s.x < x) facing = FACE_LEFT;
            else facing = FACE_UP;
        }

        /// <summary>
        /// Mirror of pursue: each test picks the opposite direction, so the monster turns away from
        /// s.
        /// </summary>
        private void flee(sprite_class s)
        {
            if (!s.visible) facing = parent.random.Next(1, 5);
            else if (s.x > x) facing = FACE_LEFT;
            else if (s.y > y) facing = FACE_UP;
            else if (s.x < x) facing = FACE_RIGHT;
            else facing = FACE_DOWN;
        }

        /// <summary>
        /// True when s is visible and shares a row or column with no block greater than 0 between
        /// them. A sprite on the same tile counts as seen because both loops run empty.
        /// </summary>
        private bool can_see(sprite_class s)
        {
            int i;

            if (s == this) return false;
            if (!s.visible) return false;
            // Diagonal positions are never visible.
            if ((x != s.x) && (y != s.y)) return false;
            // Each scan runs from the lower coordinate up to but not including the higher one.
            if (x == s.x) {
                if (y > s.y)
                    for (i = s.y; i < y; i++) {
                        if (parent.blocks[x, i] > 0) return false;
                    }
                else
                    for (i = y; i < s.y; i++) {
                        if (parent.blocks[x, i] > 0) return false;
                    }
            } else if (y == s.y) {
                if (x > s.x)
                    for (i = s.x; i < x; i++) {
                        if (parent.blocks[i, y] > 0) return false;
                    }
                else
                    for (i = x; i < s.x; i++) {
                        if (parent.blocks[i, y] > 0) return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Chases the first sprite of type t, by monster index, that can_see finds and steps with
        /// charge. Returns false without moving if none is in line, so the caller can try another
        /// plan.
        /// </summary>
        private bool pursue_monster_type(constants_class.monster_enum t)
        {
            for (int i = 0; i < MAX_MONSTERS; i++) {
                if ((parent.monster[i] == this) || (parent.monster[i].type != (int)t))
                    continue;
                if (can_see(parent.monster[i])) {
                    pursue(parent.monster[i]);
                    charge();
                    return true;
                }
            }
            return false;
        }

        private bool flee_monster_type(constants_class.monster_enum t)
        {
            for (int i = 0; i < MAX_MONSTERS; i++) {
                if ((parent.monster[i] == this) || (parent.monster[i].type != (int)t))
                    continue;
                if (can_see(parent.monster[i])) {
                    flee(parent.monster[i]);
                    charge();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chases the first monster in line of sight of any type, including reapers and segments.
        /// </summary>
        private void aggrogator_move()
        {
            bool s = false;
            for (int i = 0; i < MAX_MONSTERS; i++) {
                if (can_see(parent.monster[i])) {
                    pursue(parent.monster[i]);
                    s = true;
                    break;
                }
            }
            if (s) charge();
            else walk(parent.random.Next(5));
            // This overwrites whatever reload charge set, so even a drilling aggrogator waits only
            // 5 ticks.
            reload = 5;
        }

        /// <summary>
        /// Without a qred a myzer goes hunting for one. While holding one it stands still and fires
        /// along its line of sight instead.
        /// </summary>
        public void myzer_move()
        {
            bool s;
            if (qreds < 1)
                seek_qred();
            else {
                s = false;
                // No break here, so when several monsters are in line the last one by index sets
                // the facing.
                for (int i = 0; i < MAX_MONSTERS; i++) {
                    if (can_see(parent.monster[i])) {
                        pursue(parent.monster[i]);
                        s = true;
                    }
                }
                if (!s) {
                    for (int i = 0; i < MAX_PLAYERS; i++) {
                        if (can_see(parent.player[i]) && (parent.player[i].color != color)) {
                            pursue(parent.player[i]);
                            s = true;
                        }
                    }
                }
                // Firing costs a 15-tick reload; seeing nothing leaves a 5-tick reload and no
                // movement.
                if (s) {
                    shoot(facing);
                    reload = 15;
                } else
                    reload = 5;
            }
        }

        /// <summary>
        /// Same row gives right or left by x; otherwise y alone decides down or up. A sprite on the
        /// same tile comes out as left.
        /// </summary>
        public int get_dir(sprite_class v)
        {
            if (v.y == y) {
                if (v.x > x)
                    return FACE_RIGHT;
                else
                    return FACE_LEFT;
            } else {
                if (v.y > y)
                    return FACE_DOWN;
                else
                    return FACE_UP;
            }
        }

        /// <summary>
        /// Steers a cobrapede head toward the first qred in line, else the first non-segment,
        /// non-reaper monster. It always ignores targets directly behind it so the head never
        /// doubles back into its body. With no target it keeps its facing and charges anyway.
        /// </summary>
        public void cobrapede_move()
        {
            sprite_class s;
            bool r = false;
            for (int i = 0; i < MAX_QREDS; i++) {
                s = parent.qred[i];
                // Comparing get_dir with the opposite of facing filters out anything straight
                // behind.
                if ((can_see(s)) && (get_dir(s) != opposite_dir(facing))) {
                    pursue(s);
                    r = true;
                    break;
                }
            }
            if (!r) {
                for (int i = 0; i < MAX_MONSTERS; i++) {
                    s = parent.monster[i];
                    if (can_see(s) && s.type != (int)constants_class.monster_enum.segment && s.type != (int)constants_class.monster_enum.reaper && (get_dir(s) != opposite_dir(facing))) {
                        pursue(s);
                        r = true;
                        break;
                    }
                }
            }
            // move calls move_follower right after this step so the body trails the head.
            charge();
        }

        public void shoot(int d)
        {
            parent.new_bullet(x, y, d, 0);
            parent.shoot_sfx.cue();
        }

        public void wander()
        {
            walk(parent.random.Next(5));
            reload = 5;
        }

        /// <summary>
        /// Per-tick driver. It stops early for invisible monsters, the piggy2 victory, a pending
        /// reload, the hive's spawn and a successful attack, in that order. Only then does it fall
        /// back to the per-type plan.
        /// </summary>
        public void move()
        {
            if (!visible) return;

            // Once a winner exists, piggy2 only dances and never moves or attacks.
            if (parent.winner > 0 && (type == (int)constants_class.monster_enum.piggy2)) {
                victory_dance();
                return;
            }

            if (reload > 0) {
                reload--;
                return;
            }
            // Standing in the boss's hit zone hurts the monster with piggy1 as attacker. The turn
            // still continues afterwards, even if the monster was just hidden.
            if (parent.piggy1.hit_check(x, y)) hurt(parent.piggy1);

            // A dweeb hive only spawns dweebs at its own tile and never moves; its long 100-tick
            // pause sets the spawn rate.
            if (type == (int)constants_class.monster_enum.dweeb_hive) {
                // lay an egg
                parent.new_monster(x, y, (int)constants_class.monster_enum.dweeb, color);
                superstep = !superstep;
                reload = DWEEB_HIVE_RELOAD;
                return;
            }
            // After landing an attack, a dweeb destroys itself by hurting itself, which still
            // spends a qred first if it holds any.
            if (attack()) {
                // attack adjacent tile...
                if (type == (int)constants_class.monster_enum.dweeb)
                    hurt(this);
                else if (type == (int)constants_class.monster_enum.umbrellaman) {
                    // Color cycles 1 to 4: 4 becomes 1, 2 becomes 3.
                    color = (color % 4) + 1;
                    halfstep = false;
                    // The umbrellaman returns fire along every open direction except the one it
                    // faces.
                    for (int i = 1; i < 5; i++) {
                        if ((facing == i) || !wallcheck(i))
                            continue;
                        parent.new_bullet(x, y, i, 0);
                    }
                    parent.monster_sfx[type].cue();
                }
                reload = 10;
            } else {
                // Each case either chases or flees the types named, falling back to wander or a
                // straight charge when none is in line.
                switch ((constants_class.monster_enum)type) {
                    case constants_class.monster_enum.chom:
                        if (!pursue_monster_type(constants_class.monster_enum.dweeb)) {
                            if (!pursue_monster_type(constants_class.monster_enum.dweeb_hive))
                                wander();
                        }
                        break;
                    // Dogdozers and cemanx hunt each other and otherwise keep charging forward.
                    case constants_class.monster_enum.dogdozer:
                        if (!pursue_monster_type(constants_class.monster_enum.cemanx)) charge();
                        break;
                    case constants_class.monster_enum.cemanx:
                        if (!pursue_monster_type(constants_class.monster_enum.dogdozer)) charge();
                        break;
                    case constants_class.monster_enum.bounceback:
                        if (!flee_monster_type(constants_class.monster_enum.myzer)) {
                            if (!flee_monster_type(constants_class.monster_enum.guttersnipe)) wander();
                        }
                        break;
                    case constants_class.monster_enum.gronk:
                        if (!pursue_monster_type(constants_class.monster_enum.myzer)) wander();
                        break;
                    case constants_class.monster_enum.tallephant:
                        if (!pursue_monster_type(constants_class.monster_enum.zook)) wander();
                        break;
                    case constants_class.monster_enum.zook:
                        if (!pursue_monster_type(constants_class.monster_enum.tallephant)) wander();
                        break;
                    case constants_class.monster_enum.umbrellaman:
                        if (!pursue_monster_type(constants_class.monster_enum.neener)) wander();
                        break;
                    case constants_class.monster_enum.aggrogator:
                        aggrogator_move();
                        break;
                    case constants_class.monster_enum.myzer:
                        myzer_move();
                        break;
                    case constants_class.monster_enum.mulector:
                    case constants_class.monster_enum.piggy2:
                        seek_qred();
                        break;
                    case constants_class.monster_enum.cobrapede:
                        cobrapede_move();
                        move_follower();
                        break;
                    case constants_class.monster_enum.segment:
                        // can't control body segments
                        break;
                    case constants_class.monster_enum.reaper:
                        seek_player();
                        break;
                    case constants_class.monster_enum.guttersnipe:
                        // Next(5) gives 0 to 4, so a guttersnipe fires about one tick in five, and
                        // only when the facing tile is open. Every other roll is used as the walk
                        // direction.
                        int d = parent.random.Next(5);
                        if (d == 0 && wallcheck(facing)) {
                            shoot(facing);
                            reload = 10;
                        } else {
                            walk(d);
                            reload = 5;
                        }
                        break;
                    default:
                        wander();
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the shot back the way it came. Direction codes above 2 drop by 2 and the rest rise
        /// by 2, pairing 1 with 3 and 2 with 4.
        /// </summary>
        private void bounce_bullet(int f)
        {
            int d;
            //bounce back...
            if (f > 2) d = f - 2;
            else d = f + 2;
            parent.new_bullet(x, y, d, 0);
            parent.monster_sfx[type].cue();
        }

        /// <summary>
        /// Turns this victim into the new cobrapede head and demotes the attacking head into its
        /// first segment. The chain grows by one at the front.
        /// </summary>
        public void become_cobrapede(sprite_class attacker)
        {
            type = (int)constants_class.monster_enum.cobrapede;
            superspeed = false;
            powerdrill = true;
            halfstep = false;
            color = 6;
            reload = 5;
            // The new head records the attacker's tile and facing as its previous position, which
            // the follower logic uses to trail.
            oldx = attacker.x;
            oldy = attacker.y;
            facing = attacker.facing;
            oldfacing = attacker.facing;
            attacker.reload = 0;
            attacker.type = (int)constants_class.monster_enum.segment;
            attacker.halfstep = false;
            follower = attacker;
            parent.monster_sfx[(int)constants_class.monster_enum.cobrapede].cue();
        }

        /// <summary>
        /// Applies one hit from attacker. Early returns for immunity and shields skip the closing
        /// explosion.
        /// </summary>
        public void hurt(sprite_class attacker)
        {
            // Bounce rules are checked before the qreds shield, so a bounced shot never uses up a
            // qred. A negative attacker type is treated as a bullet; a bounceback bounces only when
            // the shot travels the same way it faces, i.e. it was hit from behind.
            if ((type == (int)constants_class.monster_enum.bounceback) && (attacker.type < 0) && (facing == attacker.facing)) {
                bounce_bullet(attacker.facing);
                return;
            }
            if ((type == (int)constants_class.monster_enum.gronk) && (attacker.type < 0)) {
                bounce_bullet(attacker.facing);
                return;
            }
            if ((type == (int)constants_class.monster_enum.reaper) && (attacker != this)) {
                parent.drill_sfx.cue();
                return;
            }
            if ((type == (int)constants_class.monster_enum.segment) && (attacker != this)) {
                parent.drill_sfx.cue();
                return;
            }
            if ((type == (int)constants_class.monster_enum.piggy2) && (attacker.type < 0)) {
                bounce_bullet(attacker.facing);
                return;
            }
            // A held qred absorbs the hit and is spent instead of the monster dying.
            if (qreds > 0) {
                qreds--;
                parent.new_implosion(0);
                parent.new_explosion(x, y, 0);
                return;
            }
            // A cobrapede that reaches an unshielded monster absorbs it rather than killing it.
            if (attacker.type == (int)constants_class.monster_enum.cobrapede) {
                become_cobrapede(attacker);
            } else {
                if (attacker.is_player_bullet()) {

                    // Player bullets encode the owner as a negative type: type -1 gives player 0,
                    // -2 gives player 1.
                    int p = -attacker.type - 1;
                    int s;
                    // A lone cobrapede head (follower is itself) is worth 500; a head with a body
                    // is worth 1.
                    if (type == (int)constants_class.monster_enum.cobrapede) {
                        if (follower == this) s = 500;
                        else s = 1;
                    } else s = parent.monster_points[type];
                    // Killing a monster of your own color costs the same points it would otherwise
                    // earn.
                    if (color == parent.player[p].color)
                        parent.player[p].score -= s;
                    else
                        parent.player[p].score += s;
                }
                visible = false;
                // A dying splood fires a bullet in every open direction from 1 to 4.
                if (type == (int)constants_class.monster_enum.splood) {
                    halfstep = false;
                    for (int i = 1; i < 5; i++) {
                        if (wallcheck(i))
                            parent.new_bullet(x, y, i, 0);
                    }
                } else if (type == (int)constants_class.monster_enum.cobrapede) {
                    // The first segment becomes the new head, so killing a head shortens the chain
                    // instead of clearing it.
                    follower.type = (int)constants_class.monster_enum.cobrapede;
                    follower.super_loop_around();
                }
            }
            // Final explosion in the monster's color, also shown when the monster was absorbed
            // into a cobrapede.
            parent.new_explosion(x, y, color);
        }

        /// <summary>
        /// Victory pose: the piggy sprite with four qreds orbiting it, using reload as the
        /// animation clock. It also resets halfstep and facing as a side effect.
        /// </summary>
        private void draw_piggy_win(SpriteBatch spriteBatch, Texture2D tex)
        {
            Rectangle srect = new Rectangle(0, BLOCKSIZE * type,
                BLOCKSIZE, BLOCKSIZE);
            Vector2 v = new Vector2(((x + 3) * BLOCKSIZE), ((y + 3) * BLOCKSIZE));
            halfstep = false;
            facing = FACE_RIGHT;
            for (int i = 0; i < 4; i++) {
                // The four qreds are spaced i*90 apart in angle and share radius reload/4.
                // Example: reload 20 gives radius 5 and color index (20/5 % 4)+1 = 1.
                spriteBatch.Draw(parent.qred_tex, pol2cart(reload * 4 + i * 90, reload / 4) + v,
                    sprite_color((reload / 5 % 4) + 1));
            }
            spriteBatch.Draw(tex, v, srect, Color.White);
        }

        public void draw(SpriteBatch spriteBatch, Texture2D tex)
        {
            if (!visible) return;
            if (parent.winner > 0 && (type == (int)constants_class.monster_enum.piggy2)) {
                draw_piggy_win(spriteBatch, tex);
            } else {
                // Frame column 0 or BLOCKSIZE is chosen by the step toggle; the row is the monster
                // type.
                Rectangle srect;
                if (superspeed)
                {
                    srect = new Rectangle(superstep ? BLOCKSIZE : 0, BLOCKSIZE * type, BLOCKSIZE, BLOCKSIZE);
                    halfstep = false;
                }
                else
                    srect = new Rectangle(halfstep ? BLOCKSIZE : 0, BLOCKSIZE * type, BLOCKSIZE, BLOCKSIZE);
                // Board tiles are drawn 3 blocks in from the screen's top-left corner.
                Vector2 v = new Vector2(((x + 3) * BLOCKSIZE), ((y + 3) * BLOCKSIZE));
                Vector2 origin = new Vector2(BLOCKSIZE / 2, BLOCKSIZE / 2);
                Color c = sprite_color(color);
                switch (facing) {
                    // Right is drawn at the tile corner directly. The other facings draw at
                    // v+origin with the origin at the center, which lands on the same corner
                    // before rotating or flipping.
                    case FACE_RIGHT:
                        // right
                        if (halfstep)
                            v += new Vector2(BLOCKSIZE / 2, 0);
                        spriteBatch.Draw(tex, v, srect, c);
                        break;
                    case FACE_DOWN:
                        // down
                        if (halfstep)
                            v += new Vector2(0, BLOCKSIZE / 2);
                        // Down, left and up reuse the right-facing art by rotating a quarter turn
                        // either way or flipping horizontally.
                        spriteBatch.Draw(tex, v + origin, srect, c, ((float)Math.PI / 2), origin, new Vector2(1, 1), SpriteEffects.None, 0);
                        break;
                    case FACE_LEFT:
                        // left
                        if (halfstep)
                            v -= new Vector2(BLOCKSIZE / 2, 0);
                        spriteBatch.Draw(tex, v + origin, srect, c, 0, origin, new Vector2(1, 1), SpriteEffects.FlipHorizontally, 0);
                        break;
                    case FACE_UP:
                        // up
                        if (halfstep)
                            v -= new Vector2(0, BLOCKSIZE / 2);
                        spriteBatch.Draw(tex, v + origin, srect, c, -((float)Math.PI / 2), origin, new Vector2(1, 1), SpriteEffects.None, 0);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The level boss, fixed at tile (10,10). It absorbs PIGGY_MAXHP hits per life, then grows a
    /// pink square until it passes the screen width. That expanding square hurts every visible
    /// sprite and costs the boss one of its PIGGY_SIZE lives.
    /// </summary>
    public class piggy1_class : sprite_class
    {
        public const int PIGGY_SIZE = 3;
        public const int PIGGY_MAXHP = 8; // how many chances you get to hit him

        /// <summary>
        /// hurted shows the hurt frame until the next full move step clears it. attacking marks the
        /// square-growth phase.
        /// </summary>
        private bool hurted;
        private bool attacking;
        private int hp;
        private int lives;
        private int squaresize;
        private int rot;

        public piggy1_class(maingame_class p)
        {
            parent = p;
        }
        public void start()
        {
            visible = true;
            hurted = false;
            attacking = false;
            hp = piggy1_class.PIGGY_MAXHP;
            lives = piggy1_class.PIGGY_SIZE;
            // The square's resting size shrinks with lives remaining: 24 at 3 lives, 16 at 2.
            squaresize = 8 * lives;
            rot = 0;
            x = 10;
            y = 10;
            type = (int)constants_class.monster_enum.piggy2;
        }

        /// <summary>
        /// Only while bossfight is 1, any tile with both coordinates in 9..11 is inside the boss,
        /// the 3x3 around (10,10).
        /// </summary>
        public bool hit_check(int xx, int yy)
        {
            if (!visible || (parent.bossfight != 1)) return false;
            if (xx > 8 && xx < 12 && yy > 8
                && (yy < 12)) return true;
            return false;
        }

        /// <summary>
        /// Hurts every visible monster and player, with this boss as attacker. Reapers ignore any
        /// attacker but themselves in monster.hurt, so they outlast the loop and are removed
        /// afterwards.
        /// </summary>
        private void attack()
        {
            //well attack everything, lol
            for (int i=0; i<MAX_MONSTERS; i++) {
                if (parent.monster[i].visible)
                    parent.monster[i].hurt(this);
            }
            for (int i=0; i<MAX_PLAYERS; i++) {
                if (parent.player[i].visible)
                    parent.player[i].hurt(this);
            }
            // after attack, implode any reapers that aren't dead
            parent.clear_reapers();
        }

        /// <summary>
        /// Clears the 3x3 of blocks centred on the boss every tick so nothing can build or stay
        /// inside it.
        /// </summary>
        public void clear_blocks()
        {
            for (int i = x - 1; i < x + 2; i++)
                for (int j = y - 1; j < y + 2; j++)
                    parent.blocks[i, j] = 0;
        }

        /// <summary>
        /// Spins every tick, then waits out reload. Idle it acts once per 100 ticks, toggling its
        /// animation frame. While attacking, reload 1 makes the square grow 4 pixels every second
        /// tick.
        /// </summary>
        public void move()
        {
            if (!visible) return;
            clear_blocks();
            // Rotation runs in whole degrees and wraps at 360, before the reload check, so it
            // never pauses.
            rot++;
            rot = rot % 360;
            if (reload > 0) {
                reload--;
                return;
            }

            // The hit that started the attack left hurted set, so the sound plays on the first
            // growth tick after the 100-tick wind-up.
            if (attacking) {
                if (hurted) {
                    parent.win1_sfx.cue();
                    hurted = false;
                }
                squaresize += 4;
                // Once the square outgrows the screen, a life is spent, the square resets smaller,
                // everything is struck and hp refills.
                if (squaresize > parent.screen.Width) {
                    // push everything to the outside!
                    lives--;
                    squaresize = 8 * lives;
                    attack();
                    attacking = false;
                    hp = piggy1_class.PIGGY_MAXHP;
                    if (lives < 1) {
                        visible = false;
                        parent.bossfight = 2;
                        parent.new_monster(x, y, (int)constants_class.monster_enum.piggy2, 0);
                        parent.monster_sfx[(int)constants_class.monster_enum.piggy2].cue();
                    }
                    // Integer division: level 5 implodes 2 monsters, level 1 none.
                    for (int i = 0; i < parent.level / 2; i++)
                        parent.implode_monster();
                }
                reload = 1;
            } else {
                // Resting between attacks, the boss only acts once every 100 ticks.
                reload = 100;
            }
            halfstep = !halfstep;
            hurted = false;
        }

        /// <summary>
        /// Takes one hit unless hidden or mid-attack. At zero hp it enters the attack phase after a
        /// 100-tick pause.
        /// </summary>
        public void hurt()
        {
            if (!visible || attacking)
                return;
            hp--;
            hurted = true;
            // A reload of 1 makes the next move call finish the current wait and run a full step
            // one tick later, clearing hurted.
            reload = 1;
            if (hp < 1) {
                parent.monster_sfx[(int)constants_class.monster_enum.piggy2].cue();
                attacking = true;
                reload = 100;
            }
        }

        /// <summary>
        /// Draws pixeltex scaled by size around the screen center, rotated by rot converted from
        /// degrees to radians.
        /// </summary>
        private void draw_square(SpriteBatch spriteBatch, Texture2D pixeltex, int size, Color c)
        {
            if (!visible) return;
            Vector2 center = new Vector2(parent.screen.Width / 2, parent.screen.Width / 2);
            spriteBatch.Draw(pixeltex, center, null, c, (float)(rot * Math.PI) / 180, new Vector2(.5f, .5f), size,
                SpriteEffects.None, 0);
        }

        public void draw(SpriteBatch spriteBatch, Texture2D pixeltex, Texture2D piggytex)
        {
            if (!visible) return;
            draw_square(spriteBatch, pixeltex, squaresize, Color.DeepPink);
            // The 16x16 sheet picks the column from halfstep and the row from hurted. The sprite
            // is tinted with the HUD qred color while attacking.
            Rectangle srect = new Rectangle(halfstep ? 16 : 0, hurted ? 16 : 0, 16, 16);
            Rectangle drect = new Rectangle(parent.screen.Width / 2 - 8, parent.screen.Width / 2 - 8, 16, 16);
            if (attacking)
                spriteBatch.Draw(piggytex, drect, srect, parent.sprite_color(parent.hud_qreds_color.color));
            else
                spriteBatch.Draw(piggytex, drect, srect, parent.sprite_color(0));
        }
        
    }
}
