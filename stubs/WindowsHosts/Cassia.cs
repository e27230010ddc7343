// Stand-in for the Cassia library's Terminal Services side (wtsapi32), which is not served and does not run
// under Mono: a host's sessions are the [TS] sections of its host file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Cassia.Impl;
using WindowsHosts;

namespace Cassia
{
    public enum ConnectionState { Active, Connected, ConnectQuery, Shadowing, Disconnected, Idle, Listening, Reset, Down, Initializing }

    public interface ITerminalServicesManager
    {
        ITerminalServicesSession CurrentSession { get; }
        IList<ITerminalServicesSession> GetSessions(string serverName);
        IList<ITerminalServicesSession> GetSessions();
        ITerminalServer GetRemoteServer(string serverName);
        ITerminalServer GetLocalServer();
        IList<ITerminalServer> GetServers(string domainName);
    }

    /// <summary>
    /// Cassia's ITerminalServer also has Close, IsOpen and ServerName, but this stub's interface
    /// offers only Open and GetSessions.
    /// </summary>
    public interface ITerminalServer : IDisposable
    {
        void Open();
        IList<ITerminalServicesSession> GetSessions();
    }

    /// <summary>
    /// Cassia's session interface also has actions such as Logoff and Disconnect, which this stub
    /// does not offer.
    /// </summary>
    public interface ITerminalServicesSession
    {
        int SessionId { get; }
        string UserName { get; }
        string DomainName { get; }
        string ClientName { get; }
        IPAddress ClientIPAddress { get; }
        ConnectionState ConnectionState { get; }
        DateTime? LoginTime { get; }
    }
}

namespace Cassia.Impl
{
    public interface ITerminalServerHandle
    {
        string ServerName { get; }
    }

    public class LocalServerHandle : ITerminalServerHandle
    {
        public string ServerName { get { return "localhost"; } }
    }

    public class RemoteServerHandle : ITerminalServerHandle
    {
        public RemoteServerHandle(string ServerName) { this.ServerName = ServerName; }
        public string ServerName { get; private set; }
    }

    public class TerminalServer : ITerminalServer
    {
        readonly ITerminalServerHandle handle;
        List<HostSection> host;

        public TerminalServer(ITerminalServerHandle Handle) { handle = Handle; }

        public void Open()
        {
            host = HostFiles.Read(handle.ServerName);
            if (host == null)
                throw new System.ComponentModel.Win32Exception("The RPC server is unavailable. (" + handle.ServerName + ")");
        }

        public IList<ITerminalServicesSession> GetSessions()
        {
            if (host == null)
                throw new InvalidOperationException("Server is not open.");
            return host.Where(s => s.Is("TS")).Select(s => (ITerminalServicesSession)new TerminalServicesSession(s)).ToList();
        }

        internal string ServerName { get { return handle.ServerName; } }

        public void Dispose() { host = null; }
    }

    public class TerminalServicesSession : ITerminalServicesSession
    {
        readonly HostSection section;

        /// <summary>The session with that id on the server, read from its host file.</summary>
        public TerminalServicesSession(ITerminalServer Server, int SessionId)
        {
            List<HostSection> host = HostFiles.Read(((TerminalServer)Server).ServerName) ?? new List<HostSection>();
            section = host.FirstOrDefault(s => s.Is("TS") && s.Get("SessionId") == SessionId.ToString()) ?? new HostSection { Kind = "TS" };
            this.SessionId = SessionId;
        }

        internal TerminalServicesSession(HostSection Section)
        {
            section = Section;
            SessionId = int.Parse(Section.Get("SessionId") ?? "0", CultureInfo.InvariantCulture);
        }

        public int SessionId { get; private set; }
        public string UserName { get { return section.Get("UserName") ?? String.Empty; } }
        public string DomainName { get { return section.Get("DomainName") ?? String.Empty; } }
        public string ClientName { get { return section.Get("ClientName") ?? String.Empty; } }

        public IPAddress ClientIPAddress
        {
            get { return section.Get("ClientIPAddress") == null ? null : IPAddress.Parse(section.Get("ClientIPAddress")); }
        }

        public ConnectionState ConnectionState
        {
            // When a section has no ConnectionState value, the stub reports Active, whereas Cassia
            // asks the server for the session's actual state.
            get { return section.Get("ConnectionState") == null ? ConnectionState.Active : (ConnectionState)Enum.Parse(typeof(ConnectionState), section.Get("ConnectionState"), true); }
        }

        public DateTime? LoginTime
        {
            get { return section.Get("LoginTime") == null ? (DateTime?)null : DateTime.Parse(section.Get("LoginTime"), CultureInfo.InvariantCulture); }
        }
    }

    public struct WTS_SERVER_INFO
    {
        public string ServerName;
    }

    public static class NativeMethodsHelper
    {
        /// <summary>Hosts with Terminal Services sessions whose Win32_ComputerSystem Domain is that domain.</summary>
        public static IList<WTS_SERVER_INFO> EnumerateServers(string DomainName)
        {
            return HostFiles.AllHosts().Where(h =>
            {
                List<HostSection> host = HostFiles.Read(h);
                return host.Any(s => s.Is("TS")) && host.Any(s => s.Is("Win32_ComputerSystem") && String.Equals(s.Get("Domain"), DomainName, StringComparison.OrdinalIgnoreCase));
            }).Select(h => new WTS_SERVER_INFO { ServerName = h }).ToList();
        }
    }
}
