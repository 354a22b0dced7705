/*
 * Property bag for template 25 data. It is the only template here that stores its numeric values
 * as double rather than float. Besides single sensitivity and cut-off values, it carries low and
 * high variants and three selector ints, plus calibration date, initials and period. Nothing
 * checks the values.
 */
using System;

namespace Core.Model
{
    public class Template25
    {
        /// <summary>
        /// Selector1 to Selector3 are plain ints with no range check in this class.
        /// </summary>
        public int Selector1 { get; set; }
        public int Selector2 { get; set; }
        public double SensitivityAtRefCondition { get; set; }
        public double HighPassCutOffFrequency { get; set; }
        /// <summary>
        /// DefaultSensitivity and SupportsMultiplexerMode are ints stored alongside the low and
        /// high sensitivity pairs; this class does not choose between the pairs.
        /// </summary>
        public int DefaultSensitivity { get; set; }
        public int SupportsMultiplexerMode { get; set; }
        public double LowSensitivityAtRef { get; set; }
        public double HighSensitivityAtRef { get; set; }
        public double LowSensitivityHighPassCutOffFrequency { get; set; }
        public double HighSensitivityHighPassCutOffFrequency { get; set; }
        public double StiffnessOfTransducer { get; set; }
        public double MassBelowGage { get; set; }
        public double PhaseCorrectionAtRefCondition { get; set; }
        public int SensitivityDirection { get; set; }
        public double TransducerWeight { get; set; }
        public int Polarity { get; set; }
        public int Selector3 { get; set; }
        public double LowPassCutOffFrequency { get; set; }
        public double ResonanseFrequency { get; set; }
        public double QualityFactorAtFRes { get; set; }
        public double AmplitudeSlope { get; set; }
        public double TemperatureCoefficient { get; set; }
        public double ReferenceFrequency { get; set; }
        public double ReferenceTemperature { get; set; }
        public DateTime CalibrationDate { get; set; }
        public string CalibrationInitials { get; set; }
        public int CalibrationPreiod { get; set; }
        /// <summary>
        /// Named MeasurementLocation, without the Id suffix used by the other templates, so code
        /// mapping members by name must handle it separately.
        /// </summary>
        public int MeasurementLocation { get; set; }
    }
}
