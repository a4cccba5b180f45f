namespace チケットクリエーター
{
    /// <summary>
    /// Part type numbers, as MainWnd1.CreateParts creates a unit for each.
    /// </summary>
    public static class PartsProperty
    {
        public static class PartsClass
        {
            public const int PartsText = 11;
            public const int PartsNumberTate = 12;
            public const int PartsNumberYoko = 13;
            public const int PartsKijiCount = 16;
            public const int PartsBarcode = 31;
            public const int PartstwoDcode = 32;
            public const int PartsSeizouBarcode = 33;
            public const int PartsImage = 36;
            public const int PartsCutLine = 41;
            public const int PartsDailyNumberTate = 42;
            public const int PartsDailyNumberYoko = 43;
            public const int PartsNumberKirikae = 57;
        }
    }
}
