/*
 * Declares a system component that adds no fields or behaviour to BaseSystem.
 */
using UnityEngine;

namespace Picross
{
    public class UserInterfaceTweeningSystem : BaseSystem
    {
    }
}
