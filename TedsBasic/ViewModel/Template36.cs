/*
 * Plain data holder for eight template 36 values; the setters are internal, so only code in the
 * same assembly can assign them, while any code can read them.
 */
namespace TedsBasic.ViewModel
{
    public class Template36
    {
        public int ColdJunctionCompensationRequired { get; internal set; }

        public float MaximumElectricalOutput { get; internal set; }

        public float MaximumTemperature { get; internal set; }

        public float MinimumElectricalOutput { get; internal set; }

        public float MinimumTemperature { get; internal set; }

        public float SensorResponseTime { get; internal set; }

        public float ThermocoupleResistance { get; internal set; }

        public int ThermocoupleType { get; internal set; }
    }
}
