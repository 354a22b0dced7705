/*
 * Round-trips each template's fields from one MainViewModel to a second one. Writer fills the
 * Basic TEDS fields, a template's Encode builds the image, and Transfer or TransferWhole places it
 * in the static GlobalData.Data, where the second view model's Decode of the same template reads
 * it. Transfer packs the image into 40 bytes as the reader does and checks the template number
 * through Utilities.ComputeValue. TransferWhole copies images too large for that. GlobalData.Data
 * is shared by every test, so each transfer replaces it first. Values that come back only
 * approximately are compared with Near.
 */
using System;
using Core.Common;
using TedsBasic.ViewModel;
using Xunit;

namespace TedsBasic.Tests
{
    /// <summary>
    /// Write then read: Encode, the trip through the reader, the template number that
    /// MainViewModel selects on, and Decode.
    /// </summary>
    public class TemplateRoundTripTests
    {
        /// <summary>
        /// The calibration date every test writes and AssertCalibration expects back.
        /// </summary>
        private readonly DateTime _date = new DateTime(2024, 3, 15);

        /// <summary>
        /// Builds the writing view model with fixed Basic TEDS fields; AssertBasicTeds checks the
        /// same values, all but the manufacturer, which some tests change to 100.
        /// </summary>
        private static MainViewModel Writer()
        {
            var vm = new MainViewModel(new RecordingWrapper());
            vm.BasicTeds.ManufacturerId = 6;
            vm.BasicTeds.ModelNumber = 4321;
            vm.BasicTeds.VersionLetter = "C";
            vm.BasicTeds.VersionNumber = 17;
            vm.BasicTeds.SerialNumber = 765432;
            return vm;
        }

        /// <summary>Encodes into a fresh image, sends it through the reader and returns a new program that read it.</summary>
        private static MainViewModel Transfer(Func<byte[]> encode, int template)
        {
            // A fresh, all-zero array before encoding keeps a previous test's image out of this
            // one.
            GlobalData.Data = new byte[336];
            // Pack reads the first 320 entries that Encode returns, one bit each, into 40 bytes,
            // least significant bit first.
            var memory = ReaderImage.Pack(encode());
            // The reading view model is a separate instance, so decoded values can't come from the
            // writer's properties.
            var reader = new MainViewModel(new RecordingWrapper());
            // The answer's cleared operation code becomes Data[0..7], so the image starts at
            // Data[8]: encoded bit 0 goes to memory byte 0, then answer byte 1, then Data[8].
            ReaderImage.Expand(ReaderImage.Answer(memory, 'z'));
            // Fails before decoding when the expanded image carries a template number other than
            // the one whose Decode the test calls next.
            Assert.Equal(template, Utilities.ComputeValue(153, 146));
            return reader;
        }

        /// <summary>
        /// Parses the decoded text and accepts it within an absolute tolerance; callers pass the
        /// expected value times a relative factor, so Near(0.1, s, 0.1 * 0.0002) accepts 0.09998 to
        /// 0.10002.
        /// </summary>
        private static void Near(double expected, string actual, double tolerance)
        {
            Assert.InRange(double.Parse(actual), expected - tolerance, expected + tolerance);
        }

        /// <summary>
        /// Checks the fields Writer set; the manufacturer is a parameter because the tests of
        /// templates 100, 101 and one of template 25 write 100.
        /// </summary>
        private static void AssertBasicTeds(BasicTedsViewModel teds, int manufacturerId)
        {
            Assert.Equal(manufacturerId, teds.ManufacturerId);
            Assert.Equal(4321, teds.ModelNumber);
            Assert.Equal("C", teds.VersionLetter);
            Assert.Equal(17, teds.VersionNumber);
            Assert.Equal(765432, teds.SerialNumber);
        }

        /// <summary>
        /// Encodes into an image large enough for the templates from 30 on, which outgrow the
        /// reader's 40 bytes, and hands it to a new program one byte later, after the reader's
        /// operation code, as a read does.
        /// </summary>
        private static MainViewModel TransferWhole(Func<byte[]> encode)
        {
            // 400 zeroed entries before Encode runs leave room for the larger images.
            GlobalData.Data = new byte[400];
            var image = encode();
            var reader = new MainViewModel(new RecordingWrapper());
            // The first eight entries stay zero, like the cleared operation code on Transfer's
            // path, so both paths start the image at Data[8].
            GlobalData.Data = new byte[image.Length + 8];
            Array.Copy(image, 0, GlobalData.Data, 8, image.Length);
            return reader;
        }

        /// <summary>
        /// The date is compared with _date and the initials with XYZ; period and location are
        /// passed in because tests that leave them unset expect "0".
        /// </summary>
        private void AssertCalibration(DateTime date, string initials, string period, string location, string expectedPeriod, string expectedLocation)
        {
            Assert.Equal(_date, date);
            Assert.Equal("XYZ", initials);
            Assert.Equal(expectedPeriod, period);
            Assert.Equal(expectedLocation, location);
        }

        [Fact]
        public void Template0()
        {
            var writer = Writer();
            // Template 0 goes through the 40-byte path; its sensitivity, reference frequency and
            // high-pass cut-off must come back within 0.02%, 3% and 0.2% of what was written.
            var t = writer.Template0;
            t.CalibrationDate = _date;
            t.SensitivityAtRefCondition = "0.1";
            t.ReferenceFrequency = "100";
            t.HighPassCutOffFrequency = "0.5";
            t.Polarity = 1;
            t.SensitivityDirection = 2;
            t.MeasurementLocationId = "300";

            var reader = Transfer(t.Encode, 0);
            // Decode reads GlobalData.Data, which now holds the expanded image.
            reader.Template0.Decode();

            var r = reader.Template0;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(_date, r.CalibrationDate);
            Near(0.1, r.SensitivityAtRefCondition, 0.1 * 0.0002);
            Near(100, r.ReferenceFrequency, 100 * 0.03);
            Near(0.5, r.HighPassCutOffFrequency, 0.5 * 0.002);
            // Polarity, direction and the location id must come back exactly.
            Assert.Equal(1, r.Polarity);
            Assert.Equal(2, r.SensitivityDirection);
            Assert.Equal("300", r.MeasurementLocationId);
        }

        [Fact]
        public void Template25EachSelector1Block()
        {
            // Runs each Selector1 value from 0 to 3, with a new writer and a new reader on every
            // pass.
            for (var selector1 = 0; selector1 < 4; selector1++)
            {
                var writer = Writer();
                var t = writer.Template25;
                t.Selector1 = selector1;
                // 40 bytes of memory hold Selector1's blocks 1 and 3 only without the transfer function.
                t.Selector2 = 1 - selector1 % 2;
                // Every field is written on each pass, but only those in the blocks the selectors
                // choose are checked: for selector1 = 2, Selector2 = 1, so the sensitivity,
                // stiffness and transfer-function groups are checked.
                t.SensitivityAtRefCondition = "0.01";
                t.HighPassCutOffFrequency = "0.5";
                t.DefaultSensitivity = 2;
                t.SupportsMultiplexerMode = 1;
                t.LowSensitivityAtRef = "0.001";
                t.HighSensitivityAtRef = "0.1";
                t.LowSensitiviyHighPassCutOffFrequency = "0.2";
                t.HighSensitivityHighPassCutOffFrequency = "1";
                t.StiffnessOfTransducer = "5000000";
                t.MassBelowGage = "2";
                t.PhaseCorrectionAtRefCondition = "1.5";
                t.SensitivityDirection = 1;
                t.TransducerWeight = "10";
                t.Polarity = 1;
                t.LowPassCutOffFrequency = "1000";
                t.ResonanseFrequency = "20000";
                t.QualityFactorAtFRes = "20";
                t.AmplitudeSlope = "-1.5";
                t.TemperatureCoefficient = "0.1";
                t.ReferenceFrequency = "100";
                t.ReferenceTemperature = "23";
                t.CalibrationDate = _date;
                t.CalibrationInitials = "ABC";
                t.CalibrationPeriod = "365";
                t.MeasurementLocation = "1000";

                var reader = Transfer(t.Encode, 25);
                reader.Template25.Decode();

                var r = reader.Template25;
                AssertBasicTeds(reader.BasicTeds, 6);
                // Both selectors must come back as written.
                Assert.Equal(selector1, r.Selector1);
                Assert.Equal(1 - selector1 % 2, r.Selector2);
                // Even Selector1 values carry the single sensitivity, within 0.03%, and the
                // high-pass cut-off, within 6%.
                if (selector1 == 0 || selector1 == 2)
                {
                    Near(0.01, r.SensitivityAtRefCondition, 0.01 * 0.0003);
                    Near(0.5, r.HighPassCutOffFrequency, 0.5 * 0.06);
                }
                // Odd values carry the low and high sensitivity pair with its default and
                // multiplexer settings instead, each sensitivity within 0.03%.
                if (selector1 == 1 || selector1 == 3)
                {
                    Assert.Equal(2, r.DefaultSensitivity);
                    Assert.Equal(1, r.SupportsMultiplexerMode);
                    Near(0.001, r.LowSensitivityAtRef, 0.001 * 0.0003);
                    Near(0.1, r.HighSensitivityAtRef, 0.1 * 0.0003);
                    Near(0.2, r.LowSensitiviyHighPassCutOffFrequency, 0.2 * 0.06);
                    Near(1, r.HighSensitivityHighPassCutOffFrequency, 0.06);
                }
                // Values 2 and 3 add the stiffness and the mass below the gage, both within 20%.
                if (selector1 >= 2)
                {
                    Near(5000000, r.StiffnessOfTransducer, 5000000 * 0.2);
                    Near(2, r.MassBelowGage, 2 * 0.2);
                }
                // Only value 3 adds the phase correction, within 0.1 of 1.5.
                if (selector1 == 3)
                {
                    Near(1.5, r.PhaseCorrectionAtRefCondition, 0.1);
                }
                // The transfer-function fields are checked only for even Selector1, the passes
                // where Selector2 is 1.
                if (selector1 % 2 == 0)
                {
                    Near(1000, r.LowPassCutOffFrequency, 1000 * 0.1);
                    Near(20000, r.ResonanseFrequency, 20000 * 0.02);
                    Near(20, r.QualityFactorAtFRes, 20 * 0.02);
                    Near(-1.5, r.AmplitudeSlope, 0.1);
                    Near(0.1, r.TemperatureCoefficient, 0.025);
                }
                // These fields are checked on every pass, whatever the selectors.
                Assert.Equal(1, r.SensitivityDirection);
                Near(10, r.TransducerWeight, 10 * 0.2);
                Assert.Equal(1, r.Polarity);
                Near(100, r.ReferenceFrequency, 100 * 0.035);
                Near(23, r.ReferenceTemperature, 0.5);
                Assert.Equal(_date, r.CalibrationDate);
                Assert.Equal("ABC", r.CalibrationInitials);
                Assert.Equal("365", r.CalibrationPeriod);
                Assert.Equal("1000", r.MeasurementLocation);
            }
        }

        [Fact]
        public void Template100()
        {
            var writer = Writer();
            // Templates 100 and 101 are written with manufacturer 100, which AssertBasicTeds
            // checks after decoding.
            writer.BasicTeds.ManufacturerId = 100;
            var t = writer.Template100;
            t.CalibrationDate = _date;
            t.SensitivityAtRefCondition = "10";
            t.ReferenceFrequency = "160";
            t.HighPassCutOffFrequency = "1";
            t.Polarity = 1;
            t.SensitivityDirection = 1;
            t.MeasurementLocationId = "511";
            t.Producer = "ACME SENSORS";

            // Transfer checks that the image carries template number 100 before Decode runs.
            var reader = Transfer(t.Encode, 100);
            reader.Template100.Decode();

            var r = reader.Template100;
            AssertBasicTeds(reader.BasicTeds, 100);
            Assert.Equal(_date, r.CalibrationDate);
            Near(10, r.SensitivityAtRefCondition, 10 * 0.0002);
            Near(160, r.ReferenceFrequency, 160 * 0.03);
            Near(1, r.HighPassCutOffFrequency, 0.002);
            Assert.Equal(1, r.Polarity);
            Assert.Equal(1, r.SensitivityDirection);
            Assert.Equal("511", r.MeasurementLocationId);
            // The producer text comes back padded with trailing spaces to 20 characters.
            Assert.Equal("ACME SENSORS        ", r.Producer);
        }

        [Fact]
        public void Template101()
        {
            var writer = Writer();
            writer.BasicTeds.ManufacturerId = 100;
            var t = writer.Template101;
            t.CalibrationDate = _date;
            t.SensitivityAtRefCondition = "0.5";
            t.ReferenceFrequency = "1000";
            t.HighPassCutOffFrequency = "2";
            t.Polarity = 0;
            t.SensitivityDirection = 2;
            t.MeasurementLocationId = "12";
            t.Producer = "LAB/X";

            // The same 40-byte path as template 100, now checked for template number 101.
            var reader = Transfer(t.Encode, 101);
            reader.Template101.Decode();

            var r = reader.Template101;
            AssertBasicTeds(reader.BasicTeds, 100);
            Assert.Equal(_date, r.CalibrationDate);
            Near(0.5, r.SensitivityAtRefCondition, 0.001);
            Near(1000, r.ReferenceFrequency, 1000 * 0.03);
            Near(2, r.HighPassCutOffFrequency, 2 * 0.002);
            Assert.Equal(0, r.Polarity);
            Assert.Equal(2, r.SensitivityDirection);
            Assert.Equal("12", r.MeasurementLocationId);
            // Trailing padding is trimmed before comparing, since the producer text comes back
            // padded.
            Assert.Equal("LAB/X", r.Producer.TrimEnd());

            // A second pass with a far smaller sensitivity checks that the 0.02% relative
            // tolerance still holds, here ±0.00000006.
            t.SensitivityAtRefCondition = "0.0003";
            reader = Transfer(t.Encode, 101);
            reader.Template101.Decode();
            Near(0.0003, reader.Template101.SensitivityAtRefCondition, 0.0003 * 0.0002);
        }

        [Fact]
        public void Template25KeepsASmallHighSensitivityAndTheSpecialTemplateManufacturer()
        {
            // Template 25 under manufacturer 100, with Selector1 = 1 and Selector2 = 0, so only
            // the low and high sensitivity block and the common fields are set.
            var writer = Writer();
            writer.BasicTeds.ManufacturerId = 100;
            var t = writer.Template25;
            t.Selector1 = 1;
            t.Selector2 = 0;
            t.LowSensitivityAtRef = "0.00001";
            t.HighSensitivityAtRef = "0.00002";
            t.LowSensitiviyHighPassCutOffFrequency = "0.2";
            t.HighSensitivityHighPassCutOffFrequency = "1";
            t.TransducerWeight = "10";
            t.ReferenceFrequency = "100";
            t.ReferenceTemperature = "23";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "ABC";
            t.CalibrationPeriod = "365";
            t.MeasurementLocation = "1000";

            var reader = Transfer(t.Encode, 25);
            reader.Template25.Decode();

            Assert.Equal(100, reader.BasicTeds.ManufacturerId);
            // The high sensitivity of 0.00002 must come back within 0.03%, that is ±0.000000006.
            Near(0.00002, reader.Template25.HighSensitivityAtRef, 0.00002 * 0.0003);
        }

        [Fact]
        public void Template1OnADS2431FollowsTheHeader()
        {
            // Template 1 takes the whole-image path and is decoded with GlobalData.chipDS2431 set
            // to 1.
            var t = Writer().Template1;
            t.CalibrationDate = _date;
            t.SensitivityAtRefCondition = "0.1";
            t.ReferenceFrequency = "100";
            t.HighPassCutOffFrequency = "0.5";
            t.Polarity = 1;
            t.LowPassCutOffFrequency = "1000";
            t.ResonanceFrequency = "20000";
            t.QualityFactorAtFRes = "20";
            t.AmplitudeSlope = "0.9";
            t.PhaseCorrectionAtFref = "1.5";
            t.TemperatureCoefficient = "0.001";
            t.SensitivityDirection = 2;
            t.MeasurementLocationId = "300";

            var reader = TransferWhole(t.Encode);
            // Set once the image is in GlobalData.Data, directly before Decode.
            GlobalData.chipDS2431 = 1;
            reader.Template1.Decode();

            var r = reader.Template1;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(_date, r.CalibrationDate);
            Near(0.1, r.SensitivityAtRefCondition, 0.1 * 0.0002);
            // Template 1 allows 0.3% on the high-pass cut-off, against 0.2% for templates 0 and
            // 100.
            Near(0.5, r.HighPassCutOffFrequency, 0.5 * 0.003);
            Assert.Equal(1, r.Polarity);
            Near(20000, r.ResonanceFrequency, 20000 * 0.02);
            Near(1.5, r.PhaseCorrectionAtFref, 0.05);
            Near(0.001, r.TemperatureCoefficient, 0.001 * 0.02);
            Assert.Equal(2, r.SensitivityDirection);
            Assert.Equal("300", r.MeasurementLocationId);
        }

        [Fact]
        public void Template27WritesTheCurveBlockAndPolarity()
        {
            // Template 27 and the templates from 30 on use TransferWhole, and their template
            // number is read through ComputeValue(89, 82), not the (153, 146) used after Transfer.
            var t = Writer().Template27;
            t.ExtendedFunctionality = 0;
            t.SensitivityAtRefCondition = "0.01";
            t.ReferenceFrequency = "100";
            t.PolarizationVoltage = 2;
            t.SystemTestAvailable = 0;
            t.TransferFunctionSpecified = 1;
            t.ActuatorCorrectedResponse = 1;
            t.LowestHighPassCutOffFrequency = "1";
            t.HighPassCutOffFrequency = "5";
            t.FLowLift = "50";
            t.FHighFLowLift = "1.2";
            t.ResonanceFrequency = "20000";
            t.QualityFactorAtFRes = "10";
            t.SecondResonanceFrequency = "30000";
            t.QualityFactorAtSecondFRes = "5";
            t.Polarity = 1;
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "1000";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(27, Utilities.ComputeValue(89, 82));
            reader.Template27.Decode();

            var r = reader.Template27;
            AssertBasicTeds(reader.BasicTeds, 6);
            Near(0.01, r.SensitivityAtRefCondition, 0.01 * 0.0002);
            Near(100, r.ReferenceFrequency, 100 * 0.035);
            // Polarization voltage and the two flags come back exactly; the frequencies and
            // quality factor within 4% to 6%, the lowest cut-off within 0.1.
            Assert.Equal(2, r.PolarizationVoltage);
            Assert.Equal(1, r.TransferFunctionSpecified);
            Assert.Equal(1, r.ActuatorCorrectedResponse);
            Near(1, r.LowestHighPassCutOffFrequency, 0.1);
            Near(50, r.FLowLift, 50 * 0.04);
            Near(30000, r.SecondResonanceFrequency, 30000 * 0.06);
            Near(5, r.QualityFactorAtSecondFRes, 5 * 0.06);
            Assert.Equal(1, r.Polarity);
            // Period and location come back as the strings written.
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "1000");
        }

        [Fact]
        public void Template30WritesTheTemplateIdSupplyTypeAndMaxCurrent()
        {
            var t = Writer().Template30;
            t.PhysicalMeasurand = 5;
            t.MinimumPhysicalValue = "-10";
            t.MaximumPhysicalValue = "10";
            t.Acdc = 1;
            t.SensorOutputImpendance = "1";
            t.ResponseTime = "0.000001";
            t.PowerRequirements = 1;
            t.PowerSupplyType = 3;
            // A current with six decimals is checked within 0.000000001, so it must come back all
            // but exactly.
            t.MaxCurrentAtNomPower = "0.260001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(30, Utilities.ComputeValue(89, 82));
            reader.Template30.Decode();

            var r = reader.Template30;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(5, r.PhysicalMeasurand);
            // MaximumPhysicalValue is compared as text, so it must come back as "10" with no
            // decimals.
            Assert.Equal("10", r.MaximumPhysicalValue);
            Assert.Equal(1, r.PowerRequirements);
            Assert.Equal(3, r.PowerSupplyType);
            Near(0.260001, r.MaxCurrentAtNomPower, 1e-9);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template31EncodesStraightAfterConstruction()
        {
            // Template 31 is encoded from a newly built view model with only these fields set.
            var t = Writer().Template31;
            t.Unit = 3;
            t.MaximumPhysicalValue = "5";
            t.FullScaleElectricalValue = 1;
            t.MaximumCurrentOutput = "0.02";
            t.ResponseTime = "0.000001";
            t.PowerSupplyType = 1;
            t.MaxCurrent = "0.000001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(31, Utilities.ComputeValue(89, 82));
            reader.Template31.Decode();

            var r = reader.Template31;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(3, r.Unit);
            Assert.Equal("0.02", r.MaximumCurrentOutput);
            Assert.Equal(1, r.PowerSupplyType);
            // CalibrationPeriod and MeasurementLocationId are not set here, so both are expected
            // as "0".
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "0", "0");
        }

        [Fact]
        public void Template32StartsWhereDecodeReads()
        {
            var t = Writer().Template32;
            t.Unit = 4;
            t.MaximumPhysicalValue = "100";
            t.FullScaleElectricalValue = 2;
            t.MappingMethod = 1;
            t.ResponseTime = "0.000001";
            t.ExcitationCurrentNominal = "0.000001";
            t.ExcitationCurrentMax = "0.000001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(32, Utilities.ComputeValue(89, 82));
            reader.Template32.Decode();

            var r = reader.Template32;
            AssertBasicTeds(reader.BasicTeds, 6);
            // Unit, the maximum value and the mapping method must come back exactly, the maximum
            // as text.
            Assert.Equal(4, r.Unit);
            Assert.Equal("100", r.MaximumPhysicalValue);
            Assert.Equal(1, r.MappingMethod);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template33WritesIntegerFieldsAndBothOutputPrecisions()
        {
            // The first pass uses ValuePrecision 0 and checks the outputs ending in 11; the second
            // uses 1 and checks those ending in 19.
            var t = Writer().Template33;
            t.Unit = 2;
            t.MaximumPhysicalValue = "50";
            t.ValuePrecision = 0;
            t.MinimumElectricalOutput11 = "-0.0005";
            t.MaximumElectricalOutput11 = "0.001";
            t.BridgeType = 2;
            t.BridgeElementImpedance = "350";
            t.ResponseTime = "0.000001";
            t.ExcitationLevelNominal = "10";
            t.ExcitationLevelMin = "5";
            t.ExcitationLevelMax = "15";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(33, Utilities.ComputeValue(89, 82));
            reader.Template33.Decode();

            var r = reader.Template33;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(2, r.Unit);
            Assert.Equal("50", r.MaximumPhysicalValue);
            // The small output range is checked with an absolute tolerance of 0.000001.
            Near(-0.0005, r.MinimumElectricalOutput11, 1e-6);
            Near(0.001, r.MaximumElectricalOutput11, 1e-6);
            Assert.Equal(2, r.BridgeType);
            Near(350, r.BridgeElementImpedance, 0.1);
            Near(10, r.ExcitationLevelNominal, 0.1);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");

            // The same template object is changed and encoded again; TransferWhole replaces
            // GlobalData.Data, so nothing from the first image remains.
            t.ValuePrecision = 1;
            t.MinimumElectricalOutput19 = "0";
            t.MaximumElectricalOutput19 = "0.0065";
            reader = TransferWhole(t.Encode);
            reader.Template33.Decode();
            // The precision-1 outputs are held to 0.0000001, ten times tighter than the
            // precision-0 ones.
            Near(0, reader.Template33.MinimumElectricalOutput19, 1e-7);
            Near(0.0065, reader.Template33.MaximumElectricalOutput19, 1e-7);
        }

        [Fact]
        public void Template34WritesTheTemplateId()
        {
            var t = Writer().Template34;
            t.TypeOfPhysicalMeasurand = 3;
            t.NegativeFullScalePosition = "-1";
            t.PositiveFullScalePosition = "1";
            t.ElectricalValuePrecision = 1;
            t.ResponseTime = "0.000001";
            t.SensorInputImpedance = "1";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(34, Utilities.ComputeValue(89, 82));
            reader.Template34.Decode();

            var r = reader.Template34;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(3, r.TypeOfPhysicalMeasurand);
            // The measurand type, position and electrical precision come back exactly, the
            // position as text.
            Assert.Equal("1", r.PositiveFullScalePosition);
            Assert.Equal(1, r.ElectricalValuePrecision);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template35StartsWhereDecodeReadsAndWritesTheTemplateId()
        {
            var t = Writer().Template35;
            t.NegativeFullScaleStrain = "0.4";
            t.GageType = 3;
            t.GageFactor = "1.5";
            t.AreOfEachGageElement = "0.2";
            t.TypeOfBridge = 2;
            t.ResistanceOfEachBridgeElement = "50";
            t.ResponseTime = "0.000001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(35, Utilities.ComputeValue(89, 82));
            reader.Template35.Decode();

            var r = reader.Template35;
            AssertBasicTeds(reader.BasicTeds, 6);
            // The negative full-scale strain of 0.4 must come back within 0.000000001.
            Near(0.4, r.NegativeFullScaleStrain, 1e-9);
            Assert.Equal(3, r.GageType);
            Assert.Equal(2, r.TypeOfBridge);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template36WritesTheTemplateId()
        {
            var t = Writer().Template36;
            // MinimumTemperature is written and compared as text and must come back unchanged.
            t.MinimumTemperature = "1497";
            t.ThermocoupleType = 5;
            t.ColdJunctionCompensationRequired = 1;
            t.ThermocoupleResistance = "1";
            t.SensorResponseTime = "0.000001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(36, Utilities.ComputeValue(89, 82));
            reader.Template36.Decode();

            var r = reader.Template36;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal("1497", r.MinimumTemperature);
            // Thermocouple type and the cold-junction flag come back exactly.
            Assert.Equal(5, r.ThermocoupleType);
            Assert.Equal(1, r.ColdJunctionCompensationRequired);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template37EncodesStraightAfterConstruction()
        {
            var t = Writer().Template37;
            t.MinimumTemperature = "1646";
            t.ResistanceR0 = "1";
            t.RTDCurve = 5;
            // The coefficient is compared as text, so it must come back in the same exponent form,
            // "-5.775E-07".
            t.CVDCoefficientB32 = "-5.775E-07";
            t.SensorResponseTime = "0.000001";
            t.ExcitationCurrentNominal = "0.000001";
            t.ExcitationCurrentMax = "0.000001";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(37, Utilities.ComputeValue(89, 82));
            reader.Template37.Decode();

            var r = reader.Template37;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal("1646", r.MinimumTemperature);
            Assert.Equal(5, r.RTDCurve);
            Assert.Equal("-5.775E-07", r.CVDCoefficientB32);
            // Period and location are left unset, so both come back as "0".
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "0", "0");
        }

        [Fact]
        public void Template38StartsWhereDecodeReadsAndWritesTheTemplateId()
        {
            var t = Writer().Template38;
            t.MinimumTemperature = "1646";
            t.SteinhartHartCoefficientA = "0.001";
            t.SensorResponseTime = "0.000001";
            t.NominalCurrentExcitation = "0.000001";
            t.MaximumCurrentExcitation = "0.000001";
            t.SelfHeatingConstant = "0.00025";
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";
            t.CalibrationPeriod = "180";
            t.MeasurementLocationId = "77";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(38, Utilities.ComputeValue(89, 82));
            reader.Template38.Decode();

            var r = reader.Template38;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal("1646", r.MinimumTemperature);
            // The Steinhart-Hart coefficient is compared as text and must come back as "0.001".
            Assert.Equal("0.001", r.SteinhartHartCoefficientA);
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "180", "77");
        }

        [Fact]
        public void Template39EncodesStraightAfterConstruction()
        {
            var t = Writer().Template39;
            t.TypeOfPhysicalMeasurand = 7;
            t.MaximumPhysicalValue = "20";
            t.ElectricalValuePrecision = 1;
            t.SensorInputImpedance = "1";
            t.SensorResponseTime = "0.000001";
            t.PowerSupplyType = 2;
            t.CalibrationDate = _date;
            t.CalibrationInitials = "XYZ";

            var reader = TransferWhole(t.Encode);
            Assert.Equal(39, Utilities.ComputeValue(89, 82));
            reader.Template39.Decode();

            var r = reader.Template39;
            AssertBasicTeds(reader.BasicTeds, 6);
            // The measurand type, maximum value and power supply type come back exactly.
            Assert.Equal(7, r.TypeOfPhysicalMeasurand);
            Assert.Equal("20", r.MaximumPhysicalValue);
            Assert.Equal(2, r.PowerSupplyType);
            // As with templates 31 and 37, period and location are unset and expected as "0".
            AssertCalibration(r.CalibrationDate, r.CalibrationInitials, r.CalibrationPeriod, r.MeasurementLocationId, "0", "0");
        }
    }
}
