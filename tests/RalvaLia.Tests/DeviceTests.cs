/*
 * Drives ControllerAT50 against At50Simulator, which serves At50Simulator.Records. Each test opens
 * the controller inside the simulator's using block, so the simulator is disposed only after
 * Close. The tests cover the day index list, one day's detail with totals and per-key fees,
 * skipping alive and malformed frames, an error reply, and a silent device. The last test feeds
 * raw byte streams straight to PacketControllerAT50 and SD50PPacket. It checks how frames are
 * built, how a frame with a bad check byte is rejected, and how parsing recovers after junk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvveVia.Devices.AutoStamper.AT50;
using Xunit;

namespace RalvaLia.Tests
{
    /// <summary>EvveVia.Devices.AutoStamper(004) against the AT-50 simulator</summary>
    public class DeviceTests
    {
        [Fact]
        public void Port_is_found_and_index_list_comes_sorted_without_empty_slots()
        {
            using (new At50Simulator(At50Simulator.Records))
            {
                var at50 = new ControllerAT50("AT50");
                // TryOpen returns the port it found answering, and that port must match the
                // simulator's port.
                Assert.Equal(At50Simulator.Port, at50.TryOpen());
                Assert.Equal("AT-50 V1.0", at50.GerVersion());
                var list = at50.GetIndexList();
                at50.Close();
                // GetIndexList yields only the occupied indexes 2, 7 and 9, in date order from 4
                // to 6 March.
                Assert.Equal(new[] { new DateTime(2024, 3, 4), new DateTime(2024, 3, 5), new DateTime(2024, 3, 6) }, list.Select(i => i.Date));
                Assert.Equal(new[] { 2, 7, 9 }, list.Select(i => i.Index));
            }
        }

        [Fact]
        public void Detail_gives_totals_paid_fees_fee_type_codes_and_free_keys()
        {
            using (new At50Simulator(At50Simulator.Records))
            {
                var at50 = new ControllerAT50("AT50");
                at50.TryOpen();
                // Index 7 is the 5 March entry, which has five fee records.
                var issue = at50.GetDetail(7);
                at50.Close();

                Assert.Equal(new DateTime(2024, 3, 5), issue.Date);
                Assert.Equal(7, issue.DayIndex);
                Assert.Equal(5, issue.UnitPriceCount);
                // Each total keeps issue = deficit + actual: 20 = 2 + 18 copies and 9600 = 1000 +
                // 8600 won.
                Assert.Equal(new[] { 20, 2, 18 }, new[] { issue.TotalIssueCount, issue.TotalDeficitCount, issue.TotalActualCount });
                Assert.Equal(new[] { 9600, 1000, 8600 }, new[] { issue.TotalIssueAmount, issue.TotalDeficitAmount, issue.TotalActualAmount });
                // TodayAnnually 159600 is PrevDayAnnually 150000 plus the day's issue amount 9600.
                Assert.Equal(new[] { 150000L, 30000L, 159600L }, new[] { issue.PrevDayAnnually, issue.TodayMonthly, issue.TodayAnnually });

                var paid = issue.Records[0];
                // For key 1 at 500 per copy, IssueAmount 6000 is 12 copies and DeficitAmount 1000
                // is 2 copies, which leaves the 10 actual copies.
                Assert.Equal(new object[] { 1, false, FeeTypes.유료, 500, 10, 6000L, 1000L }, new object[] { paid.SpeedNumber, paid.IsFreeType, paid.FeeType, paid.UnitFee, paid.ActualCount, paid.IssueAmount, paid.DeficitAmount });
                Assert.Equal("유료,유료,무료,Fax,유료", string.Join(",", issue.Records.Select(r => r.FeeType)));
                // FeeType and IsFreeType are independent. Record 2 is typed 무료 with fee 0, while
                // record 4 is flagged free but typed 유료 and still has fee 600.
                Assert.Equal(0, issue.Records[2].UnitFee);
                var free = issue.Records[4];
                Assert.True(free.IsFreeType);
                Assert.Equal(600, free.UnitFee);
            }
        }

        [Fact]
        public void Alive_and_bad_frames_before_the_reply_are_skipped_and_an_error_reply_fails()
        {
            using (new At50Simulator(At50Simulator.Records))
            {
                var at50 = new ControllerAT50("AT50");
                at50.TryOpen();
                // The reply for index 2 comes after alive and bad frames, and GetDetail still
                // returns the 4 March day with its single 500-won record.
                var issue = at50.GetDetail(2);
                Assert.Equal(new DateTime(2024, 3, 4), issue.Date);
                Assert.Equal(500, issue.Records.Single().UnitFee);
                // The error reply for index 9 reaches the caller as an Exception carrying 통신 에러
                // 수신. The controller is still closed normally afterwards.
                var error = Assert.Throws<Exception>(() => at50.GetDetail(9));
                Assert.Equal("통신 에러 수신", error.Message);
                at50.Close();
            }
        }

        [Fact]
        public void No_answering_device_gives_a_blank_port()
        {
            // With silent set, the simulator never answers, so TryOpen returns a blank port and
            // leaves IsOpen false.
            using (new At50Simulator(At50Simulator.Records, silent: true))
            {
                var at50 = new ControllerAT50("AT50");
                Assert.True(string.IsNullOrWhiteSpace(at50.TryOpen()));
                Assert.False(at50.IsOpen);
            }
        }

        [Fact]
        public void Packet_framing_length_bcc_and_junk_before_stx()
        {
            var controller = new PacketControllerAT50();
            // The frame is 0xF0, a two-byte length (0x0002 counts the command and its one data
            // byte), the command and data, a check byte, and 0xF4 at the end.
            Assert.Equal(new byte[] { 0xF0, 0x00, 0x02, 0x12, 0x05, 0x15, 0xF4 }, controller.GeneratePacket(0x12, 0x05));

            var packets = new List<PacketAT50>();
            var errors = new List<byte>();
            controller.OnPacketReceived += (s, e) => packets.Add(e.Packet);
            controller.OnDataError += (data, received) => errors.Add(data);
            var good = controller.GeneratePacket(0x60, 0x41, 0x42);
            var bad = (byte[])good.Clone();
            // Flipping the byte before the last one corrupts only the check byte.
            bad[bad.Length - 2] ^= 0xFF;
            // The stream holds two junk bytes, the corrupted frame, a good frame and a
            // command-only frame, all passed in one call.
            var stream = new byte[] { 0x00, 0x55 }.Concat(bad).Concat(good).Concat(controller.GeneratePacket(0x6E)).ToArray();
            controller.ReceiveData(stream, stream.Length);

            // Junk before the start byte is reported byte by byte through OnDataError. The
            // corrupted frame is reported only through its check byte and end byte.
            Assert.Equal(new byte[] { 0x00, 0x55, bad[bad.Length - 2], 0xF4 }, errors);
            // Only the two valid frames are delivered. LEN 3 counts the command plus two data
            // bytes, and the command-only frame has empty DATA.
            Assert.Equal(2, packets.Count);
            Assert.Equal(3, packets[0].LEN);
            Assert.Equal(0x60, packets[0].CMD);
            Assert.Equal(new byte[] { 0x41, 0x42 }, packets[0].DATA);
            Assert.Equal(0x6E, packets[1].CMD);
            Assert.Empty(packets[1].DATA);

            // 명령만 있는 패킷(길이 1)도 다음 패킷과 구분된다
            var sd50 = new EvveVia.Devices.AutoStamper.DefAT50.SD50PPacket();
            var frames = new List<byte[]>();
            sd50.OnPacketReceived += (s, e) => frames.Add(e.Data);
            // SD50PPacket is fed one byte at a time. Data holds the command followed by any data,
            // so the length-1 frame yields just 0x6E and does not run into the next frame.
            foreach (var b in EvveVia.Devices.AutoStamper.DefAT50.SD50PPacket.GenPacket(0x6E).Concat(EvveVia.Devices.AutoStamper.DefAT50.SD50PPacket.GenPacket(0x60, 0x41)))
                sd50.UpdateReceivedDat(b);
            Assert.Equal(new[] { new byte[] { 0x6E }, new byte[] { 0x60, 0x41 } }, frames);
        }
    }
}
