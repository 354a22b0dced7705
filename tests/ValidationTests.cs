/*
 * Tests check the validation messages that the view model's templates report through their string
 * indexers. Each test sets a template's text property to a sample value, then reads the indexer
 * with that property's name. An empty string means the value passed, and any other result is the
 * exact message expected.
 */
using TedsBasic.ViewModel;
using Xunit;

namespace TedsBasic.Tests
{
    /// <summary>The IDataErrorInfo indexers that the window's text fields show.</summary>
    public class ValidationTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own view
        /// model and values set in one test don't reach another.
        /// </summary>
        private readonly MainViewModel _vm = new MainViewModel(new RecordingWrapper());

        [Fact]
        public void Template0RangeAndIntegerChecks()
        {
            var t = _vm.Template0;
            t.SensitivityAtRefCondition = "0.5";
            Assert.Equal("", t["SensitivityAtRefCondition"]);
            t.SensitivityAtRefCondition = "50";
            // 50 is above the upper bound of 49, so the same value that passed above now fails on
            // range.
            Assert.Equal("Sensitivity @ reference condition must be between 100E-6 and 49.", t["SensitivityAtRefCondition"]);
            t.ReferenceFrequency = "abc";
            // For this template, text that won't parse reports the range message rather than the
            // "only numbers" message that Template25 gives for "steep".
            Assert.Equal("Reference frequency must be between 10 and 19000.", t["ReferenceFrequency"]);
            t.MeasurementLocationId = "12";
            Assert.Equal("", t["MeasurementLocationId"]);
            t.MeasurementLocationId = "1.5";
            // "12" passes but "1.5" fails, so this field takes whole numbers only.
            Assert.Equal("Measurement location must include only numbers.", t["MeasurementLocationId"]);
        }

        [Fact]
        public void Template25RangeParseInitialsAndPeriodChecks()
        {
            var t = _vm.Template25;
            t.ReferenceTemperature = "23";
            Assert.Equal("", t["ReferenceTemperature"]);
            t.ReferenceTemperature = "31";
            Assert.Equal("Reference temperature must be between 15 and 30.", t["ReferenceTemperature"]);
            t.AmplitudeSlope = "steep";
            Assert.Equal("Amplitude slope must include only numbers.", t["AmplitudeSlope"]);
            t.CalibrationInitials = "AB";
            Assert.Equal("", t["CalibrationInitials"]);
            // "ABCD" fails on its four characters, while "A1" below passes the length check and
            // fails only because it has a digit.
            t.CalibrationInitials = "ABCD";
            Assert.Equal("Calibration initials must be 3 characters or less.", t["CalibrationInitials"]);
            t.CalibrationInitials = "A1";
            Assert.Equal("Calibration initials must be letters.", t["CalibrationInitials"]);
            t.CalibrationPeriod = "4095";
            Assert.Equal("", t["CalibrationPeriod"]);
            // 4095 passes and 4096 fails, so the upper bound is inclusive.
            t.CalibrationPeriod = "4096";
            Assert.Equal("Calibration period must be between 0 and 4095.", t["CalibrationPeriod"]);
            t.CalibrationPeriod = "year";
            Assert.Equal("Calibration period must include only numbers.", t["CalibrationPeriod"]);
            t.MeasurementLocation = "x";
            Assert.Equal("Measurement location must include only numbers.", t["MeasurementLocation"]);
        }

        [Fact]
        public void Template100And101SensitivityLimitsAndProducerLength()
        {
            _vm.Template100.SensitivityAtRefCondition = "0.0005";
            // The message gives a lower bound of 100E-5, so 0.0005 (50E-5) falls below it here,
            // while Template101's bound of 100E-6 lets the same value pass.
            Assert.Equal("Sensitivity @ reference condition must be between 100E-5 and 49.", _vm.Template100["SensitivityAtRefCondition"]);
            _vm.Template101.SensitivityAtRefCondition = "0.0005";
            Assert.Equal("", _vm.Template101["SensitivityAtRefCondition"]);
            _vm.Template101.SensitivityAtRefCondition = "0.00005";
            Assert.Equal("Sensitivity @ reference condition must be between 100E-6 and 49.", _vm.Template101["SensitivityAtRefCondition"]);
            // Exactly 20 characters passes and 21 fails, so the 20-character limit is inclusive.
            _vm.Template100.Producer = new string('A', 20);
            Assert.Equal("", _vm.Template100["Producer"]);
            _vm.Template101.Producer = new string('A', 21);
            Assert.Equal("Producer must contain 20 char maximum.", _vm.Template101["Producer"]);
        }

        [Fact]
        public void Templates1And12And24ReportTextThatIsNotANumber()
        {
            _vm.Template1.AmplitudeSlope = "2.5";
            Assert.Equal("", _vm.Template1["AmplitudeSlope"]);
            _vm.Template1.AmplitudeSlope = "2.5.5";
            Assert.Equal("Amplitude slope must include only numbers.", _vm.Template1["AmplitudeSlope"]);
            _vm.Template12.Prepolarized = "1";
            Assert.Equal("", _vm.Template12["Prepolarized"]);
            _vm.Template12.Prepolarized = "0.5";
            Assert.Equal("Prepolarized must include only numbers.", _vm.Template12["Prepolarized"]);
            // A null value is reported as not a number, not as empty or as out of range.
            _vm.Template24.ReferenceTemperature = null;
            Assert.Equal("Reference temperature must include only numbers.", _vm.Template24["ReferenceTemperature"]);
        }

        [Fact]
        public void Template33ElevenBitElectricalOutputStaysWithinItsField()
        {
            var t = _vm.Template33;
            t.MinimumElectricalOutput11 = "0.001";
            Assert.Equal("", t["MinimumElectricalOutput11"]);
            // 0.001 is inside the range, but 0.002 is above the upper bound of 0.001047.
            t.MinimumElectricalOutput11 = "0.002";
            Assert.Equal("Minimum electrical output must be between -0.001 and 0.001047.", t["MinimumElectricalOutput11"]);
        }
    }
}
