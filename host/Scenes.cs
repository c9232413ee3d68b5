// The scene builders, one per scene index, registered with the engine stand-in.
using UnityEngine;

static partial class Scenes
{
	public static void Register()
	{
		Runtime.RegisterScene(0, Title);
		Runtime.RegisterScene(1, Lobby);
		Runtime.RegisterScene(2, Game);
		Runtime.RegisterScene(3, Editor);
	}
}
