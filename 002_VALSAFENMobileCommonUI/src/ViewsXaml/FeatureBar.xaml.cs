/*
 * A Xamarin.Forms bar that shows up to two status icons in a grid, one for VALSAFEN button control
 * and one for Drager support, adding or removing their columns as view-model flags change. The
 * constructor resolves a FeatureBarViewModel, makes it the binding context and subscribes to its
 * change event. The handler compares the two flags with the values it last saw, and on any
 * difference rebuilds the icons. Each icon binds its state, colours, sizes and tap command to
 * view-model properties by name, so it follows the binding context after creation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.UI.Controls;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class FeatureBar : AbsoluteLayout
   {
#region private members
      private ColumnDefinition _valsafenColumnDefinition;
      private bool _isValsafenAdded;
      private StatusIcon _valsafenIcon;

      private ColumnDefinition _dragerColumnDefinition;
      private bool _isDragerAdded;
      private StatusIcon _dragerIcon;

      private bool _prevValsafenState;
      private bool _prevDragerState;
#endregion
#region public API
      public FeatureBar()
      {
        try
        {
          InitializeComponent();

          var viewModel = Ioc.Resolve<FeatureBarViewModel>();
          BindingContext = viewModel;
          viewModel.OnFeaturBarChanged += (s, e) =>
          {
            // Every event is run on the main thread, so the grid is only edited there whatever
            // thread raises the event.
            Device.BeginInvokeOnMainThread(() => { onFeaturBarChanged(s, e); });
          };

          // Storing the negated flags makes the first handler call always see a change and build
          // the icons. For example, with IsValsafenButtonControlEnabled true, _prevValsafenState
          // starts false, so the first call adds the VALSAFEN icon.
          _prevValsafenState   = !viewModel.IsValsafenButtonControlEnabled;
          _prevDragerState = !viewModel.IsDragerSupported;
        }
        catch(Exception e)
        {
          // The exception is logged and rethrown, so construction still fails.
          Console.WriteLine(e);
          throw;
        }

        // The initial build runs synchronously. The scan mode argument is not read by the handler.
        onFeaturBarChanged(BindingContext, StateMachine.StateHolder.CurrentBleScanMode);
      }
#endregion
#region private implementation
      private void addValsafenIcon()
      {
        _valsafenIcon                      = new StatusIcon { Icon = "ic_button_24px.png" };
        _valsafenIcon.SetBinding(StatusIcon.IsActiveProperty, "IsValsafenButtonConnected");
        _valsafenIcon.SetBinding(StatusIcon.HintProperty, "ValsafenButtonControlHint");

        _valsafenIcon.SetBinding(StatusIcon.ColorActiveProperty, "ValsafenButtonActiveColor");

        _valsafenIcon.SetBinding(StatusIcon.EnableAnimationTopProperty, "IsReconnection");
        _valsafenIcon.SetBinding(StatusIcon.TapCommandProperty, "ReconnectionCommand");

        _valsafenIcon.SetBinding(StatusIcon.UnderlineSizeProperty, "UnderlineSize");
        _valsafenIcon.SetBinding(StatusIcon.IconSizeProperty, "MainIconSize");

        _valsafenColumnDefinition  = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };

        // The column must be added before the icon, so that Count - 1 is the new column's index.
        _grid.ColumnDefinitions.Add(_valsafenColumnDefinition);
        _grid.Children.Add(_valsafenIcon, _grid.ColumnDefinitions.Count -1, 0);
        _isValsafenAdded = true;
      }

      private void removeValsafenIcon()
      {
        // Returns only when both are null, so a second removal in a row does nothing.
        if (_valsafenIcon == null && _valsafenColumnDefinition == null)
        {
          return;
        }

        _isValsafenAdded = false;
        _grid.Children.Remove(_valsafenIcon);
        _grid.ColumnDefinitions.Remove(_valsafenColumnDefinition);
        _valsafenIcon              = null;
        _valsafenColumnDefinition  = null;

      }

      private void addDragerIcon()
      {
        // As with the VALSAFEN icon, the column goes in first so Count - 1 below is its index.
        _dragerColumnDefinition   = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
        _grid.ColumnDefinitions.Add(_dragerColumnDefinition);

        _dragerIcon = new StatusIcon();
        _dragerIcon.SetBinding(StatusIcon.IsActiveProperty, "IsDragerEnabled");
        _dragerIcon.SetBinding(StatusIcon.HintProperty, "DragerHint");
        _dragerIcon.SetBinding(StatusIcon.ColorActiveProperty, "DragerActiveColor");
        _dragerIcon.SetBinding(StatusIcon.IconProperty, "DragerIcon");

        _dragerIcon.SetBinding(StatusIcon.TapCommandProperty, "DragerReconnectionCommand");
        // A lost connection animates both the top and the bottom of the icon.
        _dragerIcon.SetBinding(StatusIcon.EnableAnimationTopProperty, "IsDragerConnectionLost");
        _dragerIcon.SetBinding(StatusIcon.EnableAnimationBottomProperty, "IsDragerConnectionLost");

        _dragerIcon.SetBinding(StatusIcon.UnderlineSizeProperty, "UnderlineSize");
        _dragerIcon.SetBinding(StatusIcon.IconSizeProperty, "MainIconSize");

        _grid.Children.Add(_dragerIcon, _grid.ColumnDefinitions.Count -1, 0);
        _isDragerAdded = true;
      }

      private void removeDragerIcon()
      {
        if (_dragerIcon == null && _dragerColumnDefinition == null)
        {
          return;
        }

        _isDragerAdded = false;
        _grid.Children.Remove(_dragerIcon);
        _grid.ColumnDefinitions.Remove(_dragerColumnDefinition);
        _dragerIcon               = null;
        _dragerColumnDefinition   = null;
      }

      private void onFeaturBarChanged(object sender, BleScanMode bleScanMode)
      {
        // Events whose sender is not a FeatureBarViewModel are ignored.
        var vm = sender as FeatureBarViewModel;
        if (vm == null)
        {
          return;
        }

        // Nothing is rebuilt unless at least one of the two flags changed since the last call.
        if (_prevValsafenState == vm.IsValsafenButtonControlEnabled && _prevDragerState == vm.IsDragerSupported)
        {
          return;
        }
        _prevValsafenState     = vm.IsValsafenButtonControlEnabled;
        _prevDragerState  = vm.IsDragerSupported;

        // Both icons are removed before re-adding so they keep a fixed order: the VALSAFEN column
        // always comes before the Drager column. With the four columns from XAML, both present
        // gives columns 4 and 5.
        removeValsafenIcon();
        removeDragerIcon();

        // After the removals above, the added flags are always false, so in practice only the
        // view-model flag decides.
        if (vm.IsValsafenButtonControlEnabled && !_isValsafenAdded)
        {
          addValsafenIcon();
        }

        if (vm.IsDragerSupported && !_isDragerAdded)
        {
          addDragerIcon();
        }
      }
#endregion
   }
}
