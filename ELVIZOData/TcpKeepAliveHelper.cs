/*
 * Builds the 12-byte keep-alive argument (on/off flag, idle time and probe interval, each a 32-bit
 * little-endian value) and passes it to Socket.IOControl with KeepAliveValues. One path overlays
 * the values on a byte buffer through an explicit-layout struct and lets socket errors propagate.
 * The other packs the bytes by shifting, also sets the KeepAlive socket option, and reports a
 * SocketException as false.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Sockets;

namespace ELVIZOData
{
    /// <summary>
    /// 该类使用用C#设置KeepAlive.
    /// </summary>
    public class TcpKeepAliveHelper
    {
        /// <summary>
        /// The three uint fields share storage with Bytes at offsets 0, 4 and 8, so writing the
        /// fields fills the byte view in host byte order.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private unsafe struct TcpKeepAlive
        {
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * sizeof(uint))]
            public fixed byte Bytes[3 * sizeof(uint)];

            [FieldOffset(0)]
            public uint On_Off;

            [FieldOffset(4)]
            public uint KeepAliveTime;

            [FieldOffset(8)]
            public uint KeepAliveInterval;
        }

        public unsafe static int SetKeepAliveValuesUnsafe(Socket Socket, bool On_Off, uint KeepAliveTime, uint KeepAliveInterval)
        {
            TcpKeepAlive tcpKeepAlive = new TcpKeepAlive();
            // true becomes 1 and false becomes 0.
            tcpKeepAlive.On_Off = Convert.ToUInt32(On_Off);
            tcpKeepAlive.KeepAliveTime = KeepAliveTime;
            tcpKeepAlive.KeepAliveInterval = KeepAliveInterval;
            byte[] InValue = new byte[12];
            for (int i = 0; i < 12; i++)
            {
                InValue[i] = tcpKeepAlive.Bytes[i];
            }
            // Returns the output byte count from IOControl; a SocketException reaches the caller.
            return Socket.IOControl(IOControlCode.KeepAliveValues, InValue, null);
        }

        public static bool SetKeepAliveValuesManaged(Socket socket, bool on_off, ulong time, ulong interval)
        {

            try
            {
                // the native structure
                // struct tcp_keepalive {
                //     u_long onoff;
                //     u_long keepalivetime;
                //     u_long keepaliveinterval;
                // };
                ulong[] vals = new ulong[3];

                // The structure's flag depends only on time and interval; on_off goes to the
                // KeepAlive socket option below.
                vals[0] = (time == 0 || interval == 0) ? 0UL : 1UL;
                vals[1] = time;
                vals[2] = interval;

                // pack input into byte struct
                byte[] inArray = new byte[3 * (32 / 8)];
                for (int i = 0; i < vals.Length; i++)
                {
                    // Only the low 32 bits of each value are kept, least significant byte first;
                    // time 5000 (0x1388) gives bytes 88 13 00 00.
                    inArray[i * (32 / 8) + 3] = (byte)(vals[i] >> ((32 / 8 - 1) * 8) & 0xff);
                    inArray[i * (32 / 8) + 2] = (byte)(vals[i] >> ((32 / 8 - 2) * 8) & 0xff);
                    inArray[i * (32 / 8) + 1] = (byte)(vals[i] >> ((32 / 8 - 3) * 8) & 0xff);
                    inArray[i * (32 / 8) + 0] = (byte)(vals[i] >> ((32 / 8 - 4) * 8) & 0xff);
                }

                // create bytestructure for the outlength that cannot be null
                byte[] outArray = BitConverter.GetBytes(0);

                // write SIO_VALS to Socket IOControl
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, on_off);
                socket.IOControl(IOControlCode.KeepAliveValues, inArray, outArray);
            }
            catch (SocketException se)
            {
                Console.WriteLine("Failed to set keep-alive: {0} {1}", se.ErrorCode, se);
                return false;
            }

            return true;
        }
    
    }
}
