/*
 * Holds one record's values for template 39 as integer and float properties. Their setters are
 * internal, so only code in the same assembly can assign them, while any caller can read them.
 */
namespace TedsBasic.ViewModel
{    
    public class Template39
    {
        public int ElectricalValuePrecision { get; internal set; }
        public float ExcitationLevelMax { get; internal set; }
        public float ExcitationLevelMin { get; internal set; }
        public float ExcitationLevelNominal { get; internal set; }
        public float MaximumElectricalOutput { get; internal set; }
        public float MaximumPhysicalValue { get; internal set; }
        public float MinimumElectricalOutput { get; internal set; }
        public float MinimumPhysicalValue { get; internal set; }
        public int PowerSupplyType { get; internal set; }
        public float SensorInputImpedance { get; internal set; }
        public float SensorResponseTime { get; internal set; }
        public int TypeOfPhysicalMeasurand { get; internal set; }
    }
}
