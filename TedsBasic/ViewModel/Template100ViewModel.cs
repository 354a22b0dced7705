/*
 * Converts a calibration template between three forms: the model object, string and integer
 * properties bound to a view, and fixed-width bit fields. LoadFromModel copies a Template100 into
 * the properties through their setters, and SaveToModel parses them back into a new Template100.
 * The indexer validates each text field by name. Decode reads the bit fields with
 * Utilities.ComputeValue, putting identity fields into the parent's BasicTeds and template fields
 * into this object's properties. Encode writes the same fields in the same order and widths with
 * Utilities.FillData and returns GlobalData.Data. Both walk the bits with a running start and stop
 * pair, so each field's position depends on every field before it.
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
    /// Template100ViewModel inherits ViewModelBase and implements IDataErrorInfo. 
    /// It requires a model and main view model reference when instantiated. 
    /// The view model dynamically calculates TEDS bits according to the model supplied.
    /// </summary>
    public class Template100ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        /// <summary>
        /// Replaced by LoadFromModel; SaveToModel reads only the properties, not this field.
        /// </summary>
        Template100 _model;
        /// <summary>
        /// Owner whose BasicTeds receives the identity fields in Decode and supplies them in
        /// Encode.
        /// </summary>
        MainViewModel _parent;
        /// <summary>
        /// Set from the ManufacturerService singleton in the constructor; converts the manufacturer
        /// between its bit-field code and the id kept in BasicTeds.
        /// </summary>
        ManufacturerService _manufacturerService;
        DateTime _calibrationDate;
        /// <summary>
        /// Numeric fields are held as text; they are parsed by the indexer for validation, by
        /// SaveToModel and by Encode.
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

                // Dates more than 10000 days (about 27 years) before now are replaced by the
                // current time; future dates give a negative span and pass unchanged. For example,
                // a date 30 years back, about 10957 days, becomes now.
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

                // Null becomes the default text, so after construction _producer is never null;
                // the 20-character limit is not enforced here, only reported by the indexer.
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
            // Null means no object-level error; all checks are per property in the indexer below.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // An empty string means the field is valid; when several checks fail for one
                // field, the last assigned message is returned.
                string result = String.Empty;

                if (columnName == "SensitivityAtRefCondition")
                {
                    double sensitivity = 0;

                    if (!Double.TryParse(SensitivityAtRefCondition, out sensitivity))
                    {
                        result = "Sensitivty @ reference condition must include only numbers.";
                    }

                    // The range check also runs when parsing fails, and then sensitivity is 0, so the
                    // range message replaces the "only numbers" message.
                    if (sensitivity < 0.001 || sensitivity > 49)
                    {
                        result = "Sensitivity @ reference condition must be between 100E-5 and 49.";
                    }
                }

                if (columnName == "ReferenceFrequency")
                {
                    double referenceFrequency = 0;

                    if (!Double.TryParse(ReferenceFrequency, out referenceFrequency))
                    {
                        result = "Reference frequency must include only numbers.";
                    }

                    // A failed parse leaves referenceFrequency at 0, which is below 10, so only
                    // the range message appears; the same holds for the cut-off check below.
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

                    if (highPassCutOffFrequency < 0.01 || highPassCutOffFrequency > 36.0)
                    {
                        result = "High pass cut-off frequency must be between 0.01 and 36.";
                    }
                }

                if (columnName == "MeasurementLocationId")
                {
                    int measurementLocationId = 0;

                    // Unlike the checks above, the else if keeps the parse message. The bound 511
                    // is the largest value of the 9-bit field that Decode and Encode use for this
                    // id (2^9 - 1).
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
                    // Tests the field rather than the property; Length is only read once null has
                    // been ruled out.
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

        public Template100ViewModel(Template100 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            // The service must be set before any Decode or Encode call, since both use it for the
            // manufacturer field.
            _manufacturerService = ManufacturerService.Instance;
            // Loading through the properties fires a change notification per field and applies the
            // date clamp and the producer default.
            LoadFromModel(model);
        }

        public void LoadFromModel(Core.Model.Template100 model)
        {
            _model = model;
            CalibrationDate = _model.CalibrationDate;
            SensitivityAtRefCondition = _model.SensitivityAtRefCondition.ToString();
            ReferenceFrequency = _model.ReferenceFrequency.ToString();
            HighPassCutOffFrequency = _model.HighPassCutOffFrequency.ToString();
            // Booleans map to integers: true gives 1 and false gives 0; SaveToModel maps any
            // nonzero value back to true.
            Polarity = _model.Polarity ? 1 : 0;
            SensitivityDirection = _model.Direction;
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
            // The option lists are recreated as new instances on every load.
            SensitivityDirectionCollection = new ObservableCollection<string> { "x", "y", "z" };
            PolarityCollection = new ObservableCollection<string> { "positive", "negative" };
            Producer = _model.Producer;
        }

        public Template100 SaveToModel()
        {
            // A new Template100 is built rather than _model being updated. float.Parse and
            // int.Parse throw FormatException on text that fails validation, so the indexer's
            // checks should pass before saving; values are also narrowed to float precision.
            var result = new Template100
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
                // Locked data starts the first field at bit 0; for example, the 12-bit
                // manufacturer field then spans bits 0 to 11, and the serial number ends at bit
                // 62.
                stop = 0;
            }
            else
            {
                // Unlocked data starts at bit 80, so the manufacturer field spans bits 80 to 91.
                stop = 80;
            }

            // In Decode, start is the high bit and stop the low bit of each field, and
            // ComputeValue takes them in that order; each next field begins at the bit after the
            // previous start.
            start = stop + 12 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // The 12-bit code is converted to an id through the service before being stored on the
            // parent.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(numInFields);

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            _parent.BasicTeds.ModelNumber = numInFields;

            stop = start + 1;
            start = stop + 5 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // The 5-bit value is turned into a letter by Utilities.VersionLetter.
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
            // The 8-bit range after the serial number is recorded in GlobalData for later checksum
            // work; its value is read into numInFields, which the next field overwrites.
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
                // The second block starts at a fixed bit, 82 when locked and 146 otherwise, not
                // after the previous field; its first 8-bit field is read and then overwritten by
                // the next read.
                stop = 10 + 72;
            }
            else
            {
                stop = 10 + 136;
            }

            start = stop + 8 - 1;
            numInFields = Utilities.ComputeValue(start, stop);

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // ReturnDate converts the 16-bit count to a date, and the CalibrationDate setter then
            // clamps very old results to now.
            DateTime dt = Utilities.ReturnDate(numInFields);
            this.CalibrationDate = dt;

            stop = start + 1;
            start = stop + 16 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // ConRelRes turns the raw integer into a real number using a pair of constants per
            // field; Encode must pass the same pair to InvConRelRes to write the value back. The
            // result is stored as text with three decimals, so finer digits are dropped.
            realNum = Utilities.ConRelRes(0.0001, 0.0001, numInFields);
            this.SensitivityAtRefCondition = realNum.ToString("F3");

            stop = start + 1;
            start = stop + 8 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // Reference frequency uses the pair 10 and 0.015 in an 8-bit field.
            realNum = Utilities.ConRelRes(10, 0.015, numInFields);
            this.ReferenceFrequency = realNum.ToString("F3");

            stop = start + 1;
            start = stop + 12 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // High-pass cut-off uses the pair 0.01 and 0.001 in a 12-bit field.
            realNum = Utilities.ConRelRes(0.01, 0.001, numInFields);
            this.HighPassCutOffFrequency = realNum.ToString("F3");

            stop = start + 1;
            start = stop + 1 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // The polarity text is computed, but the raw 1-bit value is what gets stored, matching
            // the 0 or 1 that LoadFromModel uses.
            enumStr = Utilities.EnumPolatiry(numInFields);
            this.Polarity = numInFields;

            stop = start + 1;
            start = stop + 2 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            enumStr = Utilities.EnumSensDirecion(numInFields);
            // Direction likewise stores the raw 2-bit value, 0 to 3.
            this.SensitivityDirection = numInFields;

            stop = start + 1;
            start = stop + 9 - 1;
            numInFields = Utilities.ComputeValue(start, stop);
            // A 9-bit field holds 0 to 511, the range the indexer accepts.
            this.MeasurementLocationId = numInFields.ToString();

            // The producer name spans four consecutive 25-bit fields, 100 bits in all, which
            // DecodeProducer joins into one string; Encode splits it back with EncodeProducer in
            // the same order.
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
            // Encode numbers bits the other way round from Decode: start is the low bit and stop
            // the high bit. FillData takes the high bit first, so both utilities receive the high
            // bit, then the low bit.
            int start = 0;
            int stop = 0;
            int value = 0;
            double realNum = 0;

            // Identity fields begin at bit 72 and use the same widths and order Decode reads: 12,
            // 16, 5, 6 and 24 bits. The manufacturer therefore spans bits 72 to 83 and the serial
            // number bits 111 to 134.
            start = 72;
            stop = start + 12 - 1;
            // The inverse of ManufacturerCodeToId in Decode.
            value = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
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
            // The following 8-bit and 2-bit fields, bits 135 to 142 and 143 to 144, are written as
            // zero.
            value = 0;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 2 - 1;
            value = 0;
            Utilities.FillData(stop, start, value);

            // The template block starts at fixed bit 138, and its first 8-bit field holds the
            // constant 100.
            start = 138;
            stop = start + 8 - 1;
            value = 100;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 16 - 1;
            // InvReturnDate is the inverse of the ReturnDate used in Decode.
            value = Utilities.InvReturnDate(this.CalibrationDate);
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 16 - 1;

            double convert = 0;
            // A value that does not parse aborts the whole encode with a plain Exception after
            // earlier fields have already been filled, so validation through the indexer should
            // come first.
            if (!Double.TryParse(this.SensitivityAtRefCondition, out convert))
            {
                throw new Exception();
            }

            realNum = convert;
            // Same constant pair that Decode uses for this field.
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
            stop = start + 1 - 1;
            // The stored integer is written as is into a 1-bit field.
            value = this.Polarity;
            Utilities.FillData(stop, start, value);



            start = stop + 1;
            stop = start + 2 - 1;
            value = this.SensitivityDirection;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 9 - 1;
            value = 0;
            // The 9-bit field fits ids 0 to 511, the same range the indexer checks.
            if (!Int32.TryParse(this.MeasurementLocationId, out value))
            {
                throw new Exception();
            }

            realNum = value;
            Utilities.FillData(stop, start, value);

            start = stop + 1;
            stop = start + 25 - 1;
            var asciiParts = new int[4];
            // EncodeProducer returns the array used below, replacing the one just created; its
            // four parts go into consecutive 25-bit fields.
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
            // Bits records the highest bit index written, the end of the last producer part,
            // before the shared data array is returned.
            GlobalData.Bits = stop;

            return GlobalData.Data;
        }
    }
}
