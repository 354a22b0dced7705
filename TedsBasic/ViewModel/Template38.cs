/*
 * Holds the eleven float values of a Template38 record, each readable publicly but settable only
 * from code in the same assembly.
 */
namespace TedsBasic.ViewModel
{
    public class Template38
    {
        /// <summary>
        /// No constructor or initializers are declared, so every property starts at 0 until code in
        /// the assembly assigns it.
        /// </summary>
        public float MaximumCurrentExcitation { get; internal set; }

        public float MaximumResistanceOutput { get; internal set; }

        public float MaximumTemperature { get; internal set; }

        public float MinimumResistanceOutput { get; internal set; }

        public float MinimumTemperature { get; internal set; }

        public float NominalCurrentExcitation { get; internal set; }

        public float SelfHeatingConstant { get; internal set; }

        public float SensorResponseTime { get; internal set; }

        public float SteinhartHartCoefficientA { get; internal set; }

        public float SteinhartHartCoefficientB { get; internal set; }

        public float SteinhartHartCoefficientC { get; internal set; }

    }
}
