/*
 * Holds a Template38 record as editable text for data binding and converts it to and from a packed
 * bit stream. The constructor copies a Template38 model into string properties, and SaveToModel
 * parses those strings back into a new Template38. Decode reads consecutive bit fields through
 * Utilities, writing identity fields into the parent's BasicTeds and the rest into this object's
 * properties. Encode walks a matching run of fields through Utilities.FillData and returns
 * GlobalData.Data. Every setter raises a change notification, so Decode and the constructor both
 * refresh bound views.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Core.Common;
using Core.Services;

namespace TedsBasic.ViewModel
{
    public class Template38ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Members

        /// <summary>
        /// The model passed to the constructor; after LoadFromModel copies it, later edits live
        /// only in the string properties.
        /// </summary>
        private Template38 _model;
        /// <summary>
        /// Singleton that maps manufacturer codes to ids in Decode and ids back to codes in Encode.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// Supplies BasicTeds, which Decode writes and Encode reads, so it must be non-null before
        /// either call.
        /// </summary>
        private MainViewModel _parent;

        /// <summary>
        /// Numeric fields are kept as strings so a view can hold partly typed text. They are parsed
        /// only in SaveToModel and Encode, where bad text throws.
        /// </summary>
        private string _minimumtemperature;
        private string _maximumtemperature;
        private string _minimumresistanceoutput;
        private string _maximumresistanceoutput;
        private string _steinharthartcoefficienta;
        private string _steinharthartcoefficientb;
        private string _steinharthartcoefficientc;
        private string _sensorresponsetime;
        private string _nominalcurrentexcitation;
        private string _maximumcurrentexcitation;
        private string _selfheatingconstant;
        /// <summary>
        /// Stays at DateTime's default until Decode sets it, because LoadFromModel does not copy a
        /// date.
        /// </summary>
        private DateTime _calibrationDate;
        private string _calibrationInitials;
        private string _calibrationPeriod;
        private string _measurementLocationId;
         
        #endregion


        #region Properties


        public string MinimumTemperature
        {
            get
            {
                return _minimumtemperature;
            }
            set
            {
                _minimumtemperature = value;
                // The name passed here must match the property name exactly, or bindings on
                // MinimumTemperature will not refresh.
                NotifyPropertyChanged("MinimumTemperature");
            }
        }


        public string MaximumTemperature
        {
            get
            {
                return _maximumtemperature;
            }
            set
            {
                _maximumtemperature = value;
                NotifyPropertyChanged("MaximumTemperature");
            }
        }


        public string MinimumResistanceOutput
        {
            get
            {
                return _minimumresistanceoutput;
            }
            set
            {
                _minimumresistanceoutput = value;
                NotifyPropertyChanged("MinimumResistanceOutput");
            }
        }


        public string MaximumResistanceOutput
        {
            get
            {
                return _maximumresistanceoutput;
            }
            set
            {
                _maximumresistanceoutput = value;
                NotifyPropertyChanged("MaximumResistanceOutput");
            }
        }


        /// <summary>
        /// Holds a value that Encode parses with float.TryParse and writes as a whole 32-bit field
        /// with no range scaling, unlike the temperature and resistance fields.
        /// </summary>
        public string SteinhartHartCoefficientA
        {
            get
            {
                return _steinharthartcoefficienta;
            }
            set
            {
                _steinharthartcoefficienta = value;
                NotifyPropertyChanged("SteinhartHartCoefficientA");
            }
        }


        public string SteinhartHartCoefficientB
        {
            get
            {
                return _steinharthartcoefficientb;
            }
            set
            {
                _steinharthartcoefficientb = value;
                NotifyPropertyChanged("SteinhartHartCoefficientB");
            }
        }


        public string SteinhartHartCoefficientC
        {
            get
            {
                return _steinharthartcoefficientc;
            }
            set
            {
                _steinharthartcoefficientc = value;
                NotifyPropertyChanged("SteinhartHartCoefficientC");
            }
        }


        public string SensorResponseTime
        {
            get
            {
                return _sensorresponsetime;
            }
            set
            {
                _sensorresponsetime = value;
                NotifyPropertyChanged("SensorResponseTime");
            }
        }


        public string NominalCurrentExcitation
        {
            get
            {
                return _nominalcurrentexcitation;
            }
            set
            {
                _nominalcurrentexcitation = value;
                NotifyPropertyChanged("NominalCurrentExcitation");
            }
        }


        public string MaximumCurrentExcitation
        {
            get
            {
                return _maximumcurrentexcitation;
            }
            set
            {
                _maximumcurrentexcitation = value;
                NotifyPropertyChanged("MaximumCurrentExcitation");
            }
        }


        public string SelfHeatingConstant
        {
            get
            {
                return _selfheatingconstant;
            }
            set
            {
                _selfheatingconstant = value;
                NotifyPropertyChanged("SelfHeatingConstant");
            }
        }


        /// <summary>
        /// Encode packs this through InvReturnDate into a 16-bit field, and Decode sets it from
        /// ReturnDate.
        /// </summary>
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

                
        /// <summary>
        /// Encode passes this text to EncodeCalibrationInitials for a 15-bit field. It is null
        /// until Decode or a binding sets it.
        /// </summary>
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


        /// <summary>
        /// Must hold text that int.TryParse accepts, or Encode throws. LoadFromModel therefore
        /// seeds it with "0".
        /// </summary>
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


		#region Interface implementations

        #region IDataErrorInfo

        public string Error
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string this[string columnName]
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #endregion
        

        #endregion


        #region Constructors

        /// <summary>
        /// The model must be non-null, because LoadFromModel reads its members straight away.
        /// </summary>
        public Template38ViewModel(Template38 model, MainViewModel parent)
		{
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            
            // Runs after the fields are assigned, so every property setter fires once with the
            // model's values.
            LoadFromModel(_model);
        }

        #endregion


        #region Methods


        /// <summary>
        /// Fills the string properties from the model's numbers. The calibration date and initials
        /// are not set here.
        /// </summary>
        private void LoadFromModel(Template38 model)
        {
            // ToString uses the current culture, matching the culture that float.Parse and
            // double.TryParse use later, so values round-trip under one culture setting.
            MinimumTemperature = model.MinimumTemperature.ToString();
            MaximumTemperature = model.MaximumTemperature.ToString();
            MinimumResistanceOutput = model.MinimumResistanceOutput.ToString();
            MaximumResistanceOutput = model.MaximumResistanceOutput.ToString();
            SteinhartHartCoefficientA = model.SteinhartHartCoefficientA.ToString();
            SteinhartHartCoefficientB = model.SteinhartHartCoefficientB.ToString();
            SteinhartHartCoefficientC = model.SteinhartHartCoefficientC.ToString();
            SensorResponseTime = model.SensorResponseTime.ToString();
            NominalCurrentExcitation = model.NominalCurrentExcitation.ToString();
            MaximumCurrentExcitation = model.MaximumCurrentExcitation.ToString();
            SelfHeatingConstant = model.SelfHeatingConstant.ToString();
            // These two fields are not read from the model. They are set to "0" so that Encode's
            // int.TryParse succeeds even before any Decode.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
		}


        /// <summary>
        /// Save simple ViewModel to Template38
        /// </summary>
        public Template38 SaveToModel()
        {
            // Copies only the eleven numeric fields; the calibration date, initials, period and
            // location id are not carried over. float.Parse throws FormatException on text such as
            // "" or "abc" and ArgumentNullException on null.
            Template38 _toModel = new Template38()
            {
                MinimumTemperature = float.Parse(this.MinimumTemperature),
                MaximumTemperature = float.Parse(this.MaximumTemperature),
                MinimumResistanceOutput = float.Parse(this.MinimumResistanceOutput),
                MaximumResistanceOutput = float.Parse(this.MaximumResistanceOutput),
                SteinhartHartCoefficientA = float.Parse(this.SteinhartHartCoefficientA),
                SteinhartHartCoefficientB = float.Parse(this.SteinhartHartCoefficientB),
                SteinhartHartCoefficientC = float.Parse(this.SteinhartHartCoefficientC),
                SensorResponseTime = float.Parse(this.SensorResponseTime),
                NominalCurrentExcitation = float.Parse(this.NominalCurrentExcitation),
                MaximumCurrentExcitation = float.Parse(this.MaximumCurrentExcitation),
                SelfHeatingConstant = float.Parse(this.SelfHeatingConstant),
            };

            return _toModel;
        }


        /// <summary>
        /// Reads fields in a fixed order by chaining bit positions: each field starts at first =
        /// last + 1 and ends at last = first + width - 1. A field's position therefore depends on
        /// the widths of all fields before it, and changing one width shifts every later field.
        /// </summary>
        public void Decode(bool locked=false)
        {
            Int32 value;            
            Int32 first;
            Int32 last;
            
            //Basic TEDS

            //spares
            first = 0;
            last = 0;

            //manufacturerID         
            first = 8;
            // A 14-bit field starting at 8 ends at 8 + 14 - 1 = 21, so it covers bits 8 through 21
            // inclusive.
            last = first + 14 - 1;
            value = Utilities.ComputeValue(last, first);
            // The raw code is turned into an application id by the service rather than stored as
            // read.
            _parent.BasicTeds.ManufacturerId =_manufacturerService.ManufacturerCodeToId(value);
            
            //modelnumber
            first = last + 1;
            last = first + 15 - 1;
            value = Utilities.ComputeValue(last, first);
            _parent.BasicTeds.ModelNumber = value;
            
            //versionletter
            first = last + 1;
            last = first + 5 - 1;
            value = Utilities.ComputeValue(last, first);
            // The 5-bit value is converted to a letter string by Utilities.VersionLetter before it
            // is stored.
            string letter = Utilities.VersionLetter(value);
            _parent.BasicTeds.VersionLetter = letter;
            
            //versionnumber
            first = last + 1;
            last = first + 6 - 1;
            value = Utilities.ComputeValue(last, first);
            _parent.BasicTeds.VersionNumber = value;
            
            //serial
            first = last + 1;
            last = first + 24 - 1;
            value = Utilities.ComputeValue(last, first);
            _parent.BasicTeds.SerialNumber = value;
            

            //checksum start, stop
            first = last + 1;
            last = first + 8 - 1;
            value = Utilities.ComputeValue(last, first);

            //checksum
            first = last + 1;
            last = first + 2 - 1;
            value = Utilities.ComputeValue(last, first);


            //Template38 TEDS

            first = last + 1;
            // An 8-bit field follows the basic block. Encode writes 38 into the matching field.
            last = first + 8 - 1;
            value = Utilities.ComputeValue(last, first);

            //Min Temperature
            first = last + 1;
            last = first + 11 - 1;
            value = Utilities.ComputeValue(last, first); 
            // The 11-bit raw value is passed to ConRes together with the bounds -200.0 and 1846.0.
            // Encode passes the same bounds to InvConRes, so the two calls must change together.
            MinimumTemperature = Utilities.ConRes(-200.0, 1846.0, value).ToString(); 

            //Max Temperature
            first = last + 1;
            last = first + 11 - 1;
            value = Utilities.ComputeValue(last, first);
            MaximumTemperature = Utilities.ConRes(-200.0, 1846.0, value).ToString();  

            //Min Res
            first = last + 1;
            last = first + 18 - 1;
            value = Utilities.ComputeValue(last, first);
            // The resistance fields are 18 bits wide and use the bounds 0.0 and 262000.0, matching
            // Encode's InvConRes calls.
            MinimumResistanceOutput = Utilities.ConRes(0.0, 262000.0, value).ToString();   

            //Max Res
            first = last + 1;
            last = first + 18 - 1;
            value = Utilities.ComputeValue(last, first);
            MaximumResistanceOutput = Utilities.ConRes(0.0, 262000.0, value).ToString();   

            //A
            first = last + 1;
            last = first + 32 - 1;
            // The coefficients are read with ComputeSingle over 32 bits and given no bounds.
            // Encode writes them with the float overload of FillData.
            SteinhartHartCoefficientA = Utilities.ComputeSingle(last, first).ToString(); 

            //B
            first = last + 1;
            last = first + 32 - 1;
            SteinhartHartCoefficientB = Utilities.ComputeSingle(last, first).ToString(); 

            //C
            first = last + 1;
            last = first + 32 - 1;
            SteinhartHartCoefficientC = Utilities.ComputeSingle(last, first).ToString();

            //Sensor Response
            first = last + 1;
            last = first + 6 - 1;
            value = Utilities.ComputeValue(last, first); 
            // Sensor response, currents and self-heating use ConRelRes with per-field bounds: 6
            // bits with 0.000001 to 7.9, then 8 bits with 0.000001 to 0.12 for each current, then
            // 5 bits with 0.00025 to 0.016. Encode repeats these in InvConRelRes.
            SensorResponseTime = Utilities.ConRelRes(0.000001, 7.9, value).ToString(); 

            //Nominal Current
            first = last + 1;
            last = first + 8 - 1;
            value = Utilities.ComputeValue(last, first); 
            NominalCurrentExcitation = Utilities.ConRelRes(0.000001, 0.12, value).ToString(); 

            //Max Current
            first = last + 1;
            last = first + 8 - 1;
            value = Utilities.ComputeValue(last, first);
            MaximumCurrentExcitation = Utilities.ConRelRes(0.000001, 0.12, value).ToString();  

            //Self-Heating
            first = last + 1;
            last = first + 5 - 1;
            value = Utilities.ComputeValue(last, first);
            SelfHeatingConstant = Utilities.ConRelRes(0.00025, 0.016, value).ToString();              

            //cal date
            first = last + 1;
            last = first + 16 - 1;
            value = Utilities.ComputeValue(last, first);
            // The 16-bit value is converted by ReturnDate. Encode uses InvReturnDate for the
            // reverse step.
            DateTime date = Utilities.ReturnDate(value);
            CalibrationDate = date;

            //cal initials
            first = last + 1;
            last = first + 15 - 1;
            value = Utilities.ComputeValue(last, first);
            string initials = Utilities.DecodeCalibrationInitials(value);
            CalibrationInitials = initials;

            //cal period
            first = last + 1;
            last = first + 12 - 1;
            value = Utilities.ComputeValue(last, first);
            // The period and location id are stored as plain integer text with no scaling, so
            // Encode reads them back with int.TryParse.
            CalibrationPeriod = value.ToString(); 
            
            //measurement location id
            first = last + 1;
            last = first + 11 - 1;
            value = Utilities.ComputeValue(last, first);
            MeasurementLocationId = value.ToString();
        }


        /// <summary>
        /// Writes fields in order from bit 0, using the same first/last chaining as Decode. Worked
        /// layout: manufacturer 0–13, model 14–28, version letter 29–33, version number 34–39,
        /// serial 40–63, checksum start 64–71, checksum 72–73, template id 74–81, then the template
        /// fields up to location id 306–316.
        /// </summary>
        public Byte[] Encode()
        {
            Int32 first = 0;
            Int32 data = 0;
            double work = 0;


            #region Basic TEDS


            //manufacturerID
            first = 0;
            // Bits 0 through 13. The id is first turned back into a code by the service, the
            // reverse of Decode's ManufacturerCodeToId.
            Int32 last = first + 14 - 1;
            data = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(last, first, data);

            //model number
            first = last + 1;
            last = first + 15 - 1;
            data = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(last, first, data);

            //version letter
            first = last + 1;
            last = first + 5 - 1;
            data = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(last, first, data);

            //version number
            first = last + 1;
            last = first + 6 - 1;
            data = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(last, first, data);

            //serial number
            first = last + 1;
            last = first + 24 - 1;
            data = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(last, first, data);

            //checksum start bits
            first = last + 1;
            last = first + 8 - 1;
            // A fixed value is written into this 8-bit field rather than anything from the view
            // model.
            data = 80;
            // Stores this field's bounds in shared GlobalData as the code names them: start = last
            // (71) and stop = first (64).
            GlobalData.ChecksumStart = last;
            GlobalData.ChecksumStop = first;
            Utilities.FillData(last, first, data);

            //checksum bits
            first = last + 1;
            last = first + 2 - 1;
            // Zero is written into the 2-bit field here.
            data = 0;
            Utilities.FillData(last, first, data);
            //template id
            first = last + 1;
            last = first + 8 - 1;
            // Marks the stream as template 38 in the 8-bit field at bits 74–81.
            data = 38;
            Utilities.FillData(last, first, data);

            //min temp
            first = last + 1;
            last = first + 11 - 1;
            // A failed parse throws before this field is written. FillData calls already made for
            // earlier fields are not undone, and the exception carries no message.
            if(!double.TryParse(this.MinimumTemperature, out work))
            {
                 throw new Exception();
            }
            // Uses the same -200.0 and 1846.0 bounds that Decode passes to ConRes, so a decoded
            // value re-encodes into the same 11-bit slot.
            data = Utilities.InvConRes(-200.0, 1846.0, work);
            Utilities.FillData(last, first, data);


            //max temp
            first = last + 1;
            last = first + 11 - 1;               
            if(!double.TryParse(this.MaximumTemperature, out work))
            {
                 throw new Exception();
            }
            data = Utilities.InvConRes(-200.0, 1846.0, work);
            Utilities.FillData(last, first, data);

            //min resistance
            first = last + 1;
            last = first + 18 - 1;
            if (!double.TryParse(this.MinimumResistanceOutput, out work))
            {
                throw new Exception();
            }            
            data = Utilities.InvConRes(0.0, 262000.0, work);
            Utilities.FillData(last, first, data);

            //max resistance
            first = last + 1;
            last = first + 18 - 1;
            if (!double.TryParse(this.MaximumResistanceOutput, out work))
            {
                throw new Exception();
            }   
            data = Utilities.InvConRes(0.0, 262000.0, work);
            Utilities.FillData(last, first, data);

            //A
            first = last + 1;
            last = first + 32 - 1;
            float steinhartHartCoefficientA = 0;
            // Parsed as float rather than double so it can go to the float overload of FillData,
            // which fills all 32 bits of the field.
            if (!float.TryParse(this.SteinhartHartCoefficientA, out steinhartHartCoefficientA))
            {
                throw new Exception();
            }               
            Utilities.FillData(last, first, steinhartHartCoefficientA);

            //B
            first = last + 1;
            last = first + 32 - 1;
            float steinhartHartCoefficientB = 0;
            if (!float.TryParse(this.SteinhartHartCoefficientB, out steinhartHartCoefficientB))
            {
                throw new Exception();
            }  
            Utilities.FillData(last, first, steinhartHartCoefficientB);

            //C
            first = last + 1;
            last = first + 32 - 1;
            float steinhartHartCoefficientC = 0;
            if (!float.TryParse(this.SteinhartHartCoefficientC, out steinhartHartCoefficientC))
            {
                throw new Exception();
            }  
            Utilities.FillData(last, first, steinhartHartCoefficientC);

            //Sensor Response
            first = last + 1;
            last = first + 6 - 1;
            if (!double.TryParse(this.SensorResponseTime, out work))
            {
                throw new Exception();
            }                
            // InvConRelRes takes the same bounds Decode gives ConRelRes for this 6-bit field,
            // 0.000001 and 7.9.
            data = Utilities.InvConRelRes(0.000001, 7.9, work);
            Utilities.FillData(last, first, data);

            //Nominal Current
            first = last + 1;
            last = first + 8 - 1;
            if (!double.TryParse(this.NominalCurrentExcitation, out work))
            {
                throw new Exception();
            }                  
            data = Utilities.InvConRelRes(0.000001, 0.12, work);
            Utilities.FillData(last, first, data);

            //Max Current
            first = last + 1;
            last = first + 8 - 1;
            if (!double.TryParse(this.MaximumCurrentExcitation, out work))
            {
                throw new Exception();
            }               
            data = Utilities.InvConRelRes(0.000001, 0.12, work);
            Utilities.FillData(last, first, data);

            //Self-Heating
            first = last + 1;
            last = first + 5 - 1;
            if (!double.TryParse(this.SelfHeatingConstant, out work))
            {
                throw new Exception();
            }                  
            data = Utilities.InvConRelRes(0.000250, 0.016, work);
            Utilities.FillData(last, first, data);

            //cal date
            first = last + 1;
            last = first + 16 - 1;
            // The date is packed into the 16-bit field at bits 263–278.
            data = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(last, first, data);

            //cal intitals
            first = last + 1;
            last = first + 15 - 1;
            data = Utilities.EncodeCalibrationInitials(this.CalibrationInitials);
            Utilities.FillData(last, first, data);

            //cal period
            first = last + 1;
            last = first + 12 - 1;            
            // The out argument reuses data, so on success the parsed integer is what FillData
            // receives for this 12-bit field.
            if(!int.TryParse(this.CalibrationPeriod, out data))
            {
                throw new Exception();
            }           
            Utilities.FillData(last, first, data);            

            //measurement location
            first = last + 1;
            last = first + 11 - 1;
            // The location id goes into the final 11-bit field at bits 306–316.
            if (!int.TryParse(this.MeasurementLocationId, out data))
            {
                throw new Exception();
            }  
            Utilities.FillData(last, first, data);
            #endregion
                      

            // Records the last bit index written, 316 in this layout, as GlobalData.Bits.
            GlobalData.Bits = last;
            
            // Returns the shared GlobalData buffer that the FillData calls wrote into, rather than
            // a new array built here.
            return GlobalData.Data;
        }


         
        #endregion
    }
}
