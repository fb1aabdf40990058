/*
 * Builds the registration page in code: a scrolling form with entries bound to the view model, a
 * country picker, a consent checkbox, a privacy-policy link and a send button. A busy indicator
 * shares the same grid cell on top of the form. Helpers resolve translated text and look up
 * resources on the page first, then on the application.
 */
using System;
using System.Collections.Generic;

using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.UI.Behaviors;
using VALSAFEN.Mobile.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
	public partial class SimpleRegistrationView : BaseRegistrationView<VALSAFEN.Mobile.Common.ViewModels.Registration.SimpleRegistrationViewModel>
	{
		private void InitializeComponent()
		{
			var content = new Grid();
			var scroll = new ScrollView();
			var userFormContainer = new Grid();
			var labelRegion = new Label();
			var pickerRegion = new RegionPicker();

			var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
			Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("_labelRegionManual", labelRegion);
			if (labelRegion.StyleId == null)
			{
				labelRegion.StyleId = "_labelRegionManual";
			}
			nameScope.RegisterName("_pickerRegion", pickerRegion);
			if (pickerRegion.StyleId == null)
			{
				pickerRegion.StyleId = "_pickerRegion";
			}
			_labelRegionManual = labelRegion;
			_pickerRegion = pickerRegion;

			Title = Translate("RegistrationTitle");
			Style = GetResource<Style>("TablePageStyle");
			content.Padding = GetResource<Thickness>("BoxPaddingThickness");

			scroll.Orientation = ScrollOrientation.Vertical;
			Grid.SetRow(scroll, 0);

			userFormContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserFormVisible"));
			var userFormTrigger = new Trigger(typeof(Grid))
			{
				Property = VisualElement.IsVisibleProperty,
				Value = true
			};
			userFormTrigger.EnterActions.Add(new HideTriggerAction());
			userFormContainer.Triggers.Add(userFormTrigger);

			userFormContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
			userFormContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });

			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6) });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6) });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6) });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6) });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			userFormContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// First name
			var firstNameLabel = new Label();
			Grid.SetRow(firstNameLabel, 1);
			Grid.SetColumn(firstNameLabel, 0);
			firstNameLabel.Style = GetResource<Style>("BlackLabelStyle");
			firstNameLabel.Text = Translate("FirstNameTitle");
			userFormContainer.Children.Add(firstNameLabel);

			var firstNameEntry = new TextEntry();
			Grid.SetRow(firstNameEntry, 1);
			Grid.SetColumn(firstNameEntry, 1);
			firstNameEntry.IsEnabled = true;
			firstNameEntry.Placeholder = Translate("FirstNamePlaceHolder");
			firstNameEntry.Style = GetResource<Style>("BlackEntryStyle");
			firstNameEntry.SetBinding(Entry.TextProperty, new Binding("FirstName"));
			userFormContainer.Children.Add(firstNameEntry);

			// Last name
			var lastNameLabel = new Label();
			Grid.SetRow(lastNameLabel, 3);
			Grid.SetColumn(lastNameLabel, 0);
			lastNameLabel.Style = GetResource<Style>("BlackLabelStyle");
			lastNameLabel.Text = Translate("LastNameTitle");
			userFormContainer.Children.Add(lastNameLabel);

			var lastNameEntry = new TextEntry();
			Grid.SetRow(lastNameEntry, 3);
			Grid.SetColumn(lastNameEntry, 1);
			lastNameEntry.IsEnabled = true;
			lastNameEntry.Placeholder = Translate("LastNamePlaceHolder");
			lastNameEntry.Style = GetResource<Style>("BlackEntryStyle");
			lastNameEntry.SetBinding(Entry.TextProperty, new Binding("LastName"));
			userFormContainer.Children.Add(lastNameEntry);

			// Organization
			var organizationLabel = new Label();
			Grid.SetRow(organizationLabel, 5);
			Grid.SetColumn(organizationLabel, 0);
			organizationLabel.Style = GetResource<Style>("BlackLabelStyle");
			organizationLabel.Text = Translate("OrganizationTitle");
			userFormContainer.Children.Add(organizationLabel);

			var organizationEntry = new TextEntry();
			Grid.SetRow(organizationEntry, 5);
			Grid.SetColumn(organizationEntry, 1);
			organizationEntry.IsEnabled = true;
			organizationEntry.Placeholder = Translate("OrganizationPlaceholder");
			organizationEntry.Style = GetResource<Style>("BlackEntryStyle");
			organizationEntry.SetBinding(Entry.TextProperty, new Binding("Organization"));
			var validateEmptyness = new EmptyValidatorBehavior();
			validateEmptyness.SetBinding(EntryBehavior.IsValidProperty, new Binding("IsOrganizationValid"));
			organizationEntry.Behaviors.Add(validateEmptyness);
			userFormContainer.Children.Add(organizationEntry);

			// Phone number
			var phoneNumberLabel = new Label();
			Grid.SetRow(phoneNumberLabel, 7);
			Grid.SetColumn(phoneNumberLabel, 0);
			phoneNumberLabel.Style = GetResource<Style>("BlackLabelStyle");
			phoneNumberLabel.Text = Translate("PhoneNumberTitle");
			userFormContainer.Children.Add(phoneNumberLabel);

			var phoneNumberEntry = new NumEntry();
			Grid.SetRow(phoneNumberEntry, 7);
			Grid.SetColumn(phoneNumberEntry, 1);
			phoneNumberEntry.IsEnabled = true;
			phoneNumberEntry.Placeholder = Translate("PhoneNumberPlaceholder");
			phoneNumberEntry.Style = GetResource<Style>("BlackEntryStyle");
			phoneNumberEntry.SetBinding(Entry.TextProperty, new Binding("PhoneNumber"));
			var validatePhoneNumber = new PhoneNumberValidatorBehavior();
			validatePhoneNumber.SetBinding(EntryBehavior.IsValidProperty, new Binding("IsPhoneNumberValid"));
			phoneNumberEntry.Behaviors.Add(validatePhoneNumber);
			userFormContainer.Children.Add(phoneNumberEntry);

			// Country
			Grid.SetRow(labelRegion, 9);
			Grid.SetColumn(labelRegion, 0);
			labelRegion.Style = GetResource<Style>("BlackLabelStyle");
			labelRegion.Text = Translate("Country");
			userFormContainer.Children.Add(labelRegion);

			pickerRegion.Title = " ";
			Grid.SetRow(pickerRegion, 9);
			Grid.SetColumn(pickerRegion, 1);
			pickerRegion.HorizontalOptions = LayoutOptions.Start;
			pickerRegion.SetBinding(Picker.SelectedIndexProperty, new Binding("SelectedCountryIndex", BindingMode.OneWayToSource));
			pickerRegion.VerticalOptions = LayoutOptions.CenterAndExpand;
			userFormContainer.Children.Add(pickerRegion);

			// Consent to personal data processing
			var acceptLegalsContainer = new Grid();
			Grid.SetRow(acceptLegalsContainer, 11);
			Grid.SetColumn(acceptLegalsContainer, 0);
			Grid.SetColumnSpan(acceptLegalsContainer, 2);
			acceptLegalsContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
			acceptLegalsContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var acceptLegalsLabel = new Label();
			Grid.SetColumn(acceptLegalsLabel, 0);
			acceptLegalsLabel.HorizontalTextAlignment = TextAlignment.Start;
			acceptLegalsLabel.Style = GetResource<Style>("GrayLabelStyle");
			acceptLegalsLabel.Text = Translate("AllowedToProcessMyData");
			acceptLegalsContainer.Children.Add(acceptLegalsLabel);

			var canHandlePersonalDataCheckBox = new CheckBox();
			Grid.SetColumn(canHandlePersonalDataCheckBox, 1);
			canHandlePersonalDataCheckBox.Style = GetResource<Style>("GrayCheckBoxStyle");
			canHandlePersonalDataCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("CanHandlePersonalData"));
			acceptLegalsContainer.Children.Add(canHandlePersonalDataCheckBox);
			userFormContainer.Children.Add(acceptLegalsContainer);

			// Privacy policy
			var privacyPolicyLabel = new Label();
			Grid.SetRow(privacyPolicyLabel, 12);
			Grid.SetColumnSpan(privacyPolicyLabel, 2);
			privacyPolicyLabel.Style = GetResource<Style>("BlackLabelStyle");
			privacyPolicyLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
			privacyPolicyLabel.HorizontalOptions = LayoutOptions.Center;

			var privacyPolicyText = new FormattedString();
			var privacyPolicySpan = new Span
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				Text = Translate("PrivacyPolicy")
			};
			privacyPolicyText.Spans.Add(privacyPolicySpan);

			var privacyPolicyLinkSpan = new Span
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				Text = Translate("PrivacyPolicyUrlTitle"),
				TextColor = Color.Blue,
				TextDecorations = TextDecorations.Underline
			};
			var hyperlinkTap = new TapGestureRecognizer();
			hyperlinkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("HyperlinkCommand"));
			hyperlinkTap.CommandParameter = TranslateValue("PrivacyPolicyUrl");
			privacyPolicyLinkSpan.GestureRecognizers.Add(hyperlinkTap);
			privacyPolicyText.Spans.Add(privacyPolicyLinkSpan);

			privacyPolicyLabel.FormattedText = privacyPolicyText;
			userFormContainer.Children.Add(privacyPolicyLabel);

			// Send
			var sendButton = new TapButton();
			Grid.SetRow(sendButton, 13);
			Grid.SetColumn(sendButton, 0);
			Grid.SetColumnSpan(sendButton, 2);
			sendButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDataValid"));
			sendButton.Style = GetResource<Style>("GrayButtonStyle");
			sendButton.SetBinding(TapButton.TapCommandProperty, new Binding("SendCommand"));
			sendButton.Text = Translate("SendButton");
			userFormContainer.Children.Add(sendButton);

			scroll.Content = userFormContainer;
			content.Children.Add(scroll);

			// Busy indicator
			var busyIndicatorRegion = new Grid();
			Grid.SetRow(busyIndicatorRegion, 0);
			busyIndicatorRegion.HorizontalOptions = LayoutOptions.Fill;
			busyIndicatorRegion.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
			busyIndicatorRegion.Padding = new Thickness(8d);
			busyIndicatorRegion.VerticalOptions = LayoutOptions.Fill;
			busyIndicatorRegion.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
			busyIndicatorRegion.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			busyIndicatorRegion.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });

			var busyIndicator = new ActivityIndicatorEx();
			Grid.SetRow(busyIndicator, 1);
			busyIndicator.HorizontalOptions = LayoutOptions.Center;
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
			busyIndicator.VerticalOptions = LayoutOptions.Center;
			busyIndicatorRegion.Children.Add(busyIndicator);
			content.Children.Add(busyIndicatorRegion);

			Content = content;
		}

		private static object TranslateValue(string key)
		{
			var extension = new TranslateExtension { Text = key };
			return ((IMarkupExtension)extension).ProvideValue(null);
		}

		private static string Translate(string key)
		{
			return (string)TranslateValue(key);
		}

		private T GetResource<T>(string key)
		{
			object value;
			// Page-level resources win over application resources with the same key.
			if (Resources.TryGetValue(key, out value))
			{
				return (T)value;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return (T)value;
			}
			// Throws rather than returning a default, so a missing style or thickness key stops
			// the page from being built.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
