/*
 * Backs an editing form for one template: it holds every field as a bindable property, checks
 * typed text per property through IDataErrorInfo, and converts between those properties, a
 * Core.Model.Template33 and a packed bit layout. The constructor fills the pick lists and copies
 * the model in through LoadFromModel, and SaveToModel parses the strings back into a new model.
 * Decode and Encode walk the bit layout field by field with a running begin/end cursor, so each
 * field's position depends on the widths of every field before it. ValuePrecision decides which
 * electrical-output pair is read or written. The identity fields go to and from the parent's
 * BasicTeds rather than this object.
 */
using System;
using System.Collections.ObjectModel;

using Core.Common;
using Core.Services;
namespace TedsBasic.ViewModel
{
    public class Template33ViewModel : Core.Common.ViewModelBase, System.ComponentModel.IDataErrorInfo, ITemplateViewModel
    {
        #region Member Data
        /// <summary>
        /// The model given to the constructor; SaveToModel returns a new Template33 instead of
        /// changing this one.
        /// </summary>
        private Core.Model.Template33 _model;
        /// <summary>
        /// Supplies BasicTeds, which Decode writes and Encode reads for the manufacturer, model,
        /// version and serial fields, so it must be usable before either is called.
        /// </summary>
        private MainViewModel _parent;

        /// <summary>
        /// Unit, ValuePrecision and BridgeType are plain integers that Encode writes unchanged into
        /// 6-, 2- and 2-bit fields.
        /// </summary>
        private int _unit;
        /// <summary>
        /// Numeric fields are kept as strings: text that does not parse can sit here, the indexer
        /// reports it, and SaveToModel and Encode parse it again when they run.
        /// </summary>
        private String _minimumPhysicalValue;
        private String _maximumPhysicalValue;
        private int _valuePrecision;
        /// <summary>
        /// Only the pair matching ValuePrecision is read by Decode or written by Encode; the other
        /// two pairs keep whatever text they last held.
        /// </summary>
        private String _minimumElectricalOutput11;
        private String _maximumElectricalOutput11;
        private String _minimumElectricalOutput19;
        private String _maximumElectricalOutput19;
        private String _minimumElectricalOutput32;
        private String _maximumElectricalOutput32;
        private int _bridgeType;
        private String _bridgeElementImpedance;
        private String _responseTime;
        private String _excitationLevelNominal;
        private String _excitationLevelMin;
        private String _excitationLevelMax;
        private DateTime _calibrationDate;
        private String _calibrationInitials;
        private String _calibrationPeriod;
        private String _measurementLocationId;

        /// <summary>
        /// Taken from ManufacturerService.Instance in the constructor; Encode turns the
        /// manufacturer id into the stored code with it and Decode turns the code back into an id.
        /// </summary>
        private ManufacturerService _manufacturerService;
        #endregion

        #region Public Properties
        public ObservableCollection<string> UnitsCollection { get; set; }
        public ObservableCollection<string> Precision { get; set; }
        public ObservableCollection<string> BridgeTypeCollection { get; set; }

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged even when the value is
        /// unchanged; the name strings must match the property names exactly or bound controls will
        /// not refresh.
        /// </summary>
        public int Unit
        {
            get { return _unit; }
            set { _unit = value; NotifyPropertyChanged("Unit"); }
        }

        public String MinimumPhysicalValue
        {
            get { return _minimumPhysicalValue; }
            set { _minimumPhysicalValue = value; NotifyPropertyChanged("MinimumPhysicalValue"); }
        }

        public String MaximumPhysicalValue
        {
            get { return _maximumPhysicalValue; }
            set { _maximumPhysicalValue = value; NotifyPropertyChanged("MaximumPhysicalValue"); }
        }

        public int ValuePrecision
        {
            get { return _valuePrecision; }
            set { _valuePrecision = value; NotifyPropertyChanged("ValuePrecision"); }
        }

        public String MinimumElectricalOutput11
        {
            get { return _minimumElectricalOutput11; }
            set { _minimumElectricalOutput11 = value; NotifyPropertyChanged("MinimumElectricalOutput11"); }
        }

        public String MaximumElectricalOutput11
        {
            get { return _maximumElectricalOutput11; }
            set { _maximumElectricalOutput11 = value; NotifyPropertyChanged("MaximumElectricalOutput11"); }
        }

        public String MinimumElectricalOutput19
        {
            get { return _minimumElectricalOutput19; }
            set { _minimumElectricalOutput19 = value; NotifyPropertyChanged("MinimumElectricalOutput19"); }
        }

        public String MaximumElectricalOutput19
        {
            get { return _maximumElectricalOutput19; }
            set { _maximumElectricalOutput19 = value; NotifyPropertyChanged("MaximumElectricalOutput19"); }
        }

        public String MinimumElectricalOutput32
        {
            get { return _minimumElectricalOutput32; }
            set { _minimumElectricalOutput32 = value; NotifyPropertyChanged("MinimumElectricalOutput32"); }
        }

        public String MaximumElectricalOutput32
        {
            get { return _maximumElectricalOutput32; }
            set { _maximumElectricalOutput32 = value; NotifyPropertyChanged("MaximumElectricalOutput32"); }
        }

        public int BridgeType
        {
            get { return _bridgeType; }
            set { _bridgeType = value; NotifyPropertyChanged("BridgeType"); }
        }

        public String BridgeElementImpedance
        {
            get { return _bridgeElementImpedance; }
            set { _bridgeElementImpedance = value; NotifyPropertyChanged("BridgeElementImpedance"); }
        }

        public String ResponseTime
        {
            get { return _responseTime; }
            set { _responseTime = value; NotifyPropertyChanged("ResponseTime"); }
        }

        public String ExcitationLevelNominal
        {
            get { return _excitationLevelNominal; }
            set { _excitationLevelNominal = value; NotifyPropertyChanged("ExcitationLevelNominal"); }
        }

        public String ExcitationLevelMin
        {
            get { return _excitationLevelMin; }
            set { _excitationLevelMin = value; NotifyPropertyChanged("ExcitationLevelMin"); }
        }

        public String ExcitationLevelMax
        {
            get { return _excitationLevelMax; }
            set { _excitationLevelMax = value; NotifyPropertyChanged("ExcitationLevelMax"); }
        }

        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set { _calibrationDate = value; NotifyPropertyChanged("CalibrationDate"); }
        }

        public String CalibrationInitials
        {
            get { return _calibrationInitials; }
            set { _calibrationInitials = value; NotifyPropertyChanged("CalibrationInitials"); }
        }

        public String CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set { _calibrationPeriod = value; NotifyPropertyChanged("CalibrationPeriod"); }
        }

        public String MeasurementLocationId
        {
            get { return _measurementLocationId; }
            set { _measurementLocationId = value; NotifyPropertyChanged("MeasurementLocationId"); }
        }


        /// <summary>
        /// Returns null, so nothing is reported for the object as a whole; every check is per
        /// property in the indexer below.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Bindings call this with a property name and treat an empty string as valid. Checks run
        /// in order and a later failing check overwrites an earlier message, so only the last
        /// failure for a field is reported. Names not listed here, such as Unit, ValuePrecision,
        /// BridgeType and CalibrationDate, always yield an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                if (columnName == "MinimumPhysicalValue")
                {
                    float f = 0;
                    // Single.TryParse without a culture argument uses the current culture, so the
                    // accepted decimal separator depends on the machine's settings; the same holds
                    // for the Parse and ToString calls elsewhere in this class.
                    if (!Single.TryParse(MinimumPhysicalValue, out f))
                    {
                        result = "Minimum physical value must include only numbers.";
                    }

                    if ((f < Single.MinValue) || (f > Single.MaxValue))
                    {
                        result = string.Format("Minimum physical value must be between {0} and {1}.", Single.MinValue, Single.MaxValue);
                    }
                }

                if (columnName == "MaximumPhysicalValue")
                {
                    float f = 0;
                    if (!Single.TryParse(MaximumPhysicalValue, out f))
                    {
                        result = "Maximum physical value must include only numbers.";
                    }

                    if ((f < Single.MinValue) || (f > Single.MaxValue))
                    {
                        result = string.Format("Maximum physical value must be between {0} and {1}.", Single.MinValue, Single.MaxValue);
                    }
                }

                if (columnName == "MinimumElectricalOutput11")
                {
                    float f = 0;
                    // When parsing fails f is 0, which lies inside -0.001..0.001047, so the number
                    // message is the one that is returned.
                    if (!Single.TryParse(MinimumElectricalOutput11, out f))
                    {
                        result = "Minimum electrical output must include only numbers.";
                    }

                    // Encode stores the value in 11 bits from -0.001 in steps of 0.000001, so the
                    // limits are -0.001 and -0.001 + 2047 steps. They are checked as doubles
                    // against a float, so values very close to a limit can pass or fail depending on
                    // float rounding.
                    if (f < -0.001 || f > 0.001047)
                    {
                        result = "Minimum electrical output must be between -0.001 and 0.001047.";
                    }
                }

                if (columnName == "MaximumElectricalOutput11")
                {
                    float f = 0;
                    if (!Single.TryParse(MaximumElectricalOutput11, out f))
                    {
                        result = "Maximum electrical output must include only numbers.";
                    }

                    // Each field is checked on its own; nothing here compares the minimum with the
                    // maximum.
                    if (f < -0.001 || f > 0.001047)
                    {
                        result = "Maximum electrical output must be between -0.001 and 0.001047.";
                    }
                }

                if (columnName == "MinimumElectricalOutput19")
                {
                    float f = 0;
                    if (!Single.TryParse(MinimumElectricalOutput19, out f))
                    {
                        result = "Minimum electrical output must include only numbers.";
                    }

                    // With ValuePrecision 1, Encode passes these values to InvConRes with offset
                    // -0.00655 and step 0.000000025 and writes the result into a 19-bit field.
                    if (f < -0.00655 || f > 0.00655)
                    {
                        result = "Minimum electrical output must be between -0.00655 and 0.00655.";
                    }
                }

                if (columnName == "MaximumElectricalOutput19")
                {
                    float f = 0;
                    if (!Single.TryParse(MaximumElectricalOutput19, out f))
                    {
                        result = "Maximum electrical output must include only numbers.";
                    }

                    if (f < -0.00655 || f > 0.00655)
                    {
                        result = "Maximum electrical output must be between -0.00655 and 0.00655.";
                    }
                }

                if (columnName == "MinimumElectricalOutput32")
                {
                    float f = 0;
                    if (!Single.TryParse(MinimumElectricalOutput32, out f))
                    {
                        result = "Minimum electrical output must include only numbers.";
                    }

                    if ((f < Single.MinValue) || (f > Single.MaxValue))
                    {
                        result = string.Format("Minimum electrical output must be between {0} and {1}.", Single.MinValue, Single.MaxValue);
                    }

                }

                if (columnName == "MaximumElectricalOutput32")
                {
                    float f = 0;
                    if (!Single.TryParse(MaximumElectricalOutput32, out f))
                    {
                        result = "Maximum electrical output must include only numbers.";
                    }

                    if ((f < Single.MinValue) || (f > Single.MaxValue))
                    {
                        result = string.Format("Maximum electrical output must be between {0} and {1}.", Single.MinValue, Single.MaxValue);
                    }

                }

                if (columnName == "MaximumElectricalOutput32")
                {
                    float f = 0;
                    if (!Single.TryParse(MaximumElectricalOutput32, out f))
                    {
                        result = "Maximum electrical output must include only numbers.";
                    }
                }

                if (columnName == "BridgeElementImpedance")
                {
                    float f = 0;
                    if (!Single.TryParse(BridgeElementImpedance, out f))
                    {
                        result = "Bridge element impedance must include only numbers.";
                    }

                    // A failed parse leaves f at 0, which is below 1, so for this field the range
                    // message replaces the number message; for example "abc" reports the 1 to
                    // 26200 wording.
                    if (f < 1 || f > 26200)
                    {
                        result = "Bridge element impedance must be between 1 and 26200.";

                    }
                }

                if (columnName == "ResponseTime")
                {
                    float f = 0;
                    if (!Single.TryParse(ResponseTime, out f))
                    {
                        result = "Response time must include only numbers.";
                    }

                    // Both limits exclude 0, so unparsable text also ends with the range message
                    // here.
                    if (f < 1.00e-06 || f > 7.9)
                    {
                        result = "Response time must be between 0.000001 and 7.9.";

                    }
                }

                if (columnName == "ExcitationLevelNominal")
                {
                    float f = 0;
                    if (!Single.TryParse(ExcitationLevelNominal, out f))
                    {
                        result = "Nominal excitation level must include only numbers.";
                    }

                    // The limits are float literals, so the comparison is float to float; the same
                    // 0.1..51.1 range applies to the minimum and maximum excitation fields, and
                    // the three levels are never compared with each other.
                    if (f < 0.1f || f > 51.1f)
                    {
                        result = "Nominal excitation level must be between 0.1 and 51.1.";

                    }
                }

                if (columnName == "ExcitationLevelMin")
                {
                    float f = 0;
                    if (!Single.TryParse(ExcitationLevelMin, out f))
                    {
                        result = "Minimal excitation level must include only numbers.";
                    }

                    if (f < 0.1f || f > 51.1f)
                    {
                        result = "Minimal excitation level must be between 0.1 and 51.1.";

                    }
                }

                if (columnName == "ExcitationLevelMax")
                {
                    float f = 0;
                    if (!Single.TryParse(ExcitationLevelMax, out f))
                    {
                        result = "Maximal excitation level must include only numbers.";
                    }

                    if (f < 0.1f || f > 51.1f)
                    {
                        result = "Maximal excitation level must be between 0.1 and 51.1.";

                    }
                }

                // A null value skips both checks and yields no message; an empty string also
                // passes, since its length is 0 and it has no characters to test.
                if (columnName == "CalibrationInitials" && _calibrationInitials != null)
                {
                    if (_calibrationInitials.Length > 3)
                    {
                        result = "Calibration initials must be 3 characters or less.";
                    }
                    // Runs after the length test, so "ABCD" keeps the length message but "AB1D"
                    // ends with the letters message. Char.IsLetter accepts letters of any script,
                    // not only A to Z.
                    foreach (char c in _calibrationInitials)
                    {
                        if (!Char.IsLetter(c))
                        {
                            result = "Calibration initials must be letters.";
                        }
                    }
                }

                // Only parseability is checked, so any Int32 passes, negative ones included;
                // Encode later writes the number into a 12-bit field.
                if (columnName == "CalibrationPeriod")
                {
                    int f = 0;
                    if (!Int32.TryParse(CalibrationPeriod, out f))
                    {
                        result = "Calibration period must include only numbers.";
                    }
                }

                if (columnName == "MeasurementLocationId")
                {
                    int f = 0;
                    // As with the period, only parseability is checked; Encode writes this number
                    // into an 11-bit field.
                    if (!Int32.TryParse(MeasurementLocationId, out f))
                    {
                        result = "Measurement location must include only numbers.";
                    }
                }


                return result;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// The model must not be null, because LoadFromModel reads every member from it at once.
        /// The parent is only stored here and is first used by Decode or Encode.
        /// </summary>
        public Template33ViewModel(Core.Model.Template33 model, MainViewModel parent)
        {
            this._model = model;
            this._parent = parent;
            this._manufacturerService = ManufacturerService.Instance;

            UnitsCollection = new ObservableCollection<String>() {  "K", "C", "strain", "microstrain", "N", "lb", "kgf", "m/s^2", "ga",
                        "Nm/radian", "Nm", "oz-in", "Pa", "psi", "Kg", "G", "m", "mm", "in", "m/", "mph", "fps", "radians", "degrees", "radian/s",
                        "rpm", "Hz", "g/l", "kg/m^3", "mole/m^3", "mole/l", "m^3/m^3", "l/l", "kg/s", "m^3/s", "m^3/hr", "gpm", "cfm", "l/min", "RH",
                        "%", "Volts", "Volts rms", "Amperes", "Amperes rms", "Watts"};
            // Entry order matters: positions 0, 1 and 2 line up with the ValuePrecision cases in
            // Decode and Encode that handle the 11-, 19- and 32-bit output pairs.
            Precision = new ObservableCollection<String>() { "11 bits", "19 bits", "32 bits" };
            BridgeTypeCollection = new ObservableCollection<String>() { "Quarter", "Half", "Full" };
            LoadFromModel(_model);


        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Copies each model value into its property through the setter, so every field raises
        /// PropertyChanged. Numbers become text through the current culture's ToString, and
        /// SaveToModel parses them back in that same culture. All three electrical-output pairs are
        /// loaded whatever ValuePrecision is. The parameter hides the _model field; the constructor
        /// passes that same field in.
        /// </summary>
        private void LoadFromModel(Core.Model.Template33 _model)
        {
            Unit = _model.Unit;
            MinimumPhysicalValue = _model.MinimumPhysicalValue.ToString();
            MaximumPhysicalValue = _model.MaximumPhysicalValue.ToString();
            ValuePrecision = _model.ValuePrecision;
            MinimumElectricalOutput11 = _model.MinimumElectricalOutput11.ToString();
            MaximumElectricalOutput11 = _model.MaximumElectricalOutput11.ToString();
            MinimumElectricalOutput19 = _model.MinimumElectricalOutput19.ToString();
            MaximumElectricalOutput19 = _model.MaximumElectricalOutput19.ToString();
            MinimumElectricalOutput32 = _model.MinimumElectricalOutput32.ToString();
            MaximumElectricalOutput32 = _model.MaximumElectricalOutput32.ToString();
            BridgeType = _model.BridgeType;
            BridgeElementImpedance = _model.BridgeElementImpedance.ToString();
            ResponseTime = _model.ResponseTime.ToString();
            ExcitationLevelNominal = _model.ExciationLevelNominal.ToString();
            ExcitationLevelMin = _model.ExcitationLevelMin.ToString();
            ExcitationLevelMax = _model.ExcitationLevelMax.ToString();
            CalibrationDate = _model.CalibrationDate;
            CalibrationInitials = _model.CalibrationInitials;
            CalibrationPeriod = _model.CalibrationPeriod.ToString();
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
        }
        #endregion

        #region ITemplateViewModel Methods
        /// <summary>
        /// Builds a fresh Template33 from the current strings. float.Parse and Int32.Parse throw on
        /// text that does not parse, including text of a pair that ValuePrecision does not select,
        /// so every numeric string must parse. The indexer's range limits are not applied here, so
        /// out-of-range values are saved as typed. The initials are copied without checks.
        /// </summary>
        public Core.Model.Template33 SaveToModel()
        {
            return new Core.Model.Template33()
            {
                Unit = Unit,
                MinimumPhysicalValue = float.Parse(MinimumPhysicalValue),
                MaximumPhysicalValue = float.Parse(MaximumPhysicalValue),
                ValuePrecision = ValuePrecision,
                MinimumElectricalOutput11 = float.Parse(MinimumElectricalOutput11),
                MaximumElectricalOutput11 = float.Parse(MaximumElectricalOutput11),
                MinimumElectricalOutput19 = float.Parse(MinimumElectricalOutput19),
                MaximumElectricalOutput19 = float.Parse(MaximumElectricalOutput19),
                MinimumElectricalOutput32 = float.Parse(MinimumElectricalOutput32),
                MaximumElectricalOutput32 = float.Parse(MaximumElectricalOutput32),
                BridgeType = BridgeType,
                BridgeElementImpedance = float.Parse(BridgeElementImpedance),
                ResponseTime = float.Parse(ResponseTime),
                ExciationLevelNominal = float.Parse(ExcitationLevelNominal),
                ExcitationLevelMin = float.Parse(ExcitationLevelMin),
                ExcitationLevelMax = float.Parse(ExcitationLevelMax),
                CalibrationDate = CalibrationDate,
                CalibrationInitials = CalibrationInitials,
                CalibrationPeriod = Int32.Parse(CalibrationPeriod),
                MeasurementLocationId = Int32.Parse(MeasurementLocationId)
            };




        }
        #endregion

        /// <summary>
        /// Reads each field by inclusive bit range through Utilities.ComputeValue or ComputeSingle,
        /// advancing _begin and _end by the field's width, in the same order and widths that Encode
        /// writes. For each span _end = _begin + width - 1; for example the 14-bit manufacturer
        /// field covers bits 8 to 21 and the model number then starts at 22. Identity fields go to
        /// the parent's BasicTeds and the rest through this object's setters, which raise
        /// PropertyChanged.
        /// </summary>
        public void Decode(bool locked = false)
        {

            int value = 0;

            int _begin = 0;
            int _end = 0;


            // Positions: manufacturer 8..21, model number 22..36, version letter 37..41, version
            // number 42..47, serial number 48..71.
            _begin = 8;
            _end = ((_begin + 14) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(value);

            _begin = _end + 1;
            _end = ((_begin + 15) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _parent.BasicTeds.ModelNumber = value;

            _begin = _end + 1;
            _end = ((_begin + 5) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            string _VersionLetter = Utilities.VersionLetter(value);
            _parent.BasicTeds.VersionLetter = _VersionLetter;

            _begin = _end + 1;
            _end = ((_begin + 6) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _parent.BasicTeds.VersionNumber = value;

            _begin = _end + 1;
            _end = ((_begin + 24) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _parent.BasicTeds.SerialNumber = value;

            // These three reads of 8, 2 and 8 bits (72..79, 80..81, 82..89) are not stored, but
            // they move the cursor so Unit and every later field line up; Encode puts the checksum
            // span, a 2-bit 0 and the constant 33 in the matching spans.
            _begin = _end + 1;
            _end = ((_begin + 8) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _begin = _end + 1;
            _end = ((_begin + 2) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            _begin = _end + 1;
            _end = ((_begin + 8) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // Unit occupies bits 90..95; the two 32-bit physical limits follow at 96..127 and
            // 128..159, and the precision at 160..161.
            _begin = _end + 1;
            _end = ((_begin + 6) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            Unit = value;

            _begin = _end + 1;
            _end = ((_begin + 32) - 1);

            // Encode writes this span with the FillData call that takes a float, and ComputeSingle
            // is the matching read.
            MinimumPhysicalValue = Utilities.ComputeSingle(_end, _begin).ToString();

            _begin = _end + 1;
            _end = ((_begin + 32) - 1);

            MaximumPhysicalValue = Utilities.ComputeSingle(_end, _begin).ToString();

            _begin = _end + 1;
            _end = ((_begin + 2) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            ValuePrecision = value;

            // The 2-bit precision selects which output pair is present and how wide it is: 0 reads
            // two 11-bit fields (22 bits), 1 reads two 19-bit fields (38 bits) and 2 reads two
            // 32-bit floats (64 bits). A value of 3 matches no case, so no output bits are
            // consumed and BridgeType is read straight after the precision bits.
            switch (ValuePrecision)
            {
                case 0:
                    _begin = _end + 1;
                    _end = ((_begin + 11) - 1);
                    value = Utilities.ComputeValue(_end, _begin);

                    // ConRes gets the same offset and step (-0.001, 0.000001) that Encode passes
                    // to InvConRes for this field; the two calls must change together or values
                    // will not round-trip.
                    MinimumElectricalOutput11 = Utilities.ConRes(-0.001, 0.000001, value).ToString();

                    _begin = _end + 1;
                    _end = ((_begin + 11) - 1);
                    value = Utilities.ComputeValue(_end, _begin);

                    MaximumElectricalOutput11 = Utilities.ConRes(-0.001, 0.000001, value).ToString();
                    break;

                case 1:
                    _begin = _end + 1;
                    _end = ((_begin + 19) - 1);
                    value = Utilities.ComputeValue(_end, _begin);

                    // Same pairing for the 19-bit fields, with offset -0.00655 and step
                    // 0.000000025 on both sides.
                    MinimumElectricalOutput19 = Utilities.ConRes(-0.00655, 0.000000025, value).ToString();

                    _begin = _end + 1;
                    _end = ((_begin + 19) - 1);
                    value = Utilities.ComputeValue(_end, _begin);

                    MaximumElectricalOutput19 = Utilities.ConRes(-0.00655, 0.000000025, value).ToString();
                    break;

                case 2:
                    _begin = _end + 1;
                    _end = ((_begin + 32) - 1);

                    MinimumElectricalOutput32 = Utilities.ComputeSingle(_end, _begin).ToString();

                    _begin = _end + 1;
                    _end = ((_begin + 32) - 1);

                    MaximumElectricalOutput32 = Utilities.ComputeSingle(_end, _begin).ToString();
                    break;

            }

            // Every field from here on is shifted by the width of the chosen pair, so a wrong
            // ValuePrecision misaligns the rest of the decode.
            _begin = _end + 1;
            _end = ((_begin + 2) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            BridgeType = value;

            _begin = _end + 1;
            _end = ((_begin + 18) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // Impedance uses offset 1 and step 0.1 in an 18-bit field, the same numbers Encode
            // gives InvConRes.
            BridgeElementImpedance = Utilities.ConRes(1, 0.1, value).ToString();

            _begin = _end + 1;
            _end = ((_begin + 6) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // ConRelRes takes 0.000001 and 0.15 over a 6-bit field; Encode uses InvConRelRes with
            // the same two numbers.
            ResponseTime = Utilities.ConRelRes(0.000001, 0.15, value).ToString();

            _begin = _end + 1;
            _end = ((_begin + 9) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // The three excitation levels share one encoding: 9 bits each, with offset 0.1 and
            // step 0.1 in both directions.
            ExcitationLevelNominal = Utilities.ConRes(0.1, 0.1, value).ToString();

            _begin = _end + 1;
            _end = ((_begin + 9) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            ExcitationLevelMin = Utilities.ConRes(0.1, 0.1, value).ToString();

            _begin = _end + 1;
            _end = ((_begin + 9) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            ExcitationLevelMax = Utilities.ConRes(0.1, 0.1, value).ToString();

            _begin = _end + 1;
            _end = ((_begin + 16) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // The 16-bit value becomes a DateTime through ReturnDate; Encode uses InvReturnDate
            // for the reverse.
            DateTime _calibrationDate = Utilities.ReturnDate(value);

            CalibrationDate = _calibrationDate;

            _begin = _end + 1;
            _end = ((_begin + 15) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // The initials are held in 15 bits and unpacked by DecodeCalibrationInitials; Encode
            // packs them with EncodeCalibrationInitials.
            string _calibrationInitials = Utilities.DecodeCalibrationInitials(value);

            CalibrationInitials = _calibrationInitials;

            _begin = _end + 1;
            _end = ((_begin + 12) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            // The period (12 bits) and the location id (11 bits) are integers and are shown as
            // plain decimal text.
            CalibrationPeriod = value.ToString();

            _begin = _end + 1;
            _end = ((_begin + 11) - 1);
            value = Utilities.ComputeValue(_end, _begin);

            MeasurementLocationId = value.ToString();
        }

        /// <summary>
        /// Writes the parent's identity fields and then this object's fields through
        /// Utilities.FillData, starting at bit 0 with the same widths and order that Decode reads.
        /// Each numeric string is parsed again, and a bare Exception with no message is thrown at
        /// the first one that fails. The indexer's range limits are not re-checked, so values
        /// outside them reach InvConRes or FillData as typed.
        /// </summary>
        public byte[] Encode()
        {
            int _end = 0;
            int _begin = 0;

            int manufacturerCode = 0;
            int value = 0;
            int versionLetterCode = 0;
            double doubleValue = 0;
            float floatValue = 0;

            // Positions: manufacturer 0..13, model number 14..28, version letter 29..33, version
            // number 34..39, serial number 40..63.
            _begin = 0;
            _end = (_begin + 14) - 1;
            manufacturerCode = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(_end, _begin, manufacturerCode);

            _begin = _end + 1;
            _end = (_begin + 15) - 1;
            value = (_parent.BasicTeds.ModelNumber);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 5) - 1;
            versionLetterCode = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(_end, _begin, versionLetterCode);

            _begin = _end + 1;
            _end = (_begin + 6) - 1;
            value = (_parent.BasicTeds.VersionNumber);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 24) - 1;
            value = (_parent.BasicTeds.SerialNumber);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 8) - 1;
            value = 80;
            // This 8-bit span covers bits 64..71. ChecksumStart gets the higher index (_end, 71)
            // and ChecksumStop gets the lower one (_begin, 64), the same end-then-begin order that
            // FillData takes.
            Core.Common.GlobalData.ChecksumStart = _end;
            Core.Common.GlobalData.ChecksumStop = _begin;
            Utilities.FillData(_end, _begin, value);
            //checksum

            _begin = _end + 1;
            // A 2-bit 0 at bits 72..73 and the 8-bit constant 33 at 74..81 follow; Decode reads
            // and discards both. Unit then takes 82..87.
            _end = (_begin + 2) - 1;
            value = 0;
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 8) - 1;
            value = 33;
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 6) - 1;
            value = Unit;
            Utilities.FillData(_end, _begin, value);

            // The physical limits are written as 32-bit floats at 88..119 and 120..151, and the
            // precision at 152..153.
            _begin = _end + 1;
            _end = (_begin + 32) - 1;
            if (!Single.TryParse(MinimumPhysicalValue, out floatValue))
            {
                throw new Exception();
            }
            Utilities.FillData(_end, _begin, floatValue);

            _begin = _end + 1;
            _end = (_begin + 32) - 1;
            if (!Single.TryParse(MaximumPhysicalValue, out floatValue))
            {
                throw new Exception();
            }
            Utilities.FillData(_end, _begin, floatValue);

            _begin = _end + 1;
            _end = (_begin + 2) - 1;
            value = ValuePrecision;
            Utilities.FillData(_end, _begin, value);

            // Must mirror Decode's switch: the same precision picks the same pair and widths, and
            // a value matching no case writes no output bits.
            switch (ValuePrecision)
            {
                case 0:
                    _begin = _end + 1;
                    _end = (_begin + 11) - 1;
                    if (!Single.TryParse(MinimumElectricalOutput11, out floatValue))
                    {
                        throw new Exception();
                    }
                    // The text is parsed as a float and then widened, so the double given to
                    // InvConRes carries float rounding; for example "0.000001" becomes about
                    // 9.99999997E-07 rather than exactly 1E-06.
                    doubleValue = floatValue;
                    value = Utilities.InvConRes(-0.001, 0.000001, doubleValue);
                    Utilities.FillData(_end, _begin, value);

                    _begin = _end + 1;
                    _end = (_begin + 11) - 1;
                    if (!Single.TryParse(MaximumElectricalOutput11, out floatValue))
                    {
                        throw new Exception();
                    }
                    doubleValue = floatValue;
                    value = Utilities.InvConRes(-0.001, 0.000001, doubleValue);
                    Utilities.FillData(_end, _begin, value);
                    break;

                case 1:
                    _begin = _end + 1;
                    _end = (_begin + 19) - 1;
                    if (!Single.TryParse(MinimumElectricalOutput19, out floatValue))
                    {
                        throw new Exception();
                    }
                    doubleValue = floatValue;
                    value = Utilities.InvConRes(-0.00655, 0.000000025, doubleValue);
                    Utilities.FillData(_end, _begin, value);

                    _begin = _end + 1;
                    _end = (_begin + 19) - 1;
                    if (!Single.TryParse(MaximumElectricalOutput19, out floatValue))
                    {
                        throw new Exception();
                    }
                    doubleValue = floatValue;
                    value = Utilities.InvConRes(-0.00655, 0.000000025, doubleValue);
                    Utilities.FillData(_end, _begin, value);
                    break;

                case 2:
                    _begin = _end + 1;
                    // The 32-bit outputs are written as floats with no offset or step, matching
                    // ComputeSingle in Decode.
                    _end = (_begin + 32) - 1;
                    if (!Single.TryParse(MinimumElectricalOutput32, out floatValue))
                    {
                        throw new Exception();
                    }
                    Utilities.FillData(_end, _begin, floatValue);

                    _begin = _end + 1;
                    _end = (_begin + 32) - 1;
                    if (!Single.TryParse(MaximumElectricalOutput32, out floatValue))
                    {
                        throw new Exception();
                    }
                    Utilities.FillData(_end, _begin, floatValue);
                    break;
            }

            _begin = _end + 1;
            _end = (_begin + 2) - 1;
            value = BridgeType;
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 18) - 1;
            doubleValue = 0;
            // From here on the strings are parsed directly as double, so these values carry no
            // float rounding; TryParse overwrites doubleValue, including on failure.
            if (!Double.TryParse(BridgeElementImpedance, out doubleValue))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(1, 0.1, doubleValue);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 6) - 1;
            doubleValue = 0;
            if (!Double.TryParse(ResponseTime, out doubleValue))
            {
                throw new Exception();
            }
            value = Utilities.InvConRelRes(0.000001, 0.15, doubleValue);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 9) - 1;
            doubleValue = 0;
            if (!Double.TryParse(ExcitationLevelNominal, out doubleValue))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 0.1, doubleValue);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 9) - 1;
            doubleValue = 0;
            if (!Double.TryParse(ExcitationLevelMin, out doubleValue))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 0.1, doubleValue);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 9) - 1;
            doubleValue = 0;
            if (!Double.TryParse(ExcitationLevelMax, out doubleValue))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 0.1, doubleValue);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 16) - 1;
            // CalibrationDate is already a DateTime, so it needs no parse; InvReturnDate packs it
            // into the 16-bit field.
            value = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 15) - 1;
            // The initials string is passed without the indexer's length or letter checks.
            value = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(_end, _begin, value);

            _begin = _end + 1;
            _end = (_begin + 12) - 1;
            int calibrationPeriod = 0;
            if (!Int32.TryParse(CalibrationPeriod, out calibrationPeriod))
            {
                throw new Exception();
            }
            // The period and the location id are written as plain integers into 12 and 11 bits,
            // with no range check here.
            Utilities.FillData(_end, _begin, calibrationPeriod);

            _begin = _end + 1;
            _end = (_begin + 11) - 1;
            int measurementLocationId = 0;
            if (!Int32.TryParse(MeasurementLocationId, out measurementLocationId))
            {
                throw new Exception();
            }
            Utilities.FillData(_end, _begin, measurementLocationId);
            // Bits records the last bit index written, which depends on ValuePrecision: traced
            // from bit 0 it is 282 with precision 0, 298 with 1 and 324 with 2.
            Core.Common.GlobalData.Bits = _end;

            // Returns GlobalData.Data rather than an array built in this method.
            return Core.Common.GlobalData.Data;
        }
    }
}
