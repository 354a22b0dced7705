/*
 * Holds the editable fields of a template 25 transducer record as text and numbers, and converts
 * them to and from a packed bit image. Decode reads consecutive bit fields from the shared buffer
 * through Utilities.ComputeValue, writes the basic identity fields into the parent's BasicTeds and
 * fills this object's properties. Encode goes the other way: it reads BasicTeds and the
 * properties, packs them with Utilities.FillData and returns GlobalData.Data. Two selector values
 * decide which optional fields appear in the stream, so Decode and Encode must walk the same
 * fields with the same widths in the same order. The IDataErrorInfo indexer range-checks the text
 * fields, and LoadFromModel and SaveToModel copy values to and from Core.Model.Template25.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Core.Common;
using Core.Services;
using Microsoft.Win32;
using TedsBasic;
using System.ComponentModel;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// View model for one template 25 record. Numeric fields are kept as strings so that text the
    /// user is still typing, even text that does not parse, can be stored and then reported by the
    /// indexer. Integer fields (selectors, direction, polarity and the other enumerations) are kept
    /// as int. Every setter raises NotifyPropertyChanged with its own property name.
    /// </summary>
    public class Template25ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Callers

        /// <summary>
        /// IDataErrorInfo object-level error; returning null reports no error for the whole object,
        /// so all messages come from the per-property indexer below.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
        /// <summary>
        /// IDataErrorInfo per-property check. columnName is compared exactly against property
        /// names, and any name without a branch returns the empty string, which means valid. Each
        /// numeric branch first tries double.TryParse (current culture) and then range-checks the
        /// parsed value. If TryParse fails, the out value is 0, so the range check still runs
        /// against 0.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Starts as an empty string. A later assignment in the same branch replaces an
                // earlier one, so the last failing check wins.
                string result = string.Empty;
                // Worked case: text "abc" fails TryParse and sets the "only numbers" message. The
                // value is then 0, which is below 0.0000005, so the range message replaces it.
                // Text "200" parses, fails the 172 upper bound and gets the range message. Text
                // "0.001" passes both checks and returns empty.
                if (columnName == "SensitivityAtRefCondition")
                {
                    double sensitivityAtRefCondition = 0;
                    if (!double.TryParse(SensitivityAtRefCondition, out sensitivityAtRefCondition))
                        result = "Sensitivty @ reference condition must include only numbers.";

                    // This check is not in an else, so it also runs after a failed parse. For any
                    // field whose minimum is above zero, unparsable text ends up with the range
                    // message rather than the parse message.
                    if ((sensitivityAtRefCondition < 0.0000005 || sensitivityAtRefCondition > 172.0))
                        result = "Sensitivity @ reference condition must be between 0.0000005 (5e-7) and 172.";
                }
                // Same parse-then-range pattern and bounds as SensitivityAtRefCondition. Decode
                // and Encode treat both sensitivities with the same 0.0000005 and 0.00015
                // conversion constants.
                if (columnName == "LowSensitivityAtRef")
                {
                    double lowSensitivityAtRef = 0;
                    if (!double.TryParse(LowSensitivityAtRef, out lowSensitivityAtRef))
                        result = "Low sensitivity @ reference must include only numbers.";

                    if ((lowSensitivityAtRef < 0.0000005 || lowSensitivityAtRef > 172.0))
                        result = "Low sensitivity @ reference must be between 0.0000005 (5e-7) and 172.";
                }
                if (columnName == "HighSensitivityAtRef")
                {
                    double highSensitivityAtRef = 0;
                    if (!double.TryParse(HighSensitivityAtRef, out highSensitivityAtRef))
                        result = "High sensitivity @ reference condition must include only numbers.";

                    if ((highSensitivityAtRef < 0.0000005 || highSensitivityAtRef > 172.0))
                        result = "High sensitivity @ reference condition must be between 0.0000005 (5e-7) and 172.";
                }
                // The three high-pass fields share the 0.005 to 13000 bounds. Decode and Encode
                // convert them all with the 0.005 and 0.03 constants into 8-bit fields.
                if (columnName == "HighPassCutOffFrequency")
                {
                    double highPassCutOffFrequency = 0;
                    if (!double.TryParse(HighPassCutOffFrequency, out highPassCutOffFrequency))
                        result = "High pass cut-off frequency must include only numbers.";

                    if ((highPassCutOffFrequency < 0.005 || highPassCutOffFrequency > 13000.0))
                        result = "High pass cut-off frequency must be between 0.005 and 13000.";
                }
                // The property name checked here is spelled LowSensitiviyHighPassCutOffFrequency,
                // matching the public property below. Renaming either without the other would make
                // this branch never match, and the field would always be reported valid.
                if (columnName == "LowSensitiviyHighPassCutOffFrequency")
                {
                    double lowSensitiviyHighPassCutOffFrequency = 0;
                    if (!double.TryParse(LowSensitiviyHighPassCutOffFrequency, out lowSensitiviyHighPassCutOffFrequency))
                        result = "Low sensitivity high pass cut-off must include only numbers.";

                    if ((lowSensitiviyHighPassCutOffFrequency < 0.005 || lowSensitiviyHighPassCutOffFrequency > 13000.0))
                        result = "Low sensitivity high pass cut-off must be between 0.005 and 13000.";
                }
                if (columnName == "HighSensitivityHighPassCutOffFrequency")
                {
                    double highSensitivityHighPassCutOffFrequency = 0;
                    if (!double.TryParse(HighSensitivityHighPassCutOffFrequency, out highSensitivityHighPassCutOffFrequency))
                        result = "High sensitivity high pass cut-off must include only numbers.";

                    if ((highSensitivityHighPassCutOffFrequency < 0.005 || highSensitivityHighPassCutOffFrequency > 13000.0))
                        result = "High sensitivity high pass cut-off must be between 0.005 and 13000.";
                }
                // Bounds are 1e6 to 8.1e10. The value is held as a string, and Decode and Encode
                // convert it with a start of 1000000 and a step argument of 0.1 into a 6-bit
                // field.
                if (columnName == "StiffnessOfTransducer")
                {
                    double stiffnessOfTransducer = 0;
                    if (!double.TryParse(StiffnessOfTransducer, out stiffnessOfTransducer))
                        result = "Stiffness of transducer must include only numbers.";

                    if ((stiffnessOfTransducer < 1000000 || stiffnessOfTransducer > 81000000000.0))
                        result = "Stiffness of transducer must be between 1000000 (1e6) and 81000000000 (8.1e10).";
                }
                // Mass below gage and transducer weight share the 0.1 to 8114 bounds and the 0.1
                // and 0.1 conversion constants in Decode and Encode.
                if (columnName == "MassBelowGage")
                {
                    double massBelowGage = 0;
                    if (!double.TryParse(MassBelowGage, out massBelowGage))
                        result = "Mass below gage must include only numbers.";

                    if ((massBelowGage < 0.1 || massBelowGage > 8114.0))
                        result = "Mass below gage must be between 0.1 and 8114.";
                }
                if (columnName == "TransducerWeight")
                {
                    double transducerWeight = 0;
                    if (!double.TryParse(TransducerWeight, out transducerWeight))
                        result = "Transducer weight must include only numbers.";

                    if ((transducerWeight < 0.1 || transducerWeight > 8114.0))
                        result = "Transducer weight must be between 0.1 and 8114.";
                }
                // Zero lies inside -3.2 to 3, so when parsing fails the default 0 passes the range
                // check. For this field the "only numbers" message survives, unlike the fields
                // above.
                if (columnName == "PhaseCorrectionAtRefCondition")
                {
                    double phaseCorrectionAtRefCondition = 0;
                    if (!double.TryParse(PhaseCorrectionAtRefCondition, out phaseCorrectionAtRefCondition))
                        result = "Phase correction @ reference condition must include only numbers.";

                    if ((phaseCorrectionAtRefCondition < -3.2 || phaseCorrectionAtRefCondition > 3))
                        result = "Phase correction @ reference condition must be between -3.2 and 3.0.";
                }
                // Bounds 10 to 1600000. This field is only written to the stream when Selector2 is
                // 1, but it is validated whatever the selector.
                if (columnName == "LowPassCutOffFrequency")
                {
                    double lowPassCutOffFrequency = 0;
                    if (!double.TryParse(LowPassCutOffFrequency, out lowPassCutOffFrequency))
                        result = "Low pass cut-off frequency must include only numbers.";

                    if ((lowPassCutOffFrequency < 10 || lowPassCutOffFrequency > 1600000))
                        result = "Low pass cut-off frequency must be between 10 and 1600000.";
                }
                // Resonance frequency and quality factor are also written only under Selector2
                // equal to 1. Their bounds here are 100 to 2400000 and 0.4 to 9700.
                if (columnName == "ResonanseFrequency")
                {
                    double resonanseFrequency = 0;
                    if (!double.TryParse(ResonanseFrequency, out resonanseFrequency))
                        result = "Resonanse frequency must include only numbers.";

                    if ((resonanseFrequency < 100 || resonanseFrequency > 2400000))
                        result = "Resonanse frequency must be between 100 and 2400000.";
                }
                if (columnName == "QualityFactorAtFRes")
                {
                    double qualityFactorAtFRes = 0;
                    if (!double.TryParse(QualityFactorAtFRes, out qualityFactorAtFRes))
                        result = "Quality factor at F res must include only numbers.";

                    if ((qualityFactorAtFRes < 0.4 || qualityFactorAtFRes > 9700))
                        result = "Quality factor at F res must be between 0.4 and 9700.";
                }
                // Symmetric bounds of ±6.3. Zero is inside, so an unparsable entry keeps the parse
                // message. Decode and Encode use ConRes and InvConRes with a start of -6.3 and a
                // step of 0.1 for this 7-bit field.
                if (columnName == "AmplitudeSlope")
                {
                    double amplitudeSlope = 0;
                    if (!double.TryParse(AmplitudeSlope, out amplitudeSlope))
                        result = "Amplitude slope must include only numbers.";

                    if ((amplitudeSlope < -6.3 || amplitudeSlope > 6.3))
                        result = "Amplitude slope must be between -6.3 and 6.3.";
                }
                // Bounds -0.8 to 0.75, which include zero, so an unparsable entry keeps the parse
                // message. The field is 6 bits, converted with a start of -0.8 and a step of
                // 0.025.
                if (columnName == "TemperatureCoefficient")
                {
                    double temperatureCoefficient = 0;
                    if (!double.TryParse(TemperatureCoefficient, out temperatureCoefficient))
                        result = "Temperature coefficient must include only numbers.";

                    if ((temperatureCoefficient < -0.8 || temperatureCoefficient > 0.75))
                        result = "Temperature coefficient must be between -0.8 and 0.75.";
                }
                // Bounds 0.35 to 2180. Decode and Encode use a step of 1.75 / 100, which is
                // 0.0175, over an 8-bit field.
                if (columnName == "ReferenceFrequency")
                {
                    double referenceFrequency = 0;
                    if (!double.TryParse(ReferenceFrequency, out referenceFrequency))
                        result = "Reference frequency must include only numbers.";

                    if ((referenceFrequency < 0.35 || referenceFrequency > 2180))
                        result = "Reference frequency must be between 0.35 and 2180.";
                }
                // Bounds 15 to 30 degrees. Decode and Encode use ConRes with a start of 15 and a
                // step of 0.5 over 5 bits.
                if (columnName == "ReferenceTemperature")
                {
                    double referenceTemperature = 0;
                    if (!double.TryParse(ReferenceTemperature, out referenceTemperature))
                        result = "Reference temperature must include only numbers.";

                    if ((referenceTemperature < 15 || referenceTemperature > 30))
                        result = "Reference temperature must be between 15 and 30.";
                }

                // Reads the backing field directly and skips a null value, so null initials are
                // reported valid here. EncodeCalibrationInitials then receives whatever
                // CalibrationInitials holds.
                if (columnName == "CalibrationInitials" && _calibrationInitials != null)
                {
                    // Initials longer than three characters get this message, but the character
                    // loop below can still replace it. For example, "ABCD1" ends with the letters
                    // message.
                    if (_calibrationInitials.Length > 3)
                    {
                        result = "Calibration initials must be 3 characters or less.";
                    }
                    foreach (char c in _calibrationInitials)
                    {
                        // Accepts only ASCII a to z and A to Z, plus any whitespace character. For
                        // example, "J K" passes, "J.K" fails on the dot, and "É" fails because it
                        // lies outside the ASCII letter ranges.
                        if ((c < 'a' || c > 'z') && (c < 'A' || c > 'Z') && (char.IsWhiteSpace(c) != true))
                        {
                            result = "Calibration initials must be letters.";
                        }
                    }
                }
                // Unlike the double fields, the range check is in the else branch, so a parse
                // failure keeps its own message. 4095 is the largest value that fits the 12 bits
                // Encode writes for this field.
                if (columnName == "CalibrationPeriod")
                {
                    int period = 0;
                    if (!int.TryParse(CalibrationPeriod, out period))
                        result = "Calibration period must include only numbers.";
                    else
                    {
                        if (period < 0 || period > 4095)
                            result = "Calibration period must be between 0 and 4095.";
                    }
                }

                // Uses else-if like the period check, so the parse message is never replaced. 2047
                // is 2 to the 11th minus 1.
                if (columnName == "MeasurementLocation")
                {
                    int measurementLocation = 0;
                    // Encode writes this value into an 11-bit field.
                    if (!int.TryParse(MeasurementLocation, out measurementLocation))
                        result = "Measurement location must include only numbers.";
                    else if (measurementLocation < 0 || measurementLocation > 2047)
                        result = "Measurement location must be between 0 and 2047.";
                }
                // An empty string tells the IDataErrorInfo consumer that the property is valid.
                return result;
            }
        }
        #endregion
        #region Consts
        #endregion
        #region Members

        /// <summary>
        /// Model passed to the constructor. It is only read once, by LoadFromModel, and SaveToModel
        /// builds a fresh model rather than updating this one.
        /// </summary>
        private Core.Model.Template25 _model;
        /// <summary>
        /// Set from ManufacturerService.Instance in the constructor. Decode uses it to turn the raw
        /// 14-bit code into an id, and Encode uses it to turn the id back into a code.
        /// </summary>
        public ManufacturerService _manufacturerService { get; set; }
        private ObservableCollection<string> _selector1Contents;
        /// <summary>
        /// Display strings for Selector1. Each entry's leading digit equals its index, so the list
        /// index lines up with the 0 to 3 value that Decode and Encode switch on.
        /// </summary>
        public ObservableCollection<string> Selector1Contents
        {
            get { return _selector1Contents; }
            set
            {
                _selector1Contents = value;
                NotifyPropertyChanged("Selector1Contents");
            }
        }
        /// <summary>
        /// Auto-property without change notification, so replacing the collection after
        /// construction does not notify listeners. Entries 0 and 1 match the two Selector2 cases.
        /// </summary>
        public ObservableCollection<string> Selector2Contents { get; set; }
        private int _selector1;
        /// <summary>
        /// Chooses which optional block follows the template type in the bit stream. 0 and 2 carry
        /// one sensitivity, and 1 and 3 carry low and high sensitivities. 2 and 3 add stiffness and
        /// mass, and only 3 adds phase correction. Values outside 0 to 3 add no fields.
        /// </summary>
        public int Selector1
        {
            get { return _selector1; }
            set
            {
                _selector1 = value;
                NotifyPropertyChanged("Selector1");
            }
        }
        private int _selector2;
        /// <summary>
        /// 1 adds the five transfer-function fields, from low-pass cut-off to temperature
        /// coefficient. 0 or any other value writes and reads none of them.
        /// </summary>
        public int Selector2
        {
            get { return _selector2; }
            set
            {
                _selector2 = value;
                NotifyPropertyChanged("Selector2");
            }
        }
        private string _sensitivityAtRefCondition;
        /// <summary>
        /// Text form of the single sensitivity. Decode fills it with eight decimals, and Encode
        /// parses it back with double.TryParse before converting it.
        /// </summary>
        public string SensitivityAtRefCondition
        {
            get { return _sensitivityAtRefCondition; }
            set
            {
                _sensitivityAtRefCondition = value;
                NotifyPropertyChanged("SensitivityAtRefCondition");
            }
        }
        private string _highPassCutOffFrequency;
        public string HighPassCutOffFrequency
        {
            get { return _highPassCutOffFrequency; }
            set
            {
                _highPassCutOffFrequency = value;
                NotifyPropertyChanged("HighPassCutOffFrequency");
            }
        }

        private int _defaultSensitivity;
        /// <summary>
        /// Raw 2-bit code, 0 to 3, written as-is by Encode. DefaultSensitivityCollection offers
        /// three labels, for indexes 0 to 2.
        /// </summary>
        public int DefaultSensitivity
        {
            get { return _defaultSensitivity; }
            set
            {
                _defaultSensitivity = value;
                NotifyPropertyChanged("DefaultSensitivity");
            }
        }
        private int _supportsMultiplexerMode;
        /// <summary>
        /// Raw 1-bit value. Encode writes it unchanged into a single bit, so only 0 and 1
        /// round-trip.
        /// </summary>
        public int SupportsMultiplexerMode
        {
            get { return _supportsMultiplexerMode; }
            set
            {
                _supportsMultiplexerMode = value;
                NotifyPropertyChanged("SupportsMultiplexerMode");
            }
        }
        private string _lowSensitivityAtRef;
        public string LowSensitivityAtRef
        {
            get { return _lowSensitivityAtRef; }
            set
            {
                _lowSensitivityAtRef = value;
                NotifyPropertyChanged("LowSensitivityAtRef");
            }
        }
        private string _highSensitivityAtRef;
        public string HighSensitivityAtRef
        {
            get { return _highSensitivityAtRef; }
            set
            {
                _highSensitivityAtRef = value;
                NotifyPropertyChanged("HighSensitivityAtRef");
            }
        }
        private string _lowSensitivitHighPassCutOffFrequency;
        public string LowSensitiviyHighPassCutOffFrequency
        {
            get { return _lowSensitivitHighPassCutOffFrequency; }
            set
            {
                _lowSensitivitHighPassCutOffFrequency = value;
                NotifyPropertyChanged("LowSensitiviyHighPassCutOffFrequency");
            }
        }
        private string _highSensitivityHighPassCutOffFrequency;
        public string HighSensitivityHighPassCutOffFrequency
        {
            get { return _highSensitivityHighPassCutOffFrequency; }
            set
            {
                _highSensitivityHighPassCutOffFrequency = value;
                NotifyPropertyChanged("HighSensitivityHighPassCutOffFrequency");
            }
        }
        private string _stifnessOfTransducer;
        public string StiffnessOfTransducer
        {
            get { return _stifnessOfTransducer; }
            set
            {
                _stifnessOfTransducer = value;
                NotifyPropertyChanged("StiffnessOfTransducer");
            }
        }
        private string _massBelowGage;
        public string MassBelowGage
        {
            get { return _massBelowGage; }
            set
            {
                _massBelowGage = value;
                NotifyPropertyChanged("MassBelowGage");
            }
        }
        private string _phaseCorrectionAtRefCondition;
        public string PhaseCorrectionAtRefCondition
        {
            get { return _phaseCorrectionAtRefCondition; }
            set
            {
                _phaseCorrectionAtRefCondition = value;
                NotifyPropertyChanged("PhaseCorrectionAtRefCondition");
            }
        }
        private int _sensitivityDirection;
        /// <summary>
        /// Raw 2-bit code taken from and written to the stream without conversion.
        /// SensitivityDirectionCollection lists three labels for indexes 0 to 2.
        /// </summary>
        public int SensitivityDirection
        {
            get { return _sensitivityDirection; }
            set
            {
                _sensitivityDirection = value;
                NotifyPropertyChanged("SensitivityDirection");
            }
        }
        private string _transducerWeight;
        public string TransducerWeight
        {
            get { return _transducerWeight; }
            set
            {
                _transducerWeight = value;
                NotifyPropertyChanged("TransducerWeight");
            }
        }
        private int _polarity;
        /// <summary>
        /// Raw 1-bit value, written unchanged. PolarityCollection has two labels for 0 and 1.
        /// </summary>
        public int Polarity
        {
            get { return _polarity; }
            set
            {
                _polarity = value;
                NotifyPropertyChanged("Polarity");
            }
        }
        private int _selector3;
        public int Selector3
        {
            get { return _selector3; }
            set
            {
                _selector3 = value;
                NotifyPropertyChanged("Selector3");
            }
        }
        private string _lowPassCutOffFrequency;
        public string LowPassCutOffFrequency
        {
            get { return _lowPassCutOffFrequency; }
            set
            {
                _lowPassCutOffFrequency = value;
                NotifyPropertyChanged("LowPassCutOffFrequency");
            }
        }
        private string _resonanseFrequency;
        public string ResonanseFrequency
        {
            get { return _resonanseFrequency; }
            set
            {
                _resonanseFrequency = value;
                NotifyPropertyChanged("ResonanseFrequency");
            }
        }
        private string _qualityFactorAtFRes;
        public string QualityFactorAtFRes
        {
            get { return _qualityFactorAtFRes; }
            set
            {
                _qualityFactorAtFRes = value;
                NotifyPropertyChanged("QualityFactorAtFRes");
            }
        }
        private string _amplitudeSlope;
        public string AmplitudeSlope
        {
            get { return _amplitudeSlope; }
            set
            {
                _amplitudeSlope = value;
                NotifyPropertyChanged("AmplitudeSlope");
            }
        }
        private string _temperatureCoefficient;
        public string TemperatureCoefficient
        {
            get { return _temperatureCoefficient; }
            set
            {
                _temperatureCoefficient = value;
                NotifyPropertyChanged("TemperatureCoefficient");
            }
        }
        private string _referenceFrequency;
        public string ReferenceFrequency
        {
            get { return _referenceFrequency; }
            set
            {
                _referenceFrequency = value;
                NotifyPropertyChanged("ReferenceFrequency");
            }
        }
        private string _referenceTemperature;
        public string ReferenceTemperature
        {
            get { return _referenceTemperature; }
            set
            {
                _referenceTemperature = value;
                NotifyPropertyChanged("ReferenceTemperature");
            }
        }
        private DateTime _calibrationDate;
        /// <summary>
        /// The setter rewrites the value before notifying, so a caller can read back a different
        /// date than it assigned.
        /// </summary>
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                // Any date more than 10000 days (about 27.4 years) before now is replaced by the
                // current time. For example, default(DateTime), year 1, becomes DateTime.Now.
                // Future dates give a negative difference and are kept.
                if ((DateTime.Now - _calibrationDate).TotalDays > 10000)
                    _calibrationDate = DateTime.Now;
                NotifyPropertyChanged("CalibrationDate");
            }
        }
        private string _calibrationInitials;
        public string CalibrationInitials
        {
            get { return _calibrationInitials; }
            set
            {
                _calibrationInitials = value;
                NotifyPropertyChanged("CalibrationInitials");
            }
        }
        private string _calibrationPeriod;
        /// <summary>
        /// Kept as text so that the indexer can report non-numeric input. Encode and SaveToModel
        /// parse it with int parsing, so it must hold a whole number.
        /// </summary>
        public string CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set
            {
                _calibrationPeriod = value;
                NotifyPropertyChanged("CalibrationPeriod");
            }
        }
        /// <summary>
        /// Owner view model. Decode writes manufacturer, model, version and serial into
        /// _parent.BasicTeds, and Encode reads them back from there, so the two templates share
        /// those fields through the parent.
        /// </summary>
        private MainViewModel _parent;
        /// <summary>
        /// Label lists for the integer enumerations. They are filled once in the constructor and
        /// never replaced, since the setters are private.
        /// </summary>
        public ObservableCollection<string> DefaultSensitivityCollection { get; private set; }
        public ObservableCollection<string> SensitivityDirectionCollection { get; private set; }
        public ObservableCollection<string> PolarityCollection { get; private set; }
        private string _measurementLocation;
        public string MeasurementLocation
        {
            get { return _measurementLocation; }
            set
            {
                _measurementLocation = value;
                NotifyPropertyChanged("MeasurementLocation");
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Needs a non-null model and parent: LoadFromModel reads the model right away, and Decode
        /// and Encode use the parent later without checks.
        /// </summary>
        public Template25ViewModel(Core.Model.Template25 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            // Assigning through the property raises NotifyPropertyChanged for Selector1Contents
            // during construction, before any listener can be attached.
            Selector1Contents = new ObservableCollection<string>
            {
                "0 - Acceleration Extended Functionality - none",
                "1 - Acceleration Extended Functionality - Programmable sensitivity",
                "2 - Force Extended Functionality - none",
                "3 - Force Extended Functionality - Programmable sensitivity"
            };
            Selector2Contents = new ObservableCollection<string>
            {
                "0 - Transfer Function - Not specified",
                "1 - Transfer Function - Specified"
            };
            DefaultSensitivityCollection = new ObservableCollection<string> { "no", "low", "high" };
            SensitivityDirectionCollection = new ObservableCollection<string> { "x", "y", "z" };
            PolarityCollection = new ObservableCollection<string> { "positive", "negative" };
            // Runs last so that every property is set through its setter. That includes the
            // CalibrationDate clamp.
            LoadFromModel(_model);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Decode method
        /// </summary>
        public void Decode(bool locked = false)
        {
            // Walks the buffer with a cursor pair. bitStart is the first bit of the current field
            // and bitCount its last bit, so a field of width w spans bitStart to bitStart + w - 1.
            // Each next field starts at bitCount + 1. The result reaches the UI only through
            // property setters and BasicTeds, and properties belonging to unselected options keep
            // their previous values.
            int largeInt;
            int bitCount = 0;
            int bitStart = 0;
            string stringIntermediate;
            double intermediateFloat = 0;
            // GlobalData.chipDS2431 selects where the basic identity block is read from: bit 8
            // when it is 1, bit 80 otherwise.
            if (GlobalData.chipDS2431 == 1)
            {
                bitStart = 8;
            }
            else
            {
                bitStart = 80;
            }
            // A 14-bit field. With bitStart 8 it spans bits 8 to 21, and with 80 it spans 80 to
            // 93.
            bitCount = bitStart + 14 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // A first 14-bit read from the chosen start is tested. If it is above 120 and equal to
            // none of the listed values, the block is read again from bit 16 instead. Otherwise
            // the original start is kept.
            if ((largeInt > 120) && (largeInt != 1097) && (largeInt != 1098) &&
                (largeInt != 1099) && (largeInt != 1100) &&
                (largeInt != 1101) && (largeInt != 1103) &&
                (largeInt != 1104) && (largeInt != 1105) &&
                (largeInt != 16371))
            {
                bitStart = 16;
            }
            // Recomputes the manufacturer field from the final start. From bit 8 the fields fall
            // at model 22 to 36, version letter 37 to 41, version number 42 to 47, serial 48 to 71
            // and CRC 72 to 79.
            bitCount = bitStart + 14 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //"MANUFACTURER ID"
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(largeInt);
            // Each basic field is read and stored in BasicTeds before the next one, so an
            // exception in ManufacturerCodeToId or VersionLetter leaves the later fields
            // unchanged.
            bitStart = bitCount + 1;
            bitCount = bitStart + 15 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //"MODEL NUMBER"
            _parent.BasicTeds.ModelNumber = largeInt;
            bitStart = bitCount + 1;
            bitCount = bitStart + 5 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //"VERSION LETTER"
            stringIntermediate = Utilities.VersionLetter(largeInt);
            _parent.BasicTeds.VersionLetter = stringIntermediate;
            bitStart = bitCount + 1;
            bitCount = bitStart + 6 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //"VERSION NUMBER"
            _parent.BasicTeds.VersionNumber = largeInt;
            bitStart = bitCount + 1;
            bitCount = bitStart + 24 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //"SERIAL NUMBER"
            _parent.BasicTeds.SerialNumber = largeInt;
            // The CRC byte is read only to move the cursor past it; its value is overwritten by
            // the next read.
            bitStart = bitCount + 1;
            bitCount = bitStart + 8 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //8-bit CRC
            bitStart = bitCount + 1;
            // Moves past two more bits. The next start is then set to an absolute position instead
            // of continuing from here.
            bitCount = bitStart + 2 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //discard final 2 bits (1 data bit + 1 MSB template selector)
            if (GlobalData.chipDS2431 == 1)
            {
                // The template block starts at fixed bit 82 or 146 depending only on chipDS2431,
                // whichever start the basic block used above.
                bitStart = 82;
            }
            else
            {
                bitStart = 146;
            }
            bitCount = bitStart + 8 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            //08-bit Template type
            bitStart = bitCount + 1;
            bitCount = bitStart + 2 - 1;
            // The 8-bit template type read just before this is not checked. These two bits are
            // taken as Selector1 and set at once, before the optional fields below are read.
            largeInt = Utilities.ComputeValue(bitCount, bitStart);

            //2-bit Acceleration Extended Functionality (0-3)
            int vSelector1 = largeInt;
            Selector1 = vSelector1;

            // Each case reads its fields in the order and widths Encode writes them. A value
            // outside 0 to 3 skips the block, so Sensitivity Direction is then read from the bits
            // right after Selector1.
            switch (vSelector1)
            {
                case 0:
                    {
                        // Sensitivity @ Ref Condition
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // Raw 16-bit integer to engineering value using start 0.0000005 and step
                        // argument 0.00015. Encode passes the same constants to InvConRelRes, so
                        // these must change together or values will not round-trip.
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        // "F8" gives eight decimal places. For example, 0.0000005 becomes
                        // "0.00000050", which still parses back in Encode and stays above the
                        // indexer's lower bound.
                        SensitivityAtRefCondition = intermediateFloat.ToString("F8");
                        // High-Pass Cut-Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        HighPassCutOffFrequency = intermediateFloat.ToString("F4");
                        break;
                    }
                case 1:
                    {
                        // Default Sensitivity
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 2 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        stringIntermediate = Utilities.Unint(largeInt);
                        // Stored as the raw integer, not the string from Unint, so Encode can
                        // write the same number back into its 2 bits.
                        DefaultSensitivity = largeInt;

                        // Supports Multiplexer Mode
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 1 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // A 1-bit field, since bitCount equals bitStart, stored unchanged.
                        SupportsMultiplexerMode = largeInt;

                        // Low Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        LowSensitivityAtRef = intermediateFloat.ToString("F8");
                        // High Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        HighSensitivityAtRef = intermediateFloat.ToString("F8");
                        // Low Sensivity High Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        LowSensitiviyHighPassCutOffFrequency = intermediateFloat.ToString("F4");
                        // High Sensivity High Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        HighSensitivityHighPassCutOffFrequency = intermediateFloat.ToString();
                        break;
                    }
                case 2:
                    {
                        // Sensitivity @ Ref Condition
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        SensitivityAtRefCondition = intermediateFloat.ToString("F8");
                        // High-Pass Cut-Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        HighPassCutOffFrequency = intermediateFloat.ToString("F5");
                        // Stiffness of Transducer
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // Six bits with a start of 1000000 and a step argument of 0.1. Encode uses
                        // InvConRelRes with the same pair.
                        intermediateFloat = Utilities.ConRelRes(1000000, 0.1, largeInt);
                        StiffnessOfTransducer = intermediateFloat.ToString("F5");
                        // Mass Below Gage Point
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.1, 0.1, largeInt);
                        MassBelowGage = intermediateFloat.ToString("F5");
                        break;
                    }
                case 3:
                    {
                        // Default Sensitivity
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 2 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        stringIntermediate = Utilities.Unint(largeInt);
                        DefaultSensitivity = largeInt;

                        // Supports Multiplexer Mode
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 1 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        SupportsMultiplexerMode = largeInt;

                        // Low Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        LowSensitivityAtRef = intermediateFloat.ToString("F8");
                        // High Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.0000005, 0.00015, largeInt);
                        HighSensitivityAtRef = intermediateFloat.ToString();
                        // Low Sensivity High Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        LowSensitiviyHighPassCutOffFrequency = intermediateFloat.ToString();
                        // High Sensivity High Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.005, 0.03, largeInt);
                        HighSensitivityHighPassCutOffFrequency = intermediateFloat.ToString();
                        // Stiffness of Transducer
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(1000000, 0.1, largeInt);
                        StiffnessOfTransducer = intermediateFloat.ToString();
                        // Mass Below Gage Point
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.1, 0.1, largeInt);
                        MassBelowGage = intermediateFloat.ToString();
                        // Phase Correction at Ref Condition
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // Phase correction uses ConRes rather than ConRelRes, with a start of -3.2
                        // and a step of 0.1. Encode mirrors this with InvConRes, so the two
                        // conversion families must not be swapped.
                        intermediateFloat = Utilities.ConRes(-3.2, 0.1, largeInt);
                        PhaseCorrectionAtRefCondition = intermediateFloat.ToString();
                        break;
                    }
            }

            // Sensitivity Direction
            bitStart = bitCount + 1;
            bitCount = bitStart + 2 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            stringIntermediate = Utilities.EnumSensDirecion(largeInt);
            // Direction, weight, polarity and Selector2 follow every Selector1 variant, so their
            // bit positions move with the size of the block above. With Selector1 = 0 on the 82
            // start, direction lands at bits 116 and 117.
            SensitivityDirection = largeInt;

            // Transducer Weight
            bitStart = bitCount + 1;
            bitCount = bitStart + 6 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            intermediateFloat = Utilities.ConRelRes(0.1, 0.1, largeInt);
            // Same 0.1 and 0.1 conversion as mass below gage, formatted with four decimals.
            TransducerWeight = intermediateFloat.ToString("F4");

            // Polarity
            bitStart = bitCount + 1;
            bitCount = bitStart + 1 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            stringIntermediate = Utilities.EnumPolatiry(largeInt);
            Polarity = largeInt;

            //1-bit Transfer Function Capability (0 or 1)
            bitStart = bitCount + 1;
            bitCount = bitStart + 1 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            int vSelector2 = largeInt;
            // Set before the switch, like Selector1, so listeners see the new selector before the
            // transfer-function fields change.
            Selector2 = vSelector2;

            // Only 1 reads the five transfer-function fields. For 0 or any other value the cursor
            // stays put and Reference Frequency follows Selector2 directly.
            switch (vSelector2)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        // Low-Pass Cut-Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 7 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // Seven bits with start 10 and step argument 0.05; Encode uses
                        // InvConRelRes(10, 0.05).
                        intermediateFloat = Utilities.ConRelRes(10, 0.05, largeInt);
                        LowPassCutOffFrequency = intermediateFloat.ToString();

                        // Resonance Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 9 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(100, 0.01, largeInt);
                        ResonanseFrequency = intermediateFloat.ToString();

                        // Quality Factor @ F res
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 9 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRelRes(0.4, 0.01, largeInt);
                        QualityFactorAtFRes = intermediateFloat.ToString();

                        // Amplitude Slope
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 7 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        // Amplitude slope is signed, so it uses ConRes from -6.3 with a step of
                        // 0.1 over 7 bits.
                        intermediateFloat = Utilities.ConRes(-6.3, 0.1, largeInt);
                        AmplitudeSlope = intermediateFloat.ToString();

                        // Temperature Coefficient
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        largeInt = Utilities.ComputeValue(bitCount, bitStart);
                        intermediateFloat = Utilities.ConRes(-0.8, 0.025, largeInt);
                        TemperatureCoefficient = intermediateFloat.ToString();
                        break;
                    }
            }

            // Reference Frequency
            bitStart = bitCount + 1;
            bitCount = bitStart + 8 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // The step argument 1.75 / 100 is evaluated in double arithmetic as 0.0175. Encode
            // uses the identical expression, keeping both sides equal.
            intermediateFloat = Utilities.ConRelRes(0.35, 1.75 / 100, largeInt);
            ReferenceFrequency = intermediateFloat.ToString("F6");

            // Reference Temperature
            bitStart = bitCount + 1;
            bitCount = bitStart + 5 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // Five bits from a start of 15 in steps of 0.5.
            intermediateFloat = Utilities.ConRes(15, 0.5, largeInt);
            ReferenceTemperature = intermediateFloat.ToString();

            // Calibration Date
            bitStart = bitCount + 1;
            bitCount = bitStart + 16 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // Goes through the CalibrationDate setter, so a decoded date more than 10000 days old
            // is shown as the current time.
            DateTime vCalDate = Utilities.ReturnDate(largeInt);
            CalibrationDate = vCalDate;

            // Calibration Initials
            bitStart = bitCount + 1;
            bitCount = bitStart + 15 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // A 15-bit field turned into text by DecodeCalibrationInitials. Encode reverses it
            // with EncodeCalibrationInitials over the same 15 bits.
            stringIntermediate = Utilities.DecodeCalibrationInitials(largeInt);
            CalibrationInitials = stringIntermediate;

            // Calibration Period
            bitStart = bitCount + 1;
            bitCount = bitStart + 12 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // Twelve bits, so the decoded value is 0 to 4095 and always passes the indexer's
            // period check.
            CalibrationPeriod = largeInt.ToString();

            // Measurement Location
            bitStart = bitCount + 1;
            bitCount = bitStart + 11 - 1;
            largeInt = Utilities.ComputeValue(bitCount, bitStart);
            // Last field of the record; Encode's final field is also this 11-bit location.
            MeasurementLocation = largeInt.ToString();
        }
        /// <summary>
        /// Encode method
        /// </summary>
        public byte[] Encode()
        {
            // Writes fields into the shared buffer in the same order and widths Decode reads them.
            // Text fields are parsed and converted back to raw integers. Any text that fails to
            // parse throws a plain Exception with no message, and the fields written before it
            // stay in GlobalData. Ranges are not checked here; the bounds in this class are in the
            // indexer.
            double floatingIntermediate;
            int intermediate = 0;
            int bitCount = 0;
            int bitStart = 0;

            // Encode always starts the basic block at bit 72 and does not consult chipDS2431,
            // unlike Decode. Manufacturer therefore occupies bits 72 to 85.
            bitStart = 72;
            bitCount = bitStart + 14 - 1;

            // The manufacturer id from the parent's BasicTeds is turned back into the 14-bit code
            // that Decode's ManufacturerCodeToId expects.
            intermediate = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(bitCount, bitStart, intermediate);

            // MODEL NUMBER
            bitStart = bitCount + 1;
            bitCount = bitStart + 15 - 1;
            intermediate = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(bitCount, bitStart, intermediate);

            // VERSION LETTER
            bitStart = bitCount + 1;
            bitCount = bitStart + 5 - 1;
            intermediate = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(bitCount, bitStart, intermediate);

            // VERSION NUMBER
            bitStart = bitCount + 1;
            bitCount = bitStart + 6 - 1;
            intermediate = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(bitCount, bitStart, intermediate);

            // SERIAL NUMBER
            bitStart = bitCount + 1;
            bitCount = bitStart + 24 - 1;
            intermediate = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(bitCount, bitStart, intermediate);

            // 8-bit CRC
            bitStart = bitCount + 1;
            bitCount = bitStart + 8 - 1;
            // The CRC bits are written as zeros; no checksum is computed here.
            intermediate = 0; // filled with 0s
            Utilities.FillData(bitCount, bitStart, intermediate);

            // discard final 2 bits (1 data bit + 1 MSB template selector)
            bitStart = bitCount + 1;
            bitCount = bitStart + 2 - 1;
            intermediate = 0; // filled with 0s
            Utilities.FillData(bitCount, bitStart, intermediate);

            // The template block begins at fixed bit 138. Type 25 fills bits 138 to 145 and
            // Selector1 follows at 146 and 147.
            bitStart = 138;
            bitCount = bitStart + 8 - 1;
            // template type
            intermediate = 25;
            Utilities.FillData(bitCount, bitStart, intermediate);
            // 2-bit Acceleration Extended Functionality (0-3)
            bitStart = bitCount + 1;
            bitCount = bitStart + 2 - 1;
            // Selector1 is written before its dependent block so that Decode can read it first and
            // pick the matching case.
            intermediate = Selector1;
            Utilities.FillData(bitCount, bitStart, intermediate);
            int vSelector1 = Selector1;
            // Case bodies mirror Decode field for field. A Selector1 outside 0 to 3 writes nothing
            // here and continues with Sensitivity Direction.
            switch (vSelector1)
            {
                case 0:
                    {
                        // Sensitivity @ Ref Condition
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        // TryParse fails on null, empty or non-numeric text in the current
                        // culture, and the method then aborts with a bare Exception.
                        if (!double.TryParse(SensitivityAtRefCondition, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        double srcValue = floatingIntermediate;
                        // Inverse of Decode's ConRelRes(0.0000005, 0.00015, …). The resulting
                        // integer is written into the 16 bits bitStart to bitCount.
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);

                        // High-Pass Cut-off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        break;
                    }
                case 1:
                    {
                        // Default Sensitivity
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 2 - 1;
                        // The integer is written as-is into 2 bits, so only 0 to 3 can be
                        // represented.
                        intermediate = DefaultSensitivity;
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Supports Multiplexer Mode
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 1 - 1;
                        intermediate = SupportsMultiplexerMode;
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Low Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(LowSensitivityAtRef, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        double srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // High Sensitivty @ Ref

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighSensitivityAtRef, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Low Sensitivity Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(LowSensitiviyHighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // High Sensitivty High Pass Cut Off Frequency

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighSensitivityHighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        break;
                    }
                case 2:
                    {
                        // Sensitivity @ Ref Condition
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(SensitivityAtRefCondition, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        double srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // High-Pass Cut-off Frequency

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Stiffness of Transducer

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(StiffnessOfTransducer, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        // Inverse of the stiffness decode with the same 1000000 and 0.1 pair, into
                        // 6 bits.
                        intermediate = Utilities.InvConRelRes(1000000, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Mass Below Gage Point

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(MassBelowGage, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.1, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        break;
                    }
                case 3:
                    {
                        // Default Sensitivity
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 2 - 1;
                        intermediate = DefaultSensitivity;
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Supports Multiplexer Mode
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 1 - 1;
                        intermediate = SupportsMultiplexerMode;
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Low Sensitivity @ Ref
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(LowSensitivityAtRef, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        double srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // High Sensitivty @ Ref

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 16 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighSensitivityAtRef, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.0000005, 0.00015, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Low Sensitivity High Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(LowSensitiviyHighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // High Sensitivty High Pass Cut Off Frequency

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 8 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(HighSensitivityHighPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.005, 0.03, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Stiffness of Transducer

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(StiffnessOfTransducer, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(1000000, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Mass Below Gage Point

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(MassBelowGage, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.1, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Phase Correction @ Ref

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(PhaseCorrectionAtRefCondition, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        // InvConRes mirrors Decode's ConRes(-3.2, 0.1, …) for the signed phase
                        // value.
                        intermediate = Utilities.InvConRes(-3.2, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        break;
                    }
            }
            // Sensitivity Direction
            bitStart = bitCount + 1;
            bitCount = bitStart + 2 - 1;
            // The raw int goes into 2 bits; SensitivityDirectionCollection provides labels for 0
            // to 2.
            intermediate = SensitivityDirection;
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Transducer Weight
            bitStart = bitCount + 1;
            bitCount = bitStart + 6 - 1;
            floatingIntermediate = 0;
            if (!double.TryParse(TransducerWeight, out floatingIntermediate))
            {
                throw new Exception();
            }
            double sValue = floatingIntermediate;
            // Weight is converted with the same 0.1 and 0.1 pair used for mass below gage.
            intermediate = Utilities.InvConRelRes(0.1, 0.1, sValue);
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Polarity
            bitStart = bitCount + 1;
            bitCount = bitStart + 1 - 1;
            intermediate = Polarity;
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Selector 2
            bitStart = bitCount + 1;
            bitCount = bitStart + 1 - 1;
            // Selector2 is written as one bit before the optional transfer-function block,
            // matching Decode's order.
            intermediate = Selector2;
            Utilities.FillData(bitCount, bitStart, intermediate);
            int vSelector2 = Selector2;
            // Only 1 writes the five transfer-function fields, 7 + 9 + 9 + 7 + 6 = 38 bits.
            // Otherwise Reference Frequency follows Selector2 directly.
            switch (vSelector2)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        // Low Pass Cut Off Frequency
                        bitStart = bitCount + 1;
                        bitCount = bitStart + 7 - 1;
                        Utilities.ComputeValue(bitCount, bitStart);
                        floatingIntermediate = 0;
                        if (!double.TryParse(LowPassCutOffFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        double srcValue = floatingIntermediate;
                        // Inverse of ConRelRes(10, 0.05, …) into 7 bits.
                        intermediate = Utilities.InvConRelRes(10, 0.05, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Resonance Frequency

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 9 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(ResonanseFrequency, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(100, 0.01, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Quality Factor @ F res

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 9 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(QualityFactorAtFRes, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRelRes(0.4, 0.01, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Amplitude Slope

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 7 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(AmplitudeSlope, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRes(-6.3, 0.1, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        // Temperature Coefficient

                        bitStart = bitCount + 1;
                        bitCount = bitStart + 6 - 1;
                        floatingIntermediate = 0;
                        if (!double.TryParse(TemperatureCoefficient, out floatingIntermediate))
                        {
                            throw new Exception();
                        }
                        srcValue = floatingIntermediate;
                        intermediate = Utilities.InvConRes(-0.8, 0.025, srcValue);
                        Utilities.FillData(bitCount, bitStart, intermediate);
                        break;
                    }
            }
            // Reference Frequency
            bitStart = bitCount + 1;
            bitCount = bitStart + 8 - 1;
            floatingIntermediate = 0;
            if (!double.TryParse(ReferenceFrequency, out floatingIntermediate))
            {
                throw new Exception();
            }
            double value = floatingIntermediate;
            // Same 0.35 start and 1.75 / 100 step as Decode, into 8 bits.
            intermediate = Utilities.InvConRelRes(0.35, 1.75 / 100, value);
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Reference Temperature
            bitStart = bitCount + 1;
            bitCount = bitStart + 5 - 1;
            floatingIntermediate = 0;
            if (!double.TryParse(ReferenceTemperature, out floatingIntermediate))
            {
                throw new Exception();
            }
            intermediate = Utilities.InvConRes(15, 0.5, floatingIntermediate);
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Calibration Date
            bitStart = bitCount + 1;
            bitCount = bitStart + 16 - 1;
            // InvReturnDate turns the date back into the 16-bit value that Decode's ReturnDate
            // reads.
            intermediate = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Calibration Initials
            bitStart = bitCount + 1;
            bitCount = bitStart + 15 - 1;
            // Passes CalibrationInitials unchanged, including null if the property was never set.
            intermediate = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Calibration Period
            bitStart = bitCount + 1;
            bitCount = bitStart + 12 - 1;
            // Parses straight into intermediate. A failed parse throws, and a parsed value goes
            // into 12 bits without the indexer's 0 to 4095 check.
            if (!int.TryParse(CalibrationPeriod, out intermediate))
            {
                throw new Exception();
            }
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Measurement Location
            bitStart = bitCount + 1;
            bitCount = bitStart + 11 - 1;
            if (!int.TryParse(MeasurementLocation, out intermediate))
            {
                throw new Exception();
            }
            Utilities.FillData(bitCount, bitStart, intermediate);
            // Records the last bit index written. Trace with Selector1 = 0 and Selector2 = 0:
            // sensitivity 148–163, high-pass 164–171, direction 172–173, weight 174–179, polarity
            // 180, Selector2 181, reference frequency 182–189, temperature 190–194, date 195–210,
            // initials 211–225, period 226–237 and location 238–248, so Bits becomes 248.
            GlobalData.Bits = bitCount;
            // Returns the shared GlobalData.Data buffer rather than a private array, so later
            // writes to GlobalData are visible through the returned reference.
            return GlobalData.Data;
        }
        /// <summary>
        /// Load values from a generic TEDS Model class
        /// </summary>
        /// <param name="model">Model to load values from</param>
        private void LoadFromModel(Core.Model.Template25 model)
        {
            // Copies every field, including those the current selectors leave out of the stream,
            // so SaveToModel can parse them all later. Each assignment raises its change
            // notification.
            Selector1 = model.Selector1;
            Selector2 = model.Selector2;
            // double.ToString() uses the current culture, matching the culture-sensitive parsing
            // in the indexer, Encode and SaveToModel.
            SensitivityAtRefCondition = model.SensitivityAtRefCondition.ToString();
            HighPassCutOffFrequency = model.HighPassCutOffFrequency.ToString();
            DefaultSensitivity = model.DefaultSensitivity;
            SupportsMultiplexerMode = model.SupportsMultiplexerMode;
            LowSensitivityAtRef = model.LowSensitivityAtRef.ToString();
            HighSensitivityAtRef = model.HighSensitivityAtRef.ToString();
            LowSensitiviyHighPassCutOffFrequency = model.LowSensitivityHighPassCutOffFrequency.ToString();
            HighSensitivityHighPassCutOffFrequency = model.HighSensitivityHighPassCutOffFrequency.ToString();
            StiffnessOfTransducer = model.StiffnessOfTransducer.ToString();
            MassBelowGage = model.MassBelowGage.ToString();
            PhaseCorrectionAtRefCondition = model.PhaseCorrectionAtRefCondition.ToString();
            SensitivityDirection = model.SensitivityDirection;
            TransducerWeight = model.TransducerWeight.ToString();
            Polarity = model.Polarity;
            Selector3 = model.Selector3;
            LowPassCutOffFrequency = model.LowPassCutOffFrequency.ToString();
            ResonanseFrequency = model.ResonanseFrequency.ToString();
            QualityFactorAtFRes = model.QualityFactorAtFRes.ToString();
            AmplitudeSlope = model.AmplitudeSlope.ToString();
            TemperatureCoefficient = model.TemperatureCoefficient.ToString();
            ReferenceFrequency = model.ReferenceFrequency.ToString();
            ReferenceTemperature = model.ReferenceTemperature.ToString();
            // Goes through the clamping setter, so a stored date more than 10000 days old is
            // replaced by the current time on load.
            CalibrationDate = model.CalibrationDate;
            CalibrationInitials = model.CalibrationInitials;
            // The model property is named CalibrationPreiod and must be used with that spelling
            // here and in SaveToModel.
            CalibrationPeriod = model.CalibrationPreiod.ToString();
            MeasurementLocation = model.MeasurementLocation.ToString();
        }
        /// <summary>
        /// Save values to a generic TEDS Model class
        /// </summary>
        /// <returns>Model with values from view model</returns>
        public Core.Model.Template25 SaveToModel()
        {
            // Builds a new model from the current values. Every numeric string is parsed whatever
            // the selectors say, so fields from unselected options must also hold valid numbers.
            Core.Model.Template25 model = new Core.Model.Template25();
            model.Selector1 = Selector1;
            model.Selector2 = Selector2;
            // double.Parse throws FormatException on non-numeric text and ArgumentNullException on
            // null, so the first bad field aborts the save with no partial model returned.
            model.SensitivityAtRefCondition = double.Parse(SensitivityAtRefCondition);
            model.HighPassCutOffFrequency = double.Parse(HighPassCutOffFrequency);
            model.DefaultSensitivity = DefaultSensitivity;
            model.SupportsMultiplexerMode = SupportsMultiplexerMode;
            model.LowSensitivityAtRef = double.Parse(LowSensitivityAtRef);
            model.HighSensitivityAtRef = double.Parse(HighSensitivityAtRef);
            model.LowSensitivityHighPassCutOffFrequency = double.Parse(LowSensitiviyHighPassCutOffFrequency);
            model.HighSensitivityHighPassCutOffFrequency = double.Parse(HighSensitivityHighPassCutOffFrequency);
            model.StiffnessOfTransducer = double.Parse(StiffnessOfTransducer);
            model.MassBelowGage = double.Parse(MassBelowGage);
            model.PhaseCorrectionAtRefCondition = double.Parse(PhaseCorrectionAtRefCondition);
            model.SensitivityDirection = SensitivityDirection;
            model.TransducerWeight = double.Parse(TransducerWeight);
            model.Polarity = Polarity;
            model.Selector3 = Selector3;
            model.LowPassCutOffFrequency = double.Parse(LowPassCutOffFrequency);
            model.ResonanseFrequency = double.Parse(ResonanseFrequency);
            model.QualityFactorAtFRes = double.Parse(QualityFactorAtFRes);
            model.AmplitudeSlope = double.Parse(AmplitudeSlope);
            model.TemperatureCoefficient = double.Parse(TemperatureCoefficient);
            model.ReferenceFrequency = double.Parse(ReferenceFrequency);
            model.ReferenceTemperature = double.Parse(ReferenceTemperature);
            model.CalibrationDate = CalibrationDate;
            model.CalibrationInitials = CalibrationInitials;
            // int.Parse rejects decimal text such as "12.5", which the indexer also reports as
            // "only numbers".
            model.CalibrationPreiod = int.Parse(CalibrationPeriod);
            model.MeasurementLocation = int.Parse(MeasurementLocation);
            return model;
        }
        #endregion
    }
}
