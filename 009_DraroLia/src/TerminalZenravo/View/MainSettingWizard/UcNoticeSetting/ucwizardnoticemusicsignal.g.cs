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
    /// UcWizardNoticeMusicSignal
    /// </summary>
    public partial class UcWizardNoticeMusicSignal : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 1591
    
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Generated code.")]
        internal Ex.UI.Kit.ExTextBox TxbxMusicConnectPath;
        
        #line default
        #line hidden
        
        
        #line 39 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicConnectPath;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicConnectPlay;
        
        #line default
        #line hidden
        
        
        #line 57 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicConnectStop;
        
        #line default
        #line hidden
        
        
        #line 88 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMusicDisconnectPath;
        
        #line default
        #line hidden
        
        
        #line 99 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicDisconnectPath;
        
        #line default
        #line hidden
        
        
        #line 110 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicDisconnectPlay;
        
        #line default
        #line hidden
        
        
        #line 119 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicDisconnectStop;
        
        #line default
        #line hidden
        
        
        #line 156 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMusicOpenPosPath;
        
        #line default
        #line hidden
        
        
        #line 167 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicOpenPosPath;
        
        #line default
        #line hidden
        
        
        #line 178 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicOpenPosPlay;
        
        #line default
        #line hidden
        
        
        #line 187 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicOpenPosStop;
        
        #line default
        #line hidden
        
        
        #line 224 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMusicClosePosPath;
        
        #line default
        #line hidden
        
        
        #line 235 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicClosePosPath;
        
        #line default
        #line hidden
        
        
        #line 246 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicClosePosPlay;
        
        #line default
        #line hidden
        
        
        #line 255 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicClosePostStop;
        
        #line default
        #line hidden
        
        
        #line 398 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExTextBox TxbxMusicSignalFromScriptPath;
        
        #line default
        #line hidden
        
        
        #line 409 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicSignalFromScriptPath;
        
        #line default
        #line hidden
        
        
        #line 420 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicSignalFromScriptPlay;
        
        #line default
        #line hidden
        
        
        #line 429 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
        internal Ex.UI.Kit.ExButton BtnMusicSignalFromScriptStop;
        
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
                    "icemusicsignal.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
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
            this.TxbxMusicConnectPath = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 2:
            this.BtnMusicConnectPath = ((Ex.UI.Kit.ExButton)(target));
            
            #line 39 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicConnectPath.Click += new System.Windows.RoutedEventHandler(this.BtnMusicConnectPath_OnClick);
            
            #line default
            #line hidden
            return;
            case 3:
            this.BtnMusicConnectPlay = ((Ex.UI.Kit.ExButton)(target));
            
            #line 50 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicConnectPlay.Click += new System.Windows.RoutedEventHandler(this.BtnMusicConnectPlay_OnClick);
            
            #line default
            #line hidden
            return;
            case 4:
            this.BtnMusicConnectStop = ((Ex.UI.Kit.ExButton)(target));
            
            #line 57 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicConnectStop.Click += new System.Windows.RoutedEventHandler(this.BtnMusicConnectStop_OnClick);
            
            #line default
            #line hidden
            return;
            case 5:
            this.TxbxMusicDisconnectPath = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 6:
            this.BtnMusicDisconnectPath = ((Ex.UI.Kit.ExButton)(target));
            
            #line 99 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicDisconnectPath.Click += new System.Windows.RoutedEventHandler(this.BtnMusicDisconnectPath_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.BtnMusicDisconnectPlay = ((Ex.UI.Kit.ExButton)(target));
            
            #line 110 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicDisconnectPlay.Click += new System.Windows.RoutedEventHandler(this.BtnMusicDisconnectPlay_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.BtnMusicDisconnectStop = ((Ex.UI.Kit.ExButton)(target));
            
            #line 119 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicDisconnectStop.Click += new System.Windows.RoutedEventHandler(this.BtnMusicDisconnectStop_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.TxbxMusicOpenPosPath = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 10:
            this.BtnMusicOpenPosPath = ((Ex.UI.Kit.ExButton)(target));
            
            #line 167 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicOpenPosPath.Click += new System.Windows.RoutedEventHandler(this.BtnMusicOpenPosPath_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.BtnMusicOpenPosPlay = ((Ex.UI.Kit.ExButton)(target));
            
            #line 178 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicOpenPosPlay.Click += new System.Windows.RoutedEventHandler(this.BtnMusicOpenPosPlay_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.BtnMusicOpenPosStop = ((Ex.UI.Kit.ExButton)(target));
            
            #line 187 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicOpenPosStop.Click += new System.Windows.RoutedEventHandler(this.BtnMusicOpenPosStop_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.TxbxMusicClosePosPath = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 14:
            this.BtnMusicClosePosPath = ((Ex.UI.Kit.ExButton)(target));
            
            #line 235 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicClosePosPath.Click += new System.Windows.RoutedEventHandler(this.BtnMusicClosePosPath_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            this.BtnMusicClosePosPlay = ((Ex.UI.Kit.ExButton)(target));
            
            #line 246 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicClosePosPlay.Click += new System.Windows.RoutedEventHandler(this.BtnMusicClosePosPlay_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.BtnMusicClosePostStop = ((Ex.UI.Kit.ExButton)(target));
            
            #line 255 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicClosePostStop.Click += new System.Windows.RoutedEventHandler(this.BtnMusicClosePostStop_Click);
            
            #line default
            #line hidden
            return;
            case 17:
            this.TxbxMusicSignalFromScriptPath = ((Ex.UI.Kit.ExTextBox)(target));
            return;
            case 18:
            this.BtnMusicSignalFromScriptPath = ((Ex.UI.Kit.ExButton)(target));
            
            #line 409 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicSignalFromScriptPath.Click += new System.Windows.RoutedEventHandler(this.BtnMusicSignalFromScriptPath_Click);
            
            #line default
            #line hidden
            return;
            case 19:
            this.BtnMusicSignalFromScriptPlay = ((Ex.UI.Kit.ExButton)(target));
            
            #line 420 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicSignalFromScriptPlay.Click += new System.Windows.RoutedEventHandler(this.BtnMusicSignalFromScriptPlay_Click);
            
            #line default
            #line hidden
            return;
            case 20:
            this.BtnMusicSignalFromScriptStop = ((Ex.UI.Kit.ExButton)(target));
            
            #line 429 "..\..\..\..\..\View\MainSettingWizard\UcNoticeSetting\UcWizardNoticeMusicSignal.xaml"
            this.BtnMusicSignalFromScriptStop.Click += new System.Windows.RoutedEventHandler(this.BtnMusicSignalFromScriptStop_Click);
            
            #line default
            #line hidden
            return;
            default:
            this._contentLoaded = true;
            return;
            }
        }
    }
}

#pragma warning restore 1591
