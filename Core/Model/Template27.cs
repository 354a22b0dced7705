/*
 * Property bag for template 27 data, with float values and int flags, plus calibration date,
 * initials and period. Its low and high sensitivity pair sits beside a single sensitivity and an
 * int default selector. It has two resonance frequencies, each with its own quality factor.
 * Nothing here validates or links the values.
 */
using System;

namespace Core.Model
{
    public class Template27
    {
        public int ExtendedFunctionality { get; set; }
        public float SensitivityAtRefCondition { get; set; }
        /// <summary>
        /// DefaultSensitivity is stored as an int next to the low and high values; this class does
        /// not choose between the pair.
        /// </summary>
        public int DefaultSensitivity { get; set; }
        public int SupportsMultiplexerMode { get; set; }
        public float LowSensitivityAtRefCondition { get; set; }
        public float HighSensitivityAtRefCondition { get; set; }
        public float ReferenceFrequency { get; set; }
        public int PolarizationVoltage { get; set; }
        public int SystemTestAvalilable { get; set; }
        public float TestGain { get; set; }
        public int MicrophoneType { get; set; }
        public int MicrophoneSize { get; set; }
        public float EquivMicrophoneVolume { get; set; }
        /// <summary>
        /// TransferFunctionSpecified and ActuatorCorrectedResponse are int flags with no range
        /// check.
        /// </summary>
        public int TransferFunctionSpecified { get; set; }
        public int ActuatorCorrectedResponse { get; set; }
        public float LowestHighPassCutOffFrequency { get; set; }
        public float HighPassCutOffFrequency { get; set; }
        public float FLowLift { get; set; }
        public float FHighFLowLift { get; set; }
        public float ResonanceFrequency { get; set; }
        public float QualityFactorAtFRes { get; set; }
        public float SecondResonanceFrequency { get; set; }
        public float QualityFactorAtSecondFRes { get; set; }
        public int Polarity { get; set; }
        /// <summary>
        /// The calibration members match those in Template25 and Template33 but use the spelling
        /// CalibrationPeriod.
        /// </summary>
        public DateTime CalibrationDate { get; set; }
        public string CalibrationInitials { get; set; }
        public int CalibrationPeriod { get; set; }
        public int MeasurementLocationId { get; set; }
    }
}
