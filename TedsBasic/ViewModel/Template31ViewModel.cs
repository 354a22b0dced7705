/*
 * Edits one TEDS template record in two directions. LoadFromModel copies a Template31 into
 * bindable properties, turning numbers into text, and SaveToModel parses that text back into a new
 * Template31. Decode walks a fixed bit layout field by field through Utilities: it writes the
 * first block into the parent's BasicTeds and the rest into this object's properties. Encode walks
 * the same layout eight bits earlier, reading BasicTeds and these properties and filling
 * GlobalData. Each field starts at the previous field's end plus one, so a change to any width or
 * to the order must be made in both methods.
 */
using System;
using System.ComponentModel;
using Core.Services;
using Core.Common;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Besides the template fields, it carries calibration date, initials, period and a measurement
    /// location id. These exist only here and in the bit layout; Decode and Encode move them, and
    /// LoadFromModel and SaveToModel don't take them from or give them to the model.
    /// </summary>
    public class Template31ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Fields

        /// <summary>
        /// Read only by the constructor's LoadFromModel call; SaveToModel builds a new Template31
        /// rather than updating this one.
        /// </summary>
        private Template31 _model;
        /// <summary>
        /// Converts between the 14-bit manufacturer code in the bit layout and the id kept on
        /// BasicTeds: ManufacturerCodeToId in Decode and EncodeManufacturer in Encode.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// Decode writes and Encode reads the Basic TEDS fields through _parent.BasicTeds, so it
        /// must be non-null with BasicTeds set before either is called.
        /// </summary>
        private MainViewModel _parent;

        #endregion

        #region Properties

        private int _unit;

        /// <summary>
        /// Occupies a 6-bit field, so values 0–63 fit.
        /// </summary>
        public int Unit
        {
            get { return _unit; }
            set { _unit = value; NotifyPropertyChanged("Unit"); }
        }

        /// <summary>
        /// Numeric values are held as text and parsed only in SaveToModel (float.Parse) and Encode
        /// (TryParse), both using the current culture. Text that does not parse throws at that
        /// point, not when it is typed.
        /// </summary>
        private string _minimumphysicalvalue;

        public string MinimumPhysicalValue
        {
            get { return _minimumphysicalvalue; }
            set { _minimumphysicalvalue = value; NotifyPropertyChanged("MinimumPhysicalValue"); }
        }

        private string _maximumphysicalvalue;

        public string MaximumPhysicalValue
        {
            get { return _maximumphysicalvalue; }
            set { _maximumphysicalvalue = value; NotifyPropertyChanged("MaximumPhysicalValue"); }
        }

        /// <summary>
        /// Stored in a single bit (endBit equals startBit), so only 0 or 1 fit.
        /// </summary>
        private int _fullscaleelectricalvalue;

        public int FullScaleElectricalValue
        {
            get { return _fullscaleelectricalvalue; }
            set { _fullscaleelectricalvalue = value; NotifyPropertyChanged("FullScaleElectricalValue"); }
        }

        private string _minimumcurrentoutput;

        public string MinimumCurrentOutput
        {
            get { return _minimumcurrentoutput; }
            set { _minimumcurrentoutput = value; NotifyPropertyChanged("MinimumCurrentOutput"); }
        }

        private string _maximumcurrentoutput;

        public string MaximumCurrentOutput
        {
            get { return _maximumcurrentoutput; }
            set { _maximumcurrentoutput = value; NotifyPropertyChanged("MaximumCurrentOutput"); }
        }

        private string _responsetime;

        /// <summary>
        /// Holds the text of a double; Encode turns it into a 6-bit code with InvConRelRes.
        /// </summary>
        public string ResponseTime
        {
            get { return _responsetime; }
            set { _responsetime = value; NotifyPropertyChanged("ResponseTime"); }
        }

        private int _looppowered;

        /// <summary>
        /// Single-bit field: 0 or 1.
        /// </summary>
        public int LoopPowered
        {
            get { return _looppowered; }
            set { _looppowered = value; NotifyPropertyChanged("LoopPowered"); }
        }

        private string _minimumcompliance;

        /// <summary>
        /// Like the other compliance and power-supply levels, it maps to a 9-bit code (0–511)
        /// through ConRes and InvConRes with the constants 0.1 and 51.1.
        /// </summary>
        public string MinimumCompliance
        {
            get { return _minimumcompliance; }
            set { _minimumcompliance = value; NotifyPropertyChanged("MinimumCompliance"); }
        }

        private string _maximumcompliance;

        public string MaximumCompliance
        {
            get { return _maximumcompliance; }
            set { _maximumcompliance = value; NotifyPropertyChanged("MaximumCompliance"); }
        }

        private string _powersupplylevelnominal;

        public string PowerSupplyLevelNominal
        {
            get { return _powersupplylevelnominal; }
            set { _powersupplylevelnominal = value; NotifyPropertyChanged("PowerSupplyLevelNominal"); }
        }

        private string _powersupplylevelmin;

        public string PowerSupplyLevelMin
        {
            get { return _powersupplylevelmin; }
            set { _powersupplylevelmin = value; NotifyPropertyChanged("PowerSupplyLevelMin"); }
        }

        private string _powersupplylevelmax;

        public string PowerSupplyLevelMax
        {
            get { return _powersupplylevelmax; }
            set { _powersupplylevelmax = value; NotifyPropertyChanged("PowerSupplyLevelMax"); }
        }

        private int _powersupplytype;

        /// <summary>
        /// Single-bit field: 0 or 1.
        /// </summary>
        public int PowerSupplyType
        {
            get { return _powersupplytype; }
            set { _powersupplytype = value; NotifyPropertyChanged("PowerSupplyType"); }
        }

        private string _maxcurrent;

        /// <summary>
        /// Maps to a 6-bit code through ConRelRes and InvConRelRes with the constants 0.000001 and
        /// 2.
        /// </summary>
        public string MaxCurrent
        {
            get { return _maxcurrent; }
            set { _maxcurrent = value; NotifyPropertyChanged("MaxCurrent"); }
        }

        #endregion
		

		#region Private Fields
    /// <summary>
    /// Set only by Decode. Until then _calibrationDate is default(DateTime) and
    /// _calibrationInitials is null.
    /// </summary>
    System.DateTime _calibrationDate;
    string _calibrationInitials;
    /// <summary>
    /// Period and location id are text that Encode parses with Int32.TryParse into a 12-bit field
    /// (0–4095) and an 11-bit field (0–2047).
    /// </summary>
    string _calibrationPeriod;
    string _measurementLocationId;
    #endregion

    #region Public Properties
    public System.DateTime CalibrationDate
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
	#endregion
	
		#region IDataErrorInfo Members

        /// <summary>
        /// Null reports no object-level error.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Null is returned for every property name, so bindings never show a validation error. Bad
        /// numeric text surfaces only as exceptions from SaveToModel or Encode.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }

        #endregion IDataErrorInfo Members

        /// <summary>
        /// The model must be non-null, because LoadFromModel reads each of its members.
        /// </summary>
        public Template31ViewModel(Template31 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            LoadFromModel(_model);
        }

        #region Methods

        /// <summary>
        /// Floats become text through ToString in the current culture. Calibration date and
        /// initials are left as they are.
        /// </summary>
        private void LoadFromModel(Template31 model)
        {
            Unit = model.Unit;
            MinimumPhysicalValue = model.MinimumPhysicalValue.ToString();
            MaximumPhysicalValue = model.MaximumPhysicalValue.ToString();
            FullScaleElectricalValue = model.FullScaleElectricalValue;
            MinimumCurrentOutput = model.MinimumCurrentOutput.ToString();
            MaximumCurrentOutput = model.MaximumCurrentOutput.ToString();
            ResponseTime = model.ResponseTime.ToString();
            LoopPowered = model.LoopPowered;
            MinimumCompliance = model.MinimumCompliance.ToString();
            MaximumCompliance = model.MaximumCompliance.ToString();
            PowerSupplyLevelNominal = model.PowerSupplyLevelNominal.ToString();
            PowerSupplyLevelMin = model.PowerSupplyLevelMin.ToString();
            PowerSupplyLevelMax = model.PowerSupplyLevelMax.ToString();
            PowerSupplyType = model.PowerSupplyType;
            MaxCurrent = model.MaxCurrent.ToString();
            // Set to "0" so that Encode's Int32.TryParse on these two succeeds even when Decode
            // has not run.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }

        /// <summary>
        /// Returns a new object built from the current text. float.Parse throws FormatException on
        /// non-numeric text and ArgumentNullException on null. Calibration and location fields are
        /// not carried over.
        /// </summary>
        public Template31 SaveToModel()
        {
            return new Template31
            {
                Unit = this.Unit,
                MinimumPhysicalValue = float.Parse(this.MinimumPhysicalValue),
                MaximumPhysicalValue = float.Parse(this.MaximumPhysicalValue),
                FullScaleElectricalValue = this.FullScaleElectricalValue,
                MinimumCurrentOutput = float.Parse(this.MinimumCurrentOutput),
                MaximumCurrentOutput = float.Parse(this.MaximumCurrentOutput),
                ResponseTime = float.Parse(this.ResponseTime),
                LoopPowered = this.LoopPowered,
                MinimumCompliance = float.Parse(this.MinimumCompliance),
                MaximumCompliance = float.Parse(this.MaximumCompliance),
                PowerSupplyLevelNominal = float.Parse(this.PowerSupplyLevelNominal),
                PowerSupplyLevelMin = float.Parse(this.PowerSupplyLevelMin),
                PowerSupplyLevelMax = float.Parse(this.PowerSupplyLevelMax),
                PowerSupplyType = this.PowerSupplyType,
                MaxCurrent = float.Parse(this.MaxCurrent)
            };
        }

        #endregion

        /// <summary>
        /// Starts at bit 8, so every position is eight more than in Encode. Manufacturer is 8–21,
        /// model 22–36, serial 48–71, unit 90–95, min physical value 96–127, and the last field,
        /// the location id, is 327–337. Assigning through the properties raises a change
        /// notification for each field.
        /// </summary>
        public void Decode(bool locked = false) 
        { 
            int value;
            int endBit = 0; int startBit = 0;
            startBit = 8;

            //// Manufacturer
            endBit = startBit + 14 - 1;
            // Maps the 14-bit code read from bits 8–21 back to the manufacturer id kept on
            // BasicTeds.
            value = Utilities.ComputeValue(endBit, startBit);
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(value);
            
            //// Model Number
            startBit = endBit + 1;
            endBit = startBit + 15 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            _parent.BasicTeds.ModelNumber = value;
    

            //// Version Letter
            startBit = endBit + 1;
            endBit = startBit + 5 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // Turns the 5-bit code into a letter string; Encode uses EncodeVersionLetter for the
            // opposite direction.
            string tempstr = Utilities.VersionLetter(value);
            _parent.BasicTeds.VersionLetter = tempstr;
    
            //// Version Number
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            _parent.BasicTeds.VersionNumber = value;
    
            //// Serial Number
            startBit = endBit + 1;
            endBit = startBit + 24 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            _parent.BasicTeds.SerialNumber = value;
    

    
            //// Checksum Start
            startBit = endBit + 1;
            // The three checksum-region reads (8, 2 and 8 bits) only move startBit and endBit
            // forward. Each value is overwritten by the next read and never stored.
            endBit = startBit + 8 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
    
            //// Checksum
            startBit = endBit + 1;
            endBit = startBit + 2 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
    
            //// Checksum Stop
            startBit = endBit + 1;
            endBit = startBit + 8 - 1;
            value = Utilities.ComputeValue(endBit, startBit);

            // Unit *****************************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            // Bits 90–95.
            Unit = Utilities.ComputeValue(endBit, startBit);
			
            // Minimum Physical Value ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            // ComputeSingle rebuilds a float from the 32 bits (96–127), matching the float
            // overload of FillData used in Encode. The result is kept as text.
            MinimumPhysicalValue = Utilities.ComputeSingle(endBit, startBit).ToString();

            // Maximum Physical Value ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            MaximumPhysicalValue = Utilities.ComputeSingle(endBit, startBit).ToString();

            // Full-Scale Electrical Value ******************************************
            startBit = endBit + 1;
            // A width of one makes endBit equal startBit: bit 160.
            endBit = startBit + 1 - 1;
            FullScaleElectricalValue = Utilities.ComputeValue(endBit, startBit);

            // Minimum Current Output ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            MinimumCurrentOutput = Utilities.ComputeSingle(endBit, startBit).ToString();

            // Maximum Current Output ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            MaximumCurrentOutput = Utilities.ComputeSingle(endBit, startBit).ToString();

            // Response Time ********************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // Encode's InvConRelRes uses the same 0.000001 and 7.9. Changing the constants on only
            // one side breaks the round trip.
            ResponseTime = Utilities.ConRelRes(0.000001, 7.9, value).ToString();

            // Loop-Powered *********************************************************
            startBit = endBit + 1;
            endBit = startBit + 1 - 1;
            LoopPowered = Utilities.ComputeValue(endBit, startBit);

            // Minimum Compliance ***************************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // The same 0.1 and 51.1 are used for all five 9-bit levels, here and in Encode.
            MinimumCompliance = Utilities.ConRes(0.1, 51.1, value).ToString();

            // Maximum Compliance ***************************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            MaximumCompliance = Utilities.ConRes(0.1, 51.1, value).ToString();

            // Power-Supply Level Nominal *******************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            PowerSupplyLevelNominal = Utilities.ConRes(0.1, 51.1, value).ToString();

            // Power-Supply Level Min ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            PowerSupplyLevelMin = Utilities.ConRes(0.1, 51.1, value).ToString();

            // Power-Supply Level Max ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            PowerSupplyLevelMax = Utilities.ConRes(0.1, 51.1, value).ToString();
    
            // Power-Supply Type ****************************************************
            startBit = endBit + 1;
            endBit = startBit + 1 - 1;
            PowerSupplyType = Utilities.ComputeValue(endBit, startBit);  
    
            // Max Current **********************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // Uses 2 as the upper constant where Response Time uses 7.9. Encode matches it.
            MaxCurrent = Utilities.ConRelRes(0.000001, 2, value).ToString();
            #region TemplateCalibration数据(3个)
            System.DateTime tempDate;
            string tempstrs;
            // Calibration Date
            startBit = endBit + 1;
            endBit = startBit + 16 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // Converts the 16-bit value (bits 284–299) into a DateTime; Encode reverses it with
            // InvReturnDate.
            tempDate = Utilities.ReturnDate(value);
            CalibrationDate = tempDate;
            // Calibration Initials
            startBit = endBit + 1;
            endBit = startBit + 15 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // A 15-bit value (bits 300–314), paired with EncodeCalibrationInitials in Encode.
            tempstrs=Utilities.DecodeCalibrationInitials(value);
            CalibrationInitials = tempstrs;
            // Calibration Period
            startBit = endBit + 1;
            endBit = startBit + 12 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            // The raw 12-bit number is kept as decimal text with no scaling; a code of 12 becomes
            // "12".
            CalibrationPeriod = value.ToString();
            #endregion

            #region TemplateMeasurementLocationSid数据(1个),入口59-69
            // MeasurementLocationId
            startBit = endBit + 1;
            // The last field, bits 327–337, an 11-bit value kept as decimal text.
            endBit = startBit + 11 - 1;
            value = Utilities.ComputeValue(endBit, startBit);
            MeasurementLocationId = value.ToString();
            #endregion
        }


        /// <summary>
        /// Packs the fields into GlobalData and returns its Data buffer, which is shared state and
        /// not a fresh array. Each step fills the bits from startBit to endBit inclusive. Starting
        /// at 0, one byte before Decode reads it, the layout is: manufacturer 0–13, model 14–28,
        /// version letter 29–33, version number 34–39, serial 40–63, checksum start 64–71,
        /// checksum 72–73, checksum stop 74–81, unit 82–87, and so on up to the location id at
        /// 319–329.
        /// </summary>
        public byte[] Encode()
        {
            // tempDouble64 is reused for each double-valued field; every TryParse overwrites it
            // before use.
            int startBit = 0; int tempInt32 = 0; double tempDouble64 = 0;

            // Copy the Basic TEDS information
            startBit = 0;

            // Manufacturer ID
            int endBit = startBit + 14 - 1;
            // Maps the manufacturer id back to the 14-bit code that Decode reads.
            tempInt32 = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Model Number
            startBit = endBit + 1;
            endBit = startBit + 15 - 1;
            tempInt32 = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Version Letter
            startBit = endBit + 1;
            endBit = startBit + 5 - 1;
            tempInt32 = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Version Number
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            tempInt32 = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Serial Number
            startBit = endBit + 1;
            endBit = startBit + 24 - 1;
            tempInt32 = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Checksum Start
            startBit = endBit + 1;
            endBit = startBit + 8 - 1;
            // Writes 80 into the 8-bit field 64–71.
            tempInt32 = 40 * 2;
            // Here startBit is 64 and endBit is 71, so ChecksumStart gets 71 and ChecksumStop gets
            // 64.
            GlobalData.ChecksumStart = endBit;
            GlobalData.ChecksumStop = startBit;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Checksum
            startBit = endBit + 1;
            endBit = startBit + 2 - 1;
            // The 2-bit field 72–73 is always written as 0.
            tempInt32 = 0;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Checksum Stop
            startBit = endBit + 1;
            endBit = startBit + 8 - 1;
            // The template ID.
            tempInt32 = 31;
            Utilities.FillData(endBit, startBit, tempInt32);

            // Unit *****************************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            // Bits 82–87.
            Utilities.FillData(endBit, startBit, this.Unit);

            // Minimum Physical Value ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;

            float outMinimumPhysicalValue = 0f;
            // TryParse uses the current culture. On failure a plain Exception with no message is
            // thrown, and the fields before this one are already written into GlobalData.Data.
            if (!Single.TryParse(this.MinimumPhysicalValue, out outMinimumPhysicalValue))
            {
                throw new Exception();
            }
            // The float overload places the 32 bits at 88–119.
            Utilities.FillData(endBit, startBit, outMinimumPhysicalValue);

            // Maximum Physical Value ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            float outMaximumPhysicalValue = 0f;
            if (!Single.TryParse(this.MaximumPhysicalValue, out outMaximumPhysicalValue))
            {
                throw new Exception();
            }
            Utilities.FillData(endBit, startBit, outMaximumPhysicalValue);

            // Full-Scale Electrical Value ******************************************
            startBit = endBit + 1;
            endBit = startBit + 1 - 1;
            // One bit at 152, so only the lowest value range 0–1 fits.
            Utilities.FillData(endBit, startBit, this.FullScaleElectricalValue);

            // Minimum Current Output ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            float outMinimumCurrentOutput = 0f;
            if (!Single.TryParse(this.MinimumCurrentOutput, out outMinimumCurrentOutput))
            {
                throw new Exception();
            }
            Utilities.FillData(endBit, startBit, outMinimumCurrentOutput);

            // Maximum Current Output ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 32 - 1;
            float outMaximumCurrentOutput = 0f;
            if (!Single.TryParse(this.MaximumCurrentOutput, out outMaximumCurrentOutput))
            {
                throw new Exception();
            }
            Utilities.FillData(endBit, startBit, outMaximumCurrentOutput);

            // Response Time ********************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            double outResponseTime = 0;
            if (!Double.TryParse(this.ResponseTime, out outResponseTime))
            {
                throw new Exception();
            }

            tempDouble64 = outResponseTime;

            // Turns the parsed double into the 6-bit code at 217–222, using the same constants as
            // Decode's ConRelRes.
            tempInt32 = Utilities.InvConRelRes(0.000001, 7.9, tempDouble64);

            Utilities.FillData(endBit, startBit, tempInt32);

            // Loop-Powered *********************************************************
            startBit = endBit + 1;
            endBit = startBit + 1 - 1;
            Utilities.FillData(endBit, startBit, this.LoopPowered);

            // Minimum Compliance ***************************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            // Each level reuses tempDouble64; TryParse overwrites it, so the previous field's
            // value does not carry over.
            if (!Double.TryParse(this.MinimumCompliance, out tempDouble64))
            {
                throw new Exception();
            }

            // Produces the 9-bit code for bits 224–232.
            tempInt32 = Utilities.InvConRes(0.1, 51.1, tempDouble64);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Maximum Compliance ***************************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            if (!Double.TryParse(this.MaximumCompliance, out tempDouble64))
            {
                throw new Exception();
            }

            tempInt32 = Utilities.InvConRes(0.1, 51.1, tempDouble64);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Power-Supply Level Nominal *******************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            if (!Double.TryParse(this.PowerSupplyLevelNominal, out tempDouble64))
            {
                throw new Exception();
            }

            tempInt32 = Utilities.InvConRes(0.1, 51.1, tempDouble64);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Power-Supply Level Min ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            if (!Double.TryParse(this.PowerSupplyLevelMin, out tempDouble64))
            {
                throw new Exception();
            }

            tempInt32 = Utilities.InvConRes(0.1, 51.1, tempDouble64);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Power-Supply Level Max ***********************************************
            startBit = endBit + 1;
            endBit = startBit + 9 - 1;
            if (!Double.TryParse(this.PowerSupplyLevelMax, out tempDouble64))
            {
                throw new Exception();
            }

            tempInt32 = Utilities.InvConRes(0.1, 51.1, tempDouble64);
            Utilities.FillData(endBit, startBit, tempInt32);

            // Power-Supply Type ****************************************************
            startBit = endBit + 1;
            endBit = startBit + 1 - 1;
            Utilities.FillData(endBit, startBit, this.PowerSupplyType);


            // Max Current **********************************************************
            startBit = endBit + 1;
            endBit = startBit + 6 - 1;
            if (!Double.TryParse(this.MaxCurrent, out tempDouble64))
            {
                throw new Exception();
            }

            // The constant 2 matches Decode's ConRelRes for this field.
            tempInt32 = Utilities.InvConRelRes(0.000001, 2, tempDouble64);

            Utilities.FillData(endBit, startBit, tempInt32);
            #region TemplateCalibrationDataset和MeasurementLocationIDDataSet
            // A separate int that receives the two Int32.TryParse results.
            int tempInt;
            // Calibration Date
            startBit = endBit + 1;
            endBit = startBit + 16 - 1;
            // If Decode never ran, CalibrationDate is still default(DateTime) when it reaches
            // InvReturnDate.
            tempInt32 = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(endBit, startBit, tempInt32);
            // Calibration Initials
            startBit = endBit + 1;
            endBit = startBit + 15 - 1;
            // Packs the initials into bits 292–306.
            tempInt32 = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(endBit, startBit, tempInt32);
            // Calibration Period
            startBit = endBit + 1;
            endBit = startBit + 12 - 1;
            // A default "0" from LoadFromModel parses as 0; the value fills bits 307–318.
            if (!Int32.TryParse(CalibrationPeriod, out tempInt))
            {
                throw new Exception();
            }
            Utilities.FillData(endBit, startBit, tempInt);

            // Location id, the last field, bits 319–329.
            startBit = endBit + 1;
            endBit = startBit + 11 - 1;
            if (!Int32.TryParse(MeasurementLocationId, out tempInt))
            {
                throw new Exception();
            }
            Utilities.FillData(endBit, startBit, tempInt);
            #endregion
            // Records the last bit written, which is 329 with this layout, so later code knows how
            // much of the buffer is in use.
            GlobalData.Bits = endBit;

            // Return the global data
            return GlobalData.Data;
        }
    }
}
