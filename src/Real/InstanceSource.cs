/*
 * Source keeps one source id in a one-element array, passed to Al.GenSources in the protected
 * constructor. The Buffer constructor chains to it and then attaches the buffer. Play, Pause,
 * Stop, Rewind and the setter-only properties all act on that id. InstanceSource adds a bound
 * Instance whose x, y and z are copied into Position on each Update, so the sound follows the
 * instance while SoundManager keeps calling Update.
 */
using System;

public class Source : IDisposable
{
    private uint[] _source;

    public virtual void Update()
    {
    }

    /// <summary>
    /// After Dispose the array is null and Valid reports false. The other members need the array to
    /// be present.
    /// </summary>
    public virtual void Dispose()
    {
        Al.DeleteSources(_source);
        _source = null;
    }

    public void Play()
    {
        Al.SourcePlay(_source[0]);
    }

    public void Pause()
    {
        Al.SourcePause(_source[0]);
    }

    public void Stop()
    {
        Al.SourceStop(_source[0]);
    }

    public void Rewind()
    {
        Al.SourceRewind(_source[0]);
    }

    public bool Valid
    {
        get
        {
            if (_source == null)
                return false;
            return Al.IsSource(_source[0]) == Al.TRUE;
        }
    }

    /// <summary>
    /// Reads the state into a one-element array. SoundManager compares the value with its playing
    /// and paused constants.
    /// </summary>
    public int State
    {
        get
        {
            int[] state = new int[1];
            Al.GetSource(_source[0], Al.SOURCE_STATE, state);
            return state[0];
        }
    }

    public bool Relative
    {
        set
        {
            Al.Source(_source[0], Al.SOURCE_RELATIVE, value ? Al.TRUE : Al.FALSE);
        }
    }

    public float[] Position
    {
        set
        {
            Al.Source(_source[0], Al.POSITION, value[0], value[1], value[2]);
        }
    }

    public bool Looping
    {
        set
        {
            Al.Source(_source[0], Al.LOOPING, value ? Al.TRUE : Al.FALSE);
        }
    }

    public float MinGain
    {
        set
        {
            Al.Source(_source[0], Al.MIN_GAIN, value);
        }
    }

    public float MaxGain
    {
        set
        {
            Al.Source(_source[0], Al.MAX_GAIN, value);
        }
    }

    public float Pitch
    {
        set
        {
            Al.Source(_source[0], Al.PITCH, value);
        }
    }

    internal uint Id
    {
        get
        {
            return _source[0];
        }
    }

    protected Source()
    {
        _source = new uint[1];
        Al.GenSources(_source);
    }

    public Source(Buffer b)
        : this()
    {
        // Attaches the buffer by its ID, passed as an int.
        Al.Source(_source[0], Al.BUFFER, Convert.ToInt32(b.ID));
    }
}

namespace Real
{
    public class InstanceSource : Source
    {
        private Instance _bind;

        public override void Update()
        {
            float[] position = new float[3];

            // Coordinates are read from the instance as doubles and narrowed to float.
            position[0] = Convert.ToSingle(_bind.Float["x"]);
            position[1] = Convert.ToSingle(_bind.Float["y"]);
            position[2] = Convert.ToSingle(_bind.Float["z"]);

            this.Position = position;

            base.Update();
        }

        public InstanceSource(Buffer buffer, Instance bind)
            : base(buffer)
        {
            _bind = bind;
        }
    }
}
