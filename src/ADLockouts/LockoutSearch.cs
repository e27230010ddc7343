/*
 * Looks up one account and asks each domain controller about its bad passwords and lockouts.
 * FindUserAccount and FindBadPasswordOrLockoutsAgainstAccount both branch on IsLocalAccount: local
 * accounts are read through WinNT directory entries, and domain accounts through an LDAP search by
 * sAMAccountName in FindAccountInDirectory. LDAP times go through GetFileTimeFromSearchResult, and
 * DateTime.MinValue stands for "no time" throughout. Failures do not escape those two lookups: the
 * first returns null and the second adds an Error entry, while FindUserAccountDomainControllers
 * has no such catch. A LockoutSearch instance holds the results of each phase in public lists.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace ADLockouts
{
    /// <summary>
    /// Error marks a controller that could not be queried, not a state of the account.
    /// </summary>
    public enum BadPasswordOrLockoutType { BadPassword, Lockout, Error }

    /// <summary>
    /// One bad password or lockout recorded for an account on one domain controller. EventTime is
    /// DateTime.MinValue when the controller keeps no time for it.
    /// </summary>
    public class BadPasswordOrLockout
    {
        public BasicCredential Credential { get; private set; }
        public String DomainController { get; private set; }
        public BadPasswordOrLockoutType EntryType { get; private set; }
        public DateTime EventTime { get; private set; }

        public BadPasswordOrLockout(BasicCredential Credential, String DomainController, BadPasswordOrLockoutType EntryType, DateTime EventTime)
        {
            this.Credential = Credential;
            this.DomainController = DomainController;
            this.EntryType = EntryType;
            this.EventTime = EventTime;
        }
    }

    public class FoundUserAccountInformation
    {
        /// <summary>
        /// The credential that was searched for, not a copy, so later phases can match on it.
        /// </summary>
        public BasicCredential Credential { get; private set; }
        public String DisplayName { get; private set; }
        /// <summary>
        /// For domain accounts this is MinValue when pwdLastSet is 0, missing or unparsable; for
        /// local accounts it is computed from PasswordAge.
        /// </summary>
        public DateTime PasswordLastSet { get; private set; }

        public FoundUserAccountInformation(BasicCredential Credential, String DisplayName, DateTime PasswordLastSet)
        {
            this.Credential = Credential;
            this.DisplayName = DisplayName;
            this.PasswordLastSet = PasswordLastSet;
        }
    }

    public class LockoutSearchBGWParams
    {
        public LockoutSearch LockoutSearch { get; private set; }
        public LockoutSearchGUIElement GUI { get; private set; }

        public LockoutSearchBGWParams(LockoutSearch LockoutSearch, LockoutSearchGUIElement GUI)
        {
            this.LockoutSearch = LockoutSearch;
            this.GUI = GUI;
        }
    }

    /// <summary>
    /// What one search found, phase by phase, and the directory lookups each phase runs.
    /// </summary>
    public class LockoutSearch
    {
        public List<FoundUserAccountInformation> FoundUserAccounts = new List<FoundUserAccountInformation>();
        public List<DomainControllers> DomainControllers = new List<DomainControllers>();
        public List<BadPasswordOrLockout> BadPasswordOrLockouts = new List<BadPasswordOrLockout>();
        public List<ParsedForMachineEventLogEntry> ParsedDCEventLogs = new List<ParsedForMachineEventLogEntry>();
        public List<MachineQuery> MachineQueries = new List<MachineQuery>();

        /// <summary>
        /// Both times begin as DateTime.MinValue, the same no-time value the entries use.
        /// </summary>
        public DateTime SearchStartTime = DateTime.MinValue;
        public DateTime SearchEndTime = DateTime.MinValue;

        /// <summary>
        /// A local account is read as WinNT://MACHINE/user; a domain account is searched for by
        /// sAMAccountName in its domain. Null when the account or its directory is not found.
        /// </summary>
        public static FoundUserAccountInformation FindUserAccount(BasicCredential Credential)
        {
            try
            {
                if (Credential.IsLocalAccount)
                {
                    // PasswordAge is in seconds, so the last set time is now minus that age; e.g.
                    // an age of 86400 gives exactly one day before the moment of the call.
                    DirectoryEntry User = new DirectoryEntry(DomainHelper.GetWinNTorLDAPStr(Credential) + "/" + Credential.UserNamePart + ",user");
                    return new FoundUserAccountInformation(Credential,
                        Convert.ToString(User.Properties["FullName"].Value),
                        DateTime.Now.AddSeconds(-Convert.ToDouble(User.Properties["PasswordAge"].Value)));
                }

                // The search root comes from DomainHelper for this credential; a search with no
                // match returns null rather than throwing.
                SearchResult Result = FindAccountInDirectory(new DirectoryEntry(DomainHelper.GetWinNTorLDAPStr(Credential)), Credential, "displayName", "pwdLastSet");
                if (Result == null)
                    return null;
                return new FoundUserAccountInformation(Credential,
                    DomainHelper.GetPropertyFromSearchResult(Result, "displayName"),
                    GetFileTimeFromSearchResult(Result, "pwdLastSet"));
            }
            catch
            {
                // Any failure, whether binding, a missing property or a conversion, also gives
                // null, so callers cannot tell not found from unreachable.
                return null;
            }
        }

        public static DomainControllers FindUserAccountDomainControllers(BasicCredential Credential)
        {
            DomainControllers Controllers = new DomainControllers(Credential);
            // Unlike the other lookups this has no catch, so a failure in GetDomainControllers
            // reaches the caller.
            Controllers.DCs = DomainHelper.GetDomainControllers(Credential.DomainPart);
            return Controllers;
        }

        /// <summary>
        /// Bad password counts are kept per controller, so each DC is asked on its own. Failing to
        /// ask it gives a single Error entry.
        /// </summary>
        public static List<BadPasswordOrLockout> FindBadPasswordOrLockoutsAgainstAccount(String DomainController, BasicCredential Credential)
        {
            List<BadPasswordOrLockout> Results = new List<BadPasswordOrLockout>();
            try
            {
                if (Credential.IsLocalAccount)
                {
                    // The WinNT provider keeps no time for either.
                    DirectoryEntry User = new DirectoryEntry("WinNT://" + DomainController + "/" + Credential.UserNamePart + ",user");
                    // Any positive count gives one BadPassword entry, not one per attempt; e.g. 3
                    // attempts still give a single entry.
                    if (Convert.ToInt32(User.Properties["BadPasswordAttempts"].Value) > 0)
                        Results.Add(new BadPasswordOrLockout(Credential, DomainController, BadPasswordOrLockoutType.BadPassword, DateTime.MinValue));
                    if (Convert.ToBoolean(User.Properties["IsAccountLocked"].Value))
                        Results.Add(new BadPasswordOrLockout(Credential, DomainController, BadPasswordOrLockoutType.Lockout, DateTime.MinValue));
                }
                else
                {
                    // The controller itself is the search root, so these per-controller attributes
                    // come from that DC alone.
                    SearchResult Result = FindAccountInDirectory(new DirectoryEntry("LDAP://" + DomainController), Credential, "badPwdCount", "badPasswordTime", "lockoutTime");
                    if (Result != null)
                    {
                        int BadPwdCount;
                        // A missing or non-numeric badPwdCount fails TryParse and counts as zero,
                        // adding nothing.
                        if (int.TryParse(DomainHelper.GetPropertyFromSearchResult(Result, "badPwdCount"), out BadPwdCount) && BadPwdCount > 0)
                            Results.Add(new BadPasswordOrLockout(Credential, DomainController, BadPasswordOrLockoutType.BadPassword, GetFileTimeFromSearchResult(Result, "badPasswordTime")));
                        // Any positive lockoutTime gives a Lockout entry; 0 maps to MinValue and
                        // adds none.
                        DateTime LockoutTime = GetFileTimeFromSearchResult(Result, "lockoutTime");
                        if (LockoutTime != DateTime.MinValue)
                            Results.Add(new BadPasswordOrLockout(Credential, DomainController, BadPasswordOrLockoutType.Lockout, LockoutTime));
                    }
                }
            }
            catch
            {
                // Entries added before the failure stay ahead of this one, e.g. a BadPassword
                // entry followed by Error if reading lockoutTime threw.
                Results.Add(new BadPasswordOrLockout(Credential, DomainController, BadPasswordOrLockoutType.Error, DateTime.MinValue));
            }
            // Empty when the account was not found on that controller or had nothing recorded
            // there.
            return Results;
        }

        protected static SearchResult FindAccountInDirectory(DirectoryEntry SearchRoot, BasicCredential Credential, params String[] PropertiesToLoad)
        {
            DirectorySearcher Searcher = new DirectorySearcher(SearchRoot);
            // Only UserNamePart goes into the filter, so the search root alone decides which
            // domain is searched.
            Searcher.Filter = String.Format("(&(objectClass=user)(sAMAccountName={0}))", Credential.UserNamePart);
            Searcher.PropertiesToLoad.AddRange(PropertiesToLoad);
            // FindOne gives the first match, or null when there is none.
            return Searcher.FindOne();
        }

        /// <summary>
        /// AD keeps these times as FILETIME numbers; 0 (never) gives DateTime.MinValue.
        /// </summary>
        protected static DateTime GetFileTimeFromSearchResult(SearchResult Result, String PropertyName)
        {
            long FileTime;
            // A missing value fails TryParse, and 0 or a negative gives MinValue; a positive value
            // becomes local time through FromFileTime, which throws for values past DateTime's
            // range, and the callers' catch blocks turn that into null or an Error entry.
            if (long.TryParse(DomainHelper.GetPropertyFromSearchResult(Result, PropertyName), out FileTime) && FileTime > 0)
                return DateTime.FromFileTime(FileTime);
            return DateTime.MinValue;
        }
    }
}
