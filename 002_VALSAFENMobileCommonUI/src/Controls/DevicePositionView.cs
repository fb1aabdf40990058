/*
 * Holds the state a device-position display needs as Xamarin.Forms bindable properties, with no
 * drawing or layout code of its own: the live MandownPosition, reference flag values on three axes
 * plus a deviation, four colors, a rest flag and a rest tilt. Each property is a thin wrapper that
 * reads and writes through GetValue and SetValue, so values set in XAML, in bindings or in code
 * all land in the same store. IsRestOrientation is worked out on each read by comparing the sign
 * of the live Z acceleration with the sign of FlagZ. It is a plain getter, so nothing tells
 * bindings when Position or FlagZ change.
 */
using System;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Displays the device position.
    /// </summary>
    public class DevicePositionView:View
    {
        /// <summary>
        /// The generic Create overload takes the property name from the lambda, so renaming
        /// Position also renames the bindable property; until a value is set, reads return
        /// MandownPosition.Default.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create<DevicePositionView, MandownPosition>(p => p.Position, MandownPosition.Default);
        /// <summary>
        /// Current MandownPosition.
        /// </summary>
        public MandownPosition Position
        {
            get => (MandownPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// FlagX, FlagY and FlagZ all default to 0. FlagZ also drives IsRestOrientation, where a
        /// FlagZ of 0 matches only a Z acceleration of exactly 0; for example, FlagZ -1 and a Z
        /// reading of -9.6 both have sign -1 and count as the rest orientation.
        /// </summary>
        public static readonly BindableProperty FlagXProperty = BindableProperty.Create<DevicePositionView, double>(p => p.FlagX, 0);
        /// <summary>
        /// Current FlagX (double)
        /// </summary>
        public double FlagX
        {
            get => (double)GetValue(FlagXProperty);
            set => SetValue(FlagXProperty, value);
        }

        public static readonly BindableProperty FlagYProperty = BindableProperty.Create<DevicePositionView,double>(p => p.FlagY, 0);
        /// <summary>
        /// Current FlagY (double)
        /// </summary>
        public double FlagY
        {
            get => (double)GetValue(FlagYProperty);
            set => SetValue(FlagYProperty, value);
        }

        public static readonly BindableProperty FlagZProperty = BindableProperty.Create<DevicePositionView,double>(p => p.FlagZ, 0);
        /// <summary>
        /// Current FlagZ (double)
        /// </summary>
        public double FlagZ
        {
            get => (double)GetValue(FlagZProperty);
            set => SetValue(FlagZProperty, value);
        }

        /// <summary>
        /// FlagDeviation defaults to 0 and is only stored here; nothing in this class reads it.
        /// </summary>
        public static readonly BindableProperty FlagDeviationProperty = BindableProperty.Create<DevicePositionView,double>(p => p.FlagDeviation,0);
        /// <summary>
        /// Current FlagDeviation (double)
        /// </summary>
        public double FlagDeviation
        {
            get=>(double)GetValue(FlagDeviationProperty);
            set=>SetValue(FlagDeviationProperty,value);
        }

        /// <summary>
        /// All four colors default to Color.Transparent, so anything drawn with a color that was
        /// never set is invisible.
        /// </summary>
        public static readonly BindableProperty ForegroundColorProperty= BindableProperty.Create<DevicePositionView,Color>(p => p.ForegroundColor, Color.Transparent);
        /// <summary>
        /// Foreground color.
        /// </summary>
        public Color ForegroundColor
        {
            get=>(Color)GetValue(ForegroundColorProperty);
            set=>SetValue(ForegroundColorProperty,value);
        }

        public static readonly BindableProperty ForegroundRestColorProperty= BindableProperty.Create<DevicePositionView,Color>(p => p.ForegroundRestColor, Color.Transparent);
        /// <summary>
        /// Foreground color for the rest position.
        /// </summary>
        public Color ForegroundRestColor
        {
            get=>(Color)GetValue(ForegroundRestColorProperty);
            set=>SetValue(ForegroundRestColorProperty,value);
        }

        public static readonly BindableProperty FlagColorProperty = BindableProperty.Create<DevicePositionView,Color>(p => p.FlagColor, Color.Transparent);
        /// <summary>
        /// Flag color.
        /// </summary>
        public Color FlagColor
        {
            get=>(Color)GetValue(FlagColorProperty);
            set=>SetValue(FlagColorProperty,value);
        }

        public static readonly BindableProperty BorderColorProperty= BindableProperty.Create<DevicePositionView,Color>(p => p.BorderColor, Color.Transparent);
        /// <summary>
        /// Border color.
        /// </summary>
        public Color BorderColor
        {
            get=>(Color)GetValue(BorderColorProperty);
            set=>SetValue(BorderColorProperty,value);
        }

        

        /// <summary>
        /// IsRestPosition is a settable value kept apart from IsRestOrientation; this class never
        /// computes one from the other or keeps them in step.
        /// </summary>
        public static readonly BindableProperty IsRestPositionProperty = BindableProperty.Create<DevicePositionView,bool>(p => p.IsRestPosition, false);
        /// <summary>
        /// Is Position is on rest position or not.
        /// </summary>
        public bool IsRestPosition
        {
            get=>(bool)GetValue(IsRestPositionProperty);
            set=>SetValue(IsRestPositionProperty,value);
        }


        /// <summary>
        /// Unlike the lambda-based properties above, this overload takes the name as a string, so
        /// "RestTilt" must be kept equal to the CLR property name by hand; the default is
        /// TiltData.Default.
        /// </summary>
        public static readonly BindableProperty RestTiltProperty = BindableProperty.Create("RestTilt", typeof(TiltData), typeof(DevicePositionView), TiltData.Default);
        /// <summary>
        /// Rest Position tilt
        /// </summary>
        public TiltData RestTilt
        {
            get=>(TiltData)GetValue(RestTiltProperty);
            set=> SetValue(RestTiltProperty, value);
        }
        /// <summary>
        /// true if the sign of the accelerometer Z value matches the sign of FlagZ.
        /// </summary>
        public bool IsRestOrientation => Math.Sign(Position.AccelerometerZ) == Math.Sign(FlagZ);
    }
}
