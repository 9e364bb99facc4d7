/*
 * Every frame, scrolls each quad's texture sideways by the followed target's x position plus
 * elapsed time, each weighted by that quad's own speeds.
 */
using System;
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
	[SerializeField]
	private ParallaxEffect.QuadScroller[] quadScrollers;

	[SerializeField]
	private Transform targetToFollow;

	private void Update()
	{
		foreach (ParallaxEffect.QuadScroller quadScroller in this.quadScrollers)
		{
			float offset = 0f;
			// For example, target x 10 with moveSpeed 0.1 and time 5 with scrollSpeed 0.02 give 1
			// + 0.1 = 1.1.
			offset += this.targetToFollow.position.x * quadScroller.moveSpeed;
			offset += Time.time * quadScroller.scrollSpeed;
			quadScroller.SourceRenderer.material.mainTextureOffset = new Vector2(offset, 0f);
		}
	}

	[Serializable]
	public struct QuadScroller
	{
		public Renderer SourceRenderer;

		public float scrollSpeed;

		public float moveSpeed;
	}
}
