/*
 * Builds in code a page where value packs are dragged from a two-column list into three ranked
 * slots, with visibility, drops, taps and overlays all bound to a ValuesPackVM set as binding
 * context.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.Views;

public partial class ValuesPackView : ContentPage
{
    ValuesPackVM vm;
    CollectionView EventsCollection;

    static readonly Color GoldColor = Color.FromArgb("#DDAF48");
    static readonly Color PlaceholderColor = Color.FromArgb("#545F91");
    static readonly Color ListBackgroundColor = Color.FromArgb("#000A3A");

    public ValuesPackView()
	{
		InitializeComponent();
	}

	void InitializeComponent()
	{
		vm = new ValuesPackVM();
		NavigationPage.SetHasNavigationBar(this, false);
		Title = "ValuesPackView";
		BindingContext = vm;

		var rootGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Star) }
		};

		var mainGrid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };
		mainGrid.SetBinding(VisualElement.IsEnabledProperty, "DisableMainGrid");
		mainGrid.Add(new Image { Style = FindStyle("BackgroundImageSource") }, 0, 0);

		var contentGrid = new Grid
		{
			RowSpacing = 0,
			RowDefinitions =
			{
				new RowDefinition(new GridLength(80)),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(Stars(0.5)),
				new RowDefinition(new GridLength(80)),
				new RowDefinition(GridLength.Auto)
			}
		};

		// Header: help, logo, cart and user icons
		var headerGrid = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			Margin = new Thickness(10, 10, 10, 0),
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.2)),
				new ColumnDefinition(Stars(0.6)),
				new ColumnDefinition(Stars(0.2))
			}
		};

		var helpTap = new TapGestureRecognizer();
		helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandHelp");
		headerGrid.Add(new Image
		{
			Source = ImageSource.FromFile("Help.png"),
			HorizontalOptions = LayoutOptions.StartAndExpand,
			VerticalOptions = LayoutOptions.StartAndExpand,
			HeightRequest = 30,
			GestureRecognizers = { helpTap }
		}, 0, 0);

		headerGrid.Add(new Image
		{
			Style = FindStyle("SelnotoLogo"),
			VerticalOptions = LayoutOptions.StartAndExpand,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			MinimumHeightRequest = 40
		}, 1, 0);

		var registerTap = new TapGestureRecognizer();
		registerTap.SetBinding(TapGestureRecognizer.CommandProperty, "CMDRegister");
		var headerIcons = new StackLayout
		{
			Spacing = 6,
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.EndAndExpand,
			Children =
			{
				new Image
				{
					Source = ImageSource.FromFile("cart"),
					HeightRequest = 30,
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(5, 0),
					VerticalOptions = LayoutOptions.StartAndExpand
				},
				new Image
				{
					Source = ImageSource.FromFile("usericon.png"),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.StartAndExpand,
					HeightRequest = 30,
					GestureRecognizers = { registerTap }
				}
			}
		};
		headerGrid.Add(headerIcons, 2, 0);
		contentGrid.Add(headerGrid, 0, 0);

		// Ranked value pack slots
		var choicesGrid = new Grid
		{
			RowSpacing = 10,
			Margin = new Thickness(30, 10, 30, 10),
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			}
		};

		// First slot
		var firstRow = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.39)),
				new ColumnDefinition(Stars(0.01)),
				new ColumnDefinition(Stars(0.6))
			}
		};

		var firstRankGrid = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 0,
			BackgroundColor = Colors.Transparent,
			Margin = new Thickness(0, 0, 10, 0),
			Padding = new Thickness(10),
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.8)),
				new ColumnDefinition(Stars(0.2))
			}
		};
		firstRankGrid.Add(new Label
		{
			Text = "1st",
			TextColor = Colors.White,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.End,
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Padding = new Thickness(0),
			Margin = new Thickness(0)
		}, 0, 0);
		firstRow.Add(firstRankGrid, 0, 0);

		var firstDrop = new DropGestureRecognizer { AllowDrop = true };
		firstDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "FirstDropOverCommand");
		var firstDrag = new DragGestureRecognizer { CanDrag = true };
		firstDrag.SetBinding(DragGestureRecognizer.DragStartingCommandProperty, "DragFirstStartingCommand");

		var firstChoiceLabel = new Label
		{
			TextColor = Colors.White,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
		};
		firstChoiceLabel.SetBinding(Label.TextProperty, "FirstChoice");
		var firstIdLabel = new Label { IsVisible = false };
		firstIdLabel.SetBinding(Label.TextProperty, "FirstId");

		var firstChoiceFrame = new Frame
		{
			Style = FindStyle("MyPantryFrameBackground"),
			Padding = new Thickness(10),
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			GestureRecognizers = { firstDrop, firstDrag },
			Content = new StackLayout
			{
				Spacing = 6,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				BackgroundColor = Colors.Transparent,
				Children = { firstChoiceLabel, firstIdLabel }
			}
		};

		var firstChoiceBorder = new Frame
		{
			BorderColor = Colors.Transparent,
			Padding = new Thickness(2),
			BackgroundColor = GoldColor,
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			Content = firstChoiceFrame
		};
		firstChoiceBorder.SetBinding(VisualElement.IsVisibleProperty, "IsFirstChoiceVisible");

		var firstPlaceholderDrop = new DropGestureRecognizer();
		firstPlaceholderDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "FirstDropOverCommand");
		var firstPlaceholder = new StackLayout
		{
			Spacing = 6,
			VerticalOptions = LayoutOptions.FillAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			GestureRecognizers = { firstPlaceholderDrop },
			Children =
			{
				new Label
				{
					Text = "--Mandatory--",
					FontFamily = "RegularFont",
					VerticalOptions = LayoutOptions.CenterAndExpand,
					TextColor = PlaceholderColor,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				}
			}
		};
		Grid.SetColumn(firstPlaceholder, 2);
		firstPlaceholder.SetBinding(VisualElement.IsVisibleProperty, "IsFirstOptionalVisible");

		var firstSlot = new StackLayout
		{
			Spacing = 6,
			Children = { firstChoiceBorder, firstPlaceholder }
		};
		firstRow.Add(firstSlot, 2, 0);
		choicesGrid.Add(firstRow, 0, 0);

		// Second slot
		var secondRow = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			Padding = new Thickness(0),
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.39)),
				new ColumnDefinition(Stars(0.01)),
				new ColumnDefinition(Stars(0.6))
			}
		};

		var secondRankGrid = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			BackgroundColor = Colors.Transparent,
			Margin = new Thickness(0, 0, 10, 0),
			Padding = new Thickness(10),
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.8)),
				new ColumnDefinition(Stars(0.2))
			}
		};
		secondRankGrid.Add(new Label
		{
			Text = "2nd",
			TextColor = Colors.White,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.End,
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Padding = new Thickness(0),
			Margin = new Thickness(0)
		}, 0, 0);
		secondRow.Add(secondRankGrid, 0, 0);

		var secondDrop = new DropGestureRecognizer();
		secondDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "SecondDropOverCommand");
		var secondDrag = new DragGestureRecognizer();
		secondDrag.SetBinding(DragGestureRecognizer.DragStartingCommandProperty, "DragSecondStartingCommand");

		var secondChoiceLabel = new Label
		{
			TextColor = Colors.White,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
		};
		secondChoiceLabel.SetBinding(Label.TextProperty, "SecondChoice");
		var secondIdLabel = new Label { IsVisible = false };
		secondIdLabel.SetBinding(Label.TextProperty, "SecondId");

		var secondChoiceFrame = new Frame
		{
			Style = FindStyle("MyPantryFrameBackground"),
			Padding = new Thickness(10),
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			GestureRecognizers = { secondDrop, secondDrag },
			Content = new StackLayout
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				BackgroundColor = Colors.Transparent,
				Children = { secondChoiceLabel, secondIdLabel }
			}
		};

		var secondChoiceBorder = new Frame
		{
			BorderColor = Colors.Transparent,
			Padding = new Thickness(2),
			BackgroundColor = GoldColor,
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			Content = secondChoiceFrame
		};
		secondChoiceBorder.SetBinding(VisualElement.IsVisibleProperty, "IsSecondChoiceVisible");
		secondRow.Add(secondChoiceBorder, 2, 0);

		var secondPlaceholderDrop = new DropGestureRecognizer();
		secondPlaceholderDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "SecondDropOverCommand");
		var secondPlaceholder = new StackLayout
		{
			Spacing = 6,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			GestureRecognizers = { secondPlaceholderDrop },
			Children =
			{
				new Label
				{
					Text = "--Optional--",
					FontFamily = "RegularFont",
					VerticalOptions = LayoutOptions.CenterAndExpand,
					TextColor = PlaceholderColor,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				}
			}
		};
		secondPlaceholder.SetBinding(VisualElement.IsVisibleProperty, "IsSecondOptionalVisible");
		secondRow.Add(secondPlaceholder, 2, 0);
		choicesGrid.Add(secondRow, 0, 1);

		// Third slot
		var thirdRow = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			Padding = new Thickness(0),
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.39)),
				new ColumnDefinition(Stars(0.01)),
				new ColumnDefinition(Stars(0.6))
			}
		};

		var thirdRankGrid = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			BackgroundColor = Colors.Transparent,
			Margin = new Thickness(0, 0, 10, 0),
			Padding = new Thickness(10),
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			ColumnDefinitions =
			{
				new ColumnDefinition(Stars(0.8)),
				new ColumnDefinition(Stars(0.2))
			}
		};
		thirdRankGrid.Add(new Label
		{
			Text = "3rd",
			TextColor = Colors.White,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.End,
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Padding = new Thickness(0),
			Margin = new Thickness(0)
		}, 0, 0);
		thirdRow.Add(thirdRankGrid, 0, 0);

		var thirdDrop = new DropGestureRecognizer();
		thirdDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "ThirdDropOverCommand");
		var thirdDrag = new DragGestureRecognizer();
		thirdDrag.SetBinding(DragGestureRecognizer.DragStartingCommandProperty, "DragThirdStartingCommand");

		var thirdChoiceLabel = new Label
		{
			TextColor = Colors.White,
			FontFamily = "RegularFont",
			HorizontalTextAlignment = TextAlignment.Center,
			FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
		};
		thirdChoiceLabel.SetBinding(Label.TextProperty, "ThirdChoice");
		var thirdIdLabel = new Label { IsVisible = false };
		thirdIdLabel.SetBinding(Label.TextProperty, "ThirdId");

		var thirdChoiceFrame = new Frame
		{
			Style = FindStyle("MyPantryFrameBackground"),
			Padding = new Thickness(10),
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			GestureRecognizers = { thirdDrop, thirdDrag },
			Content = new StackLayout
			{
				Spacing = 6,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				BackgroundColor = Colors.Transparent,
				Children = { thirdChoiceLabel, thirdIdLabel }
			}
		};

		var thirdChoiceBorder = new Frame
		{
			BorderColor = Colors.Transparent,
			Padding = new Thickness(2),
			BackgroundColor = GoldColor,
			Margin = new Thickness(0),
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			CornerRadius = 20,
			Content = thirdChoiceFrame
		};
		thirdChoiceBorder.SetBinding(VisualElement.IsVisibleProperty, "IsThirdChoiceVisible");
		thirdRow.Add(thirdChoiceBorder, 2, 0);

		var thirdPlaceholderDrop = new DropGestureRecognizer();
		thirdPlaceholderDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "ThirdDropOverCommand");
		var thirdPlaceholder = new StackLayout
		{
			Spacing = 6,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			GestureRecognizers = { thirdPlaceholderDrop },
			Children =
			{
				new Label
				{
					Text = "--Optional--",
					FontFamily = "RegularFont",
					TextColor = PlaceholderColor,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				}
			}
		};
		thirdPlaceholder.SetBinding(VisualElement.IsVisibleProperty, "IsThirdOptionalVisible");
		thirdRow.Add(thirdPlaceholder, 2, 0);
		choicesGrid.Add(thirdRow, 0, 2);

		choicesGrid.Add(new Label
		{
			Text = "*Please choose at least one value pack.",
			TextColor = Colors.Red,
			FontAttributes = FontAttributes.Bold,
			VerticalOptions = LayoutOptions.EndAndExpand,
			HorizontalOptions = LayoutOptions.CenterAndExpand
		}, 0, 3);
		contentGrid.Add(choicesGrid, 0, 1);

		// Available value packs
		var listDrop = new DropGestureRecognizer();
		listDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, "ListDropOverCommand");
		var listGrid = new Grid
		{
			RowSpacing = 6,
			ColumnSpacing = 6,
			Padding = new Thickness(10),
			RowDefinitions =
			{
				new RowDefinition(Stars(0.12)),
				new RowDefinition(Stars(0.18)),
				new RowDefinition(Stars(0.73))
			},
			GestureRecognizers = { listDrop }
		};

		listGrid.Add(new Image
		{
			Source = ImageSource.FromFile("arrowiconyellow"),
			Margin = new Thickness(0),
			HeightRequest = 40,
			Aspect = Aspect.AspectFit,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand
		}, 0, 0);

		listGrid.Add(new StackLayout
		{
			Margin = new Thickness(10),
			Padding = new Thickness(0),
			Orientation = StackOrientation.Vertical,
			Spacing = 5,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			Children =
			{
				new Label
				{
					Text = "Drag & Drop Your Values Packs:",
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					TextColor = GoldColor,
					HorizontalTextAlignment = TextAlignment.End
				},
				new Label
				{
					Text = "press-and-hold to activate",
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = GoldColor,
					HorizontalTextAlignment = TextAlignment.Center
				}
			}
		}, 0, 1);

		EventsCollection = new CollectionView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			EmptyView = new Label
			{
				Text = "No Suggestions",
				VerticalOptions = LayoutOptions.CenterAndExpand
			},
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				HorizontalItemSpacing = 2,
				Span = 2
			},
			ItemTemplate = new DataTemplate(LoadValuesPackTemplate)
		};
		EventsCollection.SetBinding(ItemsView.ItemsSourceProperty, "ChooseValuesPack");
		listGrid.Add(EventsCollection, 0, 2);

		var listFrame = new Frame
		{
			BorderColor = Colors.Transparent,
			BackgroundColor = ListBackgroundColor,
			Margin = new Thickness(10, 0),
			Padding = new Thickness(0),
			CornerRadius = 20,
			HasShadow = false,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			Content = listGrid
		};
		contentGrid.Add(listFrame, 0, 2);

		// Favorite stores button
		var favoriteStoresTap = new TapGestureRecognizer();
		favoriteStoresTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandFavoriteStores");
		var favoriteStoresFrame = new Frame
		{
			BorderColor = Colors.Transparent,
			Margin = new Thickness(35, 10, 35, 10),
			Padding = new Thickness(10),
			VerticalOptions = LayoutOptions.EndAndExpand,
			CornerRadius = 20,
			GestureRecognizers = { favoriteStoresTap },
			Content = new StackLayout
			{
				Spacing = 6,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children =
				{
					new Label
					{
						FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
						Text = "Select Favorite Stores",
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
						Style = FindStyle("ButtonTextProperty")
					},
					new Image
					{
						Margin = new Thickness(5, 5, 0, 0),
						Source = ImageSource.FromFile("whitearrow"),
						HeightRequest = 25
					}
				}
			}
		};
		favoriteStoresFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
		contentGrid.Add(favoriteStoresFrame, 0, 3);

		// Banner
		var bannerTap = new TapGestureRecognizer();
		bannerTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandBannerTap");
		contentGrid.Add(new StackLayout
		{
			Spacing = 6,
			Margin = new Thickness(10, 0, 10, 10),
			Children =
			{
				new Image
				{
					Style = FindStyle("AddBannerSource"),
					VerticalOptions = LayoutOptions.EndAndExpand,
					GestureRecognizers = { bannerTap }
				}
			}
		}, 0, 4);

		mainGrid.Add(contentGrid, 0, 0);
		rootGrid.Add(mainGrid, 0, 0);

		var loader = new LoaderView
		{
			IsEnabled = true,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		loader.SetBinding(VisualElement.IsVisibleProperty, "IsLoader");
		rootGrid.Add(loader, 0, 0);

		var alert = new AlertViewOkPopup
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			IsEnabled = true,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		alert.SetBinding(VisualElement.IsVisibleProperty, "IsAlertOk");
		rootGrid.Add(alert, 0, 0);

		Content = rootGrid;
	}

	static GridLength Stars(double value)
	{
		return new GridLength(value, GridUnitType.Star);
	}

	static Style FindStyle(string key)
	{
		// Yields null when no application exists, the key is missing or the resource isn't a
		// Style.
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
			return value as Style;
		return null;
	}
}
