using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ex.UI.Kit
{
    public class ExNumTextBox : ExTextBox
    {
        #region Private members
        
        private static readonly string Separator = ".";
        private static readonly string Minus = "-";

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty AllowNegativeProperty =
            DependencyProperty.Register(nameof(AllowNegative), typeof(bool), typeof(ExNumTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register(nameof(DecimalPlaces), typeof(int?), typeof(ExNumTextBox), new PropertyMetadata(null));

        #endregion

        #region Private fields
        
        private BindingExpressionBase _expicitBinding;
        private string _initialValue;
        private UpdateSourceTrigger _updateSourceTrigger;
        
        #endregion

        #region Props

        public bool AllowNegative
        {
            get => (bool)GetValue(AllowNegativeProperty);
            set => SetValue(AllowNegativeProperty, value);
        }

        public int? DecimalPlaces
        {
            get => (int?)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        #endregion

        #region Constructor

        public ExNumTextBox()
        {
            // устанавливаем точку в виде разделителя для дабл, если он отличается от установленного в системе
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != Separator)
            {
                var culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                culture.NumberFormat.NumberDecimalSeparator = ".";
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
            }
            
            Loaded += (s, a) =>
            {
                var b = GetBindingExpression(TextBox.TextProperty)?.ParentBinding;
                
                if (b != null
                    && b.UpdateSourceTrigger != UpdateSourceTrigger.Explicit)
                {
                    _updateSourceTrigger = b.UpdateSourceTrigger;
                }
            };
        }

        #endregion

        #region Event handlers
        
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            
            // очищаем контрол
            if (Text == $@"0")
            {
                Text = string.Empty;
            }
            _initialValue = Text;
            
            // регистрируем обработчик вставки текста
            DataObject.AddPastingHandler(this, OnPaste);
        }
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // если после ухода с контрола строка пуста - записываем ноль
            if (string.IsNullOrEmpty(Text))
            {
                Text = @"0";
            }
            // если введённое значение выходит за допустимые рамки
            var db = 0D;
            double.TryParse(Text, out db);
            
            if (Text.First() == '-')
            {
                if (db < int.MinValue)
                {
                    Text = int.MinValue.ToString();
                }
            }
            else
            {
                if (db > int.MaxValue)
                {
                    Text = int.MaxValue.ToString();
                }
            }
            
            base.OnLostKeyboardFocus(e);

            _expicitBinding?.UpdateSource();
            
            // отключаем обработчик вставки
            DataObject.RemovePastingHandler(this, OnPaste);
        }
        
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            
            // Делаем только если все проверки прошли
            if (ValidateText())
            {
                base.OnTextChanged(e);

                // Если свойство привязки "UpdateSourceTrigger = PropertyChanged", 
                // то обновляем привязку, метод "OnLostKeyboardFocus" обрабатывает случай "UpdateSourceTrigger = Default"
                if (_updateSourceTrigger == UpdateSourceTrigger.PropertyChanged)
                {
                    _expicitBinding?.UpdateSource();
                }                
            }
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // если выбрали только целые - игнорируем точку
            if (DecimalPlaces == 0)
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemComma || e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                    return;
                }
            }
            
            switch (e.Key) // цифры
            {
                // так надо для правильной раскладки на латинице
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                       e.Handled = true;
                        return;
                    }
                    base.OnPreviewKeyDown(e);
                    break;
                
                case Key.Decimal:
                case Key.OemComma:
                case Key.OemPeriod:
                    ProcessSeparatorInput();
                    e.Handled = true;
                    break;

                case Key.Escape:
                    Text = _initialValue;
                    CaretIndex = Text.Length;
                    e.Handled = true;
                    break;
                
                //минус
                case Key.OemMinus:
                case Key.Subtract:
                    ProcessMinusInput();
                    e.Handled = true;
                    break;
                
                case Key.Back:
                case Key.Delete:
                case Key.Enter:
                case Key.Home:
                case Key.End:
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                case Key.Tab:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    base.OnPreviewKeyDown(e);
                    break;
     
                default: 
                    // list of all possible modifier keys (CTRL + V)
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        base.OnPreviewKeyDown(e);
                    }
                    else
                    {
                        e.Handled = true;
                    }
                    
                    break;
            }
        }
        #endregion

        #region Private methods
        
        private void ProcessSeparatorInput() // может быть только одна
        {
            // Если уже введен разделитель
            if (Text.Contains(Separator))
            {
                return;
            }
            
            // Если достигнута максимальная длина
            if (MaxLength > 0 && Text.Length >= MaxLength)
            {
                return;
            }
            
            //Если строка пуста -> вводим 0,
            if (string.IsNullOrEmpty(Text) || CaretIndex == 0)
            {
                Text = $@"0{Separator}{Text}";
                CaretIndex = 2;
            }
            else
            {
                var index = CaretIndex;
                Text = Text.Insert(index, Separator);
                
                CaretIndex = index + 1;
            }
        }
        
        private void ProcessMinusInput()
        {
            if (AllowNegative)
            {
                var index = CaretIndex;
                
                if (Text.Contains(Minus))
                {
                    Text = Text.Replace(Minus, string.Empty);
                    CaretIndex = Math.Max(index-1,0);
                }
                else
                {
                    Text = $@"{Minus}{Text}";
                    
                    CaretIndex = index+1;
                }
            }
        }

        /// <summary>
        /// Проверяет возможность ввода символа в контрол
        /// </summary>
        /// <returns></returns>
        private bool ValidateText()
        {
            return true;
        }

        private void CoerceText()
        {
        }
        
        /// <summary>
        /// Вставляет скопированный текст
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            e.CancelCommand();
            
            // если можно преобразовать в число, то добавляем текст
            var clipboardValue = (e.SourceDataObject.GetData(DataFormats.UnicodeText, true) as string) ?? string.Empty;
            
            if (decimal.TryParse(clipboardValue.Replace(" ", string.Empty)
                .Replace(",", Separator), out var valuePasted))
            {
                Text = valuePasted.ToString();
                CaretIndex = Text.Length;
            }
        }
        
        #endregion
    }
}
