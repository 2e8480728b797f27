/*
 * Binds gluBuild2DMipmaps: uploads pointed-to pixels as a texture plus all mipmaps.
 */
using System;
using System.Runtime.InteropServices;

internal class Glu
{
	[DllImport("glu32.dll", EntryPoint = "gluBuild2DMipmaps")]
	public static extern int Build2DMipmaps(int target, int internalFormat, int width, int height, int format, int type, IntPtr data);
}
