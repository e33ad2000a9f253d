// Stand-in for CryptoExchange.Net's API credentials and the common ticker model.
namespace CryptoExchange.Net.Authentication
{
    public class ApiCredentials
    {
        public ApiCredentials(string key, string secret) { Key = key; Secret = secret; }
        public string Key { get; }
        public string Secret { get; }
        public virtual ApiCredentials Copy() => new(Key, Secret);
    }
}

namespace CryptoExchange.Net.CommonObjects
{
    public class Ticker
    {
        public string Symbol { get; set; }
        public decimal? HighPrice { get; set; }
        public decimal? LowPrice { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? Volume { get; set; }
    }
}
