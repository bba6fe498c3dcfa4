namespace TorviRa
{
    using System;
    using System.Reflection;
    
    public partial class WNALanguageDlg : System.Windows.Window {
        
        private WNBaseObject.EMRecogCharset m_CharSet;
        private WelvaDex.WNSystem GetSystem() {
            if ((WelvaDex.WNSystem.GetSystem() != null)) {
                return WelvaDex.WNSystem.GetSystem();
            }
            return null;
        }

        public TorviRa.MLG_TORVIRA Text {
            get {
                return this.m_Mlg;
            }
        }
        
        public WNALanguageDlg()
        {
            this.m_Mlg = new TorviRa.MLG_TORVIRA();
            this.LocalLCID = -1;
            this.LocalEMRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC;
            this.InitializeComponent();
            bool isXp = WNBUtility.WNUtility.IsXpOS();
            bool isWin7X64 = WNBUtility.WNUtility.IsWin78();
            if (((isXp == true) 
                        || (isWin7X64 != false)))
            {
                if (ObroTix.ppRecog.EnabledLocalRecog(ref this.LocalLCID) == false)
                {
                    this.LocalLang.IsEnabled = false;
                    this.LocalEMRecogCharset = ObroTix.ppRecog.GetEMRecogCharsetByLCID(this.LocalLCID);
                    if ((this.LocalEMRecogCharset == WNBaseObject.EMRecogCharset.RECOGCHARSET_TC))
                    {
                        LocalLang.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        String Local = this.GetLocalText(this.LocalEMRecogCharset);
                        this.LocalLang.Content = Local;
                    }
                }
                else
                {
                    this.LocalEMRecogCharset = ObroTix.ppRecog.GetEMRecogCharsetByLCID(this.LocalLCID);
                    if ((this.LocalEMRecogCharset == WNBaseObject.EMRecogCharset.RECOGCHARSET_JA))
                    {
                        LocalLang.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        String Local = this.GetLocalText(this.LocalEMRecogCharset);
                        this.LocalLang.Content = Local;
                    }
                }
                if (ObroTix.ppRecog.EnabledEnglishRecog() == false)
                {
                    this.English.IsEnabled = false;
                }
            }
            else
            {
                LocalLang.IsEnabled = false;
                English.IsEnabled = false;
                this.LocalLCID = ObroTix.ppRecog.GetLCID();
                this.LocalEMRecogCharset = ObroTix.ppRecog.GetEMRecogCharsetByLCID(this.LocalLCID);
                if (((this.LocalEMRecogCharset == WNBaseObject.EMRecogCharset.RECOGCHARSET_TC) 
                            || (this.LocalEMRecogCharset == WNBaseObject.EMRecogCharset.RECOGCHARSET_JA)))
                {
                    LocalLang.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    String Local = this.GetLocalText(this.LocalEMRecogCharset);
                    this.LocalLang.Content = Local;
                }
            }
            this.m_CharSet = this.GetSystem().GetGlobalObject().PrevRecogCharset;
            this.SetChecked();
        }
        
        private TorviRa.MLG_TORVIRA m_Mlg;
        private int LocalLCID;
        private WNBaseObject.EMRecogCharset LocalEMRecogCharset;
        
        private void SetChecked()
        {
            switch (this.m_CharSet)
            {
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_SC:
                    this.SC.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_TC_HK:
                    this.TCHK.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_EN:
                    this.English.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_JA:
                    this.Japan.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_CO:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_CZ:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_DA:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_NL:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_FI:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_FR:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_DE:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_IT:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_KO:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_NO:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PL:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PT_BR:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PT:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_RO:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_RU:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_SR_CYRL_CS:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_ES:
                    this.LocalLang.IsChecked = true;
                    break;
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_SV:
                    this.LocalLang.IsChecked = true;
                    break;
                default:
                    this.TC.IsChecked = true;
                    break;
            }
        }
        
        private String GetLocalText(WNBaseObject.EMRecogCharset aEMRecogCharset)
        {
            switch (aEMRecogCharset)
            {
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_CO:
                    return Text["ID_CORSICAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_CZ:
                    return Text["ID_CZECH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_DA:
                    return Text["ID_DANISH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_NL:
                    return Text["ID_NETHERLANDS"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_FR:
                    return Text["ID_FRENCH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_DE:
                    return Text["ID_GERMAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_IT:
                    return Text["ID_ITALIAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_JA:
                    return Text["ID_JAPANESE"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_KO:
                    return Text["ID_KOREAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_NO:
                    return Text["ID_NORWEGIAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PL:
                    return Text["ID_POLISH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PT_BR:
                    return Text["ID_PORTUGUESE_BRAZIL"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_PT:
                    return Text["ID_PORTUGUESE_PORTUGAL"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_RO:
                    return Text["ID_ROMANIAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_RU:
                    return Text["ID_RUSSIAN"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_SR_CYRL_CS:
                    return Text["ID_SERBIAN "];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_ES:
                    return Text["ID_SPANISH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_SV:
                    return Text["ID_SWEDISH"];
                case WNBaseObject.EMRecogCharset.RECOGCHARSET_FI:
                    return Text["ID_FINNISH"];
                default:
                    return "";
            }
        }
        
        private void TCHK_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC_HK;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC_HK;
        }
        
        private void TC_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC;
        }
        
        private void SC_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_SC;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_SC;
        }
        
        private void Japan_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_JA;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_JA;
        }
        
        private void English_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_EN;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_EN;
        }
        
        private void MyScript_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_MYSCRIPT;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = WNBaseObject.EMRecogCharset.RECOGCHARSET_MYSCRIPT;
        }
        
        private void LocalLang_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_CharSet = this.LocalEMRecogCharset;
            this.GetSystem().GetGlobalObject().PrevRecogCharset = this.m_CharSet;
        }
        
        private void Check_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.INK_IDENTIFY, this.m_CharSet);
                this.Close();
            }
        }
        
        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    
        private void label_SC_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.SC.IsChecked = true;
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_SC;
        }
        
        private void label_TC_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.TC.IsChecked = true;
            this.m_CharSet = WNBaseObject.EMRecogCharset.RECOGCHARSET_TC;
        }
        
        private void ChoeseLangDlg_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
        }
    }
}

namespace TorviRa
{
    using System;


    public partial class WNAPage_SubToolBar : System.Windows.Controls.UserControl
    {
        private WelvaDex.WNOperateable m_opera;
        private WelvaDex.WNSystem GetSystem() {
            if ((WelvaDex.WNSystem.GetSystem() != null)) {
                return WelvaDex.WNSystem.GetSystem();
            }
            return null;
        }

        public TorviRa.MLG_TORVIRA Text {
            get {
                return this.m_Mlg;
            }
        }
        
        private MLG_TORVIRA m_Mlg = new TorviRa.MLG_TORVIRA();
        
        public static readonly System.Windows.DependencyProperty OpreateableaProperty = System.Windows.DependencyProperty.Register("Opreateablea", typeof(WelvaDex.WNOperateable), typeof(WNAPage_SubToolBar));
        
        public WNAPage_SubToolBar()
        {
            this.InitializeComponent();
            if ((this.GetSystem() != null 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().OnOpreateChange += this.WNAPage_SubToolBar_OnOpreateChange;
            }
        }
        
        public WelvaDex.WNOperateable Opreateablea
        {
            get
            {
                return ((WelvaDex.WNOperateable)(this.GetValue(OpreateableaProperty)));
            }
            set
            {
                this.SetValue(OpreateableaProperty, value);
            }
        }
        
        private void WNAPage_SubToolBar_OnOpreateChange(object sender, System.EventArgs e)
        {
            this.Opreateablea = this.m_opera;
            this.Opreateablea = this.GetSystem().GetGlobalObject().Opreateable;
        }
        
        private void FitWidth_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.FITWIDTH, "");
            }
        }
        
        private void FitImg_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.FITIMG, "");
            }
        }
        
        private void Small_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.SMALL, "");
            }
        }
        
        private void Big_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.BIG, "");
            }
        }
        
        private void History_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetCommand() != null)))
            {
                this.GetSystem().GetCommand().RunRecogHistory();
            }
        }
        
        private void Recog_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((this.GetSystem() != null) 
                        && (this.GetSystem().GetEvent() != null)))
            {
                this.GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TorviRa.TOOLBARMsg.RUNRECOG, "");
            }
        }
    }
}

namespace TorviRa.Properties
{


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        /// 返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorviRa.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 使用此强类型资源类，为所有资源查找
        /// 重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
