/*
 * String constants for icon glyphs, each one character from the Unicode private use range, so it
 * only has a picture when shown in a font that defines that code point.
 */
namespace welrerio.Theme
{
    /// <summary>
    /// Some names share a value: Bell and Notification, Check and SingleTick, UnCheckedButton and
    /// Status. Changing one of these glyphs does not change its twin.
    /// </summary>
    public class FontIcons
	{
        public const string Home = "\uF015";
        public const string Bell = "\uF0F3";
        public const string Repeat = "\uF01E";
        public const string Clock = "\uF017";
        public const string Right = "\uF105";
        public const string DropDown = "\uF107";
        public const string DropUp = "\uF106";
        public const string Back = "\uF060";
        public const string Check = "\uF00C";
        public const string CheckedButton = "\uF192";
        public const string UnCheckedButton = "\uF111";
        public const string CheckCircle = "\uF058";
        public const string Cross = "\uF00D";
        public const string Settings = "\uF013";
        public const string Envelope = "\uF0E0";
        public const string Notification = "\uF0F3";
        public const string Chat = "\uF075";
        public const string Arrow = "\uF061";
        public const string Download = "\uF019";
        public const string Profile = "\uF500";
        public const string Send = "\uF1D8";
        public const string Attach = "\uF0C6";
        public const string Upload = "\uF062";
        public const string Status = "\uF111";
        public const string SingleTick = "\uF00C";
        public const string DoubleTick = "\uF560";
    }
}
