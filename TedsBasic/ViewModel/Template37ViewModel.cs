/*
 * Edits a Template37 record as bindable text and integer properties, and converts it to and from a
 * packed bit image. The constructor copies the model into the properties, and SaveToModel parses
 * them back into a new Template37. Decode walks a fixed sequence of bit fields: header values go
 * into the parent's BasicTeds and template values into this object's properties. Encode writes the
 * same sequence from bit 0 through the Utilities fill helpers and returns GlobalData.Data. Each
 * Decode step has a matching Encode step with the same width and the same conversion bounds, so a
 * field's width, position or bounds must change in both methods together.
 */
using System;
using System.ComponentModel;
using Core.Common;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Values live in two places: the header values sit in the parent's BasicTeds, and the template
    /// values sit in this class's own properties. Both Decode and Encode touch both places.
    /// </summary>
    public class Template37ViewModel : Core.Common.ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region properties
        /// <summary>
        /// The Template32 passed to the constructor. LoadFromModel reads it once, and SaveToModel
        /// builds a fresh object rather than writing back into it.
        /// </summary>
        private Template37 _model;
        /// <summary>
        /// Taken from ManufacturerService.Instance in the constructor and used in both directions:
        /// ManufacturerCodeToId when decoding the 14-bit manufacturer field, and EncodeManufacturer
        /// when encoding it.
        /// </summary>
        private Core.Services.ManufacturerService _manufacturerService;
        /// <summary>
        /// Its BasicTeds holds the manufacturer, model number, version letter, version number and
        /// serial number. Decode writes them there and Encode reads them back, so the parent and
        /// its BasicTeds must be non-null before either runs.
        /// </summary>
        private MainViewModel _parent;

        /// <summary>
        /// Most template values are kept as strings so the bound text can hold whatever is typed.
        /// They are parsed as numbers only in SaveToModel, with float.Parse, and in Encode, with
        /// Double.TryParse or float.TryParse. Each setter passes a name string to
        /// NotifyPropertyChanged, and that string must match the property name for bindings to
        /// refresh.
        /// </summary>
        private string _minimumtemperature;
        public string MinimumTemperature
        {
            get { return _minimumtemperature; }
            set
            {
                _minimumtemperature = value;
                this.NotifyPropertyChanged("MinimumTemperature");
            }
        }

        private string _maximumtemperature;
        public string MaximumTemperature
        {
            get { return _maximumtemperature; }
            set
            {
                _maximumtemperature = value;
                this.NotifyPropertyChanged("MaximumTemperature");
            }
        }

        private string _minimumelectricaloutput;
        public string MinimumElectricalOutput
        {
            get { return _minimumelectricaloutput; }
            set
            {
                _minimumelectricaloutput = value;
                this.NotifyPropertyChanged("MinimumElectricalOutput");
            }
        }

        private string _maxelectricaloutput;
        public string MaxElectricalOutput
        {
            get { return _maxelectricaloutput; }
            set
            {
                _maxelectricaloutput = value;
                this.NotifyPropertyChanged("MaxElectricalOutput");
            }
        }

        /// <summary>
        /// A plain int copied into and out of the bit image with no range scaling. Its field is 2
        /// bits wide, so only codes 0 to 3 fit.
        /// </summary>
        private int _r0resistance;
        public int R0Resistance
        {
            get { return _r0resistance; }
            set
            {
                _r0resistance = value;
                this.NotifyPropertyChanged("R0Resistance");
            }
        }

        /// <summary>
        /// Not the same as the int R0Resistance above: this is the text of a value carried in a
        /// 20-bit field through the ConRelRes and InvConRelRes pair with bounds 1 and 12500.
        /// </summary>
        private string _resistancer0;
        public string ResistanceR0
        {
            get { return _resistancer0; }
            set
            {
                _resistancer0 = value;
                this.NotifyPropertyChanged("ResistanceR0");
            }
        }

        /// <summary>
        /// Also a raw int with no scaling, held in a 3-bit field, so codes 0 to 7 fit.
        /// </summary>
        private int _rtdcurve;
        public int RTDCurve
        {
            get { return _rtdcurve; }
            set
            {
                _rtdcurve = value;
                this.NotifyPropertyChanged("RTDCurve");
            }
        }


        private string _cvdcoefficienta;
        public string CVDCoefficientA
        {
            get { return _cvdcoefficienta; }
            set
            {
                _cvdcoefficienta = value;
                this.NotifyPropertyChanged("CVDCoefficientA");
            }
        }

        private string _cvdcoefficientb;
        public string CVDCoefficientB
        {
            get { return _cvdcoefficientb; }
            set
            {
                _cvdcoefficientb = value;
                this.NotifyPropertyChanged("CVDCoefficientB");
            }
        }

        private string _cvdcoefficientc;
        public string CVDCoefficientC
        {
            get { return _cvdcoefficientc; }
            set
            {
                _cvdcoefficientc = value;
                this.NotifyPropertyChanged("CVDCoefficientC");
            }
        }

        /// <summary>
        /// The three ...32 coefficients each take a full 32-bit field. Decode reads them with
        /// ComputeSingle, and Encode hands the parsed float itself to FillData with no bounds,
        /// unlike the shorter CVDCoefficientA, B and C fields.
        /// </summary>
        private string _cvdcoefficienta32;
        public string CVDCoefficientA32
        {
            get { return _cvdcoefficienta32; }
            set
            {
                _cvdcoefficienta32 = value;
                this.NotifyPropertyChanged("CVDCoefficientA32");
            }
        }

        private string _cvdcoefficientb32;
        public string CVDCoefficientB32
        {
            get { return _cvdcoefficientb32; }
            set
            {
                _cvdcoefficientb32 = value;
                this.NotifyPropertyChanged("CVDCoefficientB32");
            }
        }

        private string _cvdcoefficientc32;
        public string CVDCoefficientC32
        {
            get { return _cvdcoefficientc32; }
            set
            {
                _cvdcoefficientc32 = value;
                this.NotifyPropertyChanged("CVDCoefficientC32");
            }
        }


        private string _sensorresponsetime;
        public string SensorResponseTime
        {
            get { return _sensorresponsetime; }
            set
            {
                _sensorresponsetime = value;
                this.NotifyPropertyChanged("SensorResponseTime");
            }
        }

        private string _excitationcurrentnominal;
        public string ExcitationCurrentNominal
        {
            get { return _excitationcurrentnominal; }
            set
            {
                _excitationcurrentnominal = value;
                this.NotifyPropertyChanged("ExcitationCurrentNominal");
            }
        }

        private string _excitationcurrentmax;
        public string ExcitationCurrentMax
        {
            get { return _excitationcurrentmax; }
            set
            {
                _excitationcurrentmax = value;
                this.NotifyPropertyChanged("ExcitationCurrentMax");
            }
        }
	
        /// <summary>
        /// LoadFromModel does not set this, so until Decode or the UI assigns it, it holds
        /// default(DateTime). That is the value Encode then passes to InvReturnDate.
        /// </summary>
        private DateTime _calibrationDate;
        public DateTime CalibrationDate 
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                this.NotifyPropertyChanged("CalibrationDate");
            }
        }

        /// <summary>
        /// Also left unset by LoadFromModel, so it is null until Decode or the UI fills it.
        /// </summary>
        private string _calibrationInitials;
        public string CalibrationInitials
        {
            get { return _calibrationInitials; }
            set
            {
                _calibrationInitials = value;
                this.NotifyPropertyChanged("CalibrationInitials");
            }
        }

        /// <summary>
        /// LoadFromModel sets this to "0" and Decode sets it from a 12-bit integer. Encode requires
        /// it to parse with int.TryParse, or Encode throws.
        /// </summary>
        private string _calibrationPeriod;
        public string CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set
            {
                _calibrationPeriod = value;
                this.NotifyPropertyChanged("CalibrationPeriod");
            }
        }

        private string _measurementLocationId;

        /// <summary>
        /// Set to "0" by LoadFromModel and from an 11-bit integer by Decode. Like
        /// CalibrationPeriod, it must parse as an int for Encode to succeed.
        /// </summary>
        public string MeasurementLocationId
        {
            get { return _measurementLocationId; }
            set
            {
                _measurementLocationId = value;
                this.NotifyPropertyChanged("MeasurementLocationId");
            }
        }


        #region IDataErrorInfo Members

        /// <summary>
        /// Error and the indexer both return null, which reports no error for the object or any
        /// property, so bindings never flag input. Text that is not a number fails only later, in
        /// SaveToModel or Encode.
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
        #endregion properties

        #region public methods
        /// <summary>
        /// _parent and _manufacturerService are set before LoadFromModel runs. LoadFromModel
        /// dereferences model for every field, so a null model throws here.
        /// </summary>
        public Template37ViewModel(Template37 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = Core.Services.ManufacturerService.Instance;
            this.LoadFromModel(_model);
        }

        /// <summary>
        /// Each numeric value is turned into text with ToString, which uses the current culture, as
        /// float.Parse and Double.TryParse do later, so the text parses again under the same
        /// culture. CalibrationPeriod and MeasurementLocationId are set to "0" rather than read
        /// from the model, and the date and initials are left alone.
        /// </summary>
        private void LoadFromModel(Template37 model)
        {
            this.MinimumTemperature = model.MinimumTemperature.ToString();
            this.MaximumTemperature = model.MaximumTemperature.ToString();
            this.MinimumElectricalOutput = model.MinimumElectricalOutput.ToString();
            this.MaxElectricalOutput = model.MaxElectricalOutput.ToString();
            this.R0Resistance = model.R0Resistance;
            this.ResistanceR0 = model.ResistanceR0.ToString();
            this.RTDCurve = model.RTDCurve;
            this.CVDCoefficientA = model.CVDCoefficientA.ToString();
            this.CVDCoefficientB = model.CVDCoefficientB.ToString();
            this.CVDCoefficientC = model.CVDCoefficientC.ToString();
            this.CVDCoefficientA32 = model.CVDCoefficientA32.ToString();
            this.CVDCoefficientB32 = model.CVDCoefficientB32.ToString();
            this.CVDCoefficientC32 = model.CVDCoefficientC32.ToString();
            this.SensorResponseTime = model.SensorResponseTime.ToString();
            this.ExcitationCurrentNominal = model.ExcitationCurrentNominal.ToString();
            this.ExcitationCurrentMax = model.ExcitationCurrentMax.ToString();
            this.CalibrationPeriod = "0";
            this.MeasurementLocationId = "0";
        }

        /// <summary>
        /// Builds a new Template37 from the properties and leaves _model unchanged. float.Parse
        /// throws FormatException on text that is not a number and ArgumentNullException on null.
        /// The calibration properties are not carried over. For example, "-50.5" becomes -50.5
        /// under a culture whose decimal separator is a period.
        /// </summary>
        public Template37 SaveToModel()
        {
            Template37 result = new Template37
            {
                MinimumTemperature = float.Parse(this.MinimumTemperature),
                MaximumTemperature = float.Parse(this.MaximumTemperature),
                MinimumElectricalOutput = float.Parse(this.MinimumElectricalOutput),
                MaxElectricalOutput = float.Parse(this.MaxElectricalOutput),
                R0Resistance = this.R0Resistance,
                ResistanceR0 = float.Parse(this.ResistanceR0),
                RTDCurve = this.RTDCurve,
                CVDCoefficientA = float.Parse(this.CVDCoefficientA),
                CVDCoefficientB = float.Parse(this.CVDCoefficientB),
                CVDCoefficientC = float.Parse(this.CVDCoefficientC),
                CVDCoefficientA32 = float.Parse(this.CVDCoefficientA32),
                CVDCoefficientB32 = float.Parse(this.CVDCoefficientB32),
                CVDCoefficientC32 = float.Parse(this.CVDCoefficientC32),
                SensorResponseTime = float.Parse(this.SensorResponseTime),
                ExcitationCurrentNominal = float.Parse(this.ExcitationCurrentNominal),
                ExcitationCurrentMax = float.Parse(this.ExcitationCurrentMax)
            };
            return result;

        }

        /// <summary>
        /// Reads fields with a cursor pair: bitstart is a field's first bit, bitend = bitstart +
        /// width - 1 is its last, and the next field starts at bitend + 1. ComputeValue is given
        /// only these positions, so the bit image it reads must already be in place before Decode
        /// is called.
        /// </summary>
        public void Decode(Boolean locked = false)
        {
            int plainTextInt = 0;
            var bitend = 0; //Index to tell where the decoding is up to as it moves along decoding each value.
            var bitstart = 0;
            // Decoding starts at bit 8, and Encode starts writing at bit 0: the reader returns the
            // memory one byte later, after its operation code.
            bitstart = 8;
            // Worked example: the manufacturer field spans bits 8 to 21 (8 + 14 - 1), so the model
            // number runs from 22 to 36.
            bitend = bitstart + 14 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // The raw 14-bit code passes through the manufacturer service to become the id stored
            // in BasicTeds. Encode makes the reverse trip with EncodeManufacturer.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(plainTextInt);
            bitstart = bitend + 1;
            bitend = bitstart + 15 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            _parent.BasicTeds.ModelNumber = plainTextInt;
            bitstart = bitend + 1;
            bitend = bitstart + 5 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // The 5-bit code becomes a letter through VersionLetter. Encode writes the same field
            // with EncodeVersionLetter.
            string v = Utilities.VersionLetter(plainTextInt);
            _parent.BasicTeds.VersionLetter = v;
            bitstart = bitend + 1;
            bitend = bitstart + 6 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            _parent.BasicTeds.VersionNumber = plainTextInt;
            bitstart = bitend + 1;
            bitend = bitstart + 24 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // The 24-bit serial spans bits 48 to 71 in Decode's numbering, which closes the
            // header.
            _parent.BasicTeds.SerialNumber = plainTextInt;
            bitstart = bitend + 1;
            bitend = bitstart + 8 - 1;
            // This 8-bit field, bits 72 to 79, goes into plainTextInt and is overwritten by the
            // next read. Nothing from it is stored; the read only moves the cursor past it.
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // checksum start and stop.. no need to set
            bitstart = bitend + 1;
            bitend = bitstart + 2 - 1;
            // The 2-bit field at bits 80 and 81 is read and dropped in the same way.
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            bitstart = bitend + 1;
            bitend = bitstart + 8 - 1;
            // The 8-bit template ID, which Encode writes after the 2-bit field.
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            #region template data
            // Template data starts here, at bit 90 in Decode's numbering and bit 82 in Encode's.
            // Each scaled field converts its raw code with the same bounds that Encode passes to
            // the matching inverse helper.
            bitstart = bitend + 1;
            bitend = bitstart + 11 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // ConRes receives the bounds -200 and 1846 and the 11-bit code. Encode produces that
            // code with InvConRes(-200, 1846, ...), so the two pairs of bounds must stay
            // identical.
            double t = Core.Common.Utilities.ConRes(-200, 1846, plainTextInt);
            this.MinimumTemperature = t.ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 11 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.MaximumTemperature = Core.Common.Utilities.ConRes(-200, 1846, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 11 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // Minimum output uses bounds 0 and 2050 in an 11-bit field, while maximum output below
            // uses 0 and 8200 in a 13-bit field, so the two conversions are not interchangeable.
            this.MinimumElectricalOutput = Core.Common.Utilities.ConRes(0, 2050, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 13 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.MaxElectricalOutput = Core.Common.Utilities.ConRes(0, 8200, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 2 - 1;
            // Kept as the raw 2-bit code, with no ConRes step.
            this.R0Resistance = Core.Common.Utilities.ComputeValue(bitend, bitstart);

            bitstart = bitend + 1;
            bitend = bitstart + 20 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // ConRelRes, not ConRes, is used for this 20-bit field and for the response time and
            // excitation currents below. Encode pairs each of these with InvConRelRes.
            this.ResistanceR0 = Core.Common.Utilities.ConRelRes(1, 12500, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 3 - 1;
            // The raw 3-bit code, stored without conversion.
            this.RTDCurve = Core.Common.Utilities.ComputeValue(bitend, bitstart);

            bitstart = bitend + 1;
            bitend = bitstart + 13 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // The three shorter coefficient fields are 13, 10 and 7 bits wide, and each has its
            // own bounds. For CVDCoefficientC, the bounds are passed as 0.000000000006 then
            // -0.000000000003, the same order Encode uses.
            this.CVDCoefficientA = Core.Common.Utilities.ConRes(0.0038, 0.004, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 10 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.CVDCoefficientB = Core.Common.Utilities.ConRes(-0.00000061, -0.00000056, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 7 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.CVDCoefficientC = Core.Common.Utilities.ConRes(0.000000000006, -0.000000000003, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 32 - 1;
            // ComputeSingle reads the whole 32-bit field and its result is kept as text. Encode
            // writes a float back into the same 32 bits.
            this.CVDCoefficientA32 = Core.Common.Utilities.ComputeSingle(bitend, bitstart).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 32 - 1;
            this.CVDCoefficientB32 = Core.Common.Utilities.ComputeSingle(bitend, bitstart).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 32 - 1;
            this.CVDCoefficientC32 = Core.Common.Utilities.ComputeSingle(bitend, bitstart).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 6 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // The 6-bit response time and the two 8-bit currents all use ConRelRes with a lower
            // bound of 0.000001. The two currents share the upper bound 0.12.
            this.SensorResponseTime = Core.Common.Utilities.ConRelRes(0.000001, 7.9, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 8 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.ExcitationCurrentNominal = Core.Common.Utilities.ConRelRes(0.000001, 0.12, plainTextInt).ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 8 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.ExcitationCurrentMax = Core.Common.Utilities.ConRelRes(0.000001, 0.12, plainTextInt).ToString();
            #endregion templatedata
            // Calibration data follows the template data: a 16-bit date through ReturnDate, 15-bit
            // initials, a 12-bit period and an 11-bit location id. The last of these ends at bit
            // 362 in Decode's numbering.
            bitstart = bitend + 1;
            bitend = bitstart + 16 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            string calibrationInitials = "";
            DateTime date = Utilities.ReturnDate(plainTextInt);
            this.CalibrationDate = date;

            bitstart = bitend + 1;
            bitend = bitstart + 15 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            calibrationInitials = Utilities.DecodeCalibrationInitials(plainTextInt);
            this.CalibrationInitials = calibrationInitials;

            bitstart = bitend + 1;
            bitend = bitstart + 12 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            // Period and location id are raw integers kept as text, which is the form Encode's
            // int.TryParse expects.
            this.CalibrationPeriod = plainTextInt.ToString();

            bitstart = bitend + 1;
            bitend = bitstart + 11 - 1;
            plainTextInt = Utilities.ComputeValue(bitend, bitstart);
            this.MeasurementLocationId = plainTextInt.ToString();
        }

        /// <summary>
        /// Writes every field with FillData in the same order and widths that Decode reads, but
        /// counting from bit 0. It records the last bit index in GlobalData.Bits and returns
        /// GlobalData.Data. Each numeric text property must parse; otherwise a plain Exception with
        /// no message is thrown, after the earlier fields have already been passed to FillData. The
        /// brace blocks only scope each field's locals, such as fVal and intVal.
        /// </summary>
        public byte[] Encode()
        {
            var bitend = 0; //Index to tell where the encoding is up to as it moves along encoding each value.
            var bitstart = 0;
            int valNum = 0;
            Double val = 0;
            bitstart = 0;

            {
                // The manufacturer fills bits 0 to 13. After the model, version and serial fields,
                // the header ends at bit 63, exactly 64 bits.
                bitend = bitstart + 14 - 1;
                valNum = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 15 - 1;
                valNum = _parent.BasicTeds.ModelNumber;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 5 - 1;
                // EncodeVersionLetter is the counterpart of VersionLetter in Decode, for the 5
                // bits at 29 to 33.
                valNum = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 6 - 1;
                valNum = _parent.BasicTeds.VersionNumber;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 24 - 1;
                valNum = _parent.BasicTeds.SerialNumber;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            #region checksum
            {
                // This 8-bit slot spans bits 64 to 71 and is filled with the constant 80.
                // ChecksumStart receives its end bit, 71, and ChecksumStop its start bit, 64.
                bitend = bitstart + 8 - 1;
                valNum = 80;
                GlobalData.ChecksumStart = bitend;
                GlobalData.ChecksumStop = bitstart;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                // A 2-bit zero goes into bits 72 and 73.
                bitend = bitstart + 2 - 1;
                valNum = 0;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 8 - 1;
                // The constant 37 fills bits 74 to 81. Decode reads past this slot without storing
                // it.
                valNum = 37;
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            #endregion
            {
                // This first template field spans bits 82 to 92. Double.TryParse uses the current
                // culture, so "-50.5" parses only where the period is the decimal separator. If
                // parsing fails, the thrown Exception stops Encode here.
                bitend = bitstart + 11 - 1;
                if (!Double.TryParse(this.MinimumTemperature, out val))
                    throw new Exception();
                // InvConRes builds the 11-bit code with the same -200 and 1846 bounds that Decode
                // gives ConRes.
                valNum = Utilities.InvConRes(-200, 1846, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 11 - 1;
                if (!Double.TryParse(this.MaximumTemperature, out val))
                    throw new Exception();
                valNum = Utilities.InvConRes(-200, 1846, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 11 - 1;
                if (!Double.TryParse(this.MinimumElectricalOutput, out val))
                    throw new Exception();
                valNum = Utilities.InvConRes(0, 2050, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 13 - 1;
                if (!Double.TryParse(this.MaxElectricalOutput, out val))
                    throw new Exception();
                valNum = Utilities.InvConRes(0, 8200, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 2 - 1;
                // The raw int goes into bits 128 and 129, which hold only codes 0 to 3.
                Utilities.FillData(bitend, bitstart, this.R0Resistance);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 20 - 1;
                if (!Double.TryParse(this.ResistanceR0, out val))
                    throw new Exception();
                // InvConRelRes with bounds 1 and 12500 fills bits 130 to 149. It is the
                // counterpart of ConRelRes in Decode.
                valNum = Utilities.InvConRelRes(1, 12500, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 3 - 1;
                // The raw int goes into bits 150 to 152, which hold codes 0 to 7.
                Utilities.FillData(bitend, bitstart, this.RTDCurve);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 13 - 1;
                if (!Double.TryParse(this.CVDCoefficientA, out val))
                    throw new Exception();
                // CVDCoefficientA fills bits 153 to 165, B fills 166 to 175, and C fills 176 to
                // 182.
                valNum = Utilities.InvConRes(0.0038, 0.004, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 10 - 1;
                if (!Double.TryParse(this.CVDCoefficientB, out val))
                    throw new Exception();
                valNum = Utilities.InvConRes(-0.00000061, -0.00000056, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 7 - 1;
                if (!Double.TryParse(this.CVDCoefficientC, out val))
                    throw new Exception();
                valNum = Utilities.InvConRes(0.000000000006, -0.000000000003, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 32 - 1;
                float fVal = 0;
                // float.TryParse feeds the float overload of FillData, which receives the value
                // itself rather than a scaled code. A32 fills bits 183 to 214, B32 fills 215 to
                // 246, and C32 fills 247 to 278.
                if (!float.TryParse(this.CVDCoefficientA32, out fVal))
                    throw new Exception();
                Utilities.FillData(bitend, bitstart, fVal);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 32 - 1;
                float fVal = 0;
                if (!float.TryParse(this.CVDCoefficientB32, out fVal))
                    throw new Exception();
                Utilities.FillData(bitend, bitstart, fVal);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 32 - 1;
                float fVal = 0;
                if (!float.TryParse(this.CVDCoefficientC32, out fVal))
                    throw new Exception();
                Utilities.FillData(bitend, bitstart, fVal);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 6 - 1;
                if (!Double.TryParse(this.SensorResponseTime, out val))
                    throw new Exception();
                // The response time takes bits 279 to 284, and the nominal and maximum currents
                // then take 285 to 292 and 293 to 300.
                valNum = Utilities.InvConRelRes(0.000001, 7.9, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 8 - 1;
                if (!Double.TryParse(this.ExcitationCurrentNominal, out val))
                    throw new Exception();
                valNum = Utilities.InvConRelRes(0.000001, 0.12, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 8 - 1;
                if (!Double.TryParse(this.ExcitationCurrentMax, out val))
                    throw new Exception();
                valNum = Utilities.InvConRelRes(0.000001, 0.12, val);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 16 - 1;
                // InvReturnDate turns CalibrationDate into the 16-bit code at bits 301 to 316, the
                // counterpart of ReturnDate in Decode.
                valNum = Utilities.InvReturnDate(this.CalibrationDate);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 15 - 1;
                // The initials take bits 317 to 331. LoadFromModel never sets CalibrationInitials,
                // so unless Decode or the UI has set it, null is handed to
                // EncodeCalibrationInitials.
                valNum = Utilities.EncodeCalibrationInitials(this.CalibrationInitials);
                Utilities.FillData(bitend, bitstart, valNum);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 12 - 1;
                int intVal = 0;
                // The period is written as a plain int in bits 332 to 343, with no scaling,
                // matching Decode's raw read.
                if (!int.TryParse(this.CalibrationPeriod, out intVal))
                    throw new Exception();
                Utilities.FillData(bitend, bitstart, intVal);
                bitstart = bitend + 1;
            }
            {
                bitend = bitstart + 11 - 1;
                int intVal = 0;
                // The location id fills bits 344 to 354. This last block does not advance
                // bitstart, so bitend still marks the final bit afterwards.
                if (!int.TryParse(this.MeasurementLocationId, out intVal))
                    throw new Exception();
                Utilities.FillData(bitend, bitstart, intVal);
            }


            // GlobalData.Bits receives 354, the index of the last bit written, which is one less
            // than the 355 bits filled.
            GlobalData.Bits = bitend;
            // Returns whatever GlobalData.Data holds. Of the GlobalData members, this method sets
            // only Bits and the two checksum bounds directly.
            return GlobalData.Data;
        }
        #endregion public methods
    }
}
