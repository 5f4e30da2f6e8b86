/*
 * Coroutine hooks that a command component's visuals run at each step of a command, each given the
 * ComponentResult. The steps are after attack, between move and attack, after move, before end
 * turn, after new turn, after create, after load, and after unload for target and source.
 */
using UnityEngine;
using System.Collections;

namespace RalveZa
{
public interface ICommandComponentVisual 
{

		IEnumerator OnPostAttack( ComponentResult componentResult );
		IEnumerator OnPostMovePreAttack ( ComponentResult componentResult );
		IEnumerator OnPostMove( ComponentResult componentResult );
		IEnumerator OnPreEndTurn( ComponentResult componentResult );
		IEnumerator OnPostNewTurn( ComponentResult componentResult );
		IEnumerator OnPostCreate( ComponentResult componentResult );
		IEnumerator OnPostLoad( ComponentResult componentResult );
		IEnumerator OnPostUnloadTarget( ComponentResult componentResult );
		IEnumerator OnPostUnloadSource( ComponentResult componentResult );

}
}
