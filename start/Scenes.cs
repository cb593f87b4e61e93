/// <summary>
/// The scenes the code loads and the prefabs it instantiates, each registered with its builder.
/// </summary>
public static class Scenes
{
	public const string First = "Splash";

	public static void Register()
	{
		Splash.Register();
		MainMenu.Register();
		Map.Register();
		GameDay.Register();
		Shop.Register();
		Guests.Register();
		Store.Register();
		Cloud.Register();
		Demos.Register();
		Tutorials.Register();
	}
}
