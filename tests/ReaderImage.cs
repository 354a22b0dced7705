using System;
using Core.Common;
using Core.Services.Interfaces;

namespace TedsBasic.Tests
{
    /// <summary>
    /// The path of a bit image through the reader, as MainViewModel's WriteBase and
    /// _wrapper_DataFetched take it (both show message boxes, so they can't run here).
    /// </summary>
    public static class ReaderImage
    {
        /// <summary>Packs bits 0..319 into the 40 bytes that a write sends, least significant bit first.</summary>
        public static byte[] Pack(byte[] bits)
        {
            var bytes = new byte[40];
            for (var i = 0; i < 320; i++)
            {
                bytes[i / 8] |= (byte)(bits[i] << (i % 8));
            }
            return bytes;
        }

        /// <summary>What the reader answers to a read: an operation code, the memory, the axis.</summary>
        public static byte[] Answer(byte[] memory, char axis)
        {
            var answer = new byte[42];
            answer[0] = (byte)'*';
            Array.Copy(memory, 0, answer, 1, 40);
            answer[41] = (byte)axis;
            return answer;
        }

        /// <summary>Clears the operation code and expands bytes 0..39 into GlobalData.Data.</summary>
        public static void Expand(byte[] answer)
        {
            answer[0] = 0;
            for (var i = 0; i < 320; i++)
            {
                GlobalData.Data[i] = (byte)((answer[i / 8] >> (i % 8)) & 1);
            }
        }
    }

    /// <summary>A reader that records what it is asked and answers nothing.</summary>
    public class RecordingWrapper : IHidWrapperService
    {
        public string Axes = "";
        public bool IsTedsAttached { get { return true; } }
        public void WriteData(byte[] data) { }
        public void ReadData(char axis) { Axes += axis; }
        public event Action<string> Timeout { add { } remove { } }
        public event Action<byte[]> DataFetched { add { } remove { } }
        public event Action DeviceAttached { add { } remove { } }
        public event Action DeviceDetached { add { } remove { } }
    }
}
