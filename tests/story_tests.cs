/*
 * Checks the story mode: the level text screens, skipping levels already cleared without a death,
 * the save that records them, and the path from level 40 through the ending video and credits to
 * the title. Saving is checked from outside, either by starting a second driver on the same save
 * home or by reloading storage. headline reads the private page of the text screen to tell which
 * screen is up.
 */
using System.IO;
using System.Linq;
using crosstown;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

public class story_tests
{
    static string headline(game_driver d)
    {
        return game_driver.field<page_class>(d.game.maingame.textscreen, "page").headline;
    }

    [Fact]
    public void normal_without_save_shows_level_1_and_only_a_fresh_z_starts_play()
    {
        using (game_driver d = new game_driver())
        {
            d.to_menu();
            d.hold(Keys.Z);
            d.step(5);
            Assert.Equal(mode_enum.normal, d.game.mode);
            Assert.True(d.game.maingame.textmode);
            Assert.Equal("LEVEL 1", headline(d));
            // Without a save, no level is marked skippable.
            Assert.DoesNotContain(true, d.game.maingame.level_skippable);

            d.release(Keys.Z);
            d.hold(Keys.Z);
            // The Z held since the menu did not leave the text screen; only this fresh press
            // starts level 1.
            Assert.False(d.game.maingame.textmode);
            Assert.Equal(1, d.game.maingame.level);
        }
    }

    /// <summary>
    /// A level won without a death is saved on the way back to the title; after the next load
    /// its text screen can be skipped, and that of a level not yet cleared cannot.
    /// </summary>
    [Fact]
    public void level_cleared_without_death_is_saved_and_skippable_after_next_load()
    {
        string home;
        using (game_driver d = new game_driver())
        {
            // Kept so the second driver reads the save this one writes.
            home = d.save_home;
            d.to_menu();
            d.press(Keys.Z);
            d.press(Keys.Z);
            maingame_class game = d.game.maingame;
            d.step_until(() => game.player[0].visible);
            // Giving four qreds wins the level without a death.
            game.player[0].qreds = 4;
            d.step_until(() => game.level == 2, 300);
            Assert.True(game.textmode);
            d.step();
            // Z starts level 2, Enter pauses, and Escape goes back to the title, which is when the
            // cleared level is saved.
            d.press(Keys.Z);
            d.press(Keys.Enter);
            d.press(Keys.Escape);
            Assert.Equal(mode_enum.title, d.game.mode);
        }

        using (game_driver d = new game_driver(home))
        {
            d.to_menu();
            d.press(Keys.Z);
            // Z shows level 1's text screen, which the save now marks skippable, so S moves on to
            // level 2.
            Assert.True(d.game.maingame.level_skippable[1]);
            d.press(Keys.S);
            Assert.Equal(2, d.game.maingame.level);
            d.step();
            Assert.Equal("LEVEL 2", headline(d));
            // Level 2 has not been cleared, so S leaves its text screen up.
            d.press(Keys.S);
            Assert.Equal(2, d.game.maingame.level);
            Assert.True(d.game.maingame.textmode);
        }
    }

    [Fact]
    public void unreadable_save_keeps_the_menu_up()
    {
        using (game_driver d = new game_driver())
        {
            string folder = Path.Combine(d.save_home, "SavedGames", "crosstown");
            Directory.CreateDirectory(folder);
            // A file that is not a valid save, placed where the game looks for one.
            File.WriteAllText(Path.Combine(folder, "level_skippable.xml"), "not a save");
            d.to_menu();
            d.press(Keys.Z);
            Assert.Equal(mode_enum.menu, d.game.mode);
        }
    }

    /// <summary>
    /// Level 40 won without a death, when the piggy that the boss leaves collects four qreds,
    /// is saved on the way from the credits to the title.
    /// </summary>
    [Fact]
    public void winning_level_40_plays_ending_then_credits_then_title_and_saves()
    {
        using (game_driver d = new game_driver())
        {
            d.to_menu();
            d.press(Keys.Z);
            maingame_class game = d.game.maingame;
            game.level = 39;
            // Marking 39 skippable lets S move straight on to level 40's screen.
            game.level_skippable[39] = true;
            d.press(Keys.S);
            d.step();
            Assert.Equal("LEVEL 40", headline(d));
            d.press(Keys.Z);
            game.bossfight = 2;
            game.new_monster(1, 1, (int)constants_class.monster_enum.piggy2, 0);
            // The piggy collecting four qreds wins level 40.
            game.monster.First(m => m.visible && m.type == (int)constants_class.monster_enum.piggy2).qreds = 4;
            d.step_until(() => d.game.mode == mode_enum.ending, 300);
            Assert.Equal(MediaState.Playing, d.game.ending_videoPlayer.State);

            d.press(Keys.Enter);
            Assert.Equal(mode_enum.credits, d.game.mode);
            d.step();
            Assert.Equal("CREDITS", headline(d));
            d.press(Keys.Z);
            Assert.Equal(mode_enum.title, d.game.mode);

            // Clearing the flag in memory and loading again shows that it came back from the save,
            // not from play.
            game.level_skippable[40] = false;
            Assert.True(game.storage.load());
            Assert.True(game.level_skippable[40]);
        }
    }
}
