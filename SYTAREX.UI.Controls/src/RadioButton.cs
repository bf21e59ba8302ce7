namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// The forms' radio button, named in this namespace beside CheckBox; it keeps the standard
    /// look and behaviour.
    /// </summary>
    public class RadioButton : System.Windows.Controls.RadioButton
    {
    }
}
