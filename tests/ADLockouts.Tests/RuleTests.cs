/*
 * xUnit tests of the helpers the jobs rely on: credential names, validation and password
 * encryption, WQL clause builders, event message parsing, machine name splitting, account and
 * controller lookups, worker abort and the tree merge. The constructor resets the settings. It
 * gives localhost the standard content plus a local account carol and six Security events, and
 * gives dc01 an extra directory user dave with no bad passwords or lockout. ParsedEvents selects
 * events with a WQL where clause, so each test picks out the entries it needs. Private methods are
 * reached by name through Gui.Call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Settings = ADLockouts.Properties.Settings;

namespace ADLockouts.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            Settings.Default.Reset();
            // The events, in order: an NTLM network logon failure for CORP\bob from WS01; a
            // Kerberos failure from ::1; a validation with workstation "-" and an unknown error
            // code; a failure from the IPv6 address fe80::1; one whose logon type "Remote" is not
            // a number; and a lockout.
            TestHosts.Use(
                "localhost", TestHosts.Localhost + "[WinNT carol]\nFullName=Carol Local\nPasswordAge=3600\nBadPasswordAttempts=3\nIsAccountLocked=True\nPassword=pw\n"
                    + TestHosts.Event("Security", 4625, "An account failed to log on.\\n\\tLogon Type:\\t3\\n\\tAccount Name:\\tbob\\n\\tAccount Domain:\\tCORP\\n\\tSub Status:\\t0xC000006A\\n"
                        + "\\tWorkstation Name:\\tWS01\\n\\tLogon Process:\\tNtLmSsp")
                    + TestHosts.Event("Security", 4771, "Kerberos pre-authentication failed.\\n\\tClient Address:\\t::1\\n\\tFailure Code:\\t0x18")
                    + TestHosts.Event("Security", 4776, "The computer attempted to validate the credentials.\\n\\tSource Workstation:\\t-\\n\\tError Code:\\t0xc0000999")
                    + TestHosts.Event("Security", 4625, "Logon failure.\\n\\tSource Network Address:\\tfe80::1\\n\\tLogon Process:\\t User32 ")
                    + TestHosts.Event("Security", 4625, "Bad logon type.\\n\\tLogon Type:\\tRemote")
                    + TestHosts.Event("Security", 4740, "After the unparsable one."),
                "dc01", TestHosts.Dc01 + "[LDAP CN=Dave,CN=Users,DC=corp,DC=example]\nobjectClass=user\nsAMAccountName=dave\nbadPwdCount=0\nlockoutTime=0\n");
        }

        /// <summary>
        /// Runs the given where clause against localhost's Security log under a credential with an
        /// empty name, then parses each returned object.
        /// </summary>
        static List<ParsedForMachineEventLogEntry> ParsedEvents(string Where)
        {
            return ParsedForMachineEventLogEntry.FromManagementObjectCollection(null, "localhost",
                EventLogHelper.GetEventLogsFromMachine("localhost", new BasicCredential(""), "(LogFile='Security')", "", Where, ""));
        }

        [Fact]
        public void CredentialNamesSplitIntoDomainAndUserParts()
        {
            // Surrounding spaces are trimmed and the user part lowered, so " CORP\\Bob " gives
            // "CORP\\bob".
            BasicCredential domain = new BasicCredential(" CORP\\Bob ", "", false);
            Assert.Equal("CORP\\bob", domain.NTUserName);
            Assert.True(domain.IsDomainAccount);

            // A dot as the domain stands for this machine, whose name is used in upper case.
            BasicCredential dot = new BasicCredential(".\\bob", "", false);
            Assert.Equal(Environment.MachineName.ToUpper(), dot.DomainPart);
            Assert.True(dot.IsLocalAccount);

            // With no backslash, the current user's domain is added. With a leading backslash, the
            // whole "\\bob" is kept as the user part.
            Assert.Equal(Environment.UserDomainName.ToUpper() + "\\bob", new BasicCredential("bob", "", false).NTUserName);
            Assert.Equal("\\bob", new BasicCredential("\\bob", "", false).UserNamePart);

            // A domain with nothing after the backslash leaves an empty user part, and such a
            // credential already counts as validated and valid. An empty name counts as local.
            BasicCredential noUser = new BasicCredential("corp\\", "", false);
            Assert.Equal("", noUser.UserNamePart);
            Assert.True(noUser.isValid && noUser.hasBeenValidated);
            Assert.True(new BasicCredential("", "", false).IsLocalAccount);
        }

        [Fact]
        public void CredentialsValidateAgainstTheirMachineOrDomain()
        {
            Assert.True(new BasicCredential(".\\carol", "pw", false).Validate());
            Assert.False(new BasicCredential(".\\carol", "wrong", false).Validate());
            Assert.True(new BasicCredential("CORP\\admin", "Secret1", false).Validate());
            Assert.False(new BasicCredential("CORP\\admin", "wrong", false).Validate());

            // An unknown domain gives false and leaves hasBeenValidated false.
            BasicCredential unknownDomain = new BasicCredential("NOWHERE\\admin", "Secret1", false);
            Assert.False(unknownDomain.Validate());
            Assert.False(unknownDomain.hasBeenValidated);
        }

        [Fact]
        public void PasswordsEncryptUnderTheirUserNameOnly()
        {
            BasicCredential saved = new BasicCredential("CORP\\admin", "Secret1", false);
            string secure = saved.SecurePassword;
            Assert.NotEqual("Secret1", secure);
            // The encrypted form must not contain a newline, because the credentials file keeps it
            // on the one line after the name.
            Assert.DoesNotContain("\n", secure);

            // The key does not depend on case: "corp\\ADMIN" decrypts what "CORP\\admin"
            // encrypted. Under another user's name decryption either throws CryptographicException
            // or gives other text, and the test accepts both.
            BasicCredential loaded = new BasicCredential("corp\\ADMIN", "", false);
            loaded.SecurePassword = secure;
            Assert.Equal("Secret1", loaded.Password);

            string other = null;
            try { other = EncryptionHelper.Decrypt(secure, "corp\\bob"); }
            catch (CryptographicException) { }
            Assert.NotEqual("Secret1", other);
        }

        [Fact]
        public void EventCodeAndTimeClausesAreBuiltForWql()
        {
            // Empty entries between commas are dropped, each code is wrapped and the codes are
            // joined with or; blank input gives an empty string.
            Assert.Equal("((EventCode=4625) or (EventCode=4740))", EventLogHelper.BuildEventCodeStringFromCommaString("4625,,4740"));
            Assert.Equal("", EventLogHelper.BuildEventCodeStringFromCommaString(" "));

            DateTime from = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), to = from.AddMinutes(1);
            // Times appear in DMTF form, here with offset +000. DateTime.MinValue as the end
            // leaves out the upper bound, and a blank property gives null. A list joins its ranges
            // with or inside one more pair of parentheses, and an empty list still gives "()".
            Assert.Equal("((T >= '20261213100000.000000+000'))", EventLogHelper.BuildTimeStringFromSearchTime("T", new SearchTime(from, DateTime.MinValue)));
            Assert.Null(EventLogHelper.BuildTimeStringFromSearchTime(" ", new SearchTime(from, to)));
            string both = "((T >= '20261213100000.000000+000') and (T <= '20261213100100.000000+000'))";
            Assert.Equal("(" + both + " or " + both + ")", EventLogHelper.BuildTimeStringFromSearchTimeList("T", new List<SearchTime> { new SearchTime(from, to), new SearchTime(from, to) }));
            Assert.Equal("()", EventLogHelper.BuildTimeStringFromSearchTimeList("T", new List<SearchTime>()));
        }

        [Fact]
        public void EventMessagesAreParsedIntoUserMachineAndFailure()
        {
            // The user is built from Account Domain and Account Name, and logon type 3 reads as
            // Network. The title puts the local time, WS01, the translated sub status 0xC000006A,
            // and NtLmSsp shown as "NTLM SSP.".
            ParsedForMachineEventLogEntry ntlm = ParsedEvents("(EventCode=4625) and (Message like '%bob%')").Single();
            Assert.Equal("CORP\\bob", ntlm.Parsed_Credential.NTUserName);
            Assert.Equal(LogonTypes.Network, ntlm.Parsed_LogonType);
            Assert.Equal("WS01", ntlm.EffectiveMachineName);
            Assert.Equal(TestHosts.BadPasswordTime.ToLocalTime().ToString("HH:mm:ss") + " - WS01 - User name is correct but the password is wrong. (NTLM SSP.).",
                ntlm.GenerateTreeNodeTitle("HH:mm:ss"));

            ParsedForMachineEventLogEntry kerberos = ParsedEvents("(EventCode=4771)").Single();
            Assert.Equal("127.0.0.1", kerberos.Parsed_SourceMachineIP);
            Assert.Equal("Usually means bad password.", kerberos.Parsed_FailureCodeStr);

            // A "-" workstation gives an empty machine and an unknown code an empty failure text,
            // so the title is only the time and the first line.
            ParsedForMachineEventLogEntry unknown = ParsedEvents("(EventCode=4776)").Single();
            Assert.Equal("", unknown.EffectiveMachineName);
            Assert.Equal("", unknown.Parsed_FailureCodeStr);
            Assert.Equal("10:00:00 - The computer attempted to validate the credentials.", unknown.GenerateTreeNodeTitle("10:00:00"));

            // Codes match regardless of case, as the upper-case X shows.
            Assert.Equal("User is currently locked out.", ParsedForMachineEventLogEntry.TranslateFailureCode("0XC0000234"));
        }

        [Fact]
        public void IPv6SourcesAreKeptOnlyWhenAllowed()
        {
            // With IPv6 not allowed the source is null. In .NET format strings "'t'" is a quoted
            // literal, so the time part reads just "t". The logon process " User32 " is trimmed
            // and translated.
            ParsedForMachineEventLogEntry ipv6 = ParsedEvents("(Message like '%fe80%')").Single();
            Assert.Null(ipv6.Parsed_SourceMachineIP);
            Assert.Equal("t - Normal Windows logon using WinLogon.", ipv6.GenerateTreeNodeTitle("'t'"));

            // The setting takes effect when events are parsed, so the next ParsedEvents call picks
            // it up.
            Settings.Default.AllowIPv6Addresses = true;
            Assert.Equal("fe80::1", ParsedEvents("(Message like '%fe80%')").Single().Parsed_SourceMachineIP);
        }

        [Fact]
        public void AnUnparsableEventIsLeftOutOfTheList()
        {
            // Four events match, but the one with logon type "Remote" is left out, while the
            // lockout after it still appears.
            List<ParsedForMachineEventLogEntry> events = ParsedEvents("(EventCode=4625) or (EventCode=4740)");
            Assert.Equal(new[] { "An account failed to log on.", "Logon failure.", "After the unparsable one." }, events.Select(e => e.Parsed_FirstLineOfMessage));
        }

        [Fact]
        public void MachineQueryNarrowsServicesToTheUserOnlyWhenSet()
        {
            // A user name holding a quote and a backslash shows the escaping below.
            MachineQuery query = new MachineQuery(new BasicMachine("ws01"), new BasicCredential("CORP\\o'b\\x", "", false));
            // While DeepAnalyseMachines_OnlyUser is off, the query comes back unchanged.
            Assert.Equal("select * from win32_service", query.UpdateQueryStringWithUserInfo("select * from win32_service", "startname"));

            Settings.Default.DeepAnalyseMachines_OnlyUser = true;
            // With the setting on, a LIKE on the user part is added, with ' written as \' and \ as
            // \\, so o'b\x becomes o\'b\\x. A trailing space is trimmed, and a query that already
            // has a where gets "and".
            Assert.Equal("select * from win32_service where (startname like '%o\\'b\\\\x%')", query.UpdateQueryStringWithUserInfo("select * from win32_service ", "startname"));
            Assert.Equal("select * from x where a=1 and (n like '%o\\'b\\\\x%')", query.UpdateQueryStringWithUserInfo("select * from x where a=1", "n"));
        }

        [Fact]
        public void WmiClausesJoinOnlyWhatIsGiven()
        {
            // A blank side is dropped, and the joiner is used only when both sides are given.
            Assert.Equal("B", WMIHelper.AddWMIExtraParamsToSearchString(" ", "B", "and"));
            Assert.Equal("A", WMIHelper.AddWMIExtraParamsToSearchString("A", "", "and"));
            Assert.Equal("A or B", WMIHelper.AddWMIExtraParamsToSearchString("A", "B", "or"));
        }

        [Fact]
        public void WorkingAdminCredentialsAreTheFirstThatReachTheMachine()
        {
            // Credentials are tried in order. The wrong password fails on dc01, so the second, the
            // same object, is returned, and a machine that cannot be reached gives null. For this
            // machine, a credential with an empty name comes back although only a wrong one was
            // listed.
            BasicCredential wrong = new BasicCredential("CORP\\admin", "wrong", false), current = new BasicCredential("", "", false);
            Assert.Same(current, WMIHelper.FindWorkingAdminCredentials("dc01.corp.example", new List<BasicCredential> { wrong, current }));
            Assert.Null(WMIHelper.FindWorkingAdminCredentials("ws99", new List<BasicCredential> { current }));
            Assert.Equal("", WMIHelper.FindWorkingAdminCredentials(Environment.MachineName, new List<BasicCredential> { wrong }).NTUserName);
        }

        [Fact]
        public void MachineNamesSplitIntoHostAndDnsParts()
        {
            // The host part is put in upper case and the DNS part in lower case; an IPv4 address
            // is kept whole, with no DNS part.
            Assert.Equal("PC1", BasicMachine.GetHostNameOnlyOfString("pc1.Corp.Example"));
            Assert.Equal("corp.example", BasicMachine.GetFqdnDNSPartOfHostNameString("pc1.Corp.Example"));
            Assert.Equal("", BasicMachine.GetFqdnDNSPartOfHostNameString("pc1"));
            Assert.Equal("10.1.2.3", BasicMachine.GetHostNameOnlyOfString("10.1.2.3"));
            Assert.Equal("", BasicMachine.GetFqdnDNSPartOfHostNameString("10.1.2.3"));
        }

        [Fact]
        public void AccountsAreFoundInTheirDirectory()
        {
            FoundUserAccountInformation bob = LockoutSearch.FindUserAccount(new BasicCredential("CORP\\bob", "", false));
            Assert.Equal("Bob Smith", bob.DisplayName);
            // PasswordLastSet comes back in local time, 20 days before TestHosts.Now for bob.
            // Carol's PasswordAge of 3600 seconds puts hers about an hour ago, and the range
            // allows for time passing.
            Assert.Equal(TestHosts.Now.AddDays(-20).ToLocalTime(), bob.PasswordLastSet);

            FoundUserAccountInformation carol = LockoutSearch.FindUserAccount(new BasicCredential(".\\carol", "", false));
            Assert.Equal("Carol Local", carol.DisplayName);
            Assert.InRange((DateTime.Now - carol.PasswordLastSet).TotalSeconds, 3599, 3660);

            // An unknown user and an unknown domain both give null, not an exception.
            Assert.Null(LockoutSearch.FindUserAccount(new BasicCredential("CORP\\nobody", "", false)));
            Assert.Null(LockoutSearch.FindUserAccount(new BasicCredential("NOWHERE\\bob", "", false)));
            Assert.Equal(new[] { "dc01.corp.example" }, LockoutSearch.FindUserAccountDomainControllers(new BasicCredential("CORP\\bob", "", false)).DCs);
        }

        [Fact]
        public void EachControllerGivesItsBadPasswordsLockoutsOrAnError()
        {
            BasicCredential bob = new BasicCredential("CORP\\bob", "", false);
            List<BadPasswordOrLockout> onDc = LockoutSearch.FindBadPasswordOrLockoutsAgainstAccount("dc01.corp.example", bob);
            // Bad password first, then lockout, each holding the very credential passed in.
            Assert.Equal(new[] { BadPasswordOrLockoutType.BadPassword, BadPasswordOrLockoutType.Lockout }, onDc.Select(b => b.EntryType).ToArray());
            Assert.Equal(TestHosts.BadPasswordTime.ToLocalTime(), onDc[0].EventTime);
            Assert.Same(bob, onDc[0].Credential);

            // Dave, with badPwdCount and lockoutTime both 0, gives an empty list. A controller
            // that cannot be reached gives a single Error entry instead of throwing.
            Assert.Empty(LockoutSearch.FindBadPasswordOrLockoutsAgainstAccount("dc01.corp.example", new BasicCredential("CORP\\dave", "", false)));
            Assert.Equal(BadPasswordOrLockoutType.Error, LockoutSearch.FindBadPasswordOrLockoutsAgainstAccount("dc99.corp.example", bob).Single().EntryType);

            // The local account carol has a bad attempt count and a locked flag but no times, so
            // both entries carry DateTime.MinValue.
            List<BadPasswordOrLockout> local = LockoutSearch.FindBadPasswordOrLockoutsAgainstAccount(Environment.MachineName, new BasicCredential(".\\carol", "", false));
            Assert.Equal(new[] { BadPasswordOrLockoutType.BadPassword, BadPasswordOrLockoutType.Lockout }, local.Select(b => b.EntryType).ToArray());
            Assert.All(local, b => Assert.Equal(DateTime.MinValue, b.EventTime));
        }

        [Fact]
        public void AbortAfterTheWorkHasEndedLeavesItsThreadAlone()
        {
            AbortableBackgroundWorker worker = new AbortableBackgroundWorker();
            bool workEnded = false, laterWorkEnded = false;
            // OnDoWork runs on this test's own thread, and Abort is called only after it has
            // returned. The thread reaching laterWorkEnded shows that Abort left it running.
            Thread thread = new Thread(() =>
            {
                Gui.Call(worker, "OnDoWork", new DoWorkEventArgs(null));
                workEnded = true;
                Thread.Sleep(300);
                laterWorkEnded = true;
            });
            thread.Start();
            while (!workEnded)
                Thread.Sleep(10);

            worker.Abort();
            thread.Join();
            Assert.True(laterWorkEnded);
        }

        [Fact]
        public void TreeMergeKeepsMatchingNodesAndFollowsTheSource()
        {
            // Live holds Keep and Gone; source holds New and KEEP. After the merge the order
            // follows the source and Gone is removed. Keep stays the same object, matched without
            // case, keeps its own text and takes the source's Tag, ImageKey and child.
            TreeNode live = new TreeNode(), keep = new TreeNode("Keep") { Tag = 1 }, gone = new TreeNode("Gone");
            live.Nodes.AddRange(new[] { keep, gone });
            TreeNode source = new TreeNode();
            source.Nodes.AddRange(new[] { new TreeNode("New"), new TreeNode("KEEP") { Tag = 2, ImageKey = "User" } });
            source.Nodes[1].Nodes.Add("Child");

            Gui.Call(new LockoutSearchGUIElement(null, null), "_CloneTreeNodeOnlyChanges", source.Nodes, live.Nodes);

            Assert.Equal(new[] { "New", "Keep" }, live.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Same(keep, live.Nodes[1]);
            Assert.Equal(2, keep.Tag);
            Assert.Equal("User", keep.ImageKey);
            Assert.Equal("Child", keep.Nodes[0].Text);
        }
    }
}
