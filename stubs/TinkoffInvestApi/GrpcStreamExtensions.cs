// Stand-in for the stream helpers newer Grpc.Core.Api builds offer and its net462 build lacks: WriteAsync with a token, ReadAllAsync.
using System.Runtime.CompilerServices;

namespace Grpc.Core;

public static class GrpcStreamExtensions
{
    public static Task WriteAsync<T>(this IAsyncStreamWriter<T> writer, T message, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return writer.WriteAsync(message);
    }

    public static async IAsyncEnumerable<T> ReadAllAsync<T>(this IAsyncStreamReader<T> reader, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (await reader.MoveNext(cancellationToken).ConfigureAwait(false))
            yield return reader.Current;
    }
}
