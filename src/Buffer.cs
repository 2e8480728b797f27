using System;

public class Buffer
{
	private uint[] _buffer;

	public void Data(SoundData snd) {
		// The format is always 16-bit stereo, whatever the loaded file holds; the sample rate
		// comes from the wave header.
		Al.BufferData(_buffer[0], Al.FORMAT_STEREO16, snd.Data, snd.Data.Length, (int)snd.WaveFormat.nSamplesPerSec);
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
