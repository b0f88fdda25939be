/*
 * Runs a page with four single-character code boxes, Text1 to Text4. The constructor copies the
 * device id, mobile number and code onto vm and focuses Text1 once it has loaded. Typing one
 * character moves focus forward when the next box is empty. Emptying a box sends focus back one
 * box and attaches a backspace handler that clears the previous box and disables the current one.
 * Exceptions in the constructor and handlers go to Utility.GlobalError.
 */
using Microsoft.Maui.Controls;
using SOLNERIO.ViewModels;


namespace SOLNERIO.Views;

public partial class EmailVerifyView : ContentPage
{
    public EmailVerifyView(string DeviceId, string MobileNumber, string OTP)
    {
        try
        {
            InitializeComponent();
            vm.DeviceId = DeviceId;
            vm.Mobilenumber = MobileNumber;
            vm.currentOTP = OTP;
            // Focus is requested in Loaded rather than straight away, so Text1 is on the page
            // before it is asked to take focus.
            Text1.Loaded += (b, d) =>
            {
                Text1.Focus();
            };
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(EmailVerifyView));
        }
    }

    private void Text1_TextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            // Focus moves forward only when exactly one character is present and Text2 is still
            // empty. For example, typing "5" into Text1 while Text2 is blank moves focus to Text2,
            // but a filled Text2 is not jumped into.
            if (e.NewTextValue.Length == 1 && string.IsNullOrEmpty(Text2.Text))
            {
                Text2.Focus();
            }
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(Text1_TextChanged));
        }
    }
    private void Text2_TextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            if (e.NewTextValue.Length == 1 && string.IsNullOrEmpty(Text3.Text))
            {
                Text3.Focus();
            }
            if (e.NewTextValue.Length == 0)
            {
                // The backspace hook is attached only once Text2 has become empty, so a backspace
                // on Text2 clears Text1 only after that point.
                Text2.OnBackspace += Text2_OnBackspace;
                Text1.Focus();
            }
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(Text2_TextChanged));
        }
    }
    private void Text2_OnBackspace(object sender, System.EventArgs e)
    {
        try
        {
            // Clearing Text1 and disabling Text2 moves editing back one box.
            Text1.Focus();
            Text1.Text = string.Empty;
            Text2.IsEnabled = false;
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(Text2_OnBackspace));
        }
    }
    private void Text3_TextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            if (e.NewTextValue.Length == 1 && string.IsNullOrEmpty(Text4.Text))
            {
                Text4.Focus();
            }
            if (e.NewTextValue.Length == 0)
            {
                Text3.OnBackspace += Text3_OnBackspace;
                Text2.Focus();
            }
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(Text3_TextChanged));
        }
    }
    private void Text3_OnBackspace(object sender, EventArgs e)
    {
        try
        {
            Text2.Focus();
            Text2.Text = string.Empty;
            Text3.IsEnabled = false;
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex, nameof(EmailVerifyView), nameof(Text3_OnBackspace));
        }
    }
    private void Text4_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Text4 is the last box, so it has no forward move; it only steps back to Text3 when
            // emptied.
            if (e.NewTextValue.Length == 0)
            {
                Text4.OnBackspace += Text4_OnBackspace;
                Text3.Focus();
            }
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex);
        }
    }
    private void Text4_OnBackspace(object sender, EventArgs e)
    {
        try
        {
            Text3.Focus();
            Text3.Text = string.Empty;
            Text4.IsEnabled = false;
        }
        catch (Exception ex)
        {
            Utilities.Utility.GlobalError(ex);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // As in the constructor, focusing Text1 waits for its Loaded event.
        Text1.Loaded += (b, d) =>
        {
            Text1.Focus();
        };
    }
}
