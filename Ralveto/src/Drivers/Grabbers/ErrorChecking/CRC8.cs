using System;

namespace Ralveto.Drivers.Grabbers.ErrorChecking
{
    /// <summary>
    /// Base class for CRC8.
    /// </summary>
    public abstract class CRC8
    {
        /// <summary>
        /// The look up table.
        /// </summary>
        protected abstract byte[] LookUpTable { get; }
        
        /// <summary>
        /// The seed used by CRC8/CCITT (if the implementation uses one).
        /// </summary>
        protected abstract byte Seed { get; }

        /// <summary>
        /// Constructs the look up table.
        /// </summary>
        /// <param name="genpoly">The generation polynomial</param>
        /// <returns>The resulting table</returns>
        protected static byte[] CreateLookupTable(byte genpoly)
        {
            var resTable = new byte[0x100];
            for (var i = 0; i < 0x100; ++i)
            {
                // MSB-first: the index itself is the starting register, with no shift needed for
                // an 8-bit CRC.
                var crc = i;
                for (var j = 0; j < 8; ++j)
                    if ((crc & 0x80) != 0)
                        crc = (crc << 1) ^ genpoly;
                    else
                        crc <<= 1;
                // Bits shifted above bit 7 are dropped by the byte cast.
                resTable[i] = (byte)crc;
            }

            return resTable;
        }

        /// <summary>
        /// Generates the checksum CRC8.
        /// 
        /// The checksum is iterated over the bytes, 
        /// starting at the first byte and then 
        /// traversing the byte array towards the higher ones.
        /// </summary>
        /// <param name="msg">The message to be checked</param>
        /// <param name="offset">Used to offset the beginning of the checksum calculation on the message</param>
        /// <param name="count">The number of bytes to be checked</param>
        /// <returns>The checksum calculated for the data</returns>
        public byte ComputeChecksum(byte[] msg, int offset, int count)
        {
            if (msg == null)
                throw new System.ArgumentNullException("The msg parameter cannot be null.");

            // offset equal to Length passes but count of at least 1 then fails the range check
            // below.
            if ((offset < 0) || (offset > msg.Length))
                throw new System.ArgumentException("The offset provided is not in the msg array range.");

            if (count <= 0)
                throw new System.ArgumentException("The count must be a positive integer.");

            // offset + count can overflow int for very large values and pass this check.
            if ((offset + count) > msg.Length)
                throw new System.ArgumentException("The offset + count is outside the msg array range.");

            var crc = this.Seed;
            for (var i = offset; i < (offset+count); ++i)
                crc = LookUpTable[(crc ^ msg[i])];

            return crc;
        }
    }
}
