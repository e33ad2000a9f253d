/*
 * Wraps the given list in a collection view filtered by Match. Every change to SearchText
 * refreshes the view, so the filter runs again over all items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using BelbeNor;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Поиск по инструментам терминала: Symbols показывает те, у которых код или краткое имя
    /// содержит SearchText (без учёта регистра); пустой текст показывает все.
    /// </summary>
    public class SearchControlViewModel : ViewModelBase
    {
        private string _searchText;

        public SearchControlViewModel(List<AvalibleInstrumentsModel> symbols)
        {
            // GetDefaultView returns the one view shared by every binding to this same list, so
            // the filter also applies wherever else that list's default view is shown.
            Symbols = CollectionViewSource.GetDefaultView(symbols);
            Symbols.Filter = Match;
        }

        public ICollectionView Symbols { get; }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged();
                Symbols.Refresh();
            }
        }

        private bool Match(object item)
        {
            if (string.IsNullOrEmpty(_searchText))
                return true;
            // The cast expects every item to be an AvalibleInstrumentsModel. A null Symbol or
            // ShortName counts as no match rather than throwing.
            var symbol = (AvalibleInstrumentsModel)item;
            return Contains(symbol.Symbol) || Contains(symbol.ShortName);
        }

        private bool Contains(string text) =>
            text != null && text.IndexOf(_searchText, System.StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
