/*
 * Holds template 12 data: calibration date, a fixed-frequency sensitivity, a prepolarized flag
 * stored as an int, and a location id.
 */
using System;

namespace Core.Model
{
    public class Template12
    {
        public DateTime CalibrationDate { get; set; }
        public float SensitivityAt250Hz { get; set; }
        public int Prepolarized { get; set; }
        public int MeasurementLocationId { get; set; }
    }
}
