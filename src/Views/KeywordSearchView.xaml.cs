/*
 * A MAUI search page whose constructors put a product name into the view model's search text and
 * start either a keyword search or a company-filtered lookup. Each constructor wraps its work so
 * exceptions go to Utility.GlobalError. The view model VM holds the shared state: the search text,
 * the voice flags, the selected store and a list of open swipe rows. On appearing, the page
 * reloads the saved store selection and, when a preference flag is set, reruns the current search
 * once before clearing the flag.
 */
using CommunityToolkit.Maui.Media;
using Mopups.Pages;
using Mopups.Services;
using SOLNERIO.Models;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

public partial class KeywordSearchView : ContentPage
{
	private ISpeechToText speechToText;
	public KeywordSearchView()
	{
		
		try
		{
			InitializeComponent();
			// Focus waits for the Loaded event, so the entry is already in the visual tree when it
			// is focused.
			SearchBoxEntry.Loaded += (b, d) =>
			{
				SearchBoxEntry.Focus();
			}; ;
			string data = VM.SearchText;
			// A search runs only for non-empty text, and it runs on a background task, so the
			// constructor returns without waiting for results.
			if (data is not null && !string.IsNullOrEmpty(data))
				Task.Run(async () =>
				{
					await VM.ManageSearchCommand(data, string.Empty);
				});

		}
		
		catch (Exception e)
		{
			Utility.GlobalError(e ,"KeywordSearchView", "KeywordSearchView");
		}
	}
	public KeywordSearchView(string Productname)
	{
		
		try
		{
			InitializeComponent();
			SearchBoxEntry.Loaded += (b, d) =>
			{
				SearchBoxEntry.Focus();
			}; ;
			VM.IsVoiceToSearchPopup = false;
			Task.Delay(2000);
			VM.SearchText = Productname;
			// Company filter mode 1 is applied before the company search API is called with the
			// same name; that call is not awaited.
			VM.ManageCompanyFilters(1);
			VM.ManageFilterCompanySearchAPI(Productname).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			Utility.GlobalError(e, "KeywordSearchView", "KeywordSearchView");
		}
	}
	public string RecognitionResult { get; set; }
	public string RecognitionText { get; set; }
	public string Recognition { get; set; }
	CancellationTokenSource tokenSource = new CancellationTokenSource();

	public KeywordSearchView(string ProductName , bool IsSpeek)
	{
		try
		{
			InitializeComponent();
			VM.SpeekIsOn = IsSpeek;
			VM.IsVoiceToSearchPopup = false;
			VM.SearchText = ProductName;
			// The caret goes after the preset text; for example, "milk" gives position 4.
			SearchBoxEntry.CursorPosition = VM.SearchText.Length;
			VM.ManageSearchCommand(ProductName, string.Empty).ConfigureAwait(true);
		}
		catch (Exception e)
		{
			Utility.GlobalError(e, "KeywordSearchView", "KeywordSearchView");
		}
	}
	public KeywordSearchView(string ProductName, bool IsSpeek , string type)
	{
		try
		{
			InitializeComponent();
			VM.IsVoiceToSearchPopup = false;
			VM.SearchText = ProductName;
			SearchBoxEntry.CursorPosition = VM.SearchText.Length;
			VM.ManageSearchCommand(ProductName, type).ConfigureAwait(true);
			VM.SpeekIsOn = IsSpeek;
			Task.Delay(2000);
		}
		catch (Exception e)
		{
			Utility.GlobalError(e, "KeywordSearchView", "KeywordSearchView");
		}
	}
	protected async override void OnAppearing()
	{
		try
		{
			base.OnAppearing();
			try
			{

				SearchBoxEntry.Loaded += (b, d) =>
				{
					SearchBoxEntry.Focus();
				}; ;
				// The store selection is read again on every appearance and is an empty string if
				// it was never saved.
				VM.SelectStore = Preferences.Get("StoreSelection", string.Empty);
				if (Preferences.Get("IsPreferredStatusChange", false))
				{
					string text = VM.SearchText;
					// The flag is cleared only after a search on non-empty text finishes; with
					// empty text it stays set for the next appearance.
					if (text is not null && !string.IsNullOrEmpty(text))
					{
						await VM.ManageSearchCommand(text, string.Empty);
						Preferences.Set("IsPreferredStatusChange", false);
					}

				}
			}
			catch (Exception e)
			{
				Utility.GlobalError(e);
			}
		}
		catch (Exception e)
		{
			Utility.GlobalError(e);
		}
	}
	private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
	{
		try
		{
			// When one swipe row is recorded as open, a new swipe closes and forgets it, so only
			// one row is revealed at a time.
			if (VM.swipeViews.Count == 1)
			{
				VM.swipeViews[0].Close();
				VM.swipeViews.Remove(VM.swipeViews[0]);
			}
		}
		catch (Exception exc)
		{
			Utility.GlobalError(exc);
		}
	}

	private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
	{
		try
		{
			SwipeView v = (SwipeView)sender;
			// Each finished swipe records its view, and SwipeStarted later closes it.
			VM.swipeViews.Add(v);
		}
		catch (Exception exc)
		{
			Utility.GlobalError(exc);
		}

	}

	private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		try
		{
			var clickElement = e.SelectedItem;
			if (clickElement is null)
			{
				return;
			}
			
			var listView = (ListView)sender;
			// The selection is reset so the same row can be tapped again; the null check above
			// ignores the event this reset raises.
			listView.SelectedItem = null;
		}
		catch (Exception x)
		{
			Utility.GlobalError(x);
		}
	}

	private void SearchBoxEntry_Unfocused(object sender, FocusEventArgs e)
	{
		Utility.HideKeyboard();
	}

	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		// Tapping opens a new scanner page through the view model's navigation.
		DashboatdScannerView per = new DashboatdScannerView();
		await VM.PushAsync(per);
	}

	private void EntryFocesBehavior_Tapped(object sender, TappedEventArgs e)
	{
		SearchBoxEntry.Loaded += (b, d) =>
		{
			SearchBoxEntry.Focus();
		}; ;
	}
}
