/*
 * Exercises the base-station layer: purging and overrun holding of outgoing packets, handshakes
 * that hand their reply to the waiting caller, and the manager's status notifications. Each test
 * gets a BaseStationStandIn from the factory delegate passed to WordpadDeviceManager, queues
 * packets with OnOutDataPacket, and counts what Pump sends. Sent keeps the bytes of each sent
 * packet, with the opcode at index 1 and the tag written by Packet at index 2. Deliver passes
 * received packets on and returns how many it passed, so a zero shows a packet was consumed
 * elsewhere.
 */
using System.Collections.Generic;
using System.Linq;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface.Wordpad2;
using MILATOR.Stubs.BaseStation;
using Xunit;

namespace MILATOR.Tests.Wordpad
{
    public class WordpadDeviceTests
    {
        /// <summary>
        /// Flattens each notification into "old&gt;new wasAvailable&gt;isAvailable", so a test can
        /// compare the whole sequence of changes with one string array.
        /// </summary>
        class Listener : IWordpadStatusListener
        {
            public readonly List<string> Changes = new List<string>();

            public void OnWordpadStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus, bool wasAvailable, bool isAvailable)
            {
                Changes.Add(oldStatus + ">" + newStatus + " " + wasAvailable + ">" + isAvailable);
            }
        }

        /// <summary>
        /// The factory lambda fills the local, so the returned station is non-null because the
        /// manager invokes the factory while it is constructed; the availability test confirms it
        /// is the manager's Device.
        /// </summary>
        static BaseStationStandIn NewStation(out WordpadDeviceManager manager)
        {
            BaseStationStandIn station = null;
            manager = new WordpadDeviceManager(m => station = new BaseStationStandIn(m));
            return station;
        }

        /// <summary>
        /// Overwrites byte 2 of a fresh packet with a tag; the tests read it back from Sent to tell
        /// otherwise identical packets apart.
        /// </summary>
        static DataPacket Packet(byte opcode, byte field)
        {
            byte[] data = Wp2Protocol.NewPacket(opcode);
            data[2] = field;
            return new DataPacket(data, false);
        }

        [Fact]
        public void PurgeRemovesThePacketsMatchingTheMaskFromBothQueues()
        {
            WordpadDeviceManager manager;
            BaseStationStandIn station = NewStation(out manager);
            // Two packets go in with the last flag false and two with it true, so the purge has
            // entries under both settings to remove.
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 1), true, false);
            station.OnOutDataPacket(Packet(Wp2Protocol.Upload, 1), true, false);
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 2), true, true);
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 1), true, true);

            // Null entries match anything.
            station.OnOutPurge(new byte?[] { null, Wp2Protocol.Stream, 1 });
            // The mask skips index 0 and matches opcode Stream with tag 1, so the first and fourth
            // packets are dropped and only Upload 1 and Stream 2 are left to send, in that order.
            Assert.Equal(2, station.Pump());
            Assert.Equal(new[] { "Upload 1", "Stream 2" }, station.Sent.Select(p => (p[1] == Wp2Protocol.Stream ? "Stream " : "Upload ") + p[2]));

            // A null mask empties everything and ends an overrun.
            station.OnOutBufferOverrun(true);
            // Both packets are queued while the overrun is set, one under each last-flag setting;
            // the null purge must remove both, so Pump sends nothing.
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 1), true, true);
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 1), true, false);
            station.OnOutPurge(null);
            Assert.Equal(0, station.Pump());
            // During an overrun a packet with the last flag true is held, as the next test shows,
            // so this one going out proves the null purge cleared the overrun.
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 3), true, true);
            Assert.Equal(1, station.Pump());
        }

        [Fact]
        public void OverrunHoldsBufferedPacketsUntilTheBaseStationHasRoom()
        {
            var session = new Session();
            BaseStationStandIn station = session.Station;
            int before = station.Sent.Length;
            // Deliver passes the overrun report on before any packet is queued, so both packets
            // below meet the overrun state.
            station.ReportOverrun(true);
            station.Deliver();
            station.OnOutDataPacket(Packet(Wp2Protocol.Stream, 1), true, true);
            station.OnOutDataPacket(Packet(Wp2Protocol.Sector, 3), true, false);
            // Under overrun the packet queued with the last flag true is held while the one with
            // it false is sent, so Pump sends only the Sector packet.
            Assert.Equal(1, station.Pump());
            Assert.Equal(Wp2Protocol.Sector, station.Sent.Last()[1]);

            station.ReportOverrun(false);
            station.Deliver();
            // Once the overrun ends, Pump releases the held Stream packet, giving two packets
            // beyond those the session had already sent.
            Assert.Equal(1, station.Pump());
            Assert.Equal(before + 2, station.Sent.Length);
        }

        [Fact]
        public void HandshakeReplyGoesToTheWaitingCallerNotTheInterface()
        {
            var session = new Session(open: false);
            BaseStationStandIn station = session.Station;
            station.Start();
            // Sends Version and waits up to the last argument for a packet whose byte at
            // OpcodeIndex is VersionReply, returning that packet to this caller.
            DataPacket reply = station.OnOutDataPacketHandshake(Packet(Wp2Protocol.Version, 0), Wp2Protocol.VersionReply, Wp2Protocol.OpcodeIndex, 1000);
            station.IsSilent = true;
            // With the station silent no ModeAck arrives, so the handshake gives up after its wait
            // and returns null.
            DataPacket none = station.OnOutDataPacketHandshake(Packet(Wp2Protocol.Mode, 0), Wp2Protocol.ModeAck, Wp2Protocol.OpcodeIndex, 100);
            station.Stop();

            Assert.Equal(Wp2Protocol.RequiredFirmware, Wp2Protocol.GetUInt16(reply.Data, 2));
            Assert.Null(none);
            // Zero delivered shows the version reply was taken by the handshake and not also
            // queued for the interface.
            Assert.Equal(0, station.Deliver());

            // A reply that comes after its handshake has timed out is dispatched like any packet.
            station.IsSilent = false;
            station.OnOutDataPacket(Packet(Wp2Protocol.Mode, 0), true, false);
            station.Pump();
            Assert.Equal(1, station.Deliver());
        }

        [Fact]
        public void ManagerTellsListenersOfAvailabilityAndErrorIsSticky()
        {
            WordpadDeviceManager manager;
            BaseStationStandIn station = NewStation(out manager);
            var listener = new Listener();
            manager.AttachDeviceStatusListener(listener);
            Assert.True(manager.IsAvailable);
            Assert.Same(station, manager.Device);

            // From Connected, Error makes the device unavailable; Unknown while in Error raises no
            // notification, and Connected clears the error, so exactly two changes are recorded.
            station.Status = WordpadStatusEnum.Error;
            station.Status = WordpadStatusEnum.Unknown;
            station.Status = WordpadStatusEnum.Connected;
            Assert.Equal(new[] { "Connected>Error True>False", "Error>Connected False>True" }, listener.Changes);

            // A removal notice for another device changes nothing.
            manager.OnWmDeviceChangeRemoved(this, new WmDeviceChangeEventArgs(System.IntPtr.Zero));
            Assert.True(manager.IsAvailable);
        }
    }
}
