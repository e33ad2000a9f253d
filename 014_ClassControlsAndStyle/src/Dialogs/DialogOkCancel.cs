using System.Windows;
using PRIVALIN.Resources;

namespace ClassControlsAndStyle.Dialogs
{
    /// <summary>
    /// Вопрос с кнопками Ок и Отмена; показывается модально из конструктора, ответ в Result.
    /// </summary>
    public class DialogOkCancel : DialogWindow
    {
        public DialogOkCancel(string text, string caption) : base(text, caption)
        {
            AddButton(LanguageDialogMessageKeys.BtnOkKey, "Ok", MessageBoxResult.OK).IsDefault = true;
            AddButton(LanguageDialogMessageKeys.BtnCancelKey, "Отмена", MessageBoxResult.Cancel).IsCancel = true;
            ShowDialog();
        }
    }
}
