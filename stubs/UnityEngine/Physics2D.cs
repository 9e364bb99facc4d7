// Stand-in for Unity's 2D physics: boxes only, bodies of mass 1 pushed out of static solids,
// trigger enter and exit messages, casts and layer masks. Not the engine's physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode2D
{
	Impulse
}

public class Rigidbody2D : Component
{
	public Vector2 velocity;

	public float gravityScale = 1f;

	public void AddForce(Vector2 force, ForceMode2D mode)
	{
		this.velocity = new Vector2(this.velocity.x + force.x, this.velocity.y + force.y);
	}
}

/// <summary>A box of size at its transform's position.</summary>
public class Collider2D : Behaviour
{
	public Vector2 size = new Vector2(1f, 1f);

	public bool isTrigger;

	/// <summary>Whether this box and the other overlap; a positive margin counts touching, a negative one asks for that much overlap.</summary>
	internal bool Meets(Vector2 centre, Vector2 size, float margin)
	{
		return Math.Abs(this.transform.position.x - centre.x) < (this.size.x + size.x) / 2f + margin
			&& Math.Abs(this.transform.position.y - centre.y) < (this.size.y + size.y) / 2f + margin;
	}

	internal bool Meets(Collider2D other, float margin)
	{
		return this.Meets(other.transform.position, other.size, margin);
	}

	public bool IsTouchingLayers(int layerMask)
	{
		return Physics2D.Enabled(layerMask).Any(c => c != this && this.Meets(c, Physics2D.contact));
	}
}

public class BoxCollider2D : Collider2D
{
}

public class CapsuleCollider2D : Collider2D
{
}

public struct RaycastHit2D
{
	public Collider2D collider;
}

public static class LayerMask
{
	private static readonly List<string> names = new List<string> { "Default" };

	public static int NameToLayer(string layerName)
	{
		if (!names.Contains(layerName))
		{
			names.Add(layerName);
		}
		return names.IndexOf(layerName);
	}

	public static int GetMask(params string[] layerNames)
	{
		return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
	}
}

public static class Physics2D
{
	/// <summary>How close two boxes count as touching, and how deep one must sink to be pushed out.</summary>
	internal const float contact = 0.001f;

	public static Vector2 gravity = new Vector2(0f, -9.81f);

	private static HashSet<(Collider2D, Collider2D)> inTriggers = new HashSet<(Collider2D, Collider2D)>();

	internal static IEnumerable<Collider2D> Enabled(int layerMask = -1)
	{
		return Engine.scene.Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.enabled);
	}

	/// <summary>The first enabled collider in the mask that the box swept by the circle meets.</summary>
	public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
	{
		Vector2 centre = new Vector2(origin.x + direction.x * distance / 2f, origin.y + direction.y * distance / 2f);
		Vector2 size = new Vector2(Math.Abs(direction.x * distance) + 2f * radius, Math.Abs(direction.y * distance) + 2f * radius);
		return new RaycastHit2D { collider = Enabled(layerMask).FirstOrDefault(c => c.Meets(centre, size, contact)) };
	}

	/// <summary>Moves each body by gravity and velocity, then sends trigger enter and exit messages.</summary>
	public static void Simulate(float step)
	{
		List<Collider2D> colliders = Enabled().ToList();
		HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
		foreach (Collider2D own in colliders)
		{
			Rigidbody2D body = own.GetComponent<Rigidbody2D>();
			if (body == null)
			{
				continue;
			}
			body.velocity = new Vector2(body.velocity.x + gravity.x * body.gravityScale * step, body.velocity.y + gravity.y * body.gravityScale * step);
			Move(own, body, colliders, body.velocity.x * step, 0f);
			Move(own, body, colliders, 0f, body.velocity.y * step);
			foreach (Collider2D trigger in colliders.Where(c => c.isTrigger && c != own && own.Meets(c, 0f)))
			{
				overlaps.Add((own, trigger));
			}
		}
		foreach ((Collider2D own, Collider2D trigger) in overlaps.Except(inTriggers).ToList())
		{
			trigger.gameObject.SendMessage("OnTriggerEnter2D", own);
			own.gameObject.SendMessage("OnTriggerEnter2D", trigger);
		}
		// A collider disabled or gone since the last step is skipped and sends nothing.
		foreach ((Collider2D own, Collider2D trigger) in inTriggers.Except(overlaps).Where(p => colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
		{
			trigger.gameObject.SendMessage("OnTriggerExit2D", own);
			own.gameObject.SendMessage("OnTriggerExit2D", trigger);
		}
		inTriggers = overlaps;
	}

	/// <summary>Moves the body along one axis; sunk into a solid, it is put back against it and stops on that axis.</summary>
	private static void Move(Collider2D own, Rigidbody2D body, List<Collider2D> colliders, float dx, float dy)
	{
		Transform transform = own.transform;
		transform.position = new Vector3(transform.position.x + dx, transform.position.y + dy, transform.position.z);
		foreach (Collider2D solid in colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && own.Meets(c, -contact)))
		{
			Vector3 at = solid.transform.position;
			if (dx != 0f)
			{
				transform.position = new Vector3(at.x - Math.Sign(dx) * (solid.size.x + own.size.x) / 2f, transform.position.y, transform.position.z);
				body.velocity = new Vector2(0f, body.velocity.y);
			}
			else if (dy != 0f)
			{
				transform.position = new Vector3(transform.position.x, at.y - Math.Sign(dy) * (solid.size.y + own.size.y) / 2f, transform.position.z);
				body.velocity = new Vector2(body.velocity.x, 0f);
			}
		}
	}
}
