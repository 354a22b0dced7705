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
        private readonly DateTime _date = new DateTime(2024, 3, 15);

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
            GlobalData.Data = new byte[336];
            var memory = ReaderImage.Pack(encode());
            var reader = new MainViewModel(new RecordingWrapper());
            ReaderImage.Expand(ReaderImage.Answer(memory, 'z'));
            Assert.Equal(template, Utilities.ComputeValue(153, 146));
            return reader;
        }

        private static void Near(double expected, string actual, double tolerance)
        {
            Assert.InRange(double.Parse(actual), expected - tolerance, expected + tolerance);
        }

        private static void AssertBasicTeds(BasicTedsViewModel teds, int manufacturerId)
        {
            Assert.Equal(manufacturerId, teds.ManufacturerId);
            Assert.Equal(4321, teds.ModelNumber);
            Assert.Equal("C", teds.VersionLetter);
            Assert.Equal(17, teds.VersionNumber);
            Assert.Equal(765432, teds.SerialNumber);
        }

        [Fact]
        public void Template0()
        {
            var writer = Writer();
            var t = writer.Template0;
            t.CalibrationDate = _date;
            t.SensitivityAtRefCondition = "0.1";
            t.ReferenceFrequency = "100";
            t.HighPassCutOffFrequency = "0.5";
            t.Polarity = 1;
            t.SensitivityDirection = 2;
            t.MeasurementLocationId = "300";

            var reader = Transfer(t.Encode, 0);
            reader.Template0.Decode();

            var r = reader.Template0;
            AssertBasicTeds(reader.BasicTeds, 6);
            Assert.Equal(_date, r.CalibrationDate);
            Near(0.1, r.SensitivityAtRefCondition, 0.1 * 0.0002);
            Near(100, r.ReferenceFrequency, 100 * 0.03);
            Near(0.5, r.HighPassCutOffFrequency, 0.5 * 0.002);
            Assert.Equal(1, r.Polarity);
            Assert.Equal(2, r.SensitivityDirection);
            Assert.Equal("300", r.MeasurementLocationId);
        }

        [Fact]
        public void Template25EachSelector1Block()
        {
            for (var selector1 = 0; selector1 < 4; selector1++)
            {
                var writer = Writer();
                var t = writer.Template25;
                t.Selector1 = selector1;
                // 40 bytes of memory hold Selector1's blocks 1 and 3 only without the transfer function.
                t.Selector2 = 1 - selector1 % 2;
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
                Assert.Equal(selector1, r.Selector1);
                Assert.Equal(1 - selector1 % 2, r.Selector2);
                if (selector1 == 0 || selector1 == 2)
                {
                    Near(0.01, r.SensitivityAtRefCondition, 0.01 * 0.0003);
                    Near(0.5, r.HighPassCutOffFrequency, 0.5 * 0.06);
                }
                if (selector1 == 1 || selector1 == 3)
                {
                    Assert.Equal(2, r.DefaultSensitivity);
                    Assert.Equal(1, r.SupportsMultiplexerMode);
                    Near(0.001, r.LowSensitivityAtRef, 0.001 * 0.0003);
                    Near(0.1, r.HighSensitivityAtRef, 0.1 * 0.0003);
                    Near(0.2, r.LowSensitiviyHighPassCutOffFrequency, 0.2 * 0.06);
                    Near(1, r.HighSensitivityHighPassCutOffFrequency, 0.06);
                }
                if (selector1 >= 2)
                {
                    Near(5000000, r.StiffnessOfTransducer, 5000000 * 0.2);
                    Near(2, r.MassBelowGage, 2 * 0.2);
                }
                if (selector1 == 3)
                {
                    Near(1.5, r.PhaseCorrectionAtRefCondition, 0.1);
                }
                if (selector1 % 2 == 0)
                {
                    Near(1000, r.LowPassCutOffFrequency, 1000 * 0.1);
                    Near(20000, r.ResonanseFrequency, 20000 * 0.02);
                    Near(20, r.QualityFactorAtFRes, 20 * 0.02);
                    Near(-1.5, r.AmplitudeSlope, 0.1);
                    Near(0.1, r.TemperatureCoefficient, 0.025);
                }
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
            Assert.Equal("LAB/X", r.Producer.TrimEnd());
        }
    }
}
