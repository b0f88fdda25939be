/*
 * Declares subclasses of Editor, Picker and Label that add no members of their own, and an Entry
 * behavior that exposes a read-only bindable IsValid flag and listens to the entry's Focused event
 * while it is attached.
 */
using System.Runtime.CompilerServices;
using SOLNERIO.Helper;
using SOLNERIO.ViewModels;

namespace SOLNERIO.CustomControls
{
    public class BorderlessEditor : Editor
    {
    }

    public class BorderlessPicker : Picker
    {

    }

    public class EntryFocesBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Created read-only: only code holding this private key can change IsValid, whose value
        /// starts as false.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
      BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(EntryFocesBehavior), default(bool));

        private static readonly BindableProperty IsValidProperty =
            IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.Focused += HandleFocusChanged;
        }

        /// <summary>
        /// Removes the same handler added in OnAttachedTo, so a detached behavior no longer
        /// receives the entry's focus events.
        /// </summary>
        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Focused -= HandleFocusChanged;
        }

        async void HandleFocusChanged(object sender, FocusEventArgs e)
        {
        }
    }

    public class LableFontSize : Label { }
}
