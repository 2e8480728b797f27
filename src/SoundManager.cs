/*
 * Caches sound buffers by name and keeps a list of fire-and-forget sources. Frame updates the
 * listener first. It then keeps and updates each source that is playing or paused, and disposes
 * the rest.
 */
using System.Collections.Generic;

public class SoundManager
{
    private const int STATE_PLAYING = 0x1012;
    private const int STATE_PAUSED = 0x1013;

    private IDictionary<string, Buffer> _buffers;

    private List<Source> _fireforget;

    private Real.Listener _listener;

    public SoundManager()
    {
        Alc.Initialise();
        _buffers = new SortedDictionary<string, Buffer>();
        _fireforget = new List<Source>();
        _listener = null;
    }

    /// <summary>
    /// The first request for a name creates its Buffer, and later requests return the cached one.
    /// </summary>
    public Buffer SelectBuffer(string sound)
    {
        Buffer buffer = null;
        if (_buffers.ContainsKey(sound))
        {
            buffer = _buffers[sound];
        }
        else
        {
            buffer = new Buffer(sound);
            _buffers[sound] = buffer;
        }
        return buffer;
    }

    public void FireForget(Source source)
    {
        // Playback starts before the source is listed. Frame disposes any listed source that is
        // neither playing nor paused.
        source.Play();
        _fireforget.Add(source);
    }

    public void Frame()
    {
        if (Listener != null)
        {
            Listener.Update();
        }

        // A new list is built instead of removing entries from _fireforget during the foreach.
        List<Source> active = new List<Source>();

        foreach (Source source in _fireforget)
        {
            if (source.State == STATE_PLAYING || source.State == STATE_PAUSED)
            {
                source.Update();
                active.Add(source);
            }
            else
            {
                source.Dispose();
            }
        }

        _fireforget = active;
    }

    public Real.Listener Listener
    {
        get
        {
            return _listener;
        }
        set
        {
            _listener = value;
        }
    }
}
