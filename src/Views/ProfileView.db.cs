/*
 * A MAUI content page that builds its layout on construction.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Views;

public partial class ProfileView : ContentPage
{
	public ProfileView()
	{
		// Named page elements stay unset until this call runs.
		InitializeComponent();
	}

	private sealed partial class db
	{
		public db()
		{
		}
	}
}
