/*
 * Holds the values of a template 35 record as text and integer properties that raise change
 * notifications, and moves them between three forms: a Template35 object, GlobalData's bit buffer
 * and the parent's BasicTeds. The constructor copies a Template35 into the properties, and
 * SaveToModel parses them back into a new one. Decode reads a fixed sequence of bit fields through
 * Utilities.ComputeValue, sending the identification fields to _parent.BasicTeds and the rest to
 * these properties. Encode writes the same widths in the same order through Utilities.FillData and
 * returns GlobalData.Data, and each scaled field uses the same bounds in both directions.
 */
using System;
using System.ComponentModel;
using Core.Services;
using Core.Common;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Needs its MainViewModel parent at construction, because Decode writes into parent.BasicTeds
    /// and Encode reads from it.
    /// </summary>
    public class Template35ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        /// <summary>
        /// The Template35 given at construction; SaveToModel builds a new object rather than
        /// updating this one.
        /// </summary>
        private Template35 _model;
        /// <summary>
        /// Set from ManufacturerService.Instance in the constructor; it converts the manufacturer
        /// between the 14-bit code in the bit layout and the id held in BasicTeds.
        /// </summary>
        private ManufacturerService _manufacturerService;
        private MainViewModel _parent;
        /// <summary>
        /// Numeric values are held as strings and parsed only in SaveToModel, with float.Parse, and
        /// in Encode, with double.TryParse, so bound text is stored unchecked and a non-numeric
        /// entry fails only there.
        /// </summary>
        private string _negativefullscalestrain;
        private string _positivefullscalestrain;
        private string _minimumelectricaloutput;
        private string _maxmimumelectricaloutput;
        /// <summary>
        /// GageType and TypeOfBridge are plain integers read raw from 5 and 2 bits, so decoded
        /// values lie in 0 to 31 and 0 to 3.
        /// </summary>
        private int _gagetype;
        private string _gagefactor;
        private string _transversesensitiviy;
        private string _zerooffsetafterinstallation;
        private string _poissoncoefficientafterinstallation;
        private string _youngsmodulus;
        private string _areofeachgageelement;
        private int _typeofbridge;
        private string _resistanceofeachbridgeelement;
        private string _responsetime;
        private string _excitationvoltagenominal;
        private string _excitationvoltagemax;
        /// <summary>
        /// The calibration fields and the location id are not read from or written to Template35 by
        /// this class; they come from Decode, from a binding, or for period and location from the
        /// "0" set in LoadFromModel.
        /// </summary>
        private DateTime _calibrationDate;
        private string _calibrationInitials;
        private string _calibrationPeriod;
        private string _measurementLocationId;

        /// <summary>
        /// Each setter stores the value and raises NotifyPropertyChanged with the property's name
        /// as a literal, even when the value is unchanged; renaming a property means changing its
        /// string too, or bindings stop updating.
        /// </summary>
        public string NegativeFullScaleStrain
        {
            get { return _negativefullscalestrain; }
            set { _negativefullscalestrain = value;
            NotifyPropertyChanged("NegativeFullScaleStrain");}
        }

        public string PositiveFullScaleStrain
        {
            get { return _positivefullscalestrain; }
            set { _positivefullscalestrain = value;
            NotifyPropertyChanged("PositiveFullScaleStrain");}
        }

        public string MinimumElectricalOutput
        {
            get { return _minimumelectricaloutput; }
            set { _minimumelectricaloutput = value;
            NotifyPropertyChanged("MinimumElectricalOutput");}
        }

        /// <summary>
        /// The spelling MaxmimumElectricalOutput is shared by the property, its notification string
        /// and the Template35 member, and bindings have to use it as well.
        /// </summary>
        public string MaxmimumElectricalOutput
        {
            get { return _maxmimumelectricaloutput; }
            set { _maxmimumelectricaloutput = value;
            NotifyPropertyChanged("MaxmimumElectricalOutput");}
        }

        public int GageType
        {
            get { return _gagetype; }
            set { _gagetype = value;
            NotifyPropertyChanged("GageType");}
        }

        public string GageFactor
        {
            get { return _gagefactor; }
            set { _gagefactor = value;
            NotifyPropertyChanged("GageFactor");}
        }

        public string TransverseSensitiviy
        {
            get { return _transversesensitiviy; }
            set { _transversesensitiviy = value;
            NotifyPropertyChanged("TransverseSensitiviy");}
        }

        public string ZeroOffsetAfterInstallation
        {
            get { return _zerooffsetafterinstallation; }
            set { _zerooffsetafterinstallation = value;
            NotifyPropertyChanged("ZeroOffsetAfterInstallation");}
        }

        public string PoissonCoefficientAfterInstallation
        {
            get { return _poissoncoefficientafterinstallation; }
            set { _poissoncoefficientafterinstallation = value;
            NotifyPropertyChanged("PoissonCoefficientAfterInstallation");}
        }

        public string YoungsModulus
        {
            get { return _youngsmodulus; }
            set { _youngsmodulus = value;
            NotifyPropertyChanged("YoungsModulus");}
        }

        public string AreOfEachGageElement
        {
            get { return _areofeachgageelement; }
            set { _areofeachgageelement = value;
            NotifyPropertyChanged("AreOfEachGageElement");}
        }

        public int TypeOfBridge
        {
            get { return _typeofbridge; }
            set { _typeofbridge = value;
            NotifyPropertyChanged("TypeOfBridge");}
        }

        public string ResistanceOfEachBridgeElement
        {
            get { return _resistanceofeachbridgeelement; }
            set { _resistanceofeachbridgeelement = value;
            NotifyPropertyChanged("ResistanceOfEachBridgeElement");}
        }

        public string ResponseTime
        {
            get { return _responsetime; }
            set { _responsetime = value;
            NotifyPropertyChanged("ResponseTime");}
        }

        public string ExcitationVoltageNominal
        {
            get { return _excitationvoltagenominal; }
            set { _excitationvoltagenominal = value;
            NotifyPropertyChanged("ExcitationVoltageNominal");}
        }

        public string ExcitationVoltageMax
        {
            get { return _excitationvoltagemax; }
            set { _excitationvoltagemax = value;
            NotifyPropertyChanged("ExcitationVoltageMax");}
        }

        /// <summary>
        /// Holds whatever Utilities.ReturnDate produces in Decode; before Decode or a binding sets
        /// it, it is default(DateTime).
        /// </summary>
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set { _calibrationDate = value;
            NotifyPropertyChanged("CalibrationDate");}
        }

        public string CalibrationInitials
        {
            get { return _calibrationInitials; }
            set { _calibrationInitials = value;
            NotifyPropertyChanged("CalibrationInitials");}
        }

        public string CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set { _calibrationPeriod = value;
            NotifyPropertyChanged("CalibrationPeriod");}
        }

        public string MeasurementLocationId
        {
            get { return _measurementLocationId; }
            set { _measurementLocationId = value;
            NotifyPropertyChanged("MeasurementLocationId");}
        }

        /// <summary>
        /// Error and the indexer return null for every request, so binding validation through
        /// IDataErrorInfo never reports an error; bad numbers surface only as exceptions from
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

        /// <summary>
        /// _parent and _manufacturerService are set before LoadFromModel runs, and a null model
        /// throws NullReferenceException there on the first member access.
        /// </summary>
        public Template35ViewModel(Template35 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            LoadFromModel(_model);
        }

        /// <summary>
        /// Floats become text with ToString under the current culture, the same culture float.Parse
        /// in SaveToModel and double.TryParse in Encode use, so the text parses back on the same
        /// machine.
        /// </summary>
        private void LoadFromModel(Template35 model)
        {
            NegativeFullScaleStrain = model.NegativeFullScaleStrain.ToString();
            PositiveFullScaleStrain = model.PositiveFullScaleStrain.ToString();
            MinimumElectricalOutput = model.MinimumElectricalOutput.ToString();
            MaxmimumElectricalOutput = model.MaxmimumElectricalOutput.ToString();
            // Integers are copied as they are, with no check against the 5-bit and 2-bit widths
            // they are written into.
            GageType = model.GageType;
            GageFactor = model.GageFactor.ToString();
            TransverseSensitiviy = model.TransverseSensitiviy.ToString();
            ZeroOffsetAfterInstallation = model.ZeroOffsetAfterInstallation.ToString();
            PoissonCoefficientAfterInstallation = model.PoissonCoefficientAfterInstallation.ToString();
            YoungsModulus = model.YoungsModulus.ToString();
            AreOfEachGageElement = model.AreOfEachGageElement.ToString();
            TypeOfBridge = model.TypeOfBridge;
            ResistanceOfEachBridgeElement = model.ResistanceOfEachBridgeElement.ToString();
            ResponseTime = model.ResponseTime.ToString();
            ExcitationVoltageNominal = model.ExcitationVoltageNominal.ToString();
            ExcitationVoltageMax = model.ExcitationVoltageMax.ToString();
            // Period and location are set to "0" rather than taken from the model, which lets
            // Encode's int.TryParse succeed before any Decode; CalibrationDate and
            // CalibrationInitials are left as they are.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }

        /// <summary>
        /// Returns a new Template35 carrying the sixteen fields LoadFromModel reads; calibration
        /// and location values are not included. float.Parse throws FormatException on text that is
        /// not a number and ArgumentNullException on null, so one bad field aborts the whole save.
        /// </summary>
        public Template35 SaveToModel()
        {
            return new Template35
            {
                NegativeFullScaleStrain = float.Parse(NegativeFullScaleStrain),
                PositiveFullScaleStrain = float.Parse(PositiveFullScaleStrain),
                MinimumElectricalOutput = float.Parse(MinimumElectricalOutput),
                MaxmimumElectricalOutput = float.Parse(MaxmimumElectricalOutput),
                GageType = GageType,
                GageFactor = float.Parse(GageFactor),
                TransverseSensitiviy = float.Parse(TransverseSensitiviy),
                ZeroOffsetAfterInstallation = float.Parse(ZeroOffsetAfterInstallation),
                PoissonCoefficientAfterInstallation = float.Parse(PoissonCoefficientAfterInstallation),
                YoungsModulus = float.Parse(YoungsModulus),
                AreOfEachGageElement = float.Parse(AreOfEachGageElement),
                TypeOfBridge = TypeOfBridge,
                ResistanceOfEachBridgeElement = float.Parse(ResistanceOfEachBridgeElement),
                ResponseTime = float.Parse(ResponseTime),
                ExcitationVoltageNominal = float.Parse(ExcitationVoltageNominal),
                ExcitationVoltageMax = float.Parse(ExcitationVoltageMax)
            };
        }

        /// <summary>
        /// Reads fields in bit order. Each step takes the next width, with last as the last bit and
        /// start as the first, and then moves start one past last. Changing any width shifts every
        /// later field. The locked argument is not used.
        /// </summary>
        public void Decode(bool locked = false)
        {
            // data is reused for every field, and each value is consumed before the next
            // ComputeValue call overwrites it.
            int data;
            int last = 0;
            int start = 0;
            start = 8;
            // With a width of 14 and a start of 8, last is 8 + 14 - 1 = 21, so bits 8 through 21
            // are read.
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            // The 14-bit code becomes an id through ManufacturerCodeToId; this field and the next
            // four go to the parent's BasicTeds instead of this view model, so they are shared
            // through the parent.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(data);
            start = last + 1;

            // The model number occupies bits 22 through 36 and is stored as the raw integer.
            last = start + 15 - 1;
            data = Utilities.ComputeValue(last, start);
            _parent.BasicTeds.ModelNumber = data;
            start = last + 1;

            last = start + 5 - 1;
            data = Utilities.ComputeValue(last, start);
            // VersionLetter turns the 5-bit number into the text stored in
            // BasicTeds.VersionLetter; Encode reverses it with EncodeVersionLetter.
            string temp_four = Utilities.VersionLetter(data);
            _parent.BasicTeds.VersionLetter = temp_four;
            start = last + 1;

            last = start + 6 - 1;
            data = Utilities.ComputeValue(last, start);
            _parent.BasicTeds.VersionNumber = data;
            start = last + 1;

            // The serial number is 24 bits wide, bits 48 through 71 of the read.
            last = start + 24 - 1;
            data = Utilities.ComputeValue(last, start);
            _parent.BasicTeds.SerialNumber = data;
            start = last + 1;

            // These three fields, 8, 2 and 8 bits wide, are read only to advance the position, and
            // their values are discarded. Encode writes the checksum placeholder, a 2-bit zero and
            // the template ID here.
            last = start + 8 - 1;
            data = Utilities.ComputeValue(last, start);
            start = last + 1;

            last = start + 2 - 1;
            data = Utilities.ComputeValue(last, start);
            start = last + 1;

            last = start + 8 - 1;
            data = Utilities.ComputeValue(last, start);
            start = last + 1;

            //# NegativeFullScaleStrain
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            // ConRes is given the bounds -0.4 and 0.4 with the 14-bit code, and Encode passes the
            // same bounds to InvConRes, so both sides have to change together. Because the 82
            // header bits end at bit 89, this field is read from bits 90 through 103.
            NegativeFullScaleStrain = Utilities.ConRes(-0.4, 0.4, data).ToString();
            start = last + 1;

            //# PositiveFullScaleStrain
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            PositiveFullScaleStrain = Utilities.ConRes(-0.4, 0.4, data).ToString();
            start = last + 1;

            //# MinimumElectricalOutput
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            MinimumElectricalOutput = Utilities.ConRes(-1, 1, data).ToString();
            start = last + 1;

            //# MaxmimumElectricalOutput
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            MaxmimumElectricalOutput = Utilities.ConRes(-1, 1, data).ToString();
            start = last + 1;

            //# GageType
            last = start + 5 - 1;
            data = Utilities.ComputeValue(last, start);
            // GageType is taken as the raw 5-bit value, 0 to 31, without scaling.
            GageType = data;
            start = last + 1;

            //# GageFactor
            last = start + 13 - 1;
            data = Utilities.ComputeValue(last, start);
            // GageFactor goes through ConRelRes rather than ConRes, as do the area, resistance and
            // response-time fields; Encode pairs each with InvConRelRes and the same two
            // arguments, here 1.5 and 1500.
            GageFactor = Utilities.ConRelRes(1.5, 1500, data).ToString();
            start = last + 1;

            //# TransverseSensitiviy
            last = start + 9 - 1;
            data = Utilities.ComputeValue(last, start);
            TransverseSensitiviy = Utilities.ConRes(-5, 5, data).ToString();
            start = last + 1;

            //# ZeroOffsetAfterInstallation
            last = start + 20 - 1;
            data = Utilities.ComputeValue(last, start);
            // This is the widest template field, at 20 bits, with bounds -0.05 and 0.05.
            ZeroOffsetAfterInstallation = Utilities.ConRes(-0.05, 0.05, data).ToString();
            start = last + 1;

            //# PoissonCoefficientAfterInstallation
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            PoissonCoefficientAfterInstallation = Utilities.ConRes(0, 1, data).ToString();
            start = last + 1;

            //# YoungsModulus
            last = start + 14 - 1;
            data = Utilities.ComputeValue(last, start);
            // Math.Pow(10, 12) * 1.6 gives the upper bound 1.6e12, and Encode computes the same
            // expression.
            YoungsModulus = Utilities.ConRes(0, Math.Pow(10, 12) * 1.6, data).ToString();
            start = last + 1;

            //# AreOfEachGageElement
            last = start + 7 - 1;
            data = Utilities.ComputeValue(last, start);
            AreOfEachGageElement = Utilities.ConRelRes(0.2, 3250, data).ToString();
            start = last + 1;

            //# TypeOfBridge
            last = start + 2 - 1;
            data = Utilities.ComputeValue(last, start);
            // TypeOfBridge is the raw 2-bit value, 0 to 3.
            TypeOfBridge = data;
            start = last + 1;

            //# ResistanceOfEachBridgeElement
            last = start + 13 - 1;
            data = Utilities.ComputeValue(last, start);
            // 5e1 is 50, the value Encode writes as a literal; 7.9 is the second argument on both
            // sides.
            ResistanceOfEachBridgeElement = Utilities.ConRelRes(5e1, 7.9, data).ToString();
            start = last + 1;

            //# ResponseTime
            last = start + 6 - 1;
            data = Utilities.ComputeValue(last, start);
            // Uses the same second argument, 7.9, as the resistance field, with 1e-6 as the first.
            ResponseTime = Utilities.ConRelRes(1e-6, 7.9, data).ToString();
            start = last + 1;

            //# ExcitationVoltageNominal
            last = start + 8 - 1;
            data = Utilities.ComputeValue(last, start);
            // Both excitation voltages share the 8-bit width and the bounds 0.1 and 25.5.
            ExcitationVoltageNominal = Utilities.ConRes(0.1, 25.5, data).ToString();
            start = last + 1;

            //# ExcitationVoltageMax
            last = start + 8 - 1;
            data = Utilities.ComputeValue(last, start);
            ExcitationVoltageMax = Utilities.ConRes(0.1, 25.5, data).ToString();
            start = last + 1;

            //# CalibrationDate
            last = start + 16 - 1;
            data = Utilities.ComputeValue(last, start);
            // The locals _calibrationDate and _calibrationInitials hide the fields of the same
            // name; the assignment through the property is what updates the field and raises the
            // notification.
            var _calibrationDate = Utilities.ReturnDate(data);
            CalibrationDate = _calibrationDate;
            start = last + 1;

            //# CalibrationInitials
            last = start + 15 - 1;
            data = Utilities.ComputeValue(last, start);
            var _calibrationInitials = Utilities.DecodeCalibrationInitials(data);
            CalibrationInitials = _calibrationInitials;
            start = last + 1;

            //# CalibrationPeriod
            last = start + 12 - 1;
            data = Utilities.ComputeValue(last, start);
            // CalibrationPeriod and the location id are kept as the decimal text of their raw
            // 12-bit and 11-bit integers, without scaling.
            CalibrationPeriod = data.ToString();
            start = last + 1;

            //# Location
            last = start + 11 - 1;
            // The 311 bits of the layout put Decode's last bit at 8 + 311 - 1 = 318, one byte past
            // the 310 that Encode stores in GlobalData.Bits.
            data = Utilities.ComputeValue(last, start);
            // This is the last field, so start is not advanced.
            MeasurementLocationId = data.ToString();
        }

        /// <summary>
        /// Packs the fields into the shared bit buffer through FillData and returns
        /// GlobalData.Data.
        /// </summary>
        public byte[] Encode()
        {
            // data carries each integer to FillData, and data2 carries each parsed double to
            // InvConRes or InvConRelRes.
            int start = 0;
            int data = 0;
            double data2;

            // Writing starts at bit 0 and Decode starts reading at bit 8, one byte later, as the
            // reader returns the memory after its operation code. Any change to the layout has to
            // keep these two offsets consistent.
            start = 0;
            //# manufacturer
            int MANUFACTURER_LAST = start + 14 - 1;
            // EncodeManufacturer turns BasicTeds.ManufacturerId back into the 14-bit code that
            // Decode passes to ManufacturerCodeToId.
            data = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(MANUFACTURER_LAST, start, data);
            start = MANUFACTURER_LAST + 1;

            int MODEL_LAST = start + 15 - 1; //model
            // The identification values are read from the parent's BasicTeds at the time of the
            // call, so Encode writes whatever it holds then.
            data = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(MODEL_LAST, start, data);
            start = MODEL_LAST + 1;

            int VERSION_LETTER_LAST = start + 5 - 1; //version letter
            data = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(VERSION_LETTER_LAST, start, data);
            start = VERSION_LETTER_LAST + 1;

            int VERSION_NUMBER_LAST = start + 6 - 1; //version number
            data = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(VERSION_NUMBER_LAST, start, data);
            start = VERSION_NUMBER_LAST + 1;

            int SERIAL_NUMBER_LAST = start + 24 - 1; //serial number
            data = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(SERIAL_NUMBER_LAST, start, data);
            start = SERIAL_NUMBER_LAST + 1;

            // The checksum byte spans bits 64 through 71, since 14 + 15 + 5 + 6 + 24 = 64 bits
            // come before it.
            int CHECKSUM_LAST = start + 8 - 1;
            data = 80;
            // ChecksumStart receives the higher bound, 71, and ChecksumStop the lower, 64; the
            // value 80 fills the byte.
            GlobalData.ChecksumStart = CHECKSUM_LAST;
            GlobalData.ChecksumStop = start;
            Utilities.FillData(CHECKSUM_LAST, start, data);
            start = CHECKSUM_LAST + 1;

            // Two zero bits at 72 and 73 are followed by the template id 35 in bits 74 through 81;
            // Decode reads all three fields without checking them.
            int RESERVEDLAST = start + 2 - 1;
            data = 0;
            Utilities.FillData(RESERVEDLAST, start, data);
            start = RESERVEDLAST + 1;
            int TEMPLATE_ID_LAST = start + 8 - 1;
            data = 35;
            Utilities.FillData(TEMPLATE_ID_LAST, start, data);
            start = TEMPLATE_ID_LAST + 1;


            int NEGATIVE_FULL_SCALE_STRAIN_LAST = start + 14 - 1; //NegativeFullScaleStrain
            // Each scaled field follows the same steps: parse the text as a double, throw a bare
            // Exception if that fails, convert with the helper and bounds Decode uses, then write.
            // Fields before a failing one are already in the buffer when the exception escapes.
            if (!double.TryParse(NegativeFullScaleStrain, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-0.4, 0.4, data2);
            Utilities.FillData(NEGATIVE_FULL_SCALE_STRAIN_LAST, start, data);
            start = NEGATIVE_FULL_SCALE_STRAIN_LAST + 1;

            int POSITIVE_FULL_SCALE_STRAIN_LAST = start + 14 - 1; //PositiveFullScaleStrain
            if (!double.TryParse(PositiveFullScaleStrain, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-0.4, 0.4, data2);
            Utilities.FillData(POSITIVE_FULL_SCALE_STRAIN_LAST, start, data);
            start = POSITIVE_FULL_SCALE_STRAIN_LAST + 1;

            int MINIMUM_ELECTRICAL_OUTPUT_LAST = start + 14 - 1; //MinimumElectricalOutput
            if (!double.TryParse(MinimumElectricalOutput, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-1, 1, data2);
            Utilities.FillData(MINIMUM_ELECTRICAL_OUTPUT_LAST, start, data);
            start = MINIMUM_ELECTRICAL_OUTPUT_LAST + 1;

            int MAXIMUM_ELECTRICAL_OUTPUT_LAST = start + 14 - 1; //MaxmimumElectricalOutput
            if (!double.TryParse(MaxmimumElectricalOutput, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-1, 1, data2);
            Utilities.FillData(MAXIMUM_ELECTRICAL_OUTPUT_LAST, start, data);
            start = MAXIMUM_ELECTRICAL_OUTPUT_LAST + 1;

            // Integer fields are written straight from the properties, without parsing or range
            // checks.
            int GAGE_TYPE_LAST = start + 5 - 1; //GageType
            data = GageType;
            Utilities.FillData(GAGE_TYPE_LAST, start, data);
            start = GAGE_TYPE_LAST + 1;

            int GAGE_FACTOR_LAST = start + 13 - 1; //GageFactor
            if (!double.TryParse(GageFactor, out data2))
                throw new Exception();
            data = Utilities.InvConRelRes(1.5, 1500, data2);
            Utilities.FillData(GAGE_FACTOR_LAST, start, data);
            start = GAGE_FACTOR_LAST + 1;

            int TRANSVERSE_SENSITIVITY_LAST = start + 9 - 1; //TransverseSensitiviy
            if (!double.TryParse(TransverseSensitiviy, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-5, 5, data2);
            Utilities.FillData(TRANSVERSE_SENSITIVITY_LAST, start, data);
            start = TRANSVERSE_SENSITIVITY_LAST + 1;

            // 20 bits for ZeroOffsetAfterInstallation, bits 165 through 184.
            int ZERO_OFFSET_AFTER_INSTALLATION_LAST = start + 20 - 1; //ZeroOffsetAfterInstallation
            if (!double.TryParse(ZeroOffsetAfterInstallation, out data2))
                throw new Exception();
            data = Utilities.InvConRes(-0.05, 0.05, data2);
            Utilities.FillData(ZERO_OFFSET_AFTER_INSTALLATION_LAST, start, data);
            start = ZERO_OFFSET_AFTER_INSTALLATION_LAST + 1;

            int POISSON_COEFFICIENT_LAST = start + 14 - 1; //PoissonCoefficientAfterInstallation
            if (!double.TryParse(PoissonCoefficientAfterInstallation, out data2))
                throw new Exception();
            data = Utilities.InvConRes(0, 1, data2);
            Utilities.FillData(POISSON_COEFFICIENT_LAST, start, data);
            start = POISSON_COEFFICIENT_LAST + 1;

            int YOUNGS_MODULUS_LAST = start + 14 - 1; //YoungsModulus
            if (!double.TryParse(YoungsModulus, out data2))
                throw new Exception();
            data = Utilities.InvConRes(0, Math.Pow(10, 12) * 1.6, data2);
            Utilities.FillData(YOUNGS_MODULUS_LAST, start, data);
            start = YOUNGS_MODULUS_LAST + 1;

            // Seven bits, 213 through 219.
            int AREA_GAUGE_ELEMENT_LAST = start + 7 - 1; //AreOfEachGageElement
            if (!double.TryParse(AreOfEachGageElement, out data2))
                throw new Exception();
            data = Utilities.InvConRelRes(0.2, 3250, data2);
            Utilities.FillData(AREA_GAUGE_ELEMENT_LAST, start, data);
            start = AREA_GAUGE_ELEMENT_LAST + 1;

            int BRIDGE_TYPE_LAST = start + 2 - 1; //TypeOfBridge
            data = TypeOfBridge;
            Utilities.FillData(BRIDGE_TYPE_LAST, start, data);
            start = BRIDGE_TYPE_LAST + 1;

            int RESISTANCE_BRIDGE_ELEMENT_LAST = start + 13 - 1; //ResistanceOfEachBridgeElement
            if (!double.TryParse(ResistanceOfEachBridgeElement, out data2))
                throw new Exception();
            // The 50 here matches Decode's 5e1.
            data = Utilities.InvConRelRes(50, 7.9, data2);
            Utilities.FillData(RESISTANCE_BRIDGE_ELEMENT_LAST, start, data);
            start = RESISTANCE_BRIDGE_ELEMENT_LAST + 1;

            int RESPONSE_TIME_LAST = start + 6 - 1; //ResponseTime
            if (!double.TryParse(ResponseTime, out data2))
                throw new Exception();
            data = Utilities.InvConRelRes(1e-6, 7.9, data2);
            Utilities.FillData(RESPONSE_TIME_LAST, start, data);
            start = RESPONSE_TIME_LAST + 1;

            int EXCITATION_NOM_LAST = start + 8 - 1; //ExcitationVoltageNominal
            if (!double.TryParse(ExcitationVoltageNominal, out data2))
                throw new Exception();
            data = Utilities.InvConRes(0.1, 25.5, data2);
            Utilities.FillData(EXCITATION_NOM_LAST, start, data);
            start = EXCITATION_NOM_LAST + 1;

            int EXCITATION_MAX_LAST = start + 8 - 1; //ExcitationVoltageMax
            if (!double.TryParse(ExcitationVoltageMax, out data2))
                throw new Exception();
            data = Utilities.InvConRes(0.1, 25.5, data2);
            Utilities.FillData(EXCITATION_MAX_LAST, start, data);
            start = EXCITATION_MAX_LAST + 1;

            int CALIBRATION_DATE_LAST = start + 16 - 1; //CalibrationDate
            // InvReturnDate turns the date into the 16-bit code that Decode hands to ReturnDate;
            // CalibrationDate is default(DateTime) unless Decode or a binding has set it.
            data = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(CALIBRATION_DATE_LAST, start, data);
            start = CALIBRATION_DATE_LAST + 1;

            int CALIBRATION_INITIALS_LAST = start + 15 - 1; //CalibrationInitials
            // EncodeCalibrationInitials is the counterpart of DecodeCalibrationInitials, and its
            // result takes 15 bits.
            data = Utilities.EncodeCalibrationInitials(CalibrationInitials);
            Utilities.FillData(CALIBRATION_INITIALS_LAST, start, data);
            start = CALIBRATION_INITIALS_LAST + 1;

            int CALIBRATION_PERIOD_LAST = start + 12 - 1; //CalibrationPeriod
            // CalibrationPeriod and MeasurementLocationId must parse as int, and the "0" from
            // LoadFromModel meets this for a newly built view model.
            if (!int.TryParse(CalibrationPeriod, out data))
                throw new Exception();
            data2 = data;
            Utilities.FillData(CALIBRATION_PERIOD_LAST, start, data);
            start = CALIBRATION_PERIOD_LAST + 1;


            int MEASUREMENT_LOCATION_LAST = start + 11 - 1; //MeasurementLocationId
            data = 0;
            if (!int.TryParse(MeasurementLocationId, out data))
                throw new Exception();
            data2 = data;
            Utilities.FillData(MEASUREMENT_LOCATION_LAST, start, data);

            // Bits receives the index of the last bit written, 310, which is one less than the 311
            // bits the layout uses.
            GlobalData.Bits = MEASUREMENT_LOCATION_LAST;
            return GlobalData.Data;
        }
    }
}
