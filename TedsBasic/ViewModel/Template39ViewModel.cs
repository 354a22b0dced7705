/*
 * Holds the fields of template 39 as bindable properties and converts them to and from a packed
 * bit layout. The constructor copies a Template39 model into the properties, keeping numeric
 * values as text, and SaveToModel parses that text back into a new model. Decode reads a header
 * from fixed bit positions into the parent's BasicTeds, then reads the template fields into this
 * object. Encode writes the same fields, with the same widths and order, into GlobalData and
 * returns its buffer. Both methods walk the layout with a start/stop cursor, so each field's
 * position depends on the width of every field before it.
 */
using Core.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Template 39 model class
    /// </summary>
    public class Template39ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        

    #region Private Data

        /// <summary>
        /// Model given to the constructor and read there by LoadFromModel; SaveToModel builds a new
        /// instance instead of updating this one.
        /// </summary>
        Template39 _model;
        /// <summary>
        /// Shared singleton that converts between manufacturer IDs and the codes packed into the
        /// bits, in both directions.
        /// </summary>
        ManufacturerService _manufacturerService;
        /// <summary>
        /// Owner whose BasicTeds holds the header values (manufacturer, model, version letter and
        /// number, serial) that Decode fills and Encode reads.
        /// </summary>
        MainViewModel _parent;

        int _typeofphysicalmeasurand;
        /// <summary>
        /// Numeric fields are kept as strings and parsed only in SaveToModel and Encode, so a field
        /// that does not parse is stored without complaint until one of those runs.
        /// </summary>
        string _minimumphysicalvalue;
        string _maximumphysicalvalue;
        int _electricalvalueprecision;
        string _minimumelectricaloutput;
        string _maximumelectricaloutput;
        string _sensorinputimpedance;
        string _sensorresponsetime;
        string _excitationlevelnominal;
        string _excitationlevelmin;
        string _excitationlevelmax;
        int _powersupplytype;
        /// <summary>
        /// LoadFromModel does not set this, so it keeps default(DateTime) until Decode or a binding
        /// assigns it.
        /// </summary>
        DateTime _calibrationDate;
        string _calibrationInitials;
        string _calibrationPeriod;
        string _measurementLocationId;
        #endregion
        #region Data Properties

       
        /// <summary>
        /// Each setter stores the value and raises change notification every time, even when the
        /// value is unchanged, so LoadFromModel and Decode notify once for every field they set.
        /// </summary>
        public int TypeOfPhysicalMeasurand
        {
            get {return _typeofphysicalmeasurand;}
            set
            {
                _typeofphysicalmeasurand = value;
                NotifyPropertyChanged("TypeOfPhysicalMeasurand");
            }
        }
        public string MinimumPhysicalValue
        {
            get {return _minimumphysicalvalue;}
            set
            {
                _minimumphysicalvalue = value;
                NotifyPropertyChanged("MinimumPhysicalValue");
            }
        }
        public string MaximumPhysicalValue
        {
            get {return _maximumphysicalvalue;}
            set
            {
                _maximumphysicalvalue = value;
                NotifyPropertyChanged("MaximumPhysicalValue");
            }
        }
        public int ElectricalValuePrecision
        {
            get {return _electricalvalueprecision;}
            set
            {
                _electricalvalueprecision = value;
                NotifyPropertyChanged("ElectricalValuePrecision");
            }
        }
        public string MinimumElectricalOutput
        {
            get {return _minimumelectricaloutput;}
            set
            {
                _minimumelectricaloutput = value;
                NotifyPropertyChanged("MinimumElectricalOutput");
            }
        }
        public string MaximumElectricalOutput
        {
            get {return _maximumelectricaloutput;}
            set
            {
                _maximumelectricaloutput = value;
                NotifyPropertyChanged("MaximumElectricalOutput");
            }
        }
        public string SensorInputImpedance
        {
            get {return _sensorinputimpedance;}
            set
            {
                _sensorinputimpedance = value;
                NotifyPropertyChanged("SensorInputImpedance");
            }
        }
        public string SensorResponseTime
        {
            get {return _sensorresponsetime;}
            set
            {
                _sensorresponsetime = value;
                NotifyPropertyChanged("SensorResponseTime");
            }
        }
        public string ExcitationLevelNominal
        {
            get {return _excitationlevelnominal;}
            set
            {
                _excitationlevelnominal = value;
                NotifyPropertyChanged("ExcitationLevelNominal");
            }
        }
        public string ExcitationLevelMin
        {
            get {return _excitationlevelmin;}
            set
            {
                _excitationlevelmin = value;
                NotifyPropertyChanged("ExcitationLevelMin");
            }
        }
        public string ExcitationLevelMax
        {
            get {return _excitationlevelmax;}
            set
            {
                _excitationlevelmax = value;
                NotifyPropertyChanged("ExcitationLevelMax");
            }
        }
        public int PowerSupplyType
        {
            get {return _powersupplytype;}
            set
            {
                _powersupplytype = value;
                NotifyPropertyChanged("PowerSupplyType");
            }
        }

        public DateTime CalibrationDate
        {
            get { return _calibrationDate;}
            set
            {
                _calibrationDate = value;
                NotifyPropertyChanged("CalibrationDate");
            }
        }

        public string CalibrationInitials
        {
            get { return _calibrationInitials; }
            set
            {
                _calibrationInitials = value;
                NotifyPropertyChanged("CalibrationInitials");
            }
        }

        public string CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set
            {
                _calibrationPeriod = value;
                NotifyPropertyChanged("CalibrationPeriod");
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

        

        #endregion

        #region ModelDataInterfaceMethods
        /// <summary>
        /// Returning null tells WPF's IDataErrorInfo validation that the object as a whole has no
        /// error.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null for every column, so no per-property error is ever shown; bad numeric text
        /// only surfaces as an exception from SaveToModel or Encode.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The model must be non-null, because LoadFromModel reads from it straight away; the
        /// manufacturer service must be obtained before Decode or Encode is called.
        /// </summary>
        public Template39ViewModel(Template39 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;

            LoadFromModel(_model);
        }

        /// <summary>
        /// Float model values become text through the current culture's ToString, which matches the
        /// culture-sensitive float.Parse in SaveToModel when the culture is the same at both
        /// points.
        /// </summary>
        void LoadFromModel(Template39 model)
        {
            TypeOfPhysicalMeasurand = model.TypeOfPhysicalMeasurand;
            MinimumPhysicalValue = model.MinimumPhysicalValue.ToString();
            MaximumPhysicalValue = model.MaximumPhysicalValue.ToString();
            ElectricalValuePrecision = model.ElectricalValuePrecision;
            MinimumElectricalOutput = model.MinimumElectricalOutput.ToString();
            MaximumElectricalOutput = model.MaximumElectricalOutput.ToString();
            SensorInputImpedance = model.SensorInputImpedance.ToString();
            SensorResponseTime = model.SensorResponseTime.ToString();
            ExcitationLevelNominal = model.ExcitationLevelNominal.ToString();
            ExcitationLevelMin = model.ExcitationLevelMin.ToString();
            ExcitationLevelMax = model.ExcitationLevelMax.ToString();
            PowerSupplyType = model.PowerSupplyType;
            // The model carries no calibration period or location ID; seeding "0" keeps
            // int.TryParse in Encode from failing on a null string and throwing.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }

        /// <summary>
        /// float.Parse throws on null or text it cannot read, so one bad field stops the whole
        /// save; the initializer sets no calibration values and no location ID.
        /// </summary>
        public Template39 SaveToModel()
        {
            Template39 model = new Template39()
            {
                TypeOfPhysicalMeasurand = TypeOfPhysicalMeasurand,
                MinimumPhysicalValue = float.Parse(MinimumPhysicalValue),
                MaximumPhysicalValue = float.Parse(MaximumPhysicalValue),
                ElectricalValuePrecision = ElectricalValuePrecision,
                MinimumElectricalOutput = float.Parse(MinimumElectricalOutput),
                MaximumElectricalOutput = float.Parse(MaximumElectricalOutput),
                SensorInputImpedance = float.Parse(SensorInputImpedance),
                SensorResponseTime = float.Parse(SensorResponseTime),
                ExcitationLevelNominal = float.Parse(ExcitationLevelNominal),
                ExcitationLevelMin = float.Parse(ExcitationLevelMin),
                ExcitationLevelMax = float.Parse(ExcitationLevelMax),
                PowerSupplyType = PowerSupplyType,
            };
            return model;
        }

        /// <summary>
        /// Header values go into _parent.BasicTeds and template values into this object's
        /// properties. Each value is read at a cursor that moves forward by that field's width, so
        /// changing one width shifts every field after it.
        /// </summary>
        public void Decode(bool locked=false)
        {
            #region local variables

            Int32 _intData;
            Single _floatData;
            double _doubleData;
            Int32 start = 0;
            Int32 stop = 0;

            #endregion

           
            #region manufacturer_id
            //Decode the Manufacturer_ID
            start = 8;
            // stop = start + width - 1 makes each range inclusive at both ends; here the 14-bit
            // manufacturer code takes bits 8-21.
            stop = start + 14 - 1;
            _intData = Utilities.ComputeValue(stop, start); //This returns a manufacturer code, we need to look up the ID
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(_intData);
            #endregion
            #region model_id
            // 15-bit model number, bits 22-36.
            start = stop + 1;
            stop = start + 15 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.ModelNumber = _intData;
            #endregion
            #region version_letter
            // 5-bit code at bits 37-41, which Utilities.VersionLetter turns into the letter text
            // stored on BasicTeds.
            start = stop + 1;
            stop = start + 5 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            String version_letter = Utilities.VersionLetter(_intData);
            _parent.BasicTeds.VersionLetter = version_letter;
            #endregion
            #region version_no
            // 6-bit version number, bits 42-47.
            start = stop + 1;
            stop = start + 6 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.VersionNumber = _intData;
            #endregion
            #region serial_no
            // 24-bit serial number at bits 48-71; a 24-bit value fits in Int32 as a non-negative
            // number.
            start = stop + 1;
            stop = start + 24 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.SerialNumber = _intData;
            #endregion
            #region checksum
            // Checksum byte, bits 72-79.
            start = stop + 1;
            stop = start + 8 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            #endregion
            #region spare
            // Two reads skip 2 and then 8 more bits, so the template fields begin at bit 90. The
            // encoder writes the 2-bit spare and the template ID there.
            start = stop + 1;
            stop = start + 2 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            start = stop + 1;
            stop = start + 8 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            #endregion


            #region TypeOfPhysicalParamter
            // Template fields start here: 6 bits at 90-95.
            _intData = 0;
            start = stop + 1;
            stop = start + 6 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            TypeOfPhysicalMeasurand = _intData;
            #endregion
            #region MinimumPhysicalValue
            _floatData = 0;
            start = stop + 1;
            stop = start + 32 - 1;
            // 32 bits at 96-127 are read as a Single by ComputeSingle; the maximum follows at
            // 128-159 in the same way.
            _floatData = Utilities.ComputeSingle(stop, start);
            MinimumPhysicalValue = _floatData.ToString();
            #endregion
            #region MaximumPhysicalValue
            _floatData = 0;
            start = stop + 1;
            stop = start + 32 - 1;
            _floatData = Utilities.ComputeSingle(stop, start);
            MaximumPhysicalValue = _floatData.ToString();
            #endregion
            #region ElectricalValuePrecision
            _intData = 0;
            start = stop + 1;
            // A width of 1 makes stop equal start, so this field is the single bit 160.
            stop = start + 1 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            ElectricalValuePrecision = _intData;
            #endregion
            #region MinimumElectricalOutput
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 20 - 1;
            // Raw 20-bit code at 161-180, scaled by ConRes with bounds 0.0 and 1.0; Encode uses
            // InvConRes with the same bounds, so both sides agree on the scale.
            _intData = Utilities.ComputeValue(stop, start);
            _doubleData = Utilities.ConRes(0.0, 1.0, _intData);
            MinimumElectricalOutput = _doubleData.ToString();
            #endregion
            #region MaximumElectricalOutput
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 20 - 1;
            // Bits 181-200, on the same 0.0 to 1.0 scale as the minimum.
            _intData = Utilities.ComputeValue(stop, start);
            _doubleData = Utilities.ConRes(0.0, 1.0, _intData);
            MaximumElectricalOutput = _doubleData.ToString();
            #endregion
            #region SensorInputImpedance
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 12 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            // 12 bits at 201-212, scaled with ConRelRes rather than ConRes, with bounds 1.0 and
            // 1.1e6.
            _doubleData = Utilities.ConRelRes(1.0, 1.1e6, _intData);
            SensorInputImpedance = _doubleData.ToString();
            #endregion
            #region SensorResponseTime
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 6 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            // 6 bits at 213-218; the lower bound 0.001e-3 is the same number that Encode writes as
            // 1.0E-6.
            _doubleData = Utilities.ConRelRes(0.001e-3, 7.9, _intData);
            SensorResponseTime = _doubleData.ToString();
            #endregion
            #region ExcitationLevelNominal
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 9 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            // The three 9-bit excitation fields sit at 219-227, 228-236 and 237-245 and share the
            // bounds 0.1 and 51.1.
            _doubleData = Utilities.ConRes(0.1, 51.1, _intData);
            ExcitationLevelNominal = _doubleData.ToString();
            #endregion
            #region ExcitationLevelMin
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 9 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            _doubleData = Utilities.ConRes(0.1, 51.1, _intData);
            ExcitationLevelMin = _doubleData.ToString();
            #endregion
            #region ExcitationLevelMax
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 9 - 1;
            _intData = Utilities.ComputeValue(stop, start);
            _doubleData = Utilities.ConRes(0.1, 51.1, _intData);
            ExcitationLevelMax = _doubleData.ToString();
            #endregion
            #region PowerSupplyType
            _doubleData = 0;
            _intData = 0;
            start = stop + 1;
            stop = start + 2 - 1;
            // 2 bits at 246-247, stored as a plain int.
            _intData = Utilities.ComputeValue(stop, start);
            PowerSupplyType = _intData;

            #endregion

            #region CalibrationDate
            _intData = 0;
            start = stop + 1;
            stop = start + 16 -1;
            // 16 bits at 248-263, turned into a DateTime by ReturnDate; Encode reverses this with
            // InvReturnDate.
            _intData = Utilities.ComputeValue(stop, start);
            CalibrationDate = Utilities.ReturnDate(_intData);
            #endregion

            #region CalibrationInitials
            _intData = 0;
            start = stop + 1;
            stop = start + 15 - 1;
            // 15 bits at 264-278, turned into initials text by DecodeCalibrationInitials.
            _intData = Utilities.ComputeValue(stop, start);
            CalibrationInitials = Utilities.DecodeCalibrationInitials(_intData);

            #endregion

            #region CalibrationPeriod
            _intData = 0;
            start = stop + 1;
            stop = start + 12 - 1;
            // 12 bits at 279-290, kept as decimal text so that int.TryParse in Encode can read it
            // back.
            _intData = Utilities.ComputeValue(stop, start);
            CalibrationPeriod = _intData.ToString();
            #endregion

            #region MeasurementLocationIdenifier
            _intData = 0;
            start = stop + 1;
            stop = start + 11 -1;
            // Last field: 11 bits at 291-301.
            _intData = Utilities.ComputeValue(stop, start);
            MeasurementLocationId = _intData.ToString();
            #endregion
        }

        /// <summary>
        /// Writes the header and template fields into GlobalData and returns its buffer. Fields are
        /// packed contiguously in the same order as Decode, here from bit 0, one byte before Decode
        /// reads it: manufacturer 0-13, model 14-28, letter 29-33, version 34-39, serial 40-63 and
        /// checksum byte 64-71. Any field whose text does not parse throws a plain Exception,
        /// leaving the fields before it already written.
        /// </summary>
        public byte[] Encode()
        {
            #region local variables
            Int32 _intData = 0;
            double _doubleData = 0;
            int start = 0;
            int stop = 0;

            #endregion
            #region GlobalDataBits
            start = 0;
            stop = start + 14 - 1;
            // The manufacturer ID on BasicTeds is turned back into its code by the shared service
            // before it is packed.
            _intData = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region ModelID
            start = stop + 1;
            stop = start + 15 - 1;
            _intData = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region VersionLetter
            start = stop + 1;
            stop = start + 5 - 1;
            // The letter text goes back to its 5-bit code through EncodeVersionLetter, the reverse
            // of Decode's VersionLetter call.
            _intData = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region VersionNo
            start = stop + 1;
            stop = start + 6 - 1;
            _intData = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region SerialNo
            start = stop + 1;
            stop = start + 24 - 1;
            _intData = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region ChecksumStart
            start = stop + 1;
            stop = start + 8 - 1;
            _intData = 0x50; //80 
            // Records the checksum byte's bounds, 71 and 64, in the same high-then-low order that
            // FillData takes, before the byte itself is written.
            GlobalData.ChecksumStart = stop;
            GlobalData.ChecksumStop = start;
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region Spare
            start = stop + 1;
            stop = start + 2 - 1;
            _intData = 0x0;
            // 2-bit spare at 72-73, written as zero.
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region TemplateID
            start = stop + 1;
            stop = start + 8 - 1;
            // Template ID 39 in bits 74-81, the byte that Decode reads just before its template
            // fields.
            _intData = 39;
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region TypeOfPhysicalMeasurand
            start = stop + 1;
            stop = start + 6 - 1;
            // The int property goes straight to FillData; 6 bits at 82-87.
            Utilities.FillData(stop, start, TypeOfPhysicalMeasurand);
            #endregion
            #region MinimumPhysicalValue
            start = stop + 1;
            stop = start + 32 - 1;
            float minimumPhysicalValue = 0;
            // If parsing fails, the method throws; otherwise the float is packed as 32 bits at
            // 88-119, with the maximum at 120-151.
            if (!float.TryParse(MinimumPhysicalValue, out minimumPhysicalValue))

                throw new Exception();
            Utilities.FillData(stop, start, minimumPhysicalValue);
            #endregion
            #region MaximumPhysicalValue
            start = stop + 1;
            stop = start + 32 - 1;
            float maximumPhysicalValue = 0;
            if (!float.TryParse(MaximumPhysicalValue, out maximumPhysicalValue))
                throw new Exception();
            Utilities.FillData(stop, start, maximumPhysicalValue);
            #endregion
            #region ElectricalValuePrecision
            start = stop + 1;
            stop = start + 1 - 1;
            // A width of 1 makes stop equal start: the single bit 152.
            Utilities.FillData(stop, start, ElectricalValuePrecision);
            #endregion
            #region MinimumElectricalOutput
            start = stop + 1;
            stop = start + 20 - 1;
            // The text is parsed as a double and mapped to a 20-bit code by InvConRes over 0.0 to
            // 1.0, at bits 153-172; the maximum follows at 173-192.
            if (!double.TryParse(MinimumElectricalOutput, out _doubleData))
                throw new Exception();
            _intData = Utilities.InvConRes(0.0, 1.0, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region MaximumElectricalOutput
            start = stop + 1;
            stop = start + 20 - 1;
            if (!double.TryParse(MaximumElectricalOutput, out _doubleData))
                throw new Exception();
            _intData = Utilities.InvConRes(0.0, 1.0, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region SensorInputImpedance
            start = stop + 1;
            stop = start + 12 - 1;
            if (!double.TryParse(SensorInputImpedance, out _doubleData))
                throw new Exception();
            // InvConRelRes matches Decode's ConRelRes; 12 bits at 193-204.
            _intData = Utilities.InvConRelRes(1.0, 1.1e6, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region SensorResponseTime
            start = stop + 1;
            stop = start + 6 - 1;
            if (!double.TryParse(SensorResponseTime, out _doubleData))
                throw new Exception();
            // 1.0E-6 equals Decode's lower bound of 0.001e-3; 6 bits at 205-210.
            _intData = Utilities.InvConRelRes(1.0E-6, 7.9, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region ExcitationLevelNominal
            start = stop + 1;
            stop = start + 9 - 1;
            if (!double.TryParse(ExcitationLevelNominal, out _doubleData))
                throw new Exception();
            // Excitation fields at 211-219, 220-228 and 229-237, each 9 bits with the bounds 0.1
            // and 51.1.
            _intData = Utilities.InvConRes(0.1, 51.1, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region ExcitationLevelMin
            start = stop + 1;
            stop = start + 9 - 1;
            if (!double.TryParse(ExcitationLevelMin, out _doubleData))
                throw new Exception();
            _intData = Utilities.InvConRes(0.1, 51.1, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region ExcitationLevelMax
            start = stop + 1;
            stop = start + 9 - 1;
            if (!double.TryParse(ExcitationLevelMax, out _doubleData))
                throw new Exception();
            _intData = Utilities.InvConRes(0.1, 51.1, _doubleData);
            Utilities.FillData(stop, start, _intData);
            #endregion
            #region PowerSupplyType
            start = stop + 1;
            stop = start + 2 - 1;
            // 2 bits at 238-239.
            Utilities.FillData(stop, start, PowerSupplyType);

            #endregion


            #region CalibrationDate
            start = stop + 1;
            stop = start + 16 - 1;
            // 16 bits at 240-255, produced by InvReturnDate from the DateTime.
            _intData = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(stop, start, _intData);
            #endregion

            #region CalibrationInitials
            start = stop + 1;
            stop = start + 15 - 1;
            // 15 bits at 256-270 from EncodeCalibrationInitials.
            _intData = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(stop, start, _intData);
            #endregion

            #region CalibrationPeriod
            start = stop + 1;
            stop = start + 12 - 1;
            // Null or non-integer text throws here; 12 bits at 271-282.
            if (!int.TryParse(CalibrationPeriod, out _intData))
                throw new Exception();
            Utilities.FillData(stop, start, _intData);
            #endregion

            #region MeasurementLocationIdenifier
            start = stop + 1;
            stop = start + 11 - 1;
            // 11 bits at 283-293.
            if (!int.TryParse(MeasurementLocationId, out _intData))
                throw new Exception();
            Utilities.FillData(stop, start, _intData);

            #endregion



            // stop is the inclusive index of the last bit written, so Bits becomes 293 here.
            GlobalData.Bits = stop; //we have filled out, so set the total bits we have filled

            return GlobalData.Data;
        }

        #endregion
    }
}
