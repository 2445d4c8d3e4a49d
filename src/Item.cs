using UnityEngine;

// Items are simply interactives that can be grabbed (and we have a grip button), so aren't much different in implementation
public class Item : Interactive
{
    /// <summary>
    /// Does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void SwitchToReplayMode() { }
}
