/*
 * Property bag for template 33 data: a physical range, three electrical output ranges, bridge
 * details, excitation limits and calibration fields. Values are stored as given.
 */
using System;

namespace Core.Model
{
    public class Template33
    {
        public int Unit { get; set; }
        public float MinimumPhysicalValue { get; set; }
        public float MaximumPhysicalValue { get; set; }
        public int ValuePrecision { get; set; }
        /// <summary>
        /// Output ranges come in min and max pairs with suffixes 11, 19 and 32. No ordering between
        /// a minimum and its maximum is enforced.
        /// </summary>
        public float MinimumElectricalOutput11 { get; set; }
        public float MaximumElectricalOutput11 { get; set; }
        public float MinimumElectricalOutput19 { get; set; }
        public float MaximumElectricalOutput19 { get; set; }
        public float MinimumElectricalOutput32 { get; set; }
        public float MaximumElectricalOutput32 { get; set; }
        public int BridgeType { get; set; }
        public float BridgeElementImpedance { get; set; }
        public float ResponseTime { get; set; }
        public float ExciationLevelNominal { get; set; }
        public float ExcitationLevelMin { get; set; }
        public float ExcitationLevelMax { get; set; }
        /// <summary>
        /// Calibration date, initials, period and location id follow the same pattern as Template25
        /// and Template27.
        /// </summary>
        public DateTime CalibrationDate { get; set; }
        public string CalibrationInitials { get; set; }
        public int CalibrationPeriod { get; set; }
        public int MeasurementLocationId { get; set; }
    }
}
