/*
 * Holds the grid state and movement rules shared by the game's moving pieces on a play field whose
 * edges wrap. walk is the entry point: it asks wallcheck whether the next cell is open and
 * occupied whether a monster or player stands there. It then moves in half steps, where the first
 * call only sets halfstep and the second changes x or y; superspeed toggles superstep instead.
 * After each move, loop_around carries the piece across an edge and qred_get_check collects qreds.
 * Drilling and pickups write into the parent's blocks, drilled and qred arrays.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace crosstown
{
  public class sprite_class : constants_class
  {
    public int x, y, facing, color;
    public bool halfstep, superstep, visible;
    public int reload;
    public int qreds;
    public maingame_class parent;
    public int type;
    public bool powerdrill, superspeed, rapidshot;
    public int oldx, oldy, oldfacing;
    public sprite_class follower;
    /// <summary>
    /// Drags a chain of followers: when this piece has left its recorded cell, its follower takes
    /// that old cell, and the call recurses down the chain. Precondition: follower is set, and the
    /// last piece's follower is itself, which ends the recursion.
    /// </summary>
    public void move_follower()
    {
      if( follower == this ) return;
      if(x != oldx || y != oldy)
      {
        follower.x = oldx;
        follower.y = oldy;
        switch( follower.facing )
        {
          case FACE_RIGHT:
          case FACE_LEFT:
            // A sideways-facing follower whose row now differs from the leader's takes the
            // leader's facing, so it turns at the same corner.
            if( y != follower.y ) follower.facing = facing;
            break;
          case FACE_DOWN:
          case FACE_UP:
            if( x != follower.x ) follower.facing = facing;
            break;
        }
        oldx = x;
        oldy = y;
      }
      follower.halfstep = halfstep;
      follower.reload = 0;
      follower.move_follower();
    }

    public bool is_player_bullet()
    {
      if( type > -5 && type < 0 ) return true;
      return false;
    }
    protected int opposite_dir( int n )
    {
      switch( n )
      {
        case FACE_RIGHT: return FACE_LEFT;
        case FACE_DOWN: return FACE_UP;
        case FACE_LEFT: return FACE_RIGHT;
        case FACE_UP: return FACE_DOWN;
      }
      return 0;
    }


    protected void qred_get_check()
    {
      int i;

      // Each visible qred on this cell adds one to qreds and is hidden, with one sound cue per
      // qred.
      for( i = 0; i < MAX_QREDS; i++ ) 
        if(parent.qred[i].x == x && parent.qred[i].y == y &&
          parent.qred[i].visible == true )
      {
        // Gronks, reapers and zooks never collect; they leave the qred in place.
        if(type == (int)monster_enum.gronk || type == (int)monster_enum.reaper || type == (int)monster_enum.zook)
        {
          return;
        }
        qreds++;
        parent.qred[i].visible = false;
        parent.qred_sfx.cue();
      }

    }

    

    /// <summary>
    /// The target cell wraps: moving right from the last column checks column 0. Monsters are
    /// searched before players, so a cell holding both reports the monster.
    /// </summary>
    protected int occupied( int d )
    { // returns index+1 for monster, and -(index+1) for player

      int t_x, t_y, i;
      switch( d )
      {
        case FACE_RIGHT:
          t_x = this.x == PLAY_WIDTH - 1 ? 0 : x + 1;
          t_y = y;
          break;
        case FACE_DOWN:
          t_y = this.y == PLAY_HEIGHT - 1 ? 0 : y + 1;
          t_x = x;
          break;
        case FACE_LEFT:
          t_x = this.x == 0 ? PLAY_WIDTH - 1 : x - 1;
          t_y = y;
          break;
        case FACE_UP:
          t_y = this.y == 0 ? PLAY_HEIGHT - 1 : y - 1;
          t_x = x;
          break;
        default:
          t_x = x;
          t_y = y;
          break;
      }
      for( i = 0; i < MAX_MONSTERS; i++ )
      {
        if( !parent.monster[i].visible ) continue;
        if( parent.monster[i].x == t_x &&
          parent.monster[i].y == t_y ) return i + 1;
      }
      for( i = 0; i < MAX_PLAYERS; i++ )
        if( parent.player[i].x == t_x &&
          parent.player[i].y == t_y && parent.player[i].visible ) return -i - 1;

      return 0;
    }

    /// <summary>
    /// True means direction d is open: on the outer edge, so walk can wrap, or onto a cell whose
    /// blocks value is below 1. Mid-step, only the current facing passes.
    /// </summary>
    protected bool wallcheck( int d )
    {
      const int LAST_COL = PLAY_WIDTH - 1,
                LAST_ROW = PLAY_HEIGHT - 1;
      

      if( halfstep && facing != d ) return false;

      // A zook passes through everything.
      if(type == (int)monster_enum.zook) return true;

      switch( d )
      {
        case FACE_RIGHT:
          if( x >= LAST_COL ) return true;
          if( parent.blocks[x + 1, y] < 1 ) return true;
          break;
        case FACE_DOWN:
          if( y >= LAST_ROW ) return true;
          if( parent.blocks[x, y + 1] < 1 ) return true;
          break;
        case FACE_LEFT:
          if( x <= 0 ) return true;
          if( parent.blocks[x - 1, y] < 1 ) return true;
          break;
        case FACE_UP:
          if( y <= 0 ) return true;      
          if( parent.blocks[x, y - 1] < 1 ) return true;
          break;
      }
      return false;
    }
    protected void step( int d )
    {
      // x or y advances only on the call that clears halfstep, because walk toggles halfstep
      // before calling step.
      if( halfstep ) return;
      switch( d )
      {
        case FACE_RIGHT: x++; break;
        case FACE_DOWN: y++; break;
        case FACE_LEFT: x--; break;
        case FACE_UP: y--; break;
      }
    }
    protected bool halfstep_back( int d ) 
    {
      if( !halfstep ) return false;
      // Directions whose constants differ by exactly 2 count as opposite, so this is true only
      // mid-step when d reverses facing.
      if( Math.Abs( facing - d ) == 2 ) return true;
      return false;
    }

    protected void drill()
    {
      int power = powerdrill ? 2 : 1;
      int d_x = x, d_y = y;

      switch (facing)
      {
        case FACE_RIGHT: d_x = x + 1; break;
        case FACE_DOWN: d_y = y + 1; break;
        case FACE_LEFT: d_x = x - 1; break;
        case FACE_UP: d_y = y - 1; break;
      }
      // Corner cells are skipped. Because edges wrap, an edge cell also stands for its twin on the
      // opposite edge, so drilling one lowers and marks both.
      if( ( d_x == 0 || d_x == PLAY_WIDTH - 1 ) && 
        ( d_y == 0 || d_y == PLAY_HEIGHT - 1 ) ) return;
      if(parent.blocks[d_x, d_y] > 0)
      {
        parent.blocks[d_x, d_y] -= power;
        parent.drilled[d_x, d_y] = true;
        if(d_x == PLAY_WIDTH - 1)
        {
          parent.blocks[0, d_y] -= power;
          parent.drilled[0, d_y] = true;
        }
        if(d_y == PLAY_HEIGHT - 1)
        {
          parent.blocks[d_x, 0] -= power;
          parent.drilled[d_x, 0] = true;
        }
        if(d_x == 0)
        {
          parent.blocks[PLAY_WIDTH - 1, d_y] -= power;
          parent.drilled[PLAY_WIDTH - 1, d_y] = true;
        }
        if(d_y == 0)
        {
          parent.blocks[d_x, PLAY_HEIGHT - 1] -= power;
          parent.drilled[d_x, PLAY_HEIGHT - 1] = true;
        }
      }
      // A powerdrill hit of 2 on a cell at 1 is clamped to 0. Any cell ending at zero, even one
      // already empty, spawns an explosion; otherwise the drill sound plays.
      if(parent.blocks[d_x, d_y] < 0) parent.blocks[d_x, d_y] = 0;
      if(parent.blocks[d_x, d_y] == 0) parent.new_explosion( d_x, d_y, 5 );
      else parent.drill_sfx.cue();
    }

    protected void walk( int d )
    {
      if(d < 1 || d > 4) return;

      // Reversing mid-step cancels the half step without moving, leaving the piece in its previous
      // cell facing d.
      if(halfstep_back( d ))
      {
        halfstep = !halfstep;
        facing = d;
      }
      else if(wallcheck(d) && occupied(d) == 0)
      {
        if( superspeed ) superstep = !superstep;
        else halfstep = !halfstep;
        facing = d;
        step(d);
      }
      else if(wallcheck(facing) && occupied(facing) == 0)
      {
        // When d is blocked, the piece keeps going its current way if that is open; otherwise it
        // only turns toward d, and only between steps.
        if( superspeed ) superstep = !superstep;
        else halfstep = !halfstep;
        step(facing);
      }
      else
      {
        if( d > 0 && !halfstep) facing = d;
      }

      loop_around();
      qred_get_check();
    }

    protected void loop_around()
    {
      if(x < 0 || x > PLAY_WIDTH - 1 ) halfstep = true;
      if(y < 0 || y > PLAY_HEIGHT - 1 ) halfstep = true;

      if(superspeed) super_loop_around();
      else
      {
        // Example: facing right on the last column, the first half step jumps straight to column 0
        // and clears halfstep. A full step that pushed x to PLAY_WIDTH also lands on 0.
        if( !halfstep ) return;

        switch (facing)
        {
          case FACE_RIGHT: 
            if( x >= PLAY_WIDTH - 1 )
            {
              x = 0;
              halfstep = false;
            }
            break;
          case FACE_DOWN: 
            if( y >= PLAY_HEIGHT - 1 )
            {
              y = 0;
              halfstep = false;
            }
            break;
          case FACE_LEFT: 
            if( x <= 0 )
            {
              x = PLAY_WIDTH - 1;
              halfstep = false;
            }
            break;
          case FACE_UP: 
            if( y <= 0 )
            {
              y = PLAY_HEIGHT - 1;
              halfstep = false;
            } 
            break;
        }
      }
    }

    public void super_loop_around()
    {

      // Adding the size first keeps the modulo non-negative, so x of -1 becomes PLAY_WIDTH - 1.
      x += PLAY_WIDTH;
      x %= PLAY_WIDTH;
      y += PLAY_HEIGHT;
      y %= PLAY_HEIGHT;
    }

    /// <summary>
    /// Strips all power-ups on each call and counts reload up. The call that brings reload to
    /// exactly 100 hides the piece and sets off an explosion.
    /// </summary>
    protected void victory_dance()
    {
      qreds = 0;
      powerdrill = false;
      superspeed = false;
      rapidshot = false;
      reload++;
      if(reload == 100)
      {
        visible = false;
        parent.new_explosion( x, y, -1);
        parent.win2_sfx.cue();
      }
    }
  }
}
