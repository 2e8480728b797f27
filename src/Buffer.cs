using System;

public class Buffer
{
	private uint[] _buffer;

	public void Data(SoundData snd) {
		// The channel count, the sample size and the sample rate all come from the wave header.
		WAVEFORMATEX vfx = snd.WaveFormat;
		int format = vfx.nChannels == 1
			? (vfx.wBitsPerSample == 8 ? Al.FORMAT_MONO8 : Al.FORMAT_MONO16)
			: (vfx.wBitsPerSample == 8 ? Al.FORMAT_STEREO8 : Al.FORMAT_STEREO16);
		Al.BufferData(_buffer[0], format, snd.Data, snd.Data.Length, vfx.nSamplesPerSec);
	}

	internal uint ID {
		get {
			return _buffer[0];
		}
	}

	public Buffer() {
		_buffer = new uint[1];
		Al.GenBuffers(1, _buffer);
	}

	public Buffer(string path) : this() {
		Data(SoundLoader.Load(path));
	}

	/// <summary>
	/// The OpenAL name is freed only when the garbage collector finalises this object, at no fixed
	/// time.
	/// </summary>
	~Buffer() {
		Al.DeleteBuffers(1, _buffer);
	}
}
