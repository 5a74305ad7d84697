using System.Linq;
using UnityEngine;


/// <summary>
/// Unfortunately, we can't just kill tween'd events, if they're playing an animation that needs to be disabled
/// So we're going to just stop those tweens from being called, and disable the clicking objects from being clickable
/// </summary>
public struct TutorialStateData
{
    /// <summary>
    /// Editing state on a copied element does not update the stored entry.
    /// </summary>
    public tk2dUIItem item;
    public bool state;
}
