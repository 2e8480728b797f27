using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Real;
using Xunit;

// One OpenAL context and one X display serve the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A menu that draws nothing, so that Shell.Frame runs the world's scripts without a window.
/// </summary>
class Blank : AbstractMenu
{
}

static class Helpers
{
    /// <summary>
    /// A Shell on the game's data (resource.xml, path.xml, default.xml loaded) with no window.
    /// </summary>
    public static Shell Game()
    {
        Shell shell = new Shell(null);
        shell.Load("default.xml");
        shell.Menu = new Blank();
        return shell;
    }

    public static string Write(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Joins a form and Gr as Program.Main does and runs the message loop; after each of Gr's
    /// frames, frame gets the count and Gr, and returns true to close the window.
    /// </summary>
    public static void Run(Func<int, Gr, bool> frame)
    {
        Form form = new Form();
        form.WindowState = FormWindowState.Maximized;
        form.FormBorderStyle = FormBorderStyle.None;

        Gr gr = new Gr();
        form.Controls.Add(gr);

        int count = 0;
        EventHandler test = (sender, e) =>
        {
            if (frame(++count, gr))
                form.Close();
        };
        Application.Idle += gr.OnApplicationIdle;
        Application.Idle += test;
        try
        {
            Application.Run(form);
        }
        finally
        {
            Application.Idle -= gr.OnApplicationIdle;
            Application.Idle -= test;
            form.Dispose();
        }
    }

    public static Shell ShellOf(Gr gr)
    {
        return (Shell)typeof(Gr).GetField("_shell", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gr);
    }

    /// <summary>
    /// Sends a key to Gr as the window does.
    /// </summary>
    public static void Key(Gr gr, string handler, Keys key)
    {
        typeof(Gr).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gr, new object[] { new KeyEventArgs(key) });
    }
}
