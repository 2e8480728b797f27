/*
 * Fires along the owner's "orientation" only while the owner has nanites, spending one per shot;
 * base Main runs only when a shot is fired.
 */
using System.Windows.Forms;
using Real;

public class pistol_onactivate : ItemOnActivate
{
    public override void Main()
    {
        if (Self.Parent.Integer["nanites"] > 0)
        {
            Shell.Play("b.wav", Self.Parent);
            Shell.Fire(Self.Parent, Self.Parent.Float["orientation"], 1);
            Self.Parent.Integer["nanites"] = Self.Parent.Integer["nanites"] - 1;
            base.Main();
        }
    }
}
