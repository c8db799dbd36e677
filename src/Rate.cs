/*
 * Holds rating bounds, rater count and average, filled by Subject.
 */
namespace DouBanSearch
{
    public class Rate
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public int NumRates { get; set; }
        public double Average { get; set; }
    }
}
