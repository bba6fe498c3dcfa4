/*
 * WPF window code-behind; the window's content is defined in its XAML markup.
 */
using System.Windows;

namespace CalnoZo
{
    public partial class WNWatiProgressDlg : Window
    {
        public WNWatiProgressDlg()
        {
            // Builds the XAML-defined content; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
