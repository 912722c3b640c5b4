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
}
