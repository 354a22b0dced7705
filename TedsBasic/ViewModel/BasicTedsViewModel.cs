/*
 * Wraps a basic TEDS model for binding: the constructor copies the model's manufacturer id, model
 * number, version letter, version number and serial number into notifying properties, then fills a
 * fixed list of manufacturer names. Edits made through the properties stay in this view model's
 * fields. SaveToTemplate reads them back into a fresh BasicTeds and leaves the model passed to the
 * constructor untouched. The properties only hold values and do no range or format checks.
 */
namespace TedsBasic.ViewModel
{
    using System.Collections.ObjectModel;
    using Core.Common;
    using Core.Model;

    /// <summary>
    /// Keeps its own copies of the five model values in private fields; after construction the
    /// shown code reads only these fields, not _model.
    /// </summary>
    public class BasicTedsViewModel : ViewModelBase
    {
        /// <summary>Local variable resource for Property ManufacturerId.</summary>
        private int _manufacturerId;

        /// <summary>Local variable resource for Property ModelNumber.</summary>
        private int _modelNumber;

        /// <summary>Local variable resource for Property VersionLetter.</summary>
        private string _versionLetter;

        /// <summary>Local variable resource for Property VersionNumber.</summary>
        private int _versionNumber;

        /// <summary>Local variable resource for Property SerialNumber.</summary>
        private int _serialNumber;

        /// <summary>Local variable resource for BasicTeds.</summary>
        private BasicTeds _model;

        /// <summary>Gets or sets Manufacturer.</summary>
        public ObservableCollection<string> Manufacturers { get; set; }

        /// <summary>Gets or sets Manufacturer index.</summary>
        public int ManufacturerId
        {
            get
            {
                return _manufacturerId;
            }

            set
            {
                // Stores the value without comparing it to the old one, so every assignment calls
                // NotifyPropertyChanged, including an assignment of the same value and the one
                // made while loading.
                _manufacturerId = value;
                // The string must match the property name exactly, because the compiler does not
                // check it; the other setters follow the same pattern.
                NotifyPropertyChanged("ManufacturerId");
            }
        }

        /// <summary>Gets or sets Model number.</summary>
        public int ModelNumber
        {
            get
            {
                return _modelNumber;
            }

            set
            {
                _modelNumber = value;
                NotifyPropertyChanged("ModelNumber");
            }
        }

        /// <summary>Gets or sets Version Letter. From A to Z only. Gets or sets version letter private variable.</summary>
        public string VersionLetter
        {
            get
            {
                return _versionLetter;
            }

            set
            {
                // Any string is accepted here, including null, an empty string or several
                // characters; the A-to-Z range in the summary is not enforced by this setter.
                _versionLetter = value;
                NotifyPropertyChanged("VersionLetter");
            }
        }

        /// <summary>Gets or sets Version Number.</summary>
        public int VersionNumber
        {
            get
            {
                return _versionNumber;
            }

            set
            {
                _versionNumber = value;
                NotifyPropertyChanged("VersionNumber");
            }
        }

        /// <summary>Gets or sets Serial Number.</summary>
        public int SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                _serialNumber = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }

        /// <summary>Initializes a new instance of the <see cref="BasicTedsViewModel"/> class.</summary>
        public BasicTedsViewModel(Core.Model.BasicTeds model)
        {
            // The model reference is kept in _model, but only LoadFromModel reads it, so later
            // edits change only this view model's fields.
            _model = model;
            // Runs before Manufacturers is assigned, so Manufacturers is still null while the five
            // loading notifications are raised.
            LoadFromModel();

            // A new collection of 101 names is built for each instance, with zero-based position
            // 99 holding "UNSUPPORTED" and position 100 holding "Special Template". Nothing here
            // ties ManufacturerId to these positions or checks it against the count, so it can
            // hold any int, inside or outside 0 to 100.
            Manufacturers = new ObservableCollection<string>()
            {
                "Bruel & Kjael",
                "The Modal Shop, Inc.",
                "Kistler Instrument Corporation",
                "Macro Sensors",
                "Wilcoxon Researh",
                "Endevco Corporation",
                "PCB Piezotronics, Inc.",
                "G.R.A.S. Sound & Vibration",
                "Larson Davis",
                "Key Transducers, Inc.",
                "Oceana Sensor Technologies",
                "Entec IRD",
                "Scitefair International, Inc.",
                "National Instruments",
                "HBM",
                "TEAC",
                "Drameza CO.",
                "Esensors",
                "Dytran Instruments",
                "SincoTec",
                "Lebow",
                "Celesco",
                "Weed Instrument",
                "SensoTec",
                "Watlow",
                "Transducer Techniques",
                "Measurement Specialties",
                "Fuji Ceramics",
                "Telemonitor",
                "Lion precision",
                "LEM",
                "RDP Electronics",
                "Sensorex",
                "Waycon",
                "AVL List GmbH",
                "Pressure System",
                "ONO SOKKI",
                "imc MeBsysteme GmbH",
                "Futek Advanced Sensor Technology, Inc.",
                "Knick Elektronische Messgeraete GmbH Co. KG",
                "Lorenz Messtechnik GmbH",
                "Kyowa Electronic Instruments Co., Ltd",
                "Interface, Inc.",
                "Sherborne Sensor Limited",
                "Metra Mess-und Frequenztechnik Radebeul",
                "Ametek Denmark A/S",
                "Mettler-Toledo GmbH Process Analytics",
                "MTS System Corp.",
                "Viatran Corporation",
                "Sinocera Piezotronics, Inc.",
                "MSC Automotive Ltd.",
                "VIP Sensors",
                "Sensy SA",
                "Druck Ltd.",
                "Tokyo Sokki Kenkyujo Co., Ltd",
                "Connection Technology Center",
                "BSWA Technology Co., Ltd",
                "Sensordata Technologies, Inc.",
                "The Pinax Group, Inc.",
                "Kulite Semiconductor Product Inc",
                "Showa Measuring Instruments Co., Ltd",
                "CEA",
                "Microtech Gefell GmbH",
                "Aikoh Engineering",
                "Studio Technologies, Inc.",
                "Dewetron Ges m.b.H",
                "Natec Sensors GmbH",
                "Adcon Telemetry GmbH",
                "LCM Systems Ltd",
                "SVATEK Sp. z.o.o.",
                "Streamline Automation, LLC",
                "NTI AG",
                "Ridgetop Group Inc.",
                "Fenda Technology Ltd.",
                "A.S.T. Agewandte System Technik GmbH",
                "Monitran",
                "Test GbmH",
                "ACO, Co., Ltd",
                "B&W Sensing Technologies",
                "ETH-messtechnik gmbh",
                "Proctor & Chester Measurements Ltd",
                "HEAD acoustics GmbH",
                "LLC GlobalTest",
                "L.S. Starrett Company",
                "Delta Metrics",
                "YMC Piezotronics, Inc.",
                "Sentek Dynamics",
                "IPETRONIK GmbH & Co.KG",
                "Dewesoft d.o.o.",
                "Tovey Engineering Inc",
                "Ashcroft Inc",
                "ETAS",
                "Baker-Calling, Inc",
                "ME-Messsysteme GmbH",
                "Nakamura Mfg.Co., Ltd",
                "yurbuds Sport Earphones",
                "LMS",
                "UNIPULSE Corporation",
                "EnvyLogic Co., Ltd",
                "UNSUPPORTED",
                "Special Template",
            };
        }

        /// <summary>Load from Basic TEDS Model.</summary>
        private void LoadFromModel()
        {
            // Assigns through the properties rather than the fields, so each of the five values
            // also goes through NotifyPropertyChanged.
            ManufacturerId = _model.ManufacturerId;
            ModelNumber = _model.ModelNumber;
            VersionLetter = _model.VersionLetter;
            VersionNumber = _model.VersionNumber;
            SerialNumber = _model.SerialNumber;
        }

        /// <summary>Create a Basic TEDS model from the current values for the template.</summary>
        public BasicTeds SaveToTemplate()
        {
            // Builds a new BasicTeds from the current property values instead of updating _model,
            // so the constructor's object keeps its loaded values and each call returns a separate
            // instance.
            return new BasicTeds()
            {
                ManufacturerId = ManufacturerId,
                ModelNumber = ModelNumber,
                VersionLetter = VersionLetter,
                VersionNumber = VersionNumber,
                SerialNumber = SerialNumber,
            };
        }
    }
}
