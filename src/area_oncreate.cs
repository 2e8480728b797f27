/*
 * Area creation script that only calls the empty Script.Main.
 */
using System.Windows.Forms;
using Real;

public class area_oncreate : Script
{
    public override void Main()
    {
        base.Main();
    }
}
