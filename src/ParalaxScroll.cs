/*
 * Shifts each listed quad's texture horizontally by how far the followed transform has moved since
 * setTarget, plus a time-driven drift; nothing scrolls until a target is set.
 */
using UnityEngine;

public class ParalaxScroll : MonoBehaviour
{
    [SerializeField] private ParallaxEffect.QuadScroller[] quadScrollers;
    private Transform targetToFollow;
    private float xOrigin;

    /// <summary>Sets the target to follow</summary>
    public void setTarget(Transform transform)
    {
        xOrigin = transform.position.x;
        targetToFollow = transform;
    }

    private void FixedUpdate()
    {
        if (targetToFollow == null)
        {
            return;
        }

        foreach (var scroller in quadScrollers)
        {
            // scrollSpeed is a percentage, so a target 10 units past its origin with scrollSpeed
            // 50 gives an offset of 5.
            var xPos = (targetToFollow.position.x - xOrigin) * (scroller.scrollSpeed / 100);
            xPos += scroller.moveSpeed * Time.time * Time.deltaTime;
            scroller.SourceRenderer.material.mainTextureOffset = new Vector2(xPos, 0);
        }
    }
}
