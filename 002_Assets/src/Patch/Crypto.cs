using System.Security.Cryptography;
using System.Text;

// Decrypts the client data that the patch server sends (patch file lists, game-data and locale tables) and the
// encrypted text assets. Scheme (the patch server encrypts the same way):
//   AES-256-CBC, PKCS7 padding, IV = 16 zero bytes, key = SHA-256 of the UTF-8 bytes of KEY_SEED; plain text is UTF-8.
public class Crypto
{
	const string KEY_SEED = "Norrovia.ClientData";

	byte[] key;

	public void Init()
	{
		using (SHA256 sha = SHA256.Create())
			key = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY_SEED));
	}

	public string ClientDecrypt(byte[] bytes)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			aes.IV = new byte[16];
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform dec = aes.CreateDecryptor())
				return Encoding.UTF8.GetString(dec.TransformFinalBlock(bytes, 0, bytes.Length));
		}
	}
}
