/*
 * Delegate signature taking a Unity object, a last-in-set flag and a selected index.
 */
using UnityEngine;

namespace Assets.OVR.Scripts
{
    public delegate void FixMethodDelegate(Object obj, bool isLastInSet, int selectedIndex);
}
