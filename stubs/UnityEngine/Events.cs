// Stand-in for Unity's UnityEvent: listeners added by the scene, called in order.
namespace UnityEngine.Events;

public delegate void UnityAction();

public class UnityEvent
{
	private UnityAction listeners;

	public void AddListener(UnityAction call)
	{
		this.listeners += call;
	}

	public void Invoke()
	{
		this.listeners?.Invoke();
	}
}
