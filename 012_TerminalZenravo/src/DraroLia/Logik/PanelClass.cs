using DevExpress.Xpf.Docking;

namespace DraroLia.Logik
{
    /// <summary>
    /// Связь окон программы с вкладками MainView и заголовком главного окна.
    /// </summary>
    public class PanelClass
    {
        public event Action<DocumentPanel> OnAddPanel;
        public event Action<string> OnClosePanel;
        public event Func<string, DocumentPanel> OnFindPanel;
        public event Func<string, bool> OnCheckOpenPanel;
        public event Action<string> OnUpdateTitile;

        public void Raise_UpdateTitile(string title)
        {
            OnUpdateTitile?.Invoke(title);
        }
    }
}
