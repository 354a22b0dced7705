/*
 * Acts as the main window's view model: it builds one view model per supported template plus a
 * shared BasicTeds, wires the menu commands, and reacts to raw sensor images. Reads go out through
 * the HID wrapper and come back through its DataFetched event. That handler unpacks the first 40
 * bytes into the shared bit array GlobalData.Data, takes a template number from those bits and
 * calls the matching Decode. Writing runs the other way: WriteBase has the selected template
 * encode into GlobalData.Data, then packs the bits into 40 bytes plus an axis byte. Backup and
 * Restore move the last image to and from a text file of hex bytes.
 */
using Core.Common;
using Core.Model;
using Core.Services;
using Core.Services.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using WPFLocalizeExtension.Engine;

namespace TedsBasic.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies sensor images through DataFetched and messages through Timeout, both subscribed
        /// in the constructor, and receives the packed bytes from WriteBase.
        /// </summary>
        private IHidWrapperService _wrapper;
        /// <summary>
        /// The last array passed to the DataFetched handler, after its bytes 0 and 41 have been
        /// cleared; Backup serializes it, and it stays null until a read or restore has run.
        /// </summary>
        private byte[] _currentData;
        /// <summary>
        /// Index 0 to 3 into the encoder switch in WriteBase, or -1 before any template has been
        /// decoded.
        /// </summary>
        private int _selectedTemplate;
        private byte[] _backedUp;

        #region Properties

        /// <summary>
        /// Shared header fields: each template view model holds this instance through its parent,
        /// and Template0ViewModel's Decode writes manufacturer, model, version and serial into it
        /// while its Encode reads them back.
        /// </summary>
        public BasicTedsViewModel BasicTeds { get; set; }

        public Template0ViewModel Template0 { get; set; }

        public Template1ViewModel Template1 { get; set; }

        public Template12ViewModel Template12 { get; set; }

        public Template24ViewModel Template24 { get; set; }

        public Template25ViewModel Template25 { get; set; }

        public Template27ViewModel Template27 { get; set; }

        public Template30ViewModel Template30 { get; set; }

        public Template31ViewModel Template31 { get; set; }

        public Template32ViewModel Template32 { get; set; }

        public Template33ViewModel Template33 { get; set; }

        public Template34ViewModel Template34 { get; set; }

        public Template35ViewModel Template35 { get; set; }

        public Template36ViewModel Template36 { get; set; }

        public Template37ViewModel Template37 { get; set; }

        public Template38ViewModel Template38 { get; set; }

        public Template39ViewModel Template39 { get; set; }

        public Template100ViewModel Template100 { get; set; }

        public Template101ViewModel Template101 { get; set; }

        #endregion // Properties

        #region Commands

        public ICommand SelectEnglishLanguageCommand { get; set; }

        public ICommand SelectCyrilicCommand { get; set; }

        public ICommand SelectGermanCommand { get; set; }

        public ICommand ExitCommand { get; set; }

        public ICommand ReadCommand { get; set; }

        public ICommand ReadZCommand { get; set; }

        public ICommand ReadXCommand { get; set; }

        public ICommand ReadYCommand { get; set; }

        public ICommand WriteCommand { get; set; }

        public ICommand WriteZCommand { get; set; }

        public ICommand WriteXCommand { get; set; }

        public ICommand WriteYCommand { get; set; }

        public ICommand BackupCommand { get; set; }

        public ICommand RestoreCommand { get; set; }

        public ICommand UpdateCommand { get; set; }

        public ICommand OpenManualCommand { get; set; }

        public ICommand GoToWebsiteCommand { get; set; }

        public ICommand ShowAboutCommand { get; set; }

        #endregion // Commands

        public ObservableCollection<string> Templates { get; set; }

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged; the
        /// DataFetched handler sets it and WriteBase reads it to pick the encoder.
        /// </summary>
        public int SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                NotifyPropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Parameterless form that talks to a new HidWrapperService.
        /// </summary>
        public MainViewModel() : this(new HidWrapperService())
        {

        }

        /// <summary>
        /// Accepts any IHidWrapperService, so another implementation can be passed in place of the
        /// HID device.
        /// </summary>
        public MainViewModel(IHidWrapperService wrapper)
        {
            _wrapper = wrapper;
            _wrapper.DataFetched += _wrapper_DataFetched;
            // A timeout shows a stop box whose caption is the message the wrapper raised.
            _wrapper.Timeout += m => MessageBox.Show("Please check the connection to the sensor!", m,
                MessageBoxButton.OK, MessageBoxImage.Stop);
            var _templates = new Core.Model.Templates();

            // Sets up the shared GlobalData before any template view model is created or any data
            // decoded.
            GlobalData.Initialize();

            // -1 means nothing has been decoded or chosen yet; WriteBase then writes nothing.
            SelectedTemplate = -1;

            // BasicTeds is created before the template view models, which each get this instance
            // as parent so their Decode can reach it; Template25 must also exist before SetEN runs
            // at the end of the constructor.
            BasicTeds = new BasicTedsViewModel(new BasicTeds());
            Template0 = new Template0ViewModel(new Template0(), this);
            Template1 = new Template1ViewModel(new Template1(), this);
            Template12 = new Template12ViewModel(new Template12(), this);
            Template24 = new Template24ViewModel(new Template24(), this);
            Template25 = new Template25ViewModel(new Template25(), this);
            Template27 = new Template27ViewModel(new Template27(), this);
            Template30 = new Template30ViewModel(new Template30(), this);
            Template31 = new Template31ViewModel(new Template31(), this);
            Template32 = new Template32ViewModel(new Template32(), this);
            Template33 = new Template33ViewModel(new Template33(), this);
            Template34 = new Template34ViewModel(new Template34(), this);
            Template35 = new Template35ViewModel(new Template35(), this);
            Template36 = new Template36ViewModel(new Template36(), this);
            Template37 = new Template37ViewModel(new Template37(), this);
            Template38 = new Template38ViewModel(new Template38(), this);
            Template39 = new Template39ViewModel(new Template39(), this);
            Template100 = new Template100ViewModel(new Template100(), this);
            Template101 = new Template101ViewModel(new Template101(), this);

            Templates = new ObservableCollection<string>();

            foreach (var item in _templates.TemplateV10)
            {
                Templates.Add(item);
            }

            SelectEnglishLanguageCommand = new RelayCommand(o => SetEN(), null);
            SelectCyrilicCommand = new RelayCommand(o => LocalizeDictionary.Instance.Culture = new System.Globalization.CultureInfo("sr-Cyrl-RS"), null);
            SelectGermanCommand = new RelayCommand(o => SetDE(), null);

            // ReadCommand and WriteCommand act on the 'z' axis, the same as their Z variants;
            // whatever the wrapper raises through DataFetched goes to the handler subscribed
            // above.
            ReadCommand = new RelayCommand(o => _wrapper.ReadData('z'), null);
            ReadZCommand = new RelayCommand(o => _wrapper.ReadData('z'), null);
            ReadXCommand = new RelayCommand(o => _wrapper.ReadData('x'), null);
            ReadYCommand = new RelayCommand(o => _wrapper.ReadData('y'), null);

            WriteCommand = new RelayCommand(o => WriteBase('z'), null);
            WriteZCommand = new RelayCommand(o => WriteBase('z'), null);
            WriteXCommand = new RelayCommand(o => WriteBase('x'), null);
            WriteYCommand = new RelayCommand(o => WriteBase('y'), null);

            BackupCommand = new RelayCommand(Backup, null);

            RestoreCommand = new RelayCommand(Restore, null);

            ExitCommand = new RelayCommand(o => Application.Current.Shutdown(), null);

            UpdateCommand = new RelayCommand(o => UpdaterService.Instance.Update(), null);

            OpenManualCommand = new RelayCommand(o => Process.Start("http://vendor.example/manual/"), null);

            GoToWebsiteCommand = new RelayCommand(o => Process.Start("http://www.vendor.example"), null);

            // The About box shows Major.Minor.Build of the entry assembly, read once here.
            var ver = Assembly.GetEntryAssembly().GetName().Version;

            ShowAboutCommand = new RelayCommand(o => MessageBox.Show(string.Format("NI Instruments TEDS {0}.{1}.{2}", ver.Major, ver.Minor, ver.Build)), null);

            // Starts with the English culture and English Template25 lists.
            SetEN();
        }

        /// <summary>
        /// Loading happens in the FileOk handler, which the dialog raises only when a file is
        /// confirmed; cancelling leaves the current data as it is.
        /// </summary>
        void Restore(object obj)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "TEDS file(*.teds)| *.teds",
                Title = "Restore"
            };
            ofd.FileOk += Ofd_FileOk;
            ofd.ShowDialog();
        }

        void Ofd_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                // Expects the text Backup writes, hex byte pairs joined by dashes: '0A-FF-3C'
                // becomes the bytes 10, 255 and 60.
                var serialized = File.ReadAllText(((OpenFileDialog)sender).FileName).Split('-');
                var myBytes = new byte[serialized.Length];
                for (var i = 0; i < serialized.Length; i++)
                {
                    myBytes[i] = Convert.ToByte(serialized[i], 16);
                }
                // Restored bytes go through the same handler as a sensor read, so they are decoded
                // and become _currentData; an exception from parsing or from decoding lands in the
                // catch below.
                _wrapper_DataFetched(myBytes);
            }
            catch (Exception)
            {
                MessageBox.Show("Error loading file.");
            }
        }

        void Backup(object obj)
        {
            try
            {
                // BitConverter.ToString gives uppercase hex pairs joined by dashes, the format
                // Ofd_FileOk splits; before any data exists _currentData is null, the call throws
                // and the catch shows the failure message.
                var str = BitConverter.ToString(_currentData);
                // The relative path puts backup.teds in the current working directory and replaces
                // any earlier backup there.
                File.WriteAllText("backup.teds", str);
                MessageBox.Show("Sensor data backup completed.");
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to back up data.");
            }
        }

        /// <summary>
        /// Decodes one image from the sensor or a restored file, changing the array in place and
        /// keeping it as the current data. Bit k of byte n lands in GlobalData.Data at n*8+k, the
        /// template number is read from those bits, and the matching template view model decodes
        /// the rest.
        /// </summary>
        private void _wrapper_DataFetched(byte[] data)
        {
            // These bytes are cleared before the array is stored, so backups hold zeros at indices
            // 0 and 41.
            data[0] = 0;    // Operation Code
            data[41] = 0;   // Axis

            var taken = data.Take(40).ToArray();

            var computedChecksum = ComputeChecksum(taken);
            _backedUp = data;
            _currentData = data;
            GlobalData.DataBits = data;
            // Shorter arrays are still kept as current data and in GlobalData.DataBits, but
            // nothing is decoded from them.
            if (data.Length < 42)
                return;

            int dat, i;

            //split bytes from received array to single bits
            #region ByteToBits

            dat = 0;
            // Unpacks bytes 0 to 39 into 320 single-bit entries, least significant bit first: a
            // byte 0x05 at index 3 sets entries 24 and 26 to 1 and entries 25 and 27 to 31 to 0.
            // WriteBase packs them back in the same order.
            for (dat = 0; dat < 40; dat++)
            {
                GlobalData.Data[(dat * 8) + 0] = (byte)((data[dat] >> 0) & 1);
                GlobalData.Data[(dat * 8) + 1] = (byte)((data[dat] >> 1) & 1);
                GlobalData.Data[(dat * 8) + 2] = (byte)((data[dat] >> 2) & 1);
                GlobalData.Data[(dat * 8) + 3] = (byte)((data[dat] >> 3) & 1);
                GlobalData.Data[(dat * 8) + 4] = (byte)((data[dat] >> 4) & 1);
                GlobalData.Data[(dat * 8) + 5] = (byte)((data[dat] >> 5) & 1);
                GlobalData.Data[(dat * 8) + 6] = (byte)((data[dat] >> 6) & 1);
                GlobalData.Data[(dat * 8) + 7] = (byte)((data[dat] >> 7) & 1);
            }

            #endregion

            // The template number normally comes from the 8-bit field at bit positions 146 to 153;
            // the chip check below may switch it to the field at 82 to 89.
            i = 0;
            //value of second nibble of DS2431 (in case we are using it)
            i = Utilities.ComputeValue(153, 146);

            // The chip flag is updated only when bytes 1 to 8 are not all 0xFC; otherwise
            // GlobalData.chipDS2431 keeps its value from an earlier image. Bytes 1 to 5 that are
            // all 0xFF or all 0 clear the flag. In any other case it is cleared only when the
            // field at 146 to 153 reads 0x19.
            if (data[1] != 0xFC || data[2] != 0xFC || data[3] != 0xFC || data[4] != 0xFC || data[5] != 0xFC || data[6] != 0xFC || data[7] != 0xFC || data[8] != 0xFC)
            {
                if (data[1] == 0xFF && data[2] == 0xFF && data[3] == 0xFF && data[4] == 0xFF && data[5] == 0xFF)
                {
                    GlobalData.chipDS2431 = 0;
                }
                else if (data[1] == 0 && data[2] == 0 && data[3] == 0 && data[4] == 0 && data[5] == 0)
                {
                    GlobalData.chipDS2431 = 0;
                }
                else
                {
                    if (i == 0x19)
                        GlobalData.chipDS2431 = 0;
                    else
                        GlobalData.chipDS2431 = 1;
                }
            }

            // With the flag set, the template number comes from bits 82 to 89 instead, the same
            // start Template0ViewModel.Decode uses for its calibration block when locked.
            int tmplt = 0;
            tmplt = Utilities.ComputeValue(89, 82);
            if (GlobalData.chipDS2431 == 1)
                i = tmplt;



            //template selector
            switch (i)
            {

                // 0x19, 0x64 and 0x65 are 25, 100 and 101 in decimal. SelectedTemplate becomes the
                // index WriteBase uses to choose the matching Encode; any other value only shows a
                // message and leaves SelectedTemplate unchanged.
                case 0x0: SelectedTemplate = 0; Template0.Decode(); break;
                case 0x19: SelectedTemplate = 1; Template25.Decode(); break;
                case 0x64: SelectedTemplate = 2; Template100.Decode(); break;
                case 0x65: SelectedTemplate = 3; Template101.Decode(); break;
                default: MessageBox.Show(string.Format("The template number {0} this sensor contains is incorrect or not supported by the software. Please contact the developer of the application with this information.", i), "Incorrect template number"); break;
            };
        }

        /// <summary>
        /// Sums the first 40 entries (the array needs at least 40), keeps the low 8 bits and
        /// returns their two's complement, so the checksum added to the sum gives 0 modulo 256. For
        /// a sum of 0x1234: low byte 0x34, inverted 0xCB, plus 1 gives 0xCC. A low byte of 0 gives
        /// 0x100, which the byte cast turns into 0.
        /// </summary>
        private int ComputeChecksum(byte[] data)
        {
            var sum = 0;
            for (var i = 0; i < 40; i++)
            {
                sum = sum + data[i];
            }
            //General checksum computing
            sum = sum & 0xFF; // Get the least 8 bits
            sum = (byte)(((~sum) & 0xFF) + 1); //Invert bits and add 1, 

            return sum;
        }

        #region Localization

        /// <summary>
        /// Sets the English culture and swaps Template25's three option lists to English text in
        /// place. Each list must already hold exactly as many entries as are added here (four, two
        /// and two), or the Move and RemoveAt indices go out of range.
        /// </summary>
        private void SetEN()
        {
            LocalizeDictionary.Instance.Culture = new System.Globalization.CultureInfo("en");
            // New entries are added after the old ones. Moving index 0 to the end four times
            // pushes the old entries behind the new ones, so the new texts sit at 0 to 3 and the
            // old at 4 to 7.
            Template25.Selector1Contents.Add("0 - Acceleration Extended Functionality - none");
            Template25.Selector1Contents.Add("1 - Acceleration Extended Functionality - Programmable sensitivity");
            Template25.Selector1Contents.Add("2 - Force Extended Functionality - none");
            Template25.Selector1Contents.Add("3 - Force Extended Functionality - Programmable sensitivity");
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            // The selection moves to a new entry before the old ones are removed from the end, so
            // it never points at a removed item.
            Template25.Selector1 = 0;
            Template25.Selector1Contents.RemoveAt(7);
            Template25.Selector1Contents.RemoveAt(6);
            Template25.Selector1Contents.RemoveAt(5);
            Template25.Selector1Contents.RemoveAt(4);

            // Same swap for a two-entry list: after the two moves the new texts sit at 0 and 1 and
            // the old at 2 and 3.
            Template25.Selector2Contents.Add("0 - Transfer Function - Not specified");
            Template25.Selector2Contents.Add("1 - Transfer Function - Specified");
            Template25.Selector2Contents.Move(0, 3);
            Template25.Selector2Contents.Move(0, 3);
            Template25.Selector2 = 0;
            Template25.Selector2Contents.RemoveAt(3);
            Template25.Selector2Contents.RemoveAt(2);

            Template25.PolarityCollection.Add("positive");
            Template25.PolarityCollection.Add("negative");
            Template25.PolarityCollection.Move(0, 3);
            Template25.PolarityCollection.Move(0, 3);
            Template25.Polarity = 0;
            Template25.PolarityCollection.RemoveAt(3);
            Template25.PolarityCollection.RemoveAt(2);
        }

        /// <summary>
        /// German counterpart of SetEN, with the same steps and the same entry-count precondition.
        /// </summary>
        private void SetDE()
        {
            LocalizeDictionary.Instance.Culture = new System.Globalization.CultureInfo("de");
            Template25.Selector1Contents.Add("0 - Beschleunigung Erweiterte Funktionalität - keine");
            Template25.Selector1Contents.Add("1 - Beschleunigung Erw. Funktionalität – programmierbare Empfindlichkeit");
            Template25.Selector1Contents.Add("2 - Kraft Erweiterte Funktionalität – keine");
            Template25.Selector1Contents.Add("3 - Kraft Erweiterte Funktionalität - programmierbare Empfindlichkeit");
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1Contents.Move(0, 7);
            Template25.Selector1 = 0;
            Template25.Selector1Contents.RemoveAt(7);
            Template25.Selector1Contents.RemoveAt(6);
            Template25.Selector1Contents.RemoveAt(5);
            Template25.Selector1Contents.RemoveAt(4);

            Template25.Selector2Contents.Add("0 - Transferfunktion – nicht spezifiziert");
            Template25.Selector2Contents.Add("1 - Transferfunktion - spezifiziert");
            Template25.Selector2Contents.Move(0, 3);
            Template25.Selector2Contents.Move(0, 3);
            Template25.Selector2 = 0;
            Template25.Selector2Contents.RemoveAt(3);
            Template25.Selector2Contents.RemoveAt(2);

            Template25.PolarityCollection.Add("positiv");
            Template25.PolarityCollection.Add("negativ");
            Template25.PolarityCollection.Move(0, 3);
            Template25.PolarityCollection.Move(0, 3);
            Template25.Polarity = 0;
            Template25.PolarityCollection.RemoveAt(3);
            Template25.PolarityCollection.RemoveAt(2);
        }

        #endregion //Localization

        /// <summary>
        /// Encodes the selected template into the shared bit array, then sends 41 bytes to the
        /// device: 40 data bytes packed from bits 0 to 319, followed by the axis character.
        /// </summary>
        private void WriteBase(char axis)
        {
            // With no template read or chosen there is nothing to encode, and an empty image
            // would erase the sensor.
            if (SelectedTemplate == -1) return;

            // MessageBoxResult.No makes No the default button, so pressing Enter cancels the
            // write.
            if (MessageBox.Show(
            "Are you sure you want to write to the device? Existing data (if any) will be replaced.",
            "Confirmation",
            MessageBoxButton.YesNo,
            MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No) return;

            var encoded = new byte[336];
            // A fresh zeroed 336-entry array replaces the decoded bits, so any bit an encoder does
            // not write goes out as zero.
            GlobalData.Data = new byte[336];
            var dat = 0;
            var i = 0;

            switch (SelectedTemplate)
            {
                case 0:
                    encoded = Template0.Encode();
                    break;
                case 1:
                    encoded = Template25.Encode();
                    break;
                case 2:
                    encoded = Template100.Encode();
                    break;
                case 3:
                    encoded = Template101.Encode();
                    break;
            }

            // Encode returns GlobalData.Data, so this leaves the shared array pointing at the
            // encoder's result for the packing loop.
            GlobalData.Data = encoded;
            var outData = new byte[41];
            // Reverses the unpacking in the DataFetched handler, bit 0 first: entries 8 to 15
            // holding 1,0,1,0,0,0,0,0 give outData[1] = 5.
            for (dat = 0; dat <= 39; dat++)
            {
                i = 0;
                i = i + GlobalData.Data[(dat * 8) + 0];
                i = i + (GlobalData.Data[(dat * 8) + 1] << 1);
                i = i + (GlobalData.Data[(dat * 8) + 2] << 2);
                i = i + (GlobalData.Data[(dat * 8) + 3] << 3);
                i = i + (GlobalData.Data[(dat * 8) + 4] << 4);
                i = i + (GlobalData.Data[(dat * 8) + 5] << 5);
                i = i + (GlobalData.Data[(dat * 8) + 6] << 6);
                i = i + (GlobalData.Data[(dat * 8) + 7] << 7);
                outData[dat] = (byte)i;
            }
            // Convert.ToByte on a char gives its code: 120, 121 and 122 for 'x', 'y' and 'z'.
            outData[40] = Convert.ToByte(axis);
            _wrapper.WriteData(outData);
        }
    }
}
