/*
 * Holds one template's fields as bindable properties and converts them in three ways: from a
 * Template27 model in the constructor, back to a new Template27 in SaveToModel, and to and from a
 * packed bit layout in Decode and Encode. Numbers the user edits are kept as strings and parsed
 * only when saving or encoding. The 0/1 flags stay ints and choose which optional blocks of fields
 * exist. Decode and Encode walk the same sequence of field widths with a running start/stop pair,
 * so a flag read earlier fixes the offset of every later field. The header fields (manufacturer,
 * model, version, serial) live in the parent's BasicTeds object, which Decode fills and Encode
 * reads.
 */
using System;
using Core.Common;
using Core.Model;
using System.Collections.ObjectModel;
using Core.Services;
using System.ComponentModel;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo without reporting anything, so binding validation never flags a
    /// field. Malformed numeric text only surfaces as an exception when SaveToModel or Encode
    /// parses it.
    /// </summary>
    public class Template27ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Private Properties
        /// <summary>
        /// The Template27 passed to the constructor is read once by LoadFromModel. SaveToModel
        /// builds a fresh instance instead of writing back into this one.
        /// </summary>
        private Template27 _model;
        /// <summary>
        /// Supplies BasicTeds, the shared header record that Decode writes and Encode reads. The
        /// constructor does not check it, so a null parent makes both methods throw at their first
        /// header access.
        /// </summary>
        private MainViewModel _parent;
        #endregion

        #region public properties

        /// <summary>
        /// Option text for the three 0/1 selectors, covering extended functionality, system test
        /// and transfer function. Each list puts the text for value 0 at index 0 and the text for
        /// value 1 at index 1, the same two values the matching switches in Decode and Encode
        /// handle.
        /// </summary>
        public ObservableCollection<string>    Selector1Contents { get; set; }
        public ObservableCollection<string>    Selector2Contents { get; set; }
        public ObservableCollection<string>    Selector3Contents { get; set; }

        /// <summary>
        /// The shared ManufacturerService.Instance. Decode uses it to turn the 14-bit manufacturer
        /// code into an id, and Encode uses it to turn that id back into a code.
        /// </summary>
        private ManufacturerService _manufacturerService;
        #endregion

        #region Model Interface
        private int _extendedFunctionality;
        /// <summary>
        /// One-bit flag. A value of 0 means a single 16-bit SensitivityAtRefCondition follows. A
        /// value of 1 means DefaultSensitivity (2 bits), SupportsMultiplexerMode (1 bit) and the
        /// low and high sensitivities (16 bits each) follow, 35 bits instead of 16. Any other value
        /// makes both Decode and Encode throw.
        /// </summary>
        public int ExtendedFunctionality
        {
            get { return _extendedFunctionality; }
            set
            {
                _extendedFunctionality = value;
                NotifyPropertyChanged("ExtendedFunctionality");
            }
        }

        private string _sensitivityAtRefCondition;
        /// <summary>
        /// Kept as text so the view can hold what the user types. Decode fills it and Encode writes
        /// it only when ExtendedFunctionality is 0, and Encode parses it with double.TryParse
        /// first.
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



        private string _defaultSensitivity;
        /// <summary>
        /// Text of a 2-bit value, so 0 to 3 fit the field. Encode and SaveToModel convert it with
        /// int.Parse, which throws FormatException on non-numeric text rather than the plain
        /// Exception the TryParse checks raise.
        /// </summary>
        public string DefaultSensitivity
        {
            get { return _defaultSensitivity; }
            set
            {
                _defaultSensitivity = value;
                NotifyPropertyChanged("DefaultSensitivity");
            }
        }


        private string _supportsMultiplexerMode;
        /// <summary>
        /// Text of a one-bit value that belongs only to the ExtendedFunctionality 1 block. Like
        /// DefaultSensitivity, it goes through int.Parse in both Encode and SaveToModel.
        /// </summary>
        public string SupportsMultiplexerMode
        {
            get { return _supportsMultiplexerMode; }
            set
            {
                _supportsMultiplexerMode = value;
                NotifyPropertyChanged("SupportsMultiplexerMode");
            }
        }


        private string _lowSensitivityAtRefCondition;
        /// <summary>
        /// The low and high sensitivities use the same constant pair as SensitivityAtRefCondition
        /// (0.00001 and 0.0001) in Decode and Encode. Each occupies a 16-bit field only when
        /// ExtendedFunctionality is 1.
        /// </summary>
        public string LowSensitivityAtRefCondition
        {
            get { return _lowSensitivityAtRefCondition; }
            set
            {
                _lowSensitivityAtRefCondition = value;
                NotifyPropertyChanged("LowSensitivityAtRefCondition");
            }
        }


        private string _highSensitivityAtRefCondition;
        public string HighSensitivityAtRefCondition
        {
            get { return _highSensitivityAtRefCondition; }
            set
            {
                _highSensitivityAtRefCondition = value;
                NotifyPropertyChanged("HighSensitivityAtRefCondition");
            }
        }


        private string _referenceFrequency;
        /// <summary>
        /// Always present after the sensitivity block as an 8-bit field, converted with the pair
        /// 0.35 and 0.0175 in both directions. Its offset shifts by 19 bits depending on
        /// ExtendedFunctionality: it comes after 16 sensitivity bits in case 0 and after 35 in case
        /// 1.
        /// </summary>
        public string ReferenceFrequency
        {
            get { return _referenceFrequency; }
            set
            {
                _referenceFrequency = value;
                NotifyPropertyChanged("ReferenceFrequency");
            }
        }


        private int _polarizationVoltage;
        /// <summary>
        /// Raw 2-bit value kept as an int, with no scaling in either Decode or Encode.
        /// </summary>
        public int PolarizationVoltage
        {
            get { return _polarizationVoltage; }
            set
            {
                _polarizationVoltage = value;
                NotifyPropertyChanged("PolarizationVoltage");
            }
        }


        private int _systemTestAvailable;
        /// <summary>
        /// One-bit flag. A value of 1 inserts TestGain (10 bits), MicophoneType (2), MicrophoneSize
        /// (2) and EquivMicrophoneVolume (8) before TransferFunctionSpecified, 22 bits in all.
        /// </summary>
        public int SystemTestAvailable
        {
            get { return _systemTestAvailable; }
            set
            {
                _systemTestAvailable = value;
                NotifyPropertyChanged("SystemTestAvailable");
            }
        }


        private string _testGain;
        /// <summary>
        /// Converted with ConRes and InvConRes using offset 0.0 and step 0.1. The sensitivity and
        /// frequency fields use the ConRelRes pair instead.
        /// </summary>
        public string TestGain
        {
            get { return _testGain; }
            set
            {
                _testGain = value;
                NotifyPropertyChanged("TestGain");
            }
        }


        private int _microphoneType;
        /// <summary>
        /// Bindings must use the name MicophoneType, which is also the name raised in
        /// PropertyChanged. The backing field and the model member are spelled differently.
        /// </summary>
        public int MicophoneType
        {
            get { return _microphoneType; }
            set
            {
                _microphoneType = value;
                NotifyPropertyChanged("MicophoneType");
            }
        }


        private int _microphoneSize;
        /// <summary>
        /// Raw 2-bit value, 0 to 3, present in the layout only when SystemTestAvailable is 1.
        /// </summary>
        public int MicrophoneSize
        {
            get { return _microphoneSize; }
            set
            {
                _microphoneSize = value;
                NotifyPropertyChanged("MicrophoneSize");
            }
        }


        private string _equivMicrophoneVolume;
        /// <summary>
        /// Uses offset 0.0 and step 0.000000001 with ConRes and InvConRes. The text comes from
        /// ToString and goes back through double.TryParse, both of which use the current culture,
        /// so text produced under one culture may fail to parse under another.
        /// </summary>
        public string EquivMicrophoneVolume
        {
            get { return _equivMicrophoneVolume; }
            set
            {
                _equivMicrophoneVolume = value;
                NotifyPropertyChanged("EquivMicrophoneVolume");
            }
        }


        private int _transferFunctionSpecified;
        /// <summary>
        /// One-bit flag. A value of 1 inserts nine curve fields before Polarity, totalling
        /// 1+7+8+7+8+8+8+6+7 = 60 bits.
        /// </summary>
        public int TransferFunctionSpecified
        {
            get { return _transferFunctionSpecified; }
            set
            {
                _transferFunctionSpecified = value;
                NotifyPropertyChanged("TransferFunctionSpecified");
            }
        }


        private int _actuatorCorrectedResponse;
        /// <summary>
        /// First bit of the transfer-function block, copied raw without conversion.
        /// </summary>
        public int ActuatorCorrectedResponse
        {
            get { return _actuatorCorrectedResponse; }
            set
            {
                _actuatorCorrectedResponse = value;
                NotifyPropertyChanged("ActuatorCorrectedResponse");
            }
        }



        private string _lowestHighPassCutOffFrequency;
        /// <summary>
        /// A 7-bit field converted with 0.005 and 0.05. Every curve field has its own width and
        /// constant pair, and Decode and Encode repeat the same pair for it in the same order.
        /// </summary>
        public string LowestHighPassCutOffFrequency
        {
            get { return _lowestHighPassCutOffFrequency; }
            set
            {
                _lowestHighPassCutOffFrequency = value;
                NotifyPropertyChanged("LowestHighPassCutOffFrequency");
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


        private string _fLowLift;
        /// <summary>
        /// FLowLift is 7 bits converted with 5.0 and 0.02, and FHighFLowLift that follows is 8 bits
        /// converted with 1.0 and 0.0015.
        /// </summary>
        public string FLowLift
        {
            get { return _fLowLift; }
            set
            {
                _fLowLift = value;
                NotifyPropertyChanged("FLowLift");
            }
        }


        private string _fHighFLowLift;
        public string FHighFLowLift
        {
            get { return _fHighFLowLift; }
            set
            {
                _fHighFLowLift = value;
                NotifyPropertyChanged("FHighFLowLift");
            }
        }


        private string _resonanceFrequency;
        /// <summary>
        /// The resonance is 8 bits with 1000.0 and 0.01, and its quality factor 8 bits with 0.2 and
        /// 0.01. The second resonance is 6 bits with 10000.0 and 0.03, and its quality factor 7
        /// bits with 0.2 and 0.03.
        /// </summary>
        public string ResonanceFrequency
        {
            get { return _resonanceFrequency; }
            set
            {
                _resonanceFrequency = value;
                NotifyPropertyChanged("ResonanceFrequency");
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


        private string _secondResonanceFrequency;
        public string SecondResonanceFrequency
        {
            get { return _secondResonanceFrequency; }
            set
            {
                _secondResonanceFrequency = value;
                NotifyPropertyChanged("SecondResonanceFrequency");
            }
        }


        private string _qualityFactorAtSecondFRes;
        public string QualityFactorAtSecondFRes
        {
            get { return _qualityFactorAtSecondFRes; }
            set
            {
                _qualityFactorAtSecondFRes = value;
                NotifyPropertyChanged("QualityFactorAtSecondFRes");
            }
        }


        private int _polarity;
        /// <summary>
        /// One-bit raw flag placed directly after the transfer-function block, so its position
        /// depends on all three earlier flags.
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


        private DateTime _calibrationDate;
        /// <summary>
        /// Kept as a DateTime. Decode builds it from a 16-bit value through Utilities.ReturnDate,
        /// and Encode reduces it through Utilities.InvReturnDate.
        /// </summary>
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                NotifyPropertyChanged("CalibrationDate");
            }
        }


        private string _calibrationInitials;
        /// <summary>
        /// Plain string with no parse step. It passes through DecodeCalibrationInitials and
        /// EncodeCalibrationInitials for the 15-bit field.
        /// </summary>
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
        /// Text of a 12-bit integer, where 0 to 4095 fit the field. Encode converts it with
        /// int.TryParse and throws a plain Exception on failure, while SaveToModel uses int.Parse.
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


        private string _measurementLocationId;
        /// <summary>
        /// Text of an 11-bit integer, where 0 to 2047 fit the field. It is converted the same way
        /// as CalibrationPeriod in Encode and SaveToModel.
        /// </summary>
        public string MeasurementLocationId
        {
            get { return _measurementLocationId; }
            set
            {
                _measurementLocationId = value;
                NotifyPropertyChanged("MeasurementLocationId");
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Always null, so the view never receives an object-level validation message.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null for every property name, so no bound field is ever marked invalid by this
        /// class.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// Builds the three selector lists, then copies the model's values in through the property
        /// setters, so each copied value raises PropertyChanged. The model must be non-null,
        /// because LoadFromModel reads its members immediately.
        /// </summary>
        public Template27ViewModel(Template27 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;

            _manufacturerService = ManufacturerService.Instance;


           Selector1Contents = new ObservableCollection<string>
                                        {
                                          "0 - No extended functionality",
                                          "1 - Programmable Gain"
                
                                         };
           Selector2Contents = new ObservableCollection<string>
                                        {
                                          "0 - System test not available",
                                          "1 - Test gain"
                
                                         };
           Selector3Contents = new ObservableCollection<string>
                                        {
                                          "0 - No transfer function selected",
                                          "1 - Transfer function selected"
                
                                         };

            LoadFromModel(_model);
        }

        /// <summary>
        /// Copies each model member into the matching property. Ints are assigned directly, and
        /// numeric members go through ToString so the text properties hold them. ToString uses the
        /// current culture, as do float.Parse and int.Parse in SaveToModel, so the text written
        /// here parses back under the same culture.
        /// </summary>
        private void LoadFromModel(Template27 model)
        {
            ExtendedFunctionality = model.ExtendedFunctionality;
            // Members of every optional block are copied whatever the flags hold, so fields of a
            // switched-off block still carry the model's values.
            SensitivityAtRefCondition = model.SensitivityAtRefCondition.ToString();
            DefaultSensitivity = model.DefaultSensitivity.ToString();
            SupportsMultiplexerMode = model.SupportsMultiplexerMode.ToString();
            LowSensitivityAtRefCondition = model.LowSensitivityAtRefCondition.ToString();
            HighSensitivityAtRefCondition = model.HighSensitivityAtRefCondition.ToString();
            ReferenceFrequency = model.ReferenceFrequency.ToString();
            PolarizationVoltage = model.PolarizationVoltage;
            // The model's member SystemTestAvalilable maps to SystemTestAvailable here and back
            // again in SaveToModel.
            SystemTestAvailable = model.SystemTestAvalilable;
            TestGain = model.TestGain.ToString();
            MicophoneType = model.MicrophoneType;
            MicrophoneSize = model.MicrophoneSize;
            EquivMicrophoneVolume = model.EquivMicrophoneVolume.ToString();
            TransferFunctionSpecified = model.TransferFunctionSpecified;
            ActuatorCorrectedResponse = model.ActuatorCorrectedResponse;
            LowestHighPassCutOffFrequency = model.LowestHighPassCutOffFrequency.ToString();
            HighPassCutOffFrequency = model.HighPassCutOffFrequency.ToString();
            FLowLift = model.FLowLift.ToString();
            FHighFLowLift = model.FHighFLowLift.ToString();
            ResonanceFrequency = model.ResonanceFrequency.ToString();
            QualityFactorAtFRes = model.QualityFactorAtFRes.ToString();
            SecondResonanceFrequency = model.SecondResonanceFrequency.ToString();
            QualityFactorAtSecondFRes = model.QualityFactorAtSecondFRes.ToString();
            Polarity = model.Polarity;
            CalibrationDate = model.CalibrationDate;
            // Assigned directly, without ToString, so the property receives exactly the model's
            // string, including null.
            CalibrationInitials = model.CalibrationInitials;
            CalibrationPeriod = model.CalibrationPeriod.ToString();
            MeasurementLocationId = model.MeasurementLocationId.ToString();
            
        }

        /// <summary>
        /// Builds a new Template27 from the current properties, parsing each text property with
        /// float.Parse or int.Parse. The first malformed text throws FormatException, or
        /// ArgumentNullException if it is null, and then no model is returned. Every field is
        /// parsed whatever the flags say, so the fields of a switched-off block still need parsable
        /// text.
        /// </summary>
        public Template27 SaveToModel()
        {
            Template27 model = new Template27
                                   {
                                       ExtendedFunctionality = this.ExtendedFunctionality,
                                       SensitivityAtRefCondition = float.Parse(this.SensitivityAtRefCondition),
                                       DefaultSensitivity = int.Parse(this.DefaultSensitivity),
                                       SupportsMultiplexerMode = int.Parse(this.SupportsMultiplexerMode),
                                       LowSensitivityAtRefCondition = float.Parse(this.LowSensitivityAtRefCondition),
                                       HighSensitivityAtRefCondition = float.Parse(this.HighSensitivityAtRefCondition),
                                       ReferenceFrequency = float.Parse(this.ReferenceFrequency),
                                       PolarizationVoltage = this.PolarizationVoltage,
                                       SystemTestAvalilable = this.SystemTestAvailable,
                                       TestGain = float.Parse(this.TestGain),
                                       MicrophoneType = this.MicophoneType,
                                       MicrophoneSize = this.MicrophoneSize,
                                       EquivMicrophoneVolume = float.Parse(this.EquivMicrophoneVolume),
                                       TransferFunctionSpecified  = this.TransferFunctionSpecified,
                                       ActuatorCorrectedResponse = this.ActuatorCorrectedResponse,
                                       LowestHighPassCutOffFrequency = float.Parse(this.LowestHighPassCutOffFrequency),
                                       HighPassCutOffFrequency = float.Parse(this.HighPassCutOffFrequency),
                                       FLowLift = float.Parse(this.FLowLift),
                                       FHighFLowLift = float.Parse(this.FHighFLowLift),
                                       ResonanceFrequency = float.Parse(this.ResonanceFrequency),
                                       QualityFactorAtFRes = float.Parse(this.QualityFactorAtFRes),
                                       SecondResonanceFrequency = float.Parse(this.SecondResonanceFrequency),
                                       QualityFactorAtSecondFRes = float.Parse(this.QualityFactorAtSecondFRes),
                                       Polarity = this.Polarity,
                                       CalibrationDate = this.CalibrationDate,
                                       CalibrationInitials = this.CalibrationInitials,
                                       CalibrationPeriod = int.Parse(this.CalibrationPeriod),
                                       MeasurementLocationId = int.Parse(this.MeasurementLocationId)

                                   };

            return model;
        }

        /// <summary>
        /// Reads the bit layout field by field into this view model and into the parent's basic
        /// data. Each field spans start..stop inclusive: "stop = start + n - 1" gives an n-bit
        /// field, and the next field starts at stop + 1. Fields must be read in this exact order,
        /// because later offsets depend on every earlier width and on the selector bits.
        /// </summary>
        public void Decode(bool locked = false)
        {
            int temp;
            int stop = 0;
            int start = 0;

            // The walk begins at bit 8. The manufacturer code therefore occupies bits 8..21, the
            // model number 22..36, the version letter 37..41, the version number 42..47 and the
            // serial number 48..71.
            start = 8;
            stop = start + 14 - 1;
            temp = Utilities.ComputeValue(stop, start);
            // The 14-bit code is converted to a manufacturer id before it is stored. Encode turns
            // that id back with EncodeManufacturer.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(temp);

            start = stop + 1;
            stop = start + 15 - 1;
            temp = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.ModelNumber = temp;

            start = stop + 1;
            stop = start + 5 - 1;
            temp = Utilities.ComputeValue(stop, start);
            // The 5-bit value becomes a letter string through Utilities.VersionLetter, the
            // counterpart of Utilities.EncodeVersionLetter in Encode.
            string letter = Utilities.VersionLetter(temp);
            _parent.BasicTeds.VersionLetter = letter;
            start = stop + 1;
            stop = start + 6 - 1;
            temp = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.VersionNumber = temp;
            start = stop + 1;
            stop = start + 24 - 1;
            temp = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.SerialNumber = temp;
            start = stop + 1;
            stop = start + 8 - 1;
            temp = Utilities.ComputeValue(stop, start);
            start = stop + 1;
            stop = start + 2 - 1;
            temp = Utilities.ComputeValue(stop, start);
            start = stop + 1;
            stop = start + 8 - 1;
            temp = Utilities.ComputeValue(stop, start);
            // With the offsets above, this one-bit flag is read at bit 90, after the three 8-, 2-
            // and 8-bit fields that span 72..89.
            start = stop + 1;
            stop = start + 1 - 1;
            ExtendedFunctionality = Utilities.ComputeValue(stop, start);

            // Only one branch runs, so the properties of the other branch keep whatever values
            // they held before Decode. A value other than 0 or 1 throws after the header fields
            // and this flag have already been stored.
            switch (ExtendedFunctionality)
            {
                case 0:

                    // In case 0, the sensitivity takes bits 91..106, so ReferenceFrequency starts
                    // at 107.
                    start = stop + 1;
                    stop = start + 16 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    SensitivityAtRefCondition = Utilities.ConRelRes(0.00001, 0.0001, temp).ToString();

                    break;
                case 1:

                    // In case 1, DefaultSensitivity takes 91..92, SupportsMultiplexerMode 93, the
                    // low sensitivity 94..109 and the high sensitivity 110..125, so
                    // ReferenceFrequency starts at 126.
                    start = stop + 1;
                    stop = start + 2 - 1;
                    DefaultSensitivity = Utilities.ComputeValue(stop, start).ToString();
                    start = stop + 1;
                    stop = start + 1 - 1;
                    SupportsMultiplexerMode = Utilities.ComputeValue(stop, start).ToString();
                    start = stop + 1;
                    stop = start + 16 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    LowSensitivityAtRefCondition = Utilities.ConRelRes(0.00001, 0.0001, temp).ToString();
                    start = stop + 1;
                    stop = start + 16 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    HighSensitivityAtRefCondition = Utilities.ConRelRes(0.00001, 0.0001, temp).ToString();


                    break;
                default:
                    throw new Exception();
            }
            // Runs after either branch, taking start from whichever stop that branch left.
            start = stop + 1;
            stop = start + 8 - 1;
            temp = Utilities.ComputeValue(stop, start);
            ReferenceFrequency = Utilities.ConRelRes(0.35, 0.0175, temp).ToString();
            start = stop + 1;
            stop = start + 2 - 1;
            PolarizationVoltage = Utilities.ComputeValue(stop, start);
            start = stop + 1;
            stop = start + 1 - 1;
            // Read before the switch because its value decides whether the next 22 bits are the
            // system-test fields or the TransferFunctionSpecified bit.
            SystemTestAvailable = Utilities.ComputeValue(stop, start);
            // Case 0 reads nothing extra. Any other value except 1 throws, with all earlier fields
            // already stored in the properties and in BasicTeds.
            switch (SystemTestAvailable)
            {
                case 0:
                    break;

                case 1:

                    start = stop + 1;
                    stop = start + 10 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    // ConRes with offset 0.0 and step 0.1, the same pair InvConRes gets in Encode.
                    TestGain = Utilities.ConRes(0.0, 0.1, temp).ToString();
                    start = stop + 1;
                    stop = start + 2 - 1;
                    MicophoneType = Utilities.ComputeValue(stop, start);
                    start = stop + 1;
                    stop = start + 2 - 1;
                    MicrophoneSize = Utilities.ComputeValue(stop, start);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    EquivMicrophoneVolume = Utilities.ConRes(0.0, 0.000000001, temp).ToString();
                    break;

                default:
                    throw new Exception();
            }

            start = stop + 1;
            stop = start + 1 - 1;
            // For this flag, a value other than 0 or 1 does not throw. The default branch reads
            // nothing, the same as case 0.
            TransferFunctionSpecified = Utilities.ComputeValue(stop, start);
            switch (TransferFunctionSpecified)
            {
                case 0:
                    break;

                case 1:
                    // Nine fields, 60 bits in all. Each is converted with its own constant pair,
                    // which Encode repeats in the same order with the same widths.
                    start = stop + 1;
                    stop = start + 1 - 1;
                    ActuatorCorrectedResponse = Utilities.ComputeValue(stop, start);
                    start = stop + 1;
                    stop = start + 7 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    LowestHighPassCutOffFrequency = Utilities.ConRelRes(0.005, 0.05, temp).ToString();
                    start = stop + 1;
                    stop = start + 8 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    HighPassCutOffFrequency = Utilities.ConRelRes(0.05, 0.01, temp).ToString();
                    start = stop + 1;
                    stop = start + 7 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    FLowLift = Utilities.ConRelRes(5.0, 0.02, temp).ToString();
                    start = stop + 1;
                    stop = start + 8 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    FHighFLowLift = Utilities.ConRelRes(1.0, 0.0015, temp).ToString();
                    start = stop + 1;
                    stop = start + 8 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    ResonanceFrequency = Utilities.ConRelRes(1000.0, 0.01, temp).ToString();
                    start = stop + 1;
                    stop = start + 8 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    QualityFactorAtFRes = Utilities.ConRelRes(0.2, 0.01, temp).ToString();
                    // The second resonance uses a 6-bit field, the narrowest of the curve fields.
                    start = stop + 1; 
                    stop = start + 6 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    SecondResonanceFrequency = Utilities.ConRelRes(10000.0, 0.03, temp).ToString();
                    start = stop + 1;
                    stop = start + 7 - 1;
                    temp = Utilities.ComputeValue(stop, start);
                    QualityFactorAtSecondFRes = Utilities.ConRelRes(0.2, 0.03, temp).ToString();
                    break;

                default:
                    break;
            }
            // Polarity follows directly after whichever blocks were present. With
            // ExtendedFunctionality 0 and both other flags 0, it is bit 119: ReferenceFrequency
            // 107..114, PolarizationVoltage 115..116, then the two flags at 117 and 118.
            start = stop + 1;
            stop = start + 1 - 1;
            Polarity = Utilities.ComputeValue(stop, start);
            start = stop + 1;
            stop = start + 16 - 1;
            temp = Utilities.ComputeValue(stop, start);
            // The 16-bit value becomes a DateTime through Utilities.ReturnDate, the counterpart of
            // Utilities.InvReturnDate in Encode.
            DateTime tempDate = Utilities.ReturnDate(temp);
            CalibrationDate = tempDate;
            start = stop + 1;
            stop = start + 15 - 1;
            temp = Utilities.ComputeValue(stop, start);
            // The 15-bit value becomes a string through Utilities.DecodeCalibrationInitials, the
            // counterpart of EncodeCalibrationInitials in Encode.
            string tempi = Utilities.DecodeCalibrationInitials(temp);
             CalibrationInitials = tempi;
             start = stop + 1;
             stop = start + 12 - 1;
             temp = Utilities.ComputeValue(stop, start);
              // The period and location are stored as decimal text of the raw values, with no
              // scaling.
              CalibrationPeriod = temp.ToString();
              start = stop + 1;
              stop = start + 11 - 1;
              temp = Utilities.ComputeValue(stop, start);
             // In the shortest layout, after the polarity bit at 119, the date takes 120..135, the
             // initials 136..150, the period 151..162 and this field 163..173.
             MeasurementLocationId = temp.ToString();


        }

        /// <summary>
        /// Writes the fields into the bit layout through Utilities.FillData, starting at bit 0. It
        /// returns GlobalData.Data. Unparsable numeric text
        /// throws before the remaining fields are written.
        /// </summary>
        public byte[] Encode()
        {
            int stop = 0;
            int start = 0;
            int temp = 0;
            double tempDouble = 0.0;




            // The encode walk starts at bit 0. The manufacturer takes 0..13, the model 14..28, the
            // version letter 29..33, the version number 34..39, the serial 40..63, the checksum
            // 64..71, two zero bits 72..73, the template id 74..81 and ExtendedFunctionality 82.
            start = 0;
            stop = start + 14 - 1;
            // Header values are read from _parent.BasicTeds, the same object Decode fills, so they
            // must be set there rather than on this view model.
            temp = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 15 - 1;
            temp = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 5 - 1;
            temp = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 6 - 1;
            temp = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 24 - 1;
            temp = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 8 - 1;
            // The checksum field is written as a fixed value for now. Its bit range is recorded in
            // GlobalData so the real sum can be placed there later. ChecksumStart receives stop (the
            // last bit) and ChecksumStop receives start (the first bit).
            temp = 80; //CheckSum
            GlobalData.ChecksumStart = stop;
            GlobalData.ChecksumStop = start;
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 2 - 1;
            // The 2-bit field after the checksum is written as 0 every time.
            temp = 0;
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 8 - 1;
            // The 8-bit template id field receives the literal 27, independent of any property.
            temp = 27; //Template ID
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 1 - 1;
            temp = ExtendedFunctionality;
            Utilities.FillData(stop, start, temp);


            // Case 0 puts the sensitivity at 83..98. Case 1 puts DefaultSensitivity at 83..84,
            // SupportsMultiplexerMode at 85, and the low and high sensitivities at 86..101 and
            // 102..117. Any other value throws after the header and flag bits are written.
            switch (ExtendedFunctionality)
            {
                case 0:
                    start = stop + 1;
                    stop = start + 16 - 1;
                    if (!double.TryParse(SensitivityAtRefCondition, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(0.00001, 0.0001, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    break;
                case 1:
                    start = stop + 1;
                    stop = start + 2 - 1;
                    // int.Parse throws FormatException on non-integer text, while the double
                    // fields in this method throw a plain Exception from their TryParse checks.
                    temp = int.Parse(DefaultSensitivity);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 1 - 1;
                    temp = int.Parse(SupportsMultiplexerMode);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 16 - 1;
                    if (!double.TryParse(LowSensitivityAtRefCondition, out tempDouble))
                    {
                        throw new Exception();
                    }

                    temp = Utilities.InvConRelRes(0.00001, 0.0001, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 16 - 1;
                    if (!double.TryParse(HighSensitivityAtRefCondition, out tempDouble))
                    {
                        throw new Exception();
                    }

                    temp = Utilities.InvConRelRes(0.00001, 0.0001, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    break;
                default:
                    throw new Exception();
            }
            // ReferenceFrequency lands at 99..106 after case 0 or at 118..125 after case 1.
            start = stop + 1;
            stop = start + 8 - 1;
            if (!double.TryParse(ReferenceFrequency, out tempDouble))
            {
                throw new Exception();
            }
            temp = Utilities.InvConRelRes(0.35, 0.0175, tempDouble);
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 2 - 1;
            Utilities.FillData(stop, start, PolarizationVoltage);
            start = stop + 1;
            stop = start + 1 - 1;

            // The flag bit is written first, and then its value decides whether the 22 system-test
            // bits follow.
            int systemTestAvailable = SystemTestAvailable;
            Utilities.FillData(stop, start, systemTestAvailable);
            // Values other than 0 or 1 write only the flag bit and add no system-test fields.
            switch (systemTestAvailable)
            {
                case 0:
                    break;
                case 1:
                    start = stop + 1;
                    stop = start + 10 - 1;
                    if (!double.TryParse(TestGain, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRes(0.0, 0.1, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 2 - 1;
                    int microphoneType = MicophoneType;
                    Utilities.FillData(stop, start, microphoneType);
                    start = stop + 1;
                    stop = start + 2 - 1;
                    int microphoneSize = MicrophoneSize;
                    Utilities.FillData(stop, start, microphoneSize);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    double volume;
                    if(!double.TryParse(EquivMicrophoneVolume, out volume))
                    {
                        throw new Exception();
                    }
                    tempDouble = volume;
                    temp = Utilities.InvConRes(0.0, 0.000000001, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    break;
                default:
                    break;
            }
            start = stop + 1;
            stop = start + 1 - 1;
            // Written before the switch, so the flag bit is present even when the 60-bit curve
            // block is skipped.
            Utilities.FillData(stop, start, TransferFunctionSpecified);
            // Must mirror Decode's curve block for the same bit.
            switch (TransferFunctionSpecified)
            {
                case 1:
                    start = stop + 1;
                    stop = start + 1 - 1;
                    Utilities.FillData(stop, start, ActuatorCorrectedResponse);
                    start = stop + 1;
                    stop = start + 7 - 1;
                    if (!double.TryParse(LowestHighPassCutOffFrequency, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(0.005, 0.05, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    if (!double.TryParse(HighPassCutOffFrequency, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(0.05, 0.01, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 7 - 1;
                    if (!double.TryParse(FLowLift, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(5.0, 0.02, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    if (!double.TryParse(FHighFLowLift, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(1.0, 0.0015, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    if (!double.TryParse(ResonanceFrequency, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(1000.0, 0.01, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 8 - 1;
                    if (!double.TryParse(QualityFactorAtFRes, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(0.2, 0.01, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 6 - 1;
                    if (!double.TryParse(SecondResonanceFrequency, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(10000.0, 0.03, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    start = stop + 1;
                    stop = start + 7 - 1;
                    if (!double.TryParse(QualityFactorAtSecondFRes, out tempDouble))
                    {
                        throw new Exception();
                    }
                    temp = Utilities.InvConRelRes(0.2, 0.03, tempDouble);
                    Utilities.FillData(stop, start, temp);
                    break;
                default:
                    break;
            }
            // With ExtendedFunctionality 0 and both other flags 0, Polarity sits at bit 111. With
            // every optional block present, it sits at bit 212.
            start = stop + 1;
            stop = start + 1 - 1;
            Utilities.FillData(stop, start, Polarity);
            // Calibration fields follow the polarity bit: date 16 bits, initials 15, period 12,
            // location 11.
            start = stop + 1;
            stop = start + 16 - 1;
            // InvReturnDate is the counterpart of ReturnDate in Decode and yields the value placed
            // in the 16-bit date field.
            temp = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 15 - 1;
            temp = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(stop, start, temp);
            start = stop + 1;
            stop = start + 12 - 1;
            int calibrationPeriod = 0;
            // Text that is not an integer, such as "12.5", fails TryParse and throws a plain
            // Exception before the location field is written.
            if (!int.TryParse(CalibrationPeriod, out calibrationPeriod))
            {
                throw new Exception();
            }
            Utilities.FillData(stop, start, calibrationPeriod);
            start = stop + 1;
            stop = start + 11 - 1;
            int id = 0;
            if (!int.TryParse(MeasurementLocationId, out id))
            {
                throw new Exception();
            }
            Utilities.FillData(stop, start, id);

            // Receives the index of the last bit written, not a count. It is 165 for the shortest
            // layout (all three flags 0) and 266 when every optional block is present. It is set
            // only after all fields succeed, so a throw above leaves its previous value in place.
            GlobalData.Bits = stop;
            return GlobalData.Data;
        }
    }
}
