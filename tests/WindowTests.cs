using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Real;
using Xunit;

public class WindowTests
{
    [DllImport("libGL.so.1")]
    static extern void glReadPixels(int x, int y, int width, int height, int format, int type, byte[] pixels);

    /// <summary>
    /// The colour at (x, y) counted from the top-left, as Draw counts.
    /// </summary>
    static int Pixel(Gr gr, int x, int y)
    {
        byte[] rgba = new byte[4];
        glReadPixels(x, gr.ClientSize.Height - 1 - y, 1, 1, 0x1908, Gl.GL_UNSIGNED_BYTE, rgba);
        return rgba[0] << 16 | rgba[1] << 8 | rgba[2];
    }

    const int ZOMBIE = 0xC82828, PLAYER = 0x28C8DC, BLACK = 0;

    [Fact]
    public void DrawPutsEachImageAtItsPlace()
    {
        Helpers.Run((count, gr) =>
        {
            Draw draw = Helpers.ShellOf(gr).Draw;
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
            draw.DrawImage(10, 20, 30, 40, "zombie.bmp");
            draw.DrawImage(100, 20, 30, 40, "player.bmp");
            // From the cache this time: the texture is bound again.
            draw.DrawImage(10, 100, 30, 40, "zombie.bmp");

            Assert.Equal(ZOMBIE, Pixel(gr, 25, 40));
            Assert.Equal(BLACK, Pixel(gr, 45, 40));
            Assert.Equal(BLACK, Pixel(gr, 25, 65));
            Assert.Equal(PLAYER, Pixel(gr, 115, 40));
            Assert.Equal(ZOMBIE, Pixel(gr, 25, 120));
            return true;
        });
    }

    [Fact]
    public void FramesRunAndSEntersTheGameWhereWWalks()
    {
        double x = 0;
        Helpers.Run((count, gr) =>
        {
            Shell shell = Helpers.ShellOf(gr);
            switch (count)
            {
                case 3:
                    Assert.Null(shell.Player);
                    Helpers.Key(gr, "OnKeyDown", Keys.S);
                    Assert.IsType<GameMenu>(shell.Menu);
                    break;
                case 5:
                    // The area's script ran in the frames: two zombies beside the player.
                    Assert.Equal(3, shell.Player.Parent.Container.Count);
                    x = shell.Player.Float["x"];
                    Helpers.Key(gr, "OnKeyDown", Keys.W);
                    break;
                case 10:
                    Helpers.Key(gr, "OnKeyUp", Keys.W);
                    // The player faces -x.
                    Assert.True(shell.Player.Float["x"] < x);
                    Assert.Equal(15, shell.Player.Float["y"], 3);
                    Helpers.Key(gr, "OnKeyDown", Keys.Escape);
                    Assert.IsType<Real.MainMenu>(shell.Menu);
                    // Escape on the main menu quits, which ends the message loop.
                    Helpers.Key(gr, "OnKeyDown", Keys.Escape);
                    break;
                case 20:
                    Assert.Fail("Escape on the main menu did not quit");
                    break;
            }
            return false;
        });
    }

    /// <summary>
    /// A quick second press comes as a double click, for which Windows Forms raises no MouseClick.
    /// </summary>
    [Fact]
    public void EachPressOfADoubleClickFires()
    {
        Helpers.Run((count, gr) =>
        {
            Shell shell = Helpers.ShellOf(gr);
            Helpers.Key(gr, "OnKeyDown", Keys.S);
            foreach (int message in new[] { 0x201, 0x202, 0x203, 0x202 })
            {
                // WM_LBUTTONDOWN, WM_LBUTTONUP, WM_LBUTTONDBLCLK, WM_LBUTTONUP with the left button.
                object[] args = { Message.Create(gr.Handle, message, (IntPtr)1, IntPtr.Zero) };
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gr, args);
            }
            Assert.Equal(18, shell.Player.Integer["nanites"]);
            return true;
        });
    }
}
