/*
 * Builds and switches the app's top-level page and sets up its shared label and entry styles. At
 * construction it chooses between the main flyout page, the alarm flyout page and the introduction
 * pages, then checks account status and the user profile in the background. Later calls swap
 * MainPage between the introduction pages, the validation and registration pages, the chosen
 * flyout root and a shared background page; RootPage and _welcomePage record which page to return
 * to. The main flyout also starts the mode, status and beacon observers and keeps the BLE scan
 * mode in step with state-machine changes.
 */
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.AlarmViews;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs;
using XLabs.Enums;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using XLabs.Platform.Mvvm;
using XLabs.Platform.Services;
using XLabs.Forms.Services;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.UI.Helpers;
using System;

namespace VALSAFEN.Mobile.Common.UI
{
    public partial class App : Application, IApplication
    {
        /// <summary>
        /// Log tag passed to every Lo call made by this class.
        /// </summary>
        private const string _Tag = "App";
        private TranslateExtension _translater;
        private IApplicationModeObserver _appModeObserver;
        private IStatusObserver _statusObserver;
        private IBeaconObserver _beaconObserver;

        public bool IsSmallScreen { get; private set; }

        public bool IsSmallEcomScreen { get; private set; }

        public static App Instance { get; private set; }

        public FlyoutPage RootPage { get; private set; }

        public readonly Color NavigationBarColor = Color.FromHex("#4a535f");
        public readonly Color NavigationBarTextColor = Color.FromHex("#DADCE0");
        /// <summary>
        /// One instance, created with the app, is reused every time the background page is shown,
        /// so its animation state and page type carry over between showings.
        /// </summary>
        private BackgroundPage _backgroundPage = new BackgroundPage();
        private MenuView _menu;
        private NavigationPage _welcomePage;

        /// <summary>
        /// Stays true until the first volume reading above the minimum, so that first reading
        /// updates the sound state even if IsLowVolume is already false.
        /// </summary>
        private bool _isSoundIconNotInitilized = true;
        
        public App()
        {
            // Init runs first so resources and styles exist before any page below is built;
            // Instance is set before selector so pages built there can reach App.Instance.
            Init();

            Instance = this;

            MainPage = selector();

            // Runs off the constructor's thread, so startup is not held up by the network calls.
            Task.Run(async () => {
                try
                {
                    // A failed status check is only logged; checkUserProfile still runs after it.
                    await Ioc.Resolve<IAccountDeleteManager>().CheckStatus(true);
                }
                catch (Exception e)
                {
                    Lo.Error(_Tag, e, "CheckStatus");
                }

                // Errors thrown here end the task as faulted and reach the ContinueWith below,
                // which logs t.Exception, the AggregateException wrapping them; the continuation
                // does nothing when the task succeeds.
                await checkUserProfile();
            }).ContinueWith(t => Lo.Error(_Tag, t.Exception, "checkUserProfile"), TaskContinuationOptions.OnlyOnFaulted);
        }
        
        public void StartAfterCleanup()
        {
            // Goes through the static MenuView.Instance, not _menu, then rebuilds MainPage with
            // the same choice made at startup.
            MenuView.Instance.MoveToEmergencyPage();

            MainPage = selector();
        }

        public void MoveToAlarmPage()
        {
            MenuView.Instance.MoveToAlarmPage();
        }

        /// <summary>
        /// Returns the flyout root when a server URL is stored or registration is confirmed;
        /// otherwise returns the introduction pages and leaves RootPage unset.
        /// </summary>
        private Page selector()
        {
            // Local builder shared by both registered paths, so the flyout choice and the
            // navigation setup happen in one place.
            FlyoutPage create() {
                FlyoutPage res;

                // Lone-worker users get the full menu page with its observers; all other users get
                // the alarm-only flyout.
                if (Config.Account.UserProfile.IsMobileLoneworkerEnabled)
                {
                    res = createMainPage();
                }
                else
                {
                    res = createAlarmView();
                }
                RootPage = res;
                // Both builders set Detail to a NavigationPage, so this cast holds for either
                // branch.
                var navigationContainer = (NavigationPage)res.Detail;

                // Re-registers the navigation services against the Detail stack the builder
                // already used, so later resolves return navigation for the page now shown.
                IDependencyContainer container = Ioc.Resolve<IDependencyContainer>();
                container.Register<INavigationService>(t => new NavigationService(navigationContainer.Navigation));
                container.Register<INavigation>(t => navigationContainer.Navigation);

                // Puts the status-bar toolbar items onto the new Detail page.
                Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(navigationContainer.ToolbarItems);

                return res;
            }
            
            // Compared with string.Empty only, so a null URL also takes this path, unlike the
            // IsNullOrEmpty test in checkUserProfile.
            if(Config.Account.ServerBaseUrl != string.Empty)
            {
                return create();
            }
            else
            {
                var authService = Ioc.Resolve<IAuthService>();

                // Lets the synchronous selector wait for the asynchronous registration check.
                var tcs  = new TaskCompletionSource<bool>();

                Task.Run(async () =>
                {
                    try
                    {
                        tcs.SetResult(await authService.IsUserRegistered(true));
                    }
                    catch (Exception)
                    {
                        // A check that fails (e.g. an answer that is no resolver's) counts as not
                        // registered, so the introduction shows.
                        tcs.SetResult(false);
                    }
                });

                // Reading Result blocks this thread until the background check sets a value; both
                // the try and the catch set it, so the wait ends whether the check succeeds or
                // throws.
                if(tcs.Task.Result)
                {
                    return create();
                }
                else
                {
                    return createIntroductionPage();
                }
            }
        }

        /// <summary>
        /// Builds the flyout for users without the lone-worker feature: an AlarmMenuView beside an
        /// empty NavigationPage. It leaves _menu unset and starts no observers.
        /// </summary>
        private FlyoutPage createAlarmView()
        {
            var detail = new NavigationPage { Title = Common.Properties.Resources.ApplicationNameTitle };

            var menu = (AlarmMenuView)ViewFactory.CreatePage<AlarmMenuViewModel, AlarmMenuView>();
            menu.SetNavigationPage(detail);
         
            var container = new FlyoutPage
            {
                FlyoutLayoutBehavior = FlyoutLayoutBehavior.SplitOnLandscape,
                Detail = detail,
                Flyout = menu
            };

            // IsPresentedChanged fires both when the menu opens and when it closes, so the view
            // model is refreshed on either change.
            container.IsPresentedChanged += alarmMenuPresentedChanged;

            // RootPage is set here, before the item-selected handler, which reads RootPage each
            // time it runs.
            RootPage = container;

            // Closes the flyout after any menu choice.
            menu.OnItemSelected = () =>
            {
                RootPage.IsPresented = false;
            };

            IDependencyContainer dependencyContainer = Ioc.Resolve<IDependencyContainer>();
            dependencyContainer.Register<INavigationService>(t => new NavigationService(detail.Navigation));
            dependencyContainer.Register<INavigation>(t => detail.Navigation);

           
            return container;
        }

        /// <summary>
        /// Builds the lone-worker flyout: the MenuView kept in _menu, beside a NavigationPage whose
        /// stack the menu drives.
        /// </summary>
        private FlyoutPage createMainPage()
        {
            _menu = (MenuView)ViewFactory.CreatePage<MenuViewModel, MenuView>();
            // Only iOS gets the hamburger icon, through the string-to-FileImageSource conversion;
            // other platforms get a null icon.
            _menu.Icon = (FileImageSource)(Device.RuntimePlatform == Device.iOS ? "ic_hamburger_16.png" : null);

            _menu.OnItemSelected = () =>
            {
                RootPage.IsPresented = false;
            };

            var navigationContainer = new NavigationPage();
            _menu.SetNavigationPage(navigationContainer);

            var container = new FlyoutPage
            {
                FlyoutLayoutBehavior = FlyoutLayoutBehavior.SplitOnLandscape,
                Detail = navigationContainer,
                Flyout = _menu
            };

            container.IsPresentedChanged += menuPresentedChanged;

            IDependencyContainer dependencyContainer = Ioc.Resolve<IDependencyContainer>();
            dependencyContainer.Register<INavigationService>(t => new NavigationService(navigationContainer.Navigation));
            dependencyContainer.Register<INavigation>(t => navigationContainer.Navigation);

            // Observers start as soon as the main page is built, before RootPage is set and before
            // selector finishes.
            runObservers();

            RootPage = container;

            return container;
        }

        /// <summary>
        /// Public so the page setup can be repeated; it always loads the XAML and adds the
        /// resources, then hooks lifecycle logging only when an IXFormsApp is resolved.
        /// </summary>
        public void Init()
        {
            InitializeComponent();

            initResources();

            var currentForms = Ioc.Resolve<IXFormsApp>();
            if (currentForms == null)
            {
                return;
            }

            // Each lifecycle handler only writes a trace line.
            currentForms.Closing += (o, e) => Lo.Trace(_Tag, "Application Closing");
            currentForms.Error += (o, e) => Lo.Trace(_Tag, "Application Error");
            currentForms.Initialize += (o, e) => Lo.Trace(_Tag, "Application Initialized");
            currentForms.Resumed += (o, e) => Lo.Trace(_Tag, "Application Resumed");
            currentForms.Rotation += (o, e) => Lo.Trace(_Tag, "Application Rotated");
            currentForms.Startup += (o, e) => Lo.Trace(_Tag, "Application Startup");
            currentForms.Suspended += (o, e) => Lo.Trace(_Tag, "Application Suspended");
        }


        /// <summary>
        /// Reads the screen width once and derives every size-dependent style from it, so styles
        /// keep the sizes chosen at startup.
        /// </summary>
        private void initResources()
        {
            var devInfoService = Ioc.Resolve<IDeviceInfoService>();
            var screenManager = Ioc.Resolve<IScreenSizeManager>();

            var screenDims = devInfoService.GetScreenResolution();

            // Example: a width of 240 sets both flags; 300 sets only IsSmallEcomScreen; 400 sets
            // neither. A width of exactly 250 is not small, yet the styles below, which test >
            // 250, still give it their smaller sizes.
            IsSmallScreen = screenDims.Width < 250;
            IsSmallEcomScreen = screenDims.Width <= 320;

            #region Resource

            // Right-aligned gray label text: font size 20 above a width of 250, otherwise 17.
            Resources.Add("GrayLabelStyle", new Style(typeof(Label))
            {
                Setters =
                     {
                         new Setter
                         {
                            Property = Label.FontSizeProperty,
                            Value = screenDims.Width > 250 ? 20 : 17,
                         },
                         new Setter
                         {
                            Property = Label.HorizontalTextAlignmentProperty,
                            Value = TextAlignment.End
                         },
                         new Setter
                         {
                            Property = Label.VerticalTextAlignmentProperty,
                            Value = TextAlignment.Center
                         },
                         new Setter
                         {
                            Property = Label.TextColorProperty,
                            Value = Color.Gray
                         }
                     }
            });

            // Bold, centred timer text sized 37 or 30; when the label is disabled, a trigger
            // replaces the text color with a dimmer gray.
            Resources.Add("EventTimerStyle", new Style(typeof(Label))
            {

                Setters =
                {
                     new Setter
                     {
                        Property = Label.FontSizeProperty,
                        Value = screenDims.Width > 250 ? 37 : 30
                     },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = Color.FromHex("#DADCE0")
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                },
                Triggers =
                {
                    new Trigger(typeof(Label))
                    {
                        Property = Label.IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter
                            {
                                Property = Label.TextColorProperty,
                                Value = Color.FromHex("#9F9F9F")
                            }
                        }
                    }
                }
            });

            // BaseResourceKey is looked up by key at runtime, so this style inherits the bold
            // weight, centring and color of EventTimerStyle, overrides the size with 20 or 17, and
            // swaps in its own text colors: one while the label is enabled, another while it is
            // disabled.
            Resources.Add("StateTextStyle", new Style(typeof(Label))
   {
       BaseResourceKey = "EventTimerStyle",
       Setters =
       {
                    new Setter
                    {
                       Property = Label.FontSizeProperty,
                       Value = screenDims.Width > 250 ? 20 : 17
                    }
       },
       Triggers =
       {
                    new Trigger(typeof(Label))
                    {
                        Property = Label.IsEnabledProperty,
                        Value = true,
                        Setters =
                        {
                            new Setter
                            {
                                Property = Label.TextColorProperty,
                                Value = Color.FromHex("#DADCE0")
                            }
                        }
                    },
                    new Trigger(typeof(Label))
                    {
                        Property = Label.IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter
                            {
                                Property = Label.TextColorProperty,
                                Value = Color.FromHex("#ed0d0d")
                            }
                        }
                    }
       }
   });

            // Centred, word-wrapped hint text, 15 or 14 points, that the lifecheck style below
            // builds on.
            Resources.Add("HintTextStyle", new Style(typeof(Label))
            {
                Setters =
                {
                     new Setter
                     {
                        Property = Label.FontSizeProperty,
                        Value = screenDims.Width > 250 ? 15 : 14
                     },
                     new Setter
                     {
                        Property = Label.LineBreakModeProperty,
                        Value = LineBreakMode.WordWrap
                     },
                     new Setter
                     {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                     },
                     new Setter
                     {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                     },
                     new Setter
                     {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                     },
                     new Setter
                     {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                     },
                     new Setter
                     {
                        Property = Label.TextColorProperty,
                        Value = Color.FromHex("#DBDCE0")
                     },
                }
            });

            // BasedOn reads HintTextStyle from the dictionary at this point, so HintTextStyle must
            // be added before this line; only the font size differs, 15 or 10.
            Resources.Add("LifecheckHintTextStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)Resources["HintTextStyle"],
                Setters =
                    {
                        new Setter
                        {
                            Property = Label.FontSizeProperty,
                            Value = screenDims.Width > 250 ? 15 : 10
                        }
                    }
            });

            // Black input text with gray placeholders, 18 or 15 points; the read-only variant
            // below keeps the size but shows its text in gray.
            Resources.Add("BlackEntryStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                     new Setter
                     {
                        Property = Entry.FontSizeProperty,
                        Value = screenDims.Width > 250 ? 18 : 15
                     },
                    new Setter
                    {
                        Property = Entry.PlaceholderColorProperty,
                        Value = Color.Gray
                    },
                    new Setter
                    {
                        Property = Entry.TextColorProperty,
                        Value = Color.Black
                    }
                }
            });

            Resources.Add("GrayReadonlyEntryStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                     new Setter
                     {
                        Property = Entry.FontSizeProperty,
                        Value = screenDims.Width > 250 ? 18 : 15
                     },
                    new Setter
                    {
                        Property = Entry.TextColorProperty,
                        Value = Color.Gray
                    }
                }
            });

            // Left-aligned black label that wraps at any character, 18 or 15 points.
            Resources.Add("BlackLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                     new Setter
                     {
                        Property = Label.FontSizeProperty,
                        Value = screenDims.Width > 250 ? 18 : 15
                     },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = Color.Black
                    },
                    new Setter
                    {
                        Property = Label.LineBreakModeProperty,
                        Value =   LineBreakMode.CharacterWrap
                    }
                }
            });

            Resources.Add("GrayCheckBoxStyle", new Style(typeof(CheckBox))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = CheckBox.ColorProperty,
                        Value = Color.Gray
                    }
                }
            });

            Resources.Add("SettingsLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                     new Setter
                     {
                        // Uses the platform's Medium or Small label size instead of fixed numbers,
                        // so the result varies by device.
                        Property = Label.FontSizeProperty,
                        Value = screenDims.Width > 250 ? Device.GetNamedSize(NamedSize.Medium, typeof(Label)): Device.GetNamedSize(NamedSize.Small, typeof(Label))
                     },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = Color.Black
                    },
                }
            });

            Resources.Add("TopFBLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = Color.White
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = getTextSize(screenManager.FbMainTextNamedSize)
                    },
                }
            });

            // Example: on a screen 320 wide, intro headers use Medium with margins of 20/10/20/0
            // and intro text uses margins of 15/0/15/0; on a wider screen headers use Large with
            // 50/20/50/0 and text uses 40/0/40/0. Body text is Medium on every screen.
            NamedSize headerFontSize = IsSmallEcomScreen ? NamedSize.Medium : NamedSize.Large;
            Thickness headerMargin = IsSmallEcomScreen ? new Thickness(20, 10, 20, 0) : new Thickness(50, 20, 50, 0);

            NamedSize textFontSize = NamedSize.Medium;
            Thickness textMargin = IsSmallEcomScreen ? new Thickness(15, 0, 15, 0) : new Thickness(40, 0, 40, 0);

            Resources.Add("IntroHeaderStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Intro text takes the navigation bar color, which is why
                        // NavigationBarColor must be set before initResources runs.
                        Property = Label.TextColorProperty,
                        Value = this.NavigationBarColor
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = getTextSize(headerFontSize)
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = headerMargin
                    },
                }
            });

            Resources.Add("IntroStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = this.NavigationBarColor
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = getTextSize(textFontSize)
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = textMargin
                    },
                }
            });
            #endregion
        }

        /// <summary>
        /// Converts a named size into the platform's point size for a Label.
        /// </summary>
        private double getTextSize(NamedSize textNamedSize)
        {
            return Device.GetNamedSize(textNamedSize, typeof(Label));
        }




        public event EventHandler OnApplicationStarted;
        public bool IsApplicationStarted { get; private set; }
        public bool IsAppStartSent { get; set; }

        /// <summary>
        /// The flag is set before the event is raised, so handlers that check IsApplicationStarted
        /// already see true.
        /// </summary>
        public void ApplicationStarted()
        {
            IsApplicationStarted = true;

            this.OnApplicationStarted?.Invoke(this, EventArgs.Empty);
        }

        public void ShowMainContent()
        {
            // Clearing _welcomePage makes HideBackgroundPage return to RootPage from now on.
            _welcomePage = null;
            if(RootPage == null)
            {
                // Called only for its side effect: the create path inside selector assigns
                // RootPage; the returned page is not used.
                selector();
            }

            // Refreshes the toolbar on the Detail page before it becomes visible.
            Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(RootPage.Detail.ToolbarItems);
            MainPage = RootPage;
            // The unregistered stage, which StartupViewModel started inactive, is over.
            _ = StateMachine.Manager.ChangeApplicationModeState().TryToActivate();
        }

        public void ShowValidationContent()
        {
            // Shows the email confirmation view inside its own navigation page, stored as the
            // welcome page.
            var view = (EmailConformationView)ViewFactory.CreatePage<EmailConformationViewModel, EmailConformationView>();
            view.Title = Common.Properties.Resources.ApplicationNameTitle;

            var page = new NavigationPage(view) { Title = Common.Properties.Resources.ApplicationNameTitle };

            replaceIntroView(page);
        }

        public void ShowRegistrationContent(UserResponseDto user)
        {
            var regView = (RegistrationView)ViewFactory.CreatePage<RegistrationViewModel, RegistrationView>();
            // Hands the resolver's user record to the registration view model before the page is
            // shown.
            regView.ViewModel.UserFromDomainResolver = user;

            var page = new NavigationPage(regView) { Title = Common.Properties.Resources.ApplicationNameTitle };

            replaceIntroView(page);
        }

        /// <summary>
        /// Records the page as _welcomePage as well as showing it, so hiding the background page
        /// brings it back instead of RootPage.
        /// </summary>
        private void replaceIntroView(NavigationPage view)
        {
            _welcomePage = view;
            MainPage = view;
        }

        public void ShowAlarmDetails(int alarmId)
        {
            // _menu exists only when the lone-worker main page was built, so with the alarm view
            // or the introduction this call does nothing.
            _menu?.MoveToAlarmPage();
        }

        public void DisableMenuGesture()
        {
            _menu?.DisableGesture();
        }

        public void TryEnableMenuGesture()
        {
            _menu?.TryEnableGesture();
        }

        /// <summary>
        /// Builds a flag set from settings and current states, then enables it. Example: beacon
        /// scanning on and Lifecheck behaviour active gives Beacon | Lifecheck. When every test
        /// fails the mode stays Off, and the method calls nothing, so it leaves the existing scan
        /// mode in place rather than turning it off.
        /// </summary>
        public void CheckBleScanningMode()
        {
            BleScanMode currentMode = BleScanMode.Off;

            if (Config.Application.IsBeaconScanningEnabled)
            {
                currentMode |= BleScanMode.Beacon;
            }
            if (Config.Application.IsValsafenButtonControlEnabled)
            {
                currentMode |= BleScanMode.Emergency;
                
            }

            if (StateMachine.StateHolder.CurrentApplicationModeBehaviorState == ApplicationModeBehavior.Lifecheck)
            {
                currentMode |= BleScanMode.Lifecheck;
            }

            // The Drager bit needs standard mode, a stored device address, and a pac state of
            // Connected or Disconnected; any other pac state leaves it out.
            if(StateMachine.StateHolder.CurrentDragerMode == DragerMode.Standard && !string.IsNullOrEmpty(Config.Application.DragerAddress))
            {
                if(StateMachine.StateHolder.CurrentDragerPacState == DragerPacState.Connected || StateMachine.StateHolder.CurrentDragerPacState == DragerPacState.Disconnected)
                {
                    currentMode |= BleScanMode.Drager;
                }
            }

            // Bluetooth scan permission is checked only when some scan mode is enabled.
            if(currentMode != BleScanMode.Off)
            {
                StateMachine.Manager.ChangeScanMode().EnableScanMode(currentMode);
                Ioc.Resolve<IPermissionService>().CheckBluetoothScanPermission();
            }
        }

        /// <summary>
        /// Creates the TranslateExtension on first use and keeps it for later calls.
        /// </summary>
        private string translate(string resourse)
        {
            if (_translater == null)
                _translater = new TranslateExtension();

            return _translater.Translate(resourse).ToString();
        }

        /// <summary>
        /// Runs on the background task started in the constructor: it checks Play services,
        /// registers and loads the profile, loads settings in master config mode, and may open the
        /// profile page.
        /// </summary>
        private async Task checkUserProfile()
        {

            try
            {
                // A false result is sent as a forced message and traced with the local time; an
                // exception is only traced. Either way the method goes on to registration.
                if (!await Ioc.Resolve<IDeviceInfoService>().GooglePlayServicesCheck())
                {
                    TelegramLogger.Instance.SentForceMessage(Definitions.Unhadled, "GooglePlayServicesCheck failed");
                    Lo.TraceAppCenter(string.Format("GooglePlayServicesCheck failed [{0:G}]", DateTime.Now));
                }
            }
            catch (Exception e)
            {
                Lo.TraceAppCenter(new Exception("GooglePlayServicesCheck failed", e));
            }

            var authService = Ioc.Resolve<IAuthService>();

            // Without a resolved auth service, registration is skipped and only an error is
            // logged.
            if (authService != null)
            {
                await authService.RegisterAndGetProfile();

                // Settings are loaded only after registration and only in master config mode.
                if (StateMachineHelper.IsMasterConfigMode)
                {
                    Ioc.Resolve<ISettingsProxy>().LoadSettings();
                }

                // Opens the profile page, on the main thread, only over the main screens (the
                // introduction leaves RootPage unset), when there is no server URL and both name
                // fields are empty.
                if (RootPage != null &&
                    string.IsNullOrEmpty(Config.Account.ServerBaseUrl) &&
                    string.IsNullOrEmpty(Config.Account.UserProfile.FirstName) &&
                    string.IsNullOrEmpty(Config.Account.UserProfile.LastName) &&
                    (Config.Account.UserProfile.LastName.IsEmpty() ||
                    Config.Account.UserProfile.PhoneNumber.IsEmpty()))
                {
                    // Navigation has to run on the main thread because this method runs on a
                    // thread-pool task.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Ioc.Resolve<IStatusBarService>().UpdateToolbarItems(RootPage.Detail.ToolbarItems);
                        NavigationHelper.GetNavigation.NavigateTo<ProfileViewModel>(true);
                    });
                }
            }
            else
            {
                Lo.Error("VALSAFEN.App", "IAuthService is not resolved!");
            }
            // Raised in both branches, so listeners are notified even when registration was
            // skipped.
            Config.Account.UserProfile.RaiseUserProfileUpdated();

        }


        /// <summary>
        /// Wraps the agreement view in a navigation page with the bar hidden.
        /// </summary>
        private NavigationPage createAgreementPage() {

            var view = (AgreementView)ViewFactory.CreatePage<AgreementViewModel, AgreementView>();

            var result = new NavigationPage(view);
            NavigationPage.SetHasNavigationBar(result, false);

         return result;
        }

        /// <summary>
        /// Builds the welcome flow as a StartupView holding two introduction views; small screens,
        /// 320 wide or less, get the smaller second view. The result becomes _welcomePage, and
        /// RootPage is left unset.
        /// </summary>
        private NavigationPage createIntroductionPage()
        {
            StartupView introView = (StartupView)ViewFactory.CreatePage<StartupViewModel, StartupView>();

            var result = new NavigationPage(introView);

            ContentView intro1 = (ContentView)ViewFactory.CreatePage<Introduction1ViewModel, Introduction1View>();

            if (!IsSmallEcomScreen)
            {
                ContentView intro2 = (ContentView)ViewFactory.CreatePage<Introduction2ViewModel, Introduction2View>();

                introView.SetItems(intro1, intro2);
            }
            else
            {
                ContentView intro2 = (ContentView)ViewFactory.CreatePage<SmallIntroduction2ViewModel, SmallIntroduction2View>();

                introView.SetItems(intro1, intro2);
            }

            _welcomePage = result;

            NavigationPage.SetHasNavigationBar(result, false);

            return result;
        }

        /// <summary>
        /// Tells the alarm menu's view model its view is appearing whenever the flyout is shown or
        /// hidden; a sender that is not a FlyoutPage, or a menu without a binding context, is
        /// ignored.
        /// </summary>
        private void alarmMenuPresentedChanged(object sender, EventArgs e)
        {
            var presentedPage = sender as FlyoutPage;

            if (presentedPage != null)
            {
                var alarmMenu = presentedPage.Flyout as AlarmMenuView;

                if (alarmMenu?.BindingContext != null)
                {
                    (alarmMenu?.BindingContext as AlarmMenuViewModel)?.OnViewAppearing();
                }
            }
        }

        /// <summary>
        /// Same refresh for the main MenuView's view model on each change of the flyout's
        /// visibility.
        /// </summary>
        private void menuPresentedChanged(object sender, EventArgs e)
        {
            var presentedPage = sender as FlyoutPage;

            if (presentedPage != null)
            {
                var menu = presentedPage.Flyout as MenuView;

                if (menu?.BindingContext != null)
                {
                    (menu?.BindingContext as MenuViewModel)?.OnViewAppearing();
                }
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnSleep()
        {
            // Only logs under the GPS tag before passing the call on.
            Lo.Info("GPS", "OnSleep");

            base.OnSleep();
        }

        /// <summary>
        /// Keeps the three observers in fields so the Package listener below can start and stop the
        /// beacon observer later.
        /// </summary>
        private void runObservers()
        {
            _appModeObserver = Ioc.Resolve<IApplicationModeObserver>();
            _appModeObserver.Run();

            _statusObserver = Ioc.Resolve<IStatusObserver>();
            _statusObserver.Run();

            _beaconObserver = Ioc.Resolve<IBeaconObserver>();
            _beaconObserver.Run();

            // Package mode changes start or stop the beacon observer through
            // changeBeaconObsserverState.
            StateMachine.Manager.AddListener(StateKind.Package, changeBeaconObsserverState, false);

            // The scan mode follows the application mode behaviour and the paired Dräger device; the
            // portal's settings check it when loaded.
            CheckBleScanningMode();
            // Each of these state changes recomputes the scan mode from scratch.
            StateMachine.Manager.AddListener(StateKind.ApplicationModeBehaviorChanged, CheckBleScanningMode, false);
            StateMachine.Manager.AddListener(StateKind.DragerMode, CheckBleScanningMode, false);
            StateMachine.Manager.AddListener(StateKind.DragerPacStateChanged, CheckBleScanningMode, false);
        }

        /// <summary>
        /// Swaps in the shared background page, leaving MainPage alone when it is already showing.
        /// </summary>
        public void ShowBackgroundPage()
        {
            if (!(MainPage is BackgroundPage))
            {
                MainPage = _backgroundPage;
            }
        }

        /// <summary>
        /// Acts only when the background page is showing; it returns to the welcome page if one is
        /// set, otherwise to RootPage.
        /// </summary>
        public void HideBackgroundPage()
        {
            if (MainPage is BackgroundPage)
            {
                if (_welcomePage == null)
                {
                    MainPage = RootPage;
                }
                else
                {
                    MainPage = _welcomePage;
                }
            }
        }

        /// <summary>
        /// Only prepares the background page, starting its animation and setting the Quit message;
        /// it does not show it. IsQuitRequire is set to true here and nothing in this class clears
        /// it.
        /// </summary>
        public void SetQuitRequire()
        {
            this.IsQuitRequire = true;
            _backgroundPage.StartAnimation();
            _backgroundPage.SetPageType(PageMessage.Quit);
        }

        public void StopQuitAnimation()
        {
            _backgroundPage.StopAnimation();
        }

        /// <summary>
        /// Example with a minimum of 0.2: 0.1 sets low volume and notifies; a later 0.5 clears it
        /// and notifies; a following 0.6 changes nothing. A volume equal to the minimum matches
        /// neither branch and returns the previous flag.
        /// </summary>
        public bool CheckVolumeLevel(float minVolume, float volume)
        {
            if (volume < minVolume)
            {
                Config.Application.IsLowVolume = true;
                StateMachine.Manager.SoundModeManager().OnLowVolume();
            }
            else if (volume > minVolume && Config.Application.IsLowVolume || volume > minVolume && _isSoundIconNotInitilized)
            {
                _isSoundIconNotInitilized = false;

                Config.Application.IsLowVolume = false;
                StateMachine.Manager.SoundModeManager().OnLowVolume();
            }

            return Config.Application.IsLowVolume;
        }

        public bool IsQuitRequire { get; private set; }

        /// <summary>
        /// The beacon observer runs only in Lone package mode and is stopped in every other mode.
        /// </summary>
        private void changeBeaconObsserverState()
        {
            if (StateMachine.StateHolder.CurrentPackageMode == PackageMode.Lone)
            {
                _beaconObserver.Run();
            }
            else
            {
                _beaconObserver.Stop();
            }
        }
    }
}
