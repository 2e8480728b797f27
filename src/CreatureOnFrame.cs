/*
 * Script whose Main only calls the empty Script.Main; monster_onframe builds on it.
 */
using Real;

public class CreatureOnFrame : Script
{
    public override void Main()
    {
        base.Main();
    }
}
