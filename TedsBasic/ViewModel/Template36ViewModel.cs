/*
 * Holds the editable values of a sensor template numbered 36 and converts them between a packed
 * bit layout and bindable properties. Each property raises a change notification, and the numeric
 * ones are stored as text so that a bound text box can hold any input until it is parsed. The
 * constructor copies values from a Template36 model, and SaveToModel parses them back into a new
 * one. Decode reads fixed-width fields in order through Utilities.ComputeValue and stores the
 * identification fields in the parent's BasicTeds and the rest in this object. Encode writes the
 * same fields in the same order and widths with Utilities.FillData and returns GlobalData.Data, so
 * a change to any width must be made in both methods.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows;

using Core.Common;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Parsing is deferred: the string properties accept any text, and bad input surfaces only when
    /// SaveToModel or Encode parses it.
    /// </summary>
    public class Template36ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Private fields

        /// <summary>
        /// Used only by the constructor, to load the starting values.
        /// </summary>
        private Template36 _model;
        /// <summary>
        /// Converts between the manufacturer ID kept in BasicTeds and the numeric code stored in
        /// the bits, one direction in Decode and the other in Encode.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// Its BasicTeds holds the manufacturer, model, version and serial fields that Decode fills
        /// and Encode reads, so it must be non-null before either runs.
        /// </summary>
        private MainViewModel _parent;
        #endregion

        #region Public properties
        /// <summary>
        /// Each setter here stores the value and notifies, even when the new value equals the old
        /// one.
        /// </summary>
        private string _minimumtemperature;
        public string MinimumTemperature
        {
            get { return _minimumtemperature; }
            set
            {
                _minimumtemperature = value;
                NotifyPropertyChanged("MinimumTemperature");
            }
        }

        private string _maximumtemperature;
        public string MaximumTemperature
        {
            get { return _maximumtemperature; }
            set
            {
                _maximumtemperature = value;
                NotifyPropertyChanged("MaximumTemperature");
            }
        }

        private string _minimumelectricaloutput;
        public string MinimumElectricalOutput
        {
            get { return _minimumelectricaloutput; }
            set
            {
                _minimumelectricaloutput = value;
                NotifyPropertyChanged("MinimumElectricalOutput");
            }
        }

        private string _maximumelectricaloutput;
        public string MaximumElectricalOutput
        {
            get { return _maximumelectricaloutput; }
            set
            {
                _maximumelectricaloutput = value;
                NotifyPropertyChanged("MaximumElectricalOutput");
            }
        }

        /// <summary>
        /// Encoded into a 4-bit field, so only 0..15 fit.
        /// </summary>
        private int _thermocoupletype;
        public int ThermocoupleType
        {
            get { return _thermocoupletype; }
            set
            {
                _thermocoupletype = value;
                NotifyPropertyChanged("ThermocoupleType");
            }
        }

        /// <summary>
        /// Encoded into a single bit, so only 0 and 1 fit.
        /// </summary>
        private int _coldjunctioncompensationrequired;
        public int ColdJunctionCompensationRequired
        {
            get { return _coldjunctioncompensationrequired; }
            set
            {
                _coldjunctioncompensationrequired = value;
                NotifyPropertyChanged("ColdJunctionCompensationRequired");
            }
        }

        private string _thermocoupleresistance;
        public string ThermocoupleResistance
        {
            get { return _thermocoupleresistance; }
            set
            {
                _thermocoupleresistance = value;
                NotifyPropertyChanged("ThermocoupleResistance");
            }
        }

        private string _sensorresponsetime;
        public string SensorResponseTime
        {
            get { return _sensorresponsetime; }
            set
            {
                _sensorresponsetime = value;
                NotifyPropertyChanged("SensorResponseTime");
            }
        }

        /// <summary>
        /// Set only by Decode; before that it holds DateTime.MinValue.
        /// </summary>
        private DateTime _calibrationDate;
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                NotifyPropertyChanged("CalibrationDate");
            }
        }

        /// <summary>
        /// Set only by Decode; before that it is null.
        /// </summary>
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

        /// <summary>
        /// Must parse as an integer for Encode; its field is 12 bits wide, which holds 0..4095.
        /// </summary>
        private string _calibrationPeriod;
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
        /// Must parse as an integer for Encode; its field is 11 bits wide, which holds 0..2047.
        /// </summary>
        private string _measurementLocationId;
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

        #region IDataErrorInfo Members (and support methods)

        /// <summary>
        /// Returning null reports no object-level error.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null for every property name, so bound controls never show a validation error
        /// here.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }
        #endregion
        /// <summary>
        /// Loads the model at once, so the properties are filled before any binding reads them.
        /// </summary>
        public Template36ViewModel(Template36 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;

            LoadFromModel(_model);
        }

        private void LoadFromModel(Template36 model)
        {
            // ToString formats with the current culture, and SaveToModel and Encode parse with
            // that same culture, so the text round-trips.
            MinimumTemperature = model.MinimumTemperature.ToString();
            MaximumTemperature = model.MaximumTemperature.ToString();
            MinimumElectricalOutput = model.MinimumElectricalOutput.ToString();
            MaximumElectricalOutput = model.MaximumElectricalOutput.ToString();
            ThermocoupleType = model.ThermocoupleType;
            ColdJunctionCompensationRequired = model.ColdJunctionCompensationRequired;
            ThermocoupleResistance = model.ThermocoupleResistance.ToString();
            SensorResponseTime = model.SensorResponseTime.ToString();
            // These two have no model value to copy, so they start at "0", which lets Encode's
            // integer parsing succeed.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }
        /// <summary>
        /// Builds a new Template36 and leaves _model untouched. float.Parse throws if any text is
        /// null or not a number. The calibration date, initials, period and location are not
        /// carried over.
        /// </summary>
        public Template36 SaveToModel()
        {
            Template36 result = new Template36();
            result.MinimumTemperature = float.Parse(MinimumTemperature);
            result.MaximumTemperature = float.Parse(MaximumTemperature);
            result.MinimumElectricalOutput = float.Parse(MinimumElectricalOutput);
            result.MaximumElectricalOutput = float.Parse(MaximumElectricalOutput);
            result.ThermocoupleType = ThermocoupleType;
            result.ColdJunctionCompensationRequired = ColdJunctionCompensationRequired;
            result.ThermocoupleResistance = float.Parse(ThermocoupleResistance);
            result.SensorResponseTime = float.Parse(SensorResponseTime);

            return result;           
        }

        /// <summary>
        /// n1 is the first bit of a field and n its last, inclusive, so a field of width w ends at
        /// n1 + w - 1 and the next starts at n + 1. For example, the first field starts at 8 with
        /// width 14 and covers bits 8..21. ComputeValue takes the end bit first, then the start
        /// bit.
        /// </summary>
        public void Decode(bool locked = false)
        {

            int value;
            int n, n1 = 0;
            n1 = 8;
            n = n1 + 14 - 1;
            value = Utilities.ComputeValue(n, n1);
            // The raw code is turned into a manufacturer ID before it is stored.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(value);

            n1 = n + 1;
            n = n1 + 15 - 1;
            value = Utilities.ComputeValue(n, n1);
            _parent.BasicTeds.ModelNumber = value;

            n1 = n + 1;
            n = n1 + 5 - 1;
            value = Utilities.ComputeValue(n, n1);
            // The 5-bit value from bits 37..41 is turned into a letter string.
            string temp = Utilities.VersionLetter(value);
            _parent.BasicTeds.VersionLetter = temp;

            n1 = n + 1;
            n = n1 + 6 - 1;
            value = Utilities.ComputeValue(n, n1);
            _parent.BasicTeds.VersionNumber = value;

            n1 = n + 1;
            n = n1 + 24 - 1;
            value = Utilities.ComputeValue(n, n1);
            _parent.BasicTeds.SerialNumber = value;

            // These three reads move the cursor across bits 72..79, 80..81 and 82..89, so the
            // minimum temperature begins at bit 90.
            n1 = n + 1;
            n = n1 + 8 - 1;
            value = Utilities.ComputeValue(n, n1);

            n1 = n + 1;
            n = n1 + 2 - 1;
            value = Utilities.ComputeValue(n, n1);

            n1 = n + 1;
            n = n1 + 8 - 1;
            value = Utilities.ComputeValue(n, n1);


            n1 = n + 1;
            n = n1 + 11 - 1;
            value = Utilities.ComputeValue(n, n1);

            // ConRes maps the raw 11-bit value onto -273..1770. Encode uses InvConRes with the
            // same bounds, so both pairs must change together.
            MinimumTemperature = Utilities.ConRes(-273, 1770, value).ToString();

            n1 = n + 1;
            n = n1 + 11 - 1;
            value = Utilities.ComputeValue(n, n1);

            MaximumTemperature = Utilities.ConRes(-273, 1770, value).ToString();

            n1 = n + 1;
            n = n1 + 7 - 1;
            value = Utilities.ComputeValue(n, n1);

            // The 7-bit output fields use the bounds -0.025..0.100, and Encode matches them.
            MinimumElectricalOutput = Utilities.ConRes(-0.025, 0.100, value).ToString();

            n1 = n + 1;
            n = n1 + 7 - 1;
            value = Utilities.ComputeValue(n, n1);

            MaximumElectricalOutput = Utilities.ConRes(-0.025, 0.100, value).ToString();

            n1 = n + 1;
            n = n1 + 4 - 1;
            value = Utilities.ComputeValue(n, n1);

            ThermocoupleType = value;

            n1 = n + 1;
            // Width 1 makes n equal n1, so a single bit is read.
            n = n1 + 1 - 1;
            value = Utilities.ComputeValue(n, n1);
            ColdJunctionCompensationRequired = value;

            n1 = n + 1;
            n = n1 + 12 - 1;
            value = Utilities.ComputeValue(n, n1);
            // ConRelRes uses the bounds 1..319000 over 12 bits, and InvConRelRes in Encode
            // reverses it.
            ThermocoupleResistance = Utilities.ConRelRes(1, 319000, value).ToString();

            n1 = n + 1;
            n = n1 + 6 - 1;
            value = Utilities.ComputeValue(n, n1);
            // Response time uses ConRelRes with the bounds 0.000001..7.9 over 6 bits.
            SensorResponseTime = Utilities.ConRelRes(0.000001, 7.9, value).ToString();

            n1 = n + 1;
            n = n1 + 16 - 1;
            value = Utilities.ComputeValue(n, n1);
            // The 16-bit value is turned into a DateTime by ReturnDate, and InvReturnDate reverses
            // it in Encode.
            DateTime tempDate = Utilities.ReturnDate(value);
            CalibrationDate = tempDate;

            n1 = n + 1;
            n = n1 + 15 - 1;
            value = Utilities.ComputeValue(n, n1);
            String tempInitials = Utilities.DecodeCalibrationInitials(value);
            CalibrationInitials = tempInitials;

            n1 = n + 1;
            n = n1 + 12 - 1;
            value = Utilities.ComputeValue(n, n1);
            // Period and location are kept as the decimal text of their raw values, with no
            // scaling.
            CalibrationPeriod = value.ToString();

            n1 = n + 1;
            n = n1 + 11 - 1;
            value = Utilities.ComputeValue(n, n1);
            MeasurementLocationId = value.ToString();

        }

        /// <summary>
        /// Writes each field with FillData and returns GlobalData.Data.
        /// Fields are laid out in the same order and widths that Decode reads.
        /// </summary>
        public byte[] Encode()
        {
            // offset is the first bit of the current field and bitend its last, inclusive.
            int offset = 0, value = 0;
            double temp = 0;

            //manufacturer id
            offset = 0;
            // Starting at 0, the manufacturer field covers bits 0..13, the model 14..28, the
            // version letter 29..33, the version number 34..39 and the serial number 40..63.
            int bitend = offset + 14 - 1;
            
            // Converts the stored ID back to the numeric code that Decode expects.
            value = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //model id
            bitend = offset + 15 - 1;
            
            value = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //version letter
            bitend = offset + 5 - 1;
            value = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //version id
            bitend = offset + 6 - 1;

            value = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //serial number
            bitend = offset + 24 - 1;

            value = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //checksum start
            bitend = offset + 8 - 1;

            // The 8-bit field at bits 64..71 is written with 80. Its bounds are recorded with
            // ChecksumStart holding the end bit, 71, and ChecksumStop the start bit, 64.
            value = 80;
            GlobalData.ChecksumStart = bitend;

            GlobalData.ChecksumStop = offset;


            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //standards and template ids
            bitend = offset + 2 - 1;
            // This 2-bit field, bits 72..73, is always written as zero.
            value = 0;
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;
            bitend = offset + 8 - 1;
            // Bits 74..81 carry 36, matching this template's number.
            value = 36;
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //min temperature
            bitend = offset + 11 - 1;
            // Any field that fails to parse throws a message-less Exception, and Encode stops at
            // that field.
            if (!Double.TryParse(MinimumTemperature, out temp)) {throw new Exception();}
            // The minimum temperature covers bits 82..92 and the maximum covers 93..103.
            value = Utilities.InvConRes(-273,1770,temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //max temperature
            bitend = offset + 11 - 1;
            if (!Double.TryParse(MaximumTemperature, out temp)) {throw new Exception();}
            value = Utilities.InvConRes(-273, 1770, temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //min electrical output
            bitend = offset + 7 - 1;
            if (!Double.TryParse(MinimumElectricalOutput, out temp)) {throw new Exception();}
            // The bounds must stay equal to the ones Decode passes to ConRes.
            value = Utilities.InvConRes(-0.025, 0.100, temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //max electrical output
            bitend = offset + 7 - 1;
            if (!Double.TryParse(MaximumElectricalOutput, out temp)) { throw new Exception(); }
            value = Utilities.InvConRes(-0.025, 0.100, temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //thermocouple type
            bitend = offset + 4 - 1;
            // The integer goes in unconverted, at bits 118..121.
            Utilities.FillData(bitend, offset, ThermocoupleType);
            offset = bitend + 1;

            //cold junction compensation
            bitend = offset + 1 - 1;
            Utilities.FillData(bitend, offset, ColdJunctionCompensationRequired);
            offset = bitend + 1;

            //thermoelement resistance
            bitend = offset + 12 - 1;
            if (!Double.TryParse(ThermocoupleResistance, out temp)) {throw new Exception();}
            // These bounds must match Decode's ConRelRes call.
            value = Utilities.InvConRelRes(1, 319000, temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //sensor response time
            bitend = offset + 6 - 1;
            if (!Double.TryParse(SensorResponseTime, out temp)) {throw new Exception();}
            value = Utilities.InvConRelRes(0.000001, 7.9, temp);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //calibration date
            bitend = offset + 16 - 1;
            // The 16 bits at 141..156 hold whatever InvReturnDate produces from CalibrationDate.
            value = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //calibration initials
            bitend = offset + 15 - 1;

            // Initials fill bits 157..171.
            value = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //calibration period
            bitend = offset + 12 - 1;
            // TryParse writes straight into value, which is then placed at bits 172..183.
            if (!Int32.TryParse(CalibrationPeriod, out value)) {throw new Exception();}
            Utilities.FillData(bitend, offset, value);
            offset = bitend + 1;

            //measurement location id
            bitend = offset + 11 - 1;
            if (!Int32.TryParse(MeasurementLocationId, out value)) {throw new Exception();}
            Utilities.FillData(bitend, offset, value);

            // Records 194, the index of the last bit written, since the location field covers bits
            // 184..194.
            GlobalData.Bits = bitend;

            return GlobalData.Data;

        }

    }
}
