/*
 * Frame with four bindable corner flags, each false by default, and no drawing logic of its own.
 * The flags are registered without change handlers, so nothing here reacts when one changes. Any
 * effect on the drawn corners comes from code that reads these properties.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Frame whose corners are rounded one by one (CornerRadius on the corners set true), for the
    /// platform renderer to draw.
    /// </summary>
    public class FrameEx : Frame
    {
        /// <summary>
        /// No propertyChanged callback, so a reader must fetch the value or listen for property
        /// changes itself.
        /// </summary>
        public static readonly BindableProperty TopLeftProperty =
            BindableProperty.Create(nameof(TopLeft), typeof(bool), typeof(FrameEx), false);

        public static readonly BindableProperty TopRightProperty =
            BindableProperty.Create(nameof(TopRight), typeof(bool), typeof(FrameEx), false);

        public static readonly BindableProperty BottomLeftProperty =
            BindableProperty.Create(nameof(BottomLeft), typeof(bool), typeof(FrameEx), false);

        public static readonly BindableProperty BottomRightProperty =
            BindableProperty.Create(nameof(BottomRight), typeof(bool), typeof(FrameEx), false);

        public bool TopLeft
        {
            get => (bool)GetValue(TopLeftProperty);
            set => SetValue(TopLeftProperty, value);
        }

        public bool TopRight
        {
            get => (bool)GetValue(TopRightProperty);
            set => SetValue(TopRightProperty, value);
        }

        public bool BottomLeft
        {
            get => (bool)GetValue(BottomLeftProperty);
            set => SetValue(BottomLeftProperty, value);
        }

        public bool BottomRight
        {
            get => (bool)GetValue(BottomRightProperty);
            set => SetValue(BottomRightProperty, value);
        }
    }
}
