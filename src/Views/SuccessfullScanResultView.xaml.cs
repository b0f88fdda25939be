/*
 * Builds in code a page showing a scanned product's score, rating, details and replacement
 * suggestions, with popups stacked over it; its text, colours, visibility and tap commands are
 * bound by path to the page's BindingContext.
 */
using SOLNERIO;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace SOLNERIO.Views;

public partial class SuccessfullScanResultView : ContentPage
{
    static readonly Color SelectStoreColor = Color.FromArgb("#ECC163");
    static readonly Color HeadingColor = Color.FromArgb("#DBA940");
    static readonly Color DividerColor = Color.FromArgb("#59607E");

    SuccessfulScanResultVM vm = null;
    public SuccessfullScanResultView(SuccessfulScanResultVM viewModel)
    {
        InitializeComponent();
        vm = viewModel;

        // InitializeComponent sets its own view model first, so this replaces it and the path
        // bindings resolve against the one passed in.
        BindingContext = viewModel;
    }
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        Navigation.PushAsync(new SaveListView());
    }

    private static Style StaticStyle(string key)
    {
        // A missing key leaves value null, so the element gets a null style instead of an
        // exception.
        Application.Current.Resources.TryGetValue(key, out var value);
        return (Style)value;
    }

    private static void AddCommandTap(View view, string commandPath, BindingMode mode = BindingMode.Default)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath, mode);
        view.GestureRecognizers.Add(tap);
    }

    private static Label CaptionLabel(string text, int row)
    {
        var label = new Label
        {
            Text = text,
            Style = StaticStyle("SuccessfullScreenLabel")
        };
        Grid.SetRow(label, row);
        Grid.SetColumn(label, 0);
        return label;
    }

    /// <summary>
    /// Popups are added last to row 0 of rootGrid, so they draw over the main content; each shows
    /// only while its bound flag is true.
    /// </summary>
    private void InitializeComponent()
    {
        vm = new SuccessfulScanResultVM();
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "SuccessfullScanResultView";
        BindingContext = vm;

        var rootGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };

        var backgroundImage = new Image { Style = StaticStyle("BackgroundImageSource") };
        backgroundImage.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(backgroundImage, 0);
        rootGrid.Children.Add(backgroundImage);

        var mainGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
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

        // Header: help, logo, cart and user icons
        var headerGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Margin = new Thickness(10, 10, 10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0.2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.6, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.2, GridUnitType.Star))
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
        AddCommandTap(helpImage, "CommandHelp");
        headerGrid.Children.Add(helpImage);

        var logoImage = new Image
        {
            Style = StaticStyle("VeebsLogo"),
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            MinimumHeightRequest = 40
        };
        Grid.SetColumn(logoImage, 1);
        var logoTap = new TapGestureRecognizer();
        logoTap.Tapped += TapGestureRecognizer_Tapped;
        logoImage.GestureRecognizers.Add(logoTap);
        headerGrid.Children.Add(logoImage);

        var headerIcons = new StackLayout
        {
            Spacing = 6,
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
        AddCommandTap(cartImage, "CommandCart");
        headerIcons.Children.Add(cartImage);

        var userImage = new Image
        {
            Source = ImageSource.FromFile("usericon.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        AddCommandTap(userImage, "CMDRegister");
        headerIcons.Children.Add(userImage);

        headerGrid.Children.Add(headerIcons);
        mainGrid.Children.Add(headerGrid);

        // Back button and store selection
        var storeGrid = new Grid
        {
            ColumnSpacing = 6,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(storeGrid, 1);

        var backImage = new Image
        {
            StyleId = "Back",
            Source = ImageSource.FromFile("GoBackArrow"),
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetColumn(backImage, 0);
        AddCommandTap(backImage, "CMDBackButton");
        storeGrid.Children.Add(backImage);

        var storeSelector = new StackLayout
        {
            StyleId = "Store",
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(0, 0),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetColumn(storeSelector, 1);
        AddCommandTap(storeSelector, "OpenFavouriteStoreList");

        var locationImage = new Image
        {
            Source = ImageSource.FromFile("location"),
            HeightRequest = 30
        };
        storeSelector.Children.Add(locationImage);

        var storeLabel = new Label
        {
            TextColor = SelectStoreColor,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            FontFamily = "HeadingFont"
        };
        storeLabel.SetBinding(Label.TextProperty, "SelectStore");
        storeSelector.Children.Add(storeLabel);

        storeGrid.Children.Add(storeSelector);
        mainGrid.Children.Add(storeGrid);

        // Scrollable product content
        var scrollView = new ScrollView { HorizontalOptions = LayoutOptions.FillAndExpand };
        Grid.SetRow(scrollView, 2);

        var scrollGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Margin = new Thickness(10, 0, 10, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(scrollGrid, 1);

        var productOuterFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(7),
            CornerRadius = 15
        };
        Grid.SetRow(productOuterFrame, 0);
        productOuterFrame.SetBinding(VisualElement.BackgroundColorProperty, "FrameBorderColor");

        var productFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(10, 5, 10, 5),
            CornerRadius = 15
        };
        Grid.SetRow(productFrame, 0);
        productFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var productGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(productGrid, 0);

        // Preferred / V Score / Rating
        var scoreGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            RowDefinitions = { new RowDefinition(GridLength.Auto) },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0.32, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.01, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.32, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.01, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.32, GridUnitType.Star))
            }
        };
        Grid.SetRow(scoreGrid, 0);

        var preferredGrid = new Grid
        {
            ColumnSpacing = 6,
            RowSpacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(8)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(preferredGrid, 0);
        Grid.SetColumn(preferredGrid, 0);

        var preferredLabel = new Label
        {
            Text = "Preferred",
            FontFamily = "HeadingFont",
            TextColor = HeadingColor,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        Grid.SetRow(preferredLabel, 0);
        preferredGrid.Children.Add(preferredLabel);

        var preferredChoices = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(preferredChoices, 2);

        var checkImage = new Image { HeightRequest = 35, StyleId = "Prefer" };
        checkImage.SetBinding(Image.SourceProperty, "CheckImageSource");
        AddCommandTap(checkImage, "CMDCheckedClick");
        preferredChoices.Children.Add(checkImage);

        var dontCheckImage = new Image { HeightRequest = 29, StyleId = "DontPrefer" };
        dontCheckImage.SetBinding(Image.SourceProperty, "DontCheckImageSource");
        AddCommandTap(dontCheckImage, "CMDDontPrefered");
        preferredChoices.Children.Add(dontCheckImage);

        preferredGrid.Children.Add(preferredChoices);

        var tapToAddLabel = new Label
        {
            Text = "tap to add",
            FontFamily = "HeadingFont",
            TextColor = DividerColor,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(tapToAddLabel, 3);
        preferredGrid.Children.Add(tapToAddLabel);

        scoreGrid.Children.Add(preferredGrid);

        var firstDivider = new BoxView
        {
            BackgroundColor = DividerColor,
            WidthRequest = 2,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0)
        };
        Grid.SetRow(firstDivider, 0);
        Grid.SetColumn(firstDivider, 1);
        scoreGrid.Children.Add(firstDivider);

        var vScoreStack = new StackLayout
        {
            Spacing = -40,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(1),
            Margin = new Thickness(0)
        };
        Grid.SetRow(vScoreStack, 0);
        Grid.SetColumn(vScoreStack, 2);

        var vScoreLabel = new Label
        {
            Text = "V Score",
            FontFamily = "HeadingFont",
            TextColor = HeadingColor,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        vScoreStack.Children.Add(vScoreLabel);

        var vScoreValueGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 0,
            Padding = new Thickness(0),
            RowDefinitions = { new RowDefinition(GridLength.Star) }
        };

        var vScoreValue = new Label
        {
            Margin = new Thickness(0, 2, 0, 0),
            FontSize = 40,
            Padding = new Thickness(0),
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Start,
            HorizontalTextAlignment = TextAlignment.Center,
            MaxLines = 1
        };
        Grid.SetRow(vScoreValue, 0);
        vScoreValue.SetBinding(VisualElement.IsVisibleProperty, "IsVScoreVisible");
        vScoreValue.SetBinding(Label.TextProperty, "VpScore");
        vScoreValue.SetBinding(Label.TextColorProperty, "TextColor");
        vScoreValueGrid.Children.Add(vScoreValue);

        var vScoreLock = new StackLayout
        {
            StyleId = "Lock",
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(vScoreLock, 0);
        vScoreLock.SetBinding(VisualElement.IsVisibleProperty, "IsSubscriped");
        AddCommandTap(vScoreLock, "CommandBuySubscription");

        var vScoreLockImage = new Image
        {
            HeightRequest = 60,
            Margin = new Thickness(0),
            Style = StaticStyle("SubscriptionLockIcon")
        };
        vScoreLock.Children.Add(vScoreLockImage);

        vScoreValueGrid.Children.Add(vScoreLock);
        vScoreStack.Children.Add(vScoreValueGrid);
        scoreGrid.Children.Add(vScoreStack);

        var secondDivider = new BoxView
        {
            BackgroundColor = DividerColor,
            WidthRequest = 2,
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(secondDivider, 0);
        Grid.SetColumn(secondDivider, 3);
        scoreGrid.Children.Add(secondDivider);

        var ratingStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            Spacing = 0,
            Orientation = StackOrientation.Vertical
        };
        Grid.SetRow(ratingStack, 0);
        Grid.SetColumn(ratingStack, 4);

        var ratingLabel = new Label
        {
            Margin = new Thickness(0, 2, 0, 0),
            Text = "Rating",
            TextColor = HeadingColor,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            FontFamily = "HeadingFont",
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        ratingStack.Children.Add(ratingLabel);

        var ratingValueGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowDefinitions = { new RowDefinition(GridLength.Star) }
        };

        var gradeLabel = new Label
        {
            FontSize = 35,
            Margin = new Thickness(0, 0, 0, 0),
            Padding = new Thickness(0),
            FontFamily = "HeadingFont",
            MaxLines = 1,
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(gradeLabel, 0);
        gradeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsRatingVisible");
        gradeLabel.SetBinding(Label.TextProperty, "Grade");
        gradeLabel.SetBinding(Label.TextColorProperty, "GradeTextColor");
        ratingValueGrid.Children.Add(gradeLabel);

        var ratingLock = new StackLayout
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(ratingLock, 0);
        ratingLock.SetBinding(VisualElement.IsVisibleProperty, "IsSubscriped");
        AddCommandTap(ratingLock, "CommandBuySubscription");

        var ratingLockImage = new Image
        {
            HeightRequest = 60,
            Margin = new Thickness(0),
            Style = StaticStyle("SubscriptionLockIcon")
        };
        ratingLock.Children.Add(ratingLockImage);

        ratingValueGrid.Children.Add(ratingLock);
        ratingStack.Children.Add(ratingValueGrid);
        scoreGrid.Children.Add(ratingStack);

        productGrid.Children.Add(scoreGrid);

        // Product details
        var detailsGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 5, 0, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(0.02, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.6, GridUnitType.Star))
            }
        };
        Grid.SetRow(detailsGrid, 1);

        detailsGrid.Children.Add(CaptionLabel("parent", 0));

        var parentValue = new Label
        {
            FontSize = 18,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "BiggerHeadingFont"
        };
        Grid.SetRow(parentValue, 0);
        Grid.SetColumn(parentValue, 2);
        parentValue.SetBinding(Label.TextProperty, "Parent");
        parentValue.SetBinding(Label.TextColorProperty, "ParentTextColor");
        detailsGrid.Children.Add(parentValue);

        detailsGrid.Children.Add(CaptionLabel("brand", 1));

        var brandValue = new Label
        {
            FontSize = 18,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "BiggerHeadingFont"
        };
        Grid.SetRow(brandValue, 1);
        Grid.SetColumn(brandValue, 2);
        brandValue.SetBinding(Label.TextProperty, "Brand");
        brandValue.SetBinding(Label.TextColorProperty, "ParentTextColor");
        detailsGrid.Children.Add(brandValue);

        detailsGrid.Children.Add(CaptionLabel("category", 2));

        var categoryValue = new Label
        {
            Style = StaticStyle("ProductDataLabel"),
            FontSize = 16,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(categoryValue, 2);
        Grid.SetColumn(categoryValue, 2);
        categoryValue.SetBinding(Label.TextProperty, "Category");
        detailsGrid.Children.Add(categoryValue);

        detailsGrid.Children.Add(CaptionLabel("subcategory", 3));

        var sectionValue = new Label
        {
            Style = StaticStyle("ProductDataLabel"),
            FontSize = 16,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(sectionValue, 3);
        Grid.SetColumn(sectionValue, 2);
        sectionValue.SetBinding(Label.TextProperty, "Section");
        detailsGrid.Children.Add(sectionValue);

        detailsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        detailsGrid.Children.Add(CaptionLabel("product", 4));
        var productValue = new Label { Style = StaticStyle("ProductDataLabel"), FontSize = 16 };
        Grid.SetRow(productValue, 4);
        Grid.SetColumn(productValue, 2);
        productValue.SetBinding(Label.TextProperty, "Product");
        detailsGrid.Children.Add(productValue);

        productGrid.Children.Add(detailsGrid);

        var topLine = new BoxView
        {
            BackgroundColor = DividerColor,
            HeightRequest = 1,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(topLine, 1);
        productGrid.Children.Add(topLine);

        var bottomLine = new BoxView
        {
            BackgroundColor = DividerColor,
            HeightRequest = 1,
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(bottomLine, 1);
        productGrid.Children.Add(bottomLine);

        // Add to list / wrong product
        var actionsStack = new StackLayout
        {
            Spacing = 6,
            BackgroundColor = Colors.Transparent,
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(0)
        };
        Grid.SetRow(actionsStack, 2);

        var addToListStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0)
        };
        Grid.SetColumn(addToListStack, 0);
        Grid.SetColumnSpan(addToListStack, 1);
        AddCommandTap(addToListStack, "CommandAddtoList");

        var addIcon = new Image
        {
            Source = ImageSource.FromFile("addplusicon.png"),
            HeightRequest = 33,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(addIcon, 0);
        Grid.SetColumn(addIcon, 0);
        addToListStack.Children.Add(addIcon);

        var addLabel = new Label
        {
            Text = "Add to List",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "HeadingFont",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.White
        };
        addToListStack.Children.Add(addLabel);

        actionsStack.Children.Add(addToListStack);

        var actionsDivider = new BoxView
        {
            BackgroundColor = DividerColor,
            Margin = new Thickness(0, 0, 5, 0),
            WidthRequest = 2
        };
        actionsStack.Children.Add(actionsDivider);

        var wrongItemStack = new StackLayout
        {
            Spacing = 6,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal
        };
        Grid.SetColumn(wrongItemStack, 2);
        Grid.SetColumnSpan(wrongItemStack, 2);
        AddCommandTap(wrongItemStack, "CMDWrongItem");

        var warningIcon = new Image
        {
            Source = ImageSource.FromFile("warningicon.png"),
            HeightRequest = 30
        };
        wrongItemStack.Children.Add(warningIcon);

        var wrongItemLabel = new Label
        {
            Text = "Wrong Product",
            TextColor = Colors.White,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontFamily = "HeadingFont",
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        wrongItemStack.Children.Add(wrongItemLabel);

        actionsStack.Children.Add(wrongItemStack);
        productGrid.Children.Add(actionsStack);

        productFrame.Content = productGrid;
        productOuterFrame.Content = productFrame;
        scrollGrid.Children.Add(productOuterFrame);

        // Replacement suggestions
        var suggestionsOuterFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0, 8, 0, 0),
            CornerRadius = 15,
            Padding = new Thickness(4),
            BackgroundColor = Colors.White
        };
        Grid.SetRow(suggestionsOuterFrame, 1);

        var suggestionsFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = new Thickness(15),
            CornerRadius = 15
        };
        Grid.SetRow(suggestionsFrame, 1);
        suggestionsFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var suggestionsGrid = new Grid
        {
            RowSpacing = 10,
            ColumnSpacing = 6,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        var suggestionsHeader = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Padding = new Thickness(0, 0, 0, 10),
            Margin = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0.73, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.04, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.23, GridUnitType.Star))
            }
        };
        Grid.SetRow(suggestionsHeader, 0);

        var suggestionsTitle = new Label
        {
            Text = "Replacement Suggestions",
            TextColor = HeadingColor,
            FontFamily = "HeadingFont",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        Grid.SetColumn(suggestionsTitle, 0);
        suggestionsHeader.Children.Add(suggestionsTitle);

        var suggestionsScoreTitle = new Label
        {
            Text = "V Score",
            TextColor = HeadingColor,
            FontFamily = "HeadingFont",
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetColumn(suggestionsScoreTitle, 2);
        suggestionsHeader.Children.Add(suggestionsScoreTitle);

        suggestionsGrid.Children.Add(suggestionsHeader);

        var suggestionsList = new StackLayout
        {
            Spacing = 6,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(suggestionsList, 1);
        suggestionsList.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsSourcesBinder");
        suggestionsList.SetBinding(VisualElement.IsVisibleProperty, "IsReplacementVisible");
        var suggestionTemplate = new DataTemplate();
        suggestionTemplate.LoadTemplate = new ReplacementSuggestionTemplate { root = this }.LoadDataTemplate;
        BindableLayout.SetItemTemplate(suggestionsList, suggestionTemplate);
        suggestionsGrid.Children.Add(suggestionsList);

        var noSuggestionsLabel = new Label
        {
            Text = "No Suggestions.",
            TextColor = Colors.White,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(noSuggestionsLabel, 1);
        noSuggestionsLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNoSuggestionVisble");
        suggestionsGrid.Children.Add(noSuggestionsLabel);

        suggestionsFrame.Content = suggestionsGrid;
        suggestionsOuterFrame.Content = suggestionsFrame;
        scrollGrid.Children.Add(suggestionsOuterFrame);

        scrollView.Content = scrollGrid;
        mainGrid.Children.Add(scrollView);

        // Banner
        var bannerStack = new StackLayout { Margin = new Thickness(10, 0, 10, 0) };
        Grid.SetRow(bannerStack, 3);

        var bannerImage = new Image
        {
            Style = StaticStyle("AddBannerSource"),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        AddCommandTap(bannerImage, "CommandBannerTap");
        bannerStack.Children.Add(bannerImage);

        mainGrid.Children.Add(bannerStack);
        rootGrid.Children.Add(mainGrid);

        // Floating voice search and scanner buttons
        var floatingGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            Margin = new Thickness(0, 0, 10, 60),
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            RowSpacing = 10
        };
        floatingGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        Grid.SetRow(floatingGrid, 0);

        var speechImage = new Image
        {
            StyleId = "Voice",
            Source = ImageSource.FromFile("speechtotext"),
            Margin = new Thickness(5, 0, 10, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 55
        };
        Grid.SetRow(speechImage, 0);
        AddCommandTap(speechImage, "ListenWithNavigateCommand", BindingMode.TwoWay);
        floatingGrid.Children.Add(speechImage);

        var scannerFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Style = StaticStyle("FloatingButtonProperty")
        };
        Grid.SetRow(scannerFrame, 1);
        AddCommandTap(scannerFrame, "FloatingScannerCommand", BindingMode.TwoWay);

        var scannerImage = new Image { Style = StaticStyle("FloatingScannerImageSource") };
        AddCommandTap(scannerImage, "FloatingScannerCommand", BindingMode.TwoWay);
        scannerFrame.Content = scannerImage;

        floatingGrid.Children.Add(scannerFrame);
        rootGrid.Children.Add(floatingGrid);

        // Popups
        var goToListOkView = new GoToListOkView
        {
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        goToListOkView.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListOkPopupVisible");
        Grid.SetRow(goToListOkView, 0);
        rootGrid.Children.Add(goToListOkView);

        var loaderView = new LoaderView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(loaderView, 0);
        loaderView.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
        rootGrid.Children.Add(loaderView);

        var alertViewOkPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        alertViewOkPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        Grid.SetRow(alertViewOkPopup, 0);
        rootGrid.Children.Add(alertViewOkPopup);

        var wrongItemViewPopup = new WrongItemViewPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        wrongItemViewPopup.SetBinding(VisualElement.IsVisibleProperty, "IsWrongItem");
        Grid.SetRow(wrongItemViewPopup, 0);
        rootGrid.Children.Add(wrongItemViewPopup);

        var selectFavouriteStoresPopUp = new SelectFavouriteStoresPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        selectFavouriteStoresPopUp.SetBinding(VisualElement.IsVisibleProperty, "IsSelectFavouriteStores");
        Grid.SetRow(selectFavouriteStoresPopUp, 0);
        rootGrid.Children.Add(selectFavouriteStoresPopUp);

        var voiceToSearchPopUp = new VoiceToSearchPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        voiceToSearchPopUp.SetBinding(VisualElement.IsVisibleProperty, "IsVoiceToSearchPopup");
        Grid.SetRow(voiceToSearchPopUp, 0);
        rootGrid.Children.Add(voiceToSearchPopUp);

        var addToNewOrExistingList = new AddToneworexistinglist { IsEnabled = true };
        Grid.SetRow(addToNewOrExistingList, 0);
        addToNewOrExistingList.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoListVisible");
        rootGrid.Children.Add(addToNewOrExistingList);

        var showExistingListPopup = new ShowExistingListPopup { IsEnabled = true };
        Grid.SetRow(showExistingListPopup, 0);
        showExistingListPopup.SetBinding(VisualElement.IsVisibleProperty, "IsExistingListVisible");
        rootGrid.Children.Add(showExistingListPopup);

        var addToListView = new AddToListView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        addToListView.SetBinding(VisualElement.IsVisibleProperty, "IsAddListVisible");
        Grid.SetRow(addToListView, 0);
        rootGrid.Children.Add(addToListView);

        Content = rootGrid;
    }
}
