using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Security.Principal;

namespace ADLockouts
{
    /// <summary>
    /// An instance of an event log from a given machine . 
    /// </summary>
    public class EventLogEntry
    {
        public BasicCredential Credential;   //the credential it was found with. This is just a reference, not a copy.
        public string MachineName;
        public int EventCode;
        public int RecordNumber;
        public DateTime TimeGenerated;
        public string Message;
        public string LogFile;
        public string SourceName;

        /// <summary>
        /// Populate this object from a ManagementObject
        /// </summary>
        /// <param name="MachineName">The machine that this object came from</param>
        /// <param name="O">The managementobject to parse</param>
        public EventLogEntry(BasicCredential Credential, string MachineName, ManagementObject O)
        {
            this.Credential = Credential;
            this.MachineName = MachineName;
            // With a null ManagementObject only Credential and MachineName are set. Message stays
            // null and the numeric fields stay 0.
            if (O != null)
            {
                // timegenerated arrives as a WMI DMTF datetime string, which the converter turns
                // into a local DateTime.
                TimeGenerated = ManagementDateTimeConverter.ToDateTime(WMIHelper.GetMOString(O, "timegenerated"));
                Message = WMIHelper.GetMOString(O, "message");

                int tempInt = 0;
                // TryParse writes 0 on failure, so reusing tempInt below cannot carry the
                // EventCode over into RecordNumber.
                int.TryParse(WMIHelper.GetMOString(O, "EventCode"), out tempInt);
                EventCode = tempInt;

                LogFile = WMIHelper.GetMOString(O, "logfile");

                int.TryParse(WMIHelper.GetMOString(O, "recordnumber"), out tempInt);
                RecordNumber = tempInt;

                SourceName = WMIHelper.GetMOString(O, "sourcename");
            }
        }


        public static List<EventLogEntry> FromManagementObjectCollection(BasicCredential Credential, string MachineName, ManagementObjectCollection C)
        {
            List<EventLogEntry> Logs = new List<EventLogEntry>();
            // A null collection gives an empty list, never null.
            if (C != null)
            {
                foreach (ManagementObject O in C)
                {
                    Logs.Add(new EventLogEntry(Credential, MachineName, O));
                }
            }

            return Logs;
        }
    }

    /// <summary>
    /// This class is useful for parsing the eventlog that was returned for a specific machine, and trying to guess  
    /// which fields contain the info we know the machine should have logged for that event code. eg EventCode 1288 logs some things
    /// that other Event log codes dont log (like client IP) for some reason.
    /// </summary>
    public class ParsedForMachineEventLogEntry : EventLogEntry
    {
        /// <summary>
        /// Starts as an empty-name credential so it is never null, even when no user line is found.
        /// </summary>
        public BasicCredential Parsed_Credential = new BasicCredential("", "", true);
        public string Parsed_FirstLineOfMessage;
        public string Parsed_UserDomain;
        public string Parsed_UserID;
        public string Parsed_SourceMachineDNS;
        public string Parsed_SourceMachineIP;
        public string Parsed_SourcePort;
        public string Parsed_ServiceName;
        public string Parsed_FailureCode;
        public LogonTypes Parsed_LogonType;

        /// <summary>
        /// Empty when no code was parsed or when TranslateFailureCode does not know the code.
        /// </summary>
        public string Parsed_FailureCodeStr
        {
            get
            {
                return TranslateFailureCode(Parsed_FailureCode);
            }
        }

        /// <summary>
        /// Prefers the reported workstation name, upper-cased, over the IP. Returns an empty string
        /// when neither was found.
        /// </summary>
        public string EffectiveMachineName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Parsed_SourceMachineDNS))
                {
                    return Parsed_SourceMachineDNS.ToUpper();
                }

                if (!string.IsNullOrWhiteSpace(Parsed_SourceMachineIP))
                {
                    return Parsed_SourceMachineIP;
                }

                return string.Empty;
            }
        }

        public string GetFormattedMessage()
        {
            StringBuilder sb = new StringBuilder();
            // Both CR and LF are separators, so CRLF pairs and blank lines leave no empty entries.
            string[] lines = Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string aLine;
            foreach (string messageLine in lines)
            {
                aLine = messageLine;
                if (!string.IsNullOrWhiteSpace(aLine))
                {
                    // Only the first leading tab becomes a bullet, and deeper indents keep their
                    // remaining tabs.
                    if (aLine[0] == '\t')
                    {
                        aLine = "  • " + aLine.Remove(0, 1);
                    }
                }
                sb.AppendLine(aLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Populate this object from a ManagementObject
        /// </summary>
        /// <param name="MachineName">The machine that this object came from</param>
        /// <param name="O">The managementobject to parse</param>
        public ParsedForMachineEventLogEntry(BasicCredential Credential, string MachineName, ManagementObject O)
            : base(Credential, MachineName, O)
        {
            //try to parse out some more info from the EventCode type
            string[] lines = Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string aLine;

            #region Message Parsing
            foreach (string messageLine in lines)
            {
                // Tabs become spaces before trimming, so label matching ignores the message's
                // indentation.
                aLine = messageLine.Replace("\t", " ").Trim();
                // Keeps the first line that is not blank after trimming, and later lines never
                // replace it.
                if (string.IsNullOrWhiteSpace(Parsed_FirstLineOfMessage))
                {
                    Parsed_FirstLineOfMessage = aLine;
                }
                
                // Parsed stays true until a label matches, so each line feeds at most one field
                // and the label groups are tried in this order. Labels match anywhere in the line.
                // A field seen on several lines keeps the value from the last one.
                bool Parsed = true;
                if (Parsed)
                {
                    foreach (string UserID in new string[] { "User ID:", "Account Name:", "Logon Account:", "Target Account ID:", "Security ID:" })
                    {
                        if (aLine.Contains(UserID))
                        {
                            Parsed_UserID = aLine.Replace(UserID, "").Trim();
                            Parsed = false;
                            break;
                        }
                    }                   
                }

                if (Parsed)
                {
                    foreach (string AccountDomain in new string[] { "Account Domain:"})
                    {
                        if (aLine.Contains(AccountDomain))
                        {
                            Parsed_UserDomain = aLine.Replace(AccountDomain, "").Trim();
                            Parsed = false;
                            break;
                        }
                    }
                }

                if (Parsed)
                {
                    // The "Sub Status: " label includes its trailing space, so it only matches
                    // when a space follows the colon.
                    foreach (string FailureCode in new string[] { "Failure Code:", "Sub Status: ", "Error Code:" })
                    {
                        if (aLine.Contains(FailureCode))
                        {
                            Parsed_FailureCode = aLine.Replace(FailureCode, "").Trim();
                            Parsed = false;
                            break;
                        }
                    }
                }

                if (Parsed)
                {
                    foreach (string LogonType in new string[] { "Logon Type:" })
                    {
                        if (aLine.Contains(LogonType))
                        {
                            // The value must be a whole number. Anything else throws out of the
                            // constructor, and the collection loop stops at that entry.
                            Parsed_LogonType = (LogonTypes)int.Parse(aLine.Replace(LogonType, "").Trim());
                            Parsed = false;
                            break;
                        }
                    }
                }

                if (Parsed)
                {
                    foreach (string SourcePort in new string[] { "Source Port:", "Client Port:" })
                    {
                        if (aLine.Contains(SourcePort))
                        {
                            Parsed_SourcePort = aLine.Replace(SourcePort, "").Trim();
                            Parsed = false;
                            break;
                        }
                    }
                }

                if (Parsed)
                {
                    foreach (string ServiceName in new string[] { "Service Name:", "Logon Process:" })
                    {
                        if (aLine.Contains(ServiceName))
                        {
                            Parsed_ServiceName = aLine.Replace(ServiceName, "").Trim();
                            Parsed = false;
                            break;
                        }
                    }
                }
                
                if (Parsed)
                {
                    foreach (string SourceIP in new string[] { "Client Address:","Source Network Address:" })
                    {
                        if (aLine.Contains(SourceIP))
                        {
                            string ParsedIP = aLine.Replace(SourceIP, "").Trim();
                            
                            int FindPos = ParsedIP.LastIndexOf(":");
                            //an IPv4 address written as IPv6 (::ffff:10.0.0.5) keeps its IPv4 part; other IPv6 addresses stay whole
                            if (FindPos >= 0 && ParsedIP.IndexOf('.') > FindPos)
                            {
                                ParsedIP = ParsedIP.Substring(FindPos + 1, ParsedIP.Length - FindPos - 1);
                            }
                            try
                            {
                                // Parse rejects "-", blank values and host names. The catch then
                                // leaves Parsed_SourceMachineIP unset, but the line still counts
                                // as handled.
                                System.Net.IPAddress addr = System.Net.IPAddress.Parse(ParsedIP);
                                if (System.Net.IPAddress.IsLoopback(addr))
                                {
                                    //there are several ways to write a loopback address. No matter how it was entered, convert it into 127.0.0.1, its most widely accepted
                                    Parsed_SourceMachineIP = System.Net.IPAddress.Loopback.ToString();
                                }
                                else
                                {
                                    if (Properties.Settings.Default.AllowIPv6Addresses == true)
                                    {
                                        Parsed_SourceMachineIP = addr.ToString();   //don't remove the parseing - it confirms its a proper IP - as weve got some blank entries as well some with '-' entries
                                    }
                                    else
                                    {
                                        // With IPv6 disallowed, a non-IPv4 address is dropped and
                                        // the IP stays unset.
                                        if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                        {
                                            //dont write the IPv6 addresses for IPv4
                                            Parsed_SourceMachineIP = addr.ToString();   //don't remove the parseing - it confirms its a proper IP - as weve got some blank entries as well some with '-' entries
                                        }                                        
                                    }
                                }
                            }
                            catch { } //catch for the case where a host name is entered instead of ipaddress
                            Parsed = false;
                            break;
                        }
                    }
                }
                
                if (Parsed)
                {
                    foreach (string DNSMachineName in new string[] { "Source Workstation:", "Workstation Name:", "Caller Machine Name:" })
                    {
                        if (aLine.Contains(DNSMachineName))
                        {
                            string DNSName = aLine.Replace(DNSMachineName, "").Trim();
                            // "-" means no workstation was logged. An empty name never overwrites
                            // a name found on an earlier line.
                            if (DNSName == "-")
                            {
                                DNSName = "";
                            }
                            if (!string.IsNullOrWhiteSpace(DNSName))
                            {
                                Parsed_SourceMachineDNS = DNSName;
                            }
                            Parsed = false;
                            break;
                        }
                    }
                }
            }   
            #endregion


            #region Dig Further
            // At most one of these two lookups runs. The forward one needs a name and no IP, and
            // the reverse one needs an IP and no name. Each is a blocking DNS call made per entry,
            // and any lookup failure leaves the fields as they were.
            if ((string.IsNullOrWhiteSpace(Parsed_SourceMachineIP)) && (!string.IsNullOrWhiteSpace(Parsed_SourceMachineDNS)))
            {
                try
                {
                    System.Net.IPHostEntry HostEntry = System.Net.Dns.GetHostEntry(Parsed_SourceMachineDNS);
                    if (HostEntry.AddressList.Length > 0)
                    {
                        if (Properties.Settings.Default.AllowIPv6Addresses == true)
                        {
                            // With IPv6 allowed, the first address is taken whatever its family.
                            // Otherwise the first IPv4 address is taken, or none if there is no
                            // IPv4 address.
                            Parsed_SourceMachineIP = HostEntry.AddressList[0].ToString();
                        }
                        else
                        {
                            foreach (System.Net.IPAddress Address in HostEntry.AddressList)
                            {
                                if (Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    Parsed_SourceMachineIP = Address.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            if ((!string.IsNullOrWhiteSpace(Parsed_SourceMachineIP)) && (string.IsNullOrWhiteSpace(Parsed_SourceMachineDNS)))
            {
                try
                {
                    System.Net.IPHostEntry HostEntry = System.Net.Dns.GetHostEntry(Parsed_SourceMachineIP);
                    if (!string.IsNullOrWhiteSpace(HostEntry.HostName))
                    {
                        Parsed_SourceMachineDNS = HostEntry.HostName;
                    }
                }
                catch { }
            }
            #endregion
            

            #region Parse Credential
            //try to make a credential from the info
            if (!string.IsNullOrWhiteSpace(Parsed_UserID))
            {
                string Username = Parsed_UserID;
                if (!string.IsNullOrWhiteSpace(Parsed_UserDomain))
                {
                    Username = Parsed_UserDomain + @"\" + Username;
                }
                Parsed_Credential = new BasicCredential(Username, "", true);
            }
            #endregion
        }


        public static List<ParsedForMachineEventLogEntry> FromManagementObjectCollection(BasicCredential Credential, string MachineName, ManagementObjectCollection C)
        {
            List<ParsedForMachineEventLogEntry> Logs = new List<ParsedForMachineEventLogEntry>();

            // An entry that cannot be parsed is left out and the rest are still read; an error
            // while enumerating ends the loop, and the entries built before it are returned.
            try
            {

            if (C != null)
            {
                foreach (ManagementObject O in C)
                {
                    try { Logs.Add(new ParsedForMachineEventLogEntry(Credential, MachineName, O)); }
                    catch { }
                }
            }

            }
            catch { }
            return Logs;
        }

        public string GenerateTreeNodeTitle(string dateFormat = "dd-MMM-yyyy HH:mm:ss")
        {
            // The title reads "time - machine - detail", and the machine part is left out when
            // unknown.
            string NodeTitle = TimeGenerated.ToString(dateFormat);
            if (!string.IsNullOrWhiteSpace(EffectiveMachineName))
            {
                NodeTitle  = NodeTitle + " - " + EffectiveMachineName;
            }

            string FailureCodeStr = TranslateFailureCode(Parsed_FailureCode);
            string LogonProcessServiceName = TranslateLogonProcessServiceName(Parsed_ServiceName);

            string ParsedFailureCodeAndServiceName = string.Empty;
            // Failure text and service text combine as "failure (service)." with a trailing
            // period. Either one alone is used as it is. With neither, the first message line is
            // shown instead.
            if (!string.IsNullOrWhiteSpace(FailureCodeStr))
            {
                ParsedFailureCodeAndServiceName += FailureCodeStr;
            }
            if (!string.IsNullOrWhiteSpace(LogonProcessServiceName))
            {
                if (string.IsNullOrWhiteSpace(ParsedFailureCodeAndServiceName)) 
                {
                    ParsedFailureCodeAndServiceName += LogonProcessServiceName;
                }
                else
                {
                    ParsedFailureCodeAndServiceName = ParsedFailureCodeAndServiceName + " (" + LogonProcessServiceName + ").";
                }
            }

            if (!string.IsNullOrWhiteSpace(ParsedFailureCodeAndServiceName))
            {
                NodeTitle = NodeTitle + " - " + ParsedFailureCodeAndServiceName;
            }
            else
            {
                NodeTitle = NodeTitle + " - " + Parsed_FirstLineOfMessage;
            }

            return NodeTitle;
        }

        public static string TranslateFailureCode(string aFailureCode)
        {
            //http://technet.microsoft.com/en-us/library/dd772730.aspx
            //0xC0000064   user name does not exist
            //0xC000006A   user name is correct but the password is wrong
            //0xC0000234   user is currently locked out
            //0xC0000072   account is currently disabled
            //0xC000006F   user tried to logon outside day of week/time restrictions
            //0xC0000070   workstation restriction
            //0xC0000193   account expiration
            //0xC0000071   expired password
            //0xC0000133   clocks between DC and other computer too far out of sync
            //0xC0000224   user required to change password at next logon
            //0xc000015b 'Session type not allowed.  This login type isn't allowed on this card.
            //From Google Group
            //0x6	User does not exist or computer account does not exist (when adding a new account).
            //0x7	Computer account does not exis t(noticed when adding new computer account).
            //0x9	User's password must be changed.
            //0xc	Workstation restriction.
            //0x12	Account disabled, expired, locked out, logon hours.
            //0x17	User's password has expired.
            //0x18	Incorrect password or wrong user account type.
            //0x25	Clock skew too great.
            //0xc0000064	Account does not exist.
            //0xc000006a	Incorrect password
            //0xc0000234	Account locked.
            //0xc0000072	Account disabled.
            //0xc000006f	Account logon time restriction violation.
            //0xc0000070	User not allowed to logon at this computer.
            //0xc0000071	Password expired.
            //0xc0000133	Clock skew too great.
            //0xc0000224	User Password must change at next logon.
            //0xc000015b	Denied you the right to logon locally (Event ID 632 and 552 when log-on locally) or Event ID 577 and 578 when using privileges
            //0xc000006d	Similar to 0xc000006a, typically because of an incorrect user name or password.
            if (string.IsNullOrWhiteSpace(aFailureCode))
            {
                return string.Empty;
            }

            // Matching is case-insensitive. Unknown codes give an empty string, which
            // GenerateTreeNodeTitle treats as no failure text.
            switch (aFailureCode.ToLower())
            {
                //Kerberos
                case "0x6":
                    return "Bad user name, or new computer/user account not replicated to DC yet.";
                case "0x7":
                    return "New computer account not replicated yet or computer is pre-w2k.";
                case "0x9":
                    return "Administrator should reset the password on the account.";
                case "0xc":
                    return "Workstation restriction.";
                case "0x12":
                    return "Account disabled, expired, locked out, logon hours.";
                case "0x17":
                    return "The user’s password has expired.";
                case "0x18":
                    return "Usually means bad password.";
                case "0x25":
                    return "Workstation’s clock too far out of sync with the DC’s.";

                //NTLM
                case "0xc0000064":
                    return "User name does not exist.";
                case "0xc000006a":
                    return "User name is correct but the password is wrong.";
                case "0xc0000234":
                    return "User is currently locked out.";
                case "0xc0000072":
                    return "Account is currently disabled.";
                case "0xc000006f":
                    return "User tried to logon outside day of week/time restrictions.";
                case "0xc0000070":
                    return "Workstation restriction.";
                case "0xc0000193":
                    return "Account expiration.";
                case "0xc0000071":
                    return "Expired password.";
                case "0xc0000133":
                    return "Clocks between DC and other computer out of sync.";
                case "0xc0000224":
                    return "User required to change password at next logon.";
                case "0xc000015b":
                    return "The user has not been granted the requested logon rights at machine.";
                case "0xc000006d":
                    return "? Bad username or authentication information.";
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// The name of the authentication package that was used by the process generating the authentication request.
        /// </summary>
        /// <param name="aLogonProcessServiceName"></param>
        /// <returns></returns>
        public static string TranslateLogonProcessServiceName(string aLogonProcessServiceName)
        {
            if (string.IsNullOrWhiteSpace(aLogonProcessServiceName))
            {
                return string.Empty;
            }

            // Trimmed and lower-cased before matching. Unknown names give an empty string.
            switch (aLogonProcessServiceName.Trim().ToLower())
            {
                case "advapi":
                    return "Triggered by a call to LogonUser. OriginName, identifies the origin of the logon attempt.";
                case "user32":
                    return "Normal Windows logon using WinLogon.";
                case "scmgr":
                    return "Service Control Manager started a service.";
                case "ksecdd":
                    return "Network connections to the SMB server. e.g NET USE command.";
                //From:http://technet.microsoft.com/en-us/library/dd773550.aspx
                /* ADVAPI	Triggered by a call to LogonUserOriginName will identify the origin of the logon attempt. 
                 * USER32	Normal Windows logon using WinLogon. 
                 * SCMGR	Service Control Manager started a service. 
                 * KSECDD	Network connections to the SMB server. 
                 */
                case "kerberos":
                    return "Kerberos SSP.";
                case "ntlmssp":
                    return "NTLM SSP.";
                case "seclogo":
                    return "Secondary Logon, i.e. the RunAs command.";

                //iis some times uses this
                case "iis":
                    return "IIS performed logon";

                case "cisco":
                    //unknown values, however getting alot of errors on the DC's from this source
                    return "CISCO Device. Maybe an iPhone trying to connect to the Wireless?.";

                default:
                    return string.Empty;
            }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Labels are left-aligned in 10 characters so the colons line up.
            text.AppendLine(string.Format("{0,-10} : {1}", "EventCode", EventCode.ToString()));
            text.AppendLine(string.Format("{0,-10} : {1}", "Time", TimeGenerated.ToString()));
            text.AppendLine(string.Format("{0,-10} : {1}", "LogFile", LogFile));
            text.AppendLine(string.Format("{0,-10} : {1}", "Source", SourceName));
            text.AppendLine(string.Format("{0,-10} : {1}", "Failure?", Parsed_FailureCodeStr));
            text.AppendLine(string.Format("{0,-10} : {1}", "Machine", EffectiveMachineName));
            text.AppendLine(string.Format("{0,-10} : {1}", "User", Parsed_Credential.NTUserName));
            text.AppendLine("Event Message...");
            text.Append(GetFormattedMessage());
            text.AppendLine("End of Event Message...");
            return text.ToString();
        }

    }
}
