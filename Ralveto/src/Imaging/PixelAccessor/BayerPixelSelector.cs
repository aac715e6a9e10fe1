namespace Ralveto.Imaging.PixelAccessor {
    /// <summary>
    ///   order of pixels in bayer image (2x2, row by row)
    /// </summary>
    public enum BayerPixelSelector {
        /// <summary>
        /// Ordinal equals row*2+col in the 2x2 cell. For example, Blue at [1, 0] is 1*2+0 = 2.
        /// </summary>
        Red = 0, //[0, 0]
        GreenTop, //[0, 1]
        Blue, //[1, 0]
        GreenBottom, //[1, 1]
    }
}
