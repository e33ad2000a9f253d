using System.Windows;
using PRIVALIN.Resources;

namespace ClassControlsAndStyle.Dialogs
{
    /// <summary>
    /// Сообщение с кнопкой Ок; показывается модально прямо из конструктора.
    /// </summary>
    public class DialogMessage : DialogWindow
    {
        public DialogMessage(string text, string caption) : base(text, caption)
        {
            var ok = AddButton(LanguageDialogMessageKeys.BtnOkKey, "Ok", MessageBoxResult.OK);
            ok.IsDefault = true;
            ok.IsCancel = true;
            ShowDialog();
        }
    }
}
