namespace Connector.CryptoExchanges.Phemex
{
    /// <summary>
    /// Holds only the two coefficients; nothing here checks or limits their values, so zero or
    /// negative numbers are stored unchanged.
    /// </summary>
    public class PhemexSpotInfoSymbol
    {
        /// <summary>
        /// Price precision (price coefficient)
        /// </summary>
        public int PriceCoefficient { get; set; }
        /// <summary>
        /// Volume precision (quantity coefficient)
        /// </summary>
        public int VolumeCoefficient { get; set; }
    }
}
