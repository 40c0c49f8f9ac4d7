/*
 * Drives the main window of a reader that captures network packets and shows their content on one
 * tab per protocol: trackables, lighting universe modules and universes, Art-Net universes and
 * sACN universes. Network setup runs as a chain of selections. The adapter list is filled from the
 * system, picking an adapter fills its IPv4 addresses, picking an address starts a new
 * ReceivePacket capture, and picking a destination enables the protocol tabs that destination
 * allows. List data lives in shared static collections on RTTrPM, RTTrPL, ArtNet, SACN and
 * NetworkAddresses, which the capture side fills. Each list has a filter flag in Settings that
 * tells the selection handlers whether to read the full or the filtered collection. A second
 * window, AdvancedWindow, is shown, hidden and resized to match the selected tab.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cursors = System.Windows.Input.Cursors;

namespace RTTrP_Reader
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created once in the constructor and reused for the whole session; Btn_info_Click and
        /// MainWindow_stateChange only show and hide it, and the trackable selection handler
        /// rebinds its text fields.
        /// </summary>
        private AdvancedWindow advancedWindow;
        /// <summary>
        /// The current capture, or null before the first address is picked. A new instance replaces
        /// it on each address selection, and the old one is only told to stop through its
        /// continueCapturing flag.
        /// </summary>
        private ReceivePacket receivePacket;

        /// <summary>
        /// Sets the version label, disables every protocol tab and the info button until a
        /// destination and a tab are chosen, builds the three DMX label grids and records the UI
        /// synchronization context. Loaded-time bindings and the adapter scan happen later in
        /// Window_Loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            // getAppVersion has to run before currentAppVersion is read on the next line, because
            // the label copies whatever value is stored at that moment.
            Info.getAppVersion();
            this.version.Content = Info.currentAppVersion;
            // SetDebug overwrites the label set just above, so it must come after it. Calls to
            // both Conditional methods are removed by the compiler unless the matching symbol is
            // defined.
            this.SetDebug();
            this.SetRelease();

            // Lets the advanced window follow this window when it is minimized and restored.
            this.StateChanged += MainWindow_stateChange;

            //initialize the Advanced Information Window and set window style and disable elements in general window
            this.advancedWindow = new AdvancedWindow();
            this.advancedWindow.WindowStyle = WindowStyle.SingleBorderWindow;
            // The four protocol tabs stay disabled until
            // List_destination_addresses_SelectionChanged enables them from the selected
            // destination's flags.
            this.tab_rttrpm.IsEnabled = false;
            this.tab_rttrpl.IsEnabled = false;
            this.tab_artnet.IsEnabled = false;
            this.tab_sacn.IsEnabled = false;
            // The info button stays greyed out at half opacity until a protocol tab (index 1 to 4)
            // is selected in Tc_protocol_SelectionChanged.
            this.btn_info.IsEnabled = false;
            this.btn_info.Opacity = 0.5;

            //set index of the comboboxes
            this.cb_rttrpl_view.SelectedIndex = 0;

            //setup output grids
            this.SetupRTTrPLGrid();
            // Each grid setup binds four label lists to Channels[0] through Channels[3] of the
            // matching label object. All three grids are built once here, before any packet
            // arrives.
            this.SetupArtNetGrid();
            this.SetupsACNGrid();

            //capture the UI context, the capture thread adds Art-Net and sACN universes through it
            Functions.uiContext = System.Threading.SynchronizationContext.Current;
        }

        /// <summary>
        /// With Conditional("DEBUG") the call in the constructor exists only in builds that define
        /// DEBUG. Release builds keep the plain version text.
        /// </summary>
        [Conditional("DEBUG")]
        private void SetDebug()
        {
            // Appends the marker to the version rather than to the current label text. Calling it
            // twice would still give a single " [DEBUG]".
            this.version.Content = Info.currentAppVersion + " [DEBUG]";
        }

        /// <summary>
        /// An empty counterpart whose call is likewise removed unless RELEASE is defined. As
        /// written, it changes nothing in either build.
        /// </summary>
        [Conditional("RELEASE")]
        private void SetRelease()
        {

        }

        /* ++++++++ START LOADING THE FORM ++++++++ */

        //load ItemsSources to the Windows Controlls, that need a source with entrys loaded at the start of the application
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The latency text box binds against the shared packet object, so it shows whatever
            // the parser writes to that object.
            this.txt_latency_average.DataContext = PacketData.rttrpPacket;
            // The lists are bound to the shared collections themselves, not copies. Every later
            // Clear and Add on NetworkAddresses or the protocol collections shows up in these
            // lists without rebinding.
            this.list_network_adapters.ItemsSource = NetworkAddresses.EthernetAdapters;
            this.list_adapter_addresses.ItemsSource = NetworkAddresses.AdapterAddresses;
            this.list_destination_addresses.ItemsSource = NetworkAddresses.DestinationAddresses;
            this.list_trackables.ItemsSource = RTTrPM.Trackables;
            this.list_rttrpl_spot_universe.ItemsSource = RTTrPL.UniverseModules;
            this.list_rttrpl_universe.ItemsSource = RTTrPL.RTTrPLUniverses;
            this.list_artnet_universe.ItemsSource = ArtNet.ArtNetUniverses;
            this.list_sacn_universe.ItemsSource = SACN.sACNUniverses;

            //get all eligible network interfaces
            GetNetworkInterfaces();
        }

        /* -------- END LOADING THE FORM -------- */


        /* ++++++++ START FUNCTION ELEMENTS ++++++++ */

        //check if loopback option is activated
        private void cb_loopback_Checked(object sender, RoutedEventArgs e)
        {
            // Changing the flag alone has no effect on the list. The rescan right after applies
            // it, and it also stops any running capture.
            Settings.LoopbackEnabled = true;
            this.GetNetworkInterfaces();
        }
        //check if loopback option is deactivated
        private void cb_loopback_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings.LoopbackEnabled = false;
            this.GetNetworkInterfaces();
        }


        //check if wireless option is activated
        private void cb_wireless_Checked(object sender, RoutedEventArgs e)
        {
            // Works the same way as the loopback option: the flag is read only inside
            // GetNetworkInterfaces, so the rescan must follow the assignment.
            Settings.WirelessEnabled = true;
            this.GetNetworkInterfaces();
        }
        //check if wireless option is deactivated
        private void cb_wireless_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings.WirelessEnabled = false;
            this.GetNetworkInterfaces();
        }


        //check which radiobutton was activated and set the parsing algorithm
        private void rb_2_4_2_0_Checked(object sender, RoutedEventArgs e)
        {
            // The three radio buttons map to RTTrPMVersion values 3, 2 and 1. The parser reads the
            // value from Settings, so a change takes effect for the next packets parsed, not for
            // ones already shown.
            Settings.RTTrPMVersion = 3;
        }
        private void rb_2_4_1_0_Checked(object sender, RoutedEventArgs e)
        {
            Settings.RTTrPMVersion = 2;
        }
        private void rb_1_8_7_0_Checked(object sender, RoutedEventArgs e)
        {
            Settings.RTTrPMVersion = 1;
        }

        //activate the latency tester
        private void btn_latency_start_Click(object sender, RoutedEventArgs e)
        {
            // Start and stop are kept mutually exclusive, so at any time only one of the two
            // buttons can be pressed and the flag cannot be set twice in a row from here.
            this.btn_latency_start.IsEnabled = false;
            this.btn_latency_stop.IsEnabled = true;

            // Only a shared flag is set here. Whatever measures latency reads
            // Settings.LatencyTesterEnabled, and its result appears in txt_latency_average through
            // the binding made in Window_Loaded.
            Settings.LatencyTesterEnabled = true;
        }

        //deactivate the latency tester
        private void btn_latency_stop_Click(object sender, RoutedEventArgs e)
        {
            this.btn_latency_start.IsEnabled = true;
            this.btn_latency_stop.IsEnabled = false;

            Settings.LatencyTesterEnabled = false;
        }

        //act on the button to show the Advanced Information Window
        private void Btn_info_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle. A visible window is hidden, and a hidden one is shown and laid out
            // for the current tab.
            if (this.advancedWindow.IsVisible)
            {
                this.advancedWindow.Hide();
                // Settings.advancedWindowVisible records what the user chose.
                // MainWindow_stateChange uses it so that minimizing and restoring bring back only
                // a window the user had opened.
                Settings.advancedWindowVisible = false;
                // Both border colors share the same RGB part and differ only in the alpha byte.
                // The lower alpha marks the inactive state and the higher one the active state, a
                // pattern that recurs in every tab highlight in this window.
                this.border_info.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
            }
            else
            {
                // Show is called first inside the try. If it throws (a WPF window that was already
                // closed cannot be shown again), the flag, border color and layout after it are
                // skipped and the empty catch leaves everything as it was.
                try
                {
                    this.advancedWindow.Show();
                    Settings.advancedWindowVisible = true;
                    this.border_info.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                    // The layout runs on every open, so the visible group boxes and the window
                    // height always match the tab that is selected at that moment.
                    this.ConfigureAdvancedWindow();

                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Restoring or maximizing shows the advanced window again, and minimizing hides it, but
        /// only while advancedWindowVisible is true. A window closed with the info button stays
        /// hidden through these changes.
        /// </summary>
        private void MainWindow_stateChange(object sender, EventArgs e)
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                case WindowState.Maximized:
                    // Normal and Maximized share one branch, so going straight from minimized to
                    // maximized also restores the advanced window.
                    if (Settings.advancedWindowVisible) this.advancedWindow.Show();
                    break;

                case WindowState.Minimized:
                    // Hide keeps the window object alive, so its bindings and DataContexts survive
                    // and it comes back unchanged on restore.
                    if (Settings.advancedWindowVisible) this.advancedWindow.Hide();
                    break;
            }
        }

        //Event when the application is closed
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //Shutdown rad receiver thread if it exists
            if (this.receivePacket != null)
            {
                // Capturing is stopped only by clearing the flag on the ReceivePacket. How soon
                // the capture loop notices the flag depends on that class.
                this.receivePacket.continueCapturing = false;
            }
        }

        //Enable window dragging when not fullscreened
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag. DragMove must be called while the left button is
            // held down, and WPF throws otherwise.
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove blocks until the button is released and moves the whole window with the
                // mouse.
                this.DragMove();
            }
        }

        //Minimize Window on button click
        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            // Setting the state raises StateChanged, so MainWindow_stateChange also hides the
            // advanced window if it is open.
            this.WindowState = WindowState.Minimized;
        }

        //Exit the software (Method is automaticly generated, do not change name)
        private void Exit_button_Click(object sender, RoutedEventArgs e)
        {
            //Close the application
            Application.Current.Shutdown();
        }

        // Query the network interfaces.
        private void GetNetworkInterfaces()
        {
            //Shutdown receiver thread to forcefully reload packets
            if (this.receivePacket != null)
            {
                // Rescanning invalidates the selected adapter and address, so the running capture
                // is told to stop first. A new capture starts only when
                // List_adapter_addresses_SelectionChanged sees a valid address again.
                this.receivePacket.continueCapturing = false;
            }

            //Clear Address Lists
            NetworkAddresses.EthernetAdapters.Clear();
            // Addresses belong to the previously selected adapter, so they are cleared together
            // with the adapter list to avoid showing stale entries. DestinationAddresses is not
            // cleared here.
            NetworkAddresses.AdapterAddresses.Clear();

            //Check all Adapters in the system
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Each adapter falls into at most one branch. For example, a wireless adapter with
                // WirelessEnabled false fails the first two tests and is not Ethernet, so it is
                // skipped; tunnel or other interface types never match.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback && Settings.LoopbackEnabled)
                {
                    NetworkAddresses.EthernetAdapters.Add(adapter);
                }
                else if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && Settings.WirelessEnabled)
                {
                    NetworkAddresses.EthernetAdapters.Add(adapter);
                }
                else if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    // Ethernet adapters are always listed, whatever the two checkbox flags say.
                    NetworkAddresses.EthernetAdapters.Add(adapter);
                }
            }
        }

        //Setup RTTrPL Grid
        private void SetupRTTrPLGrid()
        {
            //Assign DMX Slots to Channels
            RTTrPL.RTTrPLUniverseLabels.DistributeChannelLabels();

            //Assign data to UniverseLabels
            this.lb_rttrpl_dmx_p1.ItemsSource = RTTrPL.RTTrPLUniverseLabels.Channels[0];
            // The four list boxes show the four label pages, Channels[0] to Channels[3], which are
            // later paired with the four DMX output grids of the same index.
            this.lb_rttrpl_dmx_p2.ItemsSource = RTTrPL.RTTrPLUniverseLabels.Channels[1];
            this.lb_rttrpl_dmx_p3.ItemsSource = RTTrPL.RTTrPLUniverseLabels.Channels[2];
            this.lb_rttrpl_dmx_p4.ItemsSource = RTTrPL.RTTrPLUniverseLabels.Channels[3];
        }

        //Setup ArtNet Grid
        private void SetupArtNetGrid()
        {
            //Assign DMX Slots to Channels
            ArtNet.ArtNetUniverseLabels.DistributeChannelLabels();

            //Assign data to UniverseLabels
            this.lb_artnet_dmx_p1.ItemsSource = ArtNet.ArtNetUniverseLabels.Channels[0];
            // Same four-page binding as the lighting grid, using the Art-Net label object.
            this.lb_artnet_dmx_p2.ItemsSource = ArtNet.ArtNetUniverseLabels.Channels[1];
            this.lb_artnet_dmx_p3.ItemsSource = ArtNet.ArtNetUniverseLabels.Channels[2];
            this.lb_artnet_dmx_p4.ItemsSource = ArtNet.ArtNetUniverseLabels.Channels[3];
        }

        //Setup sACN Grid
        private void SetupsACNGrid()
        {
            //Assign DMX Slots to Channels
            SACN.sACNUniverseLabels.DistributeChannelLabels();

            //Assign data to UniverseLabels
            this.lb_sacn_dmx_p1.ItemsSource = SACN.sACNUniverseLabels.Channels[0];
            // Same four-page binding, using the sACN label object.
            this.lb_sacn_dmx_p2.ItemsSource = SACN.sACNUniverseLabels.Channels[1];
            this.lb_sacn_dmx_p3.ItemsSource = SACN.sACNUniverseLabels.Channels[2];
            this.lb_sacn_dmx_p4.ItemsSource = SACN.sACNUniverseLabels.Channels[3];
        }

        //RTTrPM: Sort and filter the trackable list (with sorting on specific button click)
        private void RTTrPMTrackableSortFilter(bool sort)
        {
            // The catch resets pauseParsing, so an exception thrown while sorting cannot leave
            // parsing paused for good. It also swallows any error from Filter or from assigning
            // ItemsSource.
            try
            {
                // pauseParsing wraps only the sort, so the collection is not reordered while the
                // parser writes into it. Filtering runs afterwards with parsing active again.
                if (sort)
                {
                    //pause parsing
                    Settings.pauseParsing = true;

                    //sort the list
                    Functions.Sort(RTTrPM.Trackables);

                    //continue parsing
                    Settings.pauseParsing = false;
                }

                // Filter is called on every path, even with empty text, and the second argument
                // selects the list: 1 trackables, 2 universe modules, 3 lighting universes, 4
                // Art-Net, 5 sACN.
                Functions.Filter(txt_rttrpm_filter.Text, 1);

                // Empty text means no filter. The full collection is shown and the flag is
                // cleared; any other text shows the filtered collection.
                if (txt_rttrpm_filter.Text == "")
                {
                    // The flag is set before ItemsSource, so if swapping the source raises
                    // SelectionChanged, List_trackables_SelectionChanged already indexes the
                    // collection the list now shows.
                    Settings.RTTrPMFilterActive = false;
                    this.list_trackables.ItemsSource = RTTrPM.Trackables;
                }
                else
                {
                    Settings.RTTrPMFilterActive = true;
                    this.list_trackables.ItemsSource = RTTrPM.FilteredTrackables;
                }
            }
            catch (Exception) { Settings.pauseParsing = false; }
        }

        //RTTrPL: Sort and filter the universe module list (with sorting on specific button click)
        private void RTTrPLUniverseModuleSortFilter(bool sort)
        {
            try
            {
                if (sort)
                {
                    //pause parsing
                    Settings.pauseParsing = true;

                    //sort the list
                    Functions.Sort(RTTrPL.UniverseModules);

                    //continue parsing
                    Settings.pauseParsing = false;
                }

                // The universe-module variant of the same steps, using filter selector 2 and its
                // own flag.
                Functions.Filter(txt_rttrpl_spot_universe_filter.Text, 2);

                // RTTrPLUniverseModulesFilterActive must stay in step with the list's ItemsSource,
                // because List_rttrpl_spot_universe_SelectionChanged picks its collection from
                // that flag.
                if (txt_rttrpl_spot_universe_filter.Text == "")
                {
                    Settings.RTTrPLUniverseModulesFilterActive = false;
                    this.list_rttrpl_spot_universe.ItemsSource = RTTrPL.UniverseModules;
                }
                else
                {
                    Settings.RTTrPLUniverseModulesFilterActive = true;
                    this.list_rttrpl_spot_universe.ItemsSource = RTTrPL.FilteredUniverseModules;
                }
            }
            catch (Exception) { Settings.pauseParsing = false; }
        }

        //RTTrPL: Sort and filter the universe list (in the output) (with sorting on specific button click)
        private void RTTrPLUniverseSortFilter(bool sort)
        {
            try
            {
                if (sort)
                {
                    //pause parsing
                    Settings.pauseParsing = true;

                    //sort the list
                    Functions.Sort<Universe>(RTTrPL.RTTrPLUniverses);

                    //continue parsing
                    Settings.pauseParsing = false;
                }

                // The lighting-universe variant, using selector 3. The sort call names its element
                // type Universe explicitly; the other sorts infer it.
                Functions.Filter(txt_rttrpl_universe_filter.Text, 3);

                if (txt_rttrpl_universe_filter.Text == "")
                {
                    Settings.RTTrPLUniverseFilterActive = false;
                    this.list_rttrpl_universe.ItemsSource = RTTrPL.RTTrPLUniverses;
                }
                else
                {
                    Settings.RTTrPLUniverseFilterActive = true;
                    this.list_rttrpl_universe.ItemsSource = RTTrPL.FilteredRTTrPLUniverses;
                }
            }
            catch (Exception) { Settings.pauseParsing = false; }
        }

        //ArtNet: Sort and filter the universe list (with sorting on specific button click)
        private void ArtNetUniverseSortFilter(bool sort)
        {
            try
            {
                if (sort)
                {
                    //pause parsing
                    Settings.pauseParsing = true;

                    //sort the list
                    Functions.Sort(ArtNet.ArtNetUniverses);

                    //continue parsing
                    Settings.pauseParsing = false;
                }

                // The Art-Net variant, using selector 4 and ArtNetFilterActive.
                Functions.Filter(txt_artnet_filter.Text, 4);

                if (txt_artnet_filter.Text == "")
                {
                    Settings.ArtNetFilterActive = false;
                    this.list_artnet_universe.ItemsSource = ArtNet.ArtNetUniverses;
                }
                else
                {
                    Settings.ArtNetFilterActive = true;
                    this.list_artnet_universe.ItemsSource = ArtNet.FilteredArtNetUniverses;
                }
            }
            catch (Exception) { Settings.pauseParsing = false; }
        }

        //sACN: Sort and filter the universe list (with sorting on specific button click)
        private void SACNUniverseSortFilter(bool sort)
        {
            try
            {
                if (sort)
                {
                    //pause parsing
                    Settings.pauseParsing = true;

                    //sort the list
                    Functions.Sort(SACN.sACNUniverses);

                    //continue parsing
                    Settings.pauseParsing = false;
                }

                // The sACN variant, using selector 5 and sACNFilterActive.
                Functions.Filter(txt_sacn_filter.Text, 5);

                if (txt_sacn_filter.Text == "")
                {
                    Settings.sACNFilterActive = false;
                    this.list_sacn_universe.ItemsSource = SACN.sACNUniverses;
                }
                else
                {
                    Settings.sACNFilterActive = true;
                    this.list_sacn_universe.ItemsSource = SACN.FilteredsACNUniverses;
                }
            }
            catch (Exception) { Settings.pauseParsing = false; }
        }

        //Configure the Advanced Window (also used for showing/hiding elements)
        private void ConfigureAdvancedWindow()
        {
            // On the home tab nothing changes, and the advanced window keeps the layout of the
            // last protocol tab. The settings tab satisfies none of the four branches either, so
            // it also leaves the layout as it was.
            if (!this.tab_home.IsSelected)
            {
                if (this.tab_rttrpm.IsSelected)
                {
                    // Both tracking-packet tabs show the shared gb_rttrp group. They differ only
                    // in whether the trackables group or the lighting output group sits below it.
                    this.advancedWindow.gb_rttrp.Visibility = System.Windows.Visibility.Visible;
                    this.advancedWindow.gb_art_net.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_sacn.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_trackables.Visibility = System.Windows.Visibility.Visible;
                    this.advancedWindow.gb_lighting_output.Visibility = System.Windows.Visibility.Collapsed;

                    // The height is the sum of the visible groups' ActualHeight plus fixed
                    // offsets. For example, with group heights of 100, 80 and 200 it becomes 28 +
                    // 100 + 10 + 80 + 10 + 200 + 25 + 3 = 456.
                    this.advancedWindow.Height = 28 + this.advancedWindow.gb_addresses.ActualHeight + 10 + this.advancedWindow.gb_rttrp.ActualHeight + 10 + this.advancedWindow.gb_trackables.ActualHeight + 25 + 3;
                }
                else if (this.tab_rttrpl.IsSelected)
                {
                    this.advancedWindow.gb_rttrp.Visibility = System.Windows.Visibility.Visible;
                    this.advancedWindow.gb_art_net.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_sacn.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_trackables.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_lighting_output.Visibility = System.Windows.Visibility.Visible;

                    // Same sum as the trackables tab, with gb_lighting_output in place of
                    // gb_trackables.
                    this.advancedWindow.Height = 28 + this.advancedWindow.gb_addresses.ActualHeight + 10 + this.advancedWindow.gb_rttrp.ActualHeight + 10 + this.advancedWindow.gb_lighting_output.ActualHeight + 25 + 3;
                }
                else if (this.tab_artnet.IsSelected)
                {
                    this.advancedWindow.gb_rttrp.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_art_net.Visibility = System.Windows.Visibility.Visible;
                    this.advancedWindow.gb_sacn.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_trackables.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_lighting_output.Visibility = System.Windows.Visibility.Collapsed;

                    // Only two groups are visible here, so the sum has one gap of 10 less. With
                    // heights of 100 and 150 it gives 28 + 100 + 10 + 150 + 25 + 3 = 316.
                    this.advancedWindow.Height = 28 + this.advancedWindow.gb_addresses.ActualHeight + 10 + this.advancedWindow.gb_art_net.ActualHeight + 25 + 3;
                }
                else if (this.tab_sacn.IsSelected)
                {
                    this.advancedWindow.gb_rttrp.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_art_net.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_sacn.Visibility = System.Windows.Visibility.Visible;
                    this.advancedWindow.gb_trackables.Visibility = System.Windows.Visibility.Collapsed;
                    this.advancedWindow.gb_lighting_output.Visibility = System.Windows.Visibility.Collapsed;

                    // Same two-group sum as Art-Net, using the sACN group height.
                    this.advancedWindow.Height = 28 + this.advancedWindow.gb_addresses.ActualHeight + 10 + this.advancedWindow.gb_sacn.ActualHeight + 25 + 3;
                }
            }
        }

        /// <summary>
        /// Rebuilds the address list from the newly picked adapter. On a cleared selection (index
        /// -1) the address list is left as it is; GetNetworkInterfaces has already emptied it when
        /// the adapters were reloaded.
        /// </summary>
        private void List_network_adapters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard keeps the as-cast below from producing null when nothing is selected.
            if (this.list_network_adapters.SelectedIndex != -1)
            {
                //Clear Address Lists
                NetworkAddresses.AdapterAddresses.Clear();

                //Check all addresses of the selected Adapter in the system
                foreach (UnicastIPAddressInformation address in (this.list_network_adapters.SelectedItem as NetworkInterface).GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork && address.Address.GetAddressBytes()[0] != 169)
                    {
                        // Adding to the bound collection updates the address list at once.
                        // Selecting one of its entries then starts a capture.
                        NetworkAddresses.AdapterAddresses.Add(address);
                    }
                }
            }
        }

        /// <summary>
        /// Every change of the selected address ends the current capture. A new one is started only
        /// if an address is still selected, so clearing the list stops capturing without replacing
        /// it.
        /// </summary>
        private void List_adapter_addresses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Shutdown rad receiver thread if it exists
            if (this.receivePacket != null)
            {
                // The old instance is not awaited. It receives the stop signal, and the field is
                // overwritten just below, so two captures may overlap briefly while the old one
                // winds down.
                this.receivePacket.continueCapturing = false;
            }

            //Create new ReceivePacket Instance and Start capturing with the selected Address
            if (this.list_adapter_addresses.SelectedIndex != -1)
            {
                // A fresh ReceivePacket is created for each address rather than reusing the
                // stopped one, so the new capture begins with its own state.
                receivePacket = new ReceivePacket();
                // The capture gets the selected unicast address and the destination list control
                // itself, not a copy of its items.
                receivePacket.StartCapturing(this.list_adapter_addresses.SelectedItem as UnicastIPAddressInformation, this.list_destination_addresses);
            }
        }

        /// <summary>
        /// Whatever is selected becomes NetworkAddresses.selectedDestinationAddress. Its four flags
        /// then switch the four protocol tabs on or off one by one.
        /// </summary>
        private void List_destination_addresses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, a new default DestinationAddress stands in, so the flag reads
            // below never dereference null.
            if (this.list_destination_addresses.SelectedIndex == -1)
            {
                // The fresh object carries whatever default flag values DestinationAddress has,
                // and those decide which tabs stay enabled after the selection is cleared.
                NetworkAddresses.selectedDestinationAddress = new DestinationAddress();
            }
            else NetworkAddresses.selectedDestinationAddress = this.list_destination_addresses.SelectedItem as DestinationAddress;


            // Each if/else pair sets one tab's IsEnabled to exactly the matching flag, for example
            // RTTrPMEnabled true enables tab_rttrpm and false disables it.
            if(NetworkAddresses.selectedDestinationAddress.RTTrPMEnabled)
            {
                this.tab_rttrpm.IsEnabled = true;

            }
            else
            {
                this.tab_rttrpm.IsEnabled = false;

            }

            // Same rule for the lighting tab and RTTrPLEnabled.
            if (NetworkAddresses.selectedDestinationAddress.RTTrPLEnabled)
            {
                this.tab_rttrpl.IsEnabled = true;

            }
            else
            {
                this.tab_rttrpl.IsEnabled = false;

            }

            // Same rule for the Art-Net tab and ArtNetEnabled.
            if (NetworkAddresses.selectedDestinationAddress.ArtNetEnabled)
            {
                this.tab_artnet.IsEnabled = true;

            }
            else
            {
                this.tab_artnet.IsEnabled = false;

            }

            // Same rule for the sACN tab and SACNEnabled.
            if (NetworkAddresses.selectedDestinationAddress.SACNEnabled)
            {
                this.tab_sacn.IsEnabled = true;
            }
            else
            {
                this.tab_sacn.IsEnabled = false;

            }
        }

        //Change Borders behind Tabs
        private void Tc_protocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so list boxes, combo boxes and inner
            // tab controls inside the tabs also raise it here. Checking the source's name limits
            // the reaction to tc_protocol itself.
            if (e.Source is TabControl && (e.Source as TabControl).Name == "tc_protocol")
            {
                //change boarder color of first step
                this.border_home.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                // All six borders are first reset to the inactive color, and the switch below then
                // marks only the selected one, so exactly one border is highlighted after each
                // change.
                this.border_rttrpm.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_rttrpl.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_artnet.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_sacn.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_settings.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");

                // Index 0 is home and index 5 is settings; indexes 1 to 4 are the protocol tabs.
                // Only those four record selectedTab, enable the info button and reset the
                // destination port.
                switch (this.tc_protocol.SelectedIndex)
                {
                    // Returning to home only moves the highlight. btn_info keeps its previous
                    // enabled state, and the advanced window keeps its layout because
                    // ConfigureAdvancedWindow ignores the home tab.
                    case 0:
                        this.border_home.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 1:
                        this.border_rttrpm.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        // selectedTab stores the same number as the tab index (1 to 4), so code
                        // elsewhere can tell which protocol is being viewed.
                        Settings.selectedTab = 1;
                        this.btn_info.IsEnabled = true;
                        this.btn_info.Opacity = 1;
                        // Each protocol tab switch clears destinationPortSet and sets the port
                        // back to 0. Code that checks destinationPortSet has to choose the port
                        // again for the new protocol.
                        Settings.destinationPortSet = false;
                        NetworkAddresses.selectedDestinationPort = 0;
                        break;
                    case 2:
                        this.border_rttrpl.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        Settings.selectedTab = 2;
                        this.btn_info.IsEnabled = true;
                        this.btn_info.Opacity = 1;
                        Settings.destinationPortSet = false;
                        NetworkAddresses.selectedDestinationPort = 0;
                        break;
                    case 3:
                        this.border_artnet.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        Settings.selectedTab = 3;
                        this.btn_info.IsEnabled = true;
                        this.btn_info.Opacity = 1;
                        Settings.destinationPortSet = false;
                        NetworkAddresses.selectedDestinationPort = 0;
                        break;
                    case 4:
                        this.border_sacn.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        Settings.selectedTab = 4;
                        this.btn_info.IsEnabled = true;
                        this.btn_info.Opacity = 1;
                        Settings.destinationPortSet = false;
                        NetworkAddresses.selectedDestinationPort = 0;
                        break;
                    // The settings tab is highlighted only; selectedTab, the port and btn_info
                    // stay as the previous tab left them.
                    case 5:
                        this.border_settings.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                }

                // Runs on every top-level tab change, so an already open advanced window resizes
                // to the new tab at once.
                this.ConfigureAdvancedWindow();
            }
        }

        //call RTT trackable list sort and filter (with filtering)
        private void txt_rttrpm_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing filters without sorting; the sort happens only on the sort button.
            this.RTTrPMTrackableSortFilter(false);
        }

        //call RTT trackable list sort and filter (with sorting)
        private void btn_rttrpm_sort_Click(object sender, RoutedEventArgs e)
        {
            // The button sorts first and then filters again with the current text.
            this.RTTrPMTrackableSortFilter(true);
        }

        //if selection of the trackable changed, show its current state
        private void List_trackables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every control below is bound to the same trackable object, so its bindings display
            // the fields of that one trackable. Any exception, such as an out-of-range index when
            // the selection is cleared (SelectedIndex -1), is swallowed, and the previous bindings
            // stay.
            try
            {
                // The flag picks the collection that matches the list's current ItemsSource. List
                // positions differ between the two collections: index 0 in a filtered list may be
                // index 5 in Trackables, and reading the wrong collection would bind another
                // trackable.
                if (!Settings.RTTrPMFilterActive)
                {
                    // The six header fields live in the advanced window, so its text boxes are
                    // rebound even while that window is hidden.
                    this.advancedWindow.txt_trackable_type.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_size.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_name_length.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_name.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_timestamp.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_number_of_packet_modules.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    // Position, velocity, acceleration, quaternion, rotation and order fields in
                    // this window all share the one trackable as DataContext.
                    this.X.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Y.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Z.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    this.Vx.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vy.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vz.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    this.Ax.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Ay.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Az.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    this.Qx.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Qy.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Qz.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Qw.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    this.R1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.R2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.R3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    this.Order.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for X1, Y1 and Z1
                    this.X1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Y1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Z1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Vx1, Vy1 and Vz1
                    this.Vx1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vy1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vz1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Ax1, Ay1 and Az1
                    this.Ax1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Ay1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Az1.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for X2, Y2 and Z2
                    this.X2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Y2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Z2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Vx2, Vy2 and Vz2
                    this.Vx2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vy2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vz2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Ax2, Ay2 and Az2
                    this.Ax2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Ay2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Az2.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for X3, Y3 and Z3
                    this.X3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Y3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Z3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Vx3, Vy3 and Vz3
                    this.Vx3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vy3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Vz3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Data for Ax3, Ay3 and Az3
                    this.Ax3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Ay3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                    this.Az3.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];

                    //Current Info for collisions with other trackables
                    this.list_collisions.DataContext = RTTrPM.Trackables[this.list_trackables.SelectedIndex];
                }
                else if (Settings.RTTrPMFilterActive)
                {
                    // Mirrors the unfiltered branch line for line, reading FilteredTrackables at
                    // the list's index instead.
                    this.advancedWindow.txt_trackable_type.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_size.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_name_length.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_name.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_timestamp.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.advancedWindow.txt_trackable_number_of_packet_modules.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.X.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Y.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Z.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.Vx.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vy.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vz.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.Ax.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Ay.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Az.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.Qx.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Qy.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Qz.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Qw.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.R1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.R2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.R3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    this.Order.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for X1, Y1 and Z1
                    this.X1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Y1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Z1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Vx1, Vy1 and Vz1
                    this.Vx1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vy1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vz1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Ax1, Ay1 and Az1
                    this.Ax1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Ay1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Az1.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for X2, Y2 and Z2
                    this.X2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Y2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Z2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Vx2, Vy2 and Vz2
                    this.Vx2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vy2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vz2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Ax2, Ay2 and Az2
                    this.Ax2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Ay2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Az2.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for X3, Y3 and Z3
                    this.X3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Y3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Z3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Vx3, Vy3 and Vz3
                    this.Vx3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vy3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Vz3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Data for Ax3, Ay3 and Az3
                    this.Ax3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Ay3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                    this.Az3.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];

                    //Current Info for collisions with other trackables
                    this.list_collisions.DataContext = RTTrPM.FilteredTrackables[this.list_trackables.SelectedIndex];
                }
            }
            catch (Exception) { }
        }

        //Show correct grid depending on selected view option
        private void cb_rttrpl_view_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 shows the channel block layout and index 1 shows the universe output layout.
            // Each choice makes one grid of each pair visible and collapses the other. Any other
            // index leaves visibility unchanged.
            try
            {   //Channel Block View
                // The channel-block view shows the universe-module list with its channel block
                // table. The universe list and the four DMX output tabs are hidden.
                if (this.cb_rttrpl_view.SelectedIndex == 0)
                {
                    //RTT Universe
                    this.grid_rttrpl_universe.Visibility = System.Windows.Visibility.Collapsed;
                    this.grid_rttrpl_spot_universe.Visibility = System.Windows.Visibility.Visible;

                    //Universe Modules
                    this.tc_rttrpl_dmx.Visibility = System.Windows.Visibility.Collapsed;
                    this.grid_rttrpl_channel_block.Visibility = System.Windows.Visibility.Visible;

                }//Universe Module View
                else if (this.cb_rttrpl_view.SelectedIndex == 1)
                {
                    //RTT Universe
                    this.grid_rttrpl_universe.Visibility = System.Windows.Visibility.Visible;
                    // The universe view reverses both pairs, showing the universe list and the DMX
                    // tab control instead.
                    this.grid_rttrpl_spot_universe.Visibility = System.Windows.Visibility.Collapsed;

                    //Universe Modules
                    this.tc_rttrpl_dmx.Visibility = System.Windows.Visibility.Visible;
                    this.grid_rttrpl_channel_block.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception) { }
        }

        //call RTTrPL universe module list sort and filter (with filtering)
        private void txt_rttrpl_spot_universe_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing in the module filter re-filters without sorting.
            this.RTTrPLUniverseModuleSortFilter(false);
        }

        //call RTTrPL universe module list sort and filter (with sorting)
        private void btn_rttrpl_spot_universe_sort_Click(object sender, RoutedEventArgs e)
        {
            // The button sorts the modules, then re-applies the current filter text.
            this.RTTrPLUniverseModuleSortFilter(true);
        }

        //if selection of the module changed, refesh label and channel block table
        private void List_rttrpl_spot_universe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the heading to the module's ID and shows that module's channel blocks in the
            // data grid. An invalid index, for example -1 after the list source is swapped, is
            // swallowed and leaves the previous content.
            try
            {
                // The flag must match the list's ItemsSource as set by
                // RTTrPLUniverseModuleSortFilter, otherwise the index would point into the wrong
                // collection.
                if (!Settings.RTTrPLUniverseModulesFilterActive)
                {
                    //write the name of the universewith the channel blocks
                    this.txt_rttrpl_spot_selected_universe.Text = "DMX Values: Universe " + RTTrPL.UniverseModules[this.list_rttrpl_spot_universe.SelectedIndex].ID;

                    //show channel blocks
                    this.dg_rttrpl_channel_block.ItemsSource = RTTrPL.UniverseModules[this.list_rttrpl_spot_universe.SelectedIndex].ChannelBlocks;
                }
                else if (Settings.RTTrPLUniverseModulesFilterActive)
                {
                    //write the name of the universewith the channel blocks
                    this.txt_rttrpl_spot_selected_universe.Text = "DMX Values: Universe " + RTTrPL.FilteredUniverseModules[this.list_rttrpl_spot_universe.SelectedIndex].ID;

                    //show channel blocks
                    this.dg_rttrpl_channel_block.ItemsSource = RTTrPL.FilteredUniverseModules[this.list_rttrpl_spot_universe.SelectedIndex].ChannelBlocks;
                }
            }
            catch (Exception) { }
        }

        //call RTT universe list sort and filter (with filtering)
        private void txt_rttrpl_universe_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filtering the lighting universe list alone, without sorting.
            this.RTTrPLUniverseSortFilter(false);
        }

        //call RTT universe list sort and filter (with sorting)
        private void btn_rttrpl_universe_sort_Click(object sender, RoutedEventArgs e)
        {
            // Sorting the lighting universe list, followed by a fresh filter pass.
            this.RTTrPLUniverseSortFilter(true);
        }

        //if selection of the universe changed, refesh label and output tables
        private void List_rttrpl_universe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Updates the four page headings and the four DMX grids for the chosen universe. Page
            // n shows Channels[n - 1], so grid p1 gets Channels[0] and grid p4 gets Channels[3].
            try
            {
                // The same filter-flag rule as the other selection handlers: the full or filtered
                // collection is read to match what the list shows.
                if (!Settings.RTTrPLUniverseFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_rttrpl_selected_universe_p1.Text = "DMX Values: Universe " + RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p2.Text = "DMX Values: Universe " + RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p3.Text = "DMX Values: Universe " + RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p4.Text = "DMX Values: Universe " + RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_rttrpl_dmx_p1.ItemsSource = RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[0];
                    // Each grid gets a channel collection of the universe object itself, so values
                    // written into that universe later appear without another selection change.
                    this.dg_rttrpl_dmx_p2.ItemsSource = RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[1];
                    this.dg_rttrpl_dmx_p3.ItemsSource = RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[2];
                    this.dg_rttrpl_dmx_p4.ItemsSource = RTTrPL.RTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[3];
                }
                else if (Settings.RTTrPLUniverseFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_rttrpl_selected_universe_p1.Text = "DMX Values: Universe " + RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p2.Text = "DMX Values: Universe " + RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p3.Text = "DMX Values: Universe " + RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;
                    this.txt_rttrpl_selected_universe_p4.Text = "DMX Values: Universe " + RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_rttrpl_dmx_p1.ItemsSource = RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[0];
                    this.dg_rttrpl_dmx_p2.ItemsSource = RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[1];
                    this.dg_rttrpl_dmx_p3.ItemsSource = RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[2];
                    this.dg_rttrpl_dmx_p4.ItemsSource = RTTrPL.FilteredRTTrPLUniverses[this.list_rttrpl_universe.SelectedIndex].Channels[3];
                }
            }
            catch (Exception) { }
        }

        //if selected Tab changes, highlight/de-highlight the element
        private void tc_rttrpl_dmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resets all four page borders to the inactive color and highlights the one for the
            // selected page. Because it rebuilds every border from SelectedIndex, running again
            // for a bubbled selection change from inside a page gives the same result.
            try
            {
                this.border_rttrpl_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_rttrpl_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_rttrpl_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_rttrpl_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");

                // Indexes 0 to 3 map to pages p1 to p4. A value of -1 leaves all four borders
                // inactive.
                switch (this.tc_rttrpl_dmx.SelectedIndex)
                {
                    case 0:
                        this.border_rttrpl_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 1:
                        this.border_rttrpl_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 2:
                        this.border_rttrpl_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 3:
                        this.border_rttrpl_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                }
            }
            catch (Exception) { }
        }

        //call ArtNet Universe Module list sort and filter (with filtering)
        private void txt_artnet_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The Art-Net filter text re-filters without sorting.
            this.ArtNetUniverseSortFilter(false);
        }

        //call ArtNet Universe Module list sort and filter (with sorting)
        private void btn_artnet_sort_Click(object sender, RoutedEventArgs e)
        {
            // The Art-Net sort button sorts, then filters with the current text.
            this.ArtNetUniverseSortFilter(true);
        }

        //if selection of the universe changed, refesh label and output tables
        private void List_artnet_universe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Art-Net version of the universe selection handler: four headings with the
            // universe ID and four grids bound to Channels[0] to Channels[3].
            try
            {
                // ArtNetFilterActive, kept in step by ArtNetUniverseSortFilter, chooses between
                // ArtNetUniverses and FilteredArtNetUniverses.
                if (!Settings.ArtNetFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_artnet_selected_universe_p1.Text = "DMX Values: Universe " + ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p2.Text = "DMX Values: Universe " + ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p3.Text = "DMX Values: Universe " + ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p4.Text = "DMX Values: Universe " + ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_artnet_dmx_p1.ItemsSource = ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[0];
                    // The grids bind to the universe's own channel collections, so incoming
                    // Art-Net data updates them in place.
                    this.dg_artnet_dmx_p2.ItemsSource = ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[1];
                    this.dg_artnet_dmx_p3.ItemsSource = ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[2];
                    this.dg_artnet_dmx_p4.ItemsSource = ArtNet.ArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[3];
                }
                else if (Settings.ArtNetFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_artnet_selected_universe_p1.Text = "DMX Values: Universe " + ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p2.Text = "DMX Values: Universe " + ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p3.Text = "DMX Values: Universe " + ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;
                    this.txt_artnet_selected_universe_p4.Text = "DMX Values: Universe " + ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_artnet_dmx_p1.ItemsSource = ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[0];
                    this.dg_artnet_dmx_p2.ItemsSource = ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[1];
                    this.dg_artnet_dmx_p3.ItemsSource = ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[2];
                    this.dg_artnet_dmx_p4.ItemsSource = ArtNet.FilteredArtNetUniverses[this.list_artnet_universe.SelectedIndex].Channels[3];
                }
            }
            catch (Exception) { }
        }

        //if selected Tab changes, highlight/de-highlight the element
        private void tc_artnet_dmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same page highlighting as the lighting DMX tabs, applied to the four Art-Net
            // page borders.
            try
            {
                this.border_artnet_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_artnet_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_artnet_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_artnet_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");

                // Indexes 0 to 3 highlight pages p1 to p4; any other value leaves all four
                // inactive.
                switch (this.tc_artnet_dmx.SelectedIndex)
                {
                    case 0:
                        this.border_artnet_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 1:
                        this.border_artnet_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 2:
                        this.border_artnet_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 3:
                        this.border_artnet_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                }
            }
            catch (Exception) { }
        }

        //call sACN Universe Module list sort and filter (with filtering)
        private void txt_sacn_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sACN filter text re-filters without sorting.
            this.SACNUniverseSortFilter(false);
        }

        //call sACN Universe Module list sort and filter (with sorting)
        private void btn_sacn_sort_Click(object sender, RoutedEventArgs e)
        {
            // The sACN sort button sorts, then filters with the current text.
            this.SACNUniverseSortFilter(true);
        }

        //if selection of the universe changed, refesh label and output tables
        private void List_sacn_universe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sACN version of the universe selection handler, filling the four headings and
            // binding the four grids to Channels[0] to Channels[3].
            try
            {
                // sACNFilterActive, set by SACNUniverseSortFilter, decides whether sACNUniverses
                // or FilteredsACNUniverses is indexed.
                if (!Settings.sACNFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_sacn_selected_universe_p1.Text = "DMX Values: Universe " + SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p2.Text = "DMX Values: Universe " + SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p3.Text = "DMX Values: Universe " + SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p4.Text = "DMX Values: Universe " + SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_sacn_dmx_p1.ItemsSource = SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[0];
                    // As with the other protocols, the grids show live channel collections of the
                    // selected universe object.
                    this.dg_sacn_dmx_p2.ItemsSource = SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[1];
                    this.dg_sacn_dmx_p3.ItemsSource = SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[2];
                    this.dg_sacn_dmx_p4.ItemsSource = SACN.sACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[3];
                }
                else if (Settings.sACNFilterActive)
                {
                    //write the name of the universe above the dmx output table
                    this.txt_sacn_selected_universe_p1.Text = "DMX Values: Universe " + SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p2.Text = "DMX Values: Universe " + SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p3.Text = "DMX Values: Universe " + SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].ID;
                    this.txt_sacn_selected_universe_p4.Text = "DMX Values: Universe " + SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].ID;

                    //show dmx output table
                    this.dg_sacn_dmx_p1.ItemsSource = SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[0];
                    this.dg_sacn_dmx_p2.ItemsSource = SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[1];
                    this.dg_sacn_dmx_p3.ItemsSource = SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[2];
                    this.dg_sacn_dmx_p4.ItemsSource = SACN.FilteredsACNUniverses[this.list_sacn_universe.SelectedIndex].Channels[3];
                }
            }
            catch (Exception) { }
        }

        //if selected Tab changes, highlight/de-highlight the element
        private void tc_sacn_dmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same page highlighting again, for the four sACN page borders.
            try
            {
                this.border_sacn_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_sacn_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_sacn_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");
                this.border_sacn_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#4C2AA1FC");

                // Indexes 0 to 3 highlight pages p1 to p4; with no page selected every border
                // keeps the inactive color.
                switch (this.tc_sacn_dmx.SelectedIndex)
                {
                    case 0:
                        this.border_sacn_dmx_p1.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 1:
                        this.border_sacn_dmx_p2.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 2:
                        this.border_sacn_dmx_p3.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                    case 3:
                        this.border_sacn_dmx_p4.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#BF2AA1FC");
                        break;
                }
            }
            catch (Exception) { }
        }

        /* -------- END FUNCTION ELEMENTS -------- */
    }
}
