/*
 * Edits the fields of the Template0 model as text and indices and moves them to and from the
 * shared bit array GlobalData.Data. Decode reads fixed-width bit fields in order, sending header
 * values into the parent's BasicTeds and calibration values into this view model's properties.
 * Encode writes the same kinds of fields back with Utilities.FillData and returns the array for
 * MainViewModel.WriteBase to pack. LoadFromModel and SaveToModel convert between the model and the
 * properties, and the IDataErrorInfo indexer checks the text fields against their ranges.
 */
using System;
using Core.Model;
using Core.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Core.Common;

namespace TedsBasic.ViewModel
{
    public class Template0ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        /// <summary>
        /// Last model loaded; Decode and Encode work on the properties, not on this field.
        /// </summary>
        private Template0 _model;
        /// <summary>
        /// Owner whose BasicTeds receives the header fields in Decode and supplies them in Encode.
        /// </summary>
        private MainViewModel _parent;
        /// <summary>
        /// Turns the manufacturer code read from the bits into an id in Decode, and the id back
        /// into a code in Encode.
        /// </summary>
        private ManufacturerService _manufacturerService;

        #region Properties

        /// <summary>
        /// Numeric values are held as text so the indexer can report input that does not parse;
        /// Encode and SaveToModel parse them when they are needed.
        /// </summary>
        private DateTime _calibrationDate;
        private string _sensitivityAtRefCondition;
        private string _referenceFrequency;
        private string _highPassCutOffFrequency;
        private int _polarity;
        private int _sensitivityDirection;
        private string _measurementLocationId;

        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                // Dates more than 10000 days (about 27 years) before now are replaced by now, so
                // no stored date is older than that; dates in the future are kept.
                if (DateTime.Now.Subtract(_calibrationDate).TotalDays > 10000)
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

        /// <summary>
        /// 0 or 1, an index into PolarityCollection that Encode writes as a single bit.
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

        /// <summary>
        /// Index into SensitivityDirectionCollection (0 x, 1 y, 2 z); Encode writes it as 2 bits.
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
        /// Text of a whole number from 0 to 511, the full range of the 9-bit field Decode and
        /// Encode use.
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

        #endregion // Properties

        public ObservableCollection<string> SensitivityDirectionCollection { get; private set; }
        public ObservableCollection<string> PolarityCollection { get; private set; }

        #region Validation

        /// <summary>
        /// Nothing is reported for the object as a whole; only the per-property indexer below
        /// validates.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty string when the named property is valid. For the three double fields a
        /// failed parse leaves db at 0, which is below each lower bound, so the range message
        /// replaces the number message. The location check uses else, so its number message is the
        /// one returned.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = String.Empty;
                if (columnName == "SensitivityAtRefCondition")
                {
                    double db=0;
                    if (!Double.TryParse(SensitivityAtRefCondition, out db))
                    {
                        result = "Sensitivty @ reference condition must include only numbers.";
                    }

                    if (db < 0.0001 || db > 49)
                    {
                        result = "Sensitivity @ reference condition must be between 100E-6 and 49.";
                    }
                }
                if (columnName == "ReferenceFrequency")
                {
                    double db = 0;
                    if (!Double.TryParse(ReferenceFrequency, out db))
                    {
                        result = "Reference frequency must include only numbers.";
                    }

                    if (db < 10 || db > 19000)
                    {
                        result = "Reference frequency must be between 10 and 19000.";
                    }
                }
                if (columnName == "HighPassCutOffFrequency")
                {
                    double db = 0;
                    if (!Double.TryParse(HighPassCutOffFrequency, out db))
                    {
                        result = "High pass cut-off frequency must include only numbers.";
                    }
                    if (db < 0.01 || db > 36)
                    {
                        result = "High pass cut-off frequency must be between 0.01 and 36.";
                    }
                }
                if (columnName == "MeasurementLocationId")
                {
                    int measurement=0;
                    // Parsing as Int32 rejects decimals such as 3.5 as well as letters.
                    if (!Int32.TryParse(MeasurementLocationId, out measurement))
                    {
                        result = "Measurement location must include only numbers.";
                    }
                    else if (measurement < 0 || measurement > 511)
                    {
                        result = "Measurement location must be between 0 and 511.";
                    }
                }
                return result;
            }
        }

        #endregion // Validation

        #region Constructors

        /// <summary>
        /// Loads the given model at once, so every property and both option lists are set when the
        /// constructor returns.
        /// </summary>
        public Template0ViewModel(Core.Model.Template0 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            LoadFromModel(model);
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Replaces the current model and refreshes every property from it; a Polarity of true
        /// becomes 1, and both option lists are rebuilt as new collections on each call.
        /// </summary>
        public void LoadFromModel(Core.Model.Template0 model)
        {
            _model = model;
            CalibrationDate = _model.CalibrationDate;
            // Numbers become text in the current culture, the same culture the validators and
            // SaveToModel parse with.
            SensitivityAtRefCondition = _model.SensitivityAtRefCondition.ToString();
            ReferenceFrequency = _model.ReferenceFrequency.ToString();
            HighPassCutOffFrequency = _model.HighPassCutOffFrequency.ToString();
            Polarity = _model.Polarity ? 1 : 0;
            SensitivityDirection = _model.Direction;
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
            SensitivityDirectionCollection = new ObservableCollection<string> { "x", "y", "z" };
            PolarityCollection = new ObservableCollection<string> { "positive", "negative" };
        }

        /// <summary>
        /// Builds a new model from the properties and leaves _model untouched; float.Parse and
        /// int.Parse throw if a text field does not parse.
        /// </summary>
        public Template0 SaveToModel()
        {
            var template = new Template0
            {
                CalibrationDate = CalibrationDate,
                SensitivityAtRefCondition = float.Parse(SensitivityAtRefCondition),
                ReferenceFrequency = float.Parse(ReferenceFrequency),
                HighPassCutOffFrequency = float.Parse(HighPassCutOffFrequency),
                Polarity = Polarity != 0,
                Direction = SensitivityDirection,
                MeasurementLocationId = int.Parse(MeasurementLocationId)
            };
            return template;
        }

        /// <summary>
        /// Reads each field from GlobalData.Data as ComputeValue(last bit, first bit), with last =
        /// first + width - 1. Unlocked, the header starts at bit 80: manufacturer 80 to 91, model
        /// 92 to 107, version letter 108 to 112, version number 113 to 118, serial 119 to 142, CRC
        /// 143 to 150. The calibration block starts at 146. Locked, the two starts are 0 and 82.
        /// </summary>
        public void Decode(bool locked = false)
        {
            int value;
            var position = 0;
            double realEq;
            #region Basic teds

            #region ManufacId
            position = locked ? 0 : 80;
            var finish = (position + 12 - 1);
            value = Utilities.ComputeValue(finish, position);
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(value);
            #endregion

            #region ModelNumber
            position = finish + 1;
            finish = position + 16 - 1;
            value = Utilities.ComputeValue(finish, position);
            _parent.BasicTeds.ModelNumber = value;
            #endregion

            #region VersionLetter
            position = finish + 1;
            finish = position + 5 - 1;
            value = Utilities.ComputeValue(finish, position);
            var versionLetter = Utilities.VersionLetter(value);
            _parent.BasicTeds.VersionLetter = versionLetter;
            #endregion

            #region VersionNumber
            position = finish + 1;
            finish = position + 6 - 1;
            value = Utilities.ComputeValue(finish, position);
            _parent.BasicTeds.VersionNumber = value;
            #endregion

            #region SerialNumber
            position = finish + 1;
            finish = position + 24 - 1;
            value = Utilities.ComputeValue(finish, position);
            _parent.BasicTeds.SerialNumber = value;
            #endregion

            #region CRC
            position = finish + 1;
            var finishCRC = position + 8 - 1;
            // The higher bit index goes into ChecksumStart and the lower into ChecksumStop: 150
            // and 143 when unlocked.
            GlobalData.ChecksumStart = finishCRC;
            GlobalData.ChecksumStop = position;
            value = Utilities.ComputeValue(finishCRC, position);
            #endregion

            position = finishCRC + 1;
            value = Utilities.ComputeValue(position + 2 - 1, position);
            #endregion

            // Calibration block start, 146 or 82, the same two positions MainViewModel reads the
            // template number from; that 8-bit field comes first, and the date is taken from the
            // 16 bits after it (154 to 169 when unlocked).
            position = locked ? 82 : 146;

            #region Calibration date
            var finishDate = position + 8 - 1;
            value = Utilities.ComputeValue(finishDate, position);
            position = finishDate + 1;
            var finishSerial = position + 16 - 1;
            value = Utilities.ComputeValue(finishSerial, position);
            var date = Utilities.ReturnDate(value);
            CalibrationDate = date;
            #endregion

            #region SensitivityAtRefCond
            // Unlocked positions from here: sensitivity 170 to 185, reference frequency 186 to
            // 193, high-pass 194 to 205, polarity 206, direction 207 and 208, location 209 to 217.
            // Each sits 8 above the matching field in Encode.
            position = finishSerial + 1;
            var finishReferCond = position + 16 - 1;
            value = Utilities.ComputeValue(finishReferCond, position); //compute from selected bits
            // Encode passes the same two constants to InvConRelRes for this field; the frequency
            // and high-pass fields below follow the same pattern.
            realEq = Utilities.ConRelRes(0.0001, 0.0001, value); //convert to real number
            SensitivityAtRefCondition = realEq.ToString();
            #endregion

            #region ReferFrequency
            position = finishReferCond + 1;
            var finishRefFre = position + 8 - 1;
            value = Utilities.ComputeValue(finishRefFre, position);
            realEq = Utilities.ConRelRes(10, 0.015, value);
            ReferenceFrequency = realEq.ToString();
            #endregion

            #region HighPass
            position = finishRefFre + 1;
            var finishHighPass = position + 12 - 1;
            value = Utilities.ComputeValue(finishHighPass, position);
            realEq = Utilities.ConRelRes(0.01, 0.001, value);
            HighPassCutOffFrequency = realEq.ToString();
            #endregion

            #region AnalogOutput

            position = finishHighPass + 1;
            var finishPol = position + 1 - 1;
            value = Utilities.ComputeValue(finishPol, position);
            Utilities.EnumPolatiry(value);
            // The raw bit, 0 or 1, is stored directly as the index into PolarityCollection.
            Polarity = value;

            position = finishPol + 1;
            var finishSense = position + 2 - 1;
            value = Utilities.ComputeValue(finishSense, position);
            Utilities.EnumSensDirecion(value);
            // A 2-bit value ranges from 0 to 3, while the collection holds x, y and z at indices 0
            // to 2.
            SensitivityDirection = value;
            #endregion

            #region Measurment location
            position = finishSense + 1;
            value = Utilities.ComputeValue(position + 9 - 1, position);
            MeasurementLocationId = value.ToString();
            #endregion
        }

        /// <summary>
        /// Fills the shared bit image through FillData and returns GlobalData.Data. The
        /// caller must have set GlobalData.Data to a 336-entry array before calling.
        /// </summary>
        public byte[] Encode()
        {
            // Encode's positions run 8 below the unlocked ones Decode reads: manufacturer 72 to
            // 83, model 84 to 99, version letter 100 to 104, version number 105 to 110, serial 111
            // to 134, then zeros at 135 to 142 and 143 to 144.
            int finishPosition;
            int value;
            double check;
            #region Basic teds
            #region Position 80 - 91 - Manufac Id
            finishPosition = 64 + 8;
            value = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            // FillData takes the last bit, then the first: 83 and 72 for this 12-bit field.
            Utilities.FillData((finishPosition + 11), finishPosition, value);
            #endregion

            #region Position 92 - 107 - Model number
            finishPosition = finishPosition + 12;
            value = _parent.BasicTeds.ModelNumber;
            Utilities.FillData((finishPosition + 15), finishPosition, value);
            #endregion

            #region Position 108 - 112 - VersionLetter
            finishPosition = finishPosition + 16;
            value = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData((finishPosition + 4), finishPosition, value);
            #endregion

            #region position 113 - 118 - VersionNumber
            finishPosition = finishPosition + 5;
            value = _parent.BasicTeds.VersionNumber;
            Utilities.FillData((finishPosition + 5), finishPosition, value);
            #endregion

            #region position 119 - 142 - Serial Number
            finishPosition = finishPosition + 6;
            value = _parent.BasicTeds.SerialNumber;
            Utilities.FillData((finishPosition + 23), finishPosition, value);
            #endregion

            #region Position 143 - 150 - CRC
            finishPosition = finishPosition + 24;
            // The CRC bits and the two bits after them are written as zeros.
            value = 0;
            Utilities.FillData((finishPosition + 7), finishPosition, value);
            #endregion

            #region Position 151 - 152 - CRC end termination
            finishPosition = finishPosition + 8;
            value = 0;
            Utilities.FillData((finishPosition + 1), finishPosition, value);
            #endregion
            #endregion



            #region Position 154 - 161 - Calibration Date
            // Jumps back to 138 and zeroes bits 138 to 145, overlapping the zeroed CRC bits. This
            // field sits just before the date, as the field Decode passes over at 146 to 153 does,
            // and 0 there is the template number MainViewModel maps to Template0.
            finishPosition = 138;
            value = 0;
            Utilities.FillData((finishPosition + 7), finishPosition, value);
            #endregion

            #region Position 162 - 177 - Calibration Date
            finishPosition = finishPosition + 8;
            // The date fills bits 146 to 161, sensitivity 162 to 177, reference frequency 178 to
            // 185 and high-pass 186 to 197.
            value = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData((finishPosition + 15), finishPosition, value);
            #endregion

            #region Position 178 -193 - Sensitivity at ref cond
            finishPosition = finishPosition + 16;
            // Text that does not parse throws a plain Exception, so WriteBase never reaches
            // WriteData; the indexer marks such text but does not stop Encode from being called.
            if (!Double.TryParse(SensitivityAtRefCondition, out check))
            {
                throw new Exception();
            }
            value = Utilities.InvConRelRes(0.0001, 0.0001, check);
            Utilities.FillData((finishPosition + 15), finishPosition, value);
            #endregion

            #region Position 194 - 201 - Reference frequency
            finishPosition = finishPosition + 16;
            if (!Double.TryParse(ReferenceFrequency, out check))
            {
                throw new Exception();
            }
            value = Utilities.InvConRelRes(10, 0.015, check);
            Utilities.FillData((finishPosition + 7), finishPosition, value);
            #endregion

            #region 202 - 213 - High pass cut off freq
            finishPosition = finishPosition + 8;
            if (!Double.TryParse(HighPassCutOffFrequency, out check))
            {
                throw new Exception();
            }
            value = Utilities.InvConRelRes(0.01, 0.001, check);
            Utilities.FillData((finishPosition + 11), finishPosition, value);
            #endregion

            #region 214 - Polarity
            // Polarity takes one bit at 198, and direction two bits at 199 and 200.
            finishPosition = finishPosition + 12;
            value = Polarity;
            Utilities.FillData((finishPosition + 0), finishPosition, value);
            #endregion

            #region 215 - 217 - Sense direction
            finishPosition = finishPosition + 1;
            value = SensitivityDirection;
            Utilities.FillData((finishPosition + 1), finishPosition, value);
            #endregion

            #region Position 218 - 064
            // Location fills the 9 bits from 201 to 209.
            finishPosition = finishPosition + 2;

            value = 0;
            if (!Int32.TryParse(MeasurementLocationId, out value))
            {
                throw new Exception();
            }
            check = value;
            Utilities.FillData(finishPosition + 8, finishPosition, value);

            #endregion

            // GlobalData.Bits records the last bit written, 209.
            GlobalData.Bits = finishPosition + 8;
            return GlobalData.Data;
        }
        
        #endregion // Methods
    }
}
