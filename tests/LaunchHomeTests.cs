using StandIn;
using Xunit;

public class LaunchHomeTests : WorldTest
{
    [Fact]
    public void Debug()
    {
        Program.Register();
        Host.LoadScene("LaunchPage");
        Host.Run(12);
        Assert.Equal("", string.Join("\n", Host.Errors) + "\n" + string.Join("\n", Host.Log));
    }
}
