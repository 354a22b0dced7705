/*
 * Keeps the editable fields of template 30 for a form and moves them between three forms: a
 * Template30 model object, text and integer properties bound to the view, and a packed bit stream
 * in GlobalData. The constructor fills the pick lists and loads the properties from the model.
 * Decode later overwrites them from a stream that was read back, and Encode writes them into
 * GlobalData.Data in the same field order and widths. The header fields (manufacturer, model,
 * version letter and number, serial) live in the parent's BasicTeds, which Decode writes and
 * Encode reads. Numbers are held as text, so they are parsed on the way out, and SaveToModel and
 * Encode both throw when a field is not a number.
 */
using System;
using System.Collections.ObjectModel;
using Core.Common;
using Core.Model;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Error and the indexer both return an empty string, which data binding reads as no error, so
    /// the form never flags a field. Bad input only surfaces when Encode or SaveToModel parses it.
    /// </summary>
    public class Template30ViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo, ITemplateViewModel
    {
        /// <summary>
        /// Read only by the constructor to fill the properties. Later edits are never written back
        /// into it, because SaveToModel builds a new instance instead.
        /// </summary>
        private Template30 _model;
        /// <summary>
        /// Taken from ManufacturerService.Instance and used in both directions:
        /// ManufacturerCodeToId in Decode and EncodeManufacturer in Encode.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// Owner whose BasicTeds holds the header fields. Decode and Encode both dereference it, so
        /// it must be set before either is called.
        /// </summary>
        private MainViewModel _parent;
        /// <summary>
        /// Raw 6-bit code from the stream, so the field has room for 0 to 63 only. Encode writes it
        /// unchanged.
        /// </summary>
        private int _physicalmeasurand;
        /// <summary>
        /// Numeric values are kept as text so the form can hold whatever the user typed. They are
        /// parsed again with the current culture when the model or stream is written.
        /// </summary>
        private string _minimumphysicalvalue;
        private string _maximumphysicalvalue;
        /// <summary>
        /// Occupies a 2-bit field (0 to 3) and is written unchanged. The Precision list offers two
        /// labels for it.
        /// </summary>
        private int _electricalvalueprecision;
        /// <summary>
        /// Holds the 11-bit form of the voltage range. Decode fills it through ConRes and Encode
        /// maps it back through InvConRes, both with the bounds -20.5 and 20.4.
        /// </summary>
        private string _minimumvoltageoutput11;
        private string _maximumvoltageoutput11;
        /// <summary>
        /// Holds the 32-bit form of the voltage range, which sits in the stream as a float rather
        /// than as an integer code.
        /// </summary>
        private string _minimumvoltageoutput32;
        private string _maximumvoltageoutput32;
        /// <summary>
        /// Stored in a 1-bit field, so only 0 or 1 fits, which matches the two entries of
        /// AcdcCollection.
        /// </summary>
        private int _acdc;
        /// <summary>
        /// Mapped through ConRelRes and InvConRelRes with the bounds 1 and 1100000 into a 12-bit
        /// code.
        /// </summary>
        private string _sensoroutputimpendance;
        /// <summary>
        /// Stored as a 6-bit code, mapped with the bounds 0.000001 and 7.9.
        /// </summary>
        private string _responsetime;
        /// <summary>
        /// Stored in a 1-bit field (0 or 1), matching the two entries of
        /// PowerRequirementCollection.
        /// </summary>
        private int _powerrequirements;
        /// <summary>
        /// All three supply levels share one 9-bit mapping with the bounds 0.1 and 51.1.
        /// </summary>
        private string _powersupplylevelnominal;
        private string _powersupplylevelmin;
        private string _powersupplylevelmax;
        /// <summary>
        /// Stored in a 2-bit field (0 to 3) and written unchanged.
        /// </summary>
        private int _powerSupplyType;
        /// <summary>
        /// Stored as a 6-bit code through ConRes and InvConRes with the bounds 0.000001 and 0.13.
        /// </summary>
        private string _maxCurrentAtNomPower;
        /// <summary>
        /// Set only by Decode. Until then it keeps default(DateTime), and Encode still passes it to
        /// InvReturnDate.
        /// </summary>
        private DateTime _calibrationDate;
        /// <summary>
        /// Set only by Decode. LoadFromModel leaves it at null.
        /// </summary>
        private string _calibrationInitials;
        /// <summary>
        /// Holds the text of a whole number. LoadFromModel sets it to "0", and Encode parses it
        /// with int.TryParse into a 12-bit field.
        /// </summary>
        private string _calibrationPeriod;
        /// <summary>
        /// Works like the period, but its field is 11 bits wide.
        /// </summary>
        private string _measurementLocationId;

        public int PhysicalMeasurand
        {
            get
            {
                return _physicalmeasurand;
            }
            set
            {
                _physicalmeasurand = value;
                // Each setter raises PropertyChanged with a literal name. That name must match the
                // property name exactly, or the bound control will not refresh.
                NotifyPropertyChanged("PhysicalMeasurand");
            }
        }

        public string MinimumPhysicalValue
        {
            get
            {
                return _minimumphysicalvalue;
            }
            set
            {
                _minimumphysicalvalue = value;
                NotifyPropertyChanged("MinimumPhysicalValue");
            }
        }

        public string MaximumPhysicalValue
        {
            get
            {
                return _maximumphysicalvalue;
            }
            set
            {
                _maximumphysicalvalue = value;
                NotifyPropertyChanged("MaximumPhysicalValue");
            }
        }

        public int ElectricalValuePrecision
        {
            get
            {
                return _electricalvalueprecision;
            }
            set
            {
                _electricalvalueprecision = value;
                NotifyPropertyChanged("ElectricalValuePrecision");
            }
        }

        public string MinimumVoltageOutput11
        {
            get
            {
                return _minimumvoltageoutput11;
            }
            set
            {
                _minimumvoltageoutput11 = value;
                NotifyPropertyChanged("MinimumVoltageOutput11");
            }
        }

        public string MaximumVoltageOutput11
        {
            get
            {
                return _maximumvoltageoutput11;
            }
            set
            {
                _maximumvoltageoutput11 = value;
                NotifyPropertyChanged("MaximumVoltageOutput11");
            }
        }

        public string MinimumVoltageOutput32
        {
            get
            {
                return _minimumvoltageoutput32;
            }
            set
            {
                _minimumvoltageoutput32 = value;
                NotifyPropertyChanged("MinimumVoltageOutput32");
            }
        }

        public string MaximumVoltageOutput32
        {
            get
            {
                return _maximumvoltageoutput32;
            }
            set
            {
                _maximumvoltageoutput32 = value;
                NotifyPropertyChanged("MaximumVoltageOutput32");
            }
        }

        public int Acdc
        {
            get
            {
                return _acdc;
            }
            set
            {
                _acdc = value;
                NotifyPropertyChanged("Acdc");
            }
        }

        public string SensorOutputImpendance
        {
            get
            {
                return _sensoroutputimpendance;
            }
            set
            {
                _sensoroutputimpendance = value;
                NotifyPropertyChanged("SensorOutputImpendance");
            }
        }

        public string ResponseTime
        {
            get
            {
                return _responsetime;
            }
            set
            {
                _responsetime = value;
                NotifyPropertyChanged("ResponseTime");
            }
        }

        public int PowerRequirements
        {
            get
            {
                return _powerrequirements;
            }
            set
            {
                _powerrequirements = value;
                NotifyPropertyChanged("PowerRequirements");
            }
        }

        public string PowerSupplyLevelNominal
        {
            get
            {
                return _powersupplylevelnominal;
            }
            set
            {
                _powersupplylevelnominal = value;
                NotifyPropertyChanged("PowerSupplyLevelNominal");
            }
        }

        public string PowerSupplyLevelMin
        {
            get
            {
                return _powersupplylevelmin;
            }
            set
            {
                _powersupplylevelmin = value;
                NotifyPropertyChanged("PowerSupplyLevelMin");
            }
        }

        public string PowerSupplyLevelMax
        {
            get
            {
                return _powersupplylevelmax;
            }
            set
            {
                _powersupplylevelmax = value;
                NotifyPropertyChanged("PowerSupplyLevelMax");
            }
        }

        public int PowerSupplyType
        {
            get
            {
                return _powerSupplyType;
            }
            set
            {
                _powerSupplyType = value;
                NotifyPropertyChanged("PowerSupplyType");
            }
        }

        public string MaxCurrentAtNomPower
        {
            get
            {
                return _maxCurrentAtNomPower;
            }
            set
            {
                _maxCurrentAtNomPower = value;
                NotifyPropertyChanged("MaxCurrentAtNomPower");
            }
        }

        public DateTime CalibrationDate
        {
            get
            {
                return _calibrationDate;
            }
            set
            {
                _calibrationDate = value;
                NotifyPropertyChanged("CalibrationDate");
            }
        }

        public string CalibrationInitials
        {
            get
            {
                return _calibrationInitials;
            }
            set
            {
                _calibrationInitials = value;
                NotifyPropertyChanged("CalibrationInitials");
            }
        }

        public string CalibrationPeriod
        {
            get
            {
                return _calibrationPeriod;
            }
            set
            {
                _calibrationPeriod = value;
                NotifyPropertyChanged("CalibrationPeriod");
            }
        }

        public string MeasurementLocationId
        {
            get
            {
                return _measurementLocationId;
            }
            set
            {
                _measurementLocationId = value;
                NotifyPropertyChanged("MeasurementLocationId");
            }
        }

        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Filled once by the constructor. The setter is private, so the list object is fixed after
        /// construction.
        /// </summary>
        public ObservableCollection<string> Precision { get; private set; }

        /// <summary>
        /// Holds 46 labels that are only shown. Nothing in this class maps them to or from
        /// PhysicalMeasurand.
        /// </summary>
        public ObservableCollection<string> UnitsCollection { get; private set; }

        public ObservableCollection<string> AcdcCollection { get; private set; }

        public ObservableCollection<string> PowerRequirementCollection { get; private set; }

        public string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// model must not be null, because LoadFromModel reads every field from it. parent is only
        /// stored here and is first used by Decode or Encode.
        /// </summary>
        public Template30ViewModel(Template30 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;

            UnitsCollection = new ObservableCollection<string>()
            {
                "K",
                "C",
                "strain",
                "microstrain",
                "N",
                "lb",
                "kgf",
                "m/s^2",
                "ga",
                "Nm/radian",
                "Nm",
                "oz-in",
                "Pa",
                "psi",
                "Kg",
                "G",
                "m",
                "mm",
                "in",
                "m/",
                "mph",
                "fps",
                "radians",
                "degrees",
                "radian/s",
                "rpm",
                "Hz",
                "g/l",
                "kg/m^3",
                "mole/m^3",
                "mole/l",
                "m^3/m^3",
                "l/l",
                "kg/s",
                "m^3/s",
                "m^3/hr",
                "gpm",
                "cfm",
                "l/min",
                "RH",
                "%",
                "Volts",
                "Volts rms",
                "Amperes",
                "Amperes rms",
                "Watts"
            };

            Precision = new ObservableCollection<string>() { "11 bits", "32 bits" };
            AcdcCollection = new ObservableCollection<string>() { "DC", "AC" };
            PowerRequirementCollection = new ObservableCollection<string>() { "0 None", "1 Specify Supply" };

            // Runs last so the properties start from the model's values. Each assignment raises
            // PropertyChanged.
            LoadFromModel(_model);
        }

        /// <summary>
        /// Turns each float into text with ToString in the current culture, so SaveToModel and
        /// Encode can parse it back. Calibration date and initials are not touched here.
        /// </summary>
        private void LoadFromModel(Template30 model)
        {
            PhysicalMeasurand = model.PhysicalMeasurand;
            MinimumPhysicalValue = model.MinimumPhysicalValue.ToString();
            MaximumPhysicalValue = model.MaximumPhysicalValue.ToString();
            ElectricalValuePrecision = model.ElectricalValuePrecision;
            MinimumVoltageOutput11 = model.MinimumVoltageOutput11.ToString();
            MaximumVoltageOutput11 = model.MaximumVoltageOutput11.ToString();
            MinimumVoltageOutput32 = model.MinimumVoltageOutput32.ToString();
            MaximumVoltageOutput32 = model.MaximumVoltageOutput32.ToString();
            Acdc = model.Acdc;
            SensorOutputImpendance = model.SensorOutputImpendance.ToString();
            ResponseTime = model.ResponseTime.ToString();
            PowerRequirements = model.PowerRequirements;
            PowerSupplyLevelNominal = model.PowerSupplyLevelNominal.ToString();
            PowerSupplyLevelMin = model.PowerSupplyLevelMin.ToString();
            PowerSupplyLevelMax = model.PowerSupplyLevelMax.ToString();
            PowerSupplyType = model.PowerSupplyType;
            MaxCurrentAtNomPower = model.MaxCurrentAtNomPower.ToString();
            // Period and location id are set to "0" rather than read from the model. This lets
            // their int.TryParse in Encode succeed even before any Decode.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }

        /// <summary>
        /// Builds a fresh Template30 instead of updating the stored model. float.Parse throws
        /// FormatException on text that is not a number, so one bad field aborts the whole save.
        /// Calibration date, initials, period and location are not carried over.
        /// </summary>
        public Template30 SaveToModel()
        {
            return new Template30()
            {
                PhysicalMeasurand = this.PhysicalMeasurand,
                MinimumPhysicalValue = float.Parse(MinimumPhysicalValue),
                MaximumPhysicalValue = float.Parse(MaximumPhysicalValue),
                ElectricalValuePrecision = this.ElectricalValuePrecision,
                MinimumVoltageOutput11 = float.Parse(MinimumVoltageOutput11),
                MaximumVoltageOutput11 = float.Parse(MaximumVoltageOutput11),
                MinimumVoltageOutput32 = float.Parse(MinimumVoltageOutput32),
                MaximumVoltageOutput32 = float.Parse(MaximumVoltageOutput32),
                Acdc = this.Acdc,
                SensorOutputImpendance = float.Parse(SensorOutputImpendance),
                ResponseTime = float.Parse(ResponseTime),
                PowerRequirements = this.PowerRequirements,
                PowerSupplyLevelNominal = float.Parse(PowerSupplyLevelNominal),
                PowerSupplyLevelMin = float.Parse(PowerSupplyLevelMin),
                PowerSupplyLevelMax = float.Parse(PowerSupplyLevelMax),
                PowerSupplyType = this.PowerSupplyType,
                MaxCurrentAtNomPower = float.Parse(MaxCurrentAtNomPower)
            };
        }

        /// <summary>
        /// Reads the stream field by field through Utilities.ComputeValue(end, start), with both
        /// bounds inclusive. Each step sets start to the previous end plus one and end to start
        /// plus width minus one. Starting at bit 8, the manufacturer code spans 8-21, the model
        /// 22-36 and the serial 48-71, and the last field ends at bit 356. Values go through the
        /// property setters, so each one raises PropertyChanged.
        /// </summary>
        public void Decode(bool locked = false)
        {
            Int32 i;
            Int32 _bits = 0;
            Int32 _tempbits = 0;

            _tempbits = 8;
            _bits = (_tempbits + 14) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            // Header fields go to the parent's shared BasicTeds, not to this view model.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(i);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 15) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            _parent.BasicTeds.ModelNumber = i;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 5) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            var verletter = Utilities.VersionLetter(i);
            _parent.BasicTeds.VersionLetter = verletter;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            _parent.BasicTeds.VersionNumber = i;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 24) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            _parent.BasicTeds.SerialNumber = i;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 8) - 1;
            // This and the next two reads cover bits 72-79, 80-81 and 82-89. They hold the
            // constant 80, the zero field and template id 30 that Encode writes, and Decode stores
            // each in i and discards it without checking it.
            i = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 8) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            // Bits 90-95.
            PhysicalMeasurand = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            // The 32-bit fields are read as floats through ComputeSingle instead of as integer
            // codes.
            MinimumPhysicalValue = (Utilities.ComputeSingle(_bits, _tempbits)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            MaximumPhysicalValue = (Utilities.ComputeSingle(_bits, _tempbits)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            ElectricalValuePrecision = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            // The raw 11-bit integer goes through ConRes with the same bounds that Encode gives
            // InvConRes. Each pair must stay identical for a value to survive a decode and encode.
            MinimumVoltageOutput11 = (Utilities.ConRes(-20.5, 20.4, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            MaximumVoltageOutput11 = (Utilities.ConRes(-20.5, 20.4, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            MinimumVoltageOutput32 = (Utilities.ComputeSingle(_bits, _tempbits)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            MaximumVoltageOutput32 = (Utilities.ComputeSingle(_bits, _tempbits)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 1) - 1;
            Acdc = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 12) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            // Impedance and response time use ConRelRes, the counterpart of InvConRelRes in
            // Encode, each with its own bounds.
            SensorOutputImpendance = (Utilities.ConRelRes(1, 1100000, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            ResponseTime = (Utilities.ConRelRes(0.000001, 7.9, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 1) - 1;
            PowerRequirements = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            PowerSupplyLevelNominal = (Utilities.ConRes(0.1, 51.1, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            PowerSupplyLevelMin = (Utilities.ConRes(0.1, 51.1, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            PowerSupplyLevelMax = (Utilities.ConRes(0.1, 51.1, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            PowerSupplyType = Utilities.ComputeValue(_bits, _tempbits);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            MaxCurrentAtNomPower = (Utilities.ConRes(0.000001, 0.13, i)).ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 16) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            // Bits 303-318 hold the date code, which ReturnDate turns into a DateTime.
            var date = Utilities.ReturnDate(i);
            CalibrationDate = date;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 15) - 1;
            string d;
            i = Utilities.ComputeValue(_bits, _tempbits);
            d = Utilities.DecodeCalibrationInitials(i);
            CalibrationInitials = d;
            _tempbits = _bits + 1;
            _bits = (_tempbits + 12) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            // Period and location are shown as plain integers. Location occupies bits 346-356.
            CalibrationPeriod = i.ToString();
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            i = Utilities.ComputeValue(_bits, _tempbits);
            MeasurementLocationId = i.ToString();
        }

        /// <summary>
        /// Writes the form fields into the shared packed data using the same widths and order as
        /// Decode. Here the first field starts at bit 0, one byte before Decode reads it, as the
        /// reader returns the memory after its operation code: manufacturer 0-13, model 14-28,
        /// version letter 29-33, version number 34-39, serial 40-63. Any text field that fails to
        /// parse throws a plain Exception, and fields written before it stay changed.
        /// </summary>
        public byte[] Encode()
        {
            Int32 _tempbits = 0;
            Int32 value = 0;
            double temp = 0;

            _tempbits = 0;
            var _bits = (_tempbits + 14) - 1;
            // EncodeManufacturer turns the id in BasicTeds back into the code that Decode hands to
            // ManufacturerCodeToId.
            value = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 15) - 1;
            value = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 5) - 1;
            value = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            value = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 24) - 1;
            value = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 8) - 1;
            // The 8-bit field at 64-71 is written with the constant 80. Its end and start bits
            // are recorded as the checksum bounds, end first.
            value = 80;
            GlobalData.ChecksumStart = _bits;
            GlobalData.ChecksumStop = _tempbits;
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            // The 2-bit field after it, bits 72-73, is always written as zero.
            value = 0;
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 8) - 1;
            // Template ID.
            value = 30;
            // The template id occupies bits 74-81, the same byte that Decode reads at 82-89.
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            // PhysicalMeasurand occupies bits 82-87 and is written as is.
            Utilities.FillData(_bits, _tempbits, PhysicalMeasurand);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            float minimumPhysicalValue;
            // float.TryParse uses the current culture, the same one in which Decode and
            // LoadFromModel format the value, so text the form shows parses back.
            if (!float.TryParse(MinimumPhysicalValue, out minimumPhysicalValue))
            {
                throw new Exception();
            }
            // The parsed float is passed straight to FillData for bits 88-119, with no integer
            // mapping.
            Utilities.FillData(_bits, _tempbits, minimumPhysicalValue); 
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            float maximumPhysicalValue;
            if (!float.TryParse(MaximumPhysicalValue, out maximumPhysicalValue))
            {
                throw new Exception();
            }
            Utilities.FillData(_bits, _tempbits, maximumPhysicalValue);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            Utilities.FillData(_bits, _tempbits, ElectricalValuePrecision);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            if (!double.TryParse(MinimumVoltageOutput11, out temp))
            {
                throw new Exception();
            }
            // InvConRes maps the voltage into the 11-bit code with the bounds -20.5 and 20.4,
            // reversing ConRes in Decode.
            value = Utilities.InvConRes(-20.5, 20.4, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            if (!double.TryParse(MaximumVoltageOutput11, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(-20.5, 20.4, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            float minimumVoltageOutput32;
            if (!float.TryParse(MinimumVoltageOutput32, out minimumVoltageOutput32))
            {
                throw new Exception();
            }
            Utilities.FillData(_bits, _tempbits, minimumVoltageOutput32);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 32) - 1;
            float maximumVoltageOutput32;
            if (!float.TryParse(MaximumVoltageOutput32, out maximumVoltageOutput32))
            {
                throw new Exception();
            }
            Utilities.FillData(_bits, _tempbits, maximumVoltageOutput32);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 1) - 1;
            // Acdc occupies bit 240 alone, so start and end are equal for a 1-bit field.
            Utilities.FillData(_bits, _tempbits, Acdc);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 12) - 1;
            if (!double.TryParse(SensorOutputImpendance, out temp))
            {
                throw new Exception();
            }
            // InvConRelRes with the bounds 1 and 1100000 produces the 12-bit code for bits
            // 241-252.
            value = Utilities.InvConRelRes(1, 1100000, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            if (!double.TryParse(ResponseTime, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRelRes(0.000001, 7.9, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 1) - 1;
            Utilities.FillData(_bits, _tempbits, PowerRequirements);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            if (!double.TryParse(PowerSupplyLevelNominal, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 51.1, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            if (!double.TryParse(PowerSupplyLevelMin, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 51.1, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 9) - 1;
            if (!double.TryParse(PowerSupplyLevelMax, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.1, 51.1, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 2) - 1;
            Utilities.FillData(_bits, _tempbits, PowerSupplyType);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 6) - 1;
            if (!double.TryParse(MaxCurrentAtNomPower, out temp))
            {
                throw new Exception();
            }
            value = Utilities.InvConRes(0.000001, 0.13, temp);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 16) - 1;
            // InvReturnDate reverses ReturnDate in Decode. Its 16-bit code goes to bits 295-310.
            value = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 15) - 1;
            value = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(_bits, _tempbits, value);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 12) - 1;
            int calibrationPeriod;
            // This uses int.TryParse, not float, so text such as "1.5" throws here even though it
            // is a number.
            if (!int.TryParse(CalibrationPeriod, out calibrationPeriod))
            {
                throw new Exception();
            }
            Utilities.FillData(_bits, _tempbits, calibrationPeriod);
            _tempbits = _bits + 1;
            _bits = (_tempbits + 11) - 1;
            int measurementLocationId;
            if (!int.TryParse(MeasurementLocationId, out measurementLocationId))
            {
                throw new Exception();
            }
            Utilities.FillData(_bits, _tempbits, measurementLocationId);
            // Records the index of the last bit written, 348, not a count of bits (which would be
            // 349).
            GlobalData.Bits = _bits;
            // The result is read from GlobalData.Data after every field is written. Encode does
            // not build an array of its own.
            return GlobalData.Data;
        }
    }
}
