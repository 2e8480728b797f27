using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Real
{
	/// <summary>
	/// The game's drawing surface. It fills the form, draws through an OpenGL context made with GLX
	/// on Mono's X11 window, runs one frame of the Shell at each idle, and hands the input to the
	/// Shell's current menu.
	/// </summary>
	internal class Gr : Control
	{
		private const int GLX_RGBA = 4;
		private const int GLX_DOUBLEBUFFER = 5;

		/// <summary>
		/// Radians turned for each pixel that the mouse moves sideways.
		/// </summary>
		private const double TURN = 0.005;

		[DllImport("libGL.so.1")]
		private static extern IntPtr glXChooseVisual(IntPtr display, int screen, int[] attributes);
		[DllImport("libGL.so.1")]
		private static extern IntPtr glXCreateContext(IntPtr display, IntPtr visual, IntPtr share, bool direct);
		[DllImport("libGL.so.1")]
		private static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);
		[DllImport("libGL.so.1")]
		private static extern void glXSwapBuffers(IntPtr display, IntPtr drawable);

		private IntPtr _display;
		// Made at the first idle; input that comes before it goes nowhere.
		private Shell _shell;
		private bool _busy;
		private Stopwatch _clock = new Stopwatch();

		public Gr()
		{
			Dock = DockStyle.Fill;
			// The frames are all drawn by OpenGL, so no background is painted over them.
			SetStyle(ControlStyles.Opaque, true);
		}

		/// <summary>
		/// The first idle comes once the window exists and the form has its final size: the
		/// OpenGL context, and so its viewport, and the Draw and the Shell are made then.
		/// </summary>
		public void OnApplicationIdle(object sender, EventArgs e)
		{
			// A message box shown during a frame (game over, or Program's box for a failed start)
			// runs its own message loop, which raises the idle event again: no frame starts inside
			// another, and none starts after a frame that failed.
			if (_busy)
			{
				return;
			}
			_busy = true;

			if (_shell == null)
			{
				// Mono's X11 driver keeps its display connection and screen in static fields.
				Type x11 = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
				BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
				_display = (IntPtr)x11.GetField("DisplayHandle", flags).GetValue(null);
				int screen = Convert.ToInt32(x11.GetField("ScreenNo", flags).GetValue(null));

				IntPtr visual = glXChooseVisual(_display, screen, new int[] { GLX_RGBA, GLX_DOUBLEBUFFER, 0 });
				glXMakeCurrent(_display, Handle, glXCreateContext(_display, visual, IntPtr.Zero, true));

				_shell = new Shell(new Draw(ClientSize.Width, ClientSize.Height));
				_clock.Start();
			}

			double ms = _clock.Elapsed.TotalMilliseconds;
			_clock.Restart();

			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
			_shell.Frame(ms);
			glXSwapBuffers(_display, Handle);

			// A paint message keeps the idle events, and so the frames, coming while no input
			// arrives.
			Invalidate();

			_busy = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			_shell?.Menu.KeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			_shell?.Menu.KeyUp(e);
		}

		/// <summary>
		/// Each press is a click, however quickly it follows the last: Windows Forms raises no
		/// MouseClick for the second press of a double click. A press also takes the keyboard back,
		/// which a message box keeps when it closes.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			_shell?.Menu.MouseClick(e);
		}

		/// <summary>
		/// The cursor is hidden and returns to the centre after each move, so the sideways distance
		/// from the centre is the turn. Moving right turns clockwise, a negative angle.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point centre = new Point(Width / 2, Height / 2);

			if (e.X != centre.X)
			{
				_shell?.Menu.Rotate((centre.X - e.X) * TURN);
				Cursor.Position = PointToScreen(centre);
			}
		}
	}
}
