/*
 * Menus are input and drawing handlers held in Shell.Menu, and AbstractMenu gives every hook an
 * empty body so a subclass overrides only what it reacts to. Screens change by assigning
 * Shell.Menu directly rather than through a stack: MainMenu loads "default.xml" and moves to a new
 * GameMenu on S, and InnerMenu goes back to its stored parent on Escape or to a fresh MainMenu on
 * Q.
 */
using System.Windows.Forms;

namespace Real
{
    public abstract class AbstractMenu
    {
        public virtual void KeyDown(KeyEventArgs kea)
        {
        }

        public virtual void KeyUp(KeyEventArgs kea)
        {
        }

        public virtual void Rotate(double angle)
        {
        }

        public virtual void Frame(double ms)
        {
        }

        public virtual void MouseClick(MouseEventArgs mea)
        {
        }
    }

    class InnerMenu : AbstractMenu
    {
        Shell _shell;
        AbstractMenu _parent;

        public override void KeyDown(KeyEventArgs kea)
        {
            switch (kea.KeyCode)
            {
                case Keys.Q:
                    // A new MainMenu is built instead of walking back through parents, so the
                    // stored parent chain is dropped.
                    _shell.Menu = new MainMenu(_shell);
                    break;
                case Keys.Escape:
                    _shell.Menu = _parent;
                    break;
            }
        }

        public InnerMenu(Shell shell, AbstractMenu parent)
        {
            _shell = shell;
            _parent = parent;
        }
    }

    class MainMenu : AbstractMenu
    {
        Shell _shell;

        public override void KeyDown(KeyEventArgs kea)
        {
            switch (kea.KeyCode)
            {
                case Keys.S:
                    _shell.Load("default.xml");
                    _shell.Menu = new GameMenu(_shell);

                    break;
                case Keys.Escape:
                    Application.Exit();

                    break;
            }
        }

        public override void Frame(double ms)
        {
            // Centres a 512x512 title: on a 1024x768 surface it is drawn at (256, 128).
            _shell.Draw.DrawImage(_shell.Draw.Width / 2 - 256, _shell.Draw.Height / 2 - 256, 512, 512, "title.bmp");
            // Same horizontal centring, 300 units above the bottom edge, so on a 768-high surface
            // y is 468.
            _shell.Draw.DrawImage(_shell.Draw.Width / 2 - 256, _shell.Draw.Height - 300, 512, 64, "line1.bmp");
        }

        public MainMenu(Shell shell)
        {
            _shell = shell;
        }
    }
}
