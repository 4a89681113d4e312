using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using crosstown;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Steps the real Game1 a frame at a time on the test's own thread. Keys go into SDL's event
/// queue, which MonoGame's SDL loop reads before each frame, as its own run loop does.
/// </summary>
public sealed class game_driver : IDisposable
{
    public readonly Game1 game = new Game1();
    public bool exited;

    /// <summary>
    /// The local data folder of this game, where the Storage stand-in keeps the save.
    /// </summary>
    public readonly string save_home;

    readonly object platform;
    readonly MethodInfo sdl_loop;
    readonly IntPtr push_event;

    public game_driver(string home = null)
    {
        save_home = home ?? Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", save_home);
        Assembly monogame = typeof(Game).Assembly;
        platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        sdl_loop = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        push_event = NativeLibrary.GetExport((IntPtr)monogame.GetType("Sdl").GetField("NativeLibrary").GetValue(null), "SDL_PushEvent");
        game.IsFixedTimeStep = false;
        game.Exiting += (sender, args) => exited = true;
        step();
    }

    public void step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            sdl_loop.Invoke(platform, null);
            game.RunOneFrame();
        }
    }

    public void step_until(Func<bool> done, int most = 2000)
    {
        for (int i = 0; i < most && !done(); i++)
            step();
        Assert.True(done());
    }

    /// <summary>
    /// Skips the intro, waits out the logo splash and opens the menu from the title.
    /// </summary>
    public void to_menu()
    {
        press(Keys.Enter);
        step_until(() => game.mode == mode_enum.title);
        step();
        press(Keys.Enter);
        Assert.Equal(mode_enum.menu, game.mode);
    }

    /// <summary>
    /// ENDLESS from the menu, with the same maze each time, until the first player has appeared.
    /// </summary>
    public void start_endless()
    {
        to_menu();
        game.maingame.random = new Random(0);
        press(Keys.Down);
        press(Keys.Z);
        step_until(() => game.maingame.player[0].visible);
    }

    public static T field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static int keycode(Keys key)
    {
        switch (key)
        {
            case Keys.Enter: return 13;
            case Keys.Escape: return 27;
            case Keys.Right: return 0x4000004F;
            case Keys.Left: return 0x40000050;
            case Keys.Down: return 0x40000051;
            case Keys.Up: return 0x40000052;
            default: return char.ToLower((char)key); // letters
        }
    }

    unsafe void push(Keys key, bool down)
    {
        byte[] e = new byte[56];
        BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(e, 0);
        e[12] = (byte)(down ? 1 : 0);
        BitConverter.GetBytes(keycode(key)).CopyTo(e, 20);
        fixed (byte* p = e)
            ((delegate* unmanaged<byte*, int>)push_event)(p);
    }

    public void hold(Keys key)
    {
        push(key, true);
        step();
    }

    public void release(Keys key)
    {
        push(key, false);
        step();
    }

    /// <summary>
    /// One frame down, then up.
    /// </summary>
    public void press(Keys key)
    {
        hold(key);
        release(key);
    }

    public void Dispose()
    {
        game.Dispose();
    }
}
