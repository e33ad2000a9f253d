using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Строка с текстовым полем. Наследники - разные классы, а не потомки друг друга:
    /// вызывающий различает вид параметра проверкой типа.
    /// </summary>
    public abstract class ItemLbxTxbxBase : ItemLbxBase
    {
        protected readonly TextBox Txbx;

        protected ItemLbxTxbxBase(TextBox txbx)
        {
            Txbx = txbx;
        }

        public string TxbxText
        {
            get => Txbx.Text;
            set => Txbx.Text = value;
        }
    }
}
