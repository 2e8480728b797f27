/*
 * SoundData pairs a wave format with its raw sample bytes. WAVEFORMATEX reads a format chunk from
 * a BinaryReader positioned on the chunk's length field, taking the fields in little-endian file
 * order.
 */
using System.IO;
using System.Runtime.InteropServices;

public class SoundData
{
    private WAVEFORMATEX _vfx;
    private byte[] _data;

    public SoundData(WAVEFORMATEX vfx, byte[] data)
    {
        _vfx = vfx;
        _data = data;
    }

    public byte[] Data
    {
        get
        {
            return _data;
        }
    }

    public WAVEFORMATEX WaveFormat
    {
        get
        {
            return _vfx;
        }
    }
}

[StructLayout(LayoutKind.Sequential)]
public class WAVEFORMATEX
{
    public const short FORMAT_UNKNOWN = 0x0000;
    public const short FORMAT_PCM = 0x0001;

    public short wFormatTag;
    public short nChannels;

    public int nSamplesPerSec;
    public int nAvgBytesPerSec;

    public short nBlockAlign;
    public short wBitsPerSample;

    public short cbSize;

    public byte[] extra;

    public WAVEFORMATEX(BinaryReader r)
    {
        const int WAVEFORMATEX_SIZE = 18;

        int fmtchSize = r.ReadInt32();

        wFormatTag = r.ReadInt16();
        nChannels = r.ReadInt16();

        nSamplesPerSec = r.ReadInt32();
        nAvgBytesPerSec = r.ReadInt32();

        nBlockAlign = r.ReadInt16();
        wBitsPerSample = r.ReadInt16();

        // cbSize and its extra bytes are read only when the chunk is at least 18 bytes long. A
        // 16-byte chunk leaves cbSize at 0 and extra null.
        if (fmtchSize >= WAVEFORMATEX_SIZE)
        {
            cbSize = r.ReadInt16();
            extra = r.ReadBytes(cbSize);
        }
    }
}
