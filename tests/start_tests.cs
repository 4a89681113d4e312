/*
 * Checks the start of the game: the 1280 by 720 viewport, the intro video that Enter skips, the
 * logo splash with its jingle, and the title music that stops when Enter opens the menu.
 */
using crosstown;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

public class start_tests
{
    [Fact]
    public void intro_skips_to_logo_splash_which_ends_in_title()
    {
        using (game_driver d = new game_driver())
        {
            Assert.Equal(1280, d.game.GraphicsDevice.Viewport.Width);
            Assert.Equal(720, d.game.GraphicsDevice.Viewport.Height);
            d.step(5);
            Assert.Equal(mode_enum.intro, d.game.mode);
            Assert.Equal(MediaState.Playing, d.game.intro_videoPlayer.State);

            d.press(Keys.Enter);
            Assert.Equal(mode_enum.commissar_logo, d.game.mode);
            // The splash still shows after 120 frames, with the jingle playing, and gives way to
            // the title on the next frame.
            d.step(120);
            Assert.Equal(mode_enum.commissar_logo, d.game.mode);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            d.step();
            Assert.Equal(mode_enum.title, d.game.mode);
        }
    }

    /// <summary>
    /// At the game's own pace, so that the logo's jingle has run as long as the splash.
    /// </summary>
    [Fact]
    public void title_plays_music_and_enter_opens_menu()
    {
        using (game_driver d = new game_driver())
        {
            d.game.IsFixedTimeStep = true;
            d.press(Keys.Enter);
            // Enter skips the intro; the splash then runs out on its own.
            d.step_until(() => d.game.mode == mode_enum.title);
            d.step(60);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(MediaPlayer.PlayPosition > System.TimeSpan.Zero);

            d.press(Keys.Enter);
            Assert.Equal(mode_enum.menu, d.game.mode);
            // Opening the menu stops the title music.
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
        }
    }
}
