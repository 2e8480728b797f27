/*
 * Binds the OpenAL calls the sound code makes on buffers, sources, the listener and filters, and
 * holds the enum values it passes as format and param arguments. Each extern reaches the al
 * function named in its EntryPoint. Ids are generated into caller-owned uint arrays and deleted
 * from them again.
 */
using System;
using System.Runtime.InteropServices;

internal class Al
{
	/// <summary>
	/// OpenAL's boolean values as ints, for parameters set through the int overload of Source.
	/// </summary>
	public const int TRUE = 1;
	public const int FALSE = 0;

	/// <summary>
	/// Formats for BufferData, naming the channel count and bits per sample of the bytes passed.
	/// </summary>
	public const int FORMAT_MONO8 = 0x1100;
	public const int FORMAT_MONO16 = 0x1101;
	public const int FORMAT_STEREO8 = 0x1102;
	public const int FORMAT_STEREO16 = 0x1103;

	public const int SOURCE_RELATIVE = 0x202;
	public const int PITCH = 0x1003;
	public const int POSITION = 0x1004;
	public const int VELOCITY = 0x1006;
	public const int LOOPING = 0x1007;
	public const int BUFFER = 0x1009;
	public const int GAIN = 0x100A;
	public const int MIN_GAIN = 0x100D;
	public const int MAX_GAIN = 0x100E;
	public const int ORIENTATION = 0x100F;
	public const int SOURCE_STATE = 0x1010;

	[DllImport("openal32.dll", EntryPoint = "alGenBuffers")]
	public static extern void GenBuffers(int n, uint[] buffers);
	[DllImport("openal32.dll", EntryPoint = "alDeleteBuffers")]
	public static extern void DeleteBuffers(int n, uint[] buffers);
	[DllImport("openal32.dll", EntryPoint = "alBufferData")]
	public static extern void BufferData(uint buffer, int format, byte[] data, int size, int freq);

	[DllImport("openal32.dll")]
	private static extern void alGenSources(int n, uint[] sources);
	[DllImport("openal32.dll")]
	private static extern void alDeleteSources(int n, uint[] sources);
	[DllImport("openal32.dll", EntryPoint = "alSourcePlay")]
	public static extern void SourcePlay(uint source);
	[DllImport("openal32.dll", EntryPoint = "alSourcePause")]
	public static extern void SourcePause(uint source);
	[DllImport("openal32.dll", EntryPoint = "alSourceStop")]
	public static extern void SourceStop(uint source);
	[DllImport("openal32.dll", EntryPoint = "alSourceRewind")]
	public static extern void SourceRewind(uint source);
	[DllImport("openal32.dll", EntryPoint = "alIsSource")]
	public static extern byte IsSource(uint source);
	[DllImport("openal32.dll", EntryPoint = "alGetSourceiv")]
	public static extern void GetSource(uint source, int param, int[] values);
	[DllImport("openal32.dll", EntryPoint = "alSourcei")]
	public static extern void Source(uint source, int param, int value);
	[DllImport("openal32.dll", EntryPoint = "alSourcef")]
	public static extern void Source(uint source, int param, float value);
	[DllImport("openal32.dll", EntryPoint = "alSource3f")]
	public static extern void Source(uint source, int param, float x, float y, float z);

	[DllImport("openal32.dll", EntryPoint = "alListenerf")]
	public static extern void Listener(int param, float value);
	[DllImport("openal32.dll", EntryPoint = "alListener3f")]
	public static extern void Listener(int param, float x, float y, float z);
	[DllImport("openal32.dll", EntryPoint = "alListenerfv")]
	public static extern void Listener(int param, float[] values);

	[DllImport("openal32.dll", EntryPoint = "alGenFilters")]
	public static extern void GenFilters(int n, uint[] filters);
	[DllImport("openal32.dll", EntryPoint = "alDeleteFilters")]
	public static extern void DeleteFilters(int n, uint[] filters);
	[DllImport("openal32.dll", EntryPoint = "alIsFilter")]
	public static extern byte IsFilter(uint filter);
	[DllImport("openal32.dll", EntryPoint = "alFilteri")]
	public static extern void Filter(uint filter, int param, int value);

	/// <summary>
	/// Fills every slot with a new source id; an empty array asks for none.
	/// </summary>
	public static void GenSources(uint[] sources) {
		alGenSources(sources.Length, sources);
	}

	public static void DeleteSources(uint[] sources) {
		alDeleteSources(sources.Length, sources);
	}
}
