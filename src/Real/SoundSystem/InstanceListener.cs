/*
 * Binds the listener to an Instance. Each Update copies the instance's x, y, z and orientation
 * into the listener; SoundManager.Frame calls Update while this listener is set.
 */
using System;

namespace Real.SoundSystem
{
    public class InstanceListener : Listener
    {
        private Instance _bind;

        public override void Update()
        {
            float[] position = new float[3];

            position[0] = Convert.ToSingle(_bind.Float["x"]);
            position[1] = Convert.ToSingle(_bind.Float["y"]);
            position[2] = Convert.ToSingle(_bind.Float["z"]);

            this.Position = position;

            SetOrientation(_bind.Float["orientation"]);

            base.Update();
        }

        public InstanceListener(Instance listener)
        {
            _bind = listener;
        }
    }
}
