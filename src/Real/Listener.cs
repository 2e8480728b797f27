/*
 * Sets the listener's position, velocity, gain and orientation through setter-only properties.
 * Update does nothing here and is overridden to refresh these values from game state.
 */
using System;

namespace Real
{
    public class Listener
    {
        public virtual void Update()
        {
        }

        /// <summary>
        /// Builds a facing direction in the x-y plane followed by an up direction along z. For
        /// example, angle 0 gives 1, 0, 0 then 0, 0, 1.
        /// </summary>
        public void SetOrientation(double angle)
        {
            Orientation = new float[]
            {
                Convert.ToSingle(Math.Cos(angle)),
                Convert.ToSingle(Math.Sin(angle)),
                0.0f,
                0.0f,
                0.0f,
                1.0f
            };
        }

        public float[] Position
        {
            set
            {
                Al.Listener(Al.POSITION, value[0], value[1], value[2]);
            }
        }

        public float[] Velocity
        {
            set
            {
                Al.Listener(Al.VELOCITY, value[0], value[1], value[2]);
            }
        }

        public float Gain
        {
            set
            {
                Al.Listener(Al.GAIN, value);
            }
        }

        public float[] Orientation
        {
            set
            {
                Al.Listener(Al.ORIENTATION, value);
            }
        }
    }
}
