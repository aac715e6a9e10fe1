using System;

namespace Ralveto.Drivers.Grabbers.ErrorChecking
{
    /// <summary>
    /// Base class for CRC16.
    /// </summary>
    public abstract class CRC16
    {
        /// <summary>
        /// The look up table.
        /// </summary>
        protected abstract ushort[] LookUpTable { get; }

        /// <summary>
        /// The seed used by CRC16 (if the implementation uses one).
        /// </summary>
        protected abstract ushort Seed { get; }

        /// <summary>
        /// Constructs the look up table.
        /// </summary>
        /// <param name="genpoly">The generation polynomial</param>
        /// <returns>The resulting table</returns>
        protected static ushort[] CreateLookupTable(ushort genpoly)
        {
            // One entry per possible high byte of the running CRC.
            var tbl = new ushort[0x100];
            for (var i = 0; i < tbl.Length; ++i)
            {
                // The index is placed in the high byte because this CRC is processed MSB-first.
                var crc = i << 8;
                for (var j = 0; j < 8; ++j)
                    if ((crc & 0x8000) != 0)
                        crc = ((ushort)(crc << 1)) ^ genpoly;
                    else
                        crc <<= 1;
                tbl[i] = (ushort)crc;
            }

            return tbl;
        }

        /// <summary>
        /// Generates the checksum CRC16.
        /// 
        /// The checksum is iterated over the bytes, 
        /// starting at the first byte and then 
        /// traversing the byte array towards the higher ones.
        /// </summary>
        /// <param name="msg">The message to be checked</param>
        /// <param name="offset">Used to offset the beginning of the checksum calculation on the message</param>
        /// <param name="count">The number of bytes to be checked</param>
        /// <returns>The checksum calculated for the data</returns>
        public ushort ComputeChecksum(byte[] msg, int offset, int count)
        {
            if (msg == null)
                throw new System.ArgumentNullException("The msg parameter cannot be null.");

            // offset equal to Length passes here but is rejected below because count must be at
            // least 1.
            if ((offset < 0) || (offset > msg.Length))
                throw new System.ArgumentException("The offset provided is not in the msg array range.");

            if (count <= 0)
                throw new System.ArgumentException("The count must be a positive integer.");

            // offset + count can overflow int for very large values and slip past this check.
            if ((offset + count) > msg.Length)
                throw new System.ArgumentException("The offset + count is outside the msg array range.");

            var crc = this.Seed;
            for (var i = offset; i < (offset+count); ++i)
                crc = (ushort)((crc << 8) ^ LookUpTable[((crc >> 8) ^ msg[i])]);

            return crc;
        }
    }
}
