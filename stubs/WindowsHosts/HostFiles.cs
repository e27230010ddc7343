// Stand-in: the host-file reader shared by every stand-in in this library. Each Windows host (workstation or
// domain controller) is one text file in the folder named by STANDIN_HOSTS; see README.md for the format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace WindowsHosts
{
    /// <summary>One <c>[KIND argument]</c> section of a host file and its <c>name=value</c> lines.</summary>
    internal class HostSection
    {
        public string Kind;
        public string Argument;
        public List<KeyValuePair<string, string>> Values = new List<KeyValuePair<string, string>>();

        public IEnumerable<string> GetAll(string Name)
        {
            return Values.Where(v => String.Equals(v.Key, Name, StringComparison.OrdinalIgnoreCase)).Select(v => v.Value);
        }

        /// <summary>The first value of that name, or null.</summary>
        public string Get(string Name)
        {
            return GetAll(Name).FirstOrDefault();
        }

        public bool Is(string AKind)
        {
            return String.Equals(Kind, AKind, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal static class HostFiles
    {
        public static string Folder
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? String.Empty; }
        }

        /// <summary>
        /// Loopback addresses, localhost and this machine's own name give "localhost"; an IP address is kept
        /// whole; any other name gives its first DNS label, lower-case.
        /// </summary>
        public static string HostName(string MachineName)
        {
            string name = (MachineName ?? String.Empty).Trim().TrimStart('\\').ToLowerInvariant();
            IPAddress ip;
            if (IPAddress.TryParse(name, out ip))
                return IPAddress.IsLoopback(ip) ? "localhost" : ip.ToString();
            string label = name.Split('.')[0];
            if (label == "localhost" || label == String.Empty
                || label == Environment.MachineName.ToLowerInvariant()
                || label == Dns.GetHostName().Split('.')[0].ToLowerInvariant())
                return "localhost";
            return label;
        }

        /// <summary>The host's sections, or null when it has no file (the host cannot be reached).</summary>
        public static List<HostSection> Read(string MachineName)
        {
            string host = HostName(MachineName);
            string path = PathOf(host);
            if (!File.Exists(path))
                return null;

            List<HostSection> sections = new List<HostSection>();
            HostSection current = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string header = line.Substring(1, line.Length - 2).Trim();
                    int space = header.IndexOf(' ');
                    current = new HostSection
                    {
                        Kind = space < 0 ? header : header.Substring(0, space),
                        Argument = space < 0 ? String.Empty : header.Substring(space + 1).Trim()
                    };
                    sections.Add(current);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (current == null || equals <= 0)
                    throw new InvalidDataException(String.Format("{0}: line '{1}' is not in a section or has no '='.", path, line));
                current.Values.Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), Unescape(line.Substring(equals + 1).Trim())));
            }
            return sections;
        }

        /// <summary>Every host that has a file, by file name.</summary>
        public static IEnumerable<string> AllHosts()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            return Directory.GetFiles(Folder, "*.txt").Select(f => Path.GetFileNameWithoutExtension(f).ToLowerInvariant()).OrderBy(h => h);
        }

        static string PathOf(string Host)
        {
            return Path.Combine(Folder, Host + ".txt");
        }

        static string Unescape(string Value)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Value.Length; i++)
            {
                char c = Value[i];
                if (c == '\\' && i + 1 < Value.Length)
                {
                    char next = Value[i + 1];
                    string replacement = next == 'n' ? "\n" : next == 'r' ? "\r" : next == 't' ? "\t" : next == '\\' ? "\\" : null;
                    if (replacement != null)
                    {
                        sb.Append(replacement);
                        i++;
                        continue;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
