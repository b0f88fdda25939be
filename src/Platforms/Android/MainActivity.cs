/*
 * Android main activity for the app. On creation it asks for camera permission if not yet granted,
 * and the answer returns through OnRequestPermissionsResult under the same request code. If
 * permission is denied, a MAUI alert offers to open the app settings. The base context is wrapped
 * in a configuration with font scale fixed at 1, so the device font-size setting does not change
 * layouts. Pressing back shows a native yes/no dialog from AlertAsync, which turns the button
 * callbacks into an awaitable Task; choosing yes closes the app.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Microsoft.Maui.Devices;
using SOLNERIO.Views;

namespace SOLNERIO
{
    /// <summary>
    /// Initialize the Activity.
    /// Main entry point of the application.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation |
                               ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize |
                               ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Links the request made in OnCreate to its result callback; results with any other code
        /// go to the base handler.
        /// </summary>
        private const int CAMERA_PERMISSION_REQUEST_CODE = 100;

        /// <summary>
        /// Requests camera permission when the activity is created
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Request camera permission
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) != (int)Permission.Granted)
            {
                // The request does not block; the user's answer arrives later in
                // OnRequestPermissionsResult with code 100.
                ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.Camera },
                    CAMERA_PERMISSION_REQUEST_CODE);
            }
        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == CAMERA_PERMISSION_REQUEST_CODE)
            {
                // Only one permission is requested, so index 0 is the camera; an empty result
                // array, as when the request is interrupted, is handled as a denial.
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    // Permission granted
                }
                else
                {
                    // Permission denied
                    if (await Microsoft.Maui.Controls.Application.Current!.MainPage!.DisplayAlert("Alert",
                            "Permission to access the camera is required for the Veebs scan function. Would you like to provide camera permission?",
                            "Yes", "No"))
                    {
                        // Opens this app's system settings page, where the user can grant camera
                        // access by hand.
                        Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                    }
                }
            }
            else
            {
                // Results for other request codes are passed on so those requests still complete
                // normally.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        protected override void AttachBaseContext(Context? @base)
        {
            var overrideConfiguration = new Configuration();
            overrideConfiguration = new Configuration(@base?.Resources?.Configuration!);
            overrideConfiguration.SetToDefaults();
            // Dont't affect by font Scale of device
            overrideConfiguration.FontScale = 1f;
            // CreateConfigurationContext returns a new context that uses the override
            // configuration; if @base is null, null is passed to the base method.
            var context = @base?.CreateConfigurationContext(overrideConfiguration);
            base.AttachBaseContext(context);
        }

        /// <summary>
        /// Display alert on pressing back button in android device
        /// </summary>
        public override void OnBackPressed()
        {
            // Ask user to exit the app or not
            RunOnUiThread(async () =>
            {
                try
                {
                    // The await resumes only once a dialog button sets the task's result.
                    if (await AlertAsync(this, "Veebs", "Do you want to close this app?", "Yes", "No"))
                    {
                        // Finishes this activity and every activity below it in the same task, so
                        // the app exits instead of going back.
                        ActivityCompat.FinishAffinity(this);
                    }
                }
                catch (Exception ex)
                {
                    // The lambda is async void, so an exception not caught here would not reach
                    // any caller.
                    Utilities.Utility.GlobalError(ex, nameof(MainActivity), nameof(OnBackPressed));
                }
            });
        }

        /// <summary>
        /// This function displays native alert on the device
        /// </summary>
        /// <param name="context">Device context</param>
        /// <param name="title">Alrrt title</param>
        /// <param name="message">Message for the alert</param>
        /// <param name="positiveButton">Positive button text</param>
        /// <param name="negativeButton">Negative button text</param>
        /// <returns>Boolean</returns>
        public Task<bool> AlertAsync(Context context, string title, string message, string positiveButton,
            string negativeButton)
        {
            // Completed by whichever button is pressed; if the dialog is dismissed without a
            // button, the task stays pending.
            var tcs = new TaskCompletionSource<bool>();

            using (var builder = new AlertDialog.Builder(context))
            {
                builder
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(positiveButton, (s, args) => { tcs.TrySetResult(true); })
                    .SetNegativeButton(negativeButton, (s, args) => { tcs.TrySetResult(false); })
                    .Show();
            }

            // Returns at once: true for the positive button, false for the negative one.
            return tcs.Task;
        }
    }
}
