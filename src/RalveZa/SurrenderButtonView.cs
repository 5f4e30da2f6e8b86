/*
 * Exposes the surrender button's click source to SurrenderButtonMediator.
 */
using strange.extensions.mediation.impl;
namespace RalveZa
{
  public class SurrenderButtonView : View
  {
    public InputDetectable m_inputDetectable;
  }
}
