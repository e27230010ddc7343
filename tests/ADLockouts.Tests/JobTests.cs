/*
 * xUnit tests that drive frmMain and its dialogs the way a user would, against the fake hosts
 * TestHosts sets up, and check what the window shows, the settings and the saved credentials file.
 * The constructor gives every test the same start: the CORP host set, reset settings with deep
 * analysis off and one discovered domain, CORP at \\DC01, and no credentials file. Dispose
 * disposes every open form so one test's windows do not reach the next. Tests open the window with
 * Gui.StartMain and reach controls and handlers by name as strings through Gui.Get and Gui.Call.
 * Renaming one of these in frmMain therefore breaks the tests at run time, not at compile time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Settings = ADLockouts.Properties.Settings;

namespace ADLockouts.Tests
{
    /// <summary>
    /// One test a job, through the main window as a user drives it.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Reads frmMain's static non-public field PasswordFileName by reflection, so the tests
        /// write and delete the same file the window loads. GetValue(null) works only because the
        /// field is static. If the field is renamed, GetField returns null and this line throws
        /// NullReferenceException.
        /// </summary>
        static string CredsFile
        {
            get { return (string)typeof(frmMain).GetField("PasswordFileName", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        public JobTests()
        {
            TestHosts.UseCorp();
            // Reset comes before the changes below because tests save settings on OK or exit, and
            // those values would otherwise carry into the next test.
            Settings.Default.Reset();
            Settings.Default.DeepAnalyseMachines = false;
            // The entry is domain, comma, controller; in source the four backslashes give two.
            Settings.Default.DiscoveredDomains.Add("CORP,\\\\DC01");
            // File.Delete does not throw when the file is absent, so the first run needs no check.
            File.Delete(CredsFile);
        }

        public void Dispose()
        {
            // ToList copies the collection first, because disposing a form removes it from
            // Application.OpenForms while the loop would still be enumerating it.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
        }

        [Fact]
        public void StartLoadsMachineDomainsAndSavedCredentialsThenEnablesPlay()
        {
            // The file is written as the window reads it: a user name line, then the password
            // encrypted under that name, here given in lower case. The asserts below expect the
            // load to decrypt it back to Secret1 and mark it valid.
            File.WriteAllLines(CredsFile, new[] { "CORP\\admin", EncryptionHelper.Encrypt("Secret1", "corp\\admin") });

            frmMain main = Gui.StartMain();

            // A single start is expected to do all four things: fetch the machine's WMI data, fill
            // the domain combo from DiscoveredDomains, load and validate the saved credential, and
            // enable Play.
            Assert.Equal("ADMINPC", Gui.Get<WMI_Win32_ComputerSystem>(main, "WMIComputerSystem").ManagementObject["Name"]);
            Assert.Equal(new object[] { "CORP" }, Gui.Get<ToolStripComboBox>(main, "mcbMainInfoDomainsDomains").Items.Cast<object>());
            BasicCredential admin = main.AdminCreds.Single(c => c.NTUserName == "CORP\\admin");
            Assert.Equal("Secret1", admin.Password);
            Assert.True(admin.isValid);
            Assert.True(Gui.Get<ToolStripButton>(main, "tsbutPlay").Enabled);

            // This machine's WMI gives no Win32_ComputerSystem: the load still ends.
            TestHosts.Use("localhost", "[Win32_NTDomain]\nName=Domain: CORP\n", "dc01", TestHosts.Dc01);
            main = Gui.StartMain();
            // A null object rather than a failure: the asserts expect the load to go on and still
            // enable Play.
            Assert.Null(Gui.Get<WMI_Win32_ComputerSystem>(main, "WMIComputerSystem").ManagementObject);
            Assert.True(Gui.Get<ToolStripButton>(main, "tsbutPlay").Enabled);
        }

        [Fact]
        public void ThisDomainSearchSummarisesTheAccountAndFillsTheDomainTree()
        {
            // Deep analysis is on here, unlike the constructor's default, and the WS01 line and
            // tab checked below are expected with it.
            Settings.Default.DeepAnalyseMachines = true;
            frmMain main = Gui.StartMain();
            Gui.Search(main, "CORP\\bob", frmMain.SearchMode.This_Domain_Only);

            string summary = Gui.Summary(main);
            // The summary lines are matched as substrings, so spacing counts: "-  Pwd" has two
            // spaces and "1    Bad" has four.
            Assert.Contains("CORP\\bob - (Bob Smith -  Pwd Last Set", summary);
            Assert.Contains("CORP\\bob - 1 Domain controller found.", summary);
            Assert.Contains("CORP\\bob - Lockouts: 1    Bad Passwords: 1", summary);
            Assert.Contains("CORP\\bob - 1 Event Logs found...", summary);
            Assert.Contains("WS01  (1 bad password events found)", summary);
            Assert.NotNull(Gui.Tab(main, "WS01"));

            // The first control on the CORP tab is a ctrlMachineSummary. Single fails unless its
            // domain node holds exactly one controller, named by its full DNS name.
            TreeNode dc = ((ctrlMachineSummary)Gui.Tab(main, "CORP").Controls[0]).tnDomain.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("dc01.corp.example", dc.Text);
            // The first node three levels under the controller is the bad password event, titled
            // by time, machine and translated failure. The controller's second child is the
            // lockout.
            TreeNode evt = dc.Nodes[0].Nodes[0].Nodes[0];
            Assert.EndsWith(" - WS01 - User name is correct but the password is wrong. (NTLM SSP.).", evt.Text);
            Assert.StartsWith("Lockout - ", dc.Nodes[1].Text);

            // An account the directory does not have ends the search with this message rather than
            // an error.
            Gui.Search(main, "CORP\\nobody", frmMain.SearchMode.This_Domain_Only);
            Assert.Contains("No user accounts found.", Gui.Summary(main));

            // A controller that keeps no time for the bad password: its events are asked for without one.
            Gui.Search(main, "CORP\\eve", frmMain.SearchMode.This_Domain_Only);
            Assert.Contains("CORP\\eve - 1 Event Logs found...", Gui.Summary(main));
        }

        [Fact]
        public void AdminAndAllDomainSearchesSearchTheirDomainsAccounts()
        {
            // A second discovered domain, OTHER at \\DC9, which only the All Domains search below
            // is expected to reach.
            Settings.Default.DiscoveredDomains.Add("OTHER,\\\\DC9");
            frmMain main = Gui.StartMain();
            // The same admin account, named once by NetBIOS domain and once by DNS domain; these
            // admin credentials are what the Admin Domains search works from.
            main.AdminCreds.Add(new BasicCredential("CORP\\admin", "Secret1", false));
            main.AdminCreds.Add(new BasicCredential("corp.example\\admin", "Secret1", false));

            Gui.Search(main, "bob", frmMain.SearchMode.Admin_Domains);
            string summary = Gui.Summary(main);
            Assert.Contains("●  CORP\\bob", summary);
            // A bare "bob" is also searched under the current user's domain, in upper case.
            Assert.Contains("●  " + Environment.UserDomainName.ToUpper() + "\\bob", summary);
            // CORP.EXAMPLE\bob is the same account on the same controller: each domain tab shows the event once.
            Assert.Single(((ctrlMachineSummary)Gui.Tab(main, "CORP").Controls[0]).tnDomain.Nodes[0].Nodes[0].Nodes[0].Nodes);

            Gui.Search(main, "bob", frmMain.SearchMode.All_Domains);
            summary = Gui.Summary(main);
            Assert.Contains("●  CORP\\bob", summary);
            Assert.Contains("●  OTHER\\bob", summary);
            // Across all domains the summary still counts only one account found.
            Assert.Contains("Found 1 account:", summary);
        }

        [Fact]
        public void MachineQueryFillsTheMachineTabAndItsBottomPanel()
        {
            // A bare form and tab control stand in for frmMain, so only one
            // LockoutSearchGUIElement and one MachineQuery are exercised.
            Form form = new Form();
            TabControl tabs = new TabControl();
            form.Controls.Add(tabs);
            form.Show();
            LockoutSearch search = new LockoutSearch();
            LockoutSearchGUIElement gui = new LockoutSearchGUIElement(search, tabs);
            MachineQuery query = new MachineQuery(new BasicMachine("WS01", true), new BasicCredential("CORP\\bob"));
            // Narrows the bad password search to one minute, 30 seconds either side of
            // TestHosts.BadPasswordTime in local time. Each event log node below is then expected
            // to hold exactly one entry.
            query.BadPasswordSearchTimes.Add(new SearchTime(TestHosts.BadPasswordTime.ToLocalTime().AddSeconds(-30), TestHosts.BadPasswordTime.ToLocalTime().AddSeconds(30)));
            search.MachineQueries.Add(query);
            gui.CreateMachineQueryTabs();

            // The query runs on its own thread while this thread pumps messages until the worker
            // ends. The tree asserts run only after it is done.
            Thread worker = new Thread(() => query.PerformFullQuery(search, gui));
            worker.Start();
            Gui.Pump(() => !worker.IsAlive);

            ctrlMachineSummary machine = (ctrlMachineSummary)tabs.TabPages[0].Controls[0];
            // Two users are expected on WS01, bob then carol, in that order.
            Assert.Equal(new[] { "CORP\\bob", "CORP\\carol" }, machine.tnUsers.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode bob = machine.tnUsers.Nodes[0];
            Assert.StartsWith("ID: 999 Started:", bob.Nodes[0].Text);
            Assert.EndsWith(" [Active]", bob.Nodes[0].Text);
            // The mapped drive text is the letter, two spaces, the quoted UNC path, then the kind
            // in brackets.
            Assert.Equal("Z  \"\\\\fs01\\share\" [STATIC]", bob.Nodes[0].Nodes[0].Text);
            Assert.Equal(new[] { "SID: S-1-5-21-1-2-3-1104", "Local Profile: C:\\Users\\bob" }, bob.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.EndsWith("Machine: LAPTOP7 [Active]", bob.Nodes[1].Text);
            Assert.Equal("ID: 3 Machine: LAPTOP8 [Disconnected]", machine.tnUsers.Nodes[1].Nodes[0].Text);
            Assert.Equal("Map drives", machine.tnScheduledTasks.Nodes[0].Nodes[0].Text);
            Assert.Equal(new[] { "Bob Service", "Print Spooler" }, machine.tnServices.Nodes.Cast<TreeNode>().Select(n => n.Nodes[0].Text));
            Assert.Single(machine.tnEventLogSecurity.Nodes);
            Assert.Single(machine.tnEventLogSystem.Nodes);
            Assert.Single(machine.tnEventLogApplication.Nodes);

            // Selecting a node is expected to fill the matching bottom panel: a service node shows
            // its path in panelService, and a task node its first trigger in panelTask.
            machine.tvMain.SelectedNode = machine.tnServices.Nodes[0].Nodes[0];
            Assert.Equal("C:\\svc\\bob.exe", Gui.Get<pctrlService>(machine, "panelService").lblPath.Text);
            machine.tvMain.SelectedNode = machine.tnScheduledTasks.Nodes[0].Nodes[0];
            Assert.Equal("Logon", Gui.Get<pctrlTask>(machine, "panelTask").lvTriggers.Items[0].Text);
        }

        [Fact]
        public void StopAbortsARunningSearch()
        {
            frmMain main = Gui.StartMain();
            Gui.Get<ToolStripTextBox>(main, "tstbUser").Text = "CORP\\bob";
            main.RunLockoutSearch();
            // No message is pumped, so the search waits for the window in its first step.
            Thread.Sleep(500);
            // Half a second later the worker is still busy, held at that first step, so Stop has a
            // running search to abort.
            Assert.True(main.AreAnyLockoutSearchWorkersBusy);

            // The Stop handler is called directly with a null sender, then messages are pumped
            // until no worker reports busy.
            Gui.Call(main, "tsbutStop_Click", null, EventArgs.Empty);
            Gui.Pump(() => !main.AreAnyLockoutSearchWorkersBusy);

            // Another wait and one more round of messages, so any late result from the aborted
            // search would reach the summary before the check that none did.
            Thread.Sleep(500);
            Application.DoEvents();
            Assert.DoesNotContain("Found 1 account", Gui.Summary(main));
        }

        [Fact]
        public void AddedAdminCredentialIsSavedEncryptedOnExitAndValidatedAtNextLoad()
        {
            frmMain main = Gui.StartMain();
            // The handler is registered before Gui.Call opens the dialog below. It fills in a
            // credential, adds it and presses OK, and AdminCredsChanged is then expected to be
            // set.
            Gui.WhenShown<frmPasswordManager>(dialog =>
            {
                Gui.Get<TextBox>(dialog, "tbUserName").Text = "CORP\\admin";
                Gui.Get<TextBox>(dialog, "tbPassword").Text = "Secret1";
                Gui.Get<Button>(dialog, "butAdd").PerformClick();
                Gui.Get<Button>(dialog, "butOK").PerformClick();
            });
            Gui.Call(main, "miMainSettingsAdminCreds_Click", null, EventArgs.Empty);
            Assert.True(main.AdminCredsChanged);
            // Exit is expected to write the credentials file because the credentials changed.
            Gui.Call(main, "miMainFileExit_Click", null, EventArgs.Empty);

            string[] saved = File.ReadAllLines(CredsFile);
            // The file pairs a name line with the password on the next line, so admin + 1 is the
            // password line, which must not be the plain text.
            int admin = Array.IndexOf(saved, "CORP\\admin");
            Assert.NotEqual("Secret1", saved[admin + 1]);

            // A second start reads the file back: the password decrypts and the credential is
            // already validated after the load.
            main = Gui.StartMain();
            BasicCredential loaded = main.AdminCreds.First(c => c.NTUserName == "CORP\\admin");
            Assert.Equal("Secret1", loaded.Password);
            Assert.True(loaded.hasBeenValidated && loaded.isValid);
        }

        /// <summary>
        /// Shared by both settings tests: it sets three values in frmSettings, then presses the
        /// named button. Cancel must leave Settings as they were; OK must write and save them.
        /// </summary>
        static void ChangeSettingsAndPress(frmMain Main, string Button)
        {
            Gui.WhenShown<frmSettings>(dialog =>
            {
                Gui.Get<CheckBox>(dialog, "cbAllowIPv6Addresses").Checked = true;
                // Typed with a space after the comma; the saved setting is expected without it, as
                // "4625,4740".
                Gui.Get<TextBox>(dialog, "tbEventLogIDSearch").Text = "4625, 4740";
                Gui.Get<NumericUpDown>(dialog, "nudEventLogSearchBufferSecs").Value = 90;
                Gui.Get<Button>(dialog, Button).PerformClick();
            });
            Gui.Call(Main, "miMainSettingsSettings_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void SettingsDialogWritesBackAndSavesOnOkOnly()
        {
            frmMain main = Gui.StartMain();
            ChangeSettingsAndPress(main, "butCancel");
            Assert.False(Settings.Default.AllowIPv6Addresses);

            ChangeSettingsAndPress(main, "butOK");
            // Reload rereads the saved settings, so the asserts pass only if OK saved them and did
            // not just set them in memory.
            Settings.Default.Reload();
            Assert.True(Settings.Default.AllowIPv6Addresses);
            Assert.Equal("4625,4740", Settings.Default.EventLogIDSearch);
            Assert.Equal(90, Settings.Default.EventLogSearchBufferSecs);
        }

        [Fact]
        public void NumDaysTakesDigitsOnlyAndEmptyBecomesZeroAndSearchModeRoundTrips()
        {
            // Set before start so the window loads it into the selection box, which is checked at
            // the end.
            Settings.Default.SearchMode = (int)frmMain.SearchMode.All_Domains;
            frmMain main = Gui.StartMain();
            ToolStripTextBox numDays = Gui.Get<ToolStripTextBox>(main, "tstbNumDays");

            // From a number set in code, as the settings load sets it: a click at every pixel across
            // the box, each on another row than the last so that none reads as a double click, then
            // 7, Backspace, 5 and a letter.
            TextBox box = numDays.TextBox;
            for (int x = 0; x < box.Width; x++)
            {
                // Reset to "1" each pass so no pass depends on the last. The expected "5" means
                // the "1" is replaced wherever the click lands. The 7 is then removed by
                // Backspace, the 5 stays and the letter is refused.
                numDays.Text = "1";
                Gui.Click(box, x, x % 2 == 0 ? 2 : box.Height - 3);
                Gui.Type(box, "7\b5a");
                Assert.Equal("5", numDays.Text);
                Assert.Equal(5, Settings.Default.NumDaysPreviousToSearch);
            }
            // Backspace clears the box. Leaving it is expected to turn the empty text into "0" and
            // store 0.
            Gui.Click(box, 1, 2);
            Gui.Type(box, "\b");
            Gui.Call(main, "tstbNumDays_Leave", numDays, EventArgs.Empty);
            Assert.Equal("0", numDays.Text);
            Assert.Equal(0, Settings.Default.NumDaysPreviousToSearch);

            Assert.Equal(frmMain.SearchMode.All_Domains, main.GetTSTBSelectionSearchMode());
            Gui.Get<ToolStripComboBox>(main, "tstbSelection").SelectedItem = "Admin Domains";
            // The handler is called by name after the selection changes, and it is expected to
            // store the mode's int value in Settings.
            Gui.Call(main, "tstbSelection_TextChanged", null, EventArgs.Empty);
            Assert.Equal((int)frmMain.SearchMode.Admin_Domains, Settings.Default.SearchMode);
        }

        [Fact]
        public void DomainRefreshPutsDiscoveredDomainsInTheSettingsAndMenu()
        {
            // One stale entry, OLD at \\DC9, which the refresh must drop: afterwards both the
            // setting and the menu hold only the discovered CORP.
            Settings.Default.DiscoveredDomains.Clear();
            Settings.Default.DiscoveredDomains.Add("OLD,\\\\DC9");
            frmMain main = Gui.StartMain();

            Gui.Call(main, "miMainInfoDomainsRefresh_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "CORP,\\\\DC01" }, Settings.Default.DiscoveredDomains.Cast<string>());
            Assert.Equal(new object[] { "CORP" }, Gui.Get<ToolStripComboBox>(main, "mcbMainInfoDomainsDomains").Items.Cast<object>());
        }

        [Fact]
        public void ExitSavesTheSearchMode()
        {
            frmMain main = Gui.StartMain();
            Gui.Get<ToolStripComboBox>(main, "tstbSelection").SelectedItem = "Admin Domains";

            // No selection handler is called first; exit alone is expected to save the mode, and
            // Reload shows it reached the saved settings.
            Gui.Call(main, "miMainFileExit_Click", null, EventArgs.Empty);

            Settings.Default.Reload();
            Assert.Equal((int)frmMain.SearchMode.Admin_Domains, Settings.Default.SearchMode);
        }
    }
}
