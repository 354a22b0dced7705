/*
 * Edits one Template32 record through WPF bindings and converts it to and from a packed bit
 * stream. The constructor copies a Template32 model into string and int properties via
 * LoadFromModel, and SaveToModel parses them back into a new Template32. Decode and Encode walk
 * the same sequence of fixed-width bit fields in the same order. Each field starts one bit after
 * the previous stop bit. Both read or write the header fields held in the parent MainViewModel's
 * BasicTeds, so that object is shared with other code. Encode finishes by recording its last bit
 * in GlobalData.Bits and returning GlobalData.Data.
 */
using System.ComponentModel;
using TedsBasic.ViewModel;
using Core.Common;
using System;
using Core.Services;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Numeric fields are held as strings so a view can bind free text to them; they are parsed
    /// only in SaveToModel and Encode, so invalid text stays in the property until one of those
    /// runs.
    /// </summary>
    public class Template32ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region private fields

        /// <summary>
        /// Read once by LoadFromModel in the constructor and never written back, since SaveToModel
        /// builds a fresh Template32 instead.
        /// </summary>
        private Template32 _model;
        /// <summary>
        /// Taken from ManufacturerService.Instance; converts between the manufacturer ID kept on
        /// BasicTeds and the code carried in the first 14-bit field.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// Decode writes the decoded header fields onto this parent's BasicTeds, and Encode reads
        /// them back from it, so a null parent makes both methods throw.
        /// </summary>
        private MainViewModel _parent;

        /// <summary>
        /// Unit, full-scale electrical value and mapping method are kept as raw field codes, and
        /// Encode writes them back unchanged into 6, 2 and 2 bits respectively.
        /// </summary>
        private int _unit;
        private string _minimumphysicalvalue;
        private string _maximumphysicalvalue;
        private int _fullscaleelectricalvalue;
        /// <summary>
        /// Resistances are grouped by the bit width of their encoded field: the 7, 10 and 16-bit
        /// pairs are scaled codes, while the 32-bit pair holds single-precision floats.
        /// </summary>
        private string _minimumresistance7;
        private string _maximumresistance7;
        private string _minimumresistance10;
        private string _maximumresistance10;
        private string _minimumresistance16;
        private string _maximumresistance16;
        private string _minimumresistance32;
        private string _maximumresistance32;
        private int _mappingmethod;
        private string _responsetime;
        private string _excitationcurrentnominal;
        private string _excitationcurrentmax;
        /// <summary>
        /// LoadFromModel leaves this at default(DateTime); only Decode or a binding sets it, and
        /// Encode passes it to Utilities.InvReturnDate as is.
        /// </summary>
        private DateTime _calibrationDate;
        private string _calibrationInitials;
        private string _calibrationPeriod;
        private string _measurementLocationId;

        #endregion

        #region public properties

        /// <summary>
        /// Every setter in this region stores the value and raises NotifyPropertyChanged with a
        /// name string that must match the property name exactly, or bound views will not refresh;
        /// none compares against the old value, so assigning an equal value still raises the event.
        /// </summary>
        public int Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Holds the text form of a float; non-numeric or out-of-range text is accepted here and
        /// only fails later, when SaveToModel or Encode parses it.
        /// </summary>
        public string MinimumPhysicalValue
        {
            get { return _minimumphysicalvalue; }
            set
            {
                _minimumphysicalvalue = value;
                NotifyPropertyChanged("MinimumPhysicalValue");
            }
        }

        public string MaximumPhysicalValue
        {
            get { return _maximumphysicalvalue; }
            set
            {
                _maximumphysicalvalue = value;
                NotifyPropertyChanged("MaximumPhysicalValue");
            }
        }

        public int FullScaleElectricalValue
        {
            get { return _fullscaleelectricalvalue; }
            set
            {
                _fullscaleelectricalvalue = value;
                NotifyPropertyChanged("FullScaleElectricalValue");
            }
        }

        public string MinimumResistance7
        {
            get { return _minimumresistance7; }
            set
            {
                _minimumresistance7 = value;
                NotifyPropertyChanged("MinimumResistance7");
            }
        }

        public string MaximumResistance7
        {
            get { return _maximumresistance7; }
            set
            {
                _maximumresistance7 = value;
                NotifyPropertyChanged("MaximumResistance7");
            }
        }

        public string MinimumResistance10
        {
            get { return _minimumresistance10; }
            set
            {
                _minimumresistance10 = value;
                NotifyPropertyChanged("MinimumResistance10");
            }
        }

        public string MaximumResistance10
        {
            get { return _maximumresistance10; }
            set
            {
                _maximumresistance10 = value;
                NotifyPropertyChanged("MaximumResistance10");
            }
        }

        public string MinimumResistance16
        {
            get { return _minimumresistance16; }
            set
            {
                _minimumresistance16 = value;
                NotifyPropertyChanged("MinimumResistance16");
            }
        }

        public string MaximumResistance16
        {
            get { return _maximumresistance16; }
            set
            {
                _maximumresistance16 = value;
                NotifyPropertyChanged("MaximumResistance16");
            }
        }

        public string MinimumResistance32
        {
            get { return _minimumresistance32; }
            set
            {
                _minimumresistance32 = value;
                NotifyPropertyChanged("MinimumResistance32");
            }
        }

        public string MaximumResistance32
        {
            get { return _maximumresistance32; }
            set
            {
                _maximumresistance32 = value;
                NotifyPropertyChanged("MaximumResistance32");
            }
        }

        public int MappingMethod
        {
            get { return _mappingmethod; }
            set
            {
                _mappingmethod = value;
                NotifyPropertyChanged("MappingMethod");
            }
        }

        public string ResponseTime
        {
            get { return _responsetime; }
            set
            {
                _responsetime = value;
                NotifyPropertyChanged("ResponseTime");
            }
        }

        public string ExcitationCurrentNominal
        {
            get { return _excitationcurrentnominal; }
            set
            {
                _excitationcurrentnominal = value;
                NotifyPropertyChanged("ExcitationCurrentNominal");
            }
        }

        public string ExcitationCurrentMax
        {
            get { return _excitationcurrentmax; }
            set
            {
                _excitationcurrentmax = value;
                NotifyPropertyChanged("ExcitationCurrentMax");
            }
        }

        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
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

        /// <summary>
        /// Returning null from Error and from the indexer reports no validation errors to WPF
        /// binding, so bad numeric text is never flagged in the view and surfaces only when
        /// SaveToModel or Encode parses it.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get { return null; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// The manufacturer service is resolved before LoadFromModel runs; model must be non-null,
        /// since LoadFromModel reads its members directly.
        /// </summary>
        public Template32ViewModel(Template32 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;

            LoadFromModel(_model);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Turns numeric members into text with ToString under the current culture, so float.Parse
        /// in SaveToModel, which also uses the current culture, reads them back; each assignment
        /// raises its own change notification.
        /// </summary>
        private void LoadFromModel(Template32 model)
        {
            Unit = model.Unit;
            MinimumPhysicalValue = model.MinimumPhysicalValue.ToString();
            MaximumPhysicalValue = model.MaximumPhysicalValue.ToString();
            FullScaleElectricalValue = model.FullScaleElectricalValue;
            MinimumResistance7 = model.MinimumResistance7.ToString();
            MaximumResistance7 = model.MaximumResistance7.ToString();
            MinimumResistance10 =  model.MinimumResistance10.ToString();
            MaximumResistance10 = model.MaximumResistance10.ToString();
            MinimumResistance16 = model.MinimumResistance16.ToString();
            MaximumResistance16 = model.MaximumResistance16.ToString();
            MinimumResistance32 =  model.MinimumResistance32.ToString();
            MaximumResistance32 = model.MaximumResistance32.ToString();
            MappingMethod = model.MappingMethod;
            ResponseTime = model.ResponseTime.ToString();
            ExcitationCurrentNominal = model.ExcitationCurrentNominal.ToString();
            ExcitationCurrentMax = model.ExcitationCurrentMax.ToString();
            // These two are not read from the model; starting them at "0" lets Encode's
            // int.TryParse on them succeed until the user edits them.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }

        #endregion

        #region public methods

        /// <summary>
        /// Builds a new Template32 rather than updating _model. float.Parse throws on null or
        /// non-numeric text, so one bad field aborts the whole save. CalibrationDate,
        /// CalibrationInitials, CalibrationPeriod and MeasurementLocationId are not copied into the
        /// result.
        /// </summary>
        public Template32 SaveToModel()
        {
            return new Template32()
            {
                Unit = Unit,
                MinimumPhysicalValue = float.Parse(MinimumPhysicalValue),
                MaximumPhysicalValue = float.Parse(MaximumPhysicalValue),
                FullScaleElectricalValue = FullScaleElectricalValue,
                MinimumResistance7 = float.Parse(MinimumResistance7),
                MaximumResistance7 = float.Parse(MaximumResistance7),
                MinimumResistance10 = float.Parse(MinimumResistance10),
                MaximumResistance10 = float.Parse(MaximumResistance10),
                MinimumResistance16 = float.Parse(MinimumResistance16),
                MaximumResistance16 = float.Parse(MaximumResistance16),
                MinimumResistance32 = float.Parse(MinimumResistance32),
                MaximumResistance32 = float.Parse(MaximumResistance32),
                MappingMethod = MappingMethod,
                ResponseTime = float.Parse(ResponseTime),
                ExcitationCurrentNominal = float.Parse(ExcitationCurrentNominal),
                ExcitationCurrentMax = float.Parse(ExcitationCurrentMax)

            };
        }

        /// <summary>
        /// Reads fields in the same order and widths as Encode, each span given as stopBit =
        /// startBit + width - 1 and passed to Utilities.ComputeValue or ComputeSingle. Reading
        /// begins at bit 8 while Encode writes from bit 0, so every span here sits 8 bits higher:
        /// the manufacturer field is bits 8 to 21 here and 0 to 13 in Encode.
        /// </summary>
        public void Decode(bool locked = false)
        {
            int dataBits;
            int stopBit = 0;
            int startBit = 0;


            // Worked spans for the header: manufacturer 8-21, model number 22-36, version letter
            // 37-41, version number 42-47, serial number 48-71.
            startBit = 8;
            stopBit = startBit + 14 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);

            // The raw code becomes an ID through the manufacturer service before it is stored on
            // the shared BasicTeds.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 15 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            _parent.BasicTeds.ModelNumber = dataBits;

            startBit = stopBit + 1;
            stopBit = startBit + 5 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            string versionletter = Utilities.VersionLetter(dataBits);
            _parent.BasicTeds.VersionLetter = versionletter;

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            _parent.BasicTeds.VersionNumber = dataBits;

            startBit = stopBit + 1;
            stopBit = startBit + 24 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            _parent.BasicTeds.SerialNumber = dataBits;

            // The next three spans, 8, 2 and 8 bits at 72-89, match the fixed value, the zero
            // field and the template ID that Encode writes; Decode keeps none of them but must
            // step over them so Unit starts at bit 90.
            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            Unit = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            // 32-bit spans are read as single-precision floats by ComputeSingle rather than as
            // integer codes; the minimum covers bits 96-127 and the maximum 128-159.
            MinimumPhysicalValue = (Utilities.ComputeSingle(stopBit, startBit)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            MaximumPhysicalValue = (Utilities.ComputeSingle(stopBit, startBit)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            FullScaleElectricalValue = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 7 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            // Resistance codes go through Utilities.ConRes with range pairs 0 to 1300 for the
            // 7-bit fields, 0 to 1e6 for the 10-bit fields and 0 to 6.54e7 for the 16-bit fields;
            // Encode calls InvConRes with the same pairs, so a range changed in one method must
            // change in the other or values will not round-trip.
            MinimumResistance7 = (Utilities.ConRes(0.0, 1300.0, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 7 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MaximumResistance7 = (Utilities.ConRes(0.0, 1300.0, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 10 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MinimumResistance10 = (Utilities.ConRes(0.0, 1e6, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 10 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MaximumResistance10 = (Utilities.ConRes(0.0, 1e6, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MinimumResistance16 = (Utilities.ConRes(0.0, 6.54e7, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MaximumResistance16 = (Utilities.ConRes(0.0, 6.54e7, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            // Unlike the narrower pairs, the 32-bit resistances at 228-259 and 260-291 are floats
            // taken directly by ComputeSingle, with no range conversion.
            MinimumResistance32 = (Utilities.ComputeSingle(stopBit, startBit)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            MaximumResistance32 = (Utilities.ComputeSingle(stopBit, startBit)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            MappingMethod = Utilities.ComputeValue(stopBit, startBit);

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            // Response time (6 bits, constants 1e-6 and 7.8) and both excitation currents (8 bits
            // each, constants 1e-6 and 0.12) use ConRelRes; Encode mirrors each with InvConRelRes
            // and identical constants.
            ResponseTime = (Utilities.ConRelRes(1.0e-6, 7.8, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            ExcitationCurrentNominal = (Utilities.ConRelRes(1.0e-6, 0.12, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            ExcitationCurrentMax = (Utilities.ConRelRes(1.0e-6, 0.12, dataBits)).ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            // The 16-bit date code at bits 316-331 becomes a DateTime through
            // Utilities.ReturnDate; Encode reverses it with InvReturnDate.
            DateTime d = Utilities.ReturnDate(dataBits);
            CalibrationDate = d;

            startBit = stopBit + 1;
            stopBit = startBit + 15 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            // The 15-bit initials code at 332-346 is turned into text by
            // DecodeCalibrationInitials, which Encode mirrors with EncodeCalibrationInitials.
            string ci = Utilities.DecodeCalibrationInitials(dataBits);
            CalibrationInitials = ci;

            startBit = stopBit + 1;
            stopBit = startBit + 12 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            // The last two fields are kept as decimal text of their raw codes: 12 bits at 347-358
            // and 11 bits at 359-369, the final bit Decode reads.
            CalibrationPeriod = dataBits.ToString();

            startBit = stopBit + 1;
            stopBit = startBit + 11 - 1;
            dataBits = Utilities.ComputeValue(stopBit, startBit);
            MeasurementLocationId = dataBits.ToString();
        }    

        /// <summary>
        /// Writes every field from bit 0 through Utilities.FillData, one span per field, and
        /// returns GlobalData.Data. Text fields are parsed just before their span is written; the
        /// first one that fails throws a plain Exception, leaving spans already passed to FillData
        /// in place and GlobalData.Bits unchanged.
        /// </summary>
        public byte[] Encode()
        {
            int startBit = 0;
            int dataBits = 0;
            double tempval = 0.0;


            // Header spans: manufacturer 0-13, model number 14-28, version letter 29-33, version
            // number 34-39, serial number 40-63, all taken from the parent's BasicTeds.
            startBit = 0;
            int stopBit = startBit + 14 - 1;
            dataBits = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 15 - 1;
            dataBits = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 5 - 1;
            dataBits = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            dataBits = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 24 - 1;
            dataBits = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            // The 8-bit field at 64-71 gets the fixed value 80; its bounds are stored in
            // GlobalData before FillData, with ChecksumStart set to the stop bit 71 and
            // ChecksumStop to the start bit 64.
            dataBits = 80;
            GlobalData.ChecksumStart = stopBit;
            GlobalData.ChecksumStop = startBit;
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            // Bits 72-73 always hold 0.
            dataBits = 0;
            Utilities.FillData(stopBit, startBit, dataBits);

            // The template ID.
            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            // 32 is written to bits 74-81; Decode reads the matching span at 82-89 and discards
            // it.
            dataBits = 32;
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            // Unit is written as its raw int at bits 82-87.
            Utilities.FillData(stopBit, startBit, Unit);

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            float minimumPhysicalValue = 0f;
            // Physical values are written to 88-119 and 120-151 by passing the float itself to
            // FillData rather than a scaled code; float.TryParse uses the current culture,
            // matching the ToString that produced the text.
            if (!float.TryParse(MinimumPhysicalValue, out minimumPhysicalValue))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, minimumPhysicalValue);

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            float maximumPhysicalValue = 0f;
            if (!float.TryParse(MaximumPhysicalValue, out maximumPhysicalValue))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, maximumPhysicalValue);

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            // Full-scale electrical value takes the 2 bits at 152-153.
            Utilities.FillData(stopBit, startBit, FullScaleElectricalValue);

            startBit = stopBit + 1;
            stopBit = startBit + 7 - 1;
            // Resistance text is parsed as double and converted to a code by InvConRes with
            // Decode's ranges; the 7-bit pair lands at 154-167, the 10-bit pair at 168-187 and the
            // 16-bit pair at 188-219. tempval is overwritten by each parse.
            if (!double.TryParse(MinimumResistance7,out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 1300.0, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 7 - 1;
            if (!double.TryParse(MaximumResistance7, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 1300.0, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 10 - 1;
            if (!double.TryParse(MinimumResistance10, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 1e6, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 10 - 1;
            if (!double.TryParse(MaximumResistance10, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 1e6, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            if (!double.TryParse(MinimumResistance16, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 6.54e7, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            if (!double.TryParse(MaximumResistance16, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRes(0.0, 6.54e7, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            // The 32-bit resistances at 220-251 and 252-283 are parsed as floats and written
            // directly, with no range conversion.
            float minimumResistance32 = 0f;
            if (!float.TryParse(MinimumResistance32, out minimumResistance32))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, minimumResistance32);

            startBit = stopBit + 1;
            stopBit = startBit + 32 - 1;
            float maximumResistance32 = 0f;
            if (!float.TryParse(MaximumResistance32, out maximumResistance32))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, maximumResistance32);

            startBit = stopBit + 1;
            stopBit = startBit + 2 - 1;
            // Mapping method takes 284-285; response time then fills 286-291 and the two currents
            // 292-299 and 300-307, each converted with InvConRelRes using Decode's constants.
            Utilities.FillData(stopBit, startBit, MappingMethod);

            startBit = stopBit + 1;
            stopBit = startBit + 6 - 1;
            if (!double.TryParse(ResponseTime, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRelRes(1.0e-6, 7.8, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            if (!double.TryParse(ExcitationCurrentNominal, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRelRes(1.0e-6, 0.12, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 8 - 1;
            if (!double.TryParse(ExcitationCurrentMax, out tempval))
                throw new Exception();
            dataBits = Utilities.InvConRelRes(1.0e-6, 0.12, tempval);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 16 - 1;
            // The date code at 308-323 and the initials at 324-338 come from the Utilities
            // encoders; neither is parsed here, so neither can raise the plain Exception.
            dataBits = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 15 - 1;
            dataBits = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(stopBit, startBit, dataBits);

            startBit = stopBit + 1;
            stopBit = startBit + 12 - 1;
            int calibrationPeriod = 0;
            // Period and location are parsed as plain ints; the period fills bits 339-350.
            if (!int.TryParse(CalibrationPeriod, out calibrationPeriod))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, calibrationPeriod);

            startBit = stopBit + 1;
            stopBit = startBit + 11 - 1;
            int measurementLocationId = 0;
            if (!int.TryParse(MeasurementLocationId, out measurementLocationId))
                throw new Exception();
            Utilities.FillData(stopBit, startBit, measurementLocationId);
            // The location ID occupies 351-361, so 361 is stored as the last bit written before
            // the GlobalData.Data array is returned.
            GlobalData.Bits = stopBit;
            return GlobalData.Data;

        }
        #endregion
    }
}
