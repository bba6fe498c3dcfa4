using System.Windows;

namespace WNAEdit
{
    /// <summary>
    /// One element of the edited text: a character (or CR, LF) with its box on the page and its
    /// candidate characters.
    /// </summary>
    public class StringExtension
    {
        public string Text { get; set; }
        public Rect Position { get; set; }
        public string[] CharCand { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
