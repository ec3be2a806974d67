/*
 * Hosts an in-app checkout page in a browser frame and captures the license key that page returns.
 * The constructor reads command-line options that set the browser emulation version, the frame
 * size, the checkout address and whether the settings area is shown. The buy button loads the
 * checkout page into the frame and starts a 300 ms timer. Each tick scans the page's HTML for a
 * license-key comment, then saves the key beside the executable and shows it in a dialog. The
 * frame size properties drive the derived window sizes through change notifications.
 */
using mshtml;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace selnevex.Games.TicTacToe
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Polls the checkout page; it is started by the buy button and stopped on close or once a
        /// key is found.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer;
        private int _frameHeight = 590;
        private int _frameWidth = 750;
        private Uri _link = new Uri(DefaultLink);
        private Visibility _settingsVisibility = Visibility.Collapsed;

        public MainWindow()
        {
            // Runs before InitializeComponent, so the emulation version is applied before this
            // window's controls are created; a missing -v yields an empty string and falls to the
            // IE11 default.
            SetBrowserVersion(GetArgument("-v").ToLower());

            InitializeComponent();

            SetBrowserComboBox();
            SetDefaultFontFamily();

            _dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300d) };
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;

            try
            {
                // A key file saved by an earlier purchase hides the buy label at startup.
                if (File.Exists(LicenseKeyPath))
                    _buyLabel.Visibility = Visibility.Collapsed;
            }
            catch
            {
                // ignored
            }

            // A missing or non-numeric -h leaves the default of 590; values outside 100..2000 are
            // rejected by the setter.
            if (int.TryParse(GetArgument("-h"), out int height))
                FrameHeight = height;

            if (int.TryParse(GetArgument("-w"), out int width))
                FrameWidth = width;

            string link = GetArgument("-u");

            if (string.IsNullOrWhiteSpace(link))
                link = DefaultLink;

            // A malformed -u value makes the Uri constructor throw, which aborts window
            // construction.
            Link = new Uri(link);

            // -cb takes no value, so only its presence is tested instead of going through
            // GetArgument.
            if(Array.IndexOf(Environment.GetCommandLineArgs(), "-cb") >= 0)
                SettingsVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Checkout address used when -u is absent or blank.
        /// </summary>
        private const string DefaultLink = "https://checkout.example/CLIENT_ID/?scope=cart&cart=CART_ID&cfg=inapp_all_features";
        public int FrameHeight
        {
            get => _frameHeight;
            set
            {
                if (_frameHeight != value)
                {
                    // Out-of-range values are dropped, but both notifications below still fire, so
                    // bindings re-read the unchanged value.
                    if (value >= 100 && value <= 2000)
                        _frameHeight = value;

                    OnPropertyChanged();
                    // WindowHeight is derived from FrameHeight and has no setter of its own, so
                    // its change must be raised here.
                    OnPropertyChanged("WindowHeight");

                }
            }
        }

        public int FrameWidth
        {
            get => _frameWidth;
            set
            {
                if (_frameWidth != value)
                {
                    if (value >= 100 && value <= 2000)
                        _frameWidth = value;

                    OnPropertyChanged();
                    OnPropertyChanged("WindowWidth");

                }
            }
        }

        /// <summary>
        /// Adds room around the frame; with the defaults this gives 810 by 685.
        /// </summary>
        public int WindowWidth => FrameWidth + 60;
        public int WindowHeight => FrameHeight + 95;

        public Uri Link
        {
            get => _link;
            set
            {
                if (_link != value)
                {
                    _link = value;
                    OnPropertyChanged();
                }
            }
        }

        public Visibility SettingsVisibility
        {
            get => _settingsVisibility;
            set
            {
                if (_settingsVisibility != value)
                {
                    _settingsVisibility = value;
                    OnPropertyChanged();
                }
            }
        }

        private void _buyButton_Click(object sender, RoutedEventArgs e)
        {
            // Grows the window but never shrinks it; with default sizes it becomes at least 830 by
            // 725.
            if (WindowWidth + 20 > Width)
                Width = WindowWidth + 20;

            if (WindowHeight + 40 > Height)
                Height = WindowHeight + 40;

            _frame.Source = Link;
            _dispatcherTimer.Start();
            _orderProcessLabel.Visibility = Visibility.Visible;
            DoubleAnimation fadeInAnimation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromSeconds(0.3) };
            _orderProcessLabel.BeginAnimation(OpacityProperty, fadeInAnimation);
            // Locks the emulation choice while a checkout is in progress.
            _browserComboBox.IsEnabled = false;
        }
    
        private void _closeOrderProcessButton_Click(object sender, RoutedEventArgs e)
        {
            _dispatcherTimer.Stop();
            DoubleAnimation fadeOutAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromSeconds(0.2) };
            // Collapsing only after the fade ends keeps the overlay visible for the whole
            // animation.
            fadeOutAnimation.Completed += fadeOutAnimationCompleted;
            _orderProcessLabel.BeginAnimation(OpacityProperty, fadeOutAnimation);
        }

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Does nothing until the frame holds a WebBrowser with a loaded HTML document.
            if (_frame.Content is WebBrowser browser && browser.Document is HTMLDocument doc && doc.documentElement != null)
            {
                string html = doc.documentElement.innerHTML;
                // The key is expected inside an HTML comment such as "<!-- LICENSEKEY=ABC -->";
                // the marker is 16 characters, so the key starts at licensenPos + 16 and runs up
                // to " -->", giving "ABC".
                int licensenPos = html.IndexOf("<!-- LICENSEKEY=");
                if (licensenPos >= 0)
                {
                    int licenseKeyEndPos = html.IndexOf(" -->", licensenPos + "<!-- LICENSEKEY=".Length);
                    // A marker without its closing " -->" is ignored, and the next tick tries
                    // again.
                    if (licenseKeyEndPos >= 0)
                    {
                        string licenseKey = html.Substring(licensenPos + "<!-- LICENSEKEY=".Length, licenseKeyEndPos - (licensenPos + "<!-- LICENSEKEY=".Length));
                        // Stopping before the dialog opens keeps later ticks from reading the same
                        // key again while the modal dialog runs.
                        _dispatcherTimer.Stop();

                        try
                        {
                            // A failed write keeps the buy label visible, but the key is still
                            // shown to the user below.
                            File.WriteAllText(LicenseKeyPath, licenseKey);
                            _buyLabel.Visibility = Visibility.Collapsed;
                        }
                        catch
                        {
                            // Ignored
                        }

                        LicenseeKeyWindow licenseeKeyWindow = new LicenseeKeyWindow { LicenseeKey = licenseKey };
                        licenseeKeyWindow.Owner = this;
                        licenseeKeyWindow.ShowDialog();
                    }
                }
            }
        }

        private void fadeOutAnimationCompleted(object sender, EventArgs e)
        {
            _orderProcessLabel.Visibility = Visibility.Collapsed;
        }

        private string GetArgument(string option)
        {
            string[] args = Environment.GetCommandLineArgs();

            // Lets callers pass "h" or "-h" alike.
            if (!option.StartsWith("-"))
                option = "-" + option;

            int idx = Array.IndexOf(args, option);

            // Returns the token after the option, or an empty string when the option is absent or
            // last on the command line.
            if (idx >= 0 && args.Length > idx + 1)
                return args[idx + 1];

            return string.Empty;
        }

        private void SetDefaultFontFamily()
        {
            FontFamily arialFontFamily = new FontFamily("Arial");

            // These overrides change the default font for all TextElement, TextBlock and Label
            // instances in the process, not just this window.
            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(arialFontFamily));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(arialFontFamily));
            Control.FontFamilyProperty.OverrideMetadata(typeof(Label), new FrameworkPropertyMetadata(arialFontFamily));
        }

        public static string LicenseKeyPath
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Places License.txt in the folder of the running assembly, which the constructor
                // and the timer both use.
                sb.Append(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append("License.txt");
                return sb.ToString();
            }
        }

        private void BrowserComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that leave no ComboBoxItem selected.
            if (!(_browserComboBox.SelectedItem is ComboBoxItem comboBoxItem))
                return;

            SetBrowserVersion(comboBoxItem.Content.ToString());
        }

        private static void SetBrowserVersion(string version)
        {
            switch (version)
            {
                case "edge":
                    // "edge" maps to version 12; any unrecognized string falls back to 11.
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(12);
                    return;
                case "ie11":
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(11);
                    return;
                case "ie10":
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(10);
                    return;
                case "ie9":
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(9);
                    return;
                case "ie8":
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(8);
                    return;
                case "ie7":
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(7);
                    return;
                default:
                    InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(11);
                    break;
            }
        }

        private void SetBrowserComboBox()
        {
            // Detached so that setting the initial index below does not call SetBrowserVersion a
            // second time.
            _browserComboBox.SelectionChanged -= BrowserComboBox_OnSelectionChanged;

            switch (GetArgument("-v").ToLower())
            {
                case "ie11":
                    _browserComboBox.SelectedIndex = 4;
                    break;
                case "ie10":
                    _browserComboBox.SelectedIndex = 3;
                    break;
                case "ie9":
                    _browserComboBox.SelectedIndex = 2;
                    break;
                case "ie8":
                    _browserComboBox.SelectedIndex = 1;
                    break;
                case "ie7":
                    _browserComboBox.SelectedIndex = 0;
                    break;
                default:
                    // Index 4 is the IE11 entry, matching the emulation fallback used for unknown
                    // or missing -v values.
                    _browserComboBox.SelectedIndex = 4;
                    break;
            }

            _browserComboBox.SelectionChanged += BrowserComboBox_OnSelectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The two sides of a tic-tac-toe game.
    /// </summary>
    internal enum Player
    {
        PlayerX,
        PlayerO
    }
}
