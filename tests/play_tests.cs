/*
 * Plays endless games through a game_driver and checks the rules of play: drilling walls by
 * shooting, winning a level with the fourth qred, and the reaper's coming and going. It also
 * covers buying power-ups, the cueing of sounds, pausing, and the order in which hits use up
 * grace, qreds and lives. Private fields are reached by reflection, through game_driver.field or
 * GetField, to set a timer or to see which sound instance played.
 */
using System;
using System.Linq;
using System.Reflection;
using crosstown;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class play_tests
{
    [Fact]
    public void shooting_into_a_wall_drills_it_open()
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            maingame_class game = d.game.maingame;
            // The first player starts at 1,1 facing right.
            game.blocks[2, 1] = constants_class.WALL_STR;
            // The first shot lands on the frame the key goes down, taking one point of strength;
            // holding Z for up to 60 frames must then wear the wall down to 0.
            d.hold(Keys.Z);
            Assert.Equal(constants_class.WALL_STR - 1, game.blocks[2, 1]);
            d.step_until(() => game.blocks[2, 1] == 0, 60);
            d.release(Keys.Z);
        }
    }

    [Fact]
    public void fourth_qred_wins_the_level_for_100_points()
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            maingame_class game = d.game.maingame;
            // The cell right of the start is opened and given a qred; with three held, walking
            // into it gives the fourth, which sets winner to 1 and scores 100.
            game.blocks[2, 1] = 0;
            game.new_qred(2, 1);
            game.player[0].qreds = 3;
            d.hold(Keys.Right);
            d.step_until(() => game.winner == 1, 30);
            d.release(Keys.Right);
            Assert.Equal(100, game.player[0].score);
            d.step_until(() => game.level == 2, 300);
            // One frame after level 2 begins, winner is back to 0.
            d.step();
            Assert.Equal(0, game.winner);
        }
    }

    [Fact]
    public void reaper_comes_when_time_runs_out_and_goes_when_a_player_dies()
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            maingame_class game = d.game.maingame;
            // reaper_timer is private, so reflection sets it to 1 to bring the reaper within 60
            // frames instead of waiting out the level's time.
            typeof(maingame_class).GetField("reaper_timer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, 1);
            Func<bool> reaper = () => game.monster.Any(m => m.visible && m.type == (int)constants_class.monster_enum.reaper);
            d.step_until(reaper, 60);

            game.player[0].grace = 0;
            // With grace cleared the hit counts, and the reaper is gone at once, without another
            // frame being stepped.
            game.player[0].hurt(game.monster[0]);
            Assert.False(reaper());
        }
    }

    static SoundEffectInstance[] instances(sfx_class s)
    {
        // Reads the private sound array of an sfx_class, the instances its sounds are played on.
        return game_driver.field<SoundEffectInstance[]>(s, "sound");
    }

    /// <summary>
    /// The power-up bought plays the sound loaded under its own name, and costs one qred.
    /// </summary>
    [Theory]
    [InlineData(Keys.A, 0, "sfx/powerups/shoes")]
    [InlineData(Keys.S, 1, "sfx/powerups/powerdrill")]
    [InlineData(Keys.D, 2, "sfx/powerups/rapidgun")]
    public void power_up_costs_a_qred_and_plays_its_own_sound(Keys key, int n, string sound)
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            player_class player = d.game.maingame.player[0];
            player.qreds = 2;
            d.hold(key);
            d.release(key);
            Assert.Equal(1, player.qreds);
            // Exactly the bought power-up is on: A gives superspeed, S powerdrill, D rapidshot.
            Assert.Equal(new[] { n == 0, n == 1, n == 2 }, new[] { player.superspeed, player.powerdrill, player.rapidshot });
            SoundEffectInstance played = instances(d.game.maingame.powerup_sfx[n])[0];
            Assert.Equal(SoundState.Playing, played.State);
            // _effect is the effect behind the instance; its name shows which loaded sound was
            // played.
            Assert.Equal(sound, game_driver.field<SoundEffect>(played, "_effect").Name);
        }
    }

    [Fact]
    public void sound_cued_twice_plays_once_on_the_next_instance()
    {
        using (game_driver d = new game_driver())
        {
            d.step();
            sfx_class s = d.game.maingame.shoot_sfx;
            s.cue();
            s.cue();
            // Two cues followed by two plays start only one instance.
            s.play();
            s.play();
            Assert.Equal(1, instances(s).Count(i => i.State == SoundState.Playing));
            // force_play plays on the next instance, index 1.
            s.force_play();
            Assert.Equal(SoundState.Playing, instances(s)[1].State);
        }
    }

    [Fact]
    public void pause_then_escape_returns_to_title()
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            d.press(Keys.Enter);
            Assert.True(d.game.maingame.paused);
            d.press(Keys.Escape);
            Assert.Equal(mode_enum.title, d.game.mode);
            Assert.False(d.game.maingame.player[0].active);
        }
    }

    /// <summary>
    /// A hit in grace does nothing, a held qred takes it, then it costs a life; after the last,
    /// the game is over and the first player's join key goes back to the title.
    /// </summary>
    [Fact]
    public void hits_take_grace_then_qreds_then_lives_then_game_over()
    {
        using (game_driver d = new game_driver())
        {
            d.start_endless();
            maingame_class game = d.game.maingame;
            player_class player = game.player[0];
            sprite_class monster = game.monster[0];

            player.hurt(monster);
            Assert.Equal(3, player.lives);
            Assert.True(player.visible);

            player.grace = 0;
            player.qreds = 1;
            // The held qred absorbs this hit and starts no grace, since the very next hit costs a
            // life.
            player.hurt(monster);
            Assert.Equal(0, player.qreds);
            Assert.Equal(3, player.lives);

            player.hurt(monster);
            Assert.Equal(2, player.lives);
            // Losing a life hides the player.
            Assert.False(player.visible);

            player.lives = 0;
            player.visible = true;
            // With no lives left the player goes inactive, and game over follows on the next
            // frame.
            player.hurt(monster);
            Assert.False(player.active);
            d.step();
            Assert.True(game.gameover);

            d.press(Keys.Z);
            Assert.Equal(mode_enum.title, d.game.mode);
        }
    }
}
