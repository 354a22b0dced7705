/*
 * Holds one template's four calibration fields as bindable text and moves them between a
 * Template12 model, a bit-packed image and the parent's basic TEDS data. Decode reads consecutive
 * bit ranges with Utilities.ComputeValue, each field starting one bit after the previous one ends,
 * and fills both this object and _parent.BasicTeds. Encode walks the same widths with
 * Utilities.FillData and returns GlobalData.Data. The text properties feed the indexer's parse
 * checks, and Encode and SaveToModel parse them again, so a value the indexer flags makes either
 * call throw. Encode reads the basic fields from _parent, so they must be set there first.
 */
using System;
using Core.Common;
using Core.Model;

namespace TedsBasic.ViewModel
{
    public class Template12ViewModel : ViewModelBase, ITemplateViewModel
    {
        private DateTime _calibrationDate;
        private string _sensitivityAt250Hz;
        private string _prepolarized;
        private string _measurementLocationId;
        /// <summary>
        /// Set by LoadFromModel; SaveToModel returns a new Template12 and leaves this instance
        /// unchanged.
        /// </summary>
        private Template12 _model;
        /// <summary>
        /// Supplies BasicTeds, which Decode writes and Encode reads for the manufacturer, model,
        /// version and serial fields.
        /// </summary>
        private MainViewModel _parent;
        /// <summary>
        /// Shared instance that converts between a manufacturer id and the 12-bit code held in the
        /// image.
        /// </summary>
        private Core.Services.ManufacturerService _manufacturerService;

        /// <summary>
        /// Calibration Date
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

        ///<summary>
        /// Sensitivity @ 250Hz
        /// </summary>
        public string SensitivityAt250Hz
        {
            // Kept as text so the view can hold input that does not parse; the indexer reports
            // such input, and Encode and SaveToModel parse it.
            get { return _sensitivityAt250Hz; }
            set
            {
                _sensitivityAt250Hz = value;
                NotifyPropertyChanged("SensitivityAt250Hz");
            }
        }

        ///<summary>
        /// PrePolarized
        /// </summary>
        public string Prepolarized
        {
            get { return _prepolarized; }
            set
            {
                _prepolarized = value;
                NotifyPropertyChanged("Prepolarized");
            }
        }

        ///<summary>
        /// MeasurementLocationId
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

        /// <summary>
        /// Empty when the field is valid; a numeric text field that does not parse gets its message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Only one of the three names can match a given columnName, so at most one message
                // is set. Any other name, CalibrationDate included, yields the empty string.
                // TryParse fails on null or empty text, so a cleared box reports the message too.
                // TryParse here and ToString in Decode and LoadFromModel both use the current
                // culture, so their decimal separators agree.
                var result = String.Empty;
                double db;
                int number;
                if (columnName == "SensitivityAt250Hz" && !Double.TryParse(SensitivityAt250Hz, out db))
                {
                    result = "Sensitivity @ 250 Hz must include only numbers.";
                }
                if (columnName == "Prepolarized" && !Int32.TryParse(Prepolarized, out number))
                {
                    result = "Prepolarized must include only numbers.";
                }
                if (columnName == "MeasurementLocationId" && !Int32.TryParse(MeasurementLocationId, out number))
                {
                    result = "Measurement location must include only numbers.";
                }
                return result;
            }
        }

        public Template12ViewModel(Template12 model, MainViewModel parent)
        {
            _parent = parent;
            _manufacturerService = Core.Services.ManufacturerService.Instance;

            // Runs after _parent and the service are assigned; it fills the properties, and each
            // setter raises a change notification.
            LoadFromModel(model);
        }

        //hàm decodekey
        public void Decode(bool locked = false)
        {
            int ret = 0;
            int TMPLOffset = 0;
            string strtmp;
            double temp = 0.0;

            // Reading starts at bit 8. With the widths below, the manufacturer code is bits 8-19,
            // model 20-35, version letter 36-40, version number 41-46 and serial number 47-70.
            TMPLOffset = 8;

            //ManufacturerId
            int EndLocation = TMPLOffset + 12 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // The stored code is turned into an id here; Encode turns it back with
            // EncodeManufacturer, so the two must stay inverses.
            _parent.BasicTeds.ManufacturerId = _manufacturerService.ManufacturerCodeToId(ret);

            //ModelNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.ModelNumber = ret;

            //VersionLetter
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 5 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            strtmp = Utilities.VersionLetter(ret);
            _parent.BasicTeds.VersionLetter = strtmp;

            //VersionNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.VersionNumber = ret;

            //SerialNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 24 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            _parent.BasicTeds.SerialNumber = ret;

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            // These three reads of 8, 2 and 8 bits (71-78, 79-80, 81-88) only move the offset past
            // the fields Encode fills with constants; each result is overwritten before use.
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            //Calibration Date
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);

            // The 16-bit value at 89-104 becomes a date through ReturnDate; Encode uses
            // InvReturnDate for the reverse.
            DateTime theTime = Utilities.ReturnDate(ret);
            CalibrationDate = theTime;

            //Sensitivity @ 250Hz
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Bits 105-120. Both 0.0001 arguments must match the ones Encode passes to
            // InvConRelRes, or a decode-then-encode round trip changes the value.
            temp = Utilities.ConRelRes(0.0001, 0.0001, ret);
            SensitivityAt250Hz = temp.ToString();

            //Prepolarized
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 1 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // One bit at 121, so the text is "0" or "1".
            Prepolarized = ret.ToString();

            //MeasurementLocationId
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            ret = Utilities.ComputeValue(EndLocation, TMPLOffset);
            // Nine bits at 122-130, so the id is 0 to 511.
            MeasurementLocationId = ret.ToString();
        }

        public byte[] Encode()
        {
            int TMPLOffset = 0;
            int iValue = 0;
            double dblVal = 0.0;

            //ManufacturerCode
            TMPLOffset = 0;
            int EndLocation = TMPLOffset + 12 - 1;
            iValue = _manufacturerService.EncodeManufacturer(_parent.BasicTeds.ManufacturerId);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //ModelNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            iValue = _parent.BasicTeds.ModelNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //VersionLetter
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 5 - 1;
            iValue = Utilities.EncodeVersionLetter(_parent.BasicTeds.VersionLetter);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //VersionNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 6 - 1;
            iValue = _parent.BasicTeds.VersionNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //SerialNumber
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 24 - 1;
            iValue = _parent.BasicTeds.SerialNumber;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            //CRC
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            iValue = 0x50;
            // The constant 0x50 spans bits 63-70, so ChecksumStart receives 70 and ChecksumStop
            // receives 63; Start holds the higher index.
            GlobalData.ChecksumStart = EndLocation;
            GlobalData.ChecksumStop = TMPLOffset;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            // Bits 71-72 get 0 and bits 73-80 get 0x0c on every encode, whatever was decoded
            // there.
            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 2 - 1;
            iValue = 0;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 8 - 1;
            iValue = 0x0c;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;
            // Calibration date at bits 81-96.
            iValue = Utilities.InvReturnDate(CalibrationDate);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 16 - 1;

            double result = 0;
            // A value the indexer flags makes Encode throw a plain Exception after the earlier
            // fields have already gone through FillData.
            if (!double.TryParse(SensitivityAt250Hz, out result))
            {
                throw new Exception();
            }

            dblVal = result;
            // Sensitivity at bits 97-112, with the same constant pair Decode uses.
            iValue = Utilities.InvConRelRes(0.0001, 0.0001, dblVal);
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 1 - 1;

            int prepolarizedValue = 0;
            // Prepolarized is a single bit at 113, which holds 0 or 1; this parse checks only that
            // the text is an integer.
            if (!int.TryParse(Prepolarized, out prepolarizedValue))
            {
                throw new Exception();
            }

            dblVal = prepolarizedValue;
            iValue = prepolarizedValue;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            TMPLOffset = EndLocation + 1;
            EndLocation = TMPLOffset + 9 - 1;
            int locationId = 0;
            // Measurement location at bits 114-122; nine bits hold 0 to 511, while the parse
            // accepts any integer.
            if (!int.TryParse(MeasurementLocationId, out locationId))
            {
                throw new Exception();
            }

            dblVal = locationId;
            iValue = locationId;
            Utilities.FillData(EndLocation, TMPLOffset, iValue);

            // Bits receives 122, the index of the last bit written, not a count of bits.
            GlobalData.Bits = EndLocation;

            return GlobalData.Data;
        }

        public void LoadFromModel(Template12 model)
        {
            _model = model;

            // Numbers become text through ToString, so the current culture sets their format.
            CalibrationDate = _model.CalibrationDate;
            SensitivityAt250Hz = _model.SensitivityAt250Hz.ToString();
            Prepolarized = _model.Prepolarized.ToString();
            MeasurementLocationId = _model.MeasurementLocationId.ToString();
        }

        public Template12 SaveToModel()
        {
            // float.Parse throws on text the indexer would flag, and the sensitivity is stored as
            // float, so any digits past float precision are dropped.
            return new Template12
            {
                CalibrationDate = CalibrationDate,
                SensitivityAt250Hz = float.Parse(SensitivityAt250Hz),
                Prepolarized = int.Parse(Prepolarized),
                MeasurementLocationId = int.Parse(MeasurementLocationId),
            };
        }
    }
}
