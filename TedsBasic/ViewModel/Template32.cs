/*
 * Holds a template's values as plain numbers: integer codes for unit, full-scale value and mapping
 * method, and floats for ranges, resistances, excitation current and response time.
 */
namespace TedsBasic.ViewModel
{
    /// <summary>
    /// The setters are internal, so only code in the same assembly can assign these properties;
    /// from outside they are read-only.
    /// </summary>
    public class Template32
    {
        public float ExcitationCurrentMax { get; internal set; }
        public float ExcitationCurrentNominal { get; internal set; }
        public int FullScaleElectricalValue { get; internal set; }
        public int MappingMethod { get; internal set; }
        public float MaximumPhysicalValue { get; internal set; }
        public float MaximumResistance10 { get; internal set; }
        public float MaximumResistance16 { get; internal set; }
        public float MaximumResistance32 { get; internal set; }
        public float MaximumResistance7 { get; internal set; }
        public float MinimumPhysicalValue { get; internal set; }
        public float MinimumResistance10 { get; internal set; }
        public float MinimumResistance16 { get; internal set; }
        public float MinimumResistance32 { get; internal set; }
        public float MinimumResistance7 { get; internal set; }
        public float ResponseTime { get; internal set; }
        public int Unit { get; internal set; }
    }
}
