/*
 * Checks blueprint inheritance, lookup by tag and dialog lookup by id, each on a small XML file
 * written to a temp path.
 */
using Real;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void InheritingBlueprintLeavesItsParentAsItWas()
    {
        Library library = new Library(Helpers.Write(
            "<library>" +
            "<blueprint resref='creature'><float name='hp'>10</float><float name='speed'>0.5</float></blueprint>" +
            "<blueprint resref='zombie' inherit='creature'><float name='hp'>3</float><string name='appearance'>z.bmp</string></blueprint>" +
            "</library>"));

        Entity creature = library["creature"];
        Entity zombie = library["zombie"];
        // Each resref gets its own Entity, so the zombie's overrides don't write into creature.
        Assert.NotSame(creature, zombie);
        Assert.Equal(10, creature.Float["hp"]);
        // A string the blueprint never set reads as null.
        Assert.Null(creature.String["appearance"]);
        Assert.Equal(3, zombie.Float["hp"]);
        // speed is not in zombie's blueprint and comes from creature, while hp is overridden.
        Assert.Equal(0.5, zombie.Float["speed"]);
        Assert.Equal("z.bmp", zombie.String["appearance"]);
    }

    [Fact]
    public void CreatedInstanceIsFoundByItsTag()
    {
        Shell shell = Helpers.Game();

        Instance boss = shell.CreateInstance("zombie", shell.Player.Parent, "boss");

        Assert.Equal("boss", boss.String["tag"]);
        // GetInstance finds the same object by the tag passed to CreateInstance.
        Assert.Same(boss, shell.GetInstance("boss"));
    }

    [Fact]
    public void DialogFileEntriesAreFoundById()
    {
        Dialog dialog = new Dialog(Helpers.Write("<dialog><line id='hello'>Hello.</line><line id='bye'>Bye.</line></dialog>"));

        Assert.Equal("Hello.", dialog["hello"].Text);
        Assert.Equal("Bye.", dialog["bye"].Text);
    }
}
