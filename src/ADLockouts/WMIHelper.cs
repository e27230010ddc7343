using System;
using System.Management;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace ADLockouts
{
	public class WMIHelper
	{
		/// <summary>
		/// The default Path parameters below use their own "root\cimv2" literal, not this field, so
		/// assigning a new value here does not change those defaults.
		/// </summary>
		public static string WMIPath_CIMV2 = @"root\cimv2";
		public static string WMIPath_Default = @"root\default";

		public static ManagementScope ConnectToWMI(string MachineName, string Username, string Password, string Path = @"root\cimv2", int WMITimeOut = 5)
		{
			if (String.IsNullOrWhiteSpace(MachineName))
				return null;
			ConnectionOptions connection = new ConnectionOptions();
			// A blank user name or password is left unset rather than assigned as an empty string.
			if (!String.IsNullOrWhiteSpace(Username))
				connection.Username = Username;
			if (!String.IsNullOrWhiteSpace(Password))
				connection.Password = Password;
			
			// WMITimeOut is in seconds; a negative value keeps the ConnectionOptions default, and
			// zero is applied as a zero TimeSpan.
			if (WMITimeOut >= 0)
				connection.Timeout = new TimeSpan(0,0,WMITimeOut);

			// For example, machine "SRV01" with path "root\cimv2" gives "\\SRV01\root\cimv2".
			String path = String.Format(@"\\{0}\{1}", MachineName, Path);
			ManagementScope scope = null;
			try
			{
				scope = new ManagementScope(path, connection);
				scope.Connect();
				if (scope.IsConnected)
					return scope;
				// Null is the only failure signal here: refused access, an unreachable host and a
				// failed connect all end in null.
				return null;
			}
			catch
			{
				return null;
			}
		}

		public static ManagementScope ConnectToWMI(string MachineName, BasicCredential Credential, string Path = @"root\cimv2", int WMITimeOut = 5)
		{
			if (Credential == null)
				Credential = new BasicCredential("", "", true);//default to the creds that this form is running as
			return WMIHelper.ConnectToWMI(MachineName, Credential.NTUserName, Credential.Password, Path, WMITimeOut);
		}

		public static BasicCredential FindWorkingAdminCredentials(string MachineName, List<BasicCredential> CredentialsToTry, int WMITimeOutSecs = 2)
		{
			if (String.IsNullOrWhiteSpace(MachineName))
				return null;
			// A missing or empty list, or a target that is the local machine, replaces the
			// caller's list with a fresh one, so supplied credentials are ignored for local
			// targets.
			if (CredentialsToTry == null || CredentialsToTry.Count == 0 || BasicMachine.IsLocalMachine(MachineName))
			{
				//then use the logged-in credential
				CredentialsToTry = new List<BasicCredential>();
				CredentialsToTry.Add(new BasicCredential("", "", true));//default to the logged-in creds
			}

			//see if the list of credentials contains the logged-in user:
			string dn = Environment.UserDomainName.ToUpper();
			string un = Environment.UserName.ToLower();
			string lc = dn + "\\" + un;
			bool FoundLocalCreds = false;
			// Search threads share the caller's list, so the look and the append are made under its lock.
			lock (CredentialsToTry)
			{
				foreach (BasicCredential bc in CredentialsToTry)
				{
					if (bc.NTUserName == lc)
					{
						FoundLocalCreds = true;
						break;
					}
				}
				if (!FoundLocalCreds)
					CredentialsToTry.Add(new BasicCredential(Environment.UserDomainName + @"\" + Environment.UserName, "", true));//add local user
			}

			// Credentials are tried in list order, and the logged-in user, when appended, comes
			// last; the first that connects is returned, and null means none did.
			foreach (BasicCredential Credential in CredentialsToTry)
			{
				if (WMIHelper.CanAccessWMIWithCredential(MachineName, Credential, WMITimeOutSecs))
					return Credential;
			}
			return null;
		}

		public static bool CanAccessWMIWithCredential(string MachineName, BasicCredential Credential, int WMITimeOutSecs = 2)
		{
			// Validate runs once, and only for credentials with a user name part; a credential
			// with a blank user name has its isValid read without Validate being called.
			if (!String.IsNullOrWhiteSpace(Credential.UserNamePart) && !Credential.hasBeenValidated)
				Credential.Validate();

			if (Credential.isValid)
				return WMIHelper.ConnectToWMI(MachineName, Credential, @"root\cimv2", WMITimeOutSecs) != null;
			return false;
		}
		
		/// <summary>
		/// Create a WMI class for help working with it
		/// </summary>
		public static ManagementClass CreateClass(ManagementScope Scope, string ClassName)
		{
			if (Scope == null)
				return null;

			try
			{
				return new ManagementClass(Scope, new ManagementPath(ClassName), null);
			}
			catch
			{
				return null;
			}
		}

		public static ManagementObjectCollection Query(string Query)
		{
			// Passing null makes ConnectToWMI substitute a blank BasicCredential for the loopback
			// connection.
			return WMIHelper.Query(WMIHelper.ConnectToWMI("127.0.0.1", null), Query);
		}

		public static ManagementObjectCollection Query(string MachineName, BasicCredential Credential, string Query, string Path=@"root\cimv2", int WMITimeout=5)
		{
			return WMIHelper.Query(WMIHelper.ConnectToWMI(MachineName, Credential, Path, WMITimeout), Query);	
		}

		public static ManagementObjectCollection Query(ManagementScope Scope, string Query)
		{
			// A missing scope, a blank query and a query that throws all give null, so callers
			// cannot tell them apart.
			if (Scope == null || String.IsNullOrWhiteSpace(Query))
				return null;

			try
			{
				ObjectQuery oQuery = new ObjectQuery(Query);
				ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(Scope, oQuery);
				return oSearcher.Get();
			}
			catch
			{
				return null;
			}
		}

		public static ManagementObject QueryObject(string Query)
		{
			return QueryObject(WMIHelper.ConnectToWMI("127.0.0.1", null), Query);
		}

		public static ManagementObject QueryObject(string MachineName, BasicCredential Credential, string Query, string Path = @"root\cimv2", int WMITimeout = 5)
		{
			return WMIHelper.QueryObject(WMIHelper.ConnectToWMI(MachineName, Credential, Path, WMITimeout), Query);
		}

		public static ManagementObject QueryObject(ManagementScope Scope, string Query)
		{
			// Enumerates every result and keeps the last; a null or empty result gives null.
			ManagementObjectCollection Results = WMIHelper.Query(Scope, Query);
			return Results == null ? null : Results.Cast<ManagementObject>().LastOrDefault();
		}

		public static object GetMOObject(ManagementObject MO, string PropertyName)
		{
			try
			{
				// PropertyExists reports false for a property that is present but null, so a null
				// value and a missing property both give null.
				if (MO == null || String.IsNullOrWhiteSpace(PropertyName) || !PropertyExists(MO, PropertyName))
					return null;
				return MO[PropertyName];

			}
			catch 
			{
			}
			return null;
		}

		public static string GetMOString(ManagementObject MO, string PropertyName)
		{
			try
			{
				// Convert.ToString(null) yields String.Empty, so a missing property becomes an
				// empty string here.
				return Convert.ToString(WMIHelper.GetMOObject(MO, PropertyName));
			}
			catch
			{ }
			return String.Empty;
		}

		public static bool GetMOBool(ManagementObject MO, string PropertyName)
		{
			try
			{
				// Boolean.Parse accepts "True" or "False" in any case; an empty or other string
				// throws and gives false, so a missing property reads the same as false.
				return Boolean.Parse(WMIHelper.GetMOString(MO, PropertyName));
			}
			catch
			{ 
			}
			return false;
		}

		public static int GetMOInt(ManagementObject MO, string PropertyName)
		{
			try
			{
				// For example "42" gives 42, while an empty string, a non-integer or a value
				// beyond the Int32 range gives 0.
				return Int32.Parse(WMIHelper.GetMOString(MO, PropertyName));
			}
			catch
			{ }
			return 0;
		}

		public static DateTime GetMODateTime(ManagementObject MO, string PropertyName)
		{
			try
			{
				// The trimmed text must be a DMTF datetime string; any parse failure or missing
				// value gives DateTime.MinValue.
				return ManagementDateTimeConverter.ToDateTime(WMIHelper.GetMOString(MO, PropertyName).Trim());
			}
			catch
			{ }
			return DateTime.MinValue;
		}

		/// <summary>
		/// Returns true if you can get a value without throwing an exception
		/// </summary>
		public static bool PropertyExists(ManagementObject MO, string PropertyName)
		{
			if (MO == null || String.IsNullOrWhiteSpace(PropertyName))
				return false;
			try
			{
				return MO[PropertyName] != null;//If the property doesn't exist, it will throw an exception
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// For example "Name='x'", "State='Running'" and "AND" give "Name='x' AND State='Running'";
		/// a blank ExistingString returns ExtraParams as is, even when it is null.
		/// </summary>
		public static string AddWMIExtraParamsToSearchString(string ExistingString, string ExtraParams, string AndOr)
		{
			if (String.IsNullOrWhiteSpace(ExistingString))
				return ExtraParams;
			if (!String.IsNullOrWhiteSpace(ExtraParams))
				return String.Format("{0} {1} {2}", ExistingString, AndOr, ExtraParams);
			return ExistingString;
		}
	}
}
