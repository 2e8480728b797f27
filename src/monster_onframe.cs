/*
 * Per-frame monster behaviour: it measures the time since its previous frame from stored ticks,
 * walks toward the player while more than 5 units away, and otherwise bites on a cooldown.
 * "local_attack" accumulates elapsed milliseconds in both cases, and "path" accumulates movement
 * for footstep sounds.
 */
using System;
using System.Windows.Forms;
using Real;

public class monster_onframe : CreatureOnFrame
{
    public override void Main()
    {
        base.Main();

        if (Self.Integer["once"] == 0)
        {
            Self.Integer["once"] = 1;
            // Seeds the timer so the first frame measures roughly zero elapsed time.
            Self.Integer["timer_last"] = DateTime.Now.Ticks;
        }

        // Stored as DateTime ticks and turned back into a DateTime to get the elapsed span.
        long last = Self.Integer["timer_last"];
        TimeSpan span = DateTime.Now - new DateTime(last);

        Self.Integer["timer_last"] = DateTime.Now.Ticks;

        Instance player = Shell.GetInstance("player");
        double x = Self.Float["x"], y = Self.Float["y"];
        double xto = player.Float["x"], yto = player.Float["y"];
        double d = Math.Sqrt(Math.Pow(xto - x, 2) + Math.Pow(yto - y, 2));
        // Requested movement scales with frame time: speed 0.01 and a 16 ms frame give 0.16.
        double offset = Self.Float["speed"] * span.TotalMilliseconds;
        double attack = Self.Float["local_attack"];

        // The cooldown runs even while chasing, so once 1000 ms of frames have passed since the
        // last bite, the monster bites as soon as it arrives.
        attack += span.TotalMilliseconds;

        if (d > 5)
        {
            // The value Move returns replaces the requested offset and is what feeds the footstep
            // counter.
            offset = Shell.Move(Self, xto, yto, offset);

            double step = Self.Float["path"];

            step += offset;

            // A footstep plays every 0.5 of accumulated movement, and any remainder past 0.5 is
            // dropped.
            if (step > 0.5)
            {
                step = 0;

                // Line of sight from the monster's position before this frame's move to the player
                // picks the clear or the muffled step sound.
                if (Shell.Scene.LineOfSight(x, y, xto, yto))
                {
                    Shell.Play("foot.wav", Self);
                }
                else
                {
                    Shell.Play("foot_muffled.wav", Self);
                }
            }

            Self.Float["path"] = step;
        }
        else
        {
            if (attack >= 0)
            {
                // Setting -1000 means the next bite needs another 1000 ms of frames.
                attack = -1000;
                Shell.Play("sss.wav", Self);
                Shell.Play("damage.wav", Self);

                double hp = player.Float["hp"] - 5;

                // Clamped so that health never goes below zero.
                if (hp < 0)
                {
                    hp = 0;
                }

                player.Float["hp"] = hp;
            }
        }

        Self.Float["local_attack"] = attack;
    }
}
