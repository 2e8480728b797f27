using System.Windows.Forms;
using Real;

public class monster_oncreate : CreatureOnCreate
{
    /// <summary>
    /// Monster creation hook with no behaviour of its own.
    /// </summary>
    public override void Main()
    {
        base.Main();
    }
}
