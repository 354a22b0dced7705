/*
 * Property bag for template 30 data: physical range, voltage output ranges, response time and
 * power supply limits. Unlike most templates here, it has no calibration date or location id.
 */
namespace Core.Model
{
    public class Template30
    {
        public int PhysicalMeasurand { get; set; }
        public float MinimumPhysicalValue { get; set; }
        public float MaximumPhysicalValue { get; set; }
        public int ElectricalValuePrecision { get; set; }
        /// <summary>
        /// The 11 and 32 suffixes give two separate min and max voltage pairs. Nothing keeps a
        /// minimum below its maximum.
        /// </summary>
        public float MinimumVoltageOutput11 { get; set; }
        public float MaximumVoltageOutput11 { get; set; }
        public float MinimumVoltageOutput32 { get; set; }
        public float MaximumVoltageOutput32 { get; set; }
        public int Acdc { get; set; }
        public float SensorOutputImpendance { get; set; }
        public float ResponseTime { get; set; }
        public int PowerRequirements { get; set; }
        public float PowerSupplyLevelNominal { get; set; }
        public float PowerSupplyLevelMin { get; set; }
        public float PowerSupplyLevelMax { get; set; }
        public int PowerSupplyType { get; set; }
        public float MaxCurrentAtNomPower { get; set; }
    }
}
