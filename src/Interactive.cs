using UnityEngine;

// Base class for things that can be interacted with. All methods can be overridden with meaningful implementations.
public class Interactive : MonoBehaviour
{
	/// <summary>
	/// Every hook is a no-op, so subclasses override only the events they handle.
	/// </summary>
	public virtual void OnSelect() {}
	public virtual void OnDeselect() {}

	public virtual void OnTrigger() {}
	public virtual void OnRelease() {}

	public virtual void OnGripTrigger() {}
	public virtual void OnGripRelease() {}

	public virtual void OnMove(Vector3 translate, Vector3 rotate) {}

	public virtual void OnThumbStick(Vector2 value) {}
}
