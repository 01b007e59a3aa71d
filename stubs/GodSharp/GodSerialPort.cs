// Stand-in for GodSharp.SerialPort's GodSerialPort (the package is not served). It hands every
// call on to System.IO.Ports.SerialPort. As the callers expect, Open and Close do not throw: they
// check IsOpen afterwards. Read returns the bytes waiting in the buffer, or null when there are
// none.
using System;
using System.IO.Ports;

namespace GodSharp.SerialPort
{
    public class GodSerialPort
    {
        public System.IO.Ports.SerialPort SerialPort { get; }

        public string PortName => SerialPort.PortName;

        public bool IsOpen => SerialPort.IsOpen;

        public GodSerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake)
        {
            SerialPort = new System.IO.Ports.SerialPort(portName, baudRate, parity, dataBits, stopBits) { Handshake = handshake };
        }

        public GodSerialPort(string portName, int baudRate, int parity, int dataBits, int stopBits, int handshake)
            : this(portName, baudRate, (Parity)parity, dataBits, (StopBits)stopBits, (Handshake)handshake)
        {
        }

        public bool Open()
        {
            try
            {
                if (!SerialPort.IsOpen)
                {
                    SerialPort.Open();
                }
            }
            catch (Exception)
            {
            }
            return SerialPort.IsOpen;
        }

        public bool Close()
        {
            try
            {
                SerialPort.Close();
            }
            catch (Exception)
            {
            }
            return !SerialPort.IsOpen;
        }

        public byte[] Read()
        {
            int count = SerialPort.BytesToRead;
            if (count <= 0)
            {
                return null;
            }
            byte[] buffer = new byte[count];
            int read = SerialPort.Read(buffer, 0, count);
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }
            return buffer;
        }

        public int Write(byte[] bytes)
        {
            SerialPort.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }
    }
}
