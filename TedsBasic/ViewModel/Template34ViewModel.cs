/*
 * Holds the editable fields of a template 34 sensor description as bindable properties, and
 * converts them between a Template34 model, a packed bit stream and strings for the view. The
 * constructor copies the model in through LoadFromModel, and SaveToModel parses the strings back
 * into a new Template34. Decode walks the bit stream field by field with Utilities.ComputeValue
 * and ComputeSingle. It writes the header fields into the parent's BasicTeds and the rest into
 * this object's properties. Encode walks the same widths in the same order, writes through
 * Utilities.FillData and returns GlobalData.Data. Each field starts at the previous field's stop
 * plus one, so both methods depend on the order and widths matching exactly.
 */
using Core.Common;
using Core.Services;
using System.ComponentModel;
using System;

namespace TedsBasic.ViewModel
{
    /// <summary>
    /// Apart from the two int properties, numeric fields are stored as text, so the setters accept
    /// any string. A value that is not a number only fails later, with an exception from
    /// float.Parse in SaveToModel or from the TryParse checks in Encode.
    /// </summary>
    public class Template34ViewModel : ViewModelBase, IDataErrorInfo, ITemplateViewModel
    {
        #region Private
        /// <summary>
        /// The template passed to the constructor. LoadFromModel reads it once, and SaveToModel
        /// builds a new instance rather than updating this one.
        /// </summary>
        private Template34 _model;
        /// <summary>
        /// Shared service instance that translates between manufacturer IDs and the 14-bit
        /// manufacturer code in the stream.
        /// </summary>
        private ManufacturerService _manufacturerService;
        /// <summary>
        /// The header fields (manufacturer, model number, version letter and number, serial number)
        /// live on _parent.BasicTeds, not on this class. Decode writes them there and Encode reads
        /// them from there, so the parent must have a BasicTeds before either is called.
        /// </summary>
        private MainViewModel _parent;
        #endregion
        #region Properties

        private int _typeofphysicalmeasurand;
        /// <summary>
        /// Written into a 3-bit field in the stream, which holds raw values 0 to 7.
        /// </summary>
        public int TypeOfPhysicalMeasurand
        {
            get { return _typeofphysicalmeasurand; }
            set
            {
                _typeofphysicalmeasurand = value;
                // Each setter raises the change notification even when the new value equals the
                // old one, and no setter validates its input.
                NotifyPropertyChanged("TypeOfPhysicalMeasurand");
            }
        }

        private string _negativefullscaleposition;
        public string NegativeFullScalePosition
        {
            get { return _negativefullscaleposition; }
            set
            {
                _negativefullscaleposition = value;
                NotifyPropertyChanged("NegativeFullScalePosition");
            }
        }

        private string _positivefullscaleposition;
        public string PositiveFullScalePosition
        {
            get { return _positivefullscaleposition; }
            set
            {
                _positivefullscaleposition = value;
                NotifyPropertyChanged("PositiveFullScalePosition");
            }
        }

        private int _electricalvalueprecision;
        /// <summary>
        /// Stored in a single-bit field, so the stream can hold only 0 or 1.
        /// </summary>
        public int ElectricalValuePrecision
        {
            get { return _electricalvalueprecision; }
            set
            {
                _electricalvalueprecision = value;
                NotifyPropertyChanged("ElectricalValuePrecision");
            }
        }

        private string _electricaloutputatnegativefullscale11;
        /// <summary>
        /// The 11 and 32 suffixes match the bit widths these values use in the stream. The 11 pair
        /// is packed as an 11-bit code through ConRes and InvConRes, and the 32 pair as a 32-bit
        /// float.
        /// </summary>
        public string ElectricalOutputAtNegativeFullScale11
        {
            get { return _electricaloutputatnegativefullscale11; }
            set
            {
                _electricaloutputatnegativefullscale11 = value;
                NotifyPropertyChanged("ElectricalOutputAtNegativeFullScale11");
            }
        }

        private string _electricaloutputatpositivefullscale11;
        public string ElectricalOutputAtPositiveFullScale11
        {
            get { return _electricaloutputatpositivefullscale11; }
            set
            {
                _electricaloutputatpositivefullscale11 = value;
                NotifyPropertyChanged("ElectricalOutputAtPositiveFullScale11");
            }
        }

        private string _electricaloutputatnegativefullscale32;
        public string ElectricalOutputAtNegativeFullScale32
        {
            get { return _electricaloutputatnegativefullscale32; }
            set
            {
                _electricaloutputatnegativefullscale32 = value;
                NotifyPropertyChanged("ElectricalOutputAtNegativeFullScale32");
            }
        }

        private string _electricaloutputatpositivefullscale32;
        public string ElectricalOutputAtPositiveFullScale32
        {
            get { return _electricaloutputatpositivefullscale32; }
            set
            {
                _electricaloutputatpositivefullscale32 = value;
                NotifyPropertyChanged("ElectricalOutputAtPositiveFullScale32");
            }
        }

        private string _responsetime;
        /// <summary>
        /// Held as the text of a double. In the stream it is a 6-bit code converted through
        /// ConRelRes with the bounds 0.000001 and 7.9.
        /// </summary>
        public string ResponseTime
        {
            get { return _responsetime; }
            set
            {
                _responsetime = value;
                NotifyPropertyChanged("ResponseTime");
            }
        }

        private string _excitationamplitudenominal;
        public string ExcitationAmplitudeNominal
        {
            get { return _excitationamplitudenominal; }
            set
            {
                _excitationamplitudenominal = value;
                NotifyPropertyChanged("ExcitationAmplitudeNominal");
            }
        }

        private string _excitationamplitudemax;
        public string ExcitationAmplitudeMax
        {
            get { return _excitationamplitudemax; }
            set
            {
                _excitationamplitudemax = value;
                NotifyPropertyChanged("ExcitationAmplitudeMax");
            }
        }

        private string _excitationfrequencynominal;
        public string ExcitationFrequencyNominal
        {
            get { return _excitationfrequencynominal; }
            set
            {
                _excitationfrequencynominal = value;
                NotifyPropertyChanged("ExcitationFrequencyNominal");
            }
        }

        private string _excitationfrequencymin;
        public string ExcitationFrequencyMin
        {
            get { return _excitationfrequencymin; }
            set
            {
                _excitationfrequencymin = value;
                NotifyPropertyChanged("ExcitationFrequencyMin");
            }
        }

        private string _excitationfrequencymax;
        public string ExcitationFrequencyMax
        {
            get { return _excitationfrequencymax; }
            set
            {
                _excitationfrequencymax = value;
                NotifyPropertyChanged("ExcitationFrequencyMax");
            }
        }

        private string _sensorinputimpedance;
        public string SensorInputImpedance
        {
            get { return _sensorinputimpedance; }
            set
            {
                _sensorinputimpedance = value;
                NotifyPropertyChanged("SensorInputImpedance");
            }
        }

        private DateTime _calibrationDate;
        /// <summary>
        /// LoadFromModel does not set this, so it keeps DateTime's default value until Decode runs.
        /// CalibrationInitials likewise stays null until then.
        /// </summary>
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                _calibrationDate = value;
                NotifyPropertyChanged("CalibrationDate");
            }
        }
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
        private string _calibrationPeriod;
        /// <summary>
        /// LoadFromModel sets this and MeasurementLocationId to "0" instead of reading the model,
        /// and SaveToModel does not copy either one.
        /// </summary>
        public string CalibrationPeriod
        {
            get { return _calibrationPeriod; }
            set
            {
                _calibrationPeriod = value;
                NotifyPropertyChanged("CalibrationPeriod");
            }
        }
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
        #region IDataErrorInfo
        /// <summary>
        /// Returning null from both members reports no validation error for the object or for any
        /// column.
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
        #region Constructor
        /// <summary>
        /// model must not be null, because LoadFromModel reads every field from it right away.
        /// </summary>
        public Template34ViewModel(Template34 model, MainViewModel parent)
        {
            _model = model;
            _parent = parent;
            _manufacturerService = ManufacturerService.Instance;
            LoadFromModel(_model);
        }
        #endregion
        #region IViewModel
        /// <summary>
        /// Load View from Model
        /// </summary>
        /// <param name="model"></param>
        private void LoadFromModel(Template34 model)
        {
            // Float fields are turned into text using the current culture, the same culture
            // float.Parse and TryParse use later in SaveToModel and Encode.
            TypeOfPhysicalMeasurand = model.TypeOfPhysicalMeasurand;
            NegativeFullScalePosition = model.NegativeFullScalePosition.ToString();
            PositiveFullScalePosition = model.PositiveFullScalePosition.ToString();
            ElectricalValuePrecision = model.ElectricalValuePrecision;
            ElectricalOutputAtNegativeFullScale11 = model.ElectricalOutputAtNegativeFullScale11.ToString();
            ElectricalOutputAtPositiveFullScale11 = model.ElectricalOutputAtPositiveFullScale11.ToString();
            ElectricalOutputAtNegativeFullScale32 = model.ElectricalOutputAtNegativeFullScale32.ToString();
            ElectricalOutputAtPositiveFullScale32 = model.ElectricalOutputAtPositiveFullScale32.ToString();
            ResponseTime = model.ResponseTime.ToString();
            ExcitationAmplitudeNominal = model.ExcitationAmplitudeNominal.ToString();
            ExcitationAmplitudeMax = model.ExcitationAmplitudeMax.ToString();
            ExcitationFrequencyNominal = model.ExcitationFrequencyNominal.ToString();
            ExcitationFrequencyMin = model.ExcitationFrequencyMin.ToString();
            ExcitationFrequencyMax = model.ExcitationFrequencyMax.ToString();
            SensorInputImpedance = model.SensorInputImpedance.ToString();
            // "0" is accepted by int.TryParse, so Encode can run on a freshly loaded view model
            // without throwing at its last two fields.
            CalibrationPeriod = "0";
            MeasurementLocationId = "0";
        }
        /// <summary>
        /// Save View to Model
        /// </summary>
        /// <returns></returns>
        public Template34 SaveToModel()
        {
            // Parses each text property with float.Parse, which throws if a string is null or is
            // not a number in the current culture. Nothing is caught, so one bad field stops the
            // whole save. Calibration date, initials, period and location are not copied into the
            // new model.
            Template34 model = new Template34
            {
                TypeOfPhysicalMeasurand = TypeOfPhysicalMeasurand,
                NegativeFullScalePosition = float.Parse(NegativeFullScalePosition),
                PositiveFullScalePosition = float.Parse(PositiveFullScalePosition),
                ElectricalValuePrecision = ElectricalValuePrecision,
                ElectricalOutputAtNegativeFullScale11 = float.Parse(ElectricalOutputAtNegativeFullScale11),
                ElectricalOutputAtPositiveFullScale11 = float.Parse(ElectricalOutputAtPositiveFullScale11),
                ElectricalOutputAtNegativeFullScale32 = float.Parse(ElectricalOutputAtNegativeFullScale32),
                ElectricalOutputAtPositiveFullScale32 = float.Parse(ElectricalOutputAtPositiveFullScale32),
                ResponseTime = float.Parse(ResponseTime),
                ExcitationAmplitudeNominal = float.Parse(ExcitationAmplitudeNominal),
                ExcitationAmplitudeMax = float.Parse(ExcitationAmplitudeMax),
                ExcitationFrequencyNominal = float.Parse(ExcitationFrequencyNominal),
                ExcitationFrequencyMin = float.Parse(ExcitationFrequencyMin),
                ExcitationFrequencyMax = float.Parse(ExcitationFrequencyMax),
                SensorInputImpedance = float.Parse(SensorInputImpedance)
            };
            return model;
        }
        /// <summary>
        /// Decode internal TEDS Data
        /// </summary>
        /// <param name="locked"></param>
        public void Decode(bool locked = false)
        {
            // Field order and widths here must mirror Encode exactly, shifted by the 8-bit offset
            // noted below. Changing a width in one method without the other misplaces every later
            // field.
            int res;
            int stop;
            int start = 0;

            // Decoding starts at bit 8, while Encode starts writing the same manufacturer field at
            // bit 0: the reader returns the memory one byte later, after its operation code.
            start = 8;
            // Each field is addressed by the inclusive bit range [start, stop], so the width is stop
            // - start + 1. For example, start 8 with width 14 gives stop 21, and the next field
            // starts at 22.
            stop = start + 14 - 1;
            res = Utilities.ComputeValue(stop, start);
            // The 14-bit raw code is converted to an ID by the manufacturer service, and Encode
            // does the reverse with EncodeManufacturer.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(res);

            start = stop + 1;
            stop = start + 15 - 1;
            res = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.ModelNumber = res;

            start = stop + 1;
            stop = start + 5 - 1;
            res = Utilities.ComputeValue(stop, start);
            // Utilities.VersionLetter turns the 5-bit value into a letter, and Encode uses
            // EncodeVersionLetter for the reverse.
            string strVersionLetter = Utilities.VersionLetter(res);
            _parent.BasicTeds.VersionLetter = strVersionLetter;

            start = stop + 1;
            stop = start + 6 - 1;
            res = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.VersionNumber = res;

            start = stop + 1;
            stop = start + 24 - 1;
            res = Utilities.ComputeValue(stop, start);
            _parent.BasicTeds.SerialNumber = res;

            // The next three fields are 8, 2 and 8 bits wide, at bits 72 to 89 here. Each is read
            // into res, but res is overwritten before use, so these reads only move start past
            // them.
            start = stop + 1;
            stop = start + 8 - 1;
            res = Utilities.ComputeValue(stop, start);

            start = stop + 1;
            stop = start + 2 - 1;
            res = Utilities.ComputeValue(stop, start);

            start = stop + 1;
            stop = start + 8 - 1;
            res = Utilities.ComputeValue(stop, start);

            start = stop + 1;
            stop = start + 3 - 1;
            // The measurand sits at bits 90 to 92, because 8 + 14 + 15 + 5 + 6 + 24 + 8 + 2 + 8 =
            // 90.
            this.TypeOfPhysicalMeasurand = Utilities.ComputeValue(stop, start);

            start = stop + 1;
            stop = start + 32 - 1;
            // 32-bit fields are read as a float through ComputeSingle and shown with the current
            // culture's ToString. Encode parses them with float.TryParse and passes the float to
            // FillData.
            this.NegativeFullScalePosition = (Utilities.ComputeSingle(stop, start)).ToString();

            start = stop + 1;
            stop = start + 32 - 1;
            this.PositiveFullScalePosition = (Utilities.ComputeSingle(stop, start)).ToString();

            start = stop + 1;
            // This is a single-bit field: width 1 gives stop equal to start.
            stop = start + 1 - 1;
            this.ElectricalValuePrecision = Utilities.ComputeValue(stop, start);

            start = stop + 1;
            stop = start + 11 - 1;
            res = Utilities.ComputeValue(stop, start);
            // ConRes turns the raw 11-bit code into a value using the bounds -1 and 1. Encode's
            // InvConRes must use the same two bounds, or a decoded value would not encode back to
            // the same code.
            this.ElectricalOutputAtNegativeFullScale11 = (Utilities.ConRes(-1, 1, res)).ToString();

            start = stop + 1;
            stop = start + 11 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.ElectricalOutputAtPositiveFullScale11 = (Utilities.ConRes(-1, 1, res)).ToString();

            start = stop + 1;
            stop = start + 32 - 1;
            this.ElectricalOutputAtNegativeFullScale32 = (Utilities.ComputeSingle(stop, start)).ToString();

            start = stop + 1;
            stop = start + 32 - 1;
            this.ElectricalOutputAtPositiveFullScale32 = (Utilities.ComputeSingle(stop, start)).ToString();

            start = stop + 1;
            stop = start + 6 - 1;
            res = Utilities.ComputeValue(stop, start);
            // ConRelRes is used here and for sensor impedance, while the other scaled fields use
            // ConRes. Each pair of bounds must match the InvConRelRes or InvConRes call for the
            // same field in Encode.
            this.ResponseTime = (Utilities.ConRelRes(0.000001, 7.9, res)).ToString();

            start = stop + 1;
            stop = start + 8 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.ExcitationAmplitudeNominal = (Utilities.ConRes(0.1, 25.5, res)).ToString();

            start = stop + 1;
            stop = start + 8 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.ExcitationAmplitudeMax = (Utilities.ConRes(0.1, 25.5, res)).ToString();

            start = stop + 1;
            stop = start + 12 - 1;
            res = Utilities.ComputeValue(stop, start);
            // The three 12-bit frequency fields share the bounds 1 and 40.95, and Encode uses the
            // same pair for each of them.
            this.ExcitationFrequencyNominal = (Utilities.ConRes(1, 40.95, res)).ToString();

            start = stop + 1;
            stop = start + 12 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.ExcitationFrequencyMin = (Utilities.ConRes(1, 40.95, res)).ToString();

            start = stop + 1;
            stop = start + 12 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.ExcitationFrequencyMax = (Utilities.ConRes(1, 40.95, res)).ToString();

            start = stop + 1;
            stop = start + 7 - 1;
            res = Utilities.ComputeValue(stop, start);
            this.SensorInputImpedance = (Utilities.ConRelRes(1, 32700, res)).ToString();

            start = stop + 1;
            stop = start + 16 - 1;
            res = Utilities.ComputeValue(stop, start);
            // Utilities.ReturnDate turns the 16-bit raw value into a date, and Encode reverses it
            // with InvReturnDate.
            DateTime dt = Utilities.ReturnDate(res);
            this.CalibrationDate = dt;

            start = stop + 1;
            stop = start + 15 - 1;
            res = Utilities.ComputeValue(stop, start);
            string calibrationInitials = Utilities.DecodeCalibrationInitials(res);
            this.CalibrationInitials = calibrationInitials;

            start = stop + 1;
            stop = start + 12 - 1;
            res = Utilities.ComputeValue(stop, start);
            // Calibration period and location ID are kept as plain integers, without scaling, and
            // shown as their decimal text.
            this.CalibrationPeriod = res.ToString();

            start = stop + 1;
            stop = start + 11 - 1;
            res = Utilities.ComputeValue(stop, start);
            // This is the last field, ending at bit 362, which is eight bits past where Encode
            // stops at 354.
            this.MeasurementLocationId = res.ToString();
        }
        /// <summary>
        /// Encode internal TEDS Data
        /// </summary>
        /// <returns></returns>
        public byte[] Encode()
        {
            // Writes each field with Utilities.FillData at the inclusive bit range [start, stop],
            // starting from bit 0, then returns whatever GlobalData.Data holds after these calls.
            int stop = 0;
            int start = 0;
            int res = 0;
            double dres = 0;

            start = 0;
            stop = start + 14 - 1;
            // The header comes from _parent.BasicTeds, so Decode must have filled it, or the
            // parent must have set it, before encoding.
            res = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 15 - 1;
            res = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 5 - 1;
            res = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 6 - 1;
            res = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 24 - 1;
            res = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 8 - 1;
            // This 8-bit field covers bits 64 to 71 and is written with 80. Its range is recorded
            // in GlobalData, with stop going into ChecksumStart and start into ChecksumStop.
            res = 80;
            GlobalData.ChecksumStart = stop;
            GlobalData.ChecksumStop = start;
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 2 - 1;
            res = 0;
            // Bits 72 and 73 are written as zero.
            Utilities.FillData(stop, start, res);
            start = stop + 1;
            stop = start + 8 - 1;
            // The template ID.
            res = 34;
            // It covers bits 74 to 81.
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 3 - 1;
            // The measurand starts at bit 82 here, which corresponds to bit 90 in Decode.
            Utilities.FillData(stop, start, this.TypeOfPhysicalMeasurand);

            start = stop + 1;
            stop = start + 32 - 1;
            float negativeFullScalePosition = 0;
            // Each text field is parsed before packing. A failure throws a bare Exception with no
            // message and stops the encode partway, after the earlier FillData calls have already
            // run.
            if (!float.TryParse(this.NegativeFullScalePosition, out negativeFullScalePosition))
                throw new Exception();
            Utilities.FillData(stop, start, negativeFullScalePosition);

            start = stop + 1;
            stop = start + 32 - 1;
            float positiveFullScalePosition = 0;
            if (!float.TryParse(this.PositiveFullScalePosition, out positiveFullScalePosition))
                throw new Exception();
            Utilities.FillData(stop, start, positiveFullScalePosition);

            start = stop + 1;
            stop = start + 1 - 1;
            Utilities.FillData(stop, start, this.ElectricalValuePrecision);

            start = stop + 1;
            stop = start + 11 - 1;
            if (!double.TryParse(this.ElectricalOutputAtNegativeFullScale11, out dres))
                throw new Exception();
            // InvConRes turns the double into the 11-bit code using the same bounds -1 and 1 that
            // Decode passes to ConRes.
            res = Utilities.InvConRes(-1, 1, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 11 - 1;
            if (!double.TryParse(this.ElectricalOutputAtPositiveFullScale11, out dres))
                throw new Exception();
            res = Utilities.InvConRes(-1, 1, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 32 - 1;
            float electricalOutputAtNegativeFullScale32 = 0;
            if (!float.TryParse(this.ElectricalOutputAtNegativeFullScale32, out electricalOutputAtNegativeFullScale32))
                throw new Exception();
            Utilities.FillData(stop, start, electricalOutputAtNegativeFullScale32);

            start = stop + 1;
            stop = start + 32 - 1;
            float electricalOutputAtPositiveFullScale32 = 0;
            if (!float.TryParse(this.ElectricalOutputAtPositiveFullScale32, out electricalOutputAtPositiveFullScale32))
                throw new Exception();
            Utilities.FillData(stop, start, electricalOutputAtPositiveFullScale32);

            start = stop + 1;
            stop = start + 6 - 1;
            if (!double.TryParse(this.ResponseTime, out dres))
                throw new Exception();
            // Response time is packed with InvConRelRes using the bounds 0.000001 and 7.9, the
            // same pair Decode gives ConRelRes.
            res = Utilities.InvConRelRes(0.000001, 7.9, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 8 - 1;
            if (!double.TryParse(this.ExcitationAmplitudeNominal, out dres))
                throw new Exception();
            res = Utilities.InvConRes(0.1, 25.5, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 8 - 1;
            if (!double.TryParse(this.ExcitationAmplitudeMax, out dres))
                throw new Exception();
            res = Utilities.InvConRes(0.1, 25.5, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 12 - 1;
            if (!double.TryParse(this.ExcitationFrequencyNominal, out dres))
                throw new Exception();
            res = Utilities.InvConRes(1, 40.95, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 12 - 1;
            if (!double.TryParse(this.ExcitationFrequencyMin, out dres))
                throw new Exception();
            res = Utilities.InvConRes(1, 40.95, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 12 - 1;
            if (!double.TryParse(this.ExcitationFrequencyMax, out dres))
                throw new Exception();
            res = Utilities.InvConRes(1, 40.95, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 7 - 1;
            if (!double.TryParse(this.SensorInputImpedance, out dres))
                throw new Exception();
            res = Utilities.InvConRelRes(1, 32700, dres);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 16 - 1;
            // CalibrationDate is encoded even if it still holds DateTime's default value because
            // nothing was decoded.
            res = Utilities.InvReturnDate(this.CalibrationDate);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 15 - 1;
            res = Utilities.EncodeCalibrationInitials(this.CalibrationInitials);
            Utilities.FillData(stop, start, res);

            start = stop + 1;
            stop = start + 12 - 1;
            int calPeriod = 0;
            // CalibrationPeriod and MeasurementLocationId must parse as int, and the "0" set by
            // LoadFromModel meets this.
            if (!int.TryParse(this.CalibrationPeriod, out calPeriod))
                throw new Exception();
            Utilities.FillData(stop, start, calPeriod);

            start = stop + 1;
            stop = start + 11 - 1;
            int locId = 0;
            if (!int.TryParse(this.MeasurementLocationId, out locId))
                throw new Exception();
            Utilities.FillData(stop, start, locId);

            // GlobalData.Bits gets the index of the last bit written, 354, not the bit count,
            // which would be 355.
            GlobalData.Bits = stop;
            return GlobalData.Data;
        }
        #endregion
    }
}
