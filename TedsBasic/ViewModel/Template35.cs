/*
 * Holds the values of a template 35 description as plain properties. GageType and TypeOfBridge are
 * ints and the rest are floats, readable anywhere but settable only from inside the same assembly.
 */
namespace TedsBasic.ViewModel
{
    public class Template35
    {
        /// <summary>
        /// No constructor or initializers are given, so every property starts at zero until code in
        /// this assembly assigns it.
        /// </summary>
        public float AreOfEachGageElement { get; internal set; }
        public float ExcitationVoltageMax { get; internal set; }
        public float ExcitationVoltageNominal { get; internal set; }
        public float GageFactor { get; internal set; }
        public int GageType { get; internal set; }
        public float MaxmimumElectricalOutput { get; internal set; }
        public float MinimumElectricalOutput { get; internal set; }
        public float NegativeFullScaleStrain { get; internal set; }
        public float PoissonCoefficientAfterInstallation { get; internal set; }
        public float PositiveFullScaleStrain { get; internal set; }
        public float ResistanceOfEachBridgeElement { get; internal set; }
        public float ResponseTime { get; internal set; }
        public float TransverseSensitiviy { get; internal set; }
        public int TypeOfBridge { get; internal set; }
        public float YoungsModulus { get; internal set; }
        public float ZeroOffsetAfterInstallation { get; internal set; }
    }
}
