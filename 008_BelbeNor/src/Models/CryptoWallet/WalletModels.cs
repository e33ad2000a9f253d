namespace BelbeNor.Models.CryptoWallet
{
    /// <summary>
    /// The exchange account a wallet request is made for, known by its API keys.
    /// </summary>
    public class UserWallet
    {
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }

    /// <summary>
    /// A withdrawal of an asset over a network to an address.
    /// </summary>
    public class WithdrawalModel
    {
        public UserWallet User { get; set; }
        public string Asset { get; set; }
        public string Network { get; set; }
        public string ToAddress { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// Deposit addresses of an asset, one per network.
    /// </summary>
    public class DepositAddress
    {
        public UserWallet User { get; set; }
        public string Asset { get; set; }
        public IEnumerable<DepositChainAddress> Networks { get; set; }
    }

    public class DepositChainAddress
    {
        public string Network { get; set; }
        public string DepositAddress { get; set; }
    }

    /// <summary>
    /// An asset of the wallet with the deposit and withdrawal terms of each network.
    /// </summary>
    public class AssetInfo
    {
        public UserWallet User { get; set; }
        public string Asset { get; set; }
        public IEnumerable<AssetNetworkInfo> Networks { get; set; }
    }

    public class AssetNetworkInfo
    {
        public string Network { get; set; }
        public bool IsDeposit { get; set; }
        public bool IsWithdraw { get; set; }
        public decimal MinDeposit { get; set; }
        public decimal MinWithdraw { get; set; }
        public decimal WithdrawFee { get; set; }
    }
}
