using Xamarin.Forms;

namespace welrerio
{
    /// <summary>
    /// An Entry that the platform renderers draw with a border.
    /// </summary>
    public class BorderedEntry : Entry
    {
    }

    /// <summary>
    /// A Picker that the platform renderers draw with a border.
    /// </summary>
    public class BorderedPicker : Picker
    {
    }
}
