/*
 * Resolves Active Directory domain names, naming contexts, NetBIOS names and domain controllers,
 * checks a user name and password by binding over LDAP, and lists the domains that local WMI
 * reports. GetWinNTorLDAPStr picks a WinNT path for a local account, or an LDAP path built from
 * GetDomainLDAPName. Most methods swallow exceptions and return null, an empty string, an empty
 * array or false, so callers must test for those values. GetDomainDNName and GetDomainNetBIOSName
 * have no try block, so bind or lookup failures there reach the caller. DiscoverDomainsWMI depends
 * on WMIHelper.Query against the local machine.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices;
using System.Net;
using System.Windows.Forms;

namespace ADLockouts
{
	public static class DomainHelper
	{
		public static string GetWinNTorLDAPStr(BasicCredential Credential)
		{
			if (Credential.IsLocalAccount)
				return "WinNT://" + Environment.MachineName;
			return "LDAP://" + DomainHelper.GetDomainLDAPName(Credential.DomainPart);
		}

		public static List<DiscoveredDomain> DiscoverDomainsWMI()
		{
			List<DiscoveredDomain> Results = new List<DiscoveredDomain>();
			//actually you can do this easily using WMI:
			var dQ = WMIHelper.Query("Select * from Win32_NTDomain");
			// WMIHelper.Query returns null when the local connection or query fails, and an empty
			// list comes back.
			if (dQ != null)
			{
				foreach (System.Management.ManagementObject mo in dQ)
				{
					// GetMOString gives an empty string for a missing property, so Replace is
					// never called on null; for example "Domain: CORP" becomes "CORP".
					string Name = WMIHelper.GetMOString(mo, "Name").Replace("Domain: ","");
					string DCName = WMIHelper.GetMOString(mo, "DomainControllerName");
					Results.Add(new DiscoveredDomain(Name, DCName));
				}
			}
			return Results;
		}

		public static string GetPropertyFromSearchResult(SearchResult SearchResult, string PropertyName)
		{
			try
			{
				// Only the first value of a multi-valued property is returned; a missing property
				// or any exception gives String.Empty.
				if (SearchResult.Properties.Contains(PropertyName))
					return SearchResult.Properties[PropertyName][0].ToString();
			}
			catch
			{
			}
			return String.Empty;
		}

		public static string GetDomainLDAPName(string FriendlyDomainName)
		{
			if (String.IsNullOrWhiteSpace(FriendlyDomainName))
				return null;
			try
			{
				DirectoryContext oHomeDomainContext = new DirectoryContext(DirectoryContextType.Domain, FriendlyDomainName);
				// Domain.Name is the DNS name of the located domain; if the domain cannot be
				// reached, the caught exception makes the method return null.
				return Domain.GetDomain(oHomeDomainContext).Name;
			}
			catch
			{ }
			return null;
		}

		/// <summary>
		/// Returns the default naming context for the given domain (e.g. domain.com returns DC=domain,DC=com)
		/// </summary>
		/// <param name="DomainLDAPName"></param>
		/// <returns></returns>
		public static string GetDomainDNName(string DomainLDAPName)
		{
			if (String.IsNullOrWhiteSpace(DomainLDAPName))
				return null;
			DirectoryEntry de = new DirectoryEntry("LDAP://" + DomainLDAPName + "/rootDSE");
			return de.Properties["defaultNamingContext"].Value.ToString();
		}

		/// <summary>
		/// Gets the netbios name for a given pre-windows2000 domain name (e.g. mydomain.local give MYDOMAIN)
		/// </summary>
		/// <param name="DomainLDAPName"></param>
		/// <returns></returns>
		public static string GetDomainNetBIOSName(string DomainLDAPName)
		{
			if (String.IsNullOrWhiteSpace(DomainLDAPName))
				return null;
			DirectoryEntry de = new DirectoryEntry("LDAP://" + DomainLDAPName + "/rootDSE");
			string configNC = de.Properties["configurationNamingContext"][0].ToString();
			// The Partitions container under the configuration naming context holds one crossRef
			// object per partition.
			DirectoryEntry deNetBios = new DirectoryEntry("LDAP://cn=Partitions," + configNC);

			// OneLevel looks only at direct children of Partitions; the filter keeps crossRef
			// objects whose dnsRoot equals the given name exactly and whose netBIOSName is set.
			DirectorySearcher dsp = new DirectorySearcher(deNetBios)
				{
					SearchScope = SearchScope.OneLevel,
					PropertiesToLoad = { "netbiosname" },
					Filter = String.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", DomainLDAPName)
				};
			//  The following filter works in Windows XP
			// http://msdn.microsoft.com/en-us/library/ms677551.aspx
			SearchResult srp = dsp.FindOne();

			if (srp != null)
				return srp.Properties["netbiosname"][0].ToString();
			return null;
		}

		public static string[] GetDomainControllers(string DomainName)
		{
			List<string> DCs = new List<string>();
			try
			{
				if (String.IsNullOrEmpty(DomainName))//no forest name was given...use the current domain
					DomainName = Domain.GetCurrentDomain().Name;

				// A name equal to this computer's name is treated as a local machine, so the only
				// entry is the local host name.
				if (String.Compare(DomainName, Environment.MachineName, true) == 0)
				{
					DCs.Add(Dns.GetHostName());
				}
				else
				{
					DirectoryContext oHomeDomainContext = new DirectoryContext(DirectoryContextType.Domain, DomainName);
					DomainControllerCollection dcol = Domain.GetDomain(oHomeDomainContext).DomainControllers;
					foreach (DomainController dc in dcol)
						DCs.Add(dc.Name);
				}
			}
			catch
			{}
			// An exception part way through the loop is swallowed, so the array can hold only the
			// controllers gathered before it.
			return DCs.ToArray();
		}

		public static bool AuthenticateUser(string UserName, string Password, string DomainName)
		{
			try
			{
				DirectoryEntry entry = new DirectoryEntry("LDAP://" + DomainName, UserName, Password);
				// Reading NativeObject forces the bind with the given credentials; a
				// DirectoryServicesCOMException gives false, while other exception types escape to
				// the caller.
				object nativeObject = entry.NativeObject;
				return true;
			}
			catch (DirectoryServicesCOMException)
			{
			}
			return false;
		}
	}
}
