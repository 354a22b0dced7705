using System;

namespace TedsBasic.ViewModel
{    
    /// <summary>
    /// Data model for a bridge-sensor data sheet, kept as plain values.
    /// </summary>
    public class Template39
    {
        /// <summary>
        /// The setters are internal, so code outside this assembly can read the fields but cannot
        /// set them.
        /// </summary>
        public Int32 ElectricalValuePrecision { get; internal set; }
        public Single ExcitationLevelMax { get; internal set; }
        public Single ExcitationLevelMin { get; internal set; }
        public Single ExcitationLevelNominal { get; internal set; }
        public Single MaximumElectricalOutput { get; internal set; }
        public Single MaximumPhysicalValue { get; internal set; }
        public Single MinimumElectricalOutput { get; internal set; }
        public Single MinimumPhysicalValue { get; internal set; }
        public Int32 PowerSupplyType { get; internal set; }
        public Single SensorInputImpedance { get; internal set; }
        public Single SensorResponseTime { get; internal set; }
        public Int32 TypeOfPhysicalMeasurand { get; internal set; }
    }
}
