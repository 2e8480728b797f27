/*
 * Renders textured rectangles with fixed-function OpenGL in a 2D pixel space set up by the
 * constructor, which needs a current GL context. Each draw call first resolves an image path
 * through SelectTexture, which loads the file on first use and caches its texture id. It then
 * emits a four-vertex triangle strip: sprites are centred on a point and transformed, while images
 * are placed by their corner.
 */
using System.Collections.Generic;
using System.Drawing;



namespace Real
{
	public sealed class Draw
	{
		/// <summary>
		/// Maps an image path to its GL texture id, so each path is loaded from disk once per Draw.
		/// </summary>
		IDictionary<string, uint> _texture;
		int _width;
		int _height;



		public Draw(int width, int height)
		{
			_width = width;
			_height = height;

			_texture = new SortedDictionary<string, uint>();

			// Giving the top edge 0 and the bottom edge the height puts the origin at the upper
			// left with y growing downward, matching window pixels.
			Gl.gluOrtho2D(0.0, width, height, 0.0);

			Gl.glEnable(Gl.GL_TEXTURE_2D);

			Gl.glDisable(Gl.GL_DEPTH_TEST);

			Gl.glEnable(Gl.GL_BLEND);
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
		}



		public void DrawSprite(int x, int y, int width, int height, double scale, double angle, string name)
		{
			// Halving centres the quad on (x, y). Integer division drops an odd pixel, so width 33
			// becomes 16 and the quad spans 32.
			width  /= 2;
			height /= 2;

			SelectTexture(name);

			Gl.glPushMatrix();

			Gl.glTranslated(x, y, 0);
			Gl.glScaled(scale, scale, scale);
			Gl.glRotated(angle, 0, 0, -1);

			// The vertices go top-left, bottom-left, top-right, bottom-right, which a triangle
			// strip joins into two triangles covering the rectangle.
			Gl.Begin(Gl.GL_TRIANGLE_STRIP);

			Gl.TexCoord(0, 0); Gl.Vertex(-width, -height);
			Gl.TexCoord(0, 1); Gl.Vertex(-width,  height);
			Gl.TexCoord(1, 0); Gl.Vertex(+width, -height);
			Gl.TexCoord(1, 1); Gl.Vertex(+width,  height);

			Gl.End();

			Gl.glPopMatrix();
		}

		public void DrawSpriteEx(int x, int y, int width, int height, double scale, double angle, double us, double ws, double uf, double wf, string name)
		{
			width  /= 2;
			height /= 2;

			SelectTexture(name);

			Gl.glPushMatrix();

			Gl.glTranslated(x, y, 0);
			Gl.glScaled(scale, scale, scale);
			Gl.glRotated(angle, 0, 0, 1);

			Gl.Begin(Gl.GL_TRIANGLE_STRIP);

			Gl.glTexCoord2d(us, ws); Gl.Vertex(-width, -height);
			Gl.glTexCoord2d(us, wf); Gl.Vertex(-width,  height);
			Gl.glTexCoord2d(uf, ws); Gl.Vertex(+width, -height);
			Gl.glTexCoord2d(uf, wf); Gl.Vertex(+width,  height);

			Gl.End();

			Gl.glPopMatrix();
		}



		public void DrawImage(Rectangle rectangle, string name)
		{
			DrawImage(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, name);
		}

		public void DrawImage(int x, int y, Size size, string name)
		{
			DrawImage(x, y, size.Width, size.Height, name);
		}

		public void DrawImage(int x, int y, int width, int height, string name)
		{
			SelectTexture(name);

			Gl.Begin(Gl.GL_TRIANGLE_STRIP);

			Gl.TexCoord(0, 0); Gl.Vertex(x        , y         );
			Gl.TexCoord(0, 1); Gl.Vertex(x        , y + height);
			Gl.TexCoord(1, 0); Gl.Vertex(x + width, y         );
			Gl.TexCoord(1, 1); Gl.Vertex(x + width, y + height);

			Gl.End();
		}



		private void SelectTexture(string name)
		{
			uint texture;

			if(_texture.TryGetValue(name, out texture))
			{
				Gl.glBindTexture(Gl.GL_TEXTURE_2D, texture);
			}
			else
			{
				// There is no bind here because Texture binds the new id itself, so it is already
				// current when this returns.
				_texture[name] = Texture(name);
			}
		}

		private static uint Texture(string name)
		{
			using(Bitmap bitmap = new Bitmap(name))
			{
				System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

				uint[] texture = new uint[1];

				Gl.GenTextures(1, texture);

				Gl.glBindTexture(Gl.GL_TEXTURE_2D, texture[0]);
				Glu.Build2DMipmaps(Gl.GL_TEXTURE_2D, Gl.GL_RGBA8, data.Width, data.Height, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, data.Scan0);

				return texture[0];
			}
		}

		public int Width
		{
			get
			{
				return _width;
			}
		}
		public int Height
		{
			get
			{
				return _height;
			}
		}
	}
}
