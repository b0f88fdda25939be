/*
 * Builds in code the view for one replacement suggestion: a three-column Grid with the icon and
 * name in the first column and the score and lock image in the third. Field values bind to the
 * row's own BindingContext, while the lock's buy command and the row tap reach the page through
 * root, which must be set before LoadDataTemplate runs. Each call returns a new view.
 */
using SOLNERIO.Models;
using SOLNERIO.ViewModels;

namespace SOLNERIO
{
    // Builds a row of the scan result page's replacement suggestions (a RelateProductModel); tapping it shows that product.
    public class ReplacementSuggestionTemplate
    {
        /// <summary>
        /// When null, tapping the row does nothing.
        /// </summary>
        public BindableObject root;

        public object LoadDataTemplate()
        {
            // A missing resource leaves lockStyle null, so the lock image gets no style.
            Application.Current.Resources.TryGetValue("SubscriptionLockIcon", out var lockStyle);
            var icon = new Image { HeightRequest = 18 };
            icon.SetBinding(Image.SourceProperty, "SourcePreferedOrNot");
            var name = new Label { VerticalOptions = LayoutOptions.Center };
            name.SetBinding(Label.TextProperty, "Name");
            name.SetBinding(Label.TextColorProperty, "RelatedNameColor");
            var score = new Label { HorizontalOptions = LayoutOptions.Center };
            score.SetBinding(Label.TextProperty, "Score");
            score.SetBinding(Label.TextColorProperty, "ScoreColor");
            score.SetBinding(VisualElement.IsVisibleProperty, "IsVScoreVisible");
            var locked = new Image { HeightRequest = 25, Style = lockStyle as Style };
            locked.SetBinding(VisualElement.IsVisibleProperty, "IsSubscriped");
            var buy = new TapGestureRecognizer();
            buy.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CommandBuySubscription", source: root));
            locked.GestureRecognizers.Add(buy);

            // Star weights 0.73, 0.04 and 0.23 sum to 1: a 300-wide row minus two 6-unit gaps
            // leaves 288, split into about 210, 12 and 66.
            var row = new Grid
            {
                ColumnSpacing = 6,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(0.73, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(0.04, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(0.23, GridUnitType.Star))
                }
            };
            row.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 6, Children = { icon, name } });
            // Score and lock share the third column and overlap; their bound visibility flags
            // decide which one is seen.
            Grid.SetColumn(score, 2);
            Grid.SetColumn(locked, 2);
            row.Children.Add(score);
            row.Children.Add(locked);
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
            {
                if (root?.BindingContext is SuccessfulScanResultVM vm && row.BindingContext is RelateProductModel item)
                    await vm.RelatedProductTapped(item);
            };
            row.GestureRecognizers.Add(tap);
            return row;
        }
    }
}
