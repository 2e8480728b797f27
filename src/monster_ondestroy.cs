/*
 * When a monster is destroyed, this raises its owner's score, plays a sound, gives the player 5
 * nanites and spawns a replacement zombie under the same owner.
 */
using System;
using System.Windows.Forms;
using Real;

public class monster_ondestroy : CreatureOnDestroy
{
    public override void Main()
    {
        base.Main();

        Self.Parent.Integer["score"] = Self.Parent.Integer["score"] + 1;
        Shell.Play("npc_zombie_injured_01.wav", Self);
        Shell.Player.Integer["nanites"] = Shell.Player.Integer["nanites"] + 5;

        Instance i = Shell.CreateInstance("zombie", Self.Parent);

        // The new zombie mirrors the player's position across the y axis, the x axis or the
        // origin, picked by the current millisecond mod 3. With the player at (10, 4) and
        // millisecond 502, case 1 places it at (10, -4).
        switch (DateTime.Now.Millisecond % 3)
        {
            case 0:
                i.Float["x"] = -Shell.Player.Float["x"];
                i.Float["y"] = Shell.Player.Float["y"];
                break;

            case 1:
                i.Float["x"] = Shell.Player.Float["x"];
                i.Float["y"] = -Shell.Player.Float["y"];
                break;

            default:
                i.Float["x"] = -Shell.Player.Float["x"];
                i.Float["y"] = -Shell.Player.Float["y"];
                break;
        }
    }
}
