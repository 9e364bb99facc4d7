// Stand-in for Unity's rendering, animation and audio components: they keep what the scripts set
// and log what would be heard. Nothing is drawn, animated or played.
using System.Collections.Generic;

namespace UnityEngine;

public class Material : Object
{
	public Vector2 mainTextureOffset;
}

public class Renderer : Component
{
	private Material ownMaterial;

	/// <summary>This renderer's own material.</summary>
	public Material material => this.ownMaterial ??= new Material();
}

public class RuntimeAnimatorController : Object
{
}

public class Animator : Behaviour
{
	private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

	public RuntimeAnimatorController runtimeAnimatorController;

	public void SetBool(string name, bool value)
	{
		this.bools[name] = value;
	}

	public bool GetBool(string name)
	{
		return this.bools.GetValueOrDefault(name);
	}
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
	public void PlayOneShot(AudioClip clip)
	{
		Debug.Log(this.gameObject.name + ": plays " + clip.name);
	}
}
