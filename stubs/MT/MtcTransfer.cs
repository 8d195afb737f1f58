// Stand-in for the host program's link to a device (MT_vc.MtcTransfer, MtcIO, MtcUDP, RtuData,
// RsFrame, ConnState, Log): the host program and the device can't be had (see README.md). Requests
// go to a DeviceImage in memory; nothing is sent over a network.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace MT_vc
{
    /// <summary>How the host is linked to the device (STATE_*), and the link's state.</summary>
    public enum ConnState
    {
        DISCONNECTED = 0,
        STATE_UDP,
        STATE_TCP,
        STATE_COM,
        ACTIVE,
        CONNECTED
    }

    /// <summary>One request to the device and its answer.</summary>
    public class RtuData
    {
        public ushort Addr;
        /// <summary>Count of bits or registers to read; the value to write for spaces 5 and 6.</summary>
        public ushort Num;
        /// <summary>1 coils, 2 binary inputs, 3 holding registers, 4 input registers, 5 write coil, 6 write register.</summary>
        public byte Space;
        public byte[] Data;
        /// <summary>The space that the answer is for.</summary>
        public byte Ans0;
        /// <summary>The byte count of the answer's data.</summary>
        public byte Ans1;
    }

    /// <summary>Fixed frames of the device's service protocol.</summary>
    public static class RsFrame
    {
        /// <summary>Opens a service session; the device answers ActResponse.</summary>
        public static readonly byte[] ActRequest = Encoding.ASCII.GetBytes("#ACT?\r");
        public static readonly byte[] ActResponse = Encoding.ASCII.GetBytes("#ACT!\r");
    }

    /// <summary>The host's log.</summary>
    public static class Log
    {
        public static void Error(string message)
        {
            Trace.WriteLine("ERROR: " + message);
        }
    }

    /// <summary>A channel to the device.</summary>
    public class MtcIO
    {
        private bool open;

        public bool IsOpen
        {
            get { return open; }
        }

        public void Open()
        {
            open = true;
        }

        public void Close()
        {
            open = false;
        }

        /// <summary>A serial channel tries its baud rates until request is answered by response; this channel has none.</summary>
        public void TestBaudRate(byte[] request, byte[] response)
        {
        }

        /// <summary>A serial channel drops what it has received and not read; this channel keeps nothing.</summary>
        public void ClearInputBuffer()
        {
        }
    }

    /// <summary>The UDP channel, with the addresses of this machine.</summary>
    public class MtcUDP : MtcIO
    {
        private readonly List<UnicastIPAddressInformation> localAddresses = new List<UnicastIPAddressInformation>();

        /// <summary>Reads this machine's IPv4 addresses (again, when refresh is set).</summary>
        public void GetIPList(bool refresh)
        {
            if (localAddresses.Count > 0 && !refresh)
                return;
            localAddresses.Clear();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        localAddresses.Add(address);
        }

        /// <summary>The local address that reaches target: loopback for loopback, else one in its subnet.</summary>
        public IPAddress ComputeIP(IPAddress target)
        {
            if (IPAddress.IsLoopback(target))
                return IPAddress.Loopback;
            byte[] t = target.GetAddressBytes();
            foreach (UnicastIPAddressInformation local in localAddresses)
            {
                if (local.IPv4Mask == null)
                    continue;
                byte[] a = local.Address.GetAddressBytes(), m = local.IPv4Mask.GetAddressBytes();
                bool same = true;
                for (int i = 0; i < 4; i++)
                    same &= (a[i] & m[i]) == (t[i] & m[i]);
                if (same)
                    return local.Address;
            }
            throw new SocketException((int)SocketError.NetworkUnreachable);
        }
    }

    /// <summary>Frames queued for the device's GPRS link.</summary>
    public class MtcData
    {
        public ArrayList gprs = new ArrayList();
    }

    /// <summary>The host's transfer of requests to the device.</summary>
    public class MtcTransfer
    {
        public IPEndPoint HostEndPoint = new IPEndPoint(IPAddress.Any, 7110);
        public IPAddress LocalIP;
        public MtcData data = new MtcData();
        /// <summary>The serial channel; the stand-in host links by UDP only.</summary>
        public MtcIO comm;
        /// <summary>The open channel (the host's Udp).</summary>
        public MtcIO Link;
        public DeviceImage Device;

        /// <summary>The device's address, from its configuration (TARGET_IP).</summary>
        public static IPAddress GetTargetIP(XmlNode configuration)
        {
            return IPAddress.Parse(configuration.SelectSingleNode("//TARGET_IP").InnerText.Trim());
        }

        /// <summary>Points HostEndPoint at the device that the configuration names.</summary>
        public void ComputeIP(XmlNode configuration)
        {
            HostEndPoint = new IPEndPoint(GetTargetIP(configuration), HostEndPoint.Port);
        }

        private bool Online
        {
            get { return Link != null && Link.IsOpen && Device != null; }
        }

        /// <summary>Sends a service frame; the answer, or null without one.</summary>
        public byte[] SendData(byte[] frame, bool waitForAnswer)
        {
            if (!Online)
                return null;
            byte[] answer = Device.Answer(frame);
            return waitForAnswer ? answer : new byte[0];
        }

        /// <summary>One request; false when the device can't be reached or refuses it.</summary>
        public virtual bool ReadRtu(RtuData request)
        {
            return Online && Device.Execute(request);
        }

        /// <summary>A batch: false when the device can't be reached; a refused request keeps no Data.</summary>
        public bool ReadRtu(RtuData[] requests)
        {
            if (!Online)
                return false;
            foreach (RtuData request in requests)
                if (!ReadRtu(request))
                    request.Data = null;
            return true;
        }
    }
}
