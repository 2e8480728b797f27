/*
 * Runs the game's scripts headless through Shell on the real data and checks the rules they make:
 * spawning, pathing, melee, shooting, kills, wall collision and the F12 save. The helpers work in
 * the player's area, whose Container holds the player and each spawned instance. They set
 * positions directly in each instance's Float map, so a test can place a zombie and step the game
 * one frame at a time.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Real;
using Xunit;

public class GameTests
{
    static Instance[] Zombies(Shell shell)
    {
        return shell.Player.Parent.Container.Where(i => i.String["onFrame"] == "monster_onframe").ToArray();
    }

    static double Distance(Instance a, Instance b)
    {
        return Math.Sqrt(Math.Pow(a.Float["x"] - b.Float["x"], 2) + Math.Pow(a.Float["y"] - b.Float["y"], 2));
    }

    /// <summary>
    /// A zombie at (x, y), beside the player, who stands at (15, 15) and faces -x.
    /// </summary>
    static Instance ZombieAt(Shell shell, double x, double y)
    {
        Instance zombie = shell.CreateInstance("zombie", shell.Player.Parent);
        zombie.Float["x"] = x;
        zombie.Float["y"] = y;
        return zombie;
    }

    static void Click(Shell shell)
    {
        shell.Menu.MouseClick(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
    }

    [Fact]
    public void FirstFrameSpawnsTwoZombies()
    {
        Shell shell = Helpers.Game();
        shell.Frame(16);
        shell.Frame(16);

        Instance[] zombies = Zombies(shell);
        Assert.Equal(2, zombies.Length);
        Assert.All(zombies, z => Assert.Equal(3, z.Float["hp"]));
        // Rounding keeps small moves during the second frame from failing the test; the expected
        // order puts zombies[0] at (-15, 15) and zombies[1] at (-15, -15).
        Assert.Equal(new[] { -15.0, -15.0, 15.0, -15.0 },
            new[] { zombies[0].Float["x"], zombies[1].Float["x"], zombies[0].Float["y"], zombies[1].Float["y"] }.Select(v => Math.Round(v)));
    }

    [Fact]
    public void ZombiesWalkToThePlayerByTheCorridors()
    {
        Shell shell = Helpers.Game();
        shell.Frame(16);
        // From (-15, 15) the player at (15, 15) is in sight along the corridor; from (-15, -15)
        // the player is behind the walls.
        Instance seeing = Zombies(shell).Single(z => z.Float["y"] > 0);
        Instance blind = Zombies(shell).Single(z => z.Float["y"] < 0);
        seeing.Float["speed"] = 0.1;
        blind.Float["speed"] = 0.05;

        // Without sight the way is the corridor east to the crossing at (15, -15), until the
        // player comes into sight round its corner.
        for (int i = 0; i < 300 && !shell.Scene.LineOfSight(blind.Float["x"], blind.Float["y"], 15, 15); i++)
        {
            // Each step passes 10 ms to Frame and lets as much real time pass; there are at most
            // 300 steps if sight never comes.
            Thread.Sleep(10);
            shell.Frame(10);
            // y stays at -15 on every step, so the blind zombie moves only along x until it sees
            // the player.
            Assert.Equal(-15, blind.Float["y"], 6);
        }
        Assert.True(blind.Float["x"] > 5);

        // The seeing zombie ends within 5.5 of the player, still on the corridor line y = 15.
        Assert.True(Distance(seeing, shell.Player) <= 5.5);
        Assert.Equal(15, seeing.Float["y"], 6);
    }

    [Fact]
    public void NearZombieHitsForFiveDownToZero()
    {
        Shell shell = Helpers.Game();
        Instance zombie = ZombieAt(shell, 13, 15);

        shell.Frame(16);
        Assert.Equal(95, shell.Player.Float["hp"]);

        // About a second later the next hit is due.
        shell.Player.Float["hp"] = 3;
        zombie.Float["local_attack"] = 0;
        shell.Frame(16);
        // 3 - 5 would be -2, but hp stops at 0.
        Assert.Equal(0, shell.Player.Float["hp"]);
    }

    [Fact]
    public void ShotSpendsANaniteAndNeedsOne()
    {
        Shell shell = Helpers.Game();
        shell.Menu = new GameMenu(shell);
        Instance zombie = ZombieAt(shell, 5, 15);

        Click(shell);
        Assert.Equal(2, zombie.Float["hp"]);
        Assert.Equal(19, shell.Player.Integer["nanites"]);

        shell.Player.Integer["nanites"] = 0;
        Click(shell);
        // With no nanites the click fires nothing: hp stays at 2 and nanites don't go below 0.
        Assert.Equal(2, zombie.Float["hp"]);
        Assert.Equal(0, shell.Player.Integer["nanites"]);
    }

    [Fact]
    public void ShotHitsOnlyTheNearestVisibleTargetInFront()
    {
        Shell shell = Helpers.Game();
        Instance near = ZombieAt(shell, 10, 15);
        Instance far = ZombieAt(shell, 0, 15);
        Instance behind = ZombieAt(shell, 18, 15);
        // Straight ahead in the other corridor, behind the wall between them.
        Instance walled = ZombieAt(shell, -15, 0);
        // From (15, 0), the three zombies at y = 15 are off the line of fire and walled is behind
        // the wall, so this shot hits nothing.
        shell.Player.Float["y"] = 0;

        shell.Fire(shell.Player, Math.PI, 1);
        Assert.Equal(3, walled.Float["hp"]);

        shell.Player.Float["y"] = 15;
        shell.Fire(shell.Player, Math.PI, 1);
        // Only near is hit: far lies behind it on the same line, and behind, at x = 18, is at the
        // player's back.
        Assert.Equal(new[] { 2.0, 3.0, 3.0 }, new[] { near.Float["hp"], far.Float["hp"], behind.Float["hp"] });
    }

    [Fact]
    public void KillScoresPaysAndSpawnsAnotherZombie()
    {
        Shell shell = Helpers.Game();
        shell.Menu = new GameMenu(shell);
        Instance zombie = ZombieAt(shell, 5, 15);

        Click(shell);
        Click(shell);
        Click(shell);

        Assert.DoesNotContain(zombie, shell.Player.Parent.Container);
        Assert.Equal(1, shell.Player.Parent.Integer["score"]);
        // Twenty nanites, less three shots, plus five for the kill gives 22.
        Assert.Equal(20 - 3 + 5, shell.Player.Integer["nanites"]);
        Instance spawned = Zombies(shell).Single();
        Assert.Equal(3, spawned.Float["hp"]);
        // One new zombie replaces the killed one, at a point with |x| = |y| = 15.
        Assert.Equal(new[] { 15.0, 15.0 }, new[] { Math.Abs(spawned.Float["x"]), Math.Abs(spawned.Float["y"]) });
    }

    [Fact]
    public void StepIntoAWallIsDropped()
    {
        Shell shell = Helpers.Game();

        // The step towards +x and +y would cross a wall, so none of it is taken: 0 is returned and
        // the position stays.
        Assert.Equal(0, shell.MoveStraight(shell.Player, Math.PI / 4, 10));
        Assert.Equal(new[] { 15.0, 15.0 }, new[] { shell.Player.Float["x"], shell.Player.Float["y"] });
        // The return is the distance moved: all 10 along -x, from x = 15 to 5.
        Assert.Equal(10, shell.MoveStraight(shell.Player, Math.PI, 10));
        Assert.Equal(5, shell.Player.Float["x"], 6);
    }

    [Fact]
    public void F12SavesTheWorldToLogXml()
    {
        Shell shell = Helpers.Game();
        shell.Frame(16);
        shell.Menu = new GameMenu(shell);
        shell.Menu.KeyDown(new KeyEventArgs(Keys.F12));

        Instance saved = new Library().LoadInstance("log.xml");
        Assert.Equal(1, saved.Integer["once"]);
        // The player and the two zombies the first frame spawned.
        Assert.Equal(3, saved.Container.Count);
        Instance player = saved.Container.Single(i => i.String["tag"] == "player");
        Assert.Equal(100, player.Float["hp"]);
        Assert.Equal(20, player.Integer["nanites"]);
        Assert.Equal("pistol_onactivate", player.Container.Single().String["onActivate"]);
    }
}
