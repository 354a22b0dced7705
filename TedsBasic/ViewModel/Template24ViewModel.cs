/*
 * Converts one transducer template between three forms: a packed bit string, editable text
 * properties bound to a view, and a Template24 model object. Decode reads fields in a fixed order
 * through Utilities.ComputeValue, putting the shared header fields on the parent's BasicTeds and
 * the template-specific values on this object's properties. Encode walks the same field order with
 * Utilities.FillData, reading BasicTeds and the properties back. Numeric values are kept as
 * strings so the indexer can report text that does not parse, and both Encode and SaveToModel need
 * every such field to parse. LoadFromModel and SaveToModel copy between the properties and a
 * Template24 without touching the bits.
 */
using System;
using Core.Common;
using Core.Model;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Its state is the thirteen backing fields below plus the parent's BasicTeds, which Decode
    /// writes and Encode reads, so the parent must already hold a BasicTeds before either method
    /// runs.
    /// </summary>
    public class Template24ViewModel : ViewModelBase, ITemplateViewModel
    {
        #region Pivate Variables

        /// <summary>
        /// Ten values are held as text: nine must parse as double and MeasurementLocationId as int.
        /// Polarity and SensitivityDirection hold raw integer codes, and CalibrationDate holds a
        /// DateTime.
        /// </summary>
        private DateTime _calibrationDate;
        private string _sensitivityAtRefCondition;
        private string _referenceFrequency;
        private int _polarity;
        private string _highPassCutOffFrequency;
        private string _lowPassCutOffFrequency;
        private string _resonanceFrequency;
        private string _qualityFactorAtFres;
        private string _amplitudeSlope;
        private string _temperatureCoefficient;
        private string _referenceTemperature;
        private int _sensitivityDirection;
        private string _measurementLocationId;

        /// <summary>
        /// Set by the constructor and replaced by LoadFromModel; SaveToModel builds a new
        /// Template24 instead of updating this one.
        /// </summary>
        private Template24 _model;
        /// <summary>
        /// Decode writes the manufacturer, model, version and serial values into _parent.BasicTeds,
        /// and Encode reads them back from there.
        /// </summary>
        private readonly MainViewModel _parent;
        /// <summary>
        /// Taken from ManufacturerService.Instance, so every view model shares the same service
        /// object for converting manufacturer codes to ids and back.
        /// </summary>
        private Core.Services.ManufacturerService _manufacturerService;
        #endregion

        #region Public Properties

        /// <summary>
        /// Each setter stores the value and raises NotifyPropertyChanged even when the value is
        /// unchanged. The name string passed must match the property name exactly, because bindings
        /// and the indexer's columnName checks depend on it.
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

        public string SensitivityAtRefCondition
        {
            get { return _sensitivityAtRefCondition; }
            set
            {
                _sensitivityAtRefCondition = value;
                NotifyPropertyChanged("SensitivityAtRefCondition");
            }
        }

        public string ReferenceFrequency
        {
            get { return _referenceFrequency; }
            set
            {
                _referenceFrequency = value;
                NotifyPropertyChanged("ReferenceFrequency");
            }
        }

        /// <summary>
        /// Encode writes this value into a 1-bit field, so only 0 and 1 fit there.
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

        public string HighPassCutOffFrequency
        {
            get { return _highPassCutOffFrequency; }
            set
            {
                _highPassCutOffFrequency = value;
                NotifyPropertyChanged("HighPassCutOffFrequency");
            }
        }

        public string LowPassCutOffFrequency
        {
            get { return _lowPassCutOffFrequency; }
            set
            {
                _lowPassCutOffFrequency = value;
                NotifyPropertyChanged("LowPassCutOffFrequency");
            }
        }

        public string ResonanceFrequency
        {
            get { return _resonanceFrequency; }
            set
            {
                _resonanceFrequency = value;
                NotifyPropertyChanged("ResonanceFrequency");
            }
        }

        public string QualityFactorAtFres
        {
            get { return _qualityFactorAtFres; }
            set
            {
                _qualityFactorAtFres = value;
                NotifyPropertyChanged("QualityFactorAtFres");
            }
        }

        public string AmplitudeSlope
        {
            get { return _amplitudeSlope; }
            set
            {
                _amplitudeSlope = value;
                NotifyPropertyChanged("AmplitudeSlope");
            }
        }

        public string TemperatureCoefficient
        {
            get { return _temperatureCoefficient; }
            set
            {
                _temperatureCoefficient = value;
                NotifyPropertyChanged("TemperatureCoefficient");
            }
        }

        public string ReferenceTemperature
        {
            get { return _referenceTemperature; }
            set
            {
                _referenceTemperature = value;
                NotifyPropertyChanged("ReferenceTemperature");
            }
        }

        /// <summary>
        /// Encode writes this value into a 2-bit field, so the codes that fit are 0 through 3.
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

        /// <summary>
        /// Held as text but written by Encode as an integer into an 11-bit field, which holds 0
        /// through 2047.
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

        /// <summary>
        /// Empty when the field is valid; a numeric text field that does not parse gets its message.
        /// </summary>
        public string this[string columnName]
        {
            // At most one if-branch can match, because each one compares columnName with a
            // different name. A name with no check, such as Polarity or CalibrationDate, always
            // gets an empty string.
            get
            {
                var result = String.Empty;
                double db;
                int number;
                // Double.TryParse returns false for null or empty text, so a field that was never
                // set also gets the message. Parsing uses the current culture; for example "12.5"
                // passes and "12a" fails.
                if (columnName == "SensitivityAtRefCondition" && !Double.TryParse(SensitivityAtRefCondition, out db))
                {
                    result = "Sensitivity @ reference condition must include only numbers.";
                }
                if (columnName == "ReferenceFrequency" && !Double.TryParse(ReferenceFrequency, out db))
                {
                    result = "Reference frequency must include only numbers.";
                }
                if (columnName == "HighPassCutOffFrequency" && !Double.TryParse(HighPassCutOffFrequency, out db))
                {
                    result = "High pass cut-off frequency must include only numbers.";
                }
                if (columnName == "LowPassCutOffFrequency" && !Double.TryParse(LowPassCutOffFrequency, out db))
                {
                    result = "Low pass cut-off frequency must include only numbers.";
                }
                if (columnName == "ResonanceFrequency" && !Double.TryParse(ResonanceFrequency, out db))
                {
                    result = "Resonance frequency must include only numbers.";
                }
                if (columnName == "QualityFactorAtFres" && !Double.TryParse(QualityFactorAtFres, out db))
                {
                    result = "Quality factor at F res must include only numbers.";
                }
                if (columnName == "AmplitudeSlope" && !Double.TryParse(AmplitudeSlope, out db))
                {
                    result = "Amplitude slope must include only numbers.";
                }
                if (columnName == "TemperatureCoefficient" && !Double.TryParse(TemperatureCoefficient, out db))
                {
                    result = "Temperature coefficient must include only numbers.";
                }
                if (columnName == "ReferenceTemperature" && !Double.TryParse(ReferenceTemperature, out db))
                {
                    result = "Reference temperature must include only numbers.";
                }
                // MeasurementLocationId is checked with Int32.TryParse, so "12" passes while
                // "12.0" fails, matching the int.TryParse that Encode uses for this field.
                if (columnName == "MeasurementLocationId" && !Int32.TryParse(MeasurementLocationId, out number))
                {
                    result = "Measurement location must include only numbers.";
                }
                // The empty string means valid; any other text is the message for the field named
                // by columnName.
                return result;
            }
        }

        #region Constructors

        /// <summary>
        /// Only stores references. No property is filled until LoadFromModel or Decode is called.
        /// </summary>
        public Template24ViewModel(Template24 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Each field's start bit is the previous field's end bit plus one, and its end bit is
        /// start plus width minus one. Inserting, removing or resizing a field therefore shifts
        /// every field after it, and Encode must change in the same way. The locked argument is not
        /// read here.
        /// </summary>
        public void Decode(bool locked = false)
        {
            int data;       // получаемое с массива значение
            int startBit = 0;
            string tmpString;
            double tmp = 0;

            // Reading begins at bit 8, so the manufacturer field spans bits 8 to 19. Each Decode
            // field sits 8 bits higher than the same field in Encode, which begins at bit 0.
            startBit = 8;
            int EndBit_CreatorID = startBit + 12 - 1;
            data = Utilities.ComputeValue(EndBit_CreatorID, startBit);
            // The 12-bit raw code is turned into a manufacturer id by the shared service before it
            // is stored on BasicTeds.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(data);

            startBit = EndBit_CreatorID + 1;
            int EndBit_ModelNumber = startBit + 16 - 1;
            data = Utilities.ComputeValue(EndBit_ModelNumber, startBit);
            _parent.BasicTeds.ModelNumber = data;

            startBit = EndBit_ModelNumber + 1;
            int EndBit_VersionLetter = startBit + 5 - 1;
            data = Utilities.ComputeValue(EndBit_VersionLetter, startBit);
            // The 5-bit raw value, 0 through 31, is turned into a letter string by
            // Utilities.VersionLetter; Encode uses Utilities.EncodeVersionLetter for this field.
            tmpString = Utilities.VersionLetter(data);
            _parent.BasicTeds.VersionLetter = tmpString;

            startBit = EndBit_VersionLetter + 1;
            int EndBit_VersionNumber = startBit + 6 - 1;
            data = Utilities.ComputeValue(EndBit_VersionNumber, startBit);
            _parent.BasicTeds.VersionNumber = data;

            startBit = EndBit_VersionNumber + 1;
            int EndBit_SerialNumber = startBit + 24 - 1;
            data = Utilities.ComputeValue(EndBit_SerialNumber, startBit);
            _parent.BasicTeds.SerialNumber = data;

            // The type, CRC flag and reserved fields, 8, 2 and 8 bits wide, are stepped over so
            // that the calibration date begins right after them.
            startBit = EndBit_SerialNumber + 1;
            int EndBitType = startBit + 8 - 1;
            data = Utilities.ComputeValue(EndBitType, startBit);

            startBit = EndBitType + 1;
            int EndBitCrcFlag = startBit + 2 - 1;
            data = Utilities.ComputeValue(EndBitCrcFlag, startBit);

            startBit = EndBitCrcFlag + 1;
            int EndBitreserved0 = startBit + 8 - 1;
            data = Utilities.ComputeValue(EndBitreserved0, startBit);

            startBit = EndBitreserved0 + 1;
            // This 16-bit field holds the calibration date (bits 89..104).
            int EndBitCalibrationDate = startBit + 16 - 1;
            data = Utilities.ComputeValue(EndBitCalibrationDate, startBit);
            // The 16-bit raw value is turned into a date by Utilities.ReturnDate; Encode uses
            // Utilities.InvReturnDate for this field.
            DateTime calibration = Utilities.ReturnDate(data);
            CalibrationDate = calibration;

            startBit = EndBitCalibrationDate + 1;
            int EndBitSensitivity = startBit + 16 - 1;
            data = Utilities.ComputeValue(EndBitSensitivity, startBit);
            // Encode passes the same two constants, 5e-7 and 0.00015, for this field. Changing
            // them here without changing Encode makes the two methods disagree.
            tmp = Utilities.ConRelRes(5e-7, 0.00015, data);
            SensitivityAtRefCondition = tmp.ToString();

            startBit = EndBitSensitivity + 1;
            int EndBitFrequency = startBit + 8 - 1;
            data = Utilities.ComputeValue(EndBitFrequency, startBit);
            // Reference frequency is an 8-bit raw value, 0 through 255, converted with the
            // constants 8 and 0.015. Encode's InvConRelRes call for this field uses the same pair.
            tmp = Utilities.ConRelRes(8, 0.015, data);
            ReferenceFrequency = tmp.ToString();

            startBit = EndBitFrequency + 1;
            int EndBitPolarity = startBit + 1 - 1;
            // Polarity is a single bit read at bit 129, and its raw value, 0 or 1, is stored
            // directly as the property.
            data = Utilities.ComputeValue(EndBitPolarity, startBit);
            Utilities.EnumPolatiry(data);
            Polarity = data;

            startBit = EndBitPolarity + 1;
            int EndBitHighPassCutOffFrequency = startBit + 12 - 1;
            data = Utilities.ComputeValue(EndBitHighPassCutOffFrequency, startBit);
            // High-pass and low-pass cut-offs are both 12 bits wide, raw 0 through 4095, but use
            // different first constants: 0.01 here and 20 for the low-pass field.
            tmp = Utilities.ConRelRes(0.01, 0.0015, data);
            HighPassCutOffFrequency = tmp.ToString();

            startBit = EndBitHighPassCutOffFrequency + 1;
            int EndBitLowPassCutOffFrequency = startBit + 12 - 1;
            data = Utilities.ComputeValue(EndBitLowPassCutOffFrequency, startBit);
            tmp = Utilities.ConRelRes(20, 0.0015, data);
            LowPassCutOffFrequency = tmp.ToString();

            startBit = EndBitLowPassCutOffFrequency + 1;
            int EndBitResonanceFrequency = startBit + 9 - 1;
            data = Utilities.ComputeValue(EndBitResonanceFrequency, startBit);
            // Resonance frequency spans 9 bits, raw 0 through 511; quality factor spans 7 bits,
            // raw 0 through 127.
            tmp = Utilities.ConRelRes(100, 0.01, data);
            ResonanceFrequency = tmp.ToString();

            startBit = EndBitResonanceFrequency + 1;
            int EndBitQualityFactorAtFres = startBit + 7 - 1;
            data = Utilities.ComputeValue(EndBitQualityFactorAtFres, startBit);
            tmp = Utilities.ConRelRes(0.3, 0.03, data);
            QualityFactorAtFres = tmp.ToString();

            startBit = EndBitQualityFactorAtFres + 1;
            int EndBitAmplitudeSlope = startBit + 7 - 1;
            data = Utilities.ComputeValue(EndBitAmplitudeSlope, startBit);
            // The last three numeric fields use ConRes instead of ConRelRes, with a start value
            // and a step. Encode pairs each of them with InvConRes and the same constants.
            tmp = Utilities.ConRes(-6.3, 0.1, data);
            AmplitudeSlope = tmp.ToString();

            startBit = EndBitAmplitudeSlope + 1;
            int EndBitTemperatureCoefficient = startBit + 9 - 1;
            data = Utilities.ComputeValue(EndBitTemperatureCoefficient, startBit);
            tmp = Utilities.ConRes(-0.5, 0.002, data);
            TemperatureCoefficient = tmp.ToString();

            startBit = EndBitTemperatureCoefficient + 1;
            int EndBitReferenceTemperature = startBit + 5 - 1;
            data = Utilities.ComputeValue(EndBitReferenceTemperature, startBit);
            tmp = Utilities.ConRes(15, 0.5, data);
            // Reference temperature is 5 bits wide, so only 32 raw codes, 0 through 31, can be
            // read here.
            ReferenceTemperature = tmp.ToString();

            startBit = EndBitReferenceTemperature + 1;
            int EndBitSensitivityDirection = startBit + 2 - 1;
            data = Utilities.ComputeValue(EndBitSensitivityDirection, startBit);
            Utilities.EnumSensDirecion(data);
            // The 2-bit raw code, 0 through 3, is stored directly as the property.
            SensitivityDirection = data;


            startBit = EndBitSensitivityDirection + 1;
            int EndBitMeasurementLocationId = startBit + 11 - 1;
            data = Utilities.ComputeValue(EndBitMeasurementLocationId, startBit);
            // The 11-bit raw value, read from bits 193 to 203, becomes decimal text so that the
            // indexer and Encode can parse it back.
            MeasurementLocationId = data.ToString();
        }


        /// <summary>
        /// The layout begins at bit 0 and runs field by field to bit 195, 196 bits in all. Any
        /// field that fails to parse throws a plain Exception before the fields after it are
        /// handled, so the FillData calls for earlier fields have already run. The array returned
        /// is GlobalData.Data, shared static state, rather than a buffer made here.
        /// </summary>
        public byte[] Encode()
        {
            int startBit = 0;
            int data = 0;
            double tmp = 0;

            //Manufacturer
            startBit = 0;
            int endBit_CreatorID = startBit + 12 - 1;
            // BasicTeds.ManufacturerId is turned back into its 12-bit code by the shared
            // manufacturer service before it is written to bits 0 to 11.
            data = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(endBit_CreatorID, startBit, data);

            //Model Number
            startBit = endBit_CreatorID + 1;
            int endBit_ModelNumber = startBit + 16 - 1;
            data = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(endBit_ModelNumber, startBit, data);

            //Version Letter
            startBit = endBit_ModelNumber + 1;
            int endBit_VersionLetter = startBit + 5 - 1;
            data = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(endBit_VersionLetter, startBit, data);

            //VersionNumber
            startBit = endBit_VersionLetter + 1;
            int endBit_VersionNumber = startBit + 6 - 1;
            data = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(endBit_VersionNumber, startBit, data);

            //SerialNumber
            startBit = endBit_VersionNumber + 1;
            int endBit_SerialNumber = startBit + 24 - 1;
            data = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(endBit_SerialNumber, startBit, data);

            //Type
            startBit = endBit_SerialNumber + 1;
            int endBitType = startBit + 8 - 1;
            // The type field, bits 63 to 70, is always written as the constant 80 and not taken
            // from any property.
            data = 80;
            // ChecksumStart receives the type field's end bit, 70, and ChecksumStop receives its
            // start bit, 63. Both values are set before the type field is filled.
            GlobalData.ChecksumStart = endBitType;
            GlobalData.ChecksumStop = startBit;

            Utilities.FillData(endBitType, startBit, data);

            //CRC flag
            startBit = endBitType + 1;
            int endBitCrcFlag = startBit + 2 - 1;
            // The CRC flag is always written as 0, and the 8-bit reserved field after it is always
            // written as 24.
            data = 0;
            Utilities.FillData(endBitCrcFlag, startBit, data);

            //Reserved
            startBit = endBitCrcFlag + 1;
            int endBitreserved0 = startBit + 8 - 1;
            data = 24;
            Utilities.FillData(endBitreserved0, startBit, data);

            //Calibration date
            startBit = endBitreserved0 + 1;
            int endBitCalibrationDate = startBit + 16 - 1;
            // Utilities.InvReturnDate turns CalibrationDate into the 16-bit value written at bits
            // 81 to 96.
            data = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(endBitCalibrationDate, startBit, data);

            //Sensitivity
            startBit = endBitCalibrationDate + 1;
            int endBitSensitivity = startBit + 16 - 1;
            double dTryBits;
            // The TryParse check throws first on bad text. The double.Parse that follows reads the
            // same string with the same culture, so it gets the same value TryParse found.
            if (!Double.TryParse(SensitivityAtRefCondition, out dTryBits))
            {
                throw new Exception();
            }
            else
            tmp = double.Parse(SensitivityAtRefCondition);

            // This uses the same constants as Decode's ConRelRes call for sensitivity. The
            // resulting raw value goes into a 16-bit field spanning bits 97 to 112.
            data = Utilities.InvConRelRes(5e-7, 0.00015, tmp);
            Utilities.FillData(endBitSensitivity, startBit, data);

            //Frequency
            startBit = endBitSensitivity + 1;
            int endBitFrequency = startBit + 8 - 1;
            if (!Double.TryParse(ReferenceFrequency, out dTryBits))
            {
                throw new Exception();
            }
            else
            tmp = double.Parse(ReferenceFrequency);

            data = Utilities.InvConRelRes(8, 0.015, tmp);
            Utilities.FillData(endBitFrequency, startBit, data);

            //Polarity
            startBit = endBitFrequency + 1;
            int endBitPolarity = startBit + 1 - 1;
            // Polarity and SensitivityDirection are written as they stand, with no parsing, into
            // 1-bit and 2-bit fields at bits 121 and 183 to 184.
            data = Polarity;
            Utilities.FillData(endBitPolarity, startBit, data);

            //HighPassCutOffFrequency
            startBit = endBitPolarity + 1;
            int endBitHighPassCutOffFrequency = startBit + 12 - 1;
            if (!Double.TryParse(HighPassCutOffFrequency, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(HighPassCutOffFrequency);
            data = Utilities.InvConRelRes(0.01, 0.0015, tmp);
            Utilities.FillData(endBitHighPassCutOffFrequency, startBit, data);

            //LowPassCutOffFrequency
            startBit = endBitHighPassCutOffFrequency + 1;
            int endBitLowPassCutOffFrequency = startBit + 12 - 1;
            if (!Double.TryParse(LowPassCutOffFrequency, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(LowPassCutOffFrequency);
            data = Utilities.InvConRelRes(20, 0.0015, tmp);
            Utilities.FillData(endBitLowPassCutOffFrequency, startBit, data);

            //ResonanceFrequency
            startBit = endBitLowPassCutOffFrequency + 1;
            int endBitResonanceFrequency = startBit + 9 - 1;
            if (!Double.TryParse(ResonanceFrequency, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(ResonanceFrequency);
            data = Utilities.InvConRelRes(100, 0.01, tmp);
            Utilities.FillData(endBitResonanceFrequency, startBit, data);

            //QualityFactorAtFres
            startBit = endBitResonanceFrequency + 1;
            int endBitQualityFactorAtFres = startBit + 7 - 1;
            if (!Double.TryParse(QualityFactorAtFres, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(QualityFactorAtFres);
            data = Utilities.InvConRelRes(0.3, 0.03, tmp);
            Utilities.FillData(endBitQualityFactorAtFres, startBit, data);

            //AmplitudeSlope
            startBit = endBitQualityFactorAtFres + 1;
            int endBitAmplitudeSlope = startBit + 7 - 1;
            if (!Double.TryParse(AmplitudeSlope, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(AmplitudeSlope);
            // Amplitude slope, temperature coefficient and reference temperature go through
            // InvConRes with the same start and step values that Decode passes to ConRes.
            data = Utilities.InvConRes(-6.3, 0.1, tmp);
            Utilities.FillData(endBitAmplitudeSlope, startBit, data);

            //TemperatureCoefficient
            startBit = endBitAmplitudeSlope + 1;
            int endBitTemperatureCoefficient = startBit + 9 - 1;
            if (!Double.TryParse(TemperatureCoefficient, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(TemperatureCoefficient);
            data = Utilities.InvConRes(-0.5, 0.002, tmp);
            Utilities.FillData(endBitTemperatureCoefficient, startBit, data);

            //ReferenceTemperature
            startBit = endBitTemperatureCoefficient + 1;
            int endBitReferenceTemperature = startBit + 5 - 1;
            if (!Double.TryParse(ReferenceTemperature, out dTryBits))
            {
                throw new Exception();
            }
            else
                tmp = double.Parse(ReferenceTemperature);
            data = Utilities.InvConRes(15, 0.5, tmp);
            Utilities.FillData(endBitReferenceTemperature, startBit, data);

            //SensitivityDirection
            startBit = endBitReferenceTemperature + 1;
            int endBitSensitivityDirection = startBit + 2 - 1;
            data = SensitivityDirection;
            Utilities.FillData(endBitSensitivityDirection, startBit, data);

            //MeasurementLocationId
            startBit = endBitSensitivityDirection + 1;
            int endBitMeasurementLocationId = startBit + 11 - 1;
            // int.TryParse writes the parsed location number straight into data, so the value
            // written to bits 185 to 195 comes from this call.
            if (!int.TryParse(MeasurementLocationId, out data))
            {
                throw new Exception();
            }
            else
            tmp = double.Parse(MeasurementLocationId);
            Utilities.FillData(endBitMeasurementLocationId, startBit, data);

            // Bits is set to the last bit written, 195, which marks where the encoded content
            // ends.
            GlobalData.Bits = endBitMeasurementLocationId;

            return GlobalData.Data;
        }
        

        /// <summary>
        /// The model is kept as _model, and every numeric value is turned into text with ToString.
        /// Each assignment goes through a property setter, so a change notification is raised for
        /// every field.
        /// </summary>
        public void LoadFromModel(Template24 model)
        {
            _model = model;
            CalibrationDate = _model.CalibrationDate;
            SensitivityAtRefCondition = _model.SensitivityAtRefCondition.ToString();
            ReferenceFrequency = _model.ReferenceFrequency.ToString();
            Polarity = _model.Polarity;
            HighPassCutOffFrequency = _model.HighPassCutOffFrequency.ToString();
            LowPassCutOffFrequency = _model.LowPassCutOffFrequency.ToString();
            ResonanceFrequency = _model.ResonanceFrequency.ToString();
            QualityFactorAtFres = _model.QualityFactorAtFres.ToString();
            AmplitudeSlope = _model.AmplitudeSlope.ToString();
            TemperatureCoefficient = _model.TemperatureCoefficient.ToString();
            ReferenceTemperature = _model.ReferenceTemperature.ToString();
            SensitivityDirection = _model.SensitivityDirection;
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
        }

        /// <summary>
        /// float.Parse throws on text that does not parse, including null. Any field the indexer
        /// reports should be corrected before this is called. The values are parsed as float, so
        /// digits beyond float precision in the text are not kept.
        /// </summary>
        public Template24 SaveToModel()
        {
            var template24 = new Template24
            {
                CalibrationDate = CalibrationDate,
                SensitivityAtRefCondition = float.Parse(SensitivityAtRefCondition),
                ReferenceFrequency = float.Parse(ReferenceFrequency),
                Polarity = Polarity,
                HighPassCutOffFrequency = float.Parse(HighPassCutOffFrequency),
                LowPassCutOffFrequency = float.Parse(LowPassCutOffFrequency),
                ResonanceFrequency = float.Parse(ResonanceFrequency),
                QualityFactorAtFres = float.Parse(QualityFactorAtFres),
                AmplitudeSlope = float.Parse(AmplitudeSlope),
                TemperatureCoefficient = float.Parse(TemperatureCoefficient),
                ReferenceTemperature = float.Parse(ReferenceTemperature),
                SensitivityDirection = SensitivityDirection,
                MeasurementLocationId = int.Parse(MeasurementLocationId)
            };

            return template24;
        }

        #endregion
    }
}
