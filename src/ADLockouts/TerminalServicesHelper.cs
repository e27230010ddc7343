using System;
using System.Collections.Generic;
using Cassia;

namespace ADLockouts
{
    public class TerminalServicesSessionInfo
    {
        public ITerminalServicesSession SessionInfo;
        public BasicCredential Credential;

        public TerminalServicesSessionInfo(ITerminalServicesSession Session)
        {
            SessionInfo = Session;
            Credential = new BasicCredential(String.IsNullOrWhiteSpace(Session.DomainName) ? Session.UserName : Session.DomainName + "\\" + Session.UserName, "", true);
        }
    }

    public static class TerminalServicesHelper
    {
        /// <summary>
        /// The machine's sessions that have a user. A machine that cannot be reached gives an empty
        /// list, since this runs on a child thread with no handler of its own.
        /// </summary>
        public static List<TerminalServicesSessionInfo> GetTSSessionInfoFromMachine(String MachineName)
        {
            List<TerminalServicesSessionInfo> Results = new List<TerminalServicesSessionInfo>();
            try
            {
                foreach (ITerminalServicesSession Session in new TerminalServicesManager().GetSessions(MachineName))
                {
                    if (!String.IsNullOrWhiteSpace(Session.UserName))
                        Results.Add(new TerminalServicesSessionInfo(Session));
                }
            }
            catch
            {
            }
            return Results;
        }
    }
}
