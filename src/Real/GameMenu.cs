/*
 * Handles in-game input and drawing: WASD key state moves the player relative to its facing, mouse
 * buttons activate equipped items, and Frame draws a rotating map view, nearby instances and the
 * hp and nanite counters. Key events only set flags, and movement happens in Frame, scaled by the
 * elapsed milliseconds. When hp drops to zero Frame leaves the game for the main menu.
 */
using System;

using System.Windows.Forms;

namespace Real
{
    internal class GameMenu : AbstractMenu
    {
        /// <summary>
        /// Raw key states. The Up, Down, Left and Right getters combine them so that holding both
        /// keys of a pair cancels out.
        /// </summary>
        private bool _up = false;
        private bool _down = false;
        private bool _left = false;
        private bool _right = false;

        private Shell _shell;

        public GameMenu(Shell shell)
        {
            _shell = shell;
        }

        /// <summary>
        /// Turns a direction relative to the player's facing into a world angle. MoveStraight
        /// leaves the player in place when the line is blocked.
        /// </summary>
        private void Step(double angle, double magnitude)
        {
            angle += _shell.Player.Float["orientation"];
            _shell.MoveStraight(_shell.Player, angle, magnitude);
        }

        /// <summary>
        /// Distance per millisecond, so a 16 ms frame moves 0.16 units.
        /// </summary>
        private const double speed = 0.01;

        public override void Frame(double ms)
        {
            // Offsets are relative to facing: 0 ahead, pi/2 left, -pi/2 right and pi behind, with
            // the quarter angles for diagonals. A diagonal covers the same distance as a straight
            // step.
            if (Up)
            {
                if (Left)
                {
                    Step(Math.PI / 4.0, ms * speed);
                }
                else
                {
                    if (Right)
                    {
                        Step(-Math.PI / 4.0, ms * speed);
                    }
                    else
                    {
                        Step(0, ms * speed);
                    }
                }
            }
            else
            {
                if (Down)
                {
                    if (Left)
                    {
                        Step(3 * Math.PI / 4.0, ms * speed);
                    }
                    else
                    {
                        if (Right)
                        {
                            Step(-3 * Math.PI / 4.0, ms * speed);
                        }
                        else
                        {
                            Step(Math.PI, ms * speed);
                        }
                    }
                }
                else
                {
                    if (Left)
                    {
                        Step(Math.PI / 2, ms * speed);
                    }
                    else
                    {
                        if (Right)
                        {
                            Step(-Math.PI / 2, ms * speed);
                        }
                    }
                }
            }

            Instance player = _shell.Player;

            int height = _shell.Draw.Height;
            int width = _shell.Draw.Width;

            // The player's coordinates divided by 100, with y negated, are passed to DrawSpriteEx
            // with a 0.5 span. For example, x = 50 gives the range 0.5 to 1.0.
            double x = player.Float["x"] / 100.0;
            double y = -player.Float["y"] / 100.0;

            // Orientation in degrees less 90, so facing pi/2 gives 0. The map is turned by this
            // angle and the compass by its negative.
            double angle = player.Float["orientation"] * 180.0 / Math.PI - 90.0;

            _shell.Draw.DrawSpriteEx(width / 2, height / 2, 512, 512, 1.0, angle, x, y, x + 0.5, y + 0.5, "grid3.bmp");
            _shell.Draw.DrawSprite(width / 2, height / 2, 512, 512, 2.5, 0, "percmask.bmp");
            _shell.Draw.DrawSprite(width / 2, height / 2, 512, 512, 1.0, -angle, "cp3.bmp");

            foreach (Instance instance in player.Parent.Container)
            {
                double dx = instance.Float["x"] - _shell.Player.Float["x"];
                double dy = instance.Float["y"] - _shell.Player.Float["y"];

                // Rotating by pi/2 minus the facing puts the facing direction on +y. That is up on
                // screen, because iny is subtracted from the centre.
                double alpha = -player.Float["orientation"] + Math.PI / 2.0;

                double dlx = Math.Cos(alpha) * dx - Math.Sin(alpha) * dy;
                double dly = Math.Sin(alpha) * dx + Math.Cos(alpha) * dy;

                // Ten pixels per world unit: an instance 3 units straight ahead lands 30 pixels
                // above the centre.
                int inx = Convert.ToInt32(dlx * 10);
                int iny = Convert.ToInt32(dly * 10);

                string s = instance.String["appearance"];
                // Instances without an appearance are skipped. One at the player's own position is
                // drawn at the centre.
                if (s != null && s != "")
                {
                    _shell.Draw.DrawSprite(_shell.Draw.Width / 2 + inx, _shell.Draw.Height / 2 - iny, 50, 50, 1.0,
                        instance.Float["orientation"] * 180.0 / Math.PI - 90.0 - angle, s);
                }
            }

            int hp = Convert.ToInt32(player.Float["hp"]);

            // Only the last three digits show: hp 57 gives w 0, d 5 and u 7, and hp 1234 shows as
            // 234.
            int w = (hp / 100) % 10;
            int d = (hp / 10) % 10;
            int u = hp % 10;

            // Each digit n selects the horizontal range n/10 to n/10 + 0.1 of digits.bmp, so 5
            // gives 0.5 to 0.6.
            double offset_w = w / 10.0;
            double offset_d = d / 10.0;
            double offset_u = u / 10.0;

            // Leading zeros are dropped, but the units digit is drawn in every case, so 0 hp still
            // shows 0.
            if (w > 0)
            {
                _shell.Draw.DrawSpriteEx(100, height - 100, 32, 32, 1, 0,
                    offset_w, 0, offset_w + 0.1, 1, "digits.bmp");
            }
            if (w > 0 || d > 0)
            {
                _shell.Draw.DrawSpriteEx(132, height - 100, 32, 32, 1, 0,
                    offset_d, 0, offset_d + 0.1, 1, "digits.bmp");
            }
            _shell.Draw.DrawSpriteEx(164, height - 100, 32, 32, 1, 0,
                offset_u, 0, offset_u + 0.1, 1, "digits.bmp");

            DrawNanites(width - 132, player.Integer["nanites"]);

            // Exit only replaces the root instance, so Player and its Parent are still reachable
            // for the score message after it.
            if (_shell.Player.Float["hp"] <= 0)
            {
                _shell.Exit();
                _shell.Menu = new MainMenu(_shell);
                MessageBox.Show("You've killed " + _shell.Player.Parent.Integer["score"] + " monsters.");
            }
        }

        /// <summary>
        /// Draws the units digit at x, then recurses 32 pixels to the left with the rest. For
        /// example, 305 draws 5, 0 and 3 from right to left, and 0 draws a single 0.
        /// </summary>
        private void DrawNanites(int x, long ammo)
        {
            double u = ammo % 10 / 10.0;
            _shell.Draw.DrawSpriteEx(x, _shell.Draw.Height - 100, 32, 32, 1, 0,
                u, 0, u + 0.1, 1, "digits.bmp");
            ammo /= 10;
            if (ammo > 0)
            {
                DrawNanites(x - 32, ammo);
            }
        }

        public override void Rotate(double angle)
        {
            angle += _shell.Player.Float["orientation"];
            _shell.Player.Float["orientation"] = angle;
        }

        private bool Up
        {
            get
            {
                return _up && !_down;
            }
            set
            {
                _up = value;
            }
        }

        private bool Down
        {
            get
            {
                return _down && !_up;
            }
            set
            {
                _down = value;
            }
        }

        private bool Left
        {
            get
            {
                return _left && !_right;
            }
            set
            {
                _left = value;
            }
        }

        private bool Right
        {
            get
            {
                return _right && !_left;
            }
            set
            {
                _right = value;
            }
        }

        public override void KeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Space:
                    break;

                case Keys.W:
                    Up = true;
                    break;

                case Keys.S:
                    Down = true;
                    break;

                case Keys.D:
                    Right = true;
                    break;

                case Keys.A:
                    Left = true;
                    break;

                case Keys.Escape:
                    _shell.Menu = new MainMenu(_shell);
                    break;

                // Writes the current world tree to log.xml.
                case Keys.F12:
                    _shell.Save("log.xml");
                    break;
            }
        }

        /// <summary>
        /// Only movement keys clear flags, and Frame keeps moving while any flag stays set.
        /// </summary>
        public override void KeyUp(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.W:
                    Up = false;
                    break;

                case Keys.S:
                    Down = false;
                    break;

                case Keys.D:
                    Right = false;
                    break;

                case Keys.A:
                    Left = false;
                    break;
            }
        }

        public override void MouseClick(MouseEventArgs mea)
        {
            // Each button runs the onActivate scripts of the player's items equipped in the
            // matching slot.
            switch (mea.Button)
            {
                case MouseButtons.Left:
                    _shell.Activate(_shell.Player, "lefthand");
                    break;

                case MouseButtons.Right:
                    _shell.Activate(_shell.Player, "righthand");
                    break;
            }
        }
    }
}
