/*
 * Exercises CSnapshotItem on its own, with no device or host. The tests cover decoding raw bytes
 * in three byte orders, showing a value in decimal, hex and binary, normalising mask strings and
 * parsing typed output values. A short MonitorValueTests class checks that CMonitorValue turns the
 * same three byte layouts into the same 32-bit value. Each test builds its item fresh, setting
 * only its type or its space.
 */
using MT_um;
using WelnoTro;
using Xunit;

namespace WelnoTro.Tests
{
    /// <summary>Decoding and showing a parameter's value, and its mask.</summary>
    public class SnapshotItemTests
    {
        /// <summary>
        /// Builds a bare item of the given type; every other property keeps its default.
        /// </summary>
        private static CSnapshotItem Item(Snapshot_type type)
        {
            return new CSnapshotItem { Type = type };
        }

        /// <summary>
        /// All three rows encode 0x12345678: little puts the low byte first, big the high byte
        /// first, and mixed the low 16-bit word first, with each word's high byte first.
        /// </summary>
        [Theory]
        [InlineData(EndianType.Little, new byte[] { 0x78, 0x56, 0x34, 0x12 }, 0x12345678u)]
        [InlineData(EndianType.Big, new byte[] { 0x12, 0x34, 0x56, 0x78 }, 0x12345678u)]
        [InlineData(EndianType.Mixed, new byte[] { 0x56, 0x78, 0x12, 0x34 }, 0x12345678u)]
        public void DecodesEachByteOrder(EndianType endian, byte[] data, uint expected)
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_UINT32);
            item.SetValue(data, endian);
            Assert.Equal(expected.ToString(), item.GetValue());

            // The block form takes the item's bytes from its place in a reply.
            byte[] reply = new byte[8];
            data.CopyTo(reply, 4);
            CSnapshotItem inBlock = Item(Snapshot_type.SNTYPE_UINT32);
            // The bytes sit at offset 4 of an eight-byte reply, and with these arguments the item
            // finds them there.
            inBlock.SetValue(reply, 2, 2, 4, endian);
            Assert.Equal(expected.ToString(), inBlock.GetValue());
        }

        [Fact]
        public void ShowsHexBinAndDec()
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_INT16);
            // 0xFFFE read big-endian as INT16 is -2 in decimal.
            item.SetValue(new byte[] { 0xFF, 0xFE }, EndianType.Big);

            item.Repr = view_repr.HEX_repr;
            // Hex shows the raw 16-bit pattern with a #H suffix; binary shows all 16 digits with
            // no suffix.
            Assert.Equal("FFFE#H", item.GetValue());
            item.Repr = view_repr.BIN_repr;
            Assert.Equal("1111111111111110", item.GetValue());
            item.Repr = view_repr.DEC_repr;
            Assert.Equal("-2", item.GetValue());

            CSnapshotItem wide = Item(Snapshot_type.SNTYPE_DOUBLE);
            wide.SetValue(5);
            wide.Repr = view_repr.BIN_repr;
            // For a DOUBLE, binary shows 64 digits of the integer value, 61 zeros then 101 for 5,
            // not the floating-point bit pattern.
            Assert.Equal(new string('0', 61) + "101", wide.GetValue());
        }

        [Fact]
        public void MaskStringsInEachBase()
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_UINT16);

            item.MaskString = "f0#h";
            // Lower-case input is upper-cased and padded to the four hex digits of a UINT16.
            Assert.Equal("00F0#H", item.MaskString);
            Assert.Equal(0xF0ul, item.Mask);
            // The masked field is shifted down to bit 0: 0x5A under 0xF0 is 5.
            item.SetValue(0x5A);
            Assert.Equal("5", item.GetValue());

            // A decimal mask is kept unpadded, while hex and binary are padded to the type's
            // width.
            item.MaskString = "240#D";
            Assert.Equal("240#D", item.MaskString);
            Assert.Equal(240ul, item.Mask);

            item.MaskString = "1010#B";
            // Binary pads to 16 digits for UINT16; 1010 is 10.
            Assert.Equal("0000000000001010#B", item.MaskString);
            Assert.Equal(10ul, item.Mask);
        }

        [Fact]
        public void InvalidMaskFallsBackToFullMask()
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_UINT16);
            // #X names no base, so the mask becomes the full FFFF of a UINT16.
            item.MaskString = "12#X";
            Assert.Equal("FFFF#H", item.MaskString);
            Assert.Equal(0xFFFFul, item.Mask);
        }

        [Fact]
        public void MaskIsClippedToTheTypeWidth()
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_UINT16);
            // Only the low 16 bits are kept: 0x12345 & 0xFFFF is 0x2345.
            item.MaskString = "12345#H";
            Assert.Equal("2345#H", item.MaskString);
            Assert.Equal(0x2345ul, item.Mask);
        }

        [Fact]
        public void FullMaskFollowsTheNewType()
        {
            CSnapshotItem item = Item(Snapshot_type.SNTYPE_BOOL);
            // 1 is a BOOL's full mask, so after the type change the mask widens to UINT16's full
            // 65535 and keeps the decimal base.
            item.MaskString = "1#D";
            item.Type = Snapshot_type.SNTYPE_UINT16;
            Assert.Equal("65535#D", item.MaskString);
            Assert.Equal(0xFFFFul, item.Mask);
            item.Space = (int)CSnapshotItem.SnapshotItemSpaces.Counter;
            Assert.True(item.CanEdit);
        }

        [Fact]
        public void OutputValuesParseHexInEitherCase()
        {
            CSnapshotItem item = new CSnapshotItem { Space = (int)CSnapshotItem.SnapshotItemSpaces.Counter };
            // For a counter-space item, text without a suffix is read as hex: FF is 255, and 1A#H
            // is 26.
            Assert.Equal(255, item.ParseString("FF"));
            Assert.Equal(26, item.ParseString("1A#H"));
        }
    }

    /// <summary>CMonitorValue puts a reply's bytes in the order that BitConverter reads.</summary>
    public class MonitorValueTests
    {
        [Theory]
        [InlineData(EndianType.Little, new byte[] { 0x78, 0x56, 0x34, 0x12 })]
        [InlineData(EndianType.Big, new byte[] { 0x12, 0x34, 0x56, 0x78 })]
        [InlineData(EndianType.Mixed, new byte[] { 0x56, 0x78, 0x12, 0x34 })]
        public void ReadsEachByteOrder(EndianType endian, byte[] data)
        {
            // The signed and unsigned readings agree because the top bit of 0x12345678 is clear.
            CMonitorValue value = new CMonitorValue(data, endian);
            Assert.Equal(0x12345678u, value.asUInt32);
            Assert.Equal(0x12345678, value.asInt32);
        }
    }
}
