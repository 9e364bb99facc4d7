/*
 * Plays the hover clip as a one-shot on every frame the mouse stays over.
 */
using UnityEngine;

public class HoverSounds : MonoBehaviour
{
	public AudioSource source;

	public AudioClip hoverSound;

	public void OnMouseOver()
	{
		this.source.PlayOneShot(this.hoverSound);
	}
}
