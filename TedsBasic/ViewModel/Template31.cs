/*
 * Holds field values for another template as plain properties, with choices and units as int and
 * measured quantities as float.
 */
namespace TedsBasic.ViewModel
{
    /// <summary>
    /// The setters are internal, so only code in this assembly can fill an instance. Callers
    /// outside it can only read the values.
    /// </summary>
    public class Template31
    {
        public int FullScaleElectricalValue { get; internal set; }
        
        public int LoopPowered { get; internal set; }
        
        public float MaxCurrent { get; internal set; }
        
        public float MaximumCompliance { get; internal set; }
        
        public float MaximumCurrentOutput { get; internal set; }
        
        public float MaximumPhysicalValue { get; internal set; }
        
        public float MinimumCompliance { get; internal set; }
        
        public float MinimumCurrentOutput { get; internal set; }
        
        public float MinimumPhysicalValue { get; internal set; }
        
        public float PowerSupplyLevelMax { get; internal set; }
        
        public float PowerSupplyLevelMin { get; internal set; }
        
        public float PowerSupplyLevelNominal { get; internal set; }
        
        public int PowerSupplyType { get; internal set; }
        
        public float ResponseTime { get; internal set; }
        
        public int Unit { get; internal set; }
    }
}
