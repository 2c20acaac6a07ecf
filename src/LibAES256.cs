using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// AES-256 (CBC, PKCS7) 파일 암호화. The key and IV are derived from the class's passphrase.
/// </summary>
public class LibAES256 : Singleton<LibAES256> {

    private const string strPassphrase = "Game7000.RankData.AES256";

    private static readonly byte[] m_key = SHA256.HashData(Encoding.UTF8.GetBytes(strPassphrase));
    private static readonly byte[] m_iv = SHA256.HashData(m_key)[..16];

    /// <summary>
    /// text를 암호화해서 path에 쓴다, making its folder.
    /// </summary>
    public void Write(string path, string text) {
        string dir = Path.GetDirectoryName(path);
        if(!string.IsNullOrEmpty(dir)) {
            Directory.CreateDirectory(dir);
        }

        using(Aes aes = Create()) {
            File.WriteAllBytes(path, aes.EncryptCbc(Encoding.UTF8.GetBytes(text), m_iv));
        }
    }

    /// <summary>
    /// path를 복호화한 text. Throws CryptographicException on a file it did not write.
    /// </summary>
    public string Read(string path) {
        using(Aes aes = Create()) {
            return Encoding.UTF8.GetString(aes.DecryptCbc(File.ReadAllBytes(path), m_iv));
        }
    }

    private static Aes Create() {
        Aes aes = Aes.Create();
        aes.Key = m_key;
        return aes;
    }
}
