/*
 * Builds the account settings page in code, binding its rows, taps and overlays to a new
 * ProfileViewModel.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;
namespace SOLNERIO.Views;
public partial class ProfileView : ContentPage
{
    public ProfileView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The loader and alert share cell 0,0 and are added last, so they draw above the settings.
    /// </summary>
    private void InitializeComponent()
    {
        Style StaticStyle(string key) => (Style)Application.Current.Resources[key];

        ColumnDefinition Star(double value) => new ColumnDefinition(new GridLength(value, GridUnitType.Star));

        Binding FromViewModel(string path) => new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProfileViewModel)));

        void AddTap(View view, BindingBase command, BindingBase parameter = null)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, command);
            if (parameter != null)
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameter);
            view.GestureRecognizers.Add(tap);
        }

        Grid SettingRow(params ColumnDefinition[] columns)
        {
            var grid = new Grid
            {
                Margin = new Thickness(20, 10, 20, 10),
                RowSpacing = 6,
                ColumnSpacing = 6
            };
            foreach (var column in columns)
                grid.ColumnDefinitions.Add(column);
            return grid;
        }

        Label HeadingLabel(string text) => new Label
        {
            Text = text,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "HeadingFont",
            BackgroundColor = Colors.Transparent,
            FontSize = 15,
            TextColor = new Color(1f, 1f, 1f, 1f),
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        Label ValueLabel(string path)
        {
            var label = new Label
            {
                TextColor = Colors.Gray,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontFamily = "HeadingFont"
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        Image ArrowImage() => new Image
        {
            Source = ImageSource.FromFile("rightarrow.png"),
            HeightRequest = 20,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.End
        };

        void AddSeparator(Grid grid, int row) => grid.Add(new BoxView { HeightRequest = 1, Color = Colors.Gray }, 0, row);

        vm = new ProfileViewModel();
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "ProfileView";
        BindingContext = vm;

        var rootGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };

        var background = new Image { Style = StaticStyle("BackgroundImageSource") };
        rootGrid.Add(background, 0, 0);

        var mainGrid = new Grid
        {
            RowSpacing = 6,
            ColumnSpacing = 6,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(80)),
                new RowDefinition(new GridLength(0.02, GridUnitType.Star)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(0.7, GridUnitType.Star)),
                new RowDefinition(GridLength.Auto)
            }
        };
        mainGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");

        // Header with help, logo, cart and user icons
        var headerGrid = new Grid
        {
            Margin = new Thickness(10, 10, 10, 0),
            RowSpacing = 6,
            ColumnSpacing = 6,
            ColumnDefinitions = { Star(0.2), Star(0.6), Star(0.2) }
        };

        var helpImage = new Image
        {
            StyleId = "Help",
            Source = ImageSource.FromFile("Help.png"),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        };
        AddTap(helpImage, new Binding("CommandHelp"));
        headerGrid.Add(helpImage, 0);

        var logoImage = new Image
        {
            Style = StaticStyle("SelnotoLogo"),
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            MinimumHeightRequest = 40
        };
        AddTap(logoImage, new Binding("CMDHome"));
        headerGrid.Add(logoImage, 1);

        var iconStack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        var cartImage = new Image
        {
            Source = ImageSource.FromFile("cart"),
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(5, 0),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        AddTap(cartImage, new Binding("CommandCart"));
        iconStack.Add(cartImage);
        iconStack.Add(new Image
        {
            Source = ImageSource.FromFile("usericon.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 30
        });
        headerGrid.Add(iconStack, 2);
        mainGrid.Add(headerGrid, 0, 0);

        // Title with back button
        var titleGrid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
        var backImage = new Image
        {
            Source = ImageSource.FromFile("GoBackArrow"),
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        AddTap(backImage, new Binding("CMDBackButton"));
        titleGrid.Add(backImage);
        titleGrid.Add(new Label
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Text = "Account Settings",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = StaticStyle("HeadingColor")
        });
        mainGrid.Add(titleGrid, 0, 2);

        // Settings list
        var settingsFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(10, 0),
            Style = StaticStyle("CommonFrameBackground"),
            HasShadow = false,
            VerticalOptions = LayoutOptions.Start,
            CornerRadius = 20,
            Padding = new Thickness(0, 15, 0, 10)
        };
        var frameStack = new StackLayout
        {
            Margin = new Thickness(0),
            Spacing = 6,
            Padding = new Thickness(0)
        };
        var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
        var scrollStack = new StackLayout { Spacing = 6, BackgroundColor = Colors.Transparent };
        Grid.SetRow(scrollStack, 0);

        var settingsGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };
        for (int i = 0; i < 26; i++)
            settingsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var emailRow = SettingRow(new ColumnDefinition(GridLength.Auto), Star(0.8), Star(0.05));
        emailRow.Add(HeadingLabel("Email"), 0);
        var emailValue = ValueLabel("UserEmail");
        emailValue.LineBreakMode = LineBreakMode.MiddleTruncation;
        emailRow.Add(emailValue, 1);
        emailRow.Add(ArrowImage(), 2);
        settingsGrid.Add(emailRow, 0, 0);
        AddSeparator(settingsGrid, 1);

        var mobileRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        mobileRow.Add(HeadingLabel("Mobile"), 0);
        mobileRow.Add(ValueLabel("MobileNumber"), 1);
        mobileRow.Add(ArrowImage(), 2);
        settingsGrid.Add(mobileRow, 0, 2);
        AddSeparator(settingsGrid, 3);

        var valuesRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        AddTap(valuesRow, new Binding("CommandReEditValuePack"), new Binding("ValuesItemSource"));
        valuesRow.Add(HeadingLabel("Values Packs"), 0);
        valuesRow.Add(ArrowImage(), 2);
        var valuesList = new StackLayout { Spacing = 6, IsVisible = false };
        valuesList.SetBinding(BindableLayout.ItemsSourceProperty, "ValuesItemSource");
        BindableLayout.SetItemTemplate(valuesList, new DataTemplate(CreateValuesPackTemplate));
        valuesRow.Add(valuesList);
        settingsGrid.Add(valuesRow, 0, 4);
        AddSeparator(settingsGrid, 5);

        var favouritesRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        AddTap(favouritesRow, new Binding("CommandReEditFavouriteStore"), new Binding("FavouriteItemSource"));
        favouritesRow.Add(HeadingLabel("Favorites Stores"), 0);
        favouritesRow.Add(ArrowImage(), 2);
        var favouritesList = new StackLayout { Spacing = 6, IsVisible = false };
        favouritesList.SetBinding(BindableLayout.ItemsSourceProperty, "FavouriteItemSource");
        BindableLayout.SetItemTemplate(favouritesList, new DataTemplate(CreateFavouriteStoreTemplate));
        favouritesRow.Add(favouritesList);
        settingsGrid.Add(favouritesRow, 0, 6);
        AddSeparator(settingsGrid, 7);

        var zipRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        zipRow.Add(HeadingLabel("Zip Code"), 0);
        zipRow.Add(ValueLabel("ZipCode"), 1);
        zipRow.Add(ArrowImage(), 2);
        settingsGrid.Add(zipRow, 0, 8);
        AddSeparator(settingsGrid, 9);

        var birthYearRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        birthYearRow.Add(HeadingLabel("Birth Year"), 0);
        birthYearRow.Add(ValueLabel("BirthYear"), 1);
        settingsGrid.Add(birthYearRow, 0, 10);
        AddSeparator(settingsGrid, 11);

        var genderRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        genderRow.Add(HeadingLabel("Gender"), 0);
        genderRow.Add(ValueLabel("Gender"), 1);
        settingsGrid.Add(genderRow, 0, 12);
        AddSeparator(settingsGrid, 13);

        var restoreRow = SettingRow(Star(0.95), Star(0.05));
        AddTap(restoreRow, new Binding("CommandRestoreSubscription"));
        restoreRow.Add(HeadingLabel("Restore Subscription"), 0);
        restoreRow.Add(ArrowImage(), 1);
        settingsGrid.Add(restoreRow, 0, 14);
        AddSeparator(settingsGrid, 15);

        var privacyRow = SettingRow(Star(0.95), Star(0.05));
        AddTap(privacyRow, FromViewModel("CommandPrivacyPolicy"));
        privacyRow.Add(HeadingLabel("Privacy Policy"), 0);
        privacyRow.Add(ArrowImage(), 1);
        settingsGrid.Add(privacyRow, 0, 16);
        AddSeparator(settingsGrid, 17);

        var deleteRow = SettingRow(Star(0.95), Star(0.05));
        AddTap(deleteRow, FromViewModel("CommandDeleteAccount"));
        deleteRow.Add(HeadingLabel("Delete Account"), 0);
        deleteRow.Add(ArrowImage(), 1);
        settingsGrid.Add(deleteRow, 0, 18);
        AddSeparator(settingsGrid, 19);

        var contactRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        AddTap(contactRow, FromViewModel("CommandContactSelnoto"));
        contactRow.Add(HeadingLabel("Contact Selnoto"), 0);
        contactRow.Add(ArrowImage(), 2);
        settingsGrid.Add(contactRow, 0, 20);
        AddSeparator(settingsGrid, 21);

        var rewardsRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        rewardsRow.Add(HeadingLabel("V Rewards"), 0);
        rewardsRow.Add(new Label
        {
            Text = "Coming Soon",
            TextColor = Colors.Gray,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            FontAttributes = FontAttributes.Italic
        }, 1);
        settingsGrid.Add(rewardsRow, 0, 22);
        AddSeparator(settingsGrid, 23);

        var versionRow = SettingRow(Star(0.4), Star(0.55), Star(0.05));
        versionRow.Add(HeadingLabel("App version"), 0);
        var versionValue = new Label
        {
            TextColor = Colors.Gray,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            FontAttributes = FontAttributes.Italic
        };
        versionValue.SetBinding(Label.TextProperty, "AppVersion");
        versionRow.Add(versionValue, 1);
        settingsGrid.Add(versionRow, 0, 24);

        scrollStack.Add(settingsGrid);
        scrollView.Content = scrollStack;
        frameStack.Add(scrollView);
        settingsFrame.Content = frameStack;
        mainGrid.Add(settingsFrame, 0, 3);

        // Banner
        var bannerStack = new StackLayout
        {
            Margin = new Thickness(10, 0, 10, 10),
            Spacing = 6
        };
        var bannerImage = new Image
        {
            Style = StaticStyle("AddBannerSource"),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        AddTap(bannerImage, new Binding("CommandBannerTap"));
        bannerStack.Add(bannerImage);
        mainGrid.Add(bannerStack, 0, 4);

        rootGrid.Add(mainGrid, 0, 0);

        var loader = new LoaderView
        {
            IsEnabled = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        loader.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
        rootGrid.Add(loader, 0, 0);

        var alertPopup = new AlertViewOkPopup
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsEnabled = true,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        alertPopup.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOkPop");
        rootGrid.Add(alertPopup, 0, 0);

        Content = rootGrid;
    }
}
