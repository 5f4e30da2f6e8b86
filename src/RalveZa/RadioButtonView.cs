namespace RalveZa
{
    /// <summary>
    /// A plain radio button, such as a tab of a menu, with no content of its own to redraw.
    /// </summary>
    public class RadioButtonView : BaseRadioButtonView
    {
    }
}
