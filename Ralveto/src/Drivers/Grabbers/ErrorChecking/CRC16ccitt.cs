namespace Ralveto.Drivers.Grabbers.ErrorChecking
{
    /// <summary>
    /// A specialization of CRC16 for CCITT standard (0x1021 polynomial).
    /// </summary>
    public class CRC16ccitt : CRC16
    {
        /// <summary>
        /// The pre-computed CRC16 table.
        /// </summary>
        private static ushort[] _lookup;

        /// <summary>
        /// Initializes the pre-computed table for the 0x1021 polynomial.
        /// </summary>
        static CRC16ccitt()
        {
            _lookup = new ushort[0x100];
            // The first allocation is replaced by the generated table.
            _lookup = CreateLookupTable(0x1021);
        }
        
        /// <summary>
        /// See <see cref="Ralveto.Drivers.Grabbers.ErrorChecking.CRC16.LookUpTable" />.
        /// </summary>
        protected override ushort[] LookUpTable { get { return _lookup; } }

        /// <summary>
        /// See <see cref="Ralveto.Drivers.Grabbers.ErrorChecking.CRC16.Seed" />.
        /// </summary>
        protected override ushort Seed { get { return 0xffff; } }
    }
}
