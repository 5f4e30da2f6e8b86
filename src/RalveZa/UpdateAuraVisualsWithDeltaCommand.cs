/*
 * Declares an empty command that derives from MonoBehaviourCommand and adds no members of its own.
 */
using UnityEngine;

namespace RalveZa
{
    public class UpdateAuraVisualsWithDeltaCommand : MonoBehaviourCommand
    {
    }
}
