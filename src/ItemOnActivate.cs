/*
 * Script whose Main only calls the empty Script.Main; pistol_onactivate builds on it.
 */
using Real;

public class ItemOnActivate : Script
{
    public override void Main()
    {
        base.Main();
    }
}
