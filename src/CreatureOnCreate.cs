/*
 * Script whose Main only calls the empty Script.Main; monster_oncreate builds on it.
 */
using Real;

public class CreatureOnCreate : Script
{
    public override void Main()
    {
        base.Main();
    }
}
