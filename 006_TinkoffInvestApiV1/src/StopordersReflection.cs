#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Tinkoff.InvestApi.V1 {
  /// <summary>
  /// Reflection information for the stop orders contract
  /// </summary>
  public static class StopordersReflection
  {
    /// <summary>
    /// Backing store for Descriptor, assigned exactly once by the static constructor. Nothing else
    /// writes to it, so after type initialization it is effectively immutable.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Reading this property for the first time triggers the static constructor, so the descriptor
    /// is built lazily on first use instead of at assembly load. If that construction threw, every
    /// later read rethrows a TypeInitializationException rather than returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor
    {
      get { return descriptor; }
    }

    /// <summary>
    /// The steps run in a fixed order: decode the bytes first, then build the descriptor from them.
    /// Reading the dependency Descriptor properties in the call below runs those classes' own
    /// static constructors first. This means the Timestamp, FieldBehavior and Common descriptors
    /// already exist when this file's descriptor is cross-linked against them.
    /// </summary>
    static StopordersReflection()
    {
      // The payload is one base64 literal split into fixed-width chunks and rejoined by
      // string.Concat, so the chunk boundaries carry no meaning. Convert.FromBase64String throws
      // FormatException if any chunk is altered into invalid base64. Any edit to these bytes must
      // stay consistent with the CLR type table below, because the two are matched against each
      // other at startup.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBzdG9wb3JkZXJzLnByb3RvEiV0aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBp",
            "LmNvbnRyYWN0LnYxGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3Rv",
            "Gh9nb29nbGUvYXBpL2ZpZWxkX2JlaGF2aW9yLnByb3RvGgxjb21tb24ucHJv",
            "dG8ilwoKFFBvc3RTdG9wT3JkZXJSZXF1ZXN0EhUKBGZpZ2kYASABKAlCAhgB",
            "SACIAQESFgoIcXVhbnRpdHkYAiABKANCBOJBAQISRAoFcHJpY2UYAyABKAsy",
            "MC50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlF1b3Rh",
            "dGlvbkgBiAEBEkkKCnN0b3BfcHJpY2UYBCABKAsyMC50aW5rb2ZmLnB1Ymxp",
            "Yy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlF1b3RhdGlvbkgCiAEBElIKCWRp",
            "cmVjdGlvbhgFIAEoDjI5LnRpbmtvZmYucHVibGljLmludmVzdC5hcGkuY29u",
            "dHJhY3QudjEuU3RvcE9yZGVyRGlyZWN0aW9uQgTiQQECEhgKCmFjY291bnRf",
            "aWQYBiABKAlCBOJBAQISXQoPZXhwaXJhdGlvbl90eXBlGAcgASgOMj4udGlu",
            "a29mZi5wdWJsaWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5TdG9wT3JkZXJF",
            "eHBpcmF0aW9uVHlwZUIE4kEBAhJTCg9zdG9wX29yZGVyX3R5cGUYCCABKA4y",
            "NC50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlN0b3BP",
            "cmRlclR5cGVCBOJBAQISNAoLZXhwaXJlX2RhdGUYCSABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuVGltZXN0YW1wSAOIAQESGwoNaW5zdHJ1bWVudF9pZBgKIAEo",
            "CUIE4kEBAhJVChNleGNoYW5nZV9vcmRlcl90eXBlGAsgASgOMjgudGlua29m",
            "Zi5wdWJsaWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5FeGNoYW5nZU9yZGVy",
            "VHlwZRJPChB0YWtlX3Byb2ZpdF90eXBlGAwgASgOMjUudGlua29mZi5wdWJs",
            "aWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5UYWtlUHJvZml0VHlwZRJfCg10",
            "cmFpbGluZ19kYXRhGA0gASgLMkgudGlua29mZi5wdWJsaWMuaW52ZXN0LmFw",
            "aS5jb250cmFjdC52MS5Qb3N0U3RvcE9yZGVyUmVxdWVzdC5UcmFpbGluZ0Rh",
            "dGESRAoKcHJpY2VfdHlwZRgOIAEoDjIwLnRpbmtvZmYucHVibGljLmludmVz",
            "dC5hcGkuY29udHJhY3QudjEuUHJpY2VUeXBlEhYKCG9yZGVyX2lkGA8gASgJ",
            "QgTiQQECGrACCgxUcmFpbGluZ0RhdGESQAoGaW5kZW50GAEgASgLMjAudGlu",
            "a29mZi5wdWJsaWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5RdW90YXRpb24S",
            "TQoLaW5kZW50X3R5cGUYAiABKA4yOC50aW5rb2ZmLnB1YmxpYy5pbnZlc3Qu",
            "YXBpLmNvbnRyYWN0LnYxLlRyYWlsaW5nVmFsdWVUeXBlEkAKBnNwcmVhZBgD",
            "IAEoCzIwLnRpbmtvZmYucHVibGljLmludmVzdC5hcGkuY29udHJhY3QudjEu",
            "UXVvdGF0aW9uEk0KC3NwcmVhZF90eXBlGAQgASgOMjgudGlua29mZi5wdWJs",
            "aWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5UcmFpbGluZ1ZhbHVlVHlwZUIH",
            "CgVfZmlnaUIICgZfcHJpY2VCDQoLX3N0b3BfcHJpY2VCDgoMX2V4cGlyZV9k",
            "YXRlIp0BChVQb3N0U3RvcE9yZGVyUmVzcG9uc2USFQoNc3RvcF9vcmRlcl9p",
            "ZBgBIAEoCRIYChBvcmRlcl9yZXF1ZXN0X2lkGAIgASgJElMKEXJlc3BvbnNl",
            "X21ldGFkYXRhGP4BIAEoCzI3LnRpbmtvZmYucHVibGljLmludmVzdC5hcGku",
            "Y29udHJhY3QudjEuUmVzcG9uc2VNZXRhZGF0YSLQAQoUR2V0U3RvcE9yZGVy",
            "c1JlcXVlc3QSGAoKYWNjb3VudF9pZBgBIAEoCUIE4kEBAhJMCgZzdGF0dXMY",
            "AiABKA4yPC50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYx",
            "LlN0b3BPcmRlclN0YXR1c09wdGlvbhIoCgRmcm9tGAMgASgLMhouZ29vZ2xl",
            "LnByb3RvYnVmLlRpbWVzdGFtcBImCgJ0bxgEIAEoCzIaLmdvb2dsZS5wcm90",
            "b2J1Zi5UaW1lc3RhbXAiXgoVR2V0U3RvcE9yZGVyc1Jlc3BvbnNlEkUKC3N0",
            "b3Bfb3JkZXJzGAEgAygLMjAudGlua29mZi5wdWJsaWMuaW52ZXN0LmFwaS5j",
            "b250cmFjdC52MS5TdG9wT3JkZXIiTwoWQ2FuY2VsU3RvcE9yZGVyUmVxdWVz",
            "dBIYCgphY2NvdW50X2lkGAEgASgJQgTiQQECEhsKDXN0b3Bfb3JkZXJfaWQY",
            "AiABKAlCBOJBAQIiQwoXQ2FuY2VsU3RvcE9yZGVyUmVzcG9uc2USKAoEdGlt",
            "ZRgBIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXAi/goKCVN0b3BP",
            "cmRlchIVCg1zdG9wX29yZGVyX2lkGAEgASgJEhYKDmxvdHNfcmVxdWVzdGVk",
            "GAIgASgDEgwKBGZpZ2kYAyABKAkSTAoJZGlyZWN0aW9uGAQgASgOMjkudGlu",
            "a29mZi5wdWJsaWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5TdG9wT3JkZXJE",
            "aXJlY3Rpb24SEAoIY3VycmVuY3kYBSABKAkSSAoKb3JkZXJfdHlwZRgGIAEo",
            "DjI0LnRpbmtvZmYucHVibGljLmludmVzdC5hcGkuY29udHJhY3QudjEuU3Rv",
            "cE9yZGVyVHlwZRIvCgtjcmVhdGVfZGF0ZRgHIAEoCzIaLmdvb2dsZS5wcm90",
            "b2J1Zi5UaW1lc3RhbXASOAoUYWN0aXZhdGlvbl9kYXRlX3RpbWUYCCABKAsy",
            "Gi5nb29nbGUucHJvdG9idWYuVGltZXN0YW1wEjMKD2V4cGlyYXRpb25fdGlt",
            "ZRgJIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXASQAoFcHJpY2UY",
            "CiABKAsyMS50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYx",
            "Lk1vbmV5VmFsdWUSRQoKc3RvcF9wcmljZRgLIAEoCzIxLnRpbmtvZmYucHVi",
            "bGljLmludmVzdC5hcGkuY29udHJhY3QudjEuTW9uZXlWYWx1ZRIWCg5pbnN0",
            "cnVtZW50X3VpZBgMIAEoCRJPChB0YWtlX3Byb2ZpdF90eXBlGA0gASgOMjUu",
            "dGlua29mZi5wdWJsaWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5UYWtlUHJv",
            "Zml0VHlwZRJUCg10cmFpbGluZ19kYXRhGA4gASgLMj0udGlua29mZi5wdWJs",
            "aWMuaW52ZXN0LmFwaS5jb250cmFjdC52MS5TdG9wT3JkZXIuVHJhaWxpbmdE",
            "YXRhEkwKBnN0YXR1cxgPIAEoDjI8LnRpbmtvZmYucHVibGljLmludmVzdC5h",
            "cGkuY29udHJhY3QudjEuU3RvcE9yZGVyU3RhdHVzT3B0aW9uElUKE2V4Y2hh",
            "bmdlX29yZGVyX3R5cGUYECABKA4yOC50aW5rb2ZmLnB1YmxpYy5pbnZlc3Qu",
            "YXBpLmNvbnRyYWN0LnYxLkV4Y2hhbmdlT3JkZXJUeXBlGvwDCgxUcmFpbGlu",
            "Z0RhdGESQAoGaW5kZW50GAEgASgLMjAudGlua29mZi5wdWJsaWMuaW52ZXN0",
            "LmFwaS5jb250cmFjdC52MS5RdW90YXRpb24STQoLaW5kZW50X3R5cGUYAiAB",
            "KA4yOC50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlRy",
            "YWlsaW5nVmFsdWVUeXBlEkAKBnNwcmVhZBgDIAEoCzIwLnRpbmtvZmYucHVi",
            "bGljLmludmVzdC5hcGkuY29udHJhY3QudjEuUXVvdGF0aW9uEk0KC3NwcmVh",
            "ZF90eXBlGAQgASgOMjgudGlua29mZi5wdWJsaWMuaW52ZXN0LmFwaS5jb250",
            "cmFjdC52MS5UcmFpbGluZ1ZhbHVlVHlwZRJJCgZzdGF0dXMYBSABKA4yOS50",
            "aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlRyYWlsaW5n",
            "U3RvcFN0YXR1cxI/CgVwcmljZRgHIAEoCzIwLnRpbmtvZmYucHVibGljLmlu",
            "dmVzdC5hcGkuY29udHJhY3QudjEuUXVvdGF0aW9uEj4KBGV4dHIYCCABKAsy",
            "MC50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLlF1b3Rh",
            "dGlvbip3ChJTdG9wT3JkZXJEaXJlY3Rpb24SJAogU1RPUF9PUkRFUl9ESVJF",
            "Q1RJT05fVU5TUEVDSUZJRUQQABIcChhTVE9QX09SREVSX0RJUkVDVElPTl9C",
            "VVkQARIdChlTVE9QX09SREVSX0RJUkVDVElPTl9TRUxMEAIqpQEKF1N0b3BP",
            "cmRlckV4cGlyYXRpb25UeXBlEioKJlNUT1BfT1JERVJfRVhQSVJBVElPTl9U",
            "WVBFX1VOU1BFQ0lGSUVEEAASLworU1RPUF9PUkRFUl9FWFBJUkFUSU9OX1RZ",
            "UEVfR09PRF9USUxMX0NBTkNFTBABEi0KKVNUT1BfT1JERVJfRVhQSVJBVElP",
            "Tl9UWVBFX0dPT0RfVElMTF9EQVRFEAIqkAEKDVN0b3BPcmRlclR5cGUSHwob",
            "U1RPUF9PUkRFUl9UWVBFX1VOU1BFQ0lGSUVEEAASHwobU1RPUF9PUkRFUl9U",
            "WVBFX1RBS0VfUFJPRklUEAESHQoZU1RPUF9PUkRFUl9UWVBFX1NUT1BfTE9T",
            "UxACEh4KGlNUT1BfT1JERVJfVFlQRV9TVE9QX0xJTUlUEAMq0gEKFVN0b3BP",
            "cmRlclN0YXR1c09wdGlvbhIhCh1TVE9QX09SREVSX1NUQVRVU19VTlNQRUNJ",
            "RklFRBAAEhkKFVNUT1BfT1JERVJfU1RBVFVTX0FMTBABEhwKGFNUT1BfT1JE",
            "RVJfU1RBVFVTX0FDVElWRRACEh4KGlNUT1BfT1JERVJfU1RBVFVTX0VYRUNV",
            "VEVEEAMSHgoaU1RPUF9PUkRFUl9TVEFUVVNfQ0FOQ0VMRUQQBBIdChlTVE9Q",
            "X09SREVSX1NUQVRVU19FWFBJUkVEEAUqdwoRRXhjaGFuZ2VPcmRlclR5cGUS",
            "IwofRVhDSEFOR0VfT1JERVJfVFlQRV9VTlNQRUNJRklFRBAAEh4KGkVYQ0hB",
            "TkdFX09SREVSX1RZUEVfTUFSS0VUEAESHQoZRVhDSEFOR0VfT1JERVJfVFlQ",
            "RV9MSU1JVBACKm8KDlRha2VQcm9maXRUeXBlEiAKHFRBS0VfUFJPRklUX1RZ",
            "UEVfVU5TUEVDSUZJRUQQABIcChhUQUtFX1BST0ZJVF9UWVBFX1JFR1VMQVIQ",
            "ARIdChlUQUtFX1BST0ZJVF9UWVBFX1RSQUlMSU5HEAIqbQoRVHJhaWxpbmdW",
            "YWx1ZVR5cGUSHgoaVFJBSUxJTkdfVkFMVUVfVU5TUEVDSUZJRUQQABIbChdU",
            "UkFJTElOR19WQUxVRV9BQlNPTFVURRABEhsKF1RSQUlMSU5HX1ZBTFVFX1JF",
            "TEFUSVZFEAIqagoSVHJhaWxpbmdTdG9wU3RhdHVzEh0KGVRSQUlMSU5HX1NU",
            "T1BfVU5TUEVDSUZJRUQQABIYChRUUkFJTElOR19TVE9QX0FDVElWRRABEhsK",
            "F1RSQUlMSU5HX1NUT1BfQUNUSVZBVEVEEAIywAMKEVN0b3BPcmRlcnNTZXJ2",
            "aWNlEooBCg1Qb3N0U3RvcE9yZGVyEjsudGlua29mZi5wdWJsaWMuaW52ZXN0",
            "LmFwaS5jb250cmFjdC52MS5Qb3N0U3RvcE9yZGVyUmVxdWVzdBo8LnRpbmtv",
            "ZmYucHVibGljLmludmVzdC5hcGkuY29udHJhY3QudjEuUG9zdFN0b3BPcmRl",
            "clJlc3BvbnNlEooBCg1HZXRTdG9wT3JkZXJzEjsudGlua29mZi5wdWJsaWMu",
            "aW52ZXN0LmFwaS5jb250cmFjdC52MS5HZXRTdG9wT3JkZXJzUmVxdWVzdBo8",
            "LnRpbmtvZmYucHVibGljLmludmVzdC5hcGkuY29udHJhY3QudjEuR2V0U3Rv",
            "cE9yZGVyc1Jlc3BvbnNlEpABCg9DYW5jZWxTdG9wT3JkZXISPS50aW5rb2Zm",
            "LnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0LnYxLkNhbmNlbFN0b3BPcmRl",
            "clJlcXVlc3QaPi50aW5rb2ZmLnB1YmxpYy5pbnZlc3QuYXBpLmNvbnRyYWN0",
            "LnYxLkNhbmNlbFN0b3BPcmRlclJlc3BvbnNlQmEKHHJ1LnRpbmtvZmYucGlh",
            "cGkuY29udHJhY3QudjFQAVoMLi87aW52ZXN0YXBpogIFVElBUEmqAhRUaW5r",
            "b2ZmLkludmVzdEFwaS5WMcoCEVRpbmtvZmZcSW52ZXN0XFYxYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Api.FieldBehaviorReflection.Descriptor, global::Tinkoff.InvestApi.V1.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Tinkoff.InvestApi.V1.StopOrderDirection), typeof(global::Tinkoff.InvestApi.V1.StopOrderExpirationType), typeof(global::Tinkoff.InvestApi.V1.StopOrderType), typeof(global::Tinkoff.InvestApi.V1.StopOrderStatusOption), typeof(global::Tinkoff.InvestApi.V1.ExchangeOrderType), typeof(global::Tinkoff.InvestApi.V1.TakeProfitType), typeof(global::Tinkoff.InvestApi.V1.TrailingValueType), typeof(global::Tinkoff.InvestApi.V1.TrailingStopStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.PostStopOrderRequest), global::Tinkoff.InvestApi.V1.PostStopOrderRequest.Parser, new[]{ "Figi", "Quantity", "Price", "StopPrice", "Direction", "AccountId", "ExpirationType", "StopOrderType", "ExpireDate", "InstrumentId", "ExchangeOrderType", "TakeProfitType", "TrailingData", "PriceType", "OrderId" }, new[]{ "Figi", "Price", "StopPrice", "ExpireDate" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.PostStopOrderRequest.Types.TrailingData), global::Tinkoff.InvestApi.V1.PostStopOrderRequest.Types.TrailingData.Parser, new[]{ "Indent", "IndentType", "Spread", "SpreadType" }, null, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.PostStopOrderResponse), global::Tinkoff.InvestApi.V1.PostStopOrderResponse.Parser, new[]{ "StopOrderId", "OrderRequestId", "ResponseMetadata" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.GetStopOrdersRequest), global::Tinkoff.InvestApi.V1.GetStopOrdersRequest.Parser, new[]{ "AccountId", "Status", "From", "To" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.GetStopOrdersResponse), global::Tinkoff.InvestApi.V1.GetStopOrdersResponse.Parser, new[]{ "StopOrders" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.CancelStopOrderRequest), global::Tinkoff.InvestApi.V1.CancelStopOrderRequest.Parser, new[]{ "AccountId", "StopOrderId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.CancelStopOrderResponse), global::Tinkoff.InvestApi.V1.CancelStopOrderResponse.Parser, new[]{ "Time" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.StopOrder), global::Tinkoff.InvestApi.V1.StopOrder.Parser, new[]{ "StopOrderId", "LotsRequested", "Figi", "Direction", "Currency", "OrderType", "CreateDate", "ActivationDateTime", "ExpirationTime", "Price", "StopPrice", "InstrumentUid", "TakeProfitType", "TrailingData", "Status", "ExchangeOrderType" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Tinkoff.InvestApi.V1.StopOrder.Types.TrailingData), global::Tinkoff.InvestApi.V1.StopOrder.Types.TrailingData.Parser, new[]{ "Indent", "IndentType", "Spread", "SpreadType", "Status", "Price", "Extr" }, null, null, null, null)})
          }));
    }
  }
}
#endregion
