/*
 * Drives the LEDs of a BIP panel over HID feature reports. A 7-byte colour packet starts with the
 * SetLeds command byte and carries two 24-bit masks, in bytes 1–3 and bytes 4–6, with one bit per
 * lens index. Callers build a packet with CreateColourDataPacket, set each lens with
 * SetLedColourData and send it with SendColourData; SendLedColoursBlank sends an untouched packet,
 * and SendLedBrightness sends a two-byte brightness report.
 */
namespace Zalvazo.Devices 
{
    using System;

    public class BipDevice : HidDevice
    {
        public enum LensColour
        {
            Blank = 0,
            Green = 1,
            Amber = 2,
            Red = 3,
        }

        // Protocol constants
        private const Byte SetLeds = 0xb8;
        private const int SetLedsSize = 7;

        private const Byte LedBrightness = 0xb2;
        private const int LedBrightnessSize = 2;

        public BipDevice(String linkName) : base(linkName)
        {
            
        }

        /// <summary>
        /// Create the base colour data array
        /// </summary>
        /// <returns></returns>
        public static Byte[] CreateColourDataPacket()
        {
            // Bytes 1–6 start at zero, so an unchanged packet turns every lens off.
            Byte[] colourData = new Byte[SetLedsSize];

            colourData[0] = SetLeds;

            return colourData;
        }

        /// <summary>
        /// Set the colourd data to the device
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Boolean SendColourData(Byte[] data)
        {
            Boolean result = false;

            // Succeeds only when SetFeature returns 0.
            if(SetFeature(data) == 0)
                result = true;

            return result;
        }

        /// <summary>
        /// Sets the colour for the index and colour, being a lens index and
        /// a lens colour
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="colour"></param>
        public static void SetLedColourData(Byte[] data, int index, LensColour colour)
        {
            byte[] rgbBits = { 0, 0, 0 };
            byte rgbIndex = 0;
            byte rgbClearMask = 0;
            // Maps the index to a bit across three bytes: index 10 gives mask 0x400, so rgbBits is
            // {0, 4, 0}, rgbIndex is 1 and bits is 0x04, which touches data[2] and data[5]. For
            // indexes 24 to 31 all three bytes are 0, and data is left unchanged.
            int rgbMask = 1 << index;
            rgbBits[0] = (byte)(rgbMask);
            rgbBits[1] = (byte)(rgbMask >> 8);
            rgbBits[2] = (byte)(rgbMask >> 16);
            if (rgbBits[0] > 0) { rgbIndex = 0; }
            if (rgbBits[1] > 0) { rgbIndex = 1; }
            if (rgbBits[2] > 0) { rgbIndex = 2; }

            rgbClearMask = (byte)~rgbBits[rgbIndex];

            byte bits = rgbBits[rgbIndex];

            // Green sets the bit only in the first mask (bytes 1–3), Red only in the second (bytes
            // 4–6) and Amber in both, while Blank or any other value clears both.
            switch (colour)
            {
                case LensColour.Red:
                    data[rgbIndex + 1] &= rgbClearMask;
                    data[rgbIndex + 4] |= bits;
                    break;
                case LensColour.Amber:
                    data[rgbIndex + 1] |= bits;
                    data[rgbIndex + 4] |= bits;
                    break;
                case LensColour.Green:
                    data[rgbIndex + 1] |= bits;
                    data[rgbIndex + 4] &= rgbClearMask;
                    break;
                default:
                    data[rgbIndex + 1] &= rgbClearMask;
                    data[rgbIndex + 4] &= rgbClearMask;
                    break;
            }
        }

        /// <summary>
        /// blanks everythin off
        /// </summary>
        /// <returns>Whether works or not</returns>
        public Boolean SendLedColoursBlank()
        {
            bool result = SendColourData(CreateColourDataPacket());
            return result;
        }


        /// <summary>
        /// SEts the brightness of the leds
        /// </summary>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public Boolean SendLedBrightness(int percentage)
        {
            Boolean result = false;

            // Clamps to 0–100, so 150 is sent as 100 and -5 as 0.
            if (percentage < 0)
            {
                percentage = 0;
            }

            if (percentage > 100)
            {
                percentage = 100;
            }
            
            Byte[] outputReport = { LedBrightness, (Byte)percentage };

            if (SetFeature(outputReport) == 0)
                result = true;

            return result;
        }

    }
}
