using System.Windows;
using WelvaDex;

namespace WorldNote
{
    /// <summary>
    /// About: the product's name, version, web and support mail.
    /// </summary>
    public partial class AboutProductWnd : Window
    {
        public AboutProductWnd()
        {
            InitializeComponent();
            MLG_MAINDLG mlg = new MLG_MAINDLG();
            WNProduct product = WNSystem.GetSystem().GetProduct();
            Title = product.FullProductName;
            ProductText.Text = product.FullProductName + " " + product.VersionText;
            CopyrightText.Text = mlg["ID_COPYRIGHT1"] + " " + mlg["ID_COPYRIGHT2"];
            WebText.Text = product.CompanyWeb;
            MailText.Text = mlg["ID_SUPPORT_MAIL"] + " " + product.SupportEmail;
            OK_btn.Content = mlg["ID_MSG_OK"];
        }
    }
}
