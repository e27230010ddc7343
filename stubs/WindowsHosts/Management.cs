// Stand-in for System.Management (WMI), which does not run under Mono: each host's WMI instances are the
// [Win32_Xxx] sections of its host file, and its registry (for StdRegProv) the [REG hive\path] sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using WindowsHosts;

namespace System.Management
{
    /// <summary>
    /// WMI classes here read the host's file instead of querying a live machine: a scope takes the
    /// machine name from its path, a searcher returns the matching class sections as objects, and
    /// StdRegProv calls look up REG sections.
    /// </summary>
    public class ManagementException : Exception
    {
        public ManagementException(string Message) : base(Message) { }
    }

    /// <summary>
    /// Credentials and timeout are never read in this stub, while System.Management uses them when
    /// connecting.
    /// </summary>
    public class ConnectionOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class ManagementPath
    {
        public ManagementPath(string Path) { this.Path = Path; }
        public string Path { get; private set; }
    }

    public class ObjectGetOptions { }

    public class ObjectQuery
    {
        public ObjectQuery(string Query) { QueryString = Query; }
        public string QueryString { get; private set; }
    }

    public class ManagementScope
    {
        readonly string machineName;
        List<HostSection> host;

        /// <summary>Path in the form \\machine\namespace.</summary>
        public ManagementScope(string Path, ConnectionOptions Options)
        {
            string rest = Path.TrimStart('\\');
            int slash = rest.IndexOf('\\');
            machineName = slash < 0 ? rest : rest.Substring(0, slash);
        }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            host = HostFiles.Read(machineName);
            if (host == null)
                throw new COMException("The RPC server is unavailable. (" + machineName + ")", unchecked((int)0x800706BA));
            IsConnected = true;
        }

        internal List<HostSection> Sections
        {
            get
            {
                if (!IsConnected)
                    Connect();
                return host;
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object Value) { this.Value = Value; }
        public object Value { get; private set; }
    }

    public class PropertyDataCollection
    {
        readonly HostSection section;
        internal PropertyDataCollection(HostSection Section) { section = Section; }

        public PropertyData this[string Name]
        {
            get
            {
                string[] values = section.GetAll(Name).ToArray();
                if (values.Length == 0)
                    throw new ManagementException("Not found: " + section.Kind + "." + Name);
                // Property values are strings or string arrays here, where WMI gives typed values
                // such as integers and booleans.
                return new PropertyData(values.Length == 1 ? (object)values[0] : values);
            }
        }
    }

    public class ManagementObject
    {
        internal ManagementObject(HostSection Section) { Properties = new PropertyDataCollection(Section); }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string PropertyName]
        {
            get { return Properties[PropertyName].Value; }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;
        internal ManagementObjectCollection(List<ManagementObject> Objects) { objects = Objects; }

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
    }

    public class ManagementObjectSearcher
    {
        readonly ManagementScope scope;
        readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope Scope, ObjectQuery Query)
        {
            scope = Scope;
            query = Query;
        }

        public ManagementObjectCollection Get()
        {
            Wql wql = Wql.Parse(query.QueryString);
            return new ManagementObjectCollection(scope.Sections
                .Where(s => s.Is(wql.ClassName) && wql.Matches(s))
                .Select(s => new ManagementObject(s)).ToList());
        }
    }

    /// <summary>StdRegProv's EnumKey and GetStringValue over the host's [REG] sections.</summary>
    public class ManagementClass
    {
        readonly ManagementScope scope;

        public ManagementClass(ManagementScope Scope, ManagementPath Path, ObjectGetOptions Options)
        {
            // Only StdRegProv can be opened here, while System.Management opens any WMI class.
            if (!String.Equals(Path.Path, "StdRegProv", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Not found: " + Path.Path);
            scope = Scope;
        }

        public object InvokeMethod(string MethodName, object[] Args)
        {
            string key = Hive(Convert.ToUInt32(Args[0])) + "\\" + ((string)Args[1]).Trim('\\');
            List<HostSection> keys = scope.Sections.Where(s => s.Is("REG")).ToList();
            switch (MethodName)
            {
                case "EnumKey":
                    string prefix = key + "\\";
                    string[] subkeys = keys.Where(s => s.Argument.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        .Select(s => s.Argument.Substring(prefix.Length).Split('\\')[0])
                        .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                    Args[2] = subkeys.Length > 0 ? subkeys : null;
                    return (uint)(subkeys.Length > 0 || keys.Any(s => String.Equals(s.Argument, key, StringComparison.OrdinalIgnoreCase)) ? 0 : 2);
                case "GetStringValue":
                    HostSection found = keys.FirstOrDefault(s => String.Equals(s.Argument, key, StringComparison.OrdinalIgnoreCase));
                    Args[3] = found == null ? null : found.Get((string)Args[2]);
                    return (uint)(Args[3] != null ? 0 : 1);
                default:
                    throw new ManagementException("Invalid method " + MethodName);
            }
        }

        /// <summary>
        /// Only HKLM and HKU are known here; other hives that StdRegProv supports, such as HKCU,
        /// throw instead.
        /// </summary>
        static string Hive(uint Hive)
        {
            switch (Hive)
            {
                case 0x80000002: return "HKLM";
                case 0x80000003: return "HKU";
                default: throw new ManagementException("Invalid parameter: hive " + Hive.ToString("X"));
            }
        }
    }

    /// <summary>DMTF datetimes: yyyyMMddHHmmss.ffffff followed by the UTC offset in minutes, e.g. +060.</summary>
    public static class ManagementDateTimeConverter
    {
        public static DateTime ToDateTime(string DmtfDate)
        {
            DateTime local;
            int offset;
            if (DmtfDate == null || DmtfDate.Length != 25
                || !DateTime.TryParseExact(DmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture, DateTimeStyles.None, out local)
                || !int.TryParse(DmtfDate.Substring(21), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset))
                throw new ArgumentOutOfRangeException("DmtfDate", DmtfDate, "Not a DMTF datetime.");
            return DateTime.SpecifyKind(local.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }

        public static string ToDmtfDateTime(DateTime Date)
        {
            int offset = Date.Kind == DateTimeKind.Utc ? 0 : (int)TimeZoneInfo.Local.GetUtcOffset(Date).TotalMinutes;
            return Date.ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture) + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("000");
        }
    }
}
