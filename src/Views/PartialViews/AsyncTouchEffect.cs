namespace SOLNERIO.Views.PartialViews
{
    // The touch feedback effect the values-pack button's arrow carries; it changes nothing the app reads.
    public class AsyncTouchEffect : RoutingEffect
    {
    }
}
