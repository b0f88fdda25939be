/*
 * Builds the category product page in code; its filters, lists and overlaid popups bind to a new
 * CategoryProductDetailsVM set as BindingContext.
 */
using SOLNERIO.Models;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;

namespace SOLNERIO.Views;

public partial class CategoryProductDetatilsView : ContentPage
{
    /// <summary>
    /// MemberNotNull tells the compiler that vm is assigned once this returns, so later code can
    /// use it without null checks.
    /// </summary>
    [MemberNotNull(nameof(vm))]
    private void InitializeComponent()
    {
        vm = new CategoryProductDetailsVM();
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "CategoryProductDetatilsView";
        BindingContext = vm;

        var storeTextColor = Color.FromArgb("#ECC163");
        var headingColor = Color.FromArgb("#DBA940");
        double largeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
        double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

        static Style StaticStyle(string key) => (Style)Application.Current!.Resources[key];

        static TapGestureRecognizer Tap(string path, object? parameter = null)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, path);
            if (parameter != null)
                tap.CommandParameter = parameter;
            return tap;
        }

        static GridLength Star(double value) => new GridLength(value, GridUnitType.Star);

        Frame FilterFrame(int column, string borderPath, string backgroundPath, string commandPath, string parameter, string text)
        {
            var label = new Label { Text = text, Style = StaticStyle("FilterTextColor") };

            var inner = new Frame
            {
                BorderColor = Colors.Transparent,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                CornerRadius = 15f,
                Content = label
            };
            inner.SetBinding(VisualElement.BackgroundColorProperty, backgroundPath);
            inner.GestureRecognizers.Add(Tap(commandPath, parameter));

            var outer = new Frame
            {
                BorderColor = Colors.Transparent,
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 18f,
                Content = inner
            };
            Grid.SetRow(outer, 0);
            Grid.SetColumn(outer, column);
            outer.SetBinding(VisualElement.BackgroundColorProperty, borderPath);
            return outer;
        }

        Frame LoadMoreFrame()
        {
            var frame = new Frame
            {
                BorderColor = Colors.Transparent,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 5),
                CornerRadius = 20f,
                BackgroundColor = Colors.Black,
                Opacity = 0.7,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            frame.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreVisible");

            var loadMoreTap = new TapGestureRecognizer();
            loadMoreTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("CommandLoadMore",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategoryProductDetailsVM))));
            frame.GestureRecognizers.Add(loadMoreTap);

            frame.Content = new Label
            {
                Text = "Load More",
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = StaticStyle("CommanTextName")
            };
            return frame;
        }

        Label NoSuggestionsLabel()
        {
            var label = new Label
            {
                Text = "No Suggestions.",
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(label, 1);
            label.SetBinding(VisualElement.IsVisibleProperty, "IsNoSuggestionVisble");
            return label;
        }

        StackLayout SuggestionList(DataTemplate template)
        {
            var list = new StackLayout
            {
                Margin = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            list.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsSourcesBinder");
            list.SetBinding(VisualElement.IsVisibleProperty, "IsSuggestionsVisible");
            BindableLayout.SetItemTemplate(list, template);
            return list;
        }

        // Root
        var rootGrid = new Grid
        {
            RowSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var backgroundImage = new Image { Style = StaticStyle("BackgroundImageSource") };
        backgroundImage.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(backgroundImage, 0);
        rootGrid.Children.Add(backgroundImage);

        // Main content
        var mainGrid = new Grid
        {
            RowSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(80)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(60))
            }
        };
        mainGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(mainGrid, 0);

        // Header
        var headerGrid = new Grid
        {
            RowSpacing = 6,
            Margin = new Thickness(10, 10, 10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(Star(0.2)),
                new ColumnDefinition(Star(0.6)),
                new ColumnDefinition(Star(0.2))
            }
        };
        Grid.SetRow(headerGrid, 0);

        var helpImage = new Image
        {
            Source = ImageSource.FromFile("Help.png"),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        Grid.SetColumn(helpImage, 0);
        helpImage.GestureRecognizers.Add(Tap("CommandHelp"));
        headerGrid.Children.Add(helpImage);

        var logoImage = new Image
        {
            Style = StaticStyle("SelnotoLogo"),
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            MinimumHeightRequest = 40
        };
        Grid.SetColumn(logoImage, 1);
        logoImage.GestureRecognizers.Add(Tap("CMDHome"));
        headerGrid.Children.Add(logoImage);

        var headerIcons = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetColumn(headerIcons, 2);

        var cartImage = new Image
        {
            Source = ImageSource.FromFile("cart"),
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(5, 0),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        cartImage.GestureRecognizers.Add(Tap("CommandCart"));
        headerIcons.Children.Add(cartImage);

        var userImage = new Image
        {
            Source = ImageSource.FromFile("usericon.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        userImage.GestureRecognizers.Add(Tap("CMDRegister"));
        headerIcons.Children.Add(userImage);

        headerGrid.Children.Add(headerIcons);
        mainGrid.Children.Add(headerGrid);

        // Favourite store
        var storeStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(storeStack, 1);
        storeStack.GestureRecognizers.Add(Tap("OpenFavouriteStoreList"));
        storeStack.Children.Add(new Image { Source = ImageSource.FromFile("location"), HeightRequest = 30 });

        var storeLabel = new Label
        {
            TextColor = storeTextColor,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = largeSize,
            FontFamily = "HeadingFont"
        };
        storeLabel.SetBinding(Label.TextProperty, "SelectStore");
        storeStack.Children.Add(storeLabel);
        mainGrid.Children.Add(storeStack);

        // Category, filters and product lists
        var contentGrid = new Grid
        {
            RowSpacing = 6,
            Margin = new Thickness(10, 5, 10, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(contentGrid, 2);

        var categoryGrid = new Grid
        {
            RowSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 5, 0, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions = { new RowDefinition(GridLength.Auto) },
            ColumnDefinitions =
            {
                new ColumnDefinition(Star(0.3)),
                new ColumnDefinition(Star(0.7))
            }
        };
        Grid.SetRow(categoryGrid, 0);

        var categoryCaption = new Label { Text = "category", Style = StaticStyle("SuccessfullScreenLabel") };
        Grid.SetRow(categoryCaption, 0);
        Grid.SetColumn(categoryCaption, 0);
        categoryGrid.Children.Add(categoryCaption);

        var categoryLabel = new Label
        {
            TextColor = Colors.White,
            FontSize = largeSize,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "BiggerHeadingFont"
        };
        Grid.SetRow(categoryLabel, 0);
        Grid.SetColumn(categoryLabel, 1);
        categoryLabel.SetBinding(Label.TextProperty, "Category");
        categoryGrid.Children.Add(categoryLabel);

        var categoryIdLabel = new Label { IsVisible = false };
        Grid.SetRow(categoryIdLabel, 0);
        categoryIdLabel.SetBinding(Label.TextProperty, "CategoryId");
        categoryGrid.Children.Add(categoryIdLabel);

        var categoryContainer = new Grid
        {
            RowSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(categoryContainer, 0);
        categoryContainer.Children.Add(categoryGrid);

        var categoryFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(10, 5, 10, 5),
            CornerRadius = 15f,
            Content = categoryContainer
        };
        Grid.SetRow(categoryFrame, 0);
        categoryFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var categoryBorderFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(7),
            CornerRadius = 15f,
            Content = categoryFrame
        };
        Grid.SetRow(categoryBorderFrame, 0);
        categoryBorderFrame.SetBinding(VisualElement.BackgroundColorProperty, "FrameBorderColor");
        contentGrid.Children.Add(categoryBorderFrame);

        // Filters
        var filterGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Margin = new Thickness(3, 0, 3, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            RowDefinitions = { new RowDefinition(new GridLength(40)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(Star(0.1)),
                new ColumnDefinition(Star(0.3)),
                new ColumnDefinition(Star(0.3)),
                new ColumnDefinition(Star(0.3))
            }
        };
        Grid.SetRow(filterGrid, 1);

        var backImage = new Image { Source = ImageSource.FromFile("GoBackArrow") };
        Grid.SetRow(backImage, 0);
        Grid.SetColumn(backImage, 0);
        backImage.GestureRecognizers.Add(Tap("CommandBackButton"));
        filterGrid.Children.Add(backImage);

        filterGrid.Children.Add(FilterFrame(1, "BrandBorder", "BrandBackGround", "BrandCompany", "2", "Brand"));
        filterGrid.Children.Add(FilterFrame(2, "ParendBorder", "ParentBackGround", "ParentCompany", "2", "Parent"));
        filterGrid.Children.Add(FilterFrame(3, "KeywordBorder", "KeywordBackground", "KeywordKeyword", "3", "Keyword"));
        contentGrid.Children.Add(filterGrid);

        // Suggestions by parent or brand
        var parentBrandGrid = new Grid
        {
            RowSpacing = 6,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(parentBrandGrid, 0);
        parentBrandGrid.SetBinding(VisualElement.IsVisibleProperty, "IsParentBrandVisible");

        var suggestionHeaderGrid = new Grid
        {
            RowSpacing = 6,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(Star(0.33)),
                new ColumnDefinition(Star(0.33)),
                new ColumnDefinition(Star(0.33))
            }
        };
        Grid.SetRow(suggestionHeaderGrid, 0);

        var suggestionHeading = new Label
        {
            TextColor = headingColor,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontSize = mediumSize
        };
        Grid.SetColumn(suggestionHeading, 0);
        suggestionHeading.SetBinding(Label.TextProperty, "SuggestionHeading");
        suggestionHeaderGrid.Children.Add(suggestionHeading);

        var sortStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetColumn(sortStack, 1);
        sortStack.GestureRecognizers.Add(Tap("SortDataCommand"));

        var sortLabel = new Label
        {
            TextColor = headingColor,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = mediumSize
        };
        sortLabel.SetBinding(Label.TextProperty, "SortingName");
        sortStack.Children.Add(sortLabel);

        var sortIcon = new Image { HeightRequest = 18 };
        sortIcon.SetBinding(Image.SourceProperty, "SortIcon");
        sortStack.Children.Add(sortIcon);
        suggestionHeaderGrid.Children.Add(sortStack);

        var scoreStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetColumn(scoreStack, 2);
        scoreStack.GestureRecognizers.Add(Tap("CMDSortingByScore"));

        scoreStack.Children.Add(new Label
        {
            Text = "V Score",
            TextColor = headingColor,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = mediumSize,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        });

        var scoreIcon = new Image { HeightRequest = 18 };
        scoreIcon.SetBinding(Image.SourceProperty, "SortVScoreIcon");
        scoreStack.Children.Add(scoreIcon);
        suggestionHeaderGrid.Children.Add(scoreStack);

        parentBrandGrid.Children.Add(suggestionHeaderGrid);

        var suggestionContent = new StackLayout { MinimumHeightRequest = 250 };
        suggestionContent.Children.Add(SuggestionList(new DataTemplate(LoadSuggestionItemTemplate)));
        suggestionContent.Children.Add(LoadMoreFrame());
        suggestionContent.Children.Add(NoSuggestionsLabel());

        var suggestionScroll = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = suggestionContent
        };
        Grid.SetRow(suggestionScroll, 1);
        parentBrandGrid.Children.Add(suggestionScroll);

        // Suggestions by keyword
        var keywordGrid = new Grid
        {
            RowSpacing = 6,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(keywordGrid, 0);
        keywordGrid.SetBinding(VisualElement.IsVisibleProperty, "IsKeywordVisible");

        var keywordHeaderGrid = new Grid
        {
            RowSpacing = 6,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(Star(0.7)),
                new ColumnDefinition(Star(0.3))
            }
        };
        Grid.SetRow(keywordHeaderGrid, 0);

        var keywordHeading = new Label
        {
            Text = "Keyword",
            TextColor = headingColor,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontSize = mediumSize
        };
        Grid.SetColumn(keywordHeading, 0);
        keywordHeaderGrid.Children.Add(keywordHeading);

        var keywordSortStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetColumn(keywordSortStack, 1);
        keywordSortStack.GestureRecognizers.Add(Tap("SortDataCommand"));

        var keywordSortLabel = new Label
        {
            TextColor = headingColor,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = mediumSize
        };
        keywordSortLabel.SetBinding(Label.TextProperty, "SortingName");
        keywordSortStack.Children.Add(keywordSortLabel);

        var keywordSortIcon = new Image { HeightRequest = 18 };
        keywordSortIcon.SetBinding(Image.SourceProperty, "SortIcon");
        keywordSortStack.Children.Add(keywordSortIcon);
        keywordHeaderGrid.Children.Add(keywordSortStack);

        keywordGrid.Children.Add(keywordHeaderGrid);

        var keywordContent = new StackLayout
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            MinimumHeightRequest = 450
        };
        var keywordList = SuggestionList(new DataTemplate(LoadKeywordItemTemplate));
        keywordList.MinimumHeightRequest = 300;
        keywordContent.Children.Add(keywordList);
        keywordContent.Children.Add(LoadMoreFrame());

        var keywordScroll = new ScrollView { Content = keywordContent };
        Grid.SetRow(keywordScroll, 1);
        keywordGrid.Children.Add(keywordScroll);
        keywordGrid.Children.Add(NoSuggestionsLabel());

        var listGrid = new Grid
        {
            RowSpacing = 6,
            RowDefinitions = { new RowDefinition(GridLength.Star) }
        };
        listGrid.Children.Add(parentBrandGrid);
        listGrid.Children.Add(keywordGrid);

        var listFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(15),
            CornerRadius = 15f,
            Content = listGrid
        };
        Grid.SetRow(listFrame, 1);
        listFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var listBorderFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0, 0, 0, 0),
            CornerRadius = 15f,
            Padding = new Thickness(4),
            BackgroundColor = Colors.White,
            Content = listFrame
        };
        Grid.SetRow(listBorderFrame, 2);
        contentGrid.Children.Add(listBorderFrame);

        mainGrid.Children.Add(contentGrid);

        // Banner
        var bannerStack = new StackLayout { Margin = new Thickness(10, 0, 10, 0) };
        Grid.SetRow(bannerStack, 3);

        var bannerImage = new Image
        {
            Style = StaticStyle("AddBannerSource"),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        bannerImage.GestureRecognizers.Add(Tap("CommandBannerTap"));
        bannerStack.Children.Add(bannerImage);
        mainGrid.Children.Add(bannerStack);

        rootGrid.Children.Add(mainGrid);

        var alertPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        alertPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        Grid.SetRow(alertPopup, 0);
        rootGrid.Children.Add(alertPopup);

        // Floating voice search and scanner buttons
        var floatingGrid = new Grid
        {
            RowSpacing = 10,
            Margin = new Thickness(0, 0, 10, 60),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(floatingGrid, 0);
        floatingGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");

        var voiceImage = new Image
        {
            Margin = new Thickness(5, 0, 10, 0),
            Source = ImageSource.FromFile("speechtotext"),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 55
        };
        Grid.SetRow(voiceImage, 0);
        var voiceTap = new TapGestureRecognizer();
        voiceTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ListenWithNavigateCommand", BindingMode.TwoWay));
        voiceImage.GestureRecognizers.Add(voiceTap);
        floatingGrid.Children.Add(voiceImage);

        var scannerFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Style = StaticStyle("FloatingButtonProperty"),
            Content = new Image { Style = StaticStyle("FloatingScannerImageSource") }
        };
        Grid.SetRow(scannerFrame, 1);
        scannerFrame.GestureRecognizers.Add(Tap("FloatingScannerCommand"));
        floatingGrid.Children.Add(scannerFrame);

        rootGrid.Children.Add(floatingGrid);

        // Popups
        var goToListView = new GoToListOkView
        {
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        goToListView.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListOkPopupVisible");
        Grid.SetRow(goToListView, 0);
        rootGrid.Children.Add(goToListView);

        var loaderView = new LoaderView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        loaderView.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
        Grid.SetRow(loaderView, 0);
        rootGrid.Children.Add(loaderView);

        var alertOkPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        alertOkPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        Grid.SetRow(alertOkPopup, 0);
        rootGrid.Children.Add(alertOkPopup);

        var favouriteStoresPopup = new SelectFavouriteStoresPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        favouriteStoresPopup.SetBinding(VisualElement.IsVisibleProperty, "IsSelectFavouriteStores");
        Grid.SetRow(favouriteStoresPopup, 0);
        rootGrid.Children.Add(favouriteStoresPopup);

        var addToListPopup = new AddToneworexistinglist { IsEnabled = true };
        Grid.SetRow(addToListPopup, 0);
        addToListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListVisible");
        rootGrid.Children.Add(addToListPopup);

        var existingListPopup = new ShowExistingListPopup { IsEnabled = true };
        Grid.SetRow(existingListPopup, 0);
        existingListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsExistingListVisible");
        rootGrid.Children.Add(existingListPopup);

        var voiceSearchPopup = new VoiceToSearchPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        voiceSearchPopup.SetBinding(VisualElement.IsVisibleProperty, "IsVoiceToSearchPopup");
        Grid.SetRow(voiceSearchPopup, 0);
        rootGrid.Children.Add(voiceSearchPopup);

        var addListView = new AddToListView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        addListView.SetBinding(VisualElement.IsVisibleProperty, "IsAddListVisible");
        Grid.SetRow(addListView, 0);
        rootGrid.Children.Add(addListView);

        Content = rootGrid;
    }
}
