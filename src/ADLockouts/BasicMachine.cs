/*
 * Turns a machine name, FQDN or IP literal into a lowercase MachineName, an uppercase host-only
 * NetBIOSName, a lowercase DNS suffix and an optional IP. With DNSLookup set, the constructor
 * refines these from the resolved host entry. If the lookup throws, DNSHostEntry is null and the
 * parsed values stay. The static helpers catch failures and return false or an empty string
 * instead of throwing.
 */
using System;
using System.Net;

namespace ADLockouts {
	public class BasicMachine {
		public string MachineName { get; private set; }
		public IPAddress IP { get; private set; }
		public string NetBIOSName { get; private set; }
		public string DNSPart { get; private set; }
		public IPHostEntry DNSHostEntry { get; private set; }

		public BasicMachine(string MachineName, bool DNSLookup = false) {
			if( string.IsNullOrWhiteSpace(MachineName) ) {
				throw new ArgumentOutOfRangeException("MachineName", "Machine name specified is null or is empty.");
			}

			this.MachineName = MachineName.ToLower();
			NetBIOSName = this.MachineName.ToUpper();
			IP = null;
			IPAddress ipParsetest;

			// An IP literal keeps DNSPart unset and NetBIOSName as the uppercased address text.
			if( IPAddress.TryParse(MachineName, out ipParsetest) ) {
				IP = ipParsetest;
			} else {
				_SplitFQDNandFillNetBIOSandDNSfield(this.MachineName);
			}

			if( !DNSLookup ) {
				return;
			}

			try {
				DNSHostEntry = Dns.GetHostEntry(this.MachineName);

				if( !string.IsNullOrWhiteSpace(DNSHostEntry.HostName) ) {
					// The resolved host name replaces the split taken from the input, so a short
					// name can gain its DNS suffix.
					_SplitFQDNandFillNetBIOSandDNSfield(DNSHostEntry.HostName);
				}

				if( (DNSHostEntry.AddressList != null) && (DNSHostEntry.AddressList.Length > 0) ) {
					if( IP == null ) {
						// A host name takes the first address it resolves to.
						IP = DNSHostEntry.AddressList[0];
					} else if( string.Compare(IP.ToString(), DNSHostEntry.AddressList[0].ToString(), true) == 0 ) {
						// When the input IP matches the first resolved address, both names become
						// the address text, replacing the host name set just above.
						IP = DNSHostEntry.AddressList[0];
						this.MachineName = IP.ToString();
						NetBIOSName = this.MachineName;
					}
				}
			} catch {
				DNSHostEntry = null;
			}
		}

		public bool IsMachineNameIP() {
			return IsMachineNameIP(MachineName);
		}

		public static bool IsMachineNameIP(string MachineName) {
			IPAddress ipParsetest;
			return IPAddress.TryParse(MachineName, out ipParsetest);
		}

		public static bool IsLocalMachine(string MachineName) {
			try {
				// An IP counts as local only if it matches one of this host's resolved addresses,
				// ignoring case.
				if( IsMachineNameIP(MachineName) ) {
					var ips = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

					foreach( var ip in ips ) {
						if( string.Compare(ip.ToString(), MachineName, true) == 0 ) {
							return true;
						}
					}
				} else {
					// Only first labels are compared, so "srv01.corp.local" matches a local host
					// "SRV01".
					string localMachineName = Dns.GetHostName().Split('.')[0];
					return string.Compare(localMachineName, MachineName.Split('.')[0], true) == 0;
				}
			} catch {
				return false;
			}

			return false;
		}

		public bool Ping() {
			return Ping(MachineName);
		}

		public static bool Ping(string MachineName) {
			if( string.IsNullOrWhiteSpace(MachineName) ) {
				return false;
			}

			try {
				using ( var ping = new System.Net.NetworkInformation.Ping() ) {
					return (ping.Send(MachineName).Status == System.Net.NetworkInformation.IPStatus.Success);
				}
			} catch {
				return false;
			}
		}


		protected void _SplitFQDNandFillNetBIOSandDNSfield(string MachineName) {
			NetBIOSName = GetHostNameOnlyOfString(MachineName);
			DNSPart = GetFqdnDNSPartOfHostNameString(MachineName);
		}

		public static string GetHostNameOnlyOfString(string MachineName) {
			if( string.IsNullOrWhiteSpace(MachineName) ) {
				return string.Empty;
			}

			if( IsMachineNameIP(MachineName) ) {
				return MachineName;
			}

			// "Srv01.Corp.Local" gives "SRV01".
			return MachineName.Split('.')[0].ToUpper();
		}

		public static string GetFqdnDNSPartOfHostNameString(string MachineName) {
			if( (string.IsNullOrWhiteSpace(MachineName)) || IsMachineNameIP(MachineName) ) {
				return string.Empty;
			}

			string[] parts = MachineName.Split('.');
			if( parts.Length <= 1 ) return string.Empty;

			// "Srv01.Corp.Local" splits into three parts, and joining from index 1 gives
			// "corp.local".
			return string.Join(".", parts, 1, parts.Length-1).Trim().ToLower();
		}
	}
}
