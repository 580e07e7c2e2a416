// Replacement for Kinematic Character Controller's inspector-only ReadOnly attribute (used by MainCameraMover's [ReadOnly]).
using UnityEngine;

namespace KinematicCharacterController
{
    public class ReadOnlyAttribute : PropertyAttribute { }
}
