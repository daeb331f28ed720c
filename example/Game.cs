using UnityEngine;

// The build settings of the player: the scenes it knows by name.
public static class Game
{
	public static void Register()
	{
		Engine.RegisterScene("Start", StartScene.Build);
		Engine.RegisterScene("Main", MainScene.Build);
	}
}
