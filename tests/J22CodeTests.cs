/*
 * Runs the game's own test manager and expects a success and no failure in the log, and checks
 * that recolouring replaces an inner colour tag with one outer tag.
 */
using System.Linq;
using Xunit;

public class J22CodeTests : GameTest
{
    [Fact]
    public void J22_the_games_own_code_tests_all_succeed()
    {
        Tests.TestManager.RunAllTests();
        Assert.Contains(Log, line => line.Contains("[SUCCESS]"));
        Assert.DoesNotContain(Log, line => line.Contains("[FAILURE]"));
    }

    [Fact]
    public void Recolouring_keeps_the_text_around_an_earlier_colour_tag()
    {
        Assert.Equal("<color=#FF0000>a b c</color>", "a <color=#00FF00>b</color> c".Color("#FF0000"));
    }
}
