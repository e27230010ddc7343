// Stand-in for System.DirectoryServices and System.DirectoryServices.ActiveDirectory (ADSI over LDAP and WinNT),
// which do not run under Mono: a domain controller's directory is the [LDAP dn] sections of its host file, a
// machine's local accounts its [WinNT user] sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using WindowsHosts;

namespace System.DirectoryServices
{
    public class DirectoryServicesCOMException : COMException
    {
        public DirectoryServicesCOMException(string Message, int ErrorCode) : base(Message, ErrorCode) { }
    }

    public class DirectoryEntry
    {
        readonly string path, username, password;

        public DirectoryEntry(string Path) : this(Path, null, null) { }

        public DirectoryEntry(string Path, string Username, string Password)
        {
            path = Path;
            username = Username;
            password = Password;
        }

        public PropertyCollection Properties
        {
            // Each read binds again, which rereads the host file and can throw. The real
            // DirectoryEntry creates its PropertyCollection once and keeps it.
            get { return new PropertyCollection(Bind(), null); }
        }

        /// <summary>Binds, which checks the host, the object and the password; returns the bound object.</summary>
        public object NativeObject
        {
            // Returns the matched HostSection, whereas the real property gives the ADSI COM
            // object, so a cast to an ADSI interface fails here.
            get { return Bind(); }
        }

        /// <summary>The sections of the host that serves this entry, and the entry's distinguished name.</summary>
        internal List<HostSection> HostSections;
        internal string DistinguishedName;

        internal HostSection Bind()
        {
            if (path.StartsWith("WinNT://", StringComparison.OrdinalIgnoreCase))
                return BindWinNT(path.Substring(8).Split('/'));
            if (!path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
                throw new COMException("Unknown error (0x80005000)", unchecked((int)0x80005000));

            string rest = path.Substring(7);
            int slash = rest.IndexOf('/');
            string server = slash >= 0 ? rest.Substring(0, slash) : rest.Contains("=") ? null : rest;
            string dn = slash >= 0 ? rest.Substring(slash + 1) : rest.Contains("=") ? rest : String.Empty;

            // A domain name is served by its first controller; a host name by that host.
            Domain byName = Domain.Find(server ?? Ldap.DnsNameOf(dn));
            Domain domain = byName ?? (server == null ? null : Domain.OfController(server));
            if (domain == null)
                throw new COMException("The server is not operational.", unchecked((int)0x8007203A));
            HostSections = HostFiles.Read(byName != null ? domain.Hosts[0] : server);

            HostSection found;
            if (String.Equals(dn, "rootDSE", StringComparison.OrdinalIgnoreCase))
            {
                found = new HostSection { Kind = "LDAP" };
                found.Values.Add(new KeyValuePair<string, string>("defaultNamingContext", domain.DistinguishedName));
                found.Values.Add(new KeyValuePair<string, string>("configurationNamingContext", "CN=Configuration," + domain.DistinguishedName));
            }
            else
            {
                DistinguishedName = dn.Length == 0 ? domain.DistinguishedName : dn;
                found = Ldap.Objects(HostSections).FirstOrDefault(s => Ldap.SameDn(s.Argument, DistinguishedName));
                if (found == null)
                    throw new DirectoryServicesCOMException("There is no such object on the server.", unchecked((int)0x80072030));
            }

            if (!String.IsNullOrEmpty(username))
            {
                string user = username.Substring(username.IndexOf('\\') + 1).Split('@')[0];
                HostSection account = Ldap.Objects(HostSections).FirstOrDefault(s => String.Equals(s.Get("sAMAccountName"), user, StringComparison.OrdinalIgnoreCase));
                if (account == null || account.Get("userPassword") != password)
                    throw new DirectoryServicesCOMException("The user name or password is incorrect.", unchecked((int)0x8007052E));
            }
            return found;
        }

        /// <summary>WinNT://machine or WinNT://machine/user,user.</summary>
        HostSection BindWinNT(string[] Parts)
        {
            HostSections = HostFiles.Read(Parts[0]);
            if (HostSections == null)
                throw new COMException("The network path was not found.", unchecked((int)0x80070035));
            if (Parts.Length < 2)
                return new HostSection { Kind = "WinNT" };
            HostSection account = Ldap.LocalAccount(HostSections, Parts[1].Split(',')[0]);
            if (account == null)
                throw new DirectoryServicesCOMException("The user name could not be found.", unchecked((int)0x800708AD));
            if (!String.IsNullOrEmpty(username))
            {
                HostSection binder = Ldap.LocalAccount(HostSections, username.Substring(username.IndexOf('\\') + 1));
                if (binder == null || binder.Get("Password") != password)
                    throw new DirectoryServicesCOMException("The user name or password is incorrect.", unchecked((int)0x8007052E));
            }
            return account;
        }
    }

    /// <summary>The attributes of one object; names without case. PropertiesToLoad, when given, limits them.</summary>
    public class PropertyCollection
    {
        readonly HostSection section;
        readonly StringCollection only;

        internal PropertyCollection(HostSection Section, StringCollection Only)
        {
            section = Section;
            only = Only;
        }

        public bool Contains(string Name)
        {
            return this[Name].Count > 0;
        }

        public PropertyValueCollection this[string Name]
        {
            get
            {
                bool loaded = only == null || only.Count == 0 || only.Cast<string>().Any(n => String.Equals(n, Name, StringComparison.OrdinalIgnoreCase));
                return new PropertyValueCollection(loaded ? section.GetAll(Name).ToList() : new List<string>());
            }
        }
    }

    public class PropertyValueCollection
    {
        readonly List<string> values;
        internal PropertyValueCollection(List<string> Values) { values = Values; }

        public int Count { get { return values.Count; } }

        public object this[int Index] { get { return values[Index]; } }

        /// <summary>Null for no value, the value itself for one, an array for several.</summary>
        public object Value
        {
            // Several values come back as a string array here, whereas the real class builds an
            // object array.
            get { return values.Count == 0 ? null : values.Count == 1 ? (object)values[0] : values.ToArray(); }
        }
    }

    public enum SearchScope { Base, OneLevel, Subtree }

    public class DirectorySearcher
    {
        readonly DirectoryEntry searchRoot;

        public DirectorySearcher(DirectoryEntry SearchRoot)
        {
            searchRoot = SearchRoot;
            SearchScope = SearchScope.Subtree;
            PropertiesToLoad = new StringCollection();
            Filter = "(objectClass=*)";
        }

        public string Filter { get; set; }
        public SearchScope SearchScope { get; set; }
        public StringCollection PropertiesToLoad { get; private set; }

        public SearchResult FindOne()
        {
            searchRoot.Bind();
            string root = Ldap.Normalize(searchRoot.DistinguishedName);
            Func<HostSection, bool> filter = Ldap.ParseFilter(Filter);
            foreach (HostSection s in Ldap.Objects(searchRoot.HostSections))
            {
                string dn = Ldap.Normalize(s.Argument);
                bool inScope = SearchScope == SearchScope.Base ? dn == root
                    : SearchScope == SearchScope.OneLevel ? dn.EndsWith("," + root) && dn.Length > root.Length && !dn.Substring(0, dn.Length - root.Length - 1).Contains(",")
                    : dn == root || dn.EndsWith("," + root);
                if (inScope && filter(s))
                    return new SearchResult(new PropertyCollection(s, PropertiesToLoad));
            }
            return null;
        }
    }

    public class SearchResult
    {
        internal SearchResult(PropertyCollection Properties) { this.Properties = Properties; }
        public PropertyCollection Properties { get; private set; }
    }

    /// <summary>Distinguished names and LDAP filters over the [LDAP] sections of a host file.</summary>
    internal static class Ldap
    {
        public static IEnumerable<HostSection> Objects(List<HostSection> Host)
        {
            return Host.Where(s => s.Is("LDAP"));
        }

        public static HostSection LocalAccount(List<HostSection> Host, string User)
        {
            return Host.FirstOrDefault(s => s.Is("WinNT") && String.Equals(s.Argument, User, StringComparison.OrdinalIgnoreCase));
        }

        public static string Normalize(string Dn)
        {
            return String.Join(",", (Dn ?? String.Empty).Split(',').Select(p => p.Trim().ToLowerInvariant()));
        }

        public static bool SameDn(string A, string B)
        {
            return Normalize(A) == Normalize(B);
        }

        /// <summary>"DC=corp,DC=example" gives "corp.example"; null when any part is not DC=.</summary>
        public static string DnsNameOf(string Dn)
        {
            string[] parts = Normalize(Dn).Split(',');
            string[] dcParts = parts.SkipWhile(p => !p.StartsWith("dc=")).ToArray();
            if (dcParts.Length == 0 || dcParts.Any(p => !p.StartsWith("dc=")))
                return null;
            return String.Join(".", dcParts.Select(p => p.Substring(3)));
        }

        public static bool IsDomainRoot(string Dn)
        {
            return Normalize(Dn).Split(',').All(p => p.StartsWith("dc="));
        }

        public static Func<HostSection, bool> ParseFilter(string Filter)
        {
            int pos = 0;
            Func<HostSection, bool> result = ParseFilter(Filter.Trim(), ref pos);
            if (pos != Filter.Trim().Length)
                throw new ArgumentException("The search filter is invalid: " + Filter);
            return result;
        }

        static Func<HostSection, bool> ParseFilter(string F, ref int Pos)
        {
            if (Pos >= F.Length || F[Pos] != '(')
                throw new ArgumentException("The search filter is invalid: " + F);
            Pos++;
            Func<HostSection, bool> result;
            char op = F[Pos];
            if (op == '&' || op == '|' || op == '!')
            {
                Pos++;
                List<Func<HostSection, bool>> parts = new List<Func<HostSection, bool>>();
                while (Pos < F.Length && F[Pos] == '(')
                    parts.Add(ParseFilter(F, ref Pos));
                if (parts.Count == 0 || (op == '!' && parts.Count != 1))
                    throw new ArgumentException("The search filter is invalid: " + F);
                result = op == '&' ? (s => parts.All(p => p(s))) : op == '|' ? (s => parts.Any(p => p(s))) : (Func<HostSection, bool>)(s => !parts[0](s));
            }
            else
            {
                // Only attribute=value tests with * wildcards are understood, matched without
                // case. A >=, <=, ~= or extensible-match filter keeps its extra characters in the
                // attribute name, and backslash escapes are not decoded, unlike on an LDAP server.
                int close = F.IndexOf(')', Pos);
                int equals = F.IndexOf('=', Pos);
                if (close < 0 || equals < 0 || equals > close)
                    throw new ArgumentException("The search filter is invalid: " + F);
                string attribute = F.Substring(Pos, equals - Pos).Trim();
                string value = F.Substring(equals + 1, close - equals - 1);
                Regex match = new Regex("^" + String.Join(".*", value.Split('*').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase);
                result = s => Values(s, attribute).Any(v => match.IsMatch(v));
                Pos = close;
            }
            if (Pos >= F.Length || F[Pos] != ')')
                throw new ArgumentException("The search filter is invalid: " + F);
            Pos++;
            return result;
        }

        /// <summary>objectCategory falls back to objectClass, as AD matches a category by its short name.</summary>
        static IEnumerable<string> Values(HostSection S, string Attribute)
        {
            List<string> values = S.GetAll(Attribute).ToList();
            if (values.Count == 0 && String.Equals(Attribute, "objectCategory", StringComparison.OrdinalIgnoreCase))
                values = S.GetAll("objectClass").ToList();
            return values;
        }
    }
}

namespace System.DirectoryServices.ActiveDirectory
{
    public enum DirectoryContextType { Domain }

    public class DirectoryContext
    {
        /// <summary>
        /// The ContextType argument is dropped here, whereas the real DirectoryContext keeps it in
        /// a ContextType property.
        /// </summary>
        public DirectoryContext(DirectoryContextType ContextType, string Name) { this.Name = Name; }
        public string Name { get; private set; }
    }

    public class ActiveDirectoryObjectNotFoundException : Exception
    {
        public ActiveDirectoryObjectNotFoundException(string Message) : base(Message) { }
    }

    /// <summary>A domain is every host whose file holds the domain's root object (a DN of only DC= parts).</summary>
    public class Domain
    {
        public string Name { get; private set; }
        internal string DistinguishedName;
        internal string NetBIOSName;
        internal List<string> Hosts = new List<string>();

        public DomainControllerCollection DomainControllers
        {
            get { return new DomainControllerCollection(Hosts.Select(h => new DomainController(h + "." + Name)).ToList()); }
        }

        public static Domain GetDomain(DirectoryContext Context)
        {
            Domain domain = Find(Context.Name);
            if (domain == null)
                throw new ActiveDirectoryObjectNotFoundException("The specified domain does not exist or cannot be contacted: " + Context.Name);
            return domain;
        }

        /// <summary>The domain named by this machine's Win32_ComputerSystem Domain.</summary>
        public static Domain GetCurrentDomain()
        {
            List<HostSection> local = HostFiles.Read("localhost");
            HostSection computer = local == null ? null : local.FirstOrDefault(s => s.Is("Win32_ComputerSystem"));
            return GetDomain(new DirectoryContext(DirectoryContextType.Domain, computer == null ? null : computer.Get("Domain")));
        }

        /// <summary>By DNS or NetBIOS name, without case; null when no host serves it.</summary>
        internal static Domain Find(string Name)
        {
            if (String.IsNullOrWhiteSpace(Name))
                return null;
            return All().FirstOrDefault(d => String.Equals(d.Name, Name, StringComparison.OrdinalIgnoreCase)
                                          || String.Equals(d.NetBIOSName, Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The domain that the named host is a controller of, or null.</summary>
        internal static Domain OfController(string Server)
        {
            string host = HostFiles.HostName(Server);
            return All().FirstOrDefault(d => d.Hosts.Contains(host));
        }

        static List<Domain> All()
        {
            List<Domain> domains = new List<Domain>();
            foreach (string host in HostFiles.AllHosts())
            {
                List<HostSection> sections = HostFiles.Read(host);
                foreach (HostSection root in Ldap.Objects(sections).Where(s => Ldap.IsDomainRoot(s.Argument)))
                {
                    string dnsName = Ldap.DnsNameOf(root.Argument);
                    Domain domain = domains.FirstOrDefault(d => d.Name == dnsName);
                    if (domain == null)
                    {
                        domain = new Domain { Name = dnsName, DistinguishedName = root.Argument };
                        domains.Add(domain);
                    }
                    domain.Hosts.Add(host);
                    HostSection crossRef = Ldap.Objects(sections).FirstOrDefault(s =>
                        s.GetAll("objectClass").Contains("crossRef", StringComparer.OrdinalIgnoreCase)
                        && String.Equals(s.Get("dnsRoot"), dnsName, StringComparison.OrdinalIgnoreCase));
                    if (crossRef != null)
                        domain.NetBIOSName = crossRef.Get("nETBIOSName");
                }
            }
            return domains;
        }
    }

    public class DomainControllerCollection : IEnumerable
    {
        readonly List<DomainController> controllers;
        internal DomainControllerCollection(List<DomainController> Controllers) { controllers = Controllers; }
        public IEnumerator GetEnumerator() { return controllers.GetEnumerator(); }
    }

    public class DomainController
    {
        internal DomainController(string Name) { this.Name = Name; }
        public string Name { get; private set; }
    }
}
