/*
 * Loads a RIFF WAVE file into SoundData. It returns null when the header is not RIFF, the form is
 * not WAVE, the first chunk is not fmt or the format is not PCM. The using block closes the file
 * however Load returns.
 */
using System.IO;

internal class SoundLoader
{
    public static SoundData Load(string url)
    {
        using (FileStream stream = File.OpenRead(url))
        {
            BinaryReader reader = new BinaryReader(stream);

            byte[] buffer = reader.ReadBytes(4);

            if (!(buffer[0] == 'R' && buffer[1] == 'I' && buffer[2] == 'F' && buffer[3] == 'F'))
            {
                return null;
            }

            // file size
            stream.Seek(4, SeekOrigin.Current);

            stream.Read(buffer, 0, 4);

            if (!(buffer[0] == 'W' && buffer[1] == 'A' && buffer[2] == 'V' && buffer[3] == 'E'))
            {
                return null;
            }

            if (reader.ReadInt32() != 0x20746d66) // "fmt "
            {
                return null;
            }

            WAVEFORMATEX vfx = new WAVEFORMATEX(reader);

            if (vfx.wFormatTag != WAVEFORMATEX.FORMAT_PCM)
            {
                return null;
            }

            stream.Read(buffer, 0, 4);

            // Skips any chunks between fmt and data using each chunk's stored length, and the pad
            // byte that follows a chunk of odd length.
            while (!(buffer[0] == 'd' && buffer[1] == 'a' && buffer[2] == 't' && buffer[3] == 'a'))
            {
                // (size + 1) & ~1 rounds the length up to even, so a 5-byte chunk skips 6 bytes
                // and an 8-byte chunk skips 8.
                stream.Seek((reader.ReadInt32() + 1) & ~1, SeekOrigin.Current);

                stream.Read(buffer, 0, 4);
            }

            int size = reader.ReadInt32();

            // ReadBytes returns fewer than size bytes if the file ends early.
            return new SoundData(vfx, reader.ReadBytes(size));
        }
    }
}
