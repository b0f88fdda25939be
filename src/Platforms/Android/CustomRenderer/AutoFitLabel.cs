/*
 * Replaces the Android label renderer so that label text shrinks or grows to fit its view. The
 * base handler runs first, and then the native TextView is set to uniform auto-size and centred.
 * Any exception is passed to the app's global error handler instead of stopping rendering.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using System;
using Label = Microsoft.Maui.Controls.Label;

namespace SOLNERIO.Platforms.Android.CustomRenderer
{
    // Set Auto Fit To Label
    public class AutoFitLabel : LabelRenderer
    {
        public AutoFitLabel(Context context) : base(context)
        {



        }
        protected override void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<Label> e)
        {
            // Must run first: it creates Control, the native TextView used below.
            base.OnElementChanged(e);
            try
            {
                var view = new global::Android.Widget.TextView(this.Context) as global::Android.Views.View;
                global::Android.Widget.LinearLayout.LayoutParams layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(
               global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);
                layoutParams.SetMargins(10, 20, 30, 20);
                view.LayoutParameters = layoutParams;
                // Uniform auto-size scales the text size so the text fits the control's bounds,
                // using Android's default size range and step.
                Control.SetAutoSizeTextTypeWithDefaults(global::Android.Widget.AutoSizeTextType.Uniform);
                Control.Gravity = GravityFlags.Center;
                view.RequestLayout();
            }
            catch (Exception ex)
            {
                // Passes the class and method names, so the logged error shows where it came from.
                SOLNERIO.Utilities.Utility.GlobalError(ex, "AutoFitLabel", "OnElementChanged()");
            }
        }

    }
}
