/*
 * Wraps the native seaio32.dll digital I/O functions in an instance class that holds one device
 * handle. OpenDevice stores the handle the library returns, and most other calls pass that stored
 * handle back. CloseDevice releases the handle and resets the field to zero, so these calls belong
 * between an open and a close. WriteBit, ReadByte and GetAdapterInfo instead take a handle
 * argument from the caller. Each native uint return code is cast straight to the Error enum.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrotec
{
    public class SeaIOClassic
    {
        /// <summary>
        /// The casts from uint depend on member order: None is 0, Parameter 1, Not_Supported 2, and
        /// so on up to Busy at 17. Inserting or reordering members changes which code maps to which
        /// name.
        /// </summary>
        public enum Error
        {
            None,
            Parameter,
            Not_Supported,
            Port_Not_Open,
            Invalid_Name,
            Sharing_Violation,
            Driver_Type,
            Buffer,
            Incomplete,
            General,
            IO_Pending,
            No_TXBuffer,
            Invalid_Device_Request,
            Invalid_Handle,
            Canceled,
            Last,
            No_Memory,
            Busy,
        }

        /// <summary>
        /// Passed to SeaIo_SetDirection as its underlying int, so Input is 0, Output 1 and NotExist
        /// 2.
        /// </summary>
        public enum Direction
        {
            Input, 				/* INPUT */
            Output, 		   	/* OUTPUT */
            NotExist, 			/* Indicates that we should ignore this port */
        }

        public enum CardType
        {
            Dio,				/* Dio Based */
            Pio8255,			/* Simple 8255 implementations */
            PioNon8255,			/* Complex Parallel I/O that resembles 8255 */
            PioBitLevel,		/* Complex Parallel I/O that operates on a bit level */
        }

        /* The following defines represent the way in which we should access an I/O */
        public enum AccessMode
        {
            Relative,			/* This specific I/O should be accessed in independetly: 
								   ie. clear interrupt.  This is essentially ignored when using
								   the absoulte reads or writes */
            Absolute,			/* This specific I/O is bundled in an absolute read or write */

        }

        /// <summary>
        /// Passed by ref to SeaIo_GetAdapterInfo, so field order and widths fix the byte layout.
        /// With 4-byte packing the three uints fill offsets 0–11 and the next four bytes fill
        /// 12–15. StateCapabilities sits at 16, CardNumber at 20, BaseIO at 22, the port bytes at
        /// 24–27 and Irq at 28, giving a 32-byte struct after padding. Changing any field type
        /// shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct AdapterInfo  /* Adapter.h */
        {
            public uint Reserved0;
            public uint Reserved1;
            public uint Reserved2;
            public byte Reserved3;
            public byte Reserved4;
            public byte DigitalToAnalogChannelCount;
            public byte AnalogToDigitalChannelCount;
            public uint StateCapabilities;
            public short CardNumber;
            public short BaseIO;
            public byte PortInCount;
            public byte PortOutCount;
            public byte PortCount;
            public byte Enabled;
            public short Irq;
        }

        /// <summary>
        /// Zero means no device is open; OpenDevice sets it through ref and CloseDevice clears it.
        /// </summary>
        private int handle;

        #region MACROS

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_OpenDevice")]
        private static extern uint SeaIo_OpenDevice(ushort portNumber, ref int handle);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_CloseDevice")]
        private static extern uint SeaIo_CloseDevice(int handle);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_SetDirection")]
        private static extern uint SeaIo_SetDirection(int handle, byte port, Direction direction);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_WriteBit")]
        private static extern uint SeaIo_WriteBit(int handle, uint bitNumber, bool state, AccessMode mode);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_WriteByte")]
        private static extern uint SeaIo_WriteByte(int handle, uint port, byte data, AccessMode mode);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_ReadBit")]
        private static extern uint SeaIo_ReadBit(int handle, uint bitNumber, ref bool state, AccessMode mode);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_ReadByte")]
        private static extern uint SeaIo_ReadByte(int handle, uint port, ref byte data, AccessMode mode);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_GetAdapterInfo")]
        private static extern uint SeaIo_GetAdapterInfo(int handle, ref AdapterInfo info);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_ReadAllInputs")]
        private static extern unsafe uint SeaIo_ReadAllInputs(int handle, byte* pBuffer, ref int length);

        [DllImport("seaio32.dll", EntryPoint = "SeaIo_WriteAllOutputs")]
        private static extern unsafe uint SeaIo_WriteAllOutputs(int handle, byte* pBuffer, ref int length);

        #endregion

        public SeaIOClassic()
        {
            handle = 0;
        }

        public int OpenDevice(ushort portNumber)
        {
            // The library writes the handle straight into the field through ref.
            Error error = (Error)SeaIo_OpenDevice(portNumber, ref handle);

            // Any nonzero code is reported as -1, and the specific Error value is not passed on.
            if (error != Error.None)
                return -1;

            return handle;
        }

        public Error CloseDevice()
        {
            Error error = Error.None;

            // Skipping the native call when the handle is zero makes a second CloseDevice return
            // None without touching the library.
            if (handle != 0)
            {
                error = (Error)SeaIo_CloseDevice(handle);
                // Cleared even when the close reports an error, so a later CloseDevice does not
                // pass the same handle again.
                handle = 0;
            }
            return error;
        }

        public Error SetDirection(byte port, Direction direction)
        {
            return (Error)SeaIo_SetDirection(handle, port, direction);
        }


        /// <summary>
        /// Sends the write through the handle argument, not the field set by OpenDevice.
        /// </summary>
        public Error WriteBit(int handle, uint bitNumber, bool state, AccessMode mode)
        {
            return (Error)SeaIo_WriteBit(handle, bitNumber, state, mode);
        }

        public Error WriteByte(uint port, byte data, AccessMode mode)
        {
            return (Error)SeaIo_WriteByte(handle, port, data, mode);
        }

        public Error ReadBit(uint bitNumber, ref bool state, AccessMode mode)
        {
            return (Error)SeaIo_ReadBit(handle, bitNumber, ref state, mode);
        }

        /// <summary>
        /// Like WriteBit, reads through the handle argument rather than the stored field.
        /// </summary>
        public Error ReadByte(int handle, uint port, ref byte data, AccessMode mode)
        {
            return (Error)SeaIo_ReadByte(handle, port, ref data, mode);
        }

        public unsafe Error ReadAllInputs(byte[] pBuffer, int length)
        {
            // Pinning keeps the garbage collector from moving the array while native code uses it.
            // A null or empty array yields a null pointer.
            fixed (byte* p = pBuffer)
            {
                return (Error)SeaIo_ReadAllInputs(handle, p, ref length);
            }

        }

        /// <summary>
        /// length is passed by ref, so the caller sees whatever value the native call writes back.
        /// </summary>
        public unsafe Error WriteAllOutputs(byte[] pBuffer, ref int length)
        {
            fixed (byte* p = pBuffer)
            {
                return (Error)SeaIo_WriteAllOutputs(handle, p, ref length);
            }
        }

        public AdapterInfo GetAdapterInfo(int handle)
        {
            AdapterInfo info = new AdapterInfo();
            Error error = (Error)SeaIo_GetAdapterInfo(handle, ref info);
            // On any error a zeroed struct is returned, so failure shows up as Enabled 0 and
            // PortCount 0 rather than as an Error.
            if (error != Error.None)
            {
                return new AdapterInfo();

            }
            return info;

        }
    }
}
