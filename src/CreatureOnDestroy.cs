/*
 * Script whose Main only calls the empty Script.Main; monster_ondestroy builds on it.
 */
using Real;

public class CreatureOnDestroy : Script
{
    public override void Main()
    {
        base.Main();
    }
}
