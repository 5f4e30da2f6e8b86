/*
 * Fills one ability row with an icon sprite name and a localized label key, plus optional format
 * parameters.
 */
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitInfoAbilityCellView : View
    {
        public UISprite icon;
        public LocalizedLabel label;

        public void UpdateValues(string spriteName, string labelKey, params object[] parameters)
        {
            icon.spriteName = spriteName;
            label.SetLabel(labelKey, parameters);
        }
    }
}
