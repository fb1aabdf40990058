/*
 * Base for entry validators. Subclasses supply Validate, and the behavior runs it on attach, on
 * every text change and whenever the entry's binding context changes, writing the result to
 * IsValid. IsValid is OneWayToSource, so it only pushes into the bound view model property.
 * Copying the entry's binding context is what lets that binding resolve, since a behavior does not
 * inherit it.
 */
using System;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Behaviors
{
    /// <summary>
    /// Checks an entry's text as it is typed and hands the result to IsValid (bound to the entry's
    /// view model, whose binding context the behavior follows).
    /// </summary>
    public abstract class EntryBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryBehavior), false, BindingMode.OneWayToSource);

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        protected abstract bool Validate(string text);

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            BindingContext = entry.BindingContext;
            entry.BindingContextChanged += onBindingContextChanged;
            entry.TextChanged += onTextChanged;
            // Validates at once so the view model gets a value before anything is typed.
            // entry.Text may be null here, so Validate must accept null.
            IsValid = Validate(entry.Text);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            // Unhooked on detach so the entry keeps no reference to the behavior afterwards.
            entry.BindingContextChanged -= onBindingContextChanged;
            entry.TextChanged -= onTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void onBindingContextChanged(object sender, EventArgs e)
        {
            var entry = (Entry)sender;
            BindingContext = entry.BindingContext;
            // Revalidated so the new view model receives the current state too.
            IsValid = Validate(entry.Text);
        }

        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = Validate(e.NewTextValue);
        }
    }
}
