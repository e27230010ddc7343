// Stand-in for System.DirectoryServices.AccountManagement, which Mono does not have: a machine context checks
// this machine's [WinNT] accounts in localhost.txt, a domain context binds to the current domain's directory.
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using WindowsHosts;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Machine, Domain }

    public enum ContextOptions { SimpleBind = 2 }

    public class PrincipalContext : IDisposable
    {
        readonly string domainName;

        /// <summary>A domain context needs this machine to be in a domain, or it throws.</summary>
        public PrincipalContext(ContextType ContextType)
        {
            this.ContextType = ContextType;
            if (ContextType == ContextType.Domain)
                domainName = Domain.GetCurrentDomain().Name;
        }

        public ContextType ContextType { get; private set; }

        public bool ValidateCredentials(string UserName, string Password, ContextOptions Options)
        {
            if (ContextType == ContextType.Machine)
            {
                var account = Ldap.LocalAccount(HostFiles.Read("localhost"), UserName.Substring(UserName.IndexOf('\\') + 1));
                return account != null && account.Get("Password") == Password;
            }
            try
            {
                object bound = new DirectoryEntry("LDAP://" + domainName, UserName, Password).NativeObject;
                return bound != null;
            }
            catch (DirectoryServicesCOMException)
            {
                return false;
            }
        }

        public void Dispose() { }
    }
}
