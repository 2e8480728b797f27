/*
 * Builds small scenes from XML and checks GraphScene's answers: which side of a split a point is
 * on, where walls cut space, line of sight, and a save followed by a reload.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Real;
using Xunit;

public class SceneTests
{
    static string Leaf(bool passable)
    {
        return "<scene node='leaf'><passable>" + (passable ? "true" : "false") + "</passable></scene>";
    }

    static string Segment(double xfrom, double yfrom, double xto, double yto)
    {
        // InvariantCulture writes a point, never a comma, as the decimal separator.
        return string.Format(CultureInfo.InvariantCulture, "<segment xfrom='{0}' yfrom='{1}' xto='{2}' yto='{3}'/>", xfrom, yfrom, xto, yto);
    }

    /// <summary>
    /// A room of four walls round (0..size, 0..size), passable inside.
    /// </summary>
    static GraphScene Room(double size)
    {
        return SceneLoader.Load(Helpers.Write("<scene node='section'><sceneinfo><passable>true</passable></sceneinfo>" +
            Segment(0, 0, 0, size) + Segment(0, size, size, size) + Segment(size, size, size, 0) + Segment(size, 0, 0, 0) + "</scene>"));
    }

    [Fact]
    public void TreeTakesItsOwnTwoChildren()
    {
        GraphScene scene = SceneLoader.Load(Helpers.Write(
            "<scene node='tree' a='1' b='0' c='0'><scene node='tree' a='0' b='1' c='0'>" + Leaf(true) + Leaf(false) + "</scene>" + Leaf(false) + "</scene>"));

        // At (5, 5) the outer a = 1 and the inner b = 1 both pick the first child, reaching the
        // passable leaf; a negative y gives the inner second leaf, and a negative x the outer
        // second child.
        Assert.True(scene.Get(5, 5).Passable);
        Assert.False(scene.Get(5, -5).Passable);
        Assert.False(scene.Get(-5, 5).Passable);
    }

    [Fact]
    public void SectionCutsACrossingWallWhereItCrosses()
    {
        GraphScene scene = SceneLoader.Load(Helpers.Write("<scene node='section'><sceneinfo><passable>true</passable></sceneinfo>" +
            Segment(2, 1, 2, -1) + Segment(0, 0, 4, 0) + "</scene>"));

        // Both points lie just below the horizontal wall, 0.3 either side of the vertical one, yet
        // get different answers.
        Assert.True(scene.Get(1.7, -0.1).Passable);
        Assert.False(scene.Get(2.3, -0.1).Passable);
    }

    [Fact]
    public void LineOfSightThroughAWallIsBlocked()
    {
        GraphScene room = Room(10);

        Assert.True(room.LineOfSight(2, 5, 8, 5));
        // The ray from (5, 5) to x = 15 crosses the wall at x = 10, and is blocked in both
        // directions.
        Assert.False(room.LineOfSight(5, 5, 15, 5));
        Assert.False(room.LineOfSight(15, 5, 5, 5));
    }

    [Fact]
    public void SavedSceneLoadsBackWithTheSameAnswers()
    {
        GraphScene room = Room(7.5);
        string path = Path.GetTempFileName();
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // A decimal comma must not reach the file.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            room.Save(path);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }

        GraphScene loaded = SceneLoader.Load(path);

        // The grid runs from -1.25 to 8.75 in steps of 0.5, 21 values a side, each ending in .25
        // or .75, so none lies on a wall at 0 or 7.5.
        for (double x = -1.25; x < 9; x += 0.5)
        {
            for (double y = -1.25; y < 9; y += 0.5)
            {
                Assert.Equal(room.Get(x, y).Passable, loaded.Get(x, y).Passable);
            }
        }
        Assert.False(loaded.LineOfSight(3, 3, 12, 3));
    }
}
