/*
 * Drives the sound classes against a live OpenAL device and reads OpenAL's own state back through
 * the alGet imports. The tests check that a source tracks its instance, that WAV headers set the
 * buffer format, how long a filter lives, and the error left by a device that won't open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Real;
using Real.SoundSystem;
using Xunit;

public class SoundTests
{
    [DllImport("libopenal.so.1")]
    static extern void alGetSource3f(uint source, int param, out float x, out float y, out float z);
    [DllImport("libopenal.so.1")]
    static extern void alGetListener3f(int param, out float x, out float y, out float z);
    [DllImport("libopenal.so.1")]
    static extern void alGetBufferi(uint buffer, int param, out int value);

    /// <summary>
    /// The value SOURCE_STATE reports for a source that is playing.
    /// </summary>
    const int PLAYING = 0x1012;

    public SoundTests()
    {
        // Each test opens a new device, which gives out the numbers of earlier devices' buffers
        // again: those buffers' finalizers, which delete by number, run before it.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    [Fact]
    public void SoundFollowsItsInstanceAndIsDisposedOnceItStops()
    {
        SoundManager sound = new SoundManager();
        // Two bare instances, used only for their positions.
        Instance player = new Instance(null, null);
        Instance zombie = new Instance(null, null);
        sound.Listener = new InstanceListener(player);

        // As Shell.Play joins them.
        InstanceSource source = new InstanceSource(sound.SelectBuffer("b.wav"), zombie);
        sound.FireForget(source);
        Assert.Equal(PLAYING, source.State);

        zombie.Float["x"] = 7;
        zombie.Float["y"] = -2;
        player.Float["x"] = 1;
        // Frame copies each position into OpenAL: the zombie's (7, -2) to the source and the
        // player's x to the listener; unset coordinates read as 0.
        sound.Frame();

        float x, y, z;
        alGetSource3f(source.Id, Al.POSITION, out x, out y, out z);
        Assert.Equal(new[] { 7f, -2f, 0f }, new[] { x, y, z });
        alGetListener3f(Al.POSITION, out x, out y, out z);
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { x, y, z });

        // b.wav lasts a tenth of a second.
        Thread.Sleep(500);
        // This Frame finds the source stopped and disposes it.
        sound.Frame();
        Assert.False(source.Valid);
    }

    [Theory]
    [InlineData(1, 8)]
    [InlineData(1, 16)]
    [InlineData(2, 8)]
    [InlineData(2, 16)]
    public void BufferTakesItsFormatFromTheWaveHeader(short channels, short bits)
    {
        new SoundManager();
        string path = Path.GetTempFileName();
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            // Bytes per sample frame: 2 channels of 16 bits give 4, and 1 channel of 8 bits gives
            // 1.
            int align = channels * bits / 8;
            writer.Write(0x46464952); // "RIFF"
            // The RIFF size counts what follows it: 4 for WAVE, 24 for the fmt chunk and 8 for the
            // data header, 36 in all, plus the data.
            writer.Write(36 + 4 * align);
            writer.Write(0x45564157); // "WAVE"
            writer.Write(0x20746d66); // "fmt "
            writer.Write(16);
            // Format 1 is uncompressed PCM.
            writer.Write((short)1);
            writer.Write(channels);
            writer.Write(8000);
            writer.Write(8000 * align);
            writer.Write((short)align);
            writer.Write(bits);
            writer.Write(0x61746164); // "data"
            writer.Write(4 * align);
            // Four sample frames of silence.
            writer.Write(new byte[4 * align]);
        }

        // global:: picks the game's Buffer over System.Buffer, which the using of System brings
        // in.
        global::Buffer buffer;
        // Another program reading the file at the same time does not keep it from loading.
        using (File.OpenRead(path))
        {
            buffer = new global::Buffer(path);
        }

        int value;
        alGetBufferi(buffer.ID, 0x2003, out value); // AL_CHANNELS
        Assert.Equal(channels, value);
        alGetBufferi(buffer.ID, 0x2002, out value); // AL_BITS
        Assert.Equal(bits, value);
    }

    [Fact]
    public void LowpassFilterIsAnOpenALFilterUntilDisposed()
    {
        new SoundManager();
        LowpassFilter filter = new LowpassFilter();

        Assert.True(filter.Valid);
        filter.Dispose();
        Assert.False(filter.Valid);
    }

    [Fact]
    public void DeviceThatDoesNotOpenGivesAlcsError()
    {
        // No device has this name, so opening it gives a null handle.
        Assert.Equal(IntPtr.Zero, Alc.OpenDevice("no such device"));
        Assert.NotEqual(Alc.NoError, Alc.GetError());
    }
}
