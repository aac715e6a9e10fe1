namespace Ralveto.Drivers.Grabbers.ErrorChecking
{
    /// <summary>
    /// A specialization of CRC8 for CCITT standard (x^8 + x^2 + x + 1).
    /// </summary>
    public class CRC8ccitt : CRC8
    {
        /// <summary>
        /// The pre-computed CRC8 table.
        /// </summary>
        private static byte[] _lookup;

        /// <summary>
        /// The pre-computed CRC8 table for 0x7 polynomial.
        /// </summary>
        static CRC8ccitt()
        {
            _lookup = new byte[0x100];
            // The first allocation is replaced at once by the generated table.
            _lookup = CRC8.CreateLookupTable(0x7);
        }

        /// <summary>
        /// See <see cref="Ralveto.Drivers.Grabbers.ErrorChecking.CRC8.LookUpTable" />.
        /// </summary>
        protected override byte[] LookUpTable { get { return _lookup; } }

        /// <summary>
        /// See <see cref="Ralveto.Drivers.Grabbers.ErrorChecking.CRC8.Seed" />.
        /// </summary>
        protected override byte Seed { get { return 0; } }
    }
}
