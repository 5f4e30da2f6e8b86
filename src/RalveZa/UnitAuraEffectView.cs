/*
 * Base for aura visuals: set up with a unit, a range and a player colour, then shown or hidden.
 */
using UnityEngine;
 
 namespace RalveZa
 {
     public abstract class UnitAuraEffectView : MonoBehaviour
     {
         public abstract void Init(UnitView unitView, int range, Color playerColor);
         public abstract void ActivateVisuals();
         public abstract void DeactiveVisuals();
     }}
