/*
 * Tests secure device addresses, association templates, secure tunnels, the endpoint built from a
 * tunnel, tunnel listeners and quality of service measurement. Tunnels come from the Tunnel
 * helper, which waits for the async op and fails the test if it did not succeed. State change
 * handlers and listener callbacks fill shared lists while the test polls them with Wait.Until, so
 * those lists are locked on both sides. Native memory handed to quality of service calls is pinned
 * for the call and released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityEngine.XboxOne;
using Xunit;

namespace Multiplayer.Tests
{
    /// <summary>
    /// Tunnels to this device reach every listener of their template, so these tests run one at
    /// a time in this class.
    /// </summary>
    public class NetworkingTests
    {
        static SecureTunnel Tunnel(string template, SecureDeviceAddress target)
        {
            GetObjectAsyncOp<SecureTunnel> op = Wait.For(NetworkingManager.CreateSecureTunnelAsync(template, target));
            Assert.True(op.Success);
            return op.Result;
        }

        [Fact]
        public void AddressesAndTemplates()
        {
            // The default constructor gives this device's own address.
            SecureDeviceAddress local = new SecureDeviceAddress();
            Assert.True(local.IsLocal && local.IsValid);
            // ToString gives base64 text that parses back to an equal, local address; re-encoding
            // the decoded bytes gives the same text, so the text is canonical.
            string text = local.ToString();
            SecureDeviceAddress parsed = new SecureDeviceAddress(text);
            Assert.True(parsed.IsValid);
            Assert.True(parsed.IsLocal);
            Assert.True(parsed == local);
            Assert.Equal(text, parsed.ToString());
            Assert.Equal(Convert.ToBase64String(Convert.FromBase64String(text)), text);

            // A dedicated server address comes from a host name and is not local; CompareTo must
            // be antisymmetric.
            SecureDeviceAddress server = SecureDeviceAddress.CreateDedicatedServerAddress("server.game.test");
            Assert.False(server.IsLocal);
            Assert.NotEqual(0, server.CompareTo(local));
            Assert.Equal(-server.CompareTo(local), local.CompareTo(server));
            // Host names that differ in one non-ASCII letter must not compare equal.
            Assert.NotEqual(0, SecureDeviceAddress.CreateDedicatedServerAddress("münchen.game.test").CompareTo(SecureDeviceAddress.CreateDedicatedServerAddress("mönchen.game.test")));
            // Text that is not base64 gives an invalid address whose hash code is 0.
            Assert.True(new SecureDeviceAddress("not base64!").IsInvalid);
            Assert.Equal(0, new SecureDeviceAddress("not base64!").GetHashCode());
            // SetNativePtr swaps the underlying address, so the properties follow the server's
            // pointer.
            SecureDeviceAddress moved = new SecureDeviceAddress();
            moved.SetNativePtr(server.GetNativePtr());
            Assert.False(moved.IsLocal);
            // Well-formed base64 that does not decode to an address is still invalid.
            Assert.True(new SecureDeviceAddress(Convert.ToBase64String(new byte[] { 9, 1, 2 })).IsInvalid);

            SecureDeviceAssociationTemplateList templates = SecureDeviceAssociationTemplate.Templates;
            // Two templates: PeerTraffic allows both initiating and accepting and has no session
            // requirement, while ServerTraffic accepts TCP game traffic on ports 30000 to 30010.
            Assert.Equal(2u, templates.Length);
            SecureDeviceAssociationTemplate peer = SecureDeviceAssociationTemplate.GetTemplateByName("PeerTraffic");
            Assert.Equal("PeerTraffic", peer.Name);
            Assert.Equal(SecureDeviceAssociationUsage.InitiateFromMicrosoftConsole | SecureDeviceAssociationUsage.AcceptOnMicrosoftConsole, peer.AllowedUsages);
            Assert.Equal(MultiplayerSessionRequirement.None, peer.GetMultiplayerSessionRequirement);
            SecureDeviceSocketDescription acceptor = SecureDeviceAssociationTemplate.GetTemplateByName("ServerTraffic").AcceptorSocketDescription;
            Assert.Equal("GameServer", acceptor.Name);
            Assert.Equal(SecureIpProtocol.Tcp, acceptor.IpProtocol);
            Assert.Equal(30000u, acceptor.BoundPortRangeLower);
            Assert.Equal(30010u, acceptor.BoundPortRangeUpper);
            Assert.Equal(SecureDeviceSocketUsage.Accept | SecureDeviceSocketUsage.SendGameData | SecureDeviceSocketUsage.ReceiveGameData, acceptor.AllowedUsages);
            Assert.Null(SecureDeviceAssociationTemplate.GetTemplateByName("NoSuchTemplate"));
        }

        [Fact]
        public void TunnelToAServerBecomesReadyAndIsDestroyed()
        {
            NetworkingManager.Create();
            SecureDeviceAddress server = SecureDeviceAddress.CreateDedicatedServerAddress("münchen.game.test");
            List<SecureTunnelState> states = new List<SecureTunnelState>();
            SecureTunnel tunnel = Tunnel("ServerTraffic", server);
            // Locked because the handler fills the list while the test thread reads it.
            tunnel.OnStateChanged += (t, oldState, newState) => { lock (states) states.Add(newState); };
            Wait.Until(() => tunnel.State == SecureTunnelState.Ready);
            Assert.Equal("münchen.game.test", tunnel.RemoteHostName.RawName);
            Assert.Equal(HostNameType.Ipv6, tunnel.LocalHostName.Type);
            // Both ports are 30000, the lower bound of the ServerTraffic acceptor range.
            Assert.Equal("30000", tunnel.LocalPort);
            Assert.Equal("30000", tunnel.RemotePort);
            Assert.True(tunnel.RemoteSecureDeviceAddress == server);

            // Serializing the endpoint, building another from those bytes and serializing again
            // gives the same SocketAddress.
            XboxOneEndPoint endPoint = XboxOneEndPoint.Create(tunnel);
            System.Net.SocketAddress serialized = endPoint.Serialize();
            Assert.Equal(serialized, endPoint.Create(serialized).Serialize());
            Assert.Equal(23, Marshal.ReadInt16(tunnel.GetRemoteSocketAddressBytes()));

            // Once the op completes the state is Destroyed; the handler sees DestroyingLocal and
            // ends on Destroyed, and destroying a second time fails.
            Assert.True(Wait.For(tunnel.DestroyAsync()).Success);
            Assert.Equal(SecureTunnelState.Destroyed, tunnel.State);
            Wait.Until(() => { lock (states) return states.Count > 0 && states[states.Count - 1] == SecureTunnelState.Destroyed; });
            Assert.Contains(SecureTunnelState.DestroyingLocal, states);
            Assert.False(Wait.For(tunnel.DestroyAsync()).Success);
        }

        [Fact]
        public void UnknownTemplateAndInvalidAddressFail()
        {
            Assert.False(Wait.For(NetworkingManager.CreateSecureTunnelAsync("NoSuchTemplate", new SecureDeviceAddress())).Success);
            // Both an unknown template and an address that does not parse make tunnel creation
            // fail.
            Assert.False(Wait.For(NetworkingManager.CreateSecureTunnelAsync("PeerTraffic", new SecureDeviceAddress("AAAA"))).Success);
        }

        [Fact]
        public void EndPointRefusesForeignAddresses()
        {
            XboxOneEndPoint endPoint = XboxOneEndPoint.Create(Tunnel("PeerTraffic", SecureDeviceAddress.CreateDedicatedServerAddress("peer.game.test")));
            // Socket addresses of other families are rejected, and so is a tunnel object with no
            // native tunnel behind it.
            Assert.Throws<ArgumentException>(() => endPoint.Create(new System.Net.SocketAddress(System.Net.Sockets.AddressFamily.InterNetwork, 14)));
            Assert.Throws<ArgumentException>(() => endPoint.Create(new System.Net.SocketAddress(System.Net.Sockets.AddressFamily.Unspecified, 15)));
            Assert.Throws<ArgumentException>(() => XboxOneEndPoint.Create(new SecureTunnel()));
            System.Net.SocketAddress unsigned = endPoint.Serialize();
            // A serialized address with byte 3 cleared is refused even though its family is right.
            unsigned[3] = 0;
            Assert.Throws<ArgumentException>(() => endPoint.Create(unsigned));
        }

        [Fact]
        public void ListenersGetTheIncomingTunnelAndADisposedTunnelHearsNothing()
        {
            // Two listeners on the same template, and each is handed a tunnel when this device
            // opens a tunnel to itself.
            SecureTunnelListener listener = new SecureTunnelListener("PeerTraffic");
            SecureTunnelListener second = new SecureTunnelListener("PeerTraffic");
            SecureTunnel incoming = null, alsoIncoming = null;
            listener.OnIncomingSecureTunnel += (hr, l, tunnel) => incoming = tunnel;
            second.OnIncomingSecureTunnel += (hr, l, tunnel) => alsoIncoming = tunnel;
            SecureTunnel outgoing = Tunnel("PeerTraffic", new SecureDeviceAddress());
            Wait.Until(() => incoming != null && incoming.State == SecureTunnelState.Ready && alsoIncoming != null);
            Assert.True(incoming.RemoteSecureDeviceAddress.IsLocal);
            Assert.Equal("3074", incoming.LocalPort);
            listener.Dispose();
            second.Dispose();

            SecureTunnel server = Tunnel("ServerTraffic", SecureDeviceAddress.CreateDedicatedServerAddress("other.game.test"));
            Wait.Until(() => server.State == SecureTunnelState.Ready);
            incoming.Dispose();
            // A second wrapper over the server's native tunnel receives that tunnel's state
            // changes.
            SecureTunnel watcher = new SecureTunnel(server.GetNativePtr());
            List<SecureTunnelState> heard = new List<SecureTunnelState>();
            watcher.OnStateChanged += (t, oldState, newState) => { lock (heard) heard.Add(newState); };
            Assert.True(Wait.For(outgoing.DestroyAsync()).Success);
            Assert.True(Wait.For(server.DestroyAsync()).Success);
            // Only the server's two transitions appear; destroying the outgoing tunnel, whose
            // incoming peer was disposed, adds nothing.
            lock (heard)
            {
                Assert.Equal(new[] { SecureTunnelState.DestroyingLocal, SecureTunnelState.Destroyed }, heard);
            }
        }

        [Fact]
        public void QualityOfServiceMeasuresKnownAddresses()
        {
            QualityOfService.ConfigureQualityOfService(4, false, false);
            // The five UTF-16 characters of "hello" make up the 10-byte payload.
            IntPtr payload = Marshal.StringToHGlobalUni("hello");
            QualityOfService.PublishPrivatePayload(payload, 10);
            Marshal.FreeHGlobal(payload);

            SecureDeviceAddress local = new SecureDeviceAddress();
            SecureDeviceAddress unknown = SecureDeviceAddress.CreateDedicatedServerAddress("nobody.game.test");
            // Pinned so that the addresses stay fixed during the native call.
            GCHandle addresses = GCHandle.Alloc(new[] { local.GetNativePtr(), unknown.GetNativePtr() }, GCHandleType.Pinned);
            GCHandle metrics = GCHandle.Alloc(new[] { (int)QualityOfServiceMetric.LatencyAverage, (int)QualityOfServiceMetric.PrivatePayload, (int)QualityOfServiceMetric.BandwidthDown, (int)QualityOfServiceMetric.LatencyMinimum, (int)QualityOfServiceMetric.LatencyMaximum }, GCHandleType.Pinned);
            MeasureQualityOfServiceResult result;
            try
            {
                result = Wait.For(QualityOfService.MeasureQualityOfServiceAsync(addresses.AddrOfPinnedObject(), 2, metrics.AddrOfPinnedObject(), 5, 1000, 4, null)).Result;
            }
            finally
            {
                addresses.Free();
                metrics.Free();
            }
            // Two addresses times five metrics give 10 measurements.
            Assert.Equal(10u, result.Measurements.Length);

            QualityOfServiceMeasurement latency = result.GetMeasurement(local.GetNativePtr(), QualityOfServiceMetric.LatencyAverage);
            Assert.Equal(QualityOfServiceMeasurementStatus.Success, latency.Status);
            Assert.Equal(PropertyType.TimeSpan, latency.MetricValue.Type);
            Assert.True(latency.MetricValue.GetTimeSpan() > TimeSpan.Zero);
            // The average latency must lie between the measured minimum and maximum.
            Assert.InRange(latency.MetricValue.GetTimeSpan(), result.GetMeasurement(local.GetNativePtr(), QualityOfServiceMetric.LatencyMinimum).MetricValue.GetTimeSpan(),
                result.GetMeasurement(local.GetNativePtr(), QualityOfServiceMetric.LatencyMaximum).MetricValue.GetTimeSpan());
            QualityOfServiceMeasurement published = result.GetMeasurement(local.GetNativePtr(), QualityOfServiceMetric.PrivatePayload);
            Assert.Equal(PropertyType.String, published.MetricValue.Type);
            // The local device reads back the published payload as a string.
            Assert.Equal("hello", published.MetricValue.GetString());
            QualityOfServiceMeasurement bandwidth = result.GetMeasurement(local.GetNativePtr(), QualityOfServiceMetric.BandwidthDown);
            Assert.Equal(PropertyType.UInt32, bandwidth.MetricValue.Type);
            Assert.True(bandwidth.MetricValue.IsNumericScalar && bandwidth.MetricValue.GetUInt32() > 0);
            // Reading the same value as UInt16 and casting it to char must match GetChar16.
            Assert.Equal((char)bandwidth.MetricValue.GetUInt16(), bandwidth.MetricValue.GetChar16());

            QualityOfServiceMeasurementList unreachable = result.GetMeasurementsForDevice(unknown.GetNativePtr());
            // The unknown server yields one HostUnreachable measurement per metric, five in all.
            Assert.Equal(5u, unreachable.Length);
            for (int i = 0; i < unreachable.Length; i++)
            {
                Assert.Equal(QualityOfServiceMeasurementStatus.HostUnreachable, unreachable[i].Status);
            }
            // PrivatePayload is measured once per address, 2 in all.
            Assert.Equal(2u, result.GetMeasurementsForMetric(QualityOfServiceMetric.PrivatePayload).Length);
            // Removes the payload published above.
            QualityOfService.ClearPrivatePayload();
        }
    }
}
