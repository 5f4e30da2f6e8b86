/*
 * A state with no behaviour of its own, reached after init and after a failed or cancelled login.
 */
using UnityEngine;

namespace RalveZa
{
    public class FacebookLoggedOutState : State<FacebookAuthBlackboard>
    {
    }
}
