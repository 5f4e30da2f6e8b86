using UnityEngine;



namespace RalveZa
{
public interface IUITutorialService
	{
		/**
		 * @param other The GameObject or Transform component to point at
		 * @param direction Will be parsed as an enumerator. Accepted values are:
		 * 		UP, DOWN, LEFT, RIGHT
		 * 
		 * @param locKey The tooltip text
		 * 
		 * Points at a GameObject and displays a tooltip with information at a 
		 * specified direction.
		 */
		void PointAtUI( Transform other, string direction, string locKey );

		/**
		 * @param direction Will be parsed as an enumerator. Accepted values are:
		 * 		UP, DOWN, LEFT, RIGHT
		 * 
		 * @param locKey The tooltip text
		 * 
		 * @param posX The world X position to point at
		 *
		 * @param posY The world Y position to point at
		 * 
		 * Points at a X/Y world position and displays a tooltip with information
		 * at a specified direction.
		 */
		void PointAtXY( string direction, string locKey, float posX, float posY );

		/// <summary>
		/// state is passed as a string, the same way as direction in the point methods.
		/// </summary>
		void SetVisualState( GameObject go, string state );

		void SetButtonState( GameObject go, string state );
		void SetAllButtonsState( string state );

		/// <summary>
		/// Undoes the PointAtUI call made for the same transform.
		/// </summary>
		void RemovePointAtUI( Transform other );
		/// <summary>
		/// Undoes PointAtXY.
		/// </summary>
		void RemovePointAtXY();

		/// <summary>
		/// Undoes SetVisualState on the object.
		/// </summary>
		void ResetVisualState( GameObject go );
		void RemoveTutorialMessage();

		/// <summary>
		/// Scrolls to a position index. SetScrollerToObject scrolls to a given child object
		/// instead.
		/// </summary>
		void SetScrollerToIndex( GameObject go, int index );
		
		void SetScrollerToObject( GameObject go, GameObject targetObject );
	}
}
