/*
 * Drives the main window of a tool that traces bad password attempts and lockouts for a user
 * across Active Directory domains. At load, a background worker waits for any running searches to
 * finish, reads the computer's WMI details, restores discovered domains from settings and reads
 * admin credentials from a file in the home folder that holds two lines per entry; only then are
 * Play and the search controls enabled. Each search runs on its own worker through fixed stages:
 * choose accounts by search mode, find them, find their domain controllers, read bad password and
 * lockout entries from each controller, pull matching Security event log entries, and optionally
 * analyse the machines those entries name. Each parallel stage queues thread pool items and waits
 * on a countdown and a ManualResetEvent, while a half-second timer keeps toolbar enablement and
 * the thread count in step with the workers. On Exit, changed credentials are written back and the
 * search mode is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Policy;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Stored in settings as its integer value (This_Domain_Only 0, Admin_Domains 1,
        /// All_Domains 2), so reordering or inserting members changes what saved settings mean.
        /// Names map to combo box text by swapping underscores and spaces, so each member's name
        /// must equal its item text with spaces turned into underscores.
        /// </summary>
        public enum SearchMode
        {
            /// <summary>
            /// Has no case of its own in the search switch: it and any integer outside the named
            /// values fall to the default branch, which searches only the account as typed.
            /// </summary>
            This_Domain_Only,
            Admin_Domains,
            All_Domains
        }

        /// <summary>
        /// Resolved once, when the type is first used. ExpandEnvironmentVariables leaves a
        /// reference unchanged when the variable is unset, so the path would then keep the literal
        /// %...% text. With HOMEDRIVE C: and HOMEPATH \Users\someone, the result is
        /// C:\Users\someone\ followed by the AdminCredsFile setting.
        /// </summary>
        protected static readonly String PasswordFileName = System.Environment.ExpandEnvironmentVariables("%homedrive%")
                                                            + System.Environment.ExpandEnvironmentVariables("%homepath%")
                                                            + @"\" + Properties.Settings.Default.AdminCredsFile;
        /// <summary>
        /// One help window serves every About click; ShowDialog does not dispose a form when it
        /// closes, so this same instance can be shown again.
        /// </summary>
        public frmHelp HelpForm = new frmHelp();
        /// <summary>
        /// When true, Load fills the User box with a fixed account name; nothing in this class sets
        /// it.
        /// </summary>
        private bool debug = false;

        /// <summary>
        /// Name and controller pairs, rebuilt from settings by
        /// Settings_UpdateDiscoveredDomainsFromSettings, which swaps in a new list; an All Domains
        /// search sorts this list in place from its worker thread.
        /// </summary>
        protected List<DiscoveredDomain> DiscoveredDomains = new List<DiscoveredDomain>();
        /// <summary>
        /// Replaced on the load worker by the result of a Win32_ComputerSystem WMI query; until
        /// then it holds an instance built from null.
        /// </summary>
        private WMI_Win32_ComputerSystem WMIComputerSystem = new WMI_Win32_ComputerSystem(null);

        /// <summary>
        /// Filled on the load worker: a root entry first, then one entry per name/password pair in
        /// PasswordFileName. Searches read it from pool threads to find working admin credentials,
        /// and the credentials dialog replaces the whole list.
        /// </summary>
        public List<BasicCredential> AdminCreds = new List<BasicCredential>();
        /// <summary>
        /// Set only when the credentials dialog closes with OK; Exit writes the file only while
        /// this is true.
        /// </summary>
        public bool AdminCredsChanged = false;

        /// <summary>
        /// Becomes true at the end of the load worker's DoWork. Until then Play, search mode, Num
        /// Days and Analyse Machines stay disabled, and RunLockoutSearch does nothing.
        /// </summary>
        protected bool hasLoadedSettings = false;
        /// <summary>
        /// Poll interval in milliseconds for the load worker while it waits for running searches to
        /// end.
        /// </summary>
        protected int bgeMainLoadSettingsSleepTime = 250;

        /// <summary>
        /// Counts domain refreshes in progress on the UI thread. While it is above zero,
        /// RunLockoutSearch refuses to start, Stop is disabled and AreAnyWorkersBusy reports busy.
        /// </summary>
        protected int InternalBGWBusyCount = 0;

        /// <summary>
        /// Created lazily by ReloadSettings and disposed when its run completes; the field keeps
        /// the reference afterwards, and UpdateToolBar and the status bar read IsBusy through it.
        /// </summary>
        private AbortableBackgroundWorker bgwMainLoadSettings;

        /// <summary>
        /// Every search worker ever started, kept after it finishes or is disposed; the busy checks
        /// and Stop walk the whole list.
        /// </summary>
        private List<AbortableBackgroundWorker> LockoutSearchWorkers = new List<AbortableBackgroundWorker>();
        /// <summary>
        /// One result model per search, added in step with LockoutSearchGUIs; the search worker
        /// fills its collections from pool threads, locking each collection while it adds.
        /// </summary>
        private List<LockoutSearch> LockoutSearches = new List<LockoutSearch>();
        /// <summary>
        /// One GUI element per search; UpdateTabControl refreshes the debug tab of each one when
        /// the debug setting flips.
        /// </summary>
        private List<LockoutSearchGUIElement> LockoutSearchGUIs = new List<LockoutSearchGUIElement>();

        public frmMain()
        {
            // Must run first: the lines after it reach into the ToolStrip controls it creates.
            InitializeComponent();

            // Mono lays a tool strip's text boxes out at their minimum width, so that is held at
            // the designed width. Mono's TextBox also puts the caret past the end of the text when a
            // click lands on the text's last pixel, and throws at the next key, so a click into Num
            // Days selects its number for the keys to replace.
            tstbUser.Control.MinimumSize = new System.Drawing.Size(150, 0);
            tstbNumDays.Control.MinimumSize = new System.Drawing.Size(25, 0);
            // Runs on every mouse-up, so any click selects the whole number, and the typed digits
            // that pass the key filter replace it.
            tstbNumDays.Control.MouseUp += (s, e) => tstbNumDays.SelectAll();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The timer's first Tick runs on this same UI thread, so it cannot fire until Load,
            // and with it ReloadSettings, has returned; by then bgwMainLoadSettings exists, which
            // AreAnyWorkersBusy needs.
            timGui.Enabled = true;

            if (debug == true)
            {
                tstbUser.Text = @"admin";
            }

            // Returns as soon as the load worker has started; the toolbar enables searching only
            // after that worker sets hasLoadedSettings.
            ReloadSettings();
        }

        private void miMainFileExit_Click(object sender, EventArgs e)
        {
            // Saves credentials only if the dialog changed them in this session. The file holds
            // two lines per credential, NTUserName then SecurePassword, the pairing that the load
            // worker reads back with i and i + 1.
            if (AdminCredsChanged == true)
            {
                System.Text.StringBuilder buildPass = new System.Text.StringBuilder();
                try
                {
                    foreach (BasicCredential cred in AdminCreds)
                    {
                        buildPass.AppendLine(cred.NTUserName);
                        buildPass.AppendLine(cred.SecurePassword);
                    }

                    // True only when a write failed and the user chose Retry, which repeats the
                    // delete and the write; Cancel leaves the loop with the file in whatever state
                    // the failed attempt left it.
                    Boolean HasCheckedFile;

                    do
                    {
                        HasCheckedFile = false;
                        try
                        {
                            // Any existing file is removed before the new text is written.
                            if (File.Exists(PasswordFileName))
                            {
                                File.Delete(PasswordFileName);
                            }
                            File.WriteAllText(PasswordFileName, buildPass.ToString());
                        }
                        catch
                        {
                            HasCheckedFile = (MessageBox.Show("Unable to write passwords to file '" + PasswordFileName + "'. Do you want to retry?", "Passwords Save Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry);
                        }
                    } while (HasCheckedFile == true);
                }
                finally
                {
                    buildPass = null;
                }
            }

            // Search workers are aborted and disposed before settings are saved and the form
            // closes.
            ForceAllBacgroundWorkersToFinishAndDispose();

            // Turns the shown item back into an enum name, for example 'All Domains' into
            // All_Domains (value 2), and stores its integer. This needs an item to be selected;
            // ReloadSettings selects the stored mode at startup.
            Properties.Settings.Default.SearchMode = (int) Enum.Parse(typeof (SearchMode), tstbSelection.SelectedItem.ToString().Replace(' ', '_'));
            Properties.Settings.Default.Save();

            this.Close();
        }

        private void tsbutPlay_Click(object sender, EventArgs e)
        {
            // Empty or whitespace-only user names start nothing; the other guards (settings
            // loaded, no domain refresh running) sit inside RunLockoutSearch.
            if (!String.IsNullOrWhiteSpace(tstbUser.Text))
            {
                RunLockoutSearch();
            }
        }

        private void tsbutStop_Click(object sender, EventArgs e)
        {
            // Also stops the load worker if it is still running, then aborts and disposes every
            // search worker; neither the list nor the field is cleared, so later busy checks still
            // read the old workers.
            if (bgwMainLoadSettings != null && bgwMainLoadSettings.IsBusy)
            {
                bgwMainLoadSettings.Abort();
            }
            ForceAllBacgroundWorkersToFinishAndDispose();
        }

        /// <summary>
        /// Fires every 500 ms, the interval set in the designer. It is the steady refresh of button
        /// enablement, so the buttons follow workers starting and ending within about half a
        /// second.
        /// </summary>
        private void timGui_Tick(object sender, EventArgs e)
        {
            UpdateStatusBar_ThreadCount();
            UpdateToolBar();
        }

        private void miMainInfoDomainsRefresh_Click(object sender, EventArgs e)
        {
            // Returns only when discovery has finished; the window keeps responding meanwhile
            // through Application.DoEvents inside.
            RefreshDiscoveredDomains();
        }

        /// <summary>
        /// Opens the dialog filled with the current list. On OK, the list is rebuilt from the
        /// dialog's top-level tree nodes whose Tag is a BasicCredential, so nodes without one, and
        /// nested nodes, are dropped; Cancel leaves both the list and AdminCredsChanged untouched.
        /// </summary>
        private void miMainSettingsAdminCreds_Click(object sender, EventArgs e)
        {
            using (frmPasswordManager frm = new frmPasswordManager())
            {
                foreach (BasicCredential cred in AdminCreds)
                {
                    frm.AddBasicCredential(cred);
                }

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    List<BasicCredential> newCreds = new List<BasicCredential>();
                    foreach (TreeNode node in frm.tvUsers.Nodes)
                    {
                        if (node.Tag != null && node.Tag is BasicCredential)
                        {
                            newCreds.Add((BasicCredential) node.Tag);
                        }
                    }
                    AdminCreds = newCreds;

                    // Marks the list for writing at Exit; the flag is set even when the new list
                    // matches the old one.
                    AdminCredsChanged = true;
                }
            }
        }

        private void tstbUser_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the User box arrives as '\r'. It calls the Play handler directly, with null
            // event args that the handler never reads, so the button's Enabled state is bypassed
            // but the checks in RunLockoutSearch still apply.
            if (e.KeyChar == '\r')
            {
                tsbutPlay_Click(sender, null);
            }
        }

        /// <summary>
        /// Builds a donation page URL by joining fixed account, country, item name and currency
        /// values as query parameters, then opens it with Process.Start.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            String link = "";
            String email = "donations@lockouttool.example";
            String name = "Donation";
            String country = "GB";
            String currency = "GBP";
            link += @"https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=" + email;
            link += "&lc=" + country;
            link += "&item_name=" + name;
            link += "&currency_code=" + currency;
            link += "&bn=PP%2dDonationsBF";

            Process.Start(link);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally; the same form instance is reused each time.
            HelpForm.ShowDialog();
        }

        private void miMainSettingsSettings_Click(object sender, EventArgs e)
        {
            // A fresh settings dialog for each click, loaded from the saved properties before it
            // is shown; its dialog result is not read here.
            using (frmSettings frm = new frmSettings())
            {
                frm.LoadFromProperties();
                frm.ShowDialog();
            }
        }

        private void miMainSettingsDebugwindow_Click(object sender, EventArgs e)
        {
            // Flips the stored flag, then refreshes each existing search's debug tab and the menu
            // check mark. New searches copy the flag when they are created.
            Properties.Settings.Default.ShowDebugWindow = !Properties.Settings.Default.ShowDebugWindow;
            UpdateTabControl();
            UpdateToolBar();
        }

        private void tsbutDiscoverAllDomains_Click(object sender, EventArgs e)
        {
            
        }

        private void tsbutLimitDiscoverSearch_Click(object sender, EventArgs e)
        {
            
        }

        private void tsbutAnalyseMachines_Click(object sender, EventArgs e)
        {
            // Toggles whether a search goes on to analyse the machines named in event logs; the
            // check mark is refreshed straight away instead of waiting for the timer.
            Properties.Settings.Default.DeepAnalyseMachines = !Properties.Settings.Default.DeepAnalyseMachines;
            
            UpdateToolBar();
        }

        private void tstbNumDays_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts digits plus the control characters 8 and 127 (ASCII backspace and delete);
            // any other key is marked handled and not inserted.
            e.Handled = !(Char.IsDigit(e.KeyChar) || (e.KeyChar == 127) || (e.KeyChar == 8));
        }

        /// <summary>
        /// Whitespace-only text, or pasted text that is not a number, is ignored, so the stored
        /// number keeps its last value; an empty box becomes 0 when it is left.
        /// </summary>
        private void tstbNumDays_TextChanged(object sender, EventArgs e)
        {
            int NumDays;
            if (!String.IsNullOrWhiteSpace(tstbNumDays.Text) && int.TryParse(tstbNumDays.Text, out NumDays))
            {
                // Stored at once, and searches read the value from settings, not from the box.
                // Typing 0, 0, 7 stores 0, then 0, then 7, because "007" parses as 7.
                Properties.Settings.Default.NumDaysPreviousToSearch = NumDays;
            }
        }

        private void tstbNumDays_Leave(object sender, EventArgs e)
        {
            // Writing "0" here raises TextChanged, which stores 0 as the day count.
            if (String.IsNullOrWhiteSpace(tstbNumDays.Text))
            {
                tstbNumDays.Text = "0";
            }
        }

        /// <summary>
        /// Wired to the combo box's Leave event in the designer, not to a text change, so the mode
        /// is stored when focus leaves the box; RunLockoutSearch stores it again before each
        /// search.
        /// </summary>
        private void tstbSelection_TextChanged(object sender, EventArgs e)
        {
            UpdateTSTBSelection();
        }

        public void UpdateTSTBSelection()
        {
            // Stores the mode as its integer, so it survives restarts;
            // CreateLockoutSearchWorkerAndRun reads the mode from this setting.
            Properties.Settings.Default.SearchMode = (int) GetTSTBSelectionSearchMode();
        }

        public SearchMode GetTSTBSelectionSearchMode()
        {
            // Reverses the item text built in ReloadSettings, for example 'This Domain Only'
            // becomes This_Domain_Only. It needs a selected item, and Enum.Parse throws if the
            // text matches no member.
            return ConvertSearchMode(tstbSelection.SelectedItem.ToString().Replace(' ', '_'));
        }

        public SearchMode ConvertSearchMode(String aSearchMode)
        {
            // Case-sensitive parse; a name that matches no member throws ArgumentException.
            return (SearchMode) Enum.Parse(typeof (SearchMode), aSearchMode);
        }

        public SearchMode ConvertSearchMode(int aSearchMode)
        {
            // A plain cast with no range check: 7 becomes an unnamed SearchMode value, which the
            // search switch handles in its default branch.
            return (SearchMode) aSearchMode;
        }

        /// <summary>
        /// Works in two parts: setup on the UI thread now, then a worker that loads the remaining
        /// state. A second call while that worker is busy returns without doing anything.
        /// </summary>
        public void ReloadSettings()
        {
            if (bgwMainLoadSettings == null)
            {
                bgwMainLoadSettings = new AbortableBackgroundWorker();
            }

            if (bgwMainLoadSettings.IsBusy)
            {
                return;
            }

            // Required for CancelAsync on this worker, whose request the DoWork loop sees through
            // CancellationPending.
            bgwMainLoadSettings.WorkerSupportsCancellation = true;
            // First polls until no search worker is busy, so the loading below never overlaps a
            // running search. UI work inside goes through sMain.Invoke, which blocks the worker
            // until the UI thread has run the delegate.
            bgwMainLoadSettings.DoWork += (sender, e) =>
                                               {
                                                   while (AreAnyLockoutSearchWorkersBusy && !bgwMainLoadSettings.CancellationPending)
                                                   {
                                                       System.Threading.Thread.Sleep(bgeMainLoadSettingsSleepTime);
                                                   }

                                                   if (bgwMainLoadSettings.CancellationPending)
                                                   {
                                                       // Returning here skips the rest and leaves
                                                       // hasLoadedSettings false, so searching stays
                                                       // disabled.
                                                       return;
                                                   }

                                                   sMain.Invoke(new MethodInvoker(() =>
                                                                                      {
                                                                                          UpdateStatusBar_Status("Updating Application Settings...");
                                                                                          UpdateToolBar();
                                                                                      }));

                                                   // The WMI query runs on the worker thread, between
                                                   // the two Invoke calls, so the UI thread is not held
                                                   // while it runs.
                                                   WMIComputerSystem = WMI_Win32_ComputerSystem.FromManagementObject(
                                                       WMIHelper.QueryObject("Select * from Win32_ComputerSystem"));

                                                   sMain.Invoke(new MethodInvoker(() =>
                                                                                      {
                                                                                          // Domains come from settings. Only when none are
                                                                                          // stored does discovery run, and because it runs
                                                                                          // inside this Invoke on the UI thread, the worker
                                                                                          // waits until it has finished.
                                                                                          Settings_UpdateDiscoveredDomainsFromSettings();
                                                                                          if (Properties.Settings.Default.DiscoveredDomains.Count == 0)
                                                                                          {
                                                                                              RefreshDiscoveredDomains();
                                                                                          }
                                                                                      }));

                                                   // Setup basic credential root.
                                                   AdminCreds.Add(
                                                       new BasicCredential(@"", @"", true));

                                                   if (File.Exists(PasswordFileName))
                                                   {
                                                       // Reads the pairs written at Exit: line i is the
                                                       // user name and line i + 1 the stored password text.
                                                       // For a four-line file, i takes 0 and 2, and two
                                                       // credentials follow the root entry.
                                                       String[] passwordData = File.ReadAllLines(PasswordFileName);

                                                       for (int i = 0; i < passwordData.Length; i += 2)
                                                       {
                                                           BasicCredential crd = new BasicCredential(passwordData[i], @"", true);
                                                           crd.SecurePassword = passwordData[i + 1];
                                                           crd.Validate();

                                                           AdminCreds.Add(crd);
                                                       }
                                                   }

                                                   // Set last, after AdminCreds is filled, so Play only
                                                   // becomes available once the credentials are in
                                                   // place.
                                                   hasLoadedSettings = true;
                                               };
            // The rest of this method runs on the UI thread before the worker starts. Showing the
            // stored count here raises TextChanged, which stores the same value back.
            tstbNumDays.Text = Properties.Settings.Default.NumDaysPreviousToSearch.ToString();

            tstbSelection.Items.Clear();
            // Items come from the enum names with underscores shown as spaces. The combo box is
            // sorted, so they appear in alphabetical order; the stored integer is turned back into
            // the same text to select its item.
            foreach (SearchMode aMode in Enum.GetValues(typeof (SearchMode)))
            {
                tstbSelection.Items.Add(aMode.ToString().Replace('_', ' '));
            }
            tstbSelection.SelectedItem = ((SearchMode) Properties.Settings.Default.SearchMode).ToString().Replace('_', ' ');

            // Completion runs on the UI thread: it refreshes the toolbar so searching becomes
            // enabled, clears the status text and disposes the worker.
            bgwMainLoadSettings.RunWorkerCompleted += (sender, e) =>
                                                          {
                                                              UpdateToolBar();
                                                              UpdateStatusBar_Status(string.Empty);
                                                              bgwMainLoadSettings.Dispose();
                                                          };
            bgwMainLoadSettings.RunWorkerAsync();
        }

        /// <summary>
        /// Each stored string has the form 'name,controller', as RefreshDiscoveredDomains writes
        /// it; 'EXAMPLE,dc1' becomes a domain named EXAMPLE with controller dc1, and only the first
        /// two comma parts are used. It fills the menu combo box, so it must run on the UI thread.
        /// </summary>
        protected void Settings_UpdateDiscoveredDomainsFromSettings()
        {
            List<DiscoveredDomain> newDomains = new List<DiscoveredDomain>();

            String[] dataSplit;
            foreach (String aDomain in Properties.Settings.Default.DiscoveredDomains)
            {
                dataSplit = aDomain.Split(',');
                newDomains.Add(new DiscoveredDomain(dataSplit[0], dataSplit[1]));
            }

            // A new list replaces the field rather than the old one being cleared.
            DiscoveredDomains = newDomains;

            mcbMainInfoDomainsDomains.Items.Clear();
            foreach (DiscoveredDomain aDomain in DiscoveredDomains)
            {
                mcbMainInfoDomainsDomains.Items.Add(aDomain.Name);
            }

            if (mcbMainInfoDomainsDomains.Items.Count > 0)
            {
                // The combo box sorts its items, so index 0 is the alphabetically first domain
                // name.
                mcbMainInfoDomainsDomains.SelectedIndex = 0;
            }
        }

        protected void RefreshDiscoveredDomains()
        {
            // Refuses to run while any search is running, since searches read DiscoveredDomains.
            // Raising InternalBGWBusyCount before UpdateToolBar disables Play and Stop for the
            // whole refresh.
            if (AreAnyLockoutSearchWorkersBusy == true)
                return;

            InternalBGWBusyCount++;

            UpdateToolBar();
            // DoEvents below lets other clicks run during discovery, so this menu is disabled to
            // keep a second refresh from starting inside the first.
            miMainInfoDomains.Enabled = false;
            UpdateStatusBar_Status("Discovering Domains...");
            try
            {
                BackgroundWorker bgwAscync = new BackgroundWorker();

                // Discovery and the rewrite of the stored domain list both happen on the worker
                // thread; each domain is stored as 'name,controller'.
                bgwAscync.DoWork += (s, a) =>
                                        {
                                            List<DiscoveredDomain> domains = DomainHelper.DiscoverDomainsWMI();
                                            Properties.Settings.Default.DiscoveredDomains.Clear();
                                            foreach (DiscoveredDomain aDomain in domains)
                                            {
                                                Properties.Settings.Default.DiscoveredDomains.Add(aDomain.Name + "," + aDomain.DomainController);
                                            }
                                        };

                bgwAscync.RunWorkerCompleted += (s, a) =>
                                                    {
                                                        bgwAscync.Dispose();
                                                    };

                bgwAscync.RunWorkerAsync();

                // Waits on the UI thread while pumping messages every 100 ms, so callers see the
                // refresh complete before this method returns, and the window keeps painting
                // meanwhile.
                while (bgwAscync.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                // Saves the new list to the user's settings, then rebuilds the in-memory list and
                // the combo box from it.
                Properties.Settings.Default.Save();
                Settings_UpdateDiscoveredDomainsFromSettings();
            }
            finally
            {
                // Whatever happens in the try block, the count drops back and the menu and toolbar
                // are restored.
                InternalBGWBusyCount--;
                miMainInfoDomains.Enabled = true;
                UpdateStatusBar_Status("");
                UpdateToolBar();
            }
        }

        #region Searching

        public bool AreAnyLockoutSearchWorkersBusy
        {
            get
            {
                // True when at least one search worker in the list reports IsBusy; aborted and
                // disposed workers stay in the list and are checked too.
                var busyWorkers = from bgw in LockoutSearchWorkers
                                  where bgw.IsBusy == true
                                  select bgw;
                return busyWorkers.Count() > 0;
            }
        }

        public bool AreAnyWorkersBusy
        {
            // Also counts domain refreshes and the load worker; reading bgwMainLoadSettings.IsBusy
            // here needs ReloadSettings to have run first.
            get { return AreAnyLockoutSearchWorkersBusy || InternalBGWBusyCount > 0 || bgwMainLoadSettings.IsBusy; }
        }

        public void RunLockoutSearch()
        {
            // Starts nothing until the load worker has finished and no domain refresh is running.
            // The mode is stored from the combo box first, because the worker reads it from
            // settings.
            if (hasLoadedSettings && InternalBGWBusyCount <= 0)
            {
                UpdateTSTBSelection();
                CreateLockoutSearchWorkerAndRun(tstbUser.Text, tcMain);
            }
        }

        /// <summary>
        /// Escapes text for a quoted WQL string. Backslashes are doubled before quotes are escaped,
        /// since the other order would double the backslash just added: a'b becomes a\'b and a\b
        /// becomes a\\b. Null or empty text is returned as given.
        /// </summary>
        private static String EscapeWqlString(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        /// <summary>
        /// Creates the result model and its GUI element, registers both, then starts a worker whose
        /// DoWork runs the whole search. The mode and the debug flag are read from settings once,
        /// here on the UI thread, so later changes do not affect this search. Returns the started
        /// worker.
        /// </summary>
        protected AbortableBackgroundWorker CreateLockoutSearchWorkerAndRun(String UserToSearch, TabControl OwningTabControl)
        {
            LockoutSearch lockoutSearch = new LockoutSearch();
            LockoutSearches.Add(lockoutSearch);

            SearchMode ThisSearchMode = ConvertSearchMode(Properties.Settings.Default.SearchMode);

            LockoutSearchGUIElement lockoutSearchGUI = new LockoutSearchGUIElement(lockoutSearch, OwningTabControl);
            lockoutSearchGUI.EnableDebugWindow = Properties.Settings.Default.ShowDebugWindow;
            LockoutSearchGUIs.Add(lockoutSearchGUI);
            LockoutSearchBGWParams bgwParams = new LockoutSearchBGWParams(lockoutSearch, lockoutSearchGUI);

            // The earlier stages use the thread pool; only the final machine analysis uses this
            // worker's child threads.
            AbortableBackgroundWorkerWithChildThreadCaps bgw = new AbortableBackgroundWorkerWithChildThreadCaps();
            bgw.WorkerSupportsCancellation = true;
            bgw.WorkerReportsProgress = true;

            // Runs once DoWork ends by any path, early returns included. It sets the status to
            // 'Done.' and disposes this worker, which stays in LockoutSearchWorkers.
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                UpdateStatusBar_Status("Done.");

                if (bgw != null)
                {
                    bgw.Dispose();
                }
            };
            bgw.ProgressChanged += (sender, e) =>
                                       {
                                           if (e.UserState != null && e.UserState is AbortableBackgroundWorkerProgressArgs)
                                           {
                                               AbortableBackgroundWorkerProgressArgs theWorkerArgs = (AbortableBackgroundWorkerProgressArgs) e.UserState;
                                           }
                                       };
            bgw.DoWork += (sender, e) =>
                              {
                                  // Checks that the call came through RunWorkerAsync(bgwParams)
                                  // below, with this worker type and a LockoutSearchBGWParams
                                  // argument, and throws otherwise; the values actually used come
                                  // from the enclosing method's captured locals.
                                  if (!(sender is AbortableBackgroundWorkerWithChildThreadCaps))
                                      throw new ArgumentException();
                                  if (e.Argument == null)
                                      throw new ArgumentNullException();
                                  if (!(e.Argument is LockoutSearchBGWParams))
                                      throw new ArgumentException();

                                  // Get the gui elements, otherwise use a null gui to have a dummy
                                  BaseLockoutSearchGUIElement gui = lockoutSearchGUI;
                                  if (gui == null)
                                  {
                                      gui = new BaseLockoutSearchGUIElement(null, null);
                                  }

                                  // The finally block records the end time on every exit from the
                                  // stages, including the early returns when a stage finds
                                  // nothing.
                                  try
                                  {
                                      lockoutSearch.SearchStartTime = DateTime.Now;

                                      // The typed name is wrapped as a credential so the modes
                                      // below can take its domain and user parts.
                                      BasicCredential OriginalAccountToSearch = new BasicCredential(UserToSearch, "", true);
                                      List<BasicCredential> accountsToSearchOn = new List<BasicCredential>();

                                      // Clears and rebuilds the search's tabs through
                                      // PeformCommands before any results are added.
                                      gui.PeformCommands(delegate
                                                             {
                                                                 gui.Clear();
                                                                 gui.CreateUserSummaryTabPage();
                                                                 gui.UpdateDebugTabPage();

                                                                 UpdateStatusBar_Status("Setup Search...");

                                                                 String NewUserStr = ThisSearchMode == SearchMode.This_Domain_Only ?
                                                                                     OriginalAccountToSearch.NTUserName :
                                                                                     OriginalAccountToSearch.UserName;
                                                                 gui.AddSummaryText("Searching for bad password and lockouts against account '" + NewUserStr + "'" + Environment.NewLine);
                                                                 gui.AddDebugSummaryText("Search Started: " + lockoutSearch.SearchStartTime);
                                                             });

                                      // Turns the typed name into the list of accounts to look up.
                                      switch (ThisSearchMode)
                                      {
                                          case SearchMode.Admin_Domains:
                                          {
                                              gui.AddDebugSummaryText(2, "Searching domains we have local admin credentials for.");

                                              // Collects the domain part of each admin credential
                                              // that has one, then adds the typed user's domain
                                              // and the logged-on user's domain when they are not
                                              // already listed. Sorting and Distinct then leave
                                              // each domain name once: with admin credentials in B
                                              // and A, and both added names already A, the loop
                                              // gets A then B.
                                              List<String> domains = new List<String>();
                                              foreach (BasicCredential cred in AdminCreds)
                                              {
                                                  if (!String.IsNullOrWhiteSpace(cred.DomainPart))
                                                  {
                                                      domains.Add(cred.DomainPart);
                                                  }
                                              }
                                              String currentDomain = new BasicCredential(@".\" + OriginalAccountToSearch.UserNamePart, "", true).DomainPart;
                                              if (domains.IndexOf(currentDomain.ToUpper()) < 0)
                                                  domains.Add(currentDomain);
                                              if (domains.IndexOf(Environment.UserDomainName.ToUpper()) < 0)
                                                  domains.Add(Environment.UserDomainName);

                                              domains.Sort();

                                              foreach (String aDomain in domains.Distinct())
                                              {
                                                  // Each account pairs one domain with the typed
                                                  // name's UserNamePart.
                                                  BasicCredential newAccountToSearch = new BasicCredential(aDomain + @"\" + OriginalAccountToSearch.UserNamePart, "", true);

                                                  gui.AddDebugSummaryText(2, "DOMAIN: '" + aDomain + "'", true);
                                                  accountsToSearchOn.Add(newAccountToSearch);
                                              }
                                              break;
                                          }

                                          case SearchMode.All_Domains:
                                          {
                                              gui.AddDebugSummaryText(2, "Searching ALL discovered domains...");

                                              // Sorts the form's shared DiscoveredDomains list in
                                              // place by name, so accounts are listed
                                              // alphabetically; entries with blank names are
                                              // skipped.
                                              DiscoveredDomains.Sort((d1, d2) => (d1.Name.CompareTo(d2.Name)));

                                              foreach (DiscoveredDomain aDomain in DiscoveredDomains)
                                              {
                                                  if (!String.IsNullOrWhiteSpace(aDomain.Name))
                                                  {
                                                      gui.AddDebugSummaryText(2, String.Format("{0} on '{1}'", aDomain.Name, aDomain.DomainController), true);
                                                      accountsToSearchOn.Add(new BasicCredential(aDomain.Name + @"\" + OriginalAccountToSearch.UserNamePart, "", false));
                                                  }
                                              }
                                              break;
                                          }

                                          default:
                                          {
                       
                                              gui.AddDebugSummaryText(2, String.Format("Searching the '{0}' domain only.", OriginalAccountToSearch.DomainPart));
                                              accountsToSearchOn.Add(OriginalAccountToSearch);
                                              break;
                                          }
                                      }

                                      // An empty list ends the search here, which also guarantees
                                      // that the account-finding countdown below starts above zero
                                      // and its event gets set.
                                      if (accountsToSearchOn.Count == 0)
                                      {
                                          gui.AddSummaryText("Could not determine out any user accounts to search.");
                                          if (ThisSearchMode == SearchMode.Admin_Domains)
                                          {
                                              gui.AddSummaryText("You are only checking domain you've got admin credentials for. Check you have one.");
                                          }
                                          return;
                                      }

                                      UpdateStatusBar_Status("Checking for accounts in domain.");
                                      String str = "Searching for the following accounts...";
                                      gui.AddSummaryText(str);

                                      foreach (BasicCredential aNewAccount in accountsToSearchOn)
                                      {
                                          gui.AddSummaryText(2, aNewAccount.NTUserName, true);
                                      }                                      

                                      #region Finding Accounts

                                      // Runs one thread pool item per account. The countdown
                                      // starts at the account count, each item decrements it once
                                      // with Interlocked, and the item that brings it to zero sets
                                      // the event; WaitOne blocks this worker until then. With 3
                                      // accounts, whichever item finishes last releases the wait.
                                      using (System.Threading.ManualResetEvent mreFindAccounts = new System.Threading.ManualResetEvent(false))
                                      {
                                          {
                                              int remainingAccountsToSearch = accountsToSearchOn.Count;
                                              foreach (BasicCredential anAccount in accountsToSearchOn)
                                              {
                                                  // Per-iteration copy, for the same closure reason as
                                                  // the DC loop below.
                                                  BasicCredential thAccount = anAccount;
                                                  System.Threading.ThreadPool.QueueUserWorkItem((a) =>
                                                                                                    {
                                                                                                        FoundUserAccountInformation newAccount =
                                                                                                            LockoutSearch.FindUserAccount(thAccount);

                                                                                                        // A null result means the account was not found and
                                                                                                        // adds nothing; adds are locked because items finish
                                                                                                        // concurrently.
                                                                                                        if (newAccount != null)
                                                                                                        {
                                                                                                            lock (lockoutSearch.FoundUserAccounts)
                                                                                                                lockoutSearch.FoundUserAccounts.Add(newAccount);
                                                                                                        }

                                                                                                        if (System.Threading.Interlocked.Decrement(ref remainingAccountsToSearch) == 0)
                                                                                                        {
                                                                                                            mreFindAccounts.Set();
                                                                                                        }
                                                                                                    });
                                              }
                                          }

                                          // Wait on the ManualResetEvent.
                                          mreFindAccounts.WaitOne();
                                      }

                                      // No found accounts ends the search, so the next stage
                                      // always has a non-empty FoundUserAccounts and its countdown
                                      // also starts above zero.
                                      if (lockoutSearch.FoundUserAccounts.Count == 0)
                                      {
                                          gui.AddUserSummaryText("");

                                          str = @"No user accounts found.";
                                          gui.AddSummaryText(str);
                                          return;
                                      }
                                      {
                                          gui.AddUserSummaryText("");

                                          // Adds a plural s when the count is above one: 1 gives
                                          // 'Found 1 account: ', 2 gives 'Found 2 accounts: '.
                                          str = "Found " + (lockoutSearch.FoundUserAccounts.Count) + " account";
                                          if (lockoutSearch.FoundUserAccounts.Count > 1)
                                          {
                                              str += @"s";
                                          }

                                          gui.AddSummaryText(str + ": ");
                                          foreach (FoundUserAccountInformation aUserAccount in lockoutSearch.FoundUserAccounts)
                                          {
                                              str = aUserAccount.Credential.NTUserName;
                                              // Accounts with a display name also show their
                                              // password-last-set time; those without show only
                                              // the NT name.
                                              if (!String.IsNullOrWhiteSpace(aUserAccount.DisplayName))
                                              {
                                                  string details = aUserAccount.DisplayName;
                                                  if (!String.IsNullOrWhiteSpace(details))
                                                  {
                                                      details += @" - ";
                                                  }
                                                  details += " Pwd Last Set '" + (aUserAccount.PasswordLastSet.ToString()) + "'";

                                                  str += " - (" + details.Trim() + ")";
                                              }
                                              gui.AddSummaryText(2, str, true);
                                          }
                                          gui.AddUserSummaryText("");
                                      }
                                      UpdateStatusBar_Status("Searching for domain controllers...");
                                      str = "Detecting domain controllers for each found account.";
                                      gui.AddSummaryText(str);
                                      gui.AddUserSummaryText("");
                                      #endregion

                                      #region Finding Domain Controllers

                                      // Same countdown pattern as the account stage, one item per
                                      // found account; a null result from
                                      // FindUserAccountDomainControllers adds no entry but still
                                      // counts down.
                                      using (System.Threading.ManualResetEvent mreFindDCs = new System.Threading.ManualResetEvent(false))
                                      {
                                          {
                                              int remainingAccountsToSearch = lockoutSearch.FoundUserAccounts.Count;
                                              foreach (FoundUserAccountInformation anAccountInformation in lockoutSearch.FoundUserAccounts)
                                              {
                                                  // Per-iteration copy, for the same closure reason as
                                                  // the DC loop below.
                                                  FoundUserAccountInformation thAccountInformation = anAccountInformation;
                                                  System.Threading.ThreadPool.QueueUserWorkItem((a) =>
                                                                                                    {
                                                                                                        DomainControllers domainControllers = LockoutSearch.FindUserAccountDomainControllers(
                                                                                                        thAccountInformation.Credential);

                                                                                                        if (domainControllers != null)
                                                                                                        {
                                                                                                            lock (lockoutSearch.DomainControllers)
                                                                                                                lockoutSearch.DomainControllers.Add(domainControllers);
                                                                                                        }

                                                                                                        if (System.Threading.Interlocked.Decrement(ref remainingAccountsToSearch) == 0)
                                                                                                        {
                                                                                                            mreFindDCs.Set();
                                                                                                        }
                                                                                                    });
                                              }
                                          }

                                          // Wait on the ManualResetEvent.
                                          mreFindDCs.WaitOne();
                                      }

                                      {
                                          // Totals controllers across all found accounts; a
                                          // controller appears once in the total for each account
                                          // whose list contains it.
                                          int domainControllerCount = 0;
                                          foreach (DomainControllers aDomainControllerCollection in lockoutSearch.DomainControllers)
                                          {
                                              domainControllerCount += aDomainControllerCollection.DCs.Count();
                                          }

                                          // Zero controllers ends the search, which also keeps the
                                          // bad-password countdown below from starting at zero.
                                          if (domainControllerCount == 0)
                                          {
                                              gui.AddSummaryText(@"No domain controllers found for any of the accounts. That doesn't seem right?");
                                              gui.AddUserSummaryText("");
                                              return;
                                          }

                                          str = "Found " + domainControllerCount + " domain controller";
                                          if (domainControllerCount > 1)
                                          {
                                              str += @"s";
                                          }
                                          gui.AddSummaryText(str + @".");

                                          foreach (FoundUserAccountInformation anAccountInformation in lockoutSearch.FoundUserAccounts)
                                          {
                                              // Pairs each found account with the first
                                              // DomainControllers entry whose Credential is == to
                                              // the account's; an account whose lookup returned
                                              // null shows 'No Domain controllers found.'.
                                              var searchCredentialResults = from dcs in lockoutSearch.DomainControllers
                                                                            where dcs.Credential == anAccountInformation.Credential
                                                                            select dcs;

                                              DomainControllers anAccountsDCs = searchCredentialResults.FirstOrDefault();

                                              if (anAccountsDCs != null)
                                              {
                                                  if (anAccountsDCs.DCs.Count() == 1)
                                                  {
                                                      str = "1 Domain controller found.";
                                                  }
                                                  else
                                                  {
                                                      str = anAccountsDCs.DCs.Count() + " Domain controllers found.";
                                                  }
                                              }
                                              else
                                              {
                                                  str = "No Domain controllers found.";
                                              }
                                              gui.AddSummaryText(2, String.Format("{0} - {1}", anAccountInformation.Credential.NTUserName, str), true);
                                          }
                                          gui.AddUserSummaryText("");

                                          #endregion

                                          UpdateStatusBar_Status("Searching for bad password flags on DCs.");
                                          str = "Search domain controllers for bad password attempts flagged against our found user accounts.";
                                          gui.AddSummaryText(str);
                                          gui.AddUserSummaryText("");

                                          #region Bad Passwords

                                          using (System.Threading.ManualResetEvent mreFindBadPasswordsOnEachDc = new System.Threading.ManualResetEvent(false))
                                          {
                                              // The countdown is set to the total number of
                                              // controllers before any item is queued, because
                                              // counting while queuing could let an early item
                                              // reach zero and release the wait too soon. Each
                                              // controller of each account gets its own item, so
                                              // accounts with 2 and 3 controllers give 5 items.
                                              int remainingDCsToQuery = 0;
                                              foreach (DomainControllers aDCcollection in lockoutSearch.DomainControllers)
                                              {
                                                  foreach (string aDC in aDCcollection.DCs)
                                                  {
                                                      remainingDCsToQuery++;
                                                  }
                                              }

                                              foreach (DomainControllers aDCcollection in lockoutSearch.DomainControllers)
                                              {
                                                  foreach (string aDC in aDCcollection.DCs)
                                                  {
                                                      DomainControllers thDCs = aDCcollection;
                                                      string thdc = aDC;

                                                      System.Threading.ThreadPool.QueueUserWorkItem((a) =>
                                                                                                        {
                                                                                                            List<BadPasswordOrLockout> found = LockoutSearch.FindBadPasswordOrLockoutsAgainstAccount(thdc, thDCs.Credential);
                                                                                                            // Several controllers answer at once, so each item
                                                                                                            // appends its results under a lock on the shared
                                                                                                            // list.
                                                                                                            lock (lockoutSearch.BadPasswordOrLockouts)
                                                                                                                lockoutSearch.BadPasswordOrLockouts.AddRange(found);
                                                                                                            if (System.Threading.Interlocked.Decrement(ref remainingDCsToQuery) == 0)
                                                                                                            {
                                                                                                                mreFindBadPasswordsOnEachDc.Set();
                                                                                                            }
                                                                                                        });
                                                  }
                                              }
                                              // Wait on the ManualResetEvent.
                                              mreFindBadPasswordsOnEachDc.WaitOne();
                                          }
                                          // An empty result ends the search; a non-empty one may
                                          // still hold only lockouts or errors, which the counts
                                          // below separate.
                                          if (lockoutSearch.BadPasswordOrLockouts.Count == 0)
                                          {
                                              gui.AddSummaryText("No bad password have been flagged against any searched user account.");
                                              gui.AddUserSummaryText("");
                                              return;
                                          }
                                          int nBadPasswordCount = 0;
                                          foreach (BadPasswordOrLockout aBP in lockoutSearch.BadPasswordOrLockouts)
                                          {
                                              if (aBP.EntryType == BadPasswordOrLockoutType.BadPassword)
                                              {
                                                  nBadPasswordCount++;
                                              }
                                          }

                                          // Only BadPassword entries are counted. The suffix
                                          // follows the count: 0 gives 'Found 0 bad password
                                          // entries.', 1 gives 'entry.', 3 gives 'entries.'.
                                          str = "Found " + nBadPasswordCount + " bad password entr";
                                          if (nBadPasswordCount != 1)
                                          {
                                              str += (@"ies");
                                          }
                                          else
                                          {
                                              str += (@"y");
                                          }
                                          gui.AddSummaryText(str + @".");

                                          // Collects each entry's credential, duplicates included;
                                          // Distinct below reduces them to one summary line per
                                          // credential, using the credential type's own equality.
                                          List<BasicCredential> foundUniqueCredentials = new List<BasicCredential>();
                                          foreach (BadPasswordOrLockout badPasswordEntry in lockoutSearch.BadPasswordOrLockouts)
                                          {
                                              foundUniqueCredentials.Add(badPasswordEntry.Credential);

                                              gui.AddDebugSummaryText(badPasswordEntry.DomainController + " - " +
                                                                      badPasswordEntry.EntryType + "  " + badPasswordEntry.EventTime);
                                          }

                                          foreach (BasicCredential aCredential in foundUniqueCredentials.Distinct())
                                          {
                                              // Tallies one credential's entries by type: errors,
                                              // bad passwords (with their times kept) and
                                              // lockouts; any other type is ignored. For 2 bad
                                              // passwords, 1 lockout and no errors, the line reads
                                              // '<name> - Lockouts: 1    Bad Passwords: 2', each
                                              // count left-aligned in four characters and the ends
                                              // trimmed.
                                              int nLockoutCount = 0, nBadPasswordEntryCount = 0, nErrorCount = 0;
                                              List<DateTime> bpTimes = new List<DateTime>();
                                              foreach (BadPasswordOrLockout badPasswordEntry in lockoutSearch.BadPasswordOrLockouts)
                                              {
                                                  if (badPasswordEntry.Credential != aCredential)
                                                  {
                                                      continue;
                                                  }

                                                  if (badPasswordEntry.EntryType == BadPasswordOrLockoutType.Error)
                                                  {
                                                      nErrorCount++;
                                                      continue;
                                                  }
                                                  if (badPasswordEntry.EntryType == BadPasswordOrLockoutType.BadPassword)
                                                  {
                                                      bpTimes.Add(badPasswordEntry.EventTime);
                                                      nBadPasswordEntryCount++;
                                                      continue;
                                                  }
                                                  if (badPasswordEntry.EntryType != BadPasswordOrLockoutType.Lockout)
                                                  {
                                                      continue;
                                                  }
                                                  nLockoutCount++;
                                              }

                                              str = string.Empty;
                                              if (nLockoutCount > 0)
                                              {
                                                  str += String.Format(" Lockouts: {0,-4}", nLockoutCount);
                                              }
                                              if (nBadPasswordEntryCount > 0)
                                              {
                                                  str += String.Format(" Bad Passwords: {0,-4}", nBadPasswordEntryCount);
                                              }
                                              if (nErrorCount > 0)
                                              {
                                                  str += String.Format(" DC Errors: {0,-4}", nErrorCount);
                                              }
                                              gui.AddSummaryText(2, String.Format("{0} - {1}", aCredential.NTUserName, str.Trim()), true);

                                              //
                                              // Output the bad passwords to the summary
                                              //
                                              if (nBadPasswordEntryCount > 0 && bpTimes.Count > 0)
                                              {
                                                  // Sort then Reverse puts the newest time first. For
                                                  // each time, the first entry of this credential with
                                                  // that time supplies the controller shown, indented
                                                  // by 6.
                                                  bpTimes.Sort();
                                                  bpTimes.Reverse();
                                                  foreach (DateTime aDT in bpTimes)
                                                  {
                                                      foreach (BadPasswordOrLockout badPasswordEntry in lockoutSearch.BadPasswordOrLockouts)
                                                      {
                                                          if (badPasswordEntry.Credential != aCredential)
                                                              continue;
                                                          if (badPasswordEntry.EventTime != aDT)
                                                              continue;

                                                          gui.AddSummaryText(6, aDT + " - " + badPasswordEntry.DomainController);
                                                          break;
                                                      }
                                                  }
                                              }
                                          }
                                          

                                          gui.AddUserSummaryText("");

                                          //
                                          // Output all the found bad password entries
                                          //
                                          gui.AddDebugSummaryText("Found Entries:");
                                          // Every entry, in the order the items added them, goes
                                          // to the debug summary.
                                          foreach (BadPasswordOrLockout badPasswordEntry in lockoutSearch.BadPasswordOrLockouts)
                                          {
                                              gui.AddDebugSummaryText(2,
                                                                      String.Format("{0} - {1} on {2} at '{3}'",
                                                                                    badPasswordEntry.Credential.NTUserName,
                                                                                    badPasswordEntry.EntryType.ToString(),
                                                                                    badPasswordEntry.DomainController,
                                                                                    badPasswordEntry.EventTime),
                                                                      true);
                                          }

                                          #endregion

                                          // Builds controller tabs from the bad-password results
                                          // before the event log stage runs.
                                          gui.PeformCommands(gui.CreateTabsForDomainControllersBasedOnBadPasswords);

                                          // Reached when every entry was a lockout or an error.
                                          // The event log stage queries only BadPassword entries,
                                          // so stopping here also keeps that stage's countdown
                                          // above zero.
                                          if (nBadPasswordCount == 0)
                                          {
                                              gui.AddSummaryText("No bad password or lockout entries found. Cannot continue.");
                                              return;
                                          }

                                          str = "Searching DCs for Event Logs...";
                                          UpdateStatusBar_Status(str);
                                          gui.AddSummaryText(str);
                                          gui.AddUserSummaryText("");

                                          #region Search For Event Logs
                                          // The event ID filter is built once from the
                                          // comma-separated setting and shared by every item
                                          // below.
                                          String eventCodeString = EventLogHelper.BuildEventCodeStringFromCommaString(Properties.Settings.Default.EventLogIDSearch);
                                          
                                          using (System.Threading.ManualResetEvent mreFindEventLogsOnDCs = new System.Threading.ManualResetEvent(false))
                                          {
                                              // One item per BadPassword entry, not per
                                              // controller, so a controller with 3 bad passwords
                                              // is queried 3 times, each with that entry's own
                                              // time window. As before, the count is fixed before
                                              // anything is queued.
                                              int remainingDCsToQuery = 0;
                                              foreach (BadPasswordOrLockout badpwd in lockoutSearch.BadPasswordOrLockouts)
                                              {
                                                  if (badpwd.EntryType == BadPasswordOrLockoutType.BadPassword)
                                                  {
                                                      remainingDCsToQuery++;
                                                  }
                                              }

                                              foreach (BadPasswordOrLockout badpwd in lockoutSearch.BadPasswordOrLockouts)
                                              {
                                                  if (badpwd.EntryType == BadPasswordOrLockoutType.BadPassword)
                                                  {
                                                      BadPasswordOrLockout thbadpwd = badpwd;
                                                      System.Threading.ThreadPool.QueueUserWorkItem((a) =>
                                                                                                        {
                                                                                                                // Looks for admin credentials that work on that
                                                                                                                // controller; without any, the item logs the failure
                                                                                                                // and only counts down.
                                                                                                                BasicCredential workingCred = WMIHelper.FindWorkingAdminCredentials(thbadpwd.DomainController, AdminCreds, 2);

                                                                                                                if (workingCred != null)
                                                                                                                {
                                                                                                                    // Search by a window of +/- the above plus the specific time.
                                                                                                                    String theTimeQuery = "";
                                                                                                                    // The local machine is searched from now back
                                                                                                                    // NumDaysPreviousToSearch days: with 3 days,
                                                                                                                    // anything written in the last 72 hours matches.
                                                                                                                    // Other controllers use a window around the entry's
                                                                                                                    // time, and an entry whose time is MinValue leaves
                                                                                                                    // the time query empty.
                                                                                                                    if (thbadpwd.DomainController.ToLower() == Environment.MachineName.ToLower())
                                                                                                                    {
                                                                                                                        DateTime currentTime = DateTime.Now;
                                                                                                                        String filterE =
                                                                                                                            ManagementDateTimeConverter.ToDmtfDateTime(
                                                                                                                                currentTime.AddDays(-Properties.Settings.Default.NumDaysPreviousToSearch));
                                                                                                                        theTimeQuery +=
                                                                                                                            String.Format(@"(TimeWritten >= '{0}')",
                                                                                                                                          filterE);
                                                                                                                    }
                                                                                                                    else if (thbadpwd.EventTime != DateTime.MinValue)
                                                                                                                    {
                                                                                                                        // The window runs from EventTime minus
                                                                                                                        // EventLogSearchBufferSecs to EventTime plus it,
                                                                                                                        // converted to UTC before DMTF formatting; with a
                                                                                                                        // buffer of 60, an event at 12:00:00 searches
                                                                                                                        // 11:59:00 to 12:01:00.
                                                                                                                        String filterE =
                                                                                                                            ManagementDateTimeConverter.ToDmtfDateTime(
                                                                                                                                thbadpwd.EventTime.AddSeconds(
                                                                                                                                    -Properties.Settings.Default.EventLogSearchBufferSecs).ToUniversalTime()).ToString();
                                                                                                                        String filterL =
                                                                                                                            ManagementDateTimeConverter.ToDmtfDateTime(
                                                                                                                                thbadpwd.EventTime.AddSeconds(
                                                                                                                                    Properties.Settings.Default.EventLogSearchBufferSecs).ToUniversalTime()).ToString();

                                                                                                                        theTimeQuery +=
                                                                                                                            String.Format(
                                                                                                                                "(TimeWritten >= '{0}') and (TimeWritten <= '{1}')",
                                                                                                                                filterE, filterL);
                                                                                                                    }

                                                                                                                    gui.AddDebugSummaryText("Connecting to " + thbadpwd.DomainController + " with time query '" +
                                                                                                                                            theTimeQuery + "'");

                                                                                                                    // Filters the Security log by the configured event
                                                                                                                    // codes and by messages containing the escaped user
                                                                                                                    // part, joined with the time query by
                                                                                                                    // AddWMIExtraParamsToSearchString.
                                                                                                                    ManagementObjectCollection eventLogs = EventLogHelper.GetEventLogsFromMachine(
                                                                                                                        thbadpwd.DomainController, workingCred,
                                                                                                                        // Query all logs on the remote context...
                                                                                                                        "(LogFile='Security')",
                                                                                                                        // Only get the lockouts available
                                                                                                                        "(EventType=5)",
                                                                                                                        // and a filter of which event types we are searching for
                                                                                                                        eventCodeString,
                                                                                                                        // and the account to filter
                                                                                                                        WMIHelper.AddWMIExtraParamsToSearchString("(Message like '%" +
                                                                                                                        EscapeWqlString(thbadpwd.Credential.UserNamePart) + "%')", theTimeQuery, "and"));

                                                                                                                    // Parsed entries are tagged with this entry's
                                                                                                                    // credential and controller, which the
                                                                                                                    // per-credential count below relies on, and appended
                                                                                                                    // under a lock.
                                                                                                                    List<ParsedForMachineEventLogEntry> newData =
                                                                                                                        ParsedForMachineEventLogEntry.FromManagementObjectCollection(thbadpwd.Credential,
                                                                                                                                                                                     thbadpwd.DomainController,
                                                                                                                                                                                     eventLogs);
                                                                                                                    gui.AddDebugSummaryText("Found " + newData.Count + " entries on " +
                                                                                                                                            thbadpwd.DomainController);
                                                                                                                    lock (lockoutSearch.ParsedDCEventLogs)
                                                                                                                        lockoutSearch.ParsedDCEventLogs.AddRange(newData);
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    gui.AddDebugSummaryText("Unable to connect to " + thbadpwd.DomainController +
                                                                                                                                            ". No admin credentials.");
                                                                                                                }

                                                                                                            // Counts down on both branches, so each queued item
                                                                                                            // releases its share of the wait whether or not
                                                                                                            // credentials were found.
                                                                                                            if (System.Threading.Interlocked.Decrement(ref remainingDCsToQuery) == 0)
                                                                                                            {
                                                                                                                mreFindEventLogsOnDCs.Set();
                                                                                                            }
                                                                                                        });
                                                  }
                                              }

                                              // Wait on the ManualResetEvent.
                                              mreFindEventLogsOnDCs.WaitOne();
                                          }
                                          // Nothing parsed from any controller ends the search
                                          // before machine analysis.
                                          if (lockoutSearch.ParsedDCEventLogs.Count == 0)
                                          {
                                              gui.AddSummaryText("No event log entries can be found on any domain controllers for any user.");
                                              gui.AddUserSummaryText("");
                                              return;
                                          }

                                          List<BasicCredential> foundBadPwdCreds = new List<BasicCredential>();
                                          foreach (BadPasswordOrLockout aBP in lockoutSearch.BadPasswordOrLockouts)
                                          {
                                              if (aBP.EntryType == BadPasswordOrLockoutType.BadPassword)
                                              {
                                                  foundBadPwdCreds.Add(aBP.Credential);
                                              }
                                          }

                                          gui.AddSummaryText("Found " + lockoutSearch.ParsedDCEventLogs.Count + " entries on domain controllers.");
                                          // For each credential with bad passwords, counts the
                                          // parsed log entries whose Credential is == to it.
                                          foreach (BasicCredential cred in foundBadPwdCreds.Distinct())
                                          {
                                              int currentCount = 0;
                                              foreach (ParsedForMachineEventLogEntry logEntry in lockoutSearch.ParsedDCEventLogs)
                                              {
                                                  if (logEntry.Credential == cred)
                                                  {
                                                      currentCount++;
                                                  }
                                              }
                                              gui.AddSummaryText(2, cred.NTUserName + " - " + currentCount + " Event Logs found...", true);
                                          }
                                          gui.AddUserSummaryText("");

                                          // Runs the tab builder again now that ParsedDCEventLogs
                                          // is filled.
                                          gui.PeformCommands(gui.CreateTabsForDomainControllersBasedOnBadPasswords);
                                          #endregion

                                          //
                                          // Parse the results
                                          //
                                          if (Properties.Settings.Default.DeepAnalyseMachines == false)
                                              return;

                                          UpdateStatusBar_Status("Going through returned DC event logs...");

                                          // Host names of the controllers that reported bad
                                          // passwords, each listed once; used below to hold
                                          // controllers back from analysis.
                                          List<String> BadPwdDomainControllers = new List<string>();
                                          foreach (BadPasswordOrLockout badpwdEntry in lockoutSearch.BadPasswordOrLockouts)
                                          {
                                              if (badpwdEntry.EntryType != BadPasswordOrLockoutType.BadPassword)
                                                  continue;

                                              String aDc = BasicMachine.GetHostNameOnlyOfString(badpwdEntry.DomainController);

                                              if (BadPwdDomainControllers.IndexOf(aDc) < 0)
                                                  BadPwdDomainControllers.Add(aDc);
                                          }

                                          // This first index is all unique lockout reasons
                                          List<String> LockoutReasonsFound = new List<String>();
                                          // Counts parsed events per analysed machine. Keys are
                                          // added together with LockoutReasonsFound, so the ++
                                          // below only runs for a key that exists.
                                          Dictionary<String, int> LockoutEventCount = new Dictionary<String, int>();

                                          // Each parsed entry names a machine. The first entry for
                                          // a machine decides whether it is analysed; later
                                          // entries add to its count and its search windows.
                                          foreach (ParsedForMachineEventLogEntry anEntry in lockoutSearch.ParsedDCEventLogs)
                                          {
                                              MachineQuery thisAccountMachineQuery = null;

                                              String machineEntry = BasicMachine.GetHostNameOnlyOfString(anEntry.EffectiveMachineName);
                                              if (!String.IsNullOrWhiteSpace(anEntry.EffectiveMachineName))
                                              {
                                                  Boolean addMachineSearchQuery = false;

                                                  // Check if the machine hostname is already in the found list.
                                                  Int32 MachineFoundIndex = LockoutReasonsFound.IndexOf(machineEntry);
                                                  if (MachineFoundIndex < 0)
                                                  {
                                                      // Under DontSearchDomainControllers, a machine that
                                                      // is also a bad-password controller is analysed only
                                                      // if CanDeepAnalyseDomainControllers is set or it is
                                                      // this computer. A machine left out is not
                                                      // remembered, so each later entry for it is judged
                                                      // again and adds no window.
                                                      if ((Properties.Settings.Default.DontSearchDomainControllers == true)
                                                          && BadPwdDomainControllers.IndexOf(machineEntry) >= 0)
                                                      {
                                                          addMachineSearchQuery = Properties.Settings.Default.CanDeepAnalyseDomainControllers || BasicMachine.IsLocalMachine(machineEntry);
                                                      }
                                                      else
                                                      {
                                                          addMachineSearchQuery = true;
                                                      }
                                                  }
                                                  else
                                                  {
                                                      LockoutEventCount[machineEntry]++;
                                                  }

                                                  if (addMachineSearchQuery == true)
                                                  {
                                                      LockoutReasonsFound.Add(machineEntry);
                                                      LockoutEventCount.Add(machineEntry, 1);

                                                      //
                                                      // Add account to the global list..
                                                      //
                                                      thisAccountMachineQuery = new MachineQuery(new BasicMachine(machineEntry, true), OriginalAccountToSearch);
                                                      // Keeps the query's own AdminCreds when no working
                                                      // credential is found for the machine.
                                                      thisAccountMachineQuery.AdminCreds = WMIHelper.FindWorkingAdminCredentials(machineEntry, AdminCreds) ?? thisAccountMachineQuery.AdminCreds;
                                                      lockoutSearch.MachineQueries.Add(thisAccountMachineQuery);
                                                  }
                                                  else
                                                  {
                                                      // Finds the machine already listed, matching names
                                                      // case-insensitively through ToLower.
                                                      thisAccountMachineQuery = lockoutSearch.MachineQueries.Find(p => (p.Machine.MachineName.ToLower() == machineEntry.ToLower()));
                                                  }

                                                  if (thisAccountMachineQuery != null)
                                                  {
                                                      // Each event adds a window of TimeGenerated plus and
                                                      // minus EventLogSearchBufferSecs; with a buffer of
                                                      // 30, an event at 10:00:00 adds 09:59:30 to
                                                      // 10:00:30. Events from PC1, PC1 and an excluded DC1
                                                      // give PC1 a count of 2 and two windows, and give
                                                      // DC1 nothing.
                                                      thisAccountMachineQuery.BadPasswordSearchTimes.Add(new SearchTime(anEntry.TimeGenerated.AddSeconds(-Properties.Settings.Default.EventLogSearchBufferSecs), anEntry.TimeGenerated.AddSeconds(Properties.Settings.Default.EventLogSearchBufferSecs)));
                                                  }
                                              }
                                          }

                                          //
                                          // Here we should be able to use all the machine names we've found
                                          //
                                          if (LockoutReasonsFound.Count == 0)
                                          {
                                              // Reached when every named machine was held back, or
                                              // when no entry named a machine.
                                              gui.AddSummaryText("Could not identify any machines to analyse.");

                                              return;
                                          }
                                          gui.AddSummaryText("Analysing the following machines...");
                                          foreach (String aMachine in LockoutReasonsFound)
                                          {
                                              gui.AddSummaryText(2, aMachine + "  (" + LockoutEventCount[aMachine] + " bad password events found)", true);
                                          }
                                          gui.AddUserSummaryText("");

                                          UpdateStatusBar_Status("Analysing Machines...");
                                          gui.PeformCommands(gui.CreateMachineQueryTabs);

                                          // Clears earlier child threads, registers one per
                                          // machine query (each with a per-iteration copy for its
                                          // closure), then starts them; each runs its query's full
                                          // analysis against this search and GUI.
                                          bgw.ResetChildThreads();

                                          foreach (MachineQuery thm in lockoutSearch.MachineQueries)
                                          {
                                              MachineQuery thisQuery = thm;
                                              bgw.CreateChildThreadNoStart(() => thisQuery.PerformFullQuery(lockoutSearch, gui));
                                          }

                                          bgw.RunChildThreads();
                                      }
                                  }
                                  finally
                                  {
                                      // Runs on every exit from DoWork. The GUI write goes through
                                      // Invoke on the search's tab control because DoWork runs off
                                      // the UI thread.
                                      lockoutSearch.SearchEndTime = DateTime.Now;
                                      gui.TabControl.Invoke(new MethodInvoker(() => gui.AddDebugSummaryText(Environment.NewLine + "Search Ended: " + lockoutSearch.SearchEndTime)));
                                  }
                              };

            // Added before starting, so the busy checks and Stop see the worker from the moment it
            // runs; bgwParams is the argument DoWork checks.
            LockoutSearchWorkers.Add(bgw);
            bgw.RunWorkerAsync(bgwParams);

            return bgw;
        }

        /// <summary>
        /// Aborts then disposes each non-null search worker; the list keeps them, so later busy
        /// checks and a second call still visit them.
        /// </summary>
        public void ForceAllBacgroundWorkersToFinishAndDispose()
        {
            for (int i = 0; i < LockoutSearchWorkers.Count; i++)
            {
                if (LockoutSearchWorkers[i] != null)
                {
                    LockoutSearchWorkers[i].Abort();
                    LockoutSearchWorkers[i].Dispose();
                }
            }
        }

        #endregion

        #region Updates and Invokes
        public void UpdateToolBar()
        {
            // Busy state is read once so every control below agrees. Play, search mode, Analyse
            // Machines and Num Days need idle workers and loaded settings; Stop needs busy workers
            // but no domain refresh; the menu items that change settings need only idle workers.
            bool workersBusy = AreAnyWorkersBusy;

            tsbutPlay.Enabled = !workersBusy
                                && hasLoadedSettings;
            tsbutStop.Enabled = workersBusy
                                && !(InternalBGWBusyCount > 0);

            tstbSelection.Enabled = !workersBusy
                                    && hasLoadedSettings;
            // Check marks mirror the stored toggles, so a toggle made elsewhere shows at the next
            // refresh.
            tsbutAnalyseMachines.Checked = Properties.Settings.Default.DeepAnalyseMachines;
            tsbutAnalyseMachines.Enabled = tstbSelection.Enabled;
            miMainInfoDomainsRefresh.Enabled = !workersBusy;

                                               
            miMainSettingsAdminCreds.Enabled = !workersBusy;
            miMainSettingsSettings.Enabled = !workersBusy;

            miMainSettingsDebugwindow.Checked = Properties.Settings.Default.ShowDebugWindow;

            tstbNumDays.Enabled = !workersBusy && hasLoadedSettings;
        }

        public void UpdateStatusBar_ThreadCount()
        {
            // Shows the process's total thread count, pool threads included, and enables the
            // working icon while any worker runs.
            slblNumThreads.Text = "TC: " + Process.GetCurrentProcess().Threads.Count;
            bool workersBusy = AreAnyWorkersBusy;
            slblWorking.Enabled = workersBusy || (bgwMainLoadSettings != null && bgwMainLoadSettings.IsBusy);
        }

        public void UpdateStatusBar_Status(String StatusText)
        {
            // Marshals the text change onto the status strip's thread and waits for it; called
            // from the UI thread, the delegate runs at once, so both workers and event handlers
            // can use this method.
            sMain.Invoke(new MethodInvoker(() => { slblStatus.Text = StatusText; }));
        }

        public void UpdateTabControl()
        {
            // Called after the debug window toggle, so searches already shown pick up the new
            // setting.
            foreach (BaseLockoutSearchGUIElement gui in LockoutSearchGUIs)
            {
                gui.UpdateDebugTabPage();
            }
        }
        #endregion
    }
}
