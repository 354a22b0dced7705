/*
 * Unit tests that pin down the encodings in Core.Common and Core.Services. They cover the 5-bit
 * character table used for version letters, initials and producer text, the relative- and
 * constant-resolution number scales, the day count, the one-byte-per-bit image in GlobalData and
 * its CRC, and manufacturer id/code mapping. The bit-image tests call GlobalData.Initialize first
 * because that data is shared between tests.
 */
using System;
using Core.Common;
using Core.Services;
using Xunit;

namespace TedsBasic.Tests
{
    public class CharacterCodeTests
    {
        /// <summary>
        /// A character's code is its index in the 32-entry table. Only the first character counts,
        /// lower case maps to upper case, unknown characters give 0, code 32 gives an empty string,
        /// and an empty input throws.
        /// </summary>
        [Fact]
        public void VersionLetterEncodesEveryCharacterOfTheTableAndBack()
        {
            const string table = " ABCDEFGHIJKLMNOPQRSTUVWXYZ,./_@";
            for (var code = 0; code < 32; code++)
            {
                Assert.Equal(code, Utilities.EncodeVersionLetter(table[code].ToString()));
                Assert.Equal(table[code].ToString(), Utilities.VersionLetter(code));
            }
            Assert.Equal(3, Utilities.EncodeVersionLetter("cat"));
            Assert.Equal(0, Utilities.EncodeVersionLetter("#"));
            Assert.Equal("", Utilities.VersionLetter(32));
            Assert.Throws<IndexOutOfRangeException>(() => Utilities.EncodeVersionLetter(""));
        }

        [Fact]
        public void InitialsPackThreeCharactersLowestFirstAndPadShortInputOnTheLeft()
        {
            // 'A'=1, 'B'=2 and 'C'=3 are packed at shifts 0, 5 and 10. Extra characters are
            // dropped, and short input is padded with spaces on the left.
            Assert.Equal(1 + (2 << 5) + (3 << 10), Utilities.EncodeCalibrationInitials("ABC"));
            Assert.Equal("ABC", Utilities.DecodeCalibrationInitials(Utilities.EncodeCalibrationInitials("abcd")));
            Assert.Equal(" AB", Utilities.DecodeCalibrationInitials(Utilities.EncodeCalibrationInitials("AB")));
            Assert.Equal("  Z", Utilities.DecodeCalibrationInitials(Utilities.EncodeCalibrationInitials("Z")));
            Assert.Throws<IndexOutOfRangeException>(() => Utilities.EncodeCalibrationInitials(""));
        }

        [Fact]
        public void ProducerPacksTwentyCharactersFivePerWordAndPadsOnTheRight()
        {
            var words = Utilities.EncodeProducer("ACME/SENSORS_CO.@XYZ");
            // The first word holds 'ACME/', codes 1, 3, 13, 5 and 29, at shifts 0 to 20. Short
            // text is padded with spaces on the right, lower case comes back as upper case, and
            // only the first 20 characters are kept.
            Assert.Equal(1 + (3 << 5) + (13 << 10) + (5 << 15) + (29 << 20), words[0]);
            Assert.Equal("ACME/SENSORS_CO.@XYZ", Utilities.DecodeProducer(words));
            Assert.Equal("TEDS" + new string(' ', 16), Utilities.DecodeProducer(Utilities.EncodeProducer("teds")));
            Assert.Equal(new string(' ', 20), Utilities.DecodeProducer(Utilities.EncodeProducer("")));
            Assert.Equal("ABCDEFGHIJKLMNOPQRST", Utilities.DecodeProducer(Utilities.EncodeProducer("ABCDEFGHIJKLMNOPQRSTUVWXYZ")));
        }
    }

    public class ScaleTests
    {
        [Fact]
        public void RelativeResolutionRoundTripsAndTheInverseRoundsToTheNearestStep()
        {
            // ConRelRes(start, tolerance, n) is start × (1 + 2 × tolerance)^n. The inverse rounds,
            // so 100, which lies nearer 10 × 1.03^78 ≈ 100.3 than 10 × 1.03^77 ≈ 97.4, gives 78,
            // and NaN makes it throw.
            Assert.Equal(10 * Math.Pow(1.03, 78), Utilities.ConRelRes(10, 0.015, 78), 9);
            Assert.Equal(78, Utilities.InvConRelRes(10, 0.015, Utilities.ConRelRes(10, 0.015, 78)));
            Assert.Equal(78, Utilities.InvConRelRes(10, 0.015, 100));
            Assert.Equal(0, Utilities.InvConRelRes(0.0001, 0.0001, 0.0001));
            Assert.Throws<OverflowException>(() => Utilities.InvConRelRes(10, 0.015, double.NaN));
        }

        [Fact]
        public void ConstantResolutionRoundTripsAndTheInverseRoundsToTheNearestStep()
        {
            // ConRes(start, step, n) is start + step × n, so −6.3 + 0.1 × 48 = −1.5. The inverse
            // rounds to the nearest step, so 3.9999 gives 4, and floating-point error in 0.1 steps
            // does not lose a step.
            Assert.Equal(-1.5, Utilities.ConRes(-6.3, 0.1, 48), 9);
            Assert.Equal(40, Utilities.InvConRes(15, 0.5, Utilities.ConRes(15, 0.5, 40)));
            Assert.Equal(4, Utilities.InvConRes(0, 1, 3.9999));
            Assert.Equal(19, Utilities.InvConRes(0.1, 0.1, Utilities.ConRes(0.1, 0.1, 19)));
        }

        [Fact]
        public void DaysCountFromTheFirstOfJanuary1998()
        {
            // Day 0 is the epoch. The time of day is dropped on the way in, so a date at 15:00
            // comes back at midnight.
            Assert.Equal(new DateTime(1998, 1, 1), Utilities.ReturnDate(0));
            Assert.Equal(new DateTime(1999, 1, 1), Utilities.ReturnDate(365));
            Assert.Equal(365, Utilities.InvReturnDate(new DateTime(1999, 1, 1)));
            Assert.Equal(new DateTime(2021, 6, 30), Utilities.ReturnDate(Utilities.InvReturnDate(new DateTime(2021, 6, 30, 15, 0, 0))));
        }
    }

    public class BitImageTests
    {
        [Fact]
        public void FillDataAndComputeValueAgreeLeastSignificantBitFirst()
        {
            // Each bit takes one byte of GlobalData.Data, least significant bit at the lowest
            // index: 5 in bits 10 to 12 is stored as 1, 0, 1, and the bytes on either side stay 0.
            // A value wider than its field loses its high bits, so 8 in three bits reads back as
            // 0.
            GlobalData.Initialize();
            Utilities.FillData(12, 10, 5);
            Assert.Equal(new byte[] { 0, 1, 0, 1, 0 }, new[] { GlobalData.Data[9], GlobalData.Data[10], GlobalData.Data[11], GlobalData.Data[12], GlobalData.Data[13] });
            Assert.Equal(5, Utilities.ComputeValue(12, 10));
            Utilities.FillData(100, 77, 0xABCDEF);
            Assert.Equal(0xABCDEF, Utilities.ComputeValue(100, 77));
            Utilities.FillData(23, 16, (byte)0x9C);
            Assert.Equal(0x9C, Utilities.ComputeValue(23, 16));
            Utilities.FillData(12, 10, 8);
            Assert.Equal(0, Utilities.ComputeValue(12, 10));
        }

        [Fact]
        public void FloatsAreStoredAsTheirIeeeBits()
        {
            GlobalData.Initialize();
            // The float overload writes the 32 IEEE bits. Reading only the low 31 as an integer
            // gives the pattern without the sign bit, which therefore sits at bit 231.
            Utilities.FillData(231, 200, -12.375f);
            Assert.Equal(-12.375f, Utilities.ComputeSingle(231, 200));
            Assert.Equal(BitConverter.ToInt32(BitConverter.GetBytes(-12.375f), 0) & 0x7FFFFFFF, Utilities.ComputeValue(230, 200));
        }

        [Fact]
        public void ChecksumIsCrc8WithPolynomialD5()
        {
            // CRC-8 with polynomial 0xD5 turns the ASCII digits 1 to 9 into 0xBC; no data or null
            // gives 0.
            Assert.Equal(0xBC, Crc.ComputeChecksum(System.Text.Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0, Crc.ComputeChecksum());
            Assert.Equal(0, Crc.ComputeChecksum(null));
        }
    }

    public class ManufacturerServiceTests
    {
        [Fact]
        public void ListIndexCodeAndNameMapOntoEachOther()
        {
            // List index and manufacturer code map both ways, for example index 6 to code 23 and
            // index 98 to code 1105, and index 100 is named as the special template.
            var service = ManufacturerService.Instance;
            Assert.Equal(23, service.EncodeManufacturer(6));
            Assert.Equal(6, service.ManufacturerCodeToId(23));
            Assert.Equal("PCB Piezotronics, Inc.", service.ManufacturerName(23));
            Assert.Equal(1105, service.EncodeManufacturer(98));
            Assert.Equal(98, service.ManufacturerCodeToId(1105));
            Assert.Equal("EnvyLogic Co., Ltd", service.ManufacturerName(1105));
            Assert.Equal("Special Template", service.ManufacturerName(service.EncodeManufacturer(100)));
            Assert.Equal(16371, service.EncodeManufacturer(service.ManufacturerCodeToId(16371)));
        }

        [Fact]
        public void UnknownValuesFallBack()
        {
            var service = ManufacturerService.Instance;
            // Unknown input falls back: an unlisted code is named UNSUPPORTED, id 99 encodes as 0,
            // and an unlisted code maps to id 100.
            Assert.Equal("UNSUPPORTED", service.ManufacturerName(1102));
            Assert.Equal(0, service.EncodeManufacturer(99));
            Assert.Equal(100, service.ManufacturerCodeToId(5000));
        }
    }
}
