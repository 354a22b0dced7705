/*
 * Holds the values of sensor template 37 as plain properties: curve coefficients, excitation
 * currents, temperature and output limits, R0 resistance and response time.
 */
namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Setters are internal, so only code in this assembly can fill an instance. Every value is
    /// float except R0Resistance and RTDCurve.
    /// </summary>
    public class Template37 
    {


        public float CVDCoefficientA { get; internal set; }
        public float CVDCoefficientA32 { get; internal set; }
        public float CVDCoefficientB { get; internal set; }
        public float CVDCoefficientB32 { get; internal set; }
        public float CVDCoefficientC { get; internal set; }
        public float CVDCoefficientC32 { get; internal set; }
        public float ExcitationCurrentMax { get; internal set; }
        public float ExcitationCurrentNominal { get; internal set; }
        public float MaxElectricalOutput { get; internal set; }
        public float MaximumTemperature { get; internal set; }
        public float MinimumElectricalOutput { get; internal set; }
        public float MinimumTemperature { get; internal set; }
        /// <summary>
        /// R0Resistance (int) and ResistanceR0 (float) are separate properties with no link between
        /// them.
        /// </summary>
        public int R0Resistance { get; internal set; }
        public float ResistanceR0 { get; internal set; }
        public int RTDCurve { get; internal set; }
        public float SensorResponseTime { get; internal set; }


    }
}
