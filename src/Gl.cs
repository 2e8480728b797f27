/*
 * Binds the fixed-function OpenGL calls and GLU's orthographic projection that the drawing code
 * uses, with the enum values they take.
 */
using System;
using System.Runtime.InteropServices;

internal class Gl
{
	public const int GL_TEXTURE_2D = 0x0DE1;
	public const int GL_DEPTH_TEST = 0x0B71;
	public const int GL_BLEND = 0x0BE2;
	public const int GL_SRC_ALPHA = 0x0302;
	public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
	public const int GL_TRIANGLE_STRIP = 0x0005;
	public const int GL_UNSIGNED_BYTE = 0x1401;
	public const int GL_RGBA8 = 0x8058;
	/// <summary>
	/// For pixel data whose bytes run blue, green, red, alpha; GL_RGBA8 names a stored texture
	/// format.
	/// </summary>
	public const int GL_BGRA_EXT = 0x80E1;
	public const int GL_COLOR_BUFFER_BIT = 0x4000;

	[DllImport("opengl32.dll")]
	public static extern void glEnable(int cap);
	[DllImport("opengl32.dll")]
	public static extern void glDisable(int cap);
	[DllImport("opengl32.dll")]
	public static extern void glBlendFunc(int sfactor, int dfactor);
	[DllImport("opengl32.dll")]
	public static extern void glClear(int mask);
	/// <summary>
	/// Each push needs a matching pop: the matrix stack has a limited depth, and an unmatched push
	/// leaves its transform on later draws.
	/// </summary>
	[DllImport("opengl32.dll")]
	public static extern void glPushMatrix();
	[DllImport("opengl32.dll")]
	public static extern void glPopMatrix();
	[DllImport("opengl32.dll")]
	public static extern void glTranslated(double x, double y, double z);
	[DllImport("opengl32.dll")]
	public static extern void glScaled(double x, double y, double z);
	[DllImport("opengl32.dll")]
	public static extern void glRotated(double angle, double x, double y, double z);
	[DllImport("opengl32.dll")]
	public static extern void glTexCoord2d(double s, double t);
	[DllImport("opengl32.dll")]
	public static extern void glBindTexture(int target, uint texture);
	[DllImport("glu32.dll")]
	public static extern void gluOrtho2D(double left, double right, double bottom, double top);

	/// <summary>
	/// Vertex and TexCoord calls go between Begin and End; a TexCoord applies to the Vertex calls
	/// after it, so it comes first.
	/// </summary>
	[DllImport("opengl32.dll", EntryPoint = "glBegin")]
	public static extern void Begin(int mode);
	[DllImport("opengl32.dll", EntryPoint = "glEnd")]
	public static extern void End();
	[DllImport("opengl32.dll", EntryPoint = "glTexCoord2d")]
	public static extern void TexCoord(double s, double t);
	[DllImport("opengl32.dll", EntryPoint = "glVertex2d")]
	public static extern void Vertex(double x, double y);
	/// <summary>
	/// Writes n new texture names into textures, which must hold at least n.
	/// </summary>
	[DllImport("opengl32.dll", EntryPoint = "glGenTextures")]
	public static extern void GenTextures(int n, uint[] textures);
}
