/*
 * Builds the preferred-companies page in code and binds its controls to a PreferedVM. Later
 * children of the one-cell main grid, such as the overlay, loader and popups, draw over the
 * content and show only when their view-model flags are true.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.Primitives;
using Microsoft.Maui.Graphics;
using SOLNERIO.ViewModels;
using SQLite;
using Newtonsoft.Json;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Shapes;
using BarcodeScanner.Mobile;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.Views;

public partial class PreferedView : ContentPage
{
    /// <summary>
    /// Each new instance overwrites this, so it refers to the page built most recently.
    /// </summary>
    public static PreferedView preferedView1;
    string PreferText;
    private PreferedVM vm;
    private Entry SearchBox;

    public PreferedView()
    {

        preferedView1 = this;

        InitializeComponent();

    }

    private void InitializeComponent()
    {
        vm = new PreferedVM();
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "PreferedView";
        BindingContext = vm;

        var mainGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            RowSpacing = 6,
            ColumnSpacing = 6
        };

        var backgroundImage = new Image
        {
            Style = (Style)Application.Current.Resources["BackgroundImageSource"]
        };
        backgroundImage.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        mainGrid.Add(backgroundImage, 0, 0);

        var contentGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            RowDefinitions =
            {
                new RowDefinition(80),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(50),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };
        contentGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");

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

        var helpImage = new Image
        {
            Source = "Help.png",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        var helpTap = new TapGestureRecognizer();
        helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandHelp");
        helpImage.GestureRecognizers.Add(helpTap);
        headerGrid.Add(helpImage, 0, 0);

        var logoImage = new Image
        {
            Style = (Style)Application.Current.Resources["SelnotoLogo"],
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            MinimumHeightRequest = 40
        };
        var logoTap = new TapGestureRecognizer();
        logoTap.Tapped += TapGestureRecognizer_Tapped;
        logoImage.GestureRecognizers.Add(logoTap);
        headerGrid.Add(logoImage, 1, 0);

        var iconStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };

        var cartImage = new Image
        {
            Source = "cart",
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(5, 0),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        var cartTap = new TapGestureRecognizer();
        cartTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandCart");
        cartImage.GestureRecognizers.Add(cartTap);
        iconStack.Children.Add(cartImage);

        var userImage = new Image
        {
            Source = "usericon.png",
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        var userTap = new TapGestureRecognizer();
        userTap.SetBinding(TapGestureRecognizer.CommandProperty, "CMDRegister");
        userImage.GestureRecognizers.Add(userTap);
        iconStack.Children.Add(userImage);

        headerGrid.Add(iconStack, 2, 0);
        contentGrid.Add(headerGrid, 0, 0);

        // Title row with back button
        var titleGrid = new Grid
        {
            Margin = new Thickness(10, 0, 0, 0)
        };

        var backImage = new Image
        {
            Source = "GoBackArrow",
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        var backTap = new TapGestureRecognizer();
        backTap.SetBinding(TapGestureRecognizer.CommandProperty, "CMDBackButton");
        backImage.GestureRecognizers.Add(backTap);
        titleGrid.Children.Add(backImage);

        var titleLabel = new Label
        {
            Text = "Preferred Companies",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            MaxLines = 1,
            Style = (Style)Application.Current.Resources["HeadingColor"]
        };
        titleGrid.Children.Add(titleLabel);

        contentGrid.Add(titleGrid, 0, 1);

        // Search box
        SearchBox = new Entry
        {
            StyleId = "SearchBox",
            Placeholder = "Search Companies",
            TextColor = Colors.Black,
            FontSize = 18,
            PlaceholderColor = Colors.LightGray,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            ReturnType = ReturnType.Search
        };
        SearchBox.TextChanged += SearchBox_TextChanged;
        SearchBox.SetBinding(Entry.TextProperty, "PreferSearchText");
        SearchBox.SetBinding(Entry.ReturnCommandProperty, "SearchCommand");

        var searchInnerStack = new StackLayout
        {
            Spacing = 6,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
            Margin = 0
        };
        searchInnerStack.Children.Add(SearchBox);

        var searchStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            Padding = 0,
            Margin = 0,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        searchStack.Children.Add(searchInnerStack);

        var searchFrame = new Frame
        {
            CornerRadius = 7,
            Margin = new Thickness(10, 0),
            Padding = new Thickness(15, 0, 15, 0),
            Content = searchStack
        };
        contentGrid.Add(searchFrame, 0, 2);

        // Buy and don't buy lists
        var listsGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            Margin = new Thickness(0, 0, 0, 0),
            RowDefinitions = { new RowDefinition(GridLength.Auto) }
        };

        var columnsGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0.49, GridUnitType.Star)),
                new ColumnDefinition(3),
                new ColumnDefinition(new GridLength(0.49, GridUnitType.Star))
            }
        };

        var buyGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            Padding = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        buyGrid.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var buyContent = new Grid
        {
            Padding = 0,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(9, GridUnitType.Star)),
                new RowDefinition(new GridLength(91, GridUnitType.Star))
            }
        };

        var buyHeader = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(15, 5),
            VerticalOptions = LayoutOptions.Center
        };
        buyHeader.Children.Add(new Image { Source = "rightmark.png", WidthRequest = 40 });
        buyHeader.Children.Add(new Label
        {
            Text = "Buy",
            FontFamily = "HeadingFont",
            TextColor = Color.FromArgb("#4BA207"),
            FontSize = 22,
            VerticalOptions = LayoutOptions.CenterAndExpand
        });
        buyContent.Add(buyHeader, 0, 0);

        var buyList = new CollectionView
        {
            MaximumHeightRequest = 500,
            BackgroundColor = Colors.Transparent,
            ItemTemplate = new DataTemplate(CreateBuyItemTemplate)
        };
        buyList.SetBinding(ItemsView.ItemsSourceProperty, "BuyItem");
        buyContent.Add(buyList, 0, 1);

        buyGrid.Add(buyContent, 0, 0);
        columnsGrid.Add(buyGrid, 0, 0);

        var divider = new BoxView
        {
            WidthRequest = 2,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.White
        };
        columnsGrid.Add(divider, 1, 0);

        var dontBuyFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Padding = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        dontBuyFrame.SetDynamicResource(VisualElement.StyleProperty, "CommonFrameBackground");

        var dontBuyContent = new Grid
        {
            Padding = 0,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(9, GridUnitType.Star)),
                new RowDefinition(new GridLength(91, GridUnitType.Star))
            }
        };

        var dontBuyHeader = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(10, 5)
        };
        dontBuyHeader.Children.Add(new Image { Source = "wrongmark.png", WidthRequest = 40 });
        dontBuyHeader.Children.Add(new Label
        {
            Text = "Don't Buy",
            FontFamily = "HeadingFont",
            TextColor = Color.FromArgb("#CA3C46"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 22
        });
        dontBuyContent.Add(dontBuyHeader, 0, 0);

        var dontBuyList = new CollectionView
        {
            MaximumHeightRequest = 530,
            BackgroundColor = Colors.Transparent,
            ItemTemplate = new DataTemplate(CreateDontBuyItemTemplate)
        };
        dontBuyList.SetBinding(ItemsView.ItemsSourceProperty, "DontByItem");
        dontBuyContent.Add(dontBuyList, 0, 1);

        dontBuyFrame.Content = dontBuyContent;
        columnsGrid.Add(dontBuyFrame, 2, 0);

        listsGrid.Add(columnsGrid, 0, 0);

        // Search suggestions
        var suggestionGrid = new Grid
        {
            BackgroundColor = Colors.Transparent,
            Padding = new Thickness(15, 0)
        };
        suggestionGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSuggestionVisible");

        var suggestionInnerGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            RowDefinitions = { new RowDefinition(GridLength.Auto) }
        };

        var suggestionStack = new StackLayout
        {
            Spacing = 6,
            BackgroundColor = Colors.White
        };

        var suggestionList = new ListView
        {
            SelectionMode = ListViewSelectionMode.None,
            ItemTemplate = new DataTemplate(CreateSuggestionTemplate)
        };
        suggestionList.SetBinding(ListView.ItemsSourceProperty, "SuggestionsTextSource");
        suggestionList.SetBinding(VisualElement.HeightRequestProperty, "NewRowHeight");
        suggestionStack.Children.Add(suggestionList);

        suggestionInnerGrid.Add(suggestionStack, 0, 0);

        var suggestionScroll = new ScrollView
        {
            Content = suggestionInnerGrid
        };
        suggestionGrid.Add(suggestionScroll, 0, 0);

        listsGrid.Add(suggestionGrid, 0, 0);
        contentGrid.Add(listsGrid, 0, 3);

        // Banner
        var bannerStack = new StackLayout
        {
            Spacing = 6
        };
        var bannerImage = new Image
        {
            Style = (Style)Application.Current.Resources["AddBannerSource"],
            Margin = new Thickness(10, 10, 10, 0),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        var bannerTap = new TapGestureRecognizer();
        bannerTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandBannerTap");
        bannerImage.GestureRecognizers.Add(bannerTap);
        bannerStack.Children.Add(bannerImage);
        contentGrid.Add(bannerStack, 0, 4);

        mainGrid.Add(contentGrid, 0, 0);

        // Dimmed overlay behind the popup
        var overlayGrid = new Grid
        {
            Opacity = 0.7,
            BackgroundColor = Colors.Black,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        overlayGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisiblePopUp");
        mainGrid.Add(overlayGrid, 0, 0);

        var loader = new LoaderView
        {
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        loader.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
        mainGrid.Add(loader, 0, 0);

        // Add new brand or parent popup
        var popupStack = new StackLayout
        {
            Spacing = 6,
            BackgroundColor = Colors.Transparent,
            Padding = new Thickness(13, 23)
        };
        popupStack.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
        popupStack.SetBinding(VisualElement.IsVisibleProperty, "IsVisiblePopUp");

        var closeImage = new Image
        {
            Source = "whitex",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 25
        };
        var closeTap = new TapGestureRecognizer();
        closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandClose");
        closeImage.GestureRecognizers.Add(closeTap);
        popupStack.Children.Add(closeImage);

        var popupContent = new StackLayout
        {
            Spacing = 6,
            Margin = 0,
            Padding = 0,
            Opacity = 1
        };
        popupContent.Children.Add(new Label
        {
            FontFamily = "HeadingFont",
            Padding = 25,
            Text = "Add New Brand or Parent",
            FontSize = 20,
            TextColor = Color.FromArgb("#152269")
        });

        var popupOptions = new StackLayout
        {
            Spacing = 6,
            BackgroundColor = Color.FromArgb("#F0F0F0"),
            Margin = 0,
            Padding = 0
        };
        popupOptions.Children.Add(new Label
        {
            Text = "To Buy List",
            TextColor = Color.FromArgb("#80C742"),
            Padding = 20,
            FontFamily = "HeadingFont",
            FontSize = 18
        });
        popupOptions.Children.Add(new BoxView
        {
            BackgroundColor = Colors.LightGray,
            HeightRequest = 1
        });
        popupOptions.Children.Add(new Label
        {
            Text = "To Don't Buy List",
            TextColor = Color.FromArgb("#F78B8B"),
            Padding = 20,
            FontFamily = "HeadingFont",
            FontSize = 18
        });
        popupContent.Children.Add(popupOptions);

        var popupFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 10,
            Margin = 20,
            Padding = 0,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Content = popupContent
        };
        popupStack.Children.Add(popupFrame);

        mainGrid.Add(popupStack, 0, 0);

        // Floating voice search and scanner buttons
        var floatingGrid = new Grid
        {
            RowSpacing = 10,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            Margin = new Thickness(0, 0, 10, 60),
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        floatingGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");

        var speechImage = new Image
        {
            Source = "speechtotext",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(5, 0, 10, 0),
            HeightRequest = 55
        };
        var speechTap = new TapGestureRecognizer();
        speechTap.SetBinding(TapGestureRecognizer.CommandProperty, "ListenWithNavigateCommand", BindingMode.TwoWay);
        speechImage.GestureRecognizers.Add(speechTap);
        floatingGrid.Add(speechImage, 0, 0);

        var scannerFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Style = (Style)Application.Current.Resources["FloatingButtonProperty"]
        };
        var scannerTap = new TapGestureRecognizer();
        scannerTap.SetBinding(TapGestureRecognizer.CommandProperty, "FloatingScannerCommand");
        scannerFrame.GestureRecognizers.Add(scannerTap);
        scannerFrame.Content = new Image
        {
            Style = (Style)Application.Current.Resources["FloatingScannerImageSource"]
        };
        floatingGrid.Add(scannerFrame, 0, 1);

        mainGrid.Add(floatingGrid, 0, 0);

        var parentView = new PreferredParentView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        parentView.SetBinding(VisualElement.IsVisibleProperty, "IsParentDetailsVisible");
        mainGrid.Add(parentView, 0, 0);

        var alertPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        alertPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
        mainGrid.Add(alertPopup, 0, 0);

        var voicePopup = new VoiceToSearchPopUp
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        voicePopup.SetBinding(VisualElement.IsVisibleProperty, "IsVoiceToSearchPopup");
        mainGrid.Add(voicePopup, 0, 0);

        Content = mainGrid;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // If the box held text, clearing it also fires SearchBox_TextChanged before the page
            // navigates back.
            SearchBox.Text = null;
            Shell.Current.SendBackButtonPressed();
        }
        catch (Exception ex)
        {
            SOLNERIO.Utilities.Utility.GlobalError(ex, nameof(PreferedView), nameof(TapGestureRecognizer_Tapped));
        }
    }

    private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        vm.OnTextChanged();
    }
}
