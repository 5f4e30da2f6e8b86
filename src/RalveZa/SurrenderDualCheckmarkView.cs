/*
 * Holds the two click sources and toggles for the dual-checkbox surrender confirmation.
 */
using strange.extensions.mediation.impl;
namespace RalveZa
{
  public class SurrenderDualCheckmarkView : View
  {
    public InputDetectable check1InputDetectable;
    public InputDetectable check2InputDetectable;
    public UIToggle check1Checkbox;
    public UIToggle check2Checkbox;
  }
}
