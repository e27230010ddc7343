/*
 * Turns WMI query results into small classes. Collection results pass through
 * WMI_Collection.ToList, which turns a null collection into an empty list and builds one object
 * per ManagementObject. The service, logon session and mapped disk classes copy named properties
 * through WMIHelper getters in their constructors, while the computer system, operating system and
 * user profile classes keep the raw ManagementObject. Two enums name logon type numbers:
 * WMI_LogonType for Win32_LogonSession and LogonTypes for the text of Security events.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;

namespace ADLockouts
{
    /// <summary>
    /// Windows logon type numbers, as Win32_LogonSession reports them.
    /// </summary>
    public enum WMI_LogonType
    {
        /// <summary>
        /// Zero is System_0, so a default WMI_LogonType reads as System_0.
        /// </summary>
        System_0 = 0,
        Interactive_2 = 2,
        Network_3 = 3,
        Batch_4 = 4,
        Service_5 = 5,
        Proxy_6 = 6,
        Unlock_7 = 7,
        NetworkCleartext_8 = 8,
        NewCredentials_9 = 9,
        Terminal_Services_10 = 10,
        CachedInteractive_11 = 11,
        CachedRemoteInteractive_12 = 12,
        CachedUnlock_13 = 13
    }

    /// <summary>
    /// The "Logon Type:" numbers of a Security event message.
    /// </summary>
    public enum LogonTypes
    {
        /// <summary>
        /// Numbers with no name here, such as 0 or 12, still cast to LogonTypes, and ToString then
        /// gives the digits.
        /// </summary>
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        Unlock = 7,
        NetworkCleartext = 8,
        NewCredentials = 9,
        RemoteInteractive = 10,
        CachedInteractive = 11
    }

    internal static class WMI_Collection
    {
        /// <summary>
        /// A null collection, as WMIHelper.Query gives on any failure, gives an empty list.
        /// </summary>
        public static List<T> ToList<T>(ManagementObjectCollection C, Func<ManagementObject, T> Create)
        {
            List<T> Results = new List<T>();
            if (C != null)
                foreach (ManagementObject MO in C)
                    Results.Add(Create(MO));
            return Results;
        }
    }

    public class WMI_Win32_ComputerSystem
    {
        /// <summary>
        /// Null when the query failed.
        /// </summary>
        public ManagementObject ManagementObject { get; private set; }

        public WMI_Win32_ComputerSystem(ManagementObject MO)
        {
            ManagementObject = MO;
        }

        /// <summary>
        /// Wraps MO as given, so a null MO gives an instance whose ManagementObject is null.
        /// </summary>
        public static WMI_Win32_ComputerSystem FromManagementObject(ManagementObject MO)
        {
            return new WMI_Win32_ComputerSystem(MO);
        }
    }

    public class WMI_Win32_OperatingSystem
    {
        /// <summary>
        /// Null when the query failed.
        /// </summary>
        public ManagementObject ManagementObject { get; private set; }

        public WMI_Win32_OperatingSystem(ManagementObject MO)
        {
            ManagementObject = MO;
        }

        public static WMI_Win32_OperatingSystem FromManagementObject(ManagementObject MO)
        {
            return new WMI_Win32_OperatingSystem(MO);
        }
    }

    public class WMI_Win32_UserProfile
    {
        /// <summary>
        /// Keeps only the raw ManagementObject; no properties are copied.
        /// </summary>
        public ManagementObject ManagementObject { get; private set; }

        public WMI_Win32_UserProfile(ManagementObject MO)
        {
            ManagementObject = MO;
        }

        public static List<WMI_Win32_UserProfile> FromWMIManagementCollection(ManagementObjectCollection C)
        {
            return WMI_Collection.ToList(C, MO => new WMI_Win32_UserProfile(MO));
        }
    }

    public class WMI_Win32_Service
    {
        public String Caption;
        public String Description;
        public String DisplayName;
        public String Name;
        public String PathName;
        public int ProcessId;
        public String ServiceType;
        public String StartMode;
        /// <summary>
        /// The account the service runs as; ToString shows it under the label User.
        /// </summary>
        public String StartName;
        public String State;

        public WMI_Win32_Service(ManagementObject MO)
        {
            // Every property is read once here, so later changes on the machine do not show in
            // these fields.
            Caption = WMIHelper.GetMOString(MO, "Caption");
            Description = WMIHelper.GetMOString(MO, "Description");
            DisplayName = WMIHelper.GetMOString(MO, "DisplayName");
            Name = WMIHelper.GetMOString(MO, "Name");
            PathName = WMIHelper.GetMOString(MO, "PathName");
            ProcessId = WMIHelper.GetMOInt(MO, "ProcessId");
            ServiceType = WMIHelper.GetMOString(MO, "ServiceType");
            StartMode = WMIHelper.GetMOString(MO, "StartMode");
            StartName = WMIHelper.GetMOString(MO, "StartName");
            State = WMIHelper.GetMOString(MO, "State");
        }

        public static List<WMI_Win32_Service> FromManagementCollection(ManagementObjectCollection C)
        {
            return WMI_Collection.ToList(C, MO => new WMI_Win32_Service(MO));
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Labels are padded to 12 columns, enough for the 11-letter "Description" and
            // "ServiceType".
            text.AppendLine(string.Format("{0,-12} : {1}", "Name", Name));
            text.AppendLine(string.Format("{0,-12} : {1}", "DisplayName", DisplayName));
            text.AppendLine(string.Format("{0,-12} : {1}", "Description", Description));
            text.AppendLine(string.Format("{0,-12} : {1}", "Path", PathName));
            text.AppendLine(string.Format("{0,-12} : {1}", "User", StartName));
            text.AppendLine(string.Format("{0,-12} : {1}", "StartMode", StartMode));
            text.AppendLine(string.Format("{0,-12} : {1}", "State", State));
            text.AppendLine(string.Format("{0,-12} : {1}", "ProcessId", ProcessId));
            text.AppendLine(string.Format("{0,-12} : {1}", "ServiceType", ServiceType));
            return text.ToString();
        }
    }

    public class WMI_Win32_LogonSession
    {
        public int LogonID;
        /// <summary>
        /// Stays DateTime.MinValue only through the parameterless constructor; the other
        /// constructor overwrites it from StartTime.
        /// </summary>
        public DateTime LogonTime = DateTime.MinValue;
        public WMI_LogonType LogonType;

        /// <summary>
        /// Leaves LogonID 0, LogonTime MinValue and LogonType System_0, the enum's zero value.
        /// </summary>
        public WMI_Win32_LogonSession()
        {
        }

        public WMI_Win32_LogonSession(ManagementObject MO)
        {
            LogonID = WMIHelper.GetMOInt(MO, "LogonId");
            LogonTime = WMIHelper.GetMODateTime(MO, "StartTime");
            // A number with no WMI_LogonType name, such as 1, still casts and prints as its
            // digits.
            LogonType = (WMI_LogonType)WMIHelper.GetMOInt(MO, "LogonType");
        }

        public static List<WMI_Win32_LogonSession> FromWMIManagementCollection(ManagementObjectCollection C)
        {
            return WMI_Collection.ToList(C, MO => new WMI_Win32_LogonSession(MO));
        }
    }

    public class WMI_Win32_MappedLogicalDisk
    {
        public String SessionID;
        /// <summary>
        /// With its colon, e.g. "Z:".
        /// </summary>
        public String DriveLetter;
        public String Location;

        public WMI_Win32_MappedLogicalDisk(ManagementObject MO)
        {
            SessionID = WMIHelper.GetMOString(MO, "SessionID");
            // WMI's Name property holds the drive letter and ProviderName the network path it maps
            // to, e.g. "Z:" and "\\server\share".
            DriveLetter = WMIHelper.GetMOString(MO, "Name");
            Location = WMIHelper.GetMOString(MO, "ProviderName");
        }

        public static List<WMI_Win32_MappedLogicalDisk> FromWMIManagementCollection(ManagementObjectCollection C)
        {
            return WMI_Collection.ToList(C, MO => new WMI_Win32_MappedLogicalDisk(MO));
        }
    }
}
