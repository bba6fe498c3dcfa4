/*
 * A WPF user control that builds its XAML-defined content when constructed and has a private
 * helper returning the WNSystem.GetSystem result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using WelvaDex;

namespace TorviRa
{
    /// <summary>
    /// Interaction logic for WNAPage_Client.xaml
    /// </summary>
    public partial class WNAPage_Client : UserControl
    {
        public WNAPage_Client()
        {
            // Loads this control's XAML; its named elements are only set after this call returns.
            InitializeComponent();
        }

        //=========================================================================
        WNSystem GetSystem()
        {
            WNSystem System = WelvaDex.WNSystem.GetSystem();
            // Both branches return the GetSystem result, so the caller gets null whenever
            // GetSystem does.
            if (System != null)
            {
                return System;
            }
            return null;
        }
    }
}
