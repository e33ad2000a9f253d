// Stand-in for CryptoExchange.Net's extension methods: reading a credential back as plain text.
namespace CryptoExchange.Net
{
    public static class ExtensionMethods
    {
        public static string GetString(this string source) => source;
    }
}
