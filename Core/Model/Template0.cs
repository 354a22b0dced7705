/*
 * Mutable property bag for template 0 data, with no logic or validation. Polarity is a bool,
 * unlike the int used by several other templates.
 */
using System;

namespace Core.Model
{
    public class Template0
    {
        public DateTime CalibrationDate { get; set; }
        public float SensitivityAtRefCondition { get; set; }
        public float ReferenceFrequency { get; set; }
        public float HighPassCutOffFrequency { get; set; }
        public bool Polarity { get; set; }


        public int Direction { get; set; }
        public int MeasurementLocationId { get; set; }
    }
}
