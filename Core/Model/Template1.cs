/*
 * Mutable property bag for template 1 data: calibration date, sensitivity, several frequencies and
 * factors, direction and location id. There is no logic or range check.
 */
using System;

namespace Core.Model
{
    public class Template1
    {
        public DateTime CalibrationDate { get; set; }
        public float SensitivityAtRefCondition { get; set; }
        public float ReferenceFrequency { get; set; }
        public float HighPassCutOffFrequency { get; set; }
        /// <summary>
        /// Polarity is an int here rather than the bool in Template0, so values convert explicitly
        /// between the two.
        /// </summary>
        public int Polarity { get; set; }
        public float LowPassCutOffFrequency { get; set; }
        public float ResonanceFrequency { get; set; }
        public float QualityFactorAtFRes { get; set; }
        public float AmplitudeSlope { get; set; }
        public float PhaseCorrectionAtFref { get; set; }
        public float TemperatureCoefficient { get; set; }
        public int SensitivityDirection { get; set; }
        public int MeasurementLocationId { get; set; }
    }
}
