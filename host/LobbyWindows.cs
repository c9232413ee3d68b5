// Scene 1, the lobby's other windows (jobs L7-L15): built into the lobby that LobbyScene.cs makes.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static void LobbyWindows(Lobby_manager lm)
	{
	}
}
