// Stand-in for the MAUI Compatibility Android renderer base the app's AutoFitLabel derives from (nothing registers it; nothing is drawn).
namespace Microsoft.Maui.Controls.Platform
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public class LabelRenderer : global::Android.Views.View
    {
        public LabelRenderer(global::Android.Content.Context context) : base(context) => Control = new(context);
        public global::Android.Widget.TextView Control { get; }

        protected virtual void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<Label> e) { }
    }
}
