/*
 * Runs on every frame of an area; the "once" flag makes it spawn two zombies, owned by the area,
 * at (-15, 15) and (-15, -15) on the first frame only.
 */
using System.Windows.Forms;
using Real;

public class area_onframe : Script
{
    public override void Main()
    {
        base.Main();

        if (Self.Integer["once"] == 0)
        {
            Self.Integer["once"] = 1;
            Instance m1 = Shell.CreateInstance("zombie", Self);
            m1.Float["x"] = -15;
            m1.Float["y"] = 15;
            Instance m2 = Shell.CreateInstance("zombie", Self);
            m2.Float["x"] = -15;
            m2.Float["y"] = -15;
        }
    }
}
