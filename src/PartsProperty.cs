/*
 * Named constants for the part type numbers that PartsFileClass stores in each part's type field
 * and names in GetPartName.
 */
namespace チケットクリエーター
{
    /// <summary>
    /// Part type numbers, as MainWnd1.CreateParts creates a unit for each.
    /// </summary>
    public static class PartsProperty
    {
        /// <summary>
        /// Values match the cases in GetPartName; 31, 32 and 33 are the text types SetPanel31
        /// edits.
        /// </summary>
        public static class PartsClass
        {
            public const int PartsLine = 11;
            public const int PartsRectangle = 12;
            public const int PartsCircle = 13;
            public const int PartsImage = 16;
            public const int PartsTextVertical = 31;
            public const int PartsTextHorizontal = 32;
            public const int PartsTextClockwise = 33;
            public const int PartsSymbol = 36;
            public const int PartsBarcode = 41;
            public const int PartsBarcodeVertical = 42;
            public const int PartsQrCode = 43;
            public const int PartsSerialNumber = 57;
        }
    }
}
