using Stubs;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void BootOpensGarage()
	{
		Boot();
		Assert.Equal("GARAGE", Host.SceneName);
		Assert.Contains("BtnPlay: Play", Screen());
		Assert.Empty(Host.Errors);
	}
}
