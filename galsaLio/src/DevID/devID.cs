/*
 * Supplies a device identifier as text: GetDeviceID draws a new random number on each call, so two
 * calls can return different values.
 */
using System;
using System.Runtime.InteropServices;
namespace DevID
{
	public class devid
	{
        [DllImport("coredll.dll")]
        private static extern bool KernelIoControl(int IoControlCode,IntPtr InputBuffer,int InputBufferSize,byte[] OutputBuffer,int OutputBufferSize,ref int BytesReturned);

        private static int FILE_DEVICE_HAL = 0x00000101;

        private static int FILE_ANY_ACCESS = 0x00000000;

        private static int METHOD_BUFFERED = 0x00000000;

        private static int IOCTL_HAL_GET_DEVICEID = ((FILE_DEVICE_HAL) << 16) | ((FILE_ANY_ACCESS) << 14) | ((21) << 2) | (METHOD_BUFFERED);

        public static string GetDeviceID()
        {
            Random rand = new Random();
            int minVal=1000000000;
            int maxVal = 2000000000;

            // Next excludes the upper bound, giving 1000000000 to 1999999999, always ten digits.
            return rand.Next(minVal, maxVal).ToString();
        }
	}
}
