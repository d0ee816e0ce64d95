// Stand-in for the processor's SIMPL+ runtime: the TCP client a module declares, on .NET's
// sockets. Status 1 waiting, 2 connected, 3 connect failed, 4 broken by the far end, 5 broken
// locally. With reconnect on, a failed or dropped link is tried again each second until it is
// disconnected.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Crestron.Logos.SplusLibrary;

namespace Crestron.Logos.SplusObjects
{
    public class SocketEventInfo
    {
        public readonly int SocketStatus;
        public SocketEventInfo(int status) => SocketStatus = status;
    }

    public class SocketHandlerWrapper : InputChangeHandlerWrapper
    {
        public SocketHandlerWrapper(Func<object, object> handler, bool option) : base(handler, option) {}
    }

    public static class InitialParametersClass
    {
        public delegate string ResolveHostNameFunctionDelegate(string hostName);
        public static ResolveHostNameFunctionDelegate ResolveHostName;
    }

    public class SocketInfo
    {
        public SocketInfo(int sockets, SplusObject owner) {}
        public string ResolveHostName(string hostName) => Dns.GetHostAddresses(hostName)[0].ToString();
    }

    public class SplusTcpClient
    {
        public readonly CrestronString SocketRxBuf;
        public readonly List<SocketHandlerWrapper> OnSocketStatus = new(), OnSocketReceive = new();
        volatile object session;
        volatile Socket socket;

        public SplusTcpClient(int bufferSize, SplusObject owner) =>
            SocketRxBuf = new CrestronString(CrestronStringEncoding.eEncodingASCII, bufferSize, owner);

        void Raise(List<SocketHandlerWrapper> handlers, int status)
        {
            foreach (var handler in handlers)
                handler.Handler(new SocketEventInfo(status));
        }

        internal int Connect(string address, int port, bool reconnect)
        {
            if (session != null)
                return -1;
            var current = session = new object();
            new Thread(() => Run(current, address, port, reconnect)) { IsBackground = true }.Start();
            return 0;
        }

        // One connection at a time, for as long as this session is the current one.
        void Run(object current, string address, int port, bool reconnect)
        {
            // This stub reports only statuses 1 to 5, and it resolves the host name inside the
            // connect attempt, so a lookup that fails shows as 3. The SIMPL+ runtime also reports
            // DNS lookup states 6 to 8, with 7 for a failed lookup.
            while (session == current)
            {
                Raise(OnSocketStatus, 1);
                using var link = new Socket(SocketType.Stream, ProtocolType.Tcp);
                var linked = false;
                try
                {
                    link.Connect(InitialParametersClass.ResolveHostName?.Invoke(address) ?? address, port);
                    socket = link;
                    linked = true;
                    if (session != current)
                        return;
                    Raise(OnSocketStatus, 2);
                    var buffer = new byte[SocketRxBuf.MaxLength];
                    for (int count; (count = link.Receive(buffer)) > 0;)
                    {
                        SocketRxBuf.UpdateValue(SocketRxBuf.Value + Encoding.Latin1.GetString(buffer, 0, count));
                        Raise(OnSocketReceive, 2);
                    }
                }
                catch (Exception e) when (e is SocketException or ObjectDisposedException) {}
                if (session != current)
                    return;
                socket = null;
                Raise(OnSocketStatus, linked ? 4 : 3);
                if (!reconnect)
                {
                    session = null;
                    return;
                }
                Thread.Sleep(1000);
            }
        }

        internal int Disconnect()
        {
            if (session == null)
                return -1;
            session = null;
            socket?.Close();
            socket = null;
            Raise(OnSocketStatus, 5);
            return 0;
        }

        internal int Send(string data) => socket?.Send(Encoding.Latin1.GetBytes(data)) ?? -1;
    }
}
