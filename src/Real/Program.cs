/*
 * Declares the key-value map and scene interfaces plus the entry point. The entry point puts a Gr
 * control in a borderless, maximized black window, hides the cursor, hooks gr's idle handler to
 * Application.Idle and runs the message loop. Exceptions escaping it are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;



namespace Real
{
	public interface IMap<_T>
	{
		_T this[string key] {get; set;}

		ICollection<string> Keys {get;}
	}



	public interface IScene
	{
		SceneInfo Get(double x, double y);

		bool LineOfSight(double xfrom, double yfrom, double xto, double yto);
	}



	internal class Program
	{
		[STAThread]
		public static void Main()
		{
			try
			{
				Form form = new Form();

				form.WindowState = FormWindowState.Maximized;
				form.FormBorderStyle = FormBorderStyle.None;

				form.BackColor = Color.Black;

				Gr gr = new Gr();

				form.Controls.Add(gr);

				Cursor.Hide();

				Application.Idle += new EventHandler(gr.OnApplicationIdle);

				Application.Run(form);
			}
			catch(Exception x)
			{
				MessageBox.Show(x.ToString());
			}
		}
	}
}
