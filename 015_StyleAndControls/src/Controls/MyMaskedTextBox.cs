/*
 * Time entry field that overwrites digits in place instead of inserting them, so the text always
 * keeps the "00:00:00" shape. Typing, Backspace and Delete are handled in the preview events,
 * which rewrite Text through Normalized. Space and pasting are blocked.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace StyleAndControls.Controls
{
    /// <summary>
    /// Поле ввода времени по маске "00:00:00": цифры вписываются поверх позиций маски,
    /// разделители ставятся сами, Backspace/Delete обнуляют цифру.
    /// </summary>
    public class MyMaskedTextBox : TextBox
    {
        private const string Mask = "00:00:00";

        public MyMaskedTextBox()
        {
            Text = Mask;
            MaxLength = Mask.Length;
            // Paste is cancelled, so text can only arrive as typed characters.
            DataObject.AddPastingHandler(this, (s, e) => e.CancelCommand());
        }

        private static bool IsDigitPlace(int index) => index < Mask.Length && Mask[index] == '0';

        /// <summary>
        /// Текст, приведённый к длине маски: недостающие позиции берутся из маски.
        /// </summary>
        private StringBuilder Normalized()
        {
            var text = new StringBuilder(Text ?? "");
            if (text.Length > Mask.Length)
                text.Length = Mask.Length;
            // Pads short text from the mask; for example, "12:3" becomes "12:30:00".
            while (text.Length < Mask.Length)
                text.Append(Mask[text.Length]);
            return text;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = true;
            int pos = CaretIndex;
            foreach (var c in e.Text)
            {
                // Skips separators: typing '5' with the caret at 2 writes position 3, giving
                // "00:50:00" with the caret at 4.
                while (pos < Mask.Length && !IsDigitPlace(pos))
                    pos++;
                // A non-digit character, or reaching the end of the mask, stops processing; the
                // rest of the input is dropped because e.Handled is already set.
                if (pos >= Mask.Length || !char.IsDigit(c))
                    break;
                var text = Normalized();
                text[pos] = c;
                Text = text.ToString();
                pos++;
            }
            CaretIndex = pos;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            int pos = CaretIndex;
            if (e.Key == Key.Space)
                e.Handled = true;
            else if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                e.Handled = true;
                if (e.Key == Key.Back)
                {
                    // Backspace moves left past separators to the previous digit; for example,
                    // with the caret at 3 it clears position 1 and leaves the caret there. At the
                    // start of the text nothing changes.
                    do pos--; while (pos >= 0 && !IsDigitPlace(pos));
                    if (pos < 0)
                        return;
                }
                else
                {
                    while (pos < Mask.Length && !IsDigitPlace(pos))
                        pos++;
                    if (pos >= Mask.Length)
                        return;
                }
                var text = Normalized();
                // The cleared digit is reset to the mask's '0' rather than removed, so the length
                // never changes.
                text[pos] = Mask[pos];
                Text = text.ToString();
                CaretIndex = e.Key == Key.Back ? pos : pos + 1;
            }
            else
                base.OnPreviewKeyDown(e);
        }
    }
}
