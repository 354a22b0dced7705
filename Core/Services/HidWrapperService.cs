/*
 * Talks to one HID device, found by a fixed vendor and product id pair, through HidSharp. It sends
 * 129-byte reports and raises events for replies, timeouts, attach and detach. The constructor
 * opens the first matching device in SetUp and then watches the local device list. When presence
 * changes, it reruns SetUp and raises DeviceAttached, or clears IsTedsAttached and raises
 * DeviceDetached. WriteData only sends. ReadData sends, then blocks on one read and passes the
 * reply to DataFetched. Both do nothing while no device is open.
 */
using System;
using System.Linq;
using Core.Services.Interfaces;
using HidSharp;

namespace Core.Services
{
    public class HidWrapperService : IHidWrapperService
    {
        /// <summary>
        /// Replaced on each SetUp that finds a device; every write and read goes through _stream.
        /// </summary>
        private HidDevice _hidDevice;
        private HidStream _stream;
        /// <summary>
        /// True after TryOpen succeeds in SetUp, or when set by the attach handler. Both send paths
        /// return silently while it is false.
        /// </summary>
        public bool IsTedsAttached { get; private set; }
        /// <summary>
        /// Set by the first read timeout so that Timeout fires once per outage. It is cleared by a
        /// successful read or by SetUp finding a device.
        /// </summary>
        private bool _notifiedAboutDisconnect;

        private static HidWrapperService _instance;
        
        /// <summary>
        /// Created on first read and then reused. The public constructor can still build further
        /// instances, each with its own device list subscription.
        /// </summary>
        public static HidWrapperService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HidWrapperService();
                }
                return _instance;
            }
        }

        public HidWrapperService()
        {
            SetUp();
            // Runs on every device list change. Comparing presence with IsTedsAttached turns
            // repeated change notices into a single attach or detach transition.
            DeviceList.Local.Changed += (sender, e) =>
            {
                var present = DeviceList.Local.GetHidDevices(1240, 61995).Any();
                if (present && !IsTedsAttached)
                    AddRemoveNotification_DeviceAttached();
                else if (!present && IsTedsAttached)
                    AddRemoveNotification_DeviceDetached();
            };
        }

        private void SetUp()
        {
            var deviceLoader = new HidDeviceLoader();

            // Only the first matching device is used. If none is found, _hidDevice becomes null
            // while the old stream and the flag are left as they were.
            _hidDevice = deviceLoader.GetDevices(1240, 61995).FirstOrDefault();
            if (_hidDevice != null)
            {
                // TryOpen reports failure by returning false, so a device that is present but
                // cannot be opened leaves the flag false.
                IsTedsAttached = _hidDevice.TryOpen(out _stream);
                _notifiedAboutDisconnect = false;
            }
        }

        #region AddRemoveNotification

        /// <summary>
        /// The flag is cleared before DeviceDetached is raised, so later sends are ignored. The
        /// stream is only replaced by a later SetUp.
        /// </summary>
        private void AddRemoveNotification_DeviceDetached()
        {
            IsTedsAttached = false;
            if (DeviceDetached != null)
            {
                DeviceDetached();
            }
        }

        private void AddRemoveNotification_DeviceAttached()
        {
            // Set before SetUp. SetUp overwrites it with the TryOpen result when it finds a
            // device, and leaves it true if none is found.
            IsTedsAttached = true;
            SetUp();

            if (DeviceAttached != null)
            {
                DeviceAttached();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised with the exception message on the first read timeout of a run of timeouts.
        /// </summary>
        public event Action<string> Timeout;
        /// <summary>
        /// Carries the reply without its first byte.
        /// </summary>
        public event Action<byte[]> DataFetched;
        public event Action DeviceAttached;
        public event Action DeviceDetached;
        #endregion

        /// <summary>
        /// Writes the request, then blocks on a single read. Exceptions from Read other than
        /// TimeoutException propagate to the caller.
        /// </summary>
        private void SendMessageAndGetResponse(byte[] data)
        {
            if (!IsTedsAttached)
                return;
            SendMessage(data);
            try
            {
                // Skip(1) drops the report id byte at the start of the input report, so
                // DataFetched handlers get only the bytes after it.
                var res = _stream.Read().Skip(1).ToArray();
                if (_notifiedAboutDisconnect)
                {
                    _notifiedAboutDisconnect = false;
                }
                if (DataFetched != null)
                {
                    DataFetched(res);
                }
            }
            catch (TimeoutException ex)
            {
                // Guarded so that a device that keeps timing out raises Timeout only for the first
                // failure, until a read succeeds again.
                if (!_notifiedAboutDisconnect)
                {
                    _notifiedAboutDisconnect = true;
                    if (Timeout != null)
                    {
                        Timeout(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while no device is open. No reply is read here, so WriteData does not wait
        /// for or consume any answer.
        /// </summary>
        private void SendMessage(byte[] data)
        {
            if (!IsTedsAttached)
                return;
            _stream.Write(data);
        }

        // Write
        public void WriteData(byte[] data)
        {
            // '+' marks a write; the caller's bytes follow from offset 2 of the report.
            byte command = Convert.ToByte('+');
            var ba = GetMessageData(command, data);

            SendMessage(ba);
        }

        // Read
        public void ReadData(char axis)
        {
            // Example: ReadData('X') builds 0x00, 0x2A ('*'), 0x58 ('X'), then zeros up to 129
            // bytes. Convert.ToByte throws for a char above 255.
            byte command = Convert.ToByte('*');
            var axisByte = new[] { Convert.ToByte(axis) };
            var ba = GetMessageData(command, axisByte);
            SendMessageAndGetResponse(ba);
        }

        private byte[] GetMessageData(byte command, byte[] parameters)
        {
            // The report id byte plus 128 further bytes; trailing bytes not filled by the command
            // or parameters stay zero.
            var messageLength = 129;
            var data = new byte[messageLength];
            data[0] = 0; // Report ID
            data[1] = command;
            if (parameters != null)
            {
                // Parameters start at offset 2, so more than 127 bytes makes Array.Copy throw
                // ArgumentException. A null array sends just the command.
                Array.Copy(parameters, 0, data, 2, parameters.Length);
            }
            return data;
        }
    }
}
