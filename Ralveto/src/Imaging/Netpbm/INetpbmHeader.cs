using System.Collections.Generic;

namespace Ralveto.Imaging.Netpbm
{
    /// <summary>
    /// This interface specifies the expected form for a Netpbm header.
    /// </summary>
    /// <remarks>
    /// http://netpbm.sourceforge.net/doc/pgm.html
    /// </remarks>
    internal interface INetpbmHeader
    {
        /// <summary>
        /// Gets or sets the magic number.
        /// </summary>
        /// <value>The magic number.</value>
        char MagicNumber { get; set; }

        /// <summary>
        /// Gets tags.
        /// </summary>
        /// <value>The comments.</value>
        ICollection<string> Tags { get; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        int Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        int Height { get; set; }

        /// <summary>
        /// Gets or sets the maximum intensity value.
        /// </summary>
        /// <value>The max intensity.</value>
        int MaxIntensity { get; set; }
    }
}
