/*
 * Names pixel input formats by bit depth, from four to sixteen bits.
 */
namespace Ralveto.Imaging.Processing
{
    public enum InputFormat
    {
        FourBitsLSB,
        FourBitsMSB,
        EightBitsLSB,
        EightBitsMSB,
        TenBitsLSB,
        TenBitsMSB,
        TwelveBitsLSB,
        TwelveBitsMSB,
        FourteenBitsLSB,
        FourteenBitsMSB,
        /// <summary>
        /// Only the sixteen-bit format has no LSB or MSB variant.
        /// </summary>
        SixteenBits
    }
}
