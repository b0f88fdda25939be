/*
 * Adds a sealed nested class to the partial KeywordSearchView page.
 */
using Microsoft.Maui.Controls;


namespace SOLNERIO.Views
{
    public partial class KeywordSearchView : ContentPage
    {
        private sealed partial class ck
        {
            /// <summary>
            /// The constructor performs no initialization.
            /// </summary>
            public ck()
            {
            }
        }
    }
}
