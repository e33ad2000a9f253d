#pragma warning disable 1591

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting {
    using Ex.UI.Kit;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    using TerminalZenravo.View;
    using TerminalZenravo.View.MainSettingWizard;
    
    
    /// <summary>
    /// UcWizardNoticeTelegramSignal
    /// </summary>
    public partial class UcWizardNoticeTelegramSignal : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 1591
    
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Generated code.")]
        internal Ex.UI.Kit.ExTextBox TxbxToken;
        
        #line default
        #line hidden
        
        
        #line 67 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxUserName;
        
        #line default
        #line hidden
        
        
        #line 81 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnRefresh;
        
        #line default
        #line hidden
        
        
        #line 114 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMessage;
        
        #line default
        #line hidden
        
        
        #line 130 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnSend;
        
        #line default
        #line hidden
        
        
        #line 208 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxTokenAdmin;
        
        #line default
        #line hidden
        
        
        #line 225 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxUserNameAdmin;
        
        #line default
        #line hidden
        
        
        #line 239 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnRefreshAdmin;
        
        #line default
        #line hidden
        
        
        #line 272 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMessageAdmin;
        
        #line default
        #line hidden
        
        
        #line 288 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnSendAdmin;
        
        #line default
        #line hidden
        
        
        #line 404 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxIp;
        
        #line default
        #line hidden
        
        
        #line 419 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal System.Windows.Controls.CheckBox ChbxUseProxy;
        
        #line default
        #line hidden
        
        
        #line 437 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxPort;
        
        #line default
        #line hidden
        
        
        #line 453 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxLogin;
        
        #line default
        #line hidden
        
        
        #line 469 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxPassword;
        
        #line default
        #line hidden
        
        #pragma warning restore 1591

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.14.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Rm;V2.0.0.5;component/view/mainsettingwizard/ucnoticesetting/ucwizardnot" +
                    "icetelegramsignal.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.14.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.TxbxToken = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 2:
            this.TxbxUserName = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 3:
            this.BtnRefresh = ((Ex.UI.Kit.ExButton)(target));
            
            #line 81 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
            this.BtnRefresh.Click += new System.Windows.RoutedEventHandler(this.BtnRefresh_OnClick);
            
            #line default
            #line hidden
            return;
            case 4:
            this.TxbxMessage = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 5:
            this.BtnSend = ((Ex.UI.Kit.ExButton)(target));
            
            #line 130 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
            this.BtnSend.Click += new System.Windows.RoutedEventHandler(this.BtnSend_OnClick);
            
            #line default
            #line hidden
            return;
            case 6:
            this.TxbxTokenAdmin = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 7:
            this.TxbxUserNameAdmin = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 8:
            this.BtnRefreshAdmin = ((Ex.UI.Kit.ExButton)(target));
            
            #line 239 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
            this.BtnRefreshAdmin.Click += new System.Windows.RoutedEventHandler(this.BtnRefreshAdmin_OnClick);
            
            #line default
            #line hidden
            return;
            case 9:
            this.TxbxMessageAdmin = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 10:
            this.BtnSendAdmin = ((Ex.UI.Kit.ExButton)(target));
            
            #line 288 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeTelegramSignal.xaml"
            this.BtnSendAdmin.Click += new System.Windows.RoutedEventHandler(this.BtnSendAdmin_OnClick);
            
            #line default
            #line hidden
            return;
            case 11:
            this.TxbxIp = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 12:
            this.ChbxUseProxy = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 13:
            this.TxbxPort = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 14:
            this.TxbxLogin = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 15:
            this.TxbxPassword = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            default:
            this._contentLoaded = true;
            return;
            }
        }
    }
}

#pragma warning restore 1591
