/*
 * Builds the keyword product details page in code: a header, store picker, keyword card, brand and
 * parent filters, and a sortable suggestions list, with popups stacked over it, wiring each view
 * to view-model properties and commands by binding path.
 */
using Microsoft.Maui.Graphics.Text;
using System.Runtime.CompilerServices;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.Views;

[XamlFilePath("Views\\KeywordProductDetailsView.xaml")]
public partial class KeywordProductDetailsView : ContentPage
{

    public KeywordProductDetailsView(KeywordProductDetailsVM _vm)
	{

        InitializeComponent();
        // Setting the BindingContext after InitializeComponent replaces the view model created
        // there, so every binding resolves against the instance passed in.
        BindingContext = _vm;
    }

    private static Style StaticStyle(string key) => (Style)Application.Current.Resources[key];

    private static void AddTapCommand(View view, string commandPath, object commandParameter = null)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        // Only the brand and parent filters pass a parameter ("1" and "2").
        if (commandParameter != null)
            tap.CommandParameter = commandParameter;
        view.GestureRecognizers.Add(tap);
    }

    private void InitializeComponent()
    {
        vm = new KeywordProductDetailsVM();
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "KeywordProductDetailsView";
        BindingContext = vm;

        var mainGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };

        var backgroundImage = new Image { Style = StaticStyle("BackgroundImageSource") };
        backgroundImage.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(backgroundImage, 0);
        mainGrid.Children.Add(backgroundImage);

        var contentGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        contentGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(contentGrid, 0);
        contentGrid.RowDefinitions.Add(new RowDefinition(new GridLength(80)));
        contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        contentGrid.RowDefinitions.Add(new RowDefinition(new GridLength(60)));

        // Header: help, logo, cart and user icons
        var headerGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Margin = new Thickness(10, 10, 10, 0),
        };
        Grid.SetRow(headerGrid, 0);
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.2, GridUnitType.Star)));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.6, GridUnitType.Star)));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.2, GridUnitType.Star)));

        var helpImage = new Image
        {
            Source = ImageSource.FromFile("Help.png"),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30,
        };
        Grid.SetColumn(helpImage, 0);
        AddTapCommand(helpImage, "CommandHelp");
        headerGrid.Children.Add(helpImage);

        var logoImage = new Image
        {
            Style = StaticStyle("SelnotoLogo"),
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            MinimumHeightRequest = 40,
        };
        Grid.SetColumn(logoImage, 1);
        AddTapCommand(logoImage, "CMDHome");
        headerGrid.Children.Add(logoImage);

        var headerIcons = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand,
        };
        Grid.SetColumn(headerIcons, 2);

        var cartImage = new Image
        {
            Source = ImageSource.FromFile("cart"),
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(5, 0),
            VerticalOptions = LayoutOptions.StartAndExpand,
        };
        AddTapCommand(cartImage, "CommandCart");
        headerIcons.Children.Add(cartImage);

        var userImage = new Image
        {
            Source = ImageSource.FromFile("usericon.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30,
        };
        AddTapCommand(userImage, "CMDRegister");
        headerIcons.Children.Add(userImage);

        headerGrid.Children.Add(headerIcons);
        contentGrid.Children.Add(headerGrid);

        // Selected store
        var storeStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(storeStack, 1);
        AddTapCommand(storeStack, "OpenFavouriteStoreList");
        storeStack.Children.Add(new Image { Source = ImageSource.FromFile("location"), HeightRequest = 30 });

        var storeLabel = new Label
        {
            TextColor = Color.FromArgb("#ECC163"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            FontFamily = "HeadingFont",
        };
        storeLabel.SetBinding(Label.TextProperty, "SelectStore");
        storeStack.Children.Add(storeLabel);
        contentGrid.Children.Add(storeStack);

        // Body: keyword details, filters and suggestions
        var bodyGrid = new Grid
        {
            Margin = new Thickness(10, 5, 10, 0),
            RowSpacing = 6,
            ColumnSpacing = 6,
        };
        Grid.SetRow(bodyGrid, 2);
        bodyGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        bodyGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        bodyGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        var keywordOuterFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(7),
            CornerRadius = 15,
        };
        Grid.SetRow(keywordOuterFrame, 0);
        keywordOuterFrame.SetBinding(VisualElement.BackgroundColorProperty, "FrameBorderColor");

        var keywordInnerFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(10, 5, 10, 5),
            CornerRadius = 15,
        };
        Grid.SetRow(keywordInnerFrame, 0);
        keywordInnerFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var keywordOuterGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(keywordOuterGrid, 0);
        keywordOuterGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        keywordOuterGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var keywordGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 5, 0, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(keywordGrid, 0);
        keywordGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        keywordGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        keywordGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.3, GridUnitType.Star)));
        keywordGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.7, GridUnitType.Star)));

        var keywordCaption = new Label { Text = "keyword", Style = StaticStyle("SuccessfullScreenLabel") };
        Grid.SetRow(keywordCaption, 0);
        Grid.SetColumn(keywordCaption, 0);
        keywordGrid.Children.Add(keywordCaption);

        var keywordLabel = new Label
        {
            TextColor = Colors.White,
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "BiggerHeadingFont",
        };
        Grid.SetRow(keywordLabel, 0);
        Grid.SetColumn(keywordLabel, 1);
        keywordLabel.SetBinding(Label.TextProperty, "Keyword");
        keywordGrid.Children.Add(keywordLabel);

        var keywordIdLabel = new Label { IsVisible = false };
        Grid.SetRow(keywordIdLabel, 0);
        keywordIdLabel.SetBinding(Label.TextProperty, "KeywordId");
        keywordGrid.Children.Add(keywordIdLabel);

        var categoryCaption = new Label { Text = "category", Style = StaticStyle("SuccessfullScreenLabel") };
        Grid.SetRow(categoryCaption, 1);
        Grid.SetColumn(categoryCaption, 0);
        keywordGrid.Children.Add(categoryCaption);

        var categoryLabel = new Label
        {
            TextColor = Colors.White,
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "BiggerHeadingFont",
        };
        Grid.SetRow(categoryLabel, 1);
        Grid.SetColumn(categoryLabel, 1);
        categoryLabel.SetBinding(Label.TextProperty, "Category");
        AddTapCommand(categoryLabel, "CategoryCommandTap");
        keywordGrid.Children.Add(categoryLabel);

        keywordOuterGrid.Children.Add(keywordGrid);
        keywordInnerFrame.Content = keywordOuterGrid;
        keywordOuterFrame.Content = keywordInnerFrame;
        bodyGrid.Children.Add(keywordOuterFrame);

        // Filters: back, brand, parent
        var filterGrid = new Grid
        {
            Margin = new Thickness(3, 0, 3, 0),
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        Grid.SetRow(filterGrid, 1);
        filterGrid.RowDefinitions.Add(new RowDefinition(new GridLength(40)));
        filterGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.1, GridUnitType.Star)));
        filterGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.3, GridUnitType.Star)));
        filterGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.3, GridUnitType.Star)));
        filterGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.3, GridUnitType.Star)));

        var backImage = new Image { Source = ImageSource.FromFile("GoBackArrow") };
        Grid.SetRow(backImage, 0);
        Grid.SetColumn(backImage, 0);
        AddTapCommand(backImage, "CommandBackButton");
        filterGrid.Children.Add(backImage);

        var brandBorderFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(3),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 18,
        };
        Grid.SetRow(brandBorderFrame, 0);
        Grid.SetColumn(brandBorderFrame, 2);
        brandBorderFrame.SetBinding(VisualElement.BackgroundColorProperty, "BrandBorder");

        var brandFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            CornerRadius = 15,
        };
        brandFrame.SetBinding(VisualElement.BackgroundColorProperty, "BrandBackGround");
        AddTapCommand(brandFrame, "BrandCompany", "1");
        brandFrame.Content = new Label { Text = "Brand", Style = StaticStyle("FilterTextColor") };
        brandBorderFrame.Content = brandFrame;
        filterGrid.Children.Add(brandBorderFrame);

        var parentBorderFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(3),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 18,
        };
        Grid.SetRow(parentBorderFrame, 0);
        Grid.SetColumn(parentBorderFrame, 3);
        parentBorderFrame.SetBinding(VisualElement.BackgroundColorProperty, "ParendBorder");

        var parentFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            CornerRadius = 15,
        };
        parentFrame.SetBinding(VisualElement.BackgroundColorProperty, "ParentBackGround");
        AddTapCommand(parentFrame, "ParentCompany", "2");
        parentFrame.Content = new Label { Text = "Parent", Style = StaticStyle("FilterTextColor") };
        parentBorderFrame.Content = parentFrame;
        filterGrid.Children.Add(parentBorderFrame);

        bodyGrid.Children.Add(filterGrid);

        // Suggestions
        var suggestionsOuterFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0),
            CornerRadius = 15,
            Padding = new Thickness(4),
            BackgroundColor = Colors.White,
        };
        Grid.SetRow(suggestionsOuterFrame, 2);

        var suggestionsFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(15),
            CornerRadius = 15,
        };
        Grid.SetRow(suggestionsFrame, 1);
        suggestionsFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var suggestionsGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };
        suggestionsGrid.RowDefinitions.Add(new RowDefinition(new GridLength(0.1, GridUnitType.Star)));
        suggestionsGrid.RowDefinitions.Add(new RowDefinition(new GridLength(0.9, GridUnitType.Star)));

        var sortGrid = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetRow(sortGrid, 0);
        sortGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.33, GridUnitType.Star)));
        sortGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.33, GridUnitType.Star)));
        sortGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.33, GridUnitType.Star)));

        var suggestionHeading = new Label
        {
            TextColor = Color.FromArgb("#DBA940"),
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
        };
        Grid.SetColumn(suggestionHeading, 0);
        suggestionHeading.SetBinding(Label.TextProperty, "SuggestionHeading");
        sortGrid.Children.Add(suggestionHeading);

        var sortByNameStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        Grid.SetColumn(sortByNameStack, 1);
        AddTapCommand(sortByNameStack, "CMDSortingByName");

        var sortNameLabel = new Label
        {
            TextColor = Color.FromArgb("#DBA940"),
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            HorizontalOptions = LayoutOptions.EndAndExpand,
        };
        sortNameLabel.SetBinding(Label.TextProperty, "SortingName");
        sortByNameStack.Children.Add(sortNameLabel);

        var sortIcon = new Image { HeightRequest = 18 };
        sortIcon.SetBinding(Image.SourceProperty, "SortIcon");
        sortByNameStack.Children.Add(sortIcon);
        sortGrid.Children.Add(sortByNameStack);

        var sortByScoreStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };
        Grid.SetColumn(sortByScoreStack, 2);
        AddTapCommand(sortByScoreStack, "CMDSortingByScoreCommand");

        sortByScoreStack.Children.Add(new Label
        {
            Text = "V Score",
            TextColor = Color.FromArgb("#DBA940"),
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            HorizontalOptions = LayoutOptions.EndAndExpand,
        });

        var scoreIcon = new Image { HeightRequest = 18 };
        scoreIcon.SetBinding(Image.SourceProperty, "SortVScoreIcon");
        sortByScoreStack.Children.Add(scoreIcon);
        sortGrid.Children.Add(sortByScoreStack);

        suggestionsGrid.Children.Add(sortGrid);

        var suggestionsScroll = new ScrollView();
        Grid.SetRow(suggestionsScroll, 1);

        var suggestionsStack = new StackLayout { Spacing = 6 };

        var itemsStack = new StackLayout
        {
            Spacing = 0,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        itemsStack.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsSourcesBinder");
        itemsStack.SetBinding(VisualElement.IsVisibleProperty, "IsSuggestionsVisible");
        BindableLayout.SetItemTemplate(itemsStack, new DataTemplate(LoadDataTemplate));
        suggestionsStack.Children.Add(itemsStack);

        var loadMoreFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0),
            Padding = new Thickness(10, 5),
            CornerRadius = 20,
            BackgroundColor = Colors.Black,
            Opacity = 0.7,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.End,
        };
        loadMoreFrame.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreVisible");
        var loadMoreTap = new TapGestureRecognizer();
        loadMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CommandLoadMore",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(KeywordProductDetailsVM))));
        loadMoreFrame.GestureRecognizers.Add(loadMoreTap);
        loadMoreFrame.Content = new Label
        {
            Text = "Load More",
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Style = StaticStyle("CommanTextName"),
        };
        suggestionsStack.Children.Add(loadMoreFrame);

        suggestionsScroll.Content = suggestionsStack;
        suggestionsGrid.Children.Add(suggestionsScroll);

        var noSuggestionLabel = new Label
        {
            Text = "No Suggestions.",
            TextColor = Colors.White,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        Grid.SetRow(noSuggestionLabel, 1);
        noSuggestionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNoSuggestionVisble");
        suggestionsGrid.Children.Add(noSuggestionLabel);

        suggestionsFrame.Content = suggestionsGrid;
        suggestionsOuterFrame.Content = suggestionsFrame;
        bodyGrid.Children.Add(suggestionsOuterFrame);
        contentGrid.Children.Add(bodyGrid);
        mainGrid.Children.Add(contentGrid);

        // Banner
        var bannerStack = new StackLayout
        {
            Margin = new Thickness(10, 0, 10, 0),
            Spacing = 6,
        };
        bannerStack.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(bannerStack, 3);

        var bannerImage = new Image
        {
            Style = StaticStyle("AddBannerSource"),
            VerticalOptions = LayoutOptions.EndAndExpand,
        };
        AddTapCommand(bannerImage, "CommandBannerTap");
        bannerStack.Children.Add(bannerImage);
        mainGrid.Children.Add(bannerStack);

        var alertPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        alertPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        Grid.SetRow(alertPopup, 0);
        mainGrid.Children.Add(alertPopup);

        // Floating voice and scanner buttons
        var floatingGrid = new Grid
        {
            Margin = new Thickness(0, 0, 10, 60),
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            RowSpacing = 10,
        };
        Grid.SetRow(floatingGrid, 0);
        floatingGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        floatingGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var voiceImage = new Image
        {
            Margin = new Thickness(5, 0, 10, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Source = ImageSource.FromFile("speechtotext"),
            HeightRequest = 55,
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
        };
        Grid.SetRow(scannerFrame, 1);
        AddTapCommand(scannerFrame, "FloatingScannerCommand");
        scannerFrame.Content = new Image { Style = StaticStyle("FloatingScannerImageSource") };
        floatingGrid.Children.Add(scannerFrame);
        mainGrid.Children.Add(floatingGrid);

        // Popups and loader
        var goToListPopup = new GoToListOkView
        {
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        goToListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListOkPopupVisible");
        Grid.SetRow(goToListPopup, 0);
        mainGrid.Children.Add(goToListPopup);

        var loader = new LoaderView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        loader.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
        Grid.SetRow(loader, 0);
        mainGrid.Children.Add(loader);

        var alertOkPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        alertOkPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        Grid.SetRow(alertOkPopup, 0);
        mainGrid.Children.Add(alertOkPopup);

        var favouriteStoresPopup = new SelectFavouriteStoresPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        favouriteStoresPopup.SetBinding(VisualElement.IsVisibleProperty, "IsSelectFavouriteStores");
        Grid.SetRow(favouriteStoresPopup, 0);
        mainGrid.Children.Add(favouriteStoresPopup);

        var addToListPopup = new AddToneworexistinglist { IsEnabled = true };
        Grid.SetRow(addToListPopup, 0);
        addToListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListVisible");
        mainGrid.Children.Add(addToListPopup);

        var existingListPopup = new ShowExistingListPopup { IsEnabled = true };
        Grid.SetRow(existingListPopup, 0);
        existingListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsExistingListVisible");
        mainGrid.Children.Add(existingListPopup);

        var voicePopup = new VoiceToSearchPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        voicePopup.SetBinding(VisualElement.IsVisibleProperty, "IsVoiceToSearchPopup");
        Grid.SetRow(voicePopup, 0);
        mainGrid.Children.Add(voicePopup);

        var addListView = new AddToListView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        addListView.SetBinding(VisualElement.IsVisibleProperty, "IsAddListVisible");
        Grid.SetRow(addListView, 0);
        mainGrid.Children.Add(addListView);

        Content = mainGrid;
    }

}
