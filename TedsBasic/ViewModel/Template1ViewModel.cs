/*
 * Holds one template's thirteen calibration fields for editing and converts them between a
 * Template1 model, a bit-packed image and the parent's basic TEDS data. Decode picks a start bit
 * from GlobalData.chipDS2431, then reads fixed-width fields one after another with
 * Utilities.ComputeValue, converting most through ConRelRes or ConRes. It writes the basic fields
 * into _parent.BasicTeds and the rest into this object's text and int properties. Encode writes
 * the same sequence from bit 0 with FillData, using the inverse converters with the same
 * constants, and returns GlobalData.Data. The indexer and Encode parse the same text fields, so
 * input the indexer flags makes Encode throw.
 */
using System;
using System.Collections.ObjectModel;
using Core.Common;
using Core.Model;

namespace TedsBasic.ViewModel
{
    public class Template1ViewModel : ViewModelBase, ITemplateViewModel
    {
        private DateTime _calibrationDate;
        private string _sensitivityAtRefCondition;
        private string _referenceFrequency;
        private string _highPassCutOffFrequency;
        /// <summary>
        /// Written to a 1-bit field, so only 0 and 1 fit.
        /// </summary>
        private int _polarity;
        private string _lowPassCutOffFrequency;
        private string _resonanceFrequency;
        private string _qualityFactorAtFRes;
        private string _amplitudeSlope;
        private string _phaseCorrectionAtFref;
        private string _temperatureCoefficient;
        /// <summary>
        /// Written to a 2-bit field, so 0 to 3 fit.
        /// </summary>
        private int _sensitivityDirection;
        private string _measurementLocationId;
        /// <summary>
        /// Assigned in the constructor only; LoadFromModel does not update it.
        /// </summary>
        private Template1 _model;
        private MainViewModel _parent;
        private Core.Services.ManufacturerService _manufacturerService;

        /// <summary>
        /// Calibration Date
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

        ///<summary>
        /// Sensitivity at Ref Condition
        /// </summary>
        public string SensitivityAtRefCondition
        {
            // Numeric fields are held as text so unparsable input can sit in the view; the indexer
            // reports it, and Encode and SaveToModel parse it.
            get { return _sensitivityAtRefCondition; }
            set
            {
                _sensitivityAtRefCondition = value;
                NotifyPropertyChanged("SensitivityAtRefCondition");
            }
        }

        ///<summary>
        /// ReferenceFrequency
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

        ///<summary>
        /// HighPassCutOffFrequency
        /// </summary>
        public string HighPassCutOffFrequency
        {
            get { return _highPassCutOffFrequency; }
            set
            {
                _highPassCutOffFrequency = value;
                NotifyPropertyChanged("HighPassCutOffFrequency");
            }
        }

        ///<summary>
        /// Polarity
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

        ///<summary>
        /// LowPassCutOffFrequency
        /// </summary>
        public string LowPassCutOffFrequency
        {
            get { return _lowPassCutOffFrequency; }
            set
            {
                _lowPassCutOffFrequency = value;
                NotifyPropertyChanged("LowPassCutOffFrequency");
            }
        }

        ///<summary>
        /// ResonanceFrequency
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

        ///<summary>
        /// QualityFactor @ FRes
        /// </summary>
        public string QualityFactorAtFRes
        {
            get { return _qualityFactorAtFRes; }
            set
            {
                _qualityFactorAtFRes = value;
                NotifyPropertyChanged("QualityFactorAtFRes");
            }
        }

        ///<summary>
        /// AmplitudeSlope
        /// </summary>
        public string AmplitudeSlope
        {
            get { return _amplitudeSlope; }
            set
            {
                _amplitudeSlope = value;
                NotifyPropertyChanged("AmplitudeSlope");
            }
        }

        ///<summary>
        /// PhaseCorrection @ Fref
        /// </summary>
        public string PhaseCorrectionAtFref
        {
            get { return _phaseCorrectionAtFref; }
            set
            {
                _phaseCorrectionAtFref = value;
                NotifyPropertyChanged("PhaseCorrectionAtFref");
            }
        }

        ///<summary>
        /// Temperature Coefficient
        /// </summary>
        public string TemperatureCoefficient
        {
            get { return _temperatureCoefficient; }
            set
            {
                _temperatureCoefficient = value;
                NotifyPropertyChanged("TemperatureCoefficient");
            }
        }

        ///<summary>
        /// Sensitivity Direction
        /// </summary>
        public ObservableCollection<string> SensitivityDirectionCollection { get; private set; }
        /// <summary>
        /// Stored as an int and written to two bits; the collection above holds three labels at
        /// indices 0, 1 and 2.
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

        ///<summary>
        /// MeasurementLocationId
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

        /// <summary>
        /// Empty when the field is valid; a numeric text field that does not parse gets its message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Each branch tests a different name, so at most one message is set and any other
                // name, including Polarity and SensitivityDirection, yields the empty string.
                // TryParse fails on null or empty text, so a cleared box is reported. TryParse and
                // ToString both follow the current culture, so decimal separators agree. The
                // checks cover only whether the text parses, not whether the number fits its bit
                // field.
                var result = String.Empty;
                double db;
                int number;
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
                if (columnName == "QualityFactorAtFRes" && !Double.TryParse(QualityFactorAtFRes, out db))
                {
                    result = "Quality factor at F res must include only numbers.";
                }
                if (columnName == "AmplitudeSlope" && !Double.TryParse(AmplitudeSlope, out db))
                {
                    result = "Amplitude slope must include only numbers.";
                }
                if (columnName == "PhaseCorrectionAtFref" && !Double.TryParse(PhaseCorrectionAtFref, out db))
                {
                    result = "Phase correction @ reference frequency must include only numbers.";
                }
                if (columnName == "TemperatureCoefficient" && !Double.TryParse(TemperatureCoefficient, out db))
                {
                    result = "Temperature coefficient must include only numbers.";
                }
                if (columnName == "MeasurementLocationId" && !Int32.TryParse(MeasurementLocationId, out number))
                {
                    result = "Measurement location must include only numbers.";
                }
                return result;
            }
        }

        public Template1ViewModel(Template1 model, MainViewModel parent)
        {
            this._model = model;
            this._parent = parent;
            this._manufacturerService = Core.Services.ManufacturerService.Instance;

            // Built before LoadFromModel, so the labels exist by the time SensitivityDirection is
            // first set.
            SensitivityDirectionCollection = new ObservableCollection<string> { "x", "y", "z" };

            // _model, _parent and the service are set first; the load then pushes every field
            // through its notifying setter.
            LoadFromModel(_model);
        }

        //hàm decodekey
        public void Decode(bool locked = false)
        {
            int ret = 0;
            int TMPLOffset = 0;
            string strtmp;
            double temp = 0.0;

            // A chipDS2431 value of 1 puts the first field at bit 8; any other value puts it at
            // 80. The widths below are the same either way, so every later field moves by the same
            // 72 bits.
            if (GlobalData.chipDS2431 == 1)
            {
                TMPLOffset = 8;
            }
            else
            {
                TMPLOffset = 80;
            }

            //ManufacturerId
            int EndLocation = TMPLOffset + 12 - 1;
            // With a start of 8, the manufacturer code is bits 8-19, model 20-35, version letter
            // 36-40, version number 41-46 and serial number 47-70.
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // The code becomes an id here and is turned back by EncodeManufacturer in Encode, so
            // the two must stay inverses.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(ret);

            //ModelNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.ModelNumber = ret;

            //VersionLetter
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 5 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            strtmp = Utilities.VersionLetter(ret);
            _parent.BasicTeds.VersionLetter = strtmp;

            //VersionNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.VersionNumber = ret;

            //SerialNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 24 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.SerialNumber = ret;

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            // With a start of 8, these 8-bit and 2-bit reads cover 71-78 and 79-80; each result is
            // overwritten before use.
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            // The 8-bit template field follows, and the calibration date after it, as Encode
            // writes them.
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            //Calibration Date
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            DateTime theTime = Utilities.ReturnDate(ret);
            // With a start of 8, the date comes from bits 89-104 and is turned back by
            // InvReturnDate in Encode.
            CalibrationDate = theTime;

            //Sensitivity at Reference condition
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Bits 105-120 at a start of 8. Every ConRelRes call below is paired with an
            // InvConRelRes call in Encode using the same two constants; if one side changes alone,
            // a decode-then-encode round trip changes the stored number.
            temp = Utilities.ConRelRes(0.0001, 0.0001, ret);
            SensitivityAtRefCondition = temp.ToString();

            //Reference Frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Reference frequency: 8 bits, 121-128 at a start of 8, constants 8 and 0.015.
            temp = Utilities.ConRelRes(8, 0.015, ret);
            ReferenceFrequency = temp.ToString();

            //High Pass Cut-off Frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 12 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // High-pass cut-off: 12 bits, 129-140 at a start of 8, constants 0.01 and 0.0015.
            temp = Utilities.ConRelRes(0.01, 0.0015, ret);
            HighPassCutOffFrequency = temp.ToString();

            //Polarity Validation
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 1 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            string p = Utilities.EnumPolatiry(ret);
            // One bit at 141 for a start of 8; the raw 0 or 1 is stored, and Encode writes it back
            // unchanged.
            Polarity = ret;

            //Low Pass Cut-off Frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 12 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Low-pass cut-off: 12 bits, 142-153 at a start of 8, constants 20 and 0.0015.
            temp = Utilities.ConRelRes(20, 0.0015, ret);
            LowPassCutOffFrequency = temp.ToString();

            //Resonance Frequency(Hz)
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Resonance frequency: 9 bits, 154-162 at a start of 8, constants 100 and 0.01.
            temp = Utilities.ConRelRes(100, 0.01, ret);
            ResonanceFrequency = temp.ToString();

            //Quality Factor at FRes
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Quality factor: 8 bits, 163-170 at a start of 8, constants 0.3 and 0.03.
            temp = Utilities.ConRelRes(0.3, 0.03, ret);
            QualityFactorAtFRes = temp.ToString();

            //Amplitude Slope
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 7 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Amplitude slope: 7 bits, 171-177 at a start of 8, constants 0.85 and 0.001.
            temp = Utilities.ConRelRes(0.85, 0.001, ret);
            AmplitudeSlope = temp.ToString();

            //Phase Correction at Fref
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Phase correction is the one field converted with ConRes rather than ConRelRes;
            // Encode reverses it with InvConRes(-3.2, 0.1).
            double dret = Utilities.ConRes(-3.2, 0.1, ret);
            PhaseCorrectionAtFref = dret.ToString();

            //Temperature Coefficient
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Temperature coefficient: 9 bits, 184-192 at a start of 8, constants 0.000001 and
            // 0.01.
            temp = Utilities.ConRelRes(0.000001, 0.01, ret);
            TemperatureCoefficient = temp.ToString();

            //Sensitivity Direction
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            Utilities.EnumSensDirecion(ret);
            // The raw 2-bit value, 0 to 3, is stored as SensitivityDirection.
            SensitivityDirection = ret;

            //MeasurementLocationId
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Nine bits, 195-203 at a start of 8, so 0 to 511; with this field the template spans
            // 196 bits from its start.
            MeasurementLocationId = ret.ToString();
        }

        public byte[] Encode()
        {
            int TMPLOffset = 0;
            int iValue = 0;
            double dblVal = 0.0;

            //ManufacturerCode
            TMPLOffset = 0;
            // Writing always starts at bit 0, whatever chipDS2431 holds: manufacturer 0-11, model
            // 12-27, version letter 28-32, version number 33-38, serial number 39-62.
            int EndLocation = TMPLOffset + 12 - 1;
            iValue = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //ModelNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            iValue = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //VersionLetter
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 5 - 1;
            iValue = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //VersionNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            iValue = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //SerialNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 24 - 1;
            iValue = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Day Fnished
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            iValue = 0x50;
            // The constant 0x50 spans 63-70, so ChecksumStart receives 70 and ChecksumStop
            // receives 63; Start holds the higher index.
            GlobalData.ChecksumStart = EndLocation;
            GlobalData.ChecksumStop = TMPLOffset;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);
            
            //Month finished
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            iValue = 0;
            // Bits 71-72 always get 0.
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Year finished
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            // Bits 73-80 get the constant 0x01 on every encode; Template12ViewModel writes 0x0c in
            // the same place.
            iValue = 0x01;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Calibration Date
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            // Calibration date at bits 81-96.
            iValue = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Sensitivity @ Ref condition
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            // Any field that fails to parse throws a plain Exception, after the fields before it
            // have already gone through FillData. Sensitivity goes to bits 97-112.
            if (!double.TryParse(SensitivityAtRefCondition, out dblVal))
            {
                throw new Exception();
            }
            iValue = Utilities.InvConRelRes(0.0001, 0.0001, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Reference frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            if (!double.TryParse(ReferenceFrequency, out dblVal))
            {
                throw new Exception();
            }
            // Reference frequency at bits 113-120.
            iValue = Utilities.InvConRelRes(8.0, 0.015, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //High pass cut off frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 12 - 1;
            if (!double.TryParse(HighPassCutOffFrequency, out dblVal))
            {
                throw new Exception();
            }
            // High-pass cut-off at bits 121-132.
            iValue = Utilities.InvConRelRes(0.01, 0.0015, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Polarity option
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 1 - 1;
            // Polarity at bit 133, written as the raw int; only 0 or 1 fits.
            iValue = Polarity;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Low pass cut off frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 12 - 1;
            if (!double.TryParse(LowPassCutOffFrequency, out dblVal))
            {
                throw new Exception();
            }
            // Low-pass cut-off at bits 134-145.
            iValue = Utilities.InvConRelRes(20.0, 0.0015, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Resonance frequency
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            if (!double.TryParse(ResonanceFrequency, out dblVal))
            {
                throw new Exception();
            }
            // Resonance frequency at bits 146-154.
            iValue = Utilities.InvConRelRes(100.0, 0.01, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Quality factor @FRes
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            if (!double.TryParse(QualityFactorAtFRes, out dblVal))
            {
                throw new Exception();
            }
            // Quality factor at bits 155-162.
            iValue = Utilities.InvConRelRes(0.3, 0.03, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Amplitude slope
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 7 - 1;
            if (!double.TryParse(AmplitudeSlope, out dblVal))
            {
                throw new Exception();
            }
            // Amplitude slope at bits 163-169.
            iValue = Utilities.InvConRelRes(0.85, 0.001, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Phase correction @Fref
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            if (!double.TryParse(PhaseCorrectionAtFref, out dblVal))
            {
                throw new Exception();
            }
            // Phase correction at bits 170-175, through InvConRes to match ConRes in Decode.
            iValue = Utilities.InvConRes(-3.2, 0.1, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Temperature coefficient
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            if (!double.TryParse(TemperatureCoefficient, out dblVal))
            {
                throw new Exception();
            }
            // Temperature coefficient at bits 176-184.
            iValue = Utilities.InvConRelRes(0.000001, 0.01, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Sensitivity direction
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            // Sensitivity direction at bits 185-186, as the raw int.
            iValue = SensitivityDirection;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //Measurement location number
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            // TryParse writes the id straight into iValue. Bits 187-195 hold 0 to 511, while the
            // parse accepts any integer.
            if (!int.TryParse(MeasurementLocationId, out iValue))
            {
                throw new Exception();
            }
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            // Bits receives 195, the index of the last bit written, not a count.
            GlobalData.Bits = EndLocation;

            return GlobalData.Data;
        }

        public void LoadFromModel(Template1 model)
        {
            // The passed model is read but not kept; _model still refers to the one given to the
            // constructor.
            CalibrationDate = model.CalibrationDate;
            SensitivityAtRefCondition = model.SensitivityAtRefCondition.ToString();
            ReferenceFrequency = model.ReferenceFrequency.ToString();
            HighPassCutOffFrequency = model.HighPassCutOffFrequency.ToString();
            Polarity = model.Polarity;
            LowPassCutOffFrequency = model.LowPassCutOffFrequency.ToString();
            ResonanceFrequency = model.ResonanceFrequency.ToString();
            QualityFactorAtFRes = model.QualityFactorAtFRes.ToString();
            AmplitudeSlope = model.AmplitudeSlope.ToString();
            PhaseCorrectionAtFref = model.PhaseCorrectionAtFref.ToString();
            TemperatureCoefficient = model.TemperatureCoefficient.ToString();
            SensitivityDirection = model.SensitivityDirection;
            MeasurementLocationId = model.MeasurementLocationId.ToString();
        }

        public Template1 SaveToModel()
        {
            // float.Parse throws on text the indexer would flag. Each value is stored as float, so
            // any digits past float precision are dropped, and Polarity and SensitivityDirection
            // are copied as ints.
            return new Template1
            {
                CalibrationDate = CalibrationDate,
                SensitivityAtRefCondition = float.Parse(SensitivityAtRefCondition),
                ReferenceFrequency = float.Parse(ReferenceFrequency),
                HighPassCutOffFrequency = float.Parse(HighPassCutOffFrequency),
                Polarity = Polarity,
                LowPassCutOffFrequency = float.Parse(LowPassCutOffFrequency),
                ResonanceFrequency = float.Parse(ResonanceFrequency),
                QualityFactorAtFRes = float.Parse(QualityFactorAtFRes),
                AmplitudeSlope = float.Parse(AmplitudeSlope),
                PhaseCorrectionAtFref = float.Parse(PhaseCorrectionAtFref),
                TemperatureCoefficient = float.Parse(TemperatureCoefficient),
                SensitivityDirection = SensitivityDirection,
                MeasurementLocationId = int.Parse(MeasurementLocationId),
            };
        }
    }
}
