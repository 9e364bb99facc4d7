// Stand-in for Unity's scene loading: a scene is a builder that the host registers for its build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
	public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

	/// <summary>Removes the current scene's objects and builds the scene of that build index.</summary>
	public static void LoadScene(int sceneBuildIndex)
	{
		Engine.scene.Clear();
		builders[sceneBuildIndex]();
	}
}
