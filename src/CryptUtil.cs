/*
 * Provides two separate families of Rijndael helpers. The first uses standard AES (128-bit key and
 * block, CBC, PKCS7 padding) with 16-byte IV and key checks, plus generators for a random IV, a
 * random key, or a key taken from the session key. The second takes string key and IV, uses a
 * 256-bit block with zero padding, and has string wrappers that move UTF-8 text to and from
 * Base64. Every call builds its own RijndaelManaged, so calls share no state. Data must be
 * decrypted with the same family, key and IV that encrypted it, because the two families use
 * different settings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Jackpot;
using Jackpot.Accounts;

/// <summary>
/// 暗号化ユーティリティ
/// </summary>
public static class CryptUtil
{
    /// <summary>
    /// AES暗号化
    /// </summary>
    /// <returns>暗号化された値</returns>
    /// <param name="iv">イニシャル・ベクトル</param>
    /// <param name="key">共通鍵</param>
    /// <param name="value">対象データ</param>
    public static byte[] AesEncrypt(byte[] iv, byte[] key, byte[] value)
    {
        // The IV must be exactly 16 bytes to match the 128-bit block size set in
        // CreateRijndaelManaged; any other length throws before a cipher object is created.
        if (iv.Length != 16) {
            throw new System.Exception("Invalid IV Length");
        }
        // The key must be exactly 16 bytes (128-bit), so 24- or 32-byte AES keys are rejected
        // here.
        if (key.Length != 16) {
            throw new System.Exception("Invalid Key Length");
        }

        RijndaelManaged rijndael = CreateRijndaelManaged();
        var encryptor = rijndael.CreateEncryptor(key, iv);
        using (MemoryStream encryptedStream = new MemoryStream()) {
            using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write)) {
                encryptStream.Write(value, 0, value.Length);
                // FlushFinalBlock pads and writes the last block, so the output is always a
                // multiple of 16 bytes: 20 bytes of input give 32, and 16 bytes give 32 because a
                // full padding block is added.
                encryptStream.FlushFinalBlock();
                // ToArray runs inside both using blocks, after the final block is written and
                // before the streams are disposed.
                return encryptedStream.ToArray();
            }
        }
    }

    /// <summary>
    /// 暗号の複合
    /// </summary>
    /// <returns>複合された値</returns>
    /// <param name="iv">イニシャル・ベクトル</param>
    /// <param name="key">共通鍵</param>
    /// <param name="value">対象データ</param>
    public static byte[] AesDecrypt(byte[] iv, byte[] key, byte[] value)
    {
        if (iv.Length != 16) {
            throw new System.Exception("Invalid IV Length");
        }
        if (key.Length != 16) {
            throw new System.Exception("Invalid Key Length");
        }

        RijndaelManaged rijndael = CreateRijndaelManaged();
        var decryptor = rijndael.CreateDecryptor(key, iv);
        using (MemoryStream decryptedStream = new MemoryStream(value)) {
            using (CryptoStream decryptStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Read)) {
                // PKCS7 removes 1 to 16 bytes on decryption, so the ciphertext length is an upper
                // bound on the plaintext and the buffer never overflows.
                var decriptValue = new Byte[value.Length];
                int total = 0, read;
                // Read can return fewer bytes than requested, so the loop keeps reading until it
                // returns 0 and gathers the whole plaintext.
                while ((read = decryptStream.Read(decriptValue, total, decriptValue.Length - total)) > 0) {
                    total += read;
                }
                // This trims the unused tail. Example: 32 bytes of ciphertext for a 20-byte
                // plaintext leave total at 20, and the array is cut to 20 bytes.
                Array.Resize(ref decriptValue, total);
                return decriptValue;
            }
        }
    }

    /// <summary>
    /// AES用IVの生成
    /// </summary>
    public static byte[] AesCreateIV()
    {
        RijndaelManaged rijndael = CreateRijndaelManaged();
        // With BlockSize 128 the generated IV is 16 bytes, so it passes the checks in AesEncrypt
        // and AesDecrypt.
        rijndael.GenerateIV();
        return rijndael.IV;
    }

    public static byte[] AesCreateKeySession()
    {
        // Only the first 16 bytes of the session key are used, giving a 128-bit key. Array.Copy
        // throws if the session key is shorter than 16 bytes.
        byte[] baseEncryptionKey = SessionKey.Resolve().ToBytes();
        byte[] encryptionKey = new byte[16];
        Array.Copy(baseEncryptionKey, encryptionKey, encryptionKey.Length);

        return encryptionKey;
    }

    /// <summary>
    /// AES用暗号keyの生成
    /// </summary>
    public static byte[] AesCreateKeyRandom()
    {
        RijndaelManaged rijndael = CreateRijndaelManaged();
        // KeySize 128 makes GenerateKey return a random 16-byte key that fits the length checks
        // above.
        rijndael.GenerateKey();
        return rijndael.Key;
    }

    /// <summary>
    /// Rijndaelインスタンス生成
    /// </summary>
    static RijndaelManaged CreateRijndaelManaged()
    {
        var rijndael = new RijndaelManaged();
        rijndael.Padding = PaddingMode.PKCS7;
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 128;
        rijndael.BlockSize = 128; //ここが重要
        return rijndael;
    }

    /// <summary>
    /// Writes debug output through the logger named "CryptUtil".
    /// </summary>
    static void Log(string message)
    {
        Logger.Get("CryptUtil").Debug(message);
    }



    // AES用
    // keyは16バイト(128bit)、24バイト(192bit)、32バイト(256bit)のいずれか
    // ivはkeyサイズ/8(byte数)
    public static string AESEncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {

        // The text is encrypted as UTF-8 bytes, and the ciphertext is returned as Base64 so it can
        // travel as a string.
        var sEncrypted = System.Text.Encoding.UTF8.GetBytes(prm_text_to_encrypt);

        // Base64エンコードする
        var encoded = AESEncryptRJ256Byte(prm_key, prm_iv, sEncrypted);
        return Convert.ToBase64String(encoded);
    }

    /// <summary>
    /// RJ256复号
    /// </summary>
    public static string AESDecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt)
    {
        // Base64を戻す
        var sEncrypted = Convert.FromBase64String(prm_text_to_decrypt);
        // The byte result is always as long as the ciphertext, so the decoded string can end in
        // '\0' characters left by zero padding.
        var fromEncrypt = AESDecryptRJ256Byte(prm_key, prm_iv, sEncrypted);
        return System.Text.Encoding.UTF8.GetString(fromEncrypt);
    }

    /// <summary>
    /// RJ256byte暗号编译器
    /// </summary>
    /// <param name="prm_key"></param>
    /// <param name="prm_iv"></param>
    /// <param name="toEncrypt"></param>
    /// <returns></returns>
    public static Byte[] AESEncryptRJ256Byte(string prm_key, string prm_iv, Byte[] toEncrypt)
    {

        // 暗号化オブジェクト作成
        var encoder = new RijndaelManaged();
        // Zero padding fills the input with 0x00 up to a multiple of the 32-byte block. Example:
        // 40 bytes become 64. Input that is already a multiple gets no extra block.
        encoder.Padding = PaddingMode.Zeros;
        encoder.Mode = CipherMode.CBC;
        encoder.KeySize = 256;
        // A 256-bit block is Rijndael rather than standard AES, so the IV must be 32 bytes. Output
        // from this method cannot be read by AesDecrypt.
        encoder.BlockSize = 256;

        Byte[] sEncrypted;
        Byte[] bs_key = new Byte[0], bs_iv = new Byte[0];

        // 文字列を byte type に
        bs_key = System.Text.Encoding.UTF8.GetBytes(prm_key);
        // Key and IV are the UTF-8 bytes of the strings, so their lengths are counted in encoded
        // bytes, not characters; a non-ASCII character adds more than one byte.
        bs_iv = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        ICryptoTransform encryptor = encoder.CreateEncryptor(bs_key, bs_iv); //Encryptorオブジェクト作成

        MemoryStream msEncrypt = new MemoryStream(); //暗号化データを書き込むストリームを作る
        CryptoStream csEncryption = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write); //暗号化データを書き込むcsを用意する
        csEncryption.Write(toEncrypt, 0, toEncrypt.Length); //暗号化するデータを書き込む
        csEncryption.FlushFinalBlock(); // 終端の末端処理をする
        sEncrypted = msEncrypt.ToArray(); //暗号化された値を書き込む

        return sEncrypted;
    }

    /// <summary>
    /// RJ256byte复编器
    /// </summary>
    /// <param name="prm_key"></param>
    /// <param name="prm_iv"></param>
    /// <param name="sEncrypted"></param>
    /// <returns></returns>
    public static Byte[] AESDecryptRJ256Byte(string prm_key, string prm_iv, Byte[] sEncrypted)
    {
        // 暗号化オブジェクト作成
        var encoder = new RijndaelManaged();
        encoder.Padding = PaddingMode.Zeros;
        encoder.Mode = CipherMode.CBC;
        encoder.KeySize = 256;
        encoder.BlockSize = 256;

        Byte[] bs_key = new Byte[0], bs_iv = new Byte[0];

        // 文字列を byte type に
        bs_key = System.Text.Encoding.UTF8.GetBytes(prm_key);
        bs_iv = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        // 復号用オブジェクト作成
        ICryptoTransform decryptor = encoder.CreateDecryptor(bs_key, bs_iv); //Decryptorオブジェクト作成
        // The plaintext cannot be longer than the ciphertext, so a buffer of the ciphertext length
        // always holds it.
        Byte[] plainBuffer = new Byte[sEncrypted.Length];
        MemoryStream msDecrypt = new MemoryStream(sEncrypted); //復号化するデータがセットされている
        CryptoStream csDecryption = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read); //復号化データを読み出すcsを用意する
        // The count returned by Read is not used. The whole buffer is returned, so its length
        // equals the ciphertext length and any zero padding stays at the end.
        csDecryption.Read(plainBuffer, 0, plainBuffer.Length); //復号化したbyte配列を取得
        return plainBuffer;
    }
}
