namespace BelbeNor.Models.CryptoWallet
{
    /// <summary>
    /// Outcome of a wallet request: success, or failure with its error text.
    /// </summary>
    public class Result
    {
        protected Result(bool isSuccess, string error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess { get; }
        public string Error { get; }

        public static Result Success() => new Result(true, null);
        public static Result Failure(string error) => new Result(false, error);
    }

    /// <summary>
    /// Outcome of a wallet request that returns a value.
    /// </summary>
    public class Result<T> : Result
    {
        private Result(bool isSuccess, T value, string error) : base(isSuccess, error)
        {
            Value = value;
        }

        public T Value { get; }

        public static Result<T> Success(T value) => new Result<T>(true, value, null);
        public new static Result<T> Failure(string error) => new Result<T>(false, default, error);
    }
}
