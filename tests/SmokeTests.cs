using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void FreshGameReachesMain()
	{
		NewGame();
		int taps = KillOneByTaps();
		Assert.True(taps > 0);
		Assert.True(Player._money > 0);
		NoEngineErrors();
	}
}
