/*
 * Base themed window with a SubTitle text property. Its protected constructor ties every derived
 * window to the application resource "ExWindowStyle".
 */
namespace Ex.UI.Kit
{
    using DevExpress.Xpf.Core;
    using System.Windows;

    public class ExWindow : ThemedWindow
    {
        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(
            "SubTitle",
            typeof(string),
            typeof(ExWindow));

        protected ExWindow()
        {
            // A style that is already set becomes based on ExWindowStyle; otherwise ExWindowStyle
            // is used directly. The resource lookup requires Application.Current to exist.
            if (this.Style != null)
            {
                this.Style.BasedOn = (Style)Application.Current.Resources["ExWindowStyle"];
            }
            else
            {
                this.Style = (Style)Application.Current.Resources["ExWindowStyle"];
            }
        }

        public string SubTitle
        {
            get { return (string)this.GetValue(SubTitleProperty); }
            set { this.SetValue(SubTitleProperty, value); }
        }
    }
}
