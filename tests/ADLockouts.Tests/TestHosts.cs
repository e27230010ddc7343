/*
 * Writes per-test host folders of sectioned text that describe a domain CORP, its controller DC01
 * and workstation WS01, points STANDIN_HOSTS at the folder, and drives the main form from the test
 * thread. TestHosts builds the section text from times derived from one second-truncated Now, so
 * every host agrees on the same moments. Use writes one .txt file per host name and replaces the
 * process-wide folder, so a test calls it before opening the form. Gui opens frmMain, pumps
 * messages until its workers finish and the status text settles, and reaches private fields and
 * methods by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The host folder (STANDIN_HOSTS), the settings and the credentials file are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADLockouts.Tests
{
    /// <summary>
    /// Host folders for the stand-ins: a domain CORP with one controller DC01 that holds CORP\bob's
    /// bad password (named by a Security event from workstation WS01), and WS01 itself.
    /// </summary>
    static class TestHosts
    {
        /// <summary>
        /// Subtracting the tick remainder rounds down to a whole second, so values written with the
        /// second-resolution "s" format drop nothing that the other times keep.
        /// </summary>
        public static readonly DateTime Now = DateTime.UtcNow.AddTicks(-(DateTime.UtcNow.Ticks % TimeSpan.TicksPerSecond));
        /// <summary>
        /// Every Event uses this for both TimeGenerated and TimeWritten, and Dc01 sets bob's
        /// lockoutTime five seconds after it.
        /// </summary>
        public static readonly DateTime BadPasswordTime = Now.AddHours(-1);

        /// <summary>
        /// Runs before any member is first used. TrimEnd removes the temp path's trailing '/', so
        /// homedrive plus homepath joins to the folder created here with a single separator.
        /// </summary>
        static TestHosts()
        {
            // frmMain's credentials file is %homedrive%%homepath%\<AdminCredsFile>.
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ADLockouts.Tests.home"));
            Environment.SetEnvironmentVariable("homedrive", Path.GetTempPath().TrimEnd('/'));
            Environment.SetEnvironmentVariable("homepath", "/ADLockouts.Tests.home");
        }

        /// <summary>
        /// Arguments come in pairs, with a host name at each even index and its text at the next
        /// one; an odd count throws at i + 1. Each call makes a fresh GUID-named folder, so files
        /// from an earlier test never carry over.
        /// </summary>
        public static string Use(params string[] NamesAndTexts)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ADLockouts.Tests.hosts." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < NamesAndTexts.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, NamesAndTexts[i] + ".txt"), NamesAndTexts[i + 1]);
            Environment.SetEnvironmentVariable("STANDIN_HOSTS", folder);
            return folder;
        }

        /// <summary>
        /// Decimal count of 100-nanosecond ticks since 1601 UTC, the form LDAP large-integer
        /// attributes such as pwdLastSet take.
        /// </summary>
        public static string FileTime(DateTime Utc) { return Utc.ToFileTimeUtc().ToString(); }
        /// <summary>
        /// Fourteen date-time digits, a dot, six fraction digits, then "+000" as the UTC offset in
        /// minutes.
        /// </summary>
        public static string Dmtf(DateTime Utc) { return Utc.ToString("yyyyMMddHHmmss.ffffff") + "+000"; }

        /// <summary>
        /// In Message, "\\n" and "\\t" are backslash escapes rather than real breaks, so each
        /// message stays on a single value line of the section text.
        /// </summary>
        public static string Event(string LogFile, int EventCode, string Message)
        {
            return "[Win32_NTLogEvent]\nLogFile=" + LogFile + "\nEventType=5\nEventCode=" + EventCode + "\nSourceName=Test\nTimeGenerated=" + Dmtf(BadPasswordTime)
                + "\nTimeWritten=" + Dmtf(BadPasswordTime) + "\nMessage=" + Message + "\n";
        }

        /// <summary>
        /// The doubled escapes leave four backslashes before DC01 in the text, and DC01 matches the
        /// dc01 file that UseCorp writes.
        /// </summary>
        public const string Localhost = "[Win32_ComputerSystem]\nName=ADMINPC\nDomain=corp.example\n[Win32_NTDomain]\nName=Domain: CORP\nDomainControllerName=\\\\\\\\DC01\n";

        /// <summary>
        /// Bob has badPwdCount 2 and both a bad-password and a lockout time; eve has only a count
        /// of 1. The first 4625 event names bob with workstation WS01, which matches the ws01 file.
        /// The second names only eve.
        /// </summary>
        public static string Dc01
        {
            get
            {
                return "[LDAP DC=corp,DC=example]\nobjectClass=domainDNS\n"
                    + "[LDAP CN=CORP,CN=Partitions,CN=Configuration,DC=corp,DC=example]\nobjectClass=crossRef\ndnsRoot=corp.example\nnETBIOSName=CORP\n"
                    + "[LDAP CN=Bob Smith,CN=Users,DC=corp,DC=example]\nobjectClass=user\nsAMAccountName=bob\nobjectSid=S-1-5-21-1-2-3-1104\ndisplayName=Bob Smith\npwdLastSet=" + FileTime(Now.AddDays(-20))
                    + "\nbadPwdCount=2\nbadPasswordTime=" + FileTime(BadPasswordTime) + "\nlockoutTime=" + FileTime(BadPasswordTime.AddSeconds(5)) + "\n"
                    + "[LDAP CN=Eve,CN=Users,DC=corp,DC=example]\nobjectClass=user\nsAMAccountName=eve\nbadPwdCount=1\n"
                    + "[LDAP CN=Admin,CN=Users,DC=corp,DC=example]\nobjectClass=user\nsAMAccountName=admin\nuserPassword=Secret1\n"
                    + Event("Security", 4625, "An account failed to log on.\\n\\tLogon Type:\\t3\\n\\tAccount Name:\\tbob\\n\\tAccount Domain:\\tCORP\\n\\tSub Status:\\t0xC000006A\\n"
                        + "\\tWorkstation Name:\\tWS01\\n\\tSource Network Address:\\t-\\n\\tLogon Process:\\tNtLmSsp")
                    + Event("Security", 4625, "An account failed to log on.\\n\\tAccount Name:\\teve");
            }
        }

        /// <summary>
        /// LogonId 999 ties bob, through LoggedOnUser, to process 4321 and to mapped drive Z:.
        /// BobSvc runs as CORP\bob. The TS sections give bob two sessions and carol a disconnected
        /// one, and the task has a logon trigger. The events cover the Security, System and
        /// Application logs.
        /// </summary>
        public static string Ws01
        {
            get
            {
                return "[Win32_ComputerSystem]\nName=WS01\n[Win32_OperatingSystem]\nCaption=Windows\n"
                    + "[Win32_LogonSession]\nLogonId=999\nLogonType=2\nStartTime=" + Dmtf(Now.AddHours(-3)) + "\n"
                    + "[Win32_LoggedOnUser]\nAntecedent=Win32_Account.Domain=\"CORP\",Name=\"bob\"\nDependent=Win32_LogonSession.LogonId=\"999\"\n"
                    + "[Win32_SessionProcess]\nAntecedent=Win32_LogonSession.LogonId=\"999\"\nDependent=Win32_Process.Handle=\"4321\"\n"
                    + "[Win32_Process]\nHandle=4321\nSessionId=1\n"
                    + "[Win32_MappedLogicalDisk]\nSessionID=999\nName=Z:\nProviderName=\\\\\\\\fs01\\share\n"
                    + "[REG HKLM\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList\\S-1-5-21-1-2-3-1104]\nProfileImagePath=C:\\Users\\bob\n"
                    + "[REG HKU\\S-1-5-21-1-2-3-1104\\Network\\Z]\nRemotePath=\\\\\\\\fs01\\share\n"
                    + "[Win32_Service]\nName=BobSvc\nCaption=Bob Service\nPathName=C:\\svc\\bob.exe\nStartName=CORP\\bob\nStartMode=Auto\nState=Running\nProcessId=1234\n"
                    + "[Win32_Service]\nName=Spooler\nCaption=Print Spooler\nStartName=LocalSystem\nStartMode=Disabled\nState=Stopped\n"
                    + "[TS]\nSessionId=3\nUserName=carol\nDomainName=CORP\nClientName=LAPTOP8\nConnectionState=Disconnected\n"
                    + "[TS]\nSessionId=1\nUserName=bob\nDomainName=CORP\nLoginTime=" + Now.AddHours(-3).ToString("s") + "\n"
                    + "[TS]\nSessionId=2\nUserName=bob\nDomainName=CORP\nClientName=LAPTOP7\nConnectionState=Active\nLoginTime=" + Now.AddHours(-2).ToString("s") + "\n"
                    + "[TASK]\nName=Map drives\nUserId=CORP\\bob\nLastRunTime=" + Now.AddHours(-2).ToString("s") + "\nTrigger=Logon,00:30:00,True\nAction=Execute,C:\\scripts\\map.cmd\n"
                    + Event("Security", 4625, "An account failed to log on.\\n\\tAccount Name:\\tbob\\n\\tSub Status:\\t0xC000006A")
                    + Event("System", 7000, "The Bob Service service failed to start due to a logon failure.")
                    + Event("Application", 1000, "Faulting application name: map.exe");
            }
        }

        /// <summary>
        /// The file names are lower case, and localhost points the lookup at DC01.
        /// </summary>
        public static string UseCorp()
        {
            return Use("localhost", Localhost, "dc01", Dc01, "ws01", Ws01);
        }
    }

    /// <summary>
    /// Drives the forms on the test's own thread: pumps messages while workers run, and reaches
    /// the designer's private controls by name.
    /// </summary>
    static class Gui
    {
        /// <summary>
        /// Polls every 10 ms and calls DoEvents in between, so forms, timers and worker completions
        /// on this thread keep running. After the deadline it checks Until once more, so a
        /// condition that turns true at the last moment still passes.
        /// </summary>
        public static void Pump(Func<bool> Until, int Seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(Seconds);
            while (!Until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(Until(), "Timed out waiting for the window.");
        }

        /// <summary>
        /// Walks from the runtime type up through its base types, because GetField does not return
        /// a base class's private fields. A wrong T throws InvalidCastException.
        /// </summary>
        public static T Get<T>(object Target, string Name)
        {
            for (Type t = Target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return (T)f.GetValue(Target);
            }
            throw new MissingMemberException(Target.GetType().Name, Name);
        }

        /// <summary>
        /// The lookup is by name alone, so an overloaded name throws AmbiguousMatchException. Args
        /// are passed as given, and an exception inside the method arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        public static object Call(object Target, string Name, params object[] Args)
        {
            for (Type t = Target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                    return m.Invoke(Target, Args);
            }
            throw new MissingMemberException(Target.GetType().Name, Name);
        }

        /// <summary>A left click at that point of the control, as its window receives one.</summary>
        public static void Click(Control Target, int X, int Y)
        {
            // Shift binds tighter than |, so X sits in the low 16 bits and Y in the high bits;
            // X=10, Y=3 gives 0x0003000A. wParam 1 marks the left button as held on the down
            // message, and 0 on the up message.
            Send(Target, 0x201, 1, X | Y << 16);  // WM_LBUTTONDOWN
            Send(Target, 0x202, 0, X | Y << 16);  // WM_LBUTTONUP
        }

        /// <summary>Types the characters into the control, as its window receives typed keys.</summary>
        public static void Type(Control Target, string Keys)
        {
            // Each character goes in wParam with lParam 0, one message per character.
            foreach (char c in Keys)
                Send(Target, 0x102, c, 0);  // WM_CHAR
        }

        static void Send(Control Target, int Msg, int WParam, int LParam)
        {
            // Calls the protected WndProc directly, so the control handles the message before Send
            // returns. Reading Handle creates the window if it does not exist yet.
            Call(Target, "WndProc", Message.Create(Target.Handle, Msg, (IntPtr)WParam, (IntPtr)LParam));
        }

        /// <summary>Runs the action on the first open form of that type once it shows, e.g. a modal dialog.</summary>
        public static void WhenShown<T>(Action<T> Act) where T : Form
        {
            // This timer ticks only while the thread pumps messages, so the caller has to Pump or
            // open the modal dialog next. It stops before Act, so an Act that shows its own modal
            // loop is not entered again.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is T && f.Visible)
                    {
                        timer.Stop();
                        Act((T)f);
                        return;
                    }
            };
            timer.Start();
        }

        /// <summary>Opens the main window and waits until its settings have loaded.</summary>
        public static frmMain StartMain()
        {
            frmMain main = new frmMain();
            main.Show();
            // Waits for settings to load, for no worker to be busy, and for the status text to
            // clear to empty.
            Pump(() => Get<bool>(main, "hasLoadedSettings") && !main.AreAnyWorkersBusy && Get<ToolStripStatusLabel>(main, "slblStatus").Text == "");
            return main;
        }

        /// <summary>Types the user and presses Enter in the user box, then waits for the search to end.</summary>
        public static void Search(frmMain Main, string User, frmMain.SearchMode Mode)
        {
            // Underscores in the enum name become spaces, so the combo item text has to read that
            // way.
            Get<ToolStripComboBox>(Main, "tstbSelection").SelectedItem = Mode.ToString().Replace('_', ' ');
            ToolStripTextBox user = Get<ToolStripTextBox>(Main, "tstbUser");
            user.Text = User;
            // '\r' is the Enter character the handler reacts to, passed by calling the handler
            // directly instead of sending a key.
            Call(Main, "tstbUser_KeyPress", user, new KeyPressEventArgs('\r'));
            Pump(() => !Main.AreAnyLockoutSearchWorkersBusy && Get<ToolStripStatusLabel>(Main, "slblStatus").Text == "Done.");
        }

        /// <summary>
        /// Returns the first page whose Text matches exactly, or null.
        /// </summary>
        public static TabPage Tab(frmMain Main, string Text)
        {
            foreach (TabPage page in Get<TabControl>(Main, "tcMain").TabPages)
                if (page.Text == Text)
                    return page;
            return null;
        }

        public static string Summary(frmMain Main)
        {
            // The Summary tab's first control is cast to ctrlUserSummary. If there is no Summary
            // tab, Tab returns null and this throws.
            return ((ctrlUserSummary)Tab(Main, "Summary").Controls[0]).tbSummary.Text;
        }
    }
}
