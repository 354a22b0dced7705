/*
 * Holds a set of float and int values for another template; every setter is internal, so only code
 * in the same assembly can assign them, and the class has no behaviour or checks of its own.
 */
namespace TedsBasic.ViewModel
{
    public class Template34
    {
        /// <summary>
        /// Each full-scale output has an 11 and a 32 variant and no 19 variant, unlike the three
        /// output pairs Template33ViewModel keeps.
        /// </summary>
        public float ElectricalOutputAtNegativeFullScale11 { get; internal set; }

        public float ElectricalOutputAtNegativeFullScale32 { get; internal set; }

        public float ElectricalOutputAtPositiveFullScale11 { get; internal set; }

        public float ElectricalOutputAtPositiveFullScale32 { get; internal set; }

        public int ElectricalValuePrecision { get; internal set; }

        public float ExcitationAmplitudeMax { get; internal set; }

        public float ExcitationAmplitudeNominal { get; internal set; }

        public float ExcitationFrequencyMax { get; internal set; }

        public float ExcitationFrequencyMin { get; internal set; }

        public float ExcitationFrequencyNominal { get; internal set; }

        public float NegativeFullScalePosition { get; internal set; }

        public float PositiveFullScalePosition { get; internal set; }

        public float ResponseTime { get; internal set; }

        public float SensorInputImpedance { get; internal set; }

        public int TypeOfPhysicalMeasurand { get; internal set; }
    }
}
