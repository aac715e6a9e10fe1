namespace Ralveto.Data
{
    /// <summary>
    /// Documented read order is Referral, then ShouldApplyOR, then Value. A false ShouldApplyOR
    /// means AND.
    /// </summary>
    public interface IDbOperation
    {
        /// <summary>
        /// Gets the referral.
        /// First used to consult this instance.
        /// </summary>
        /// <value>
        /// The referral.
        /// </value>
        IDbRegister Referral { get; }

        /// <summary>
        /// Gets a value indicating whether [should apply logical OR].
        /// <c>false</c> should apply AND.
        /// Second used to consult this instance.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should apply logical or]; otherwise, <c>false</c>.
        /// </value>
        bool ShouldApplyOR { get; }

        /// <summary>
        /// Gets the value.
        /// Last used to consult this instance.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        uint Value { get; }
    }
}
