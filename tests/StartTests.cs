/*
 * Launches with a fresh data directory and checks in the printed output that the intro movie plays
 * and the main menu appears after the loading screen.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchReachesTheMainMenuThroughTheLoadingScreen()
	{
		string output = Harness.Play(Harness.NewDataDir(), "wait 2; screen; wait 6; screen");
		Assert.Contains("Movie: lanretor_intro-16-9_SD.mp4", output);
		int loading = output.IndexOf("loading screen");
		Assert.True(loading > 0);
		Assert.True(output.IndexOf("frame MAINMENUFRAME Shown") > loading);
		Assert.Contains("text textUI: Finished Days: 0", output);
	}
}
