/*
 * Turns a string into one of three outputs, chosen by an action and a type passed to the
 * constructor, which does all the work at once and leaves it in Result. Token-type encryption runs
 * Rijndael in CBC mode with a key derived from the caller's key and returns Base64, and Decrypt
 * reverses it. OAuth type gives a lowercase hex HMAC-SHA1 keyed by the caller's key, and password
 * type gives an uppercase hex SHA-256 digest. Encrypt and Decrypt only round-trip when both use
 * the same key and the same defaults.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Portal
{
  public class Cryptor
  {
    public enum Action { Encrypt, Decrypt };

    public enum ActionType { OAuth, password, token };

    public string Result { get; set; }

    private string lText { get; set; }

    private string lKey { get; set; }


    public Cryptor(string text, Action _action , ActionType _type, string _key)
    {      
      lText = text;

      // Password type ignores _key, while token and OAuth keep it as given; this must run before
      // the second switch, because the worker methods read lKey.
      switch (_type)
      {
        case ActionType.password:
          lKey = "";
          break;
        case ActionType.token:
          lKey = _key;
          break;
        case ActionType.OAuth:
          lKey = _key;
          break;
      }                 

      // Decrypt runs the Rijndael path whatever the type, while Encrypt picks HMAC, SHA-256 or
      // Rijndael by type, so only token-type output is in the Base64 cipher form Decrypt reads.
      switch (_action)
      {
        case Action.Decrypt:
          Result = Decrypt();
          break;
        case Action.Encrypt:
          switch (_type)
          {
            case ActionType.OAuth:
              Result = hmac();
              break;
            case ActionType.password:
              Result = sha256();
              break;
            case ActionType.token:
              Result = Encrypt();
              break;
          }
          break;
      }  
      
    }

    /// <summary>
    /// The defaults must equal Encrypt's: keySize 256 yields a 32-byte key (256 / 8) from
    /// PasswordDeriveBytes, and the IV's ASCII bytes must fill RijndaelManaged's default 16-byte
    /// block.
    /// </summary>
    string Decrypt(string salt = "SALT_PLACEHOLDER", string hashAlgorithm = "SHA1",
                                    int passwordIterations = 2, string initialVector = "IV_PLACEHOLDER16", int keySize = 256)
    {
      if (string.IsNullOrEmpty(lText)) return "";
      byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);
      byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);
      // Null or empty text has already returned an empty string, but text that is not valid Base64
      // throws FormatException here, which the constructor does not catch.
      byte[] cipherTextBytes = Convert.FromBase64String(lText);
      PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(lKey, saltValueBytes, hashAlgorithm, passwordIterations);
      byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);
      RijndaelManaged symmetricKey = new RijndaelManaged();
      symmetricKey.Mode = CipherMode.CBC;
      // Removing padding only shrinks the data, so a buffer the size of the cipher text holds the
      // plain text; byteCount marks how much of it is filled.
      byte[] plainTextBytes = new byte[cipherTextBytes.Length];
      int byteCount = 0;
      using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes))
      {
        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
          {
            int read;
            // CryptoStream can return fewer bytes than asked, so reading repeats until it returns
            // 0; GetString then decodes just those byteCount bytes.
            while ((read = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0)
              byteCount += read;
            memoryStream.Close();
            cryptoStream.Close();
          }
        }
      }
      symmetricKey.Clear();
      return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
    }

    string Encrypt(string salt = "SALT_PLACEHOLDER", string hashAlgorithm = "SHA1", int passwordIterations = 2,
                                        string initialVector = "IV_PLACEHOLDER16", int keySize = 256)
    {
      if (string.IsNullOrEmpty(lText)) return "";
      byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);
      byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);
      byte[] plainTextBytes = Encoding.UTF8.GetBytes(lText);
      PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(lKey, saltValueBytes, hashAlgorithm, passwordIterations);
      byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);
      RijndaelManaged symmetricKey = new RijndaelManaged();
      symmetricKey.Mode = CipherMode.CBC;
      byte[] cipherTextBytes = null;
      using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes))
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
          {
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock pads and writes the last block before ToArray copies the stream;
            // without it the copy would lack the final block.
            cryptoStream.FlushFinalBlock();
            cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
          }
        }
      }
      symmetricKey.Clear();
      return Convert.ToBase64String(cipherTextBytes);
    }

    /// <summary>
    /// Keys HMAC-SHA1 with the UTF-8 bytes of lKey and reads the digest back from hmac.Hash, which
    /// ComputeHash fills: 20 bytes become 40 lowercase hex characters, two per byte.
    /// </summary>
    string hmac()
    {
      HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(lKey));
      byte[] hash = Encoding.UTF8.GetBytes(lText);
      hmac.ComputeHash(hash);
      string hmacString = "";
      foreach (byte x in hmac.Hash)
        hmacString += String.Format("{0:x2}", x);
      return hmacString;
    }

    /// <summary>
    /// Unlike Encrypt there is no empty check, so empty text still yields a 64-character digest (32
    /// bytes, two hex digits each), upper-cased at the end.
    /// </summary>
    string sha256()
    {
      var crypt = SHA256.Create();
      string hash = String.Empty;
      byte[] crypto = Encoding.UTF8.GetBytes(lText);
      crypto = crypt.ComputeHash(crypto);
      foreach (byte b in crypto)
      {
        hash += b.ToString("x2");
      }
      return hash.ToUpper();
    }

    /// <summary>
    /// Same digest as above, but over the given password rather than lText, so it does not depend
    /// on constructor state.
    /// </summary>
    string sha256(string password)
    {
      var crypt = SHA256.Create();
      string hash = String.Empty;
      byte[] crypto = Encoding.UTF8.GetBytes(password);
      crypto = crypt.ComputeHash(crypto);
      foreach (byte b in crypto)
      {
        hash += b.ToString("x2");
      }
      return hash.ToUpper();
    }

  }
}
