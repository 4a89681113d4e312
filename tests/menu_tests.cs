/*
 * Drives the main menu through a game_driver, one key at a time, and checks where each choice
 * leads: endless play, quitting, and the buy entry. Taken together, the tests show the menu order
 * as normal, endless, buy, quit. Up from normal wraps to quit, and buy is missing when trial mode
 * is off.
 */
using System.Linq;
using crosstown;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class menu_tests
{
    [Fact]
    public void down_then_z_starts_endless_play_with_shuffled_monsters_and_no_text_screen()
    {
        using (game_driver d = new game_driver())
        {
            d.to_menu();
            // A fixed seed makes the endless shuffle repeatable, so the check below that the order
            // differs from the unshuffled one holds on every run.
            d.game.maingame.random = new System.Random(1);
            // A person's press lasts several frames; each moves or chooses once.
            d.hold(Keys.Down);
            d.step(5);
            d.release(Keys.Down);
            d.hold(Keys.Z);
            d.step(5);
            d.release(Keys.Z);
            Assert.Equal(mode_enum.endless, d.game.mode);
            Assert.False(d.game.maingame.textmode);
            Assert.True(d.game.maingame.player[0].active);
            Assert.Equal(1, d.game.maingame.level);

            // The first two stay first; the other thirteen of the fifteen are shuffled.
            var order = d.game.maingame.endless_monsters.Select(m => (int)m).ToList();
            Assert.Equal(new[] { 0, 1 }, order.Take(2));
            Assert.Equal(Enumerable.Range(0, 15), order.OrderBy(m => m));
            Assert.NotEqual(Enumerable.Range(0, 15), order);
        }
    }

    [Fact]
    public void up_from_normal_wraps_to_quit_which_exits()
    {
        using (game_driver d = new game_driver())
        {
            d.to_menu();
            d.press(Keys.Up);
            d.press(Keys.Z);
            Assert.True(d.exited);
        }
    }

    [Fact]
    public void full_version_skips_buy()
    {
        // Trial mode is static and outlives the driver, so the finally block puts it back to true,
        // the state the other tests expect.
        Guide.IsTrialMode = false;
        try
        {
            using (game_driver d = new game_driver())
            {
                d.to_menu();
                // Without the buy entry, two Downs from normal reach quit rather than buy.
                d.press(Keys.Down);
                d.press(Keys.Down);
                d.press(Keys.Z);
                Assert.True(d.exited);
            }
        }
        finally
        {
            Guide.IsTrialMode = true;
        }
    }

    [Fact]
    public void buy_opens_marketplace_and_returns_to_menu_still_in_trial()
    {
        using (game_driver d = new game_driver())
        {
            d.to_menu();
            d.press(Keys.Down);
            d.press(Keys.Down);
            // A person's press lasts several frames.
            d.hold(Keys.Z);
            d.step(6);
            // While Z is still held the game sits in buy mode; releasing it brings back the menu
            // with trial mode unchanged.
            Assert.Equal(mode_enum.buy, d.game.mode);
            d.release(Keys.Z);
            Assert.Equal(mode_enum.menu, d.game.mode);
            Assert.True(Guide.IsTrialMode);
        }
    }
}
