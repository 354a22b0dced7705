/*
 * Holds one Template101 record as editable view-model properties and converts it in two ways.
 * LoadFromModel and SaveToModel copy values to and from a Template101 object, while Decode reads
 * the fields out of the bit image in GlobalData.Data and Encode writes them back into it. The
 * numeric fields are kept as strings so the view can hold any text, and the IDataErrorInfo indexer
 * checks each one against a fixed range. Decode also overwrites, and Encode reads, the basic
 * header fields on the parent's BasicTeds, so those values are shared with MainViewModel. Each bit
 * takes one element of GlobalData.Data, and each field starts right after the last bit of the one
 * before it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Core.Model;
using Core.Common;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Template101ViewModel inherits ViewModelBase and implements IDataErrorInfo. 
    /// It requires a model and main view model reference when instantiated. 
    /// The view model dynamically calculates TEDS bits according to the model supplied.
    /// </summary>
    public class Template101ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        /// <summary>
        /// The model last given to the constructor or to LoadFromModel; SaveToModel leaves it
        /// unchanged and builds a new Template101 instead.
        /// </summary>
        Template101 _model;
        /// <summary>
        /// Owner of BasicTeds. Decode overwrites its manufacturer, model, version and serial
        /// fields, and Encode reads them.
        /// </summary>
        MainViewModel _parent;
        ManufacturerService _manufacturerService;
        DateTime _calibrationDate;
        /// <summary>
        /// These three values are kept as text so that invalid input can stay in the field and be
        /// reported by the indexer. They are parsed only in SaveToModel and Encode, and both throw
        /// when parsing fails.
        /// </summary>
        string _sensitivityAtRefCondition;
        string _referenceFrequency;
        string _highPassCutOffFrequency;
        int _polarity;
        int _sensitivityDirection;
        string _measurementLocationId;
        string _producer;

        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;

                // A date more than 10000 days (about 27 years) in the past is replaced by the
                // current time before listeners are notified. A future date gives a negative
                // difference and is kept.
                if ((DateTime.Now - _calibrationDate).TotalDays > 10000)
                {
                    _calibrationDate = DateTime.Now;
                }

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

        public string HighPassCutOffFrequency
        {
            get { return _highPassCutOffFrequency; }
            set
            {
                _highPassCutOffFrequency = value;
                NotifyPropertyChanged("HighPassCutOffFrequency");
            }
        }

        public int Polarity
        {
            get { return _polarity; }
            set
            {
                _polarity = value;
                NotifyPropertyChanged("Polarity");
            }
        }

        public int SensitivityDirection
        {
            get { return _sensitivityDirection; }
            set
            {
                _sensitivityDirection = value;
                NotifyPropertyChanged("SensitivityDirection");
            }
        }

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
        /// Restricted to 20 char. Null will produce specified 'EXAMPLE SENSORS'
        /// </summary>
        public string Producer
        {
            get { return _producer; }
            set
            {
                _producer = value;

                // Only null is replaced. An empty string is kept, and it passes the indexer's
                // Producer check, which reports only a length over 20.
                if (_producer == null)
                {
                    _producer = "EXAMPLE SENSORS";
                }

                NotifyPropertyChanged("Producer");
            }
        }

        public ObservableCollection<string> SensitivityDirectionCollection { get; private set; }
        public ObservableCollection<string> PolarityCollection { get; private set; }

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty string when the named property is valid and one message otherwise; no
        /// other property names are ever reported.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = String.Empty;

                if (columnName == "SensitivityAtRefCondition")
                {
                    double sensitivity = 0;

                    // On a failed parse TryParse leaves 0, which is below 0.0001. The range
                    // message then replaces the number message and is the one returned, and the
                    // same happens for the two frequencies below.
                    if (!Double.TryParse(SensitivityAtRefCondition, out sensitivity))
                    {
                        result = "Sensitivty @ reference condition must include only numbers.";
                    }

                    // Code 65535, the largest a 16-bit field holds, decodes to 0.0001 ×
                    // 1.0002^65535, about 49.2.
                    if (sensitivity < 0.0001 || sensitivity > 49)
                    {
                        result = "Sensitivity @ reference condition must be between 100E-6 and 49.";
                    }
                }

                if (columnName == "ReferenceFrequency")
                {
                    double referenceFrequency = 0;

                    if (!Double.TryParse(ReferenceFrequency, out referenceFrequency))
                    {
                        result = "Reference frequency must include only numbers.";
                    }

                    // The largest 8-bit code, 255, decodes to 10 × 1.03^255, about 18770.
                    if (referenceFrequency < 10.0 || referenceFrequency > 19000.0)
                    {
                        result = "Reference frequency must be between 10 and 19000.";
                    }
                }

                if (columnName == "HighPassCutOffFrequency")
                {
                    double highPassCutOffFrequency = 0;

                    if (!Double.TryParse(HighPassCutOffFrequency, out highPassCutOffFrequency))
                    {
                        result = "High pass cut-off frequency must include only numbers.";
                    }

                    // The largest 12-bit code, 4095, decodes to 0.01 × 1.002^4095, about 35.8.
                    if (highPassCutOffFrequency < 0.01 || highPassCutOffFrequency > 36.0)
                    {
                        result = "High pass cut-off frequency must be between 0.01 and 36.";
                    }
                }

                if (columnName == "MeasurementLocationId")
                {
                    int measurementLocationId = 0;

                    // The else-if keeps the parse message here. 511 is the largest value of the
                    // 9-bit field that Encode writes.
                    if (!Int32.TryParse(MeasurementLocationId, out measurementLocationId))
                    {
                        result = "Measurement location must include only numbers.";
                    }
                    else if (measurementLocationId < 0 || measurementLocationId > 511)
                    {
                        result = "Measurement location must be between 0 and 511.";
                    }
                }

                if (columnName == "Producer")
                {
                    // The field is read directly so that null can be told apart from text; after
                    // any assignment through Producer it is no longer null.
                    if (_producer != null)
                    {
                        if (Producer.Length > 20)
                        {
                            result = "Producer must contain 20 char maximum.";
                        }
                    }
                    else
                    {
                        result = "Producer field can not be empty";
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Loads the model at once, so every property is set before anything binds to it. The
        /// manufacturer service is the shared instance that Decode and Encode use to map between
        /// manufacturer ids and codes.
        /// </summary>
        public Template101ViewModel(Template101 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            LoadFromModel(model);
        }


        /// <summary>
        /// Replaces every property and recreates both choice collections, so it can be called again
        /// to show another model.
        /// </summary>
        public void LoadFromModel(Core.Model.Template101 model)
        {
            _model = model;
            // Set through the property, so the 10000-day rule and the change notification apply to
            // the model's date too.
            CalibrationDate = _model.CalibrationDate;

            // ToString uses the current culture, as do the parses in the indexer, SaveToModel and
            // Encode, so the text round-trips within one culture.
            SensitivityAtRefCondition = _model.SensitivityAtRefCondition.ToString();
            ReferenceFrequency = _model.ReferenceFrequency.ToString();
            HighPassCutOffFrequency = _model.HighPassCutOffFrequency.ToString();
            // The bool is stored as 0 or 1, the same values the 1-bit polarity field holds.
            Polarity = _model.Polarity ? 1 : 0;
            SensitivityDirection = _model.Direction;
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
            SensitivityDirectionCollection = new ObservableCollection<string> { "x", "y", "z" };
            PolarityCollection = new ObservableCollection<string> { "positive", "negative" };
            Producer = _model.Producer;
        }

        /// <summary>
        /// float.Parse and int.Parse throw on text the indexer would reject as non-numeric, so call
        /// this only when the fields are valid. Values out of range are not checked here.
        /// </summary>
        public Template101 SaveToModel()
        {
            var result = new Template101
            {
                CalibrationDate = this.CalibrationDate,
                SensitivityAtRefCondition =
                    float.Parse(this.SensitivityAtRefCondition),
                ReferenceFrequency = float.Parse(this.ReferenceFrequency),
                HighPassCutOffFrequency = float.Parse(this.HighPassCutOffFrequency),
                Polarity = (this.Polarity == 0 ? false : true),
                Direction = this.SensitivityDirection,
                MeasurementLocationId = int.Parse(this.MeasurementLocationId),
                Producer = this.Producer
            };

            return result;
        }

        /// <summary>
        /// Calculates template data from the TEDS bits
        /// </summary>
        /// <param name="locked">Indicates if the template is locked</param>
        public void Decode(bool locked = false)
        {
            int numInFields = 0;
            int start = 0;
            int stop = 0;

            string letter;
            string enumStr;

            double realNum = 0;

            ///If the TEDS is locked the byte positions are shifted
            ///to comply with Template Handling Procedure
            if (locked)
            {
                stop = 0;
            }
            else
            {
                stop = 80;
            }

            // Each field is read as [stop, start] with start = stop + width - 1. Unlocked, the
            // 12-bit manufacturer code is bits 80 to 91, the model number bits 92 to 107, and so
            // on.
            start = stop + 12 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // The stored code is mapped to an id in the manufacturer list; an unknown code maps to
            // id 100.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(numInFields);

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            _parent.BasicTeds.ModelNumber = numInFields;

            stop = start + 1;
            start = stop + 5 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            letter = Utilities.VersionLetter(numInFields);
            _parent.BasicTeds.VersionLetter = letter;

            stop = start + 1;
            start = stop + 6 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            _parent.BasicTeds.VersionNumber = numInFields;

            stop = start + 1;
            start = stop + 24 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            _parent.BasicTeds.SerialNumber = numInFields;

            ///Save checksum start and stop for later calculations
            stop = start + 1;
            start = stop + 8 - 1;
            // These are bits 143 to 150 when unlocked and bits 63 to 70 when locked.
            GlobalData.ChecksumStart = start;
            GlobalData.ChecksumStop = stop;
            numInFields = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 2 - 1;
            numInFields = Utilities.ComputeValue(start, stop);


            ///If the TEDS is locked the byte positions are shifted
            ///to comply with Template Handling Procedure
            if (locked)
            {
                stop = 10 + 72;
            }
            else
            {
                stop = 10 + 136;
            }

            // The second block opens with an 8-bit field at bit 82 when locked or bit 146 when
            // not; Encode writes the same block from bit 138.
            start = stop + 8 - 1;
            numInFields = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // ReturnDate counts whole days from a fixed epoch, and the result then passes through
            // the CalibrationDate rule.
            DateTime dt = Utilities.ReturnDate(numInFields);
            this.CalibrationDate = dt;

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // ConRelRes gives start × (1 + 2 × tolerance)^code, so code 1000 here is 0.0001 ×
            // 1.0002^1000 ≈ 0.000122. F8 keeps eight decimals so that small sensitivities are not
            // printed as zero.
            realNum = Utilities.ConRelRes(0.0001, 0.0001, numInFields);
            this.SensitivityAtRefCondition = realNum.ToString("F8");

            stop = start + 1;
            start = stop + 8 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // For example, code 78 decodes to 10 × 1.03^78 ≈ 100.3.
            realNum = Utilities.ConRelRes(10, 0.015, numInFields);
            this.ReferenceFrequency = realNum.ToString("F3");

            stop = start + 1;
            start = stop + 12 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            realNum = Utilities.ConRelRes(0.01, 0.001, numInFields);
            this.HighPassCutOffFrequency = realNum.ToString("F3");

            stop = start + 1;
            start = stop + 1 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            enumStr = Utilities.EnumPolatiry(numInFields);
            // The raw bit is stored, so Polarity ends up 0 or 1.
            this.Polarity = numInFields;

            stop = start + 1;
            start = stop + 2 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            enumStr = Utilities.EnumSensDirecion(numInFields);
            // The 2-bit code, 0 to 3, is stored as it is.
            this.SensitivityDirection = numInFields;

            stop = start + 1;
            start = stop + 9 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            this.MeasurementLocationId = numInFields.ToString();

            // The producer text spans four 25-bit words of five 5-bit characters each, which gives
            // the 20 characters the indexer allows.
            int[] asciiParts = new int[4];

            stop = start + 1;
            start = stop + 25 - 1;
            asciiParts[0] = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 25 - 1;
            asciiParts[1] = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 25 - 1;
            asciiParts[2] = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 25 - 1;
            asciiParts[3] = Utilities.ComputeValue(start, stop);

            enumStr = Utilities.DecodeProducer(asciiParts);

            this.Producer = enumStr;
        }

        /// <summary>
        /// Calculates the bits and returns byte data.
        /// </summary>
        /// <returns>EDS bits as byte array</returns>
        public byte[] Encode()
        {
            // Encode uses fixed positions: the header from bit 72 and the template block from bit
            // 138. Here start is the low bit and stop the high bit, and FillData takes (high, low)
            // just as ComputeValue does.
            int start = 0;
            int stop = 0;
            int value = 0;
            double realNum = 0;

            start = 72;
            stop = start + 12 - 1;
            value = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            // An id that is not in the manufacturer list encodes as code 0.
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 16 - 1;
            value = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 5 - 1;
            value = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 6 - 1;
            value = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 24 - 1;
            value = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 8 - 1;
            // The checksum bits are written as zero here, not computed.
            value = 0;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 2 - 1;
            value = 0;
            Utilities.FillData(stop, start, value);

            start = 138;
            stop = start + 8 - 1;
            // The block opens with the 8-bit value 101 in bits 138 to 145.
            value = 101;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 16 - 1;
            // Days since ReturnDate's epoch, with the time of day dropped; 16 bits hold up to
            // 65535 days.
            value = Utilities.InvReturnDate(this.CalibrationDate);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 16 - 1;

            double convert = 0;
            // Unlike SaveToModel, unparsable text raises a plain Exception here. Values out of
            // range are not checked and go straight to InvConRelRes.
            if (!Double.TryParse(this.SensitivityAtRefCondition, out convert))
            {
                throw new Exception();
            }

            realNum = convert;
            // The inverse rounds to the nearest code, so 0.0001 encodes as code 0.
            value = Utilities.InvConRelRes(0.0001, 0.0001, realNum);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 8 - 1;

            convert = 0;
            if (!Double.TryParse(this.ReferenceFrequency, out convert))
            {
                throw new Exception();
            }

            realNum = convert;
            // For example, 100 gives code 78, whose decoded value is about 100.3.
            value = Utilities.InvConRelRes(10, 0.015, realNum);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 12 - 1;

            convert = 0;
            if (!Double.TryParse(this.HighPassCutOffFrequency, out convert))
            {
                throw new Exception();
            }

            realNum = convert;
            value = Utilities.InvConRelRes(0.01, 0.001, realNum);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            // A 1-bit field, so start and stop are the same bit, 198.
            stop = start + 1 - 1;
            value = this.Polarity;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 2 - 1;
            value = this.SensitivityDirection;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 9 - 1;
            value = 0;
            // The parsed number is written into 9 bits, and FillData drops any higher bits.
            if (!Int32.TryParse(this.MeasurementLocationId, out value))
            {
                throw new Exception();
            }

            realNum = value;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 25 - 1;
            var asciiParts = new int[4];
            // EncodeProducer upper-cases the text, pads it with spaces to 20 characters, cuts
            // anything longer, and returns the four words written below.
            asciiParts = Utilities.EncodeProducer(this.Producer);
            Utilities.FillData(stop, start, asciiParts[0]);

            start = stop + 1;
            stop = start + 25 - 1;
            Utilities.FillData(stop, start, asciiParts[1]);

            start = stop + 1;
            stop = start + 25 - 1;
            Utilities.FillData(stop, start, asciiParts[2]);

            start = stop + 1;
            stop = start + 25 - 1;

            Utilities.FillData(stop, start, asciiParts[3]);
            // The last bit written is 309, the high end of the fourth producer word.
            GlobalData.Bits = stop;
            // Encode does not clear GlobalData.Data first, so bits outside the fields written here
            // keep their previous values.
            return GlobalData.Data;
        }
    }
}
