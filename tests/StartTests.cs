using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchPlaysTheMovieAndCoversWithTheLoadingScreen()
	{
		string output = Harness.Play(Harness.NewDataDir(), "wait 2; screen");
		Assert.Contains("Movie: lanretor_intro-16-9_SD.mp4", output);
		Assert.Contains("START LOADING", output);
		Assert.Contains("loading screen", output);
	}
}
