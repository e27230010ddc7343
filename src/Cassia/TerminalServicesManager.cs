using System.Collections.Generic;
using Cassia.Impl;

namespace Cassia
{
    /// <summary>
    /// Represents the manager object for the Terminal Services.
    /// </summary>
    public class TerminalServicesManager
        : ITerminalServicesManager
    {
        /// <summary>
        /// Gets an object for querying information about the current Terminal Services session.
        /// </summary>
        /// <value>The current session.</value>
        public ITerminalServicesSession CurrentSession
        {
            // A fresh local server object is built on every read, and it is never opened or
            // disposed here; the session id comes from the process running this code.
            get { return new TerminalServicesSession(GetLocalServer(), System.Diagnostics.Process.GetCurrentProcess().SessionId); }
        }
        /// <summary>
        /// Gets all the terminal services sessions on the specified server.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>List of Terminal Services sessions.</returns>
        public IList<ITerminalServicesSession> GetSessions(string serverName)
        {
            // The server is disposed when the block ends, so the caller only keeps the returned
            // session list, not an open connection.
            using (var server = GetRemoteServer(serverName))
            {
                server.Open();
                return server.GetSessions();
            }
        }

        /// <summary>
        /// Gets all the terminal services sessions on the local server.
        /// </summary>
        /// <returns>List of Terminal Services sessions.</returns>
        public IList<ITerminalServicesSession> GetSessions()
        {
            // Same as the remote overload, but against the local handle; the server is opened,
            // read once and closed.
            using (var server = GetLocalServer())
            {
                server.Open();
                return server.GetSessions();
            }
        }

        /// <summary>
        /// Gets an object that represents the terminal server with the specified name.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>Instance of a terminal server object.</returns>
        public ITerminalServer GetRemoteServer(string serverName)
        {
            // Nothing is opened here, so the caller must call Open before querying and dispose the
            // server afterwards.
            return new TerminalServer(new RemoteServerHandle(serverName));
        }

        /// <summary>
        /// Gets an object that represents the local terminal server.
        /// </summary>
        /// <returns>Instance of a local terminal server object.</returns>
        public ITerminalServer GetLocalServer()
        {
            return new TerminalServer(new LocalServerHandle());
        }

        /// <summary>
        /// Gets all terminal servers within a Windows network domain.
        /// </summary>
        public IList<ITerminalServer> GetServers(string domainName)
        {
            var serverList = new List<ITerminalServer>();
            // Each enumerated server gets its own remote handle, and none of them is opened; an
            // empty domain result gives an empty list, not null.
            foreach (var serverInfo in NativeMethodsHelper.EnumerateServers(domainName))
                serverList.Add(new TerminalServer(new RemoteServerHandle(serverInfo.ServerName)));
            return serverList;
        }
    }
}
