/*
 * Checks the Cryptor helper's token, OAuth and password modes, the RequestParameter timestamp
 * round trip, and how a GetLicense request reports a refusing server versus no server at all.
 * Cryptor does its work in the constructor and exposes the outcome as Result, so a failed
 * decryption throws from new Cryptor itself.
 */
using cynolor.Controls.Adapters;
using cynolor.Controls.Adapters.Requests;
using cynolor.Controls.sourse;
using LicenseServer;
using Portal;
using Xunit;

namespace BackEnd.Tests
{
    public class CynolorTests
    {
        [Fact]
        public void Cryptor_Token_DecryptsWhatItEncryptedOnlyWithTheSameKey()
        {
            // The plain text mixes JSON and Cyrillic, so the round trip covers non-ASCII
            // characters.
            var secret = new Cryptor("{\"sessionId\":\"1700000000\"} Лицензия", Cryptor.Action.Encrypt, Cryptor.ActionType.token, "key-1").Result;

            Assert.NotEqual("{\"sessionId\":\"1700000000\"} Лицензия", secret);
            Assert.Equal("{\"sessionId\":\"1700000000\"} Лицензия",
                new Cryptor(secret, Cryptor.Action.Decrypt, Cryptor.ActionType.token, "key-1").Result);
            // Empty input decrypts to an empty string instead of throwing.
            Assert.Equal("", new Cryptor("", Cryptor.Action.Decrypt, Cryptor.ActionType.token, "key-1").Result);
            // Decrypting with another key must throw; ThrowsAny also accepts subclasses of
            // CryptographicException.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(
                () => new Cryptor(secret, Cryptor.Action.Decrypt, Cryptor.ActionType.token, "key-2"));
        }

        [Fact]
        public void Cryptor_OAuthAndPassword_GiveHmacSha1HexAndUpperSha256Hex()
        {
            // OAuth yields 40 lowercase hex digits and password yields 64 uppercase ones.
            Assert.Equal("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9",
                new Cryptor("The quick brown fox jumps over the lazy dog", Cryptor.Action.Encrypt, Cryptor.ActionType.OAuth, "key").Result);
            // The password type ignores the key it is given.
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD",
                new Cryptor("abc", Cryptor.Action.Encrypt, Cryptor.ActionType.password, "ignored").Result);
        }

        [Fact]
        public void RequestParameter_TimestampAndDate_RoundTripToTheSecond()
        {
            // The offline check compares the 1.xml write time with the stored session through these two.
            var now = new DateTime(2026, 12, 13, 11, 30, 15, 700);
            // GetTimeStamp keeps whole seconds only, so 11:30:15.700 comes back as 11:30:15.000,
            // now minus 700 ms.
            Assert.Equal(now.AddMilliseconds(-700), RequestParameter.GetDateFromTimestamp(RequestParameter.GetTimeStamp(now)));
        }

        [Fact]
        public void GetLicense_ServerRefusesOrIsAbsent_ErrorOrBadConnection()
        {
            // cynolor_Controls itself can't run here (its offline branch shows a WPF dialog), so its
            // request is driven directly: a refusal is an error response, no server is BadConnection.
            var parameter = new RequestParameter("MainProduct", "");
            // Declared outside the using, so the last request can target the same address after
            // the server is disposed.
            string url;
            using (var server = new LicenseServerStandIn())
            {
                url = server.Url;
                var request = new GetLicense(parameter.Header, parameter.Parameters, "2") { ApiUrl = server.Url };
                var response = request.Execute();
                // A refusal comes back as an error response rather than an exception, with an
                // ErrorCode other than the "2" passed in.
                Assert.True(response.Error);
                Assert.NotEqual("2", response.ErrorCode);
                // After an error response, GetObjects gives null.
                Assert.Null(request.GetObjects());
            }
            // At the same address with nothing listening, Execute throws BadConnection instead of
            // returning a response.
            Assert.Throws<BadConnection>(() => new GetLicense(parameter.Header, parameter.Parameters, "2") { ApiUrl = url }.Execute());
        }
    }
}
