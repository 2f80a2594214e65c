/*
 * Static helpers for a Unix-epoch millisecond clock, byte-order swaps, hex and MD5 strings, and a
 * text file store that can be encrypted with a string key. saveToFile runs Encrypt and then writes
 * UTF-8 bytes; getStringFromFile reads them back and runs Decrypt with the same key, returning
 * null when decoding fails. Both cipher methods stretch or cut the key to 32 bytes through
 * checkKeySize, so Rijndael always gets a 256-bit key.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace LanriTo{
	public static class Utils{

		private static readonly DateTime Jan1st1970 =
				new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		
		/// <summary>
		/// Whole milliseconds since the Unix epoch in UTC; the cast drops the fractional part.
		/// </summary>
		public static long CurrentTimeMillis(){
			return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}

		/// <summary>
		/// Both conversions are the same swap, since swapping twice restores the value; on
		/// big-endian hosts the value passes through unchanged.
		/// </summary>
		public static int fromBigEndian(int i){
			if(!BitConverter.IsLittleEndian)
				return i;
			return SwapInt32(i);
		}

		public static int toBigEndian(int i){
			if(!BitConverter.IsLittleEndian)
				return i;
			return SwapInt32(i);
		}

		/// <summary>
		/// Masking with 0xff after the shift drops sign-extended bits, so 0x1234 gives 0x3412.
		/// </summary>
		public static short SwapInt16(short v)
		{return (short) (((v & 0xff) << 8) | ((v >> 8) & 0xff));
		}

		/// <summary>
		/// Swaps each 16-bit half and exchanges the halves: 0x11223344 becomes 0x44330000 | 0x2211
		/// = 0x44332211.
		/// </summary>
		public static int SwapInt32(int v)
		{return (int) ((SwapInt16((short) v) & 0xffff) << 0x10) | (SwapInt16((short) (v >> 0x10)) & 0xffff);
		}

		public static string strFromHex(string str){
			return Encoding.UTF8.GetString(Tokens.hexToBytes(str));
		}
		
		public static string strToHex(string str){
			return Tokens.ToHex(Encoding.UTF8.GetBytes(str));
		}
		
		public static string bytesToMD5(byte[] hashBytes){
			string hash = string.Empty;
			for (int i = 0; i < hashBytes.Length; i++){
				// Each byte becomes two lowercase hex digits; 10 gives "a", padded to "0a".
				hash += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}
			return hash.PadLeft(32, '0');
		}
		
		public static string getMD5(byte[] data){
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(data);
			return bytesToMD5(hashBytes);
		}
		
		public static string getStringFromFile(string filePath, string encryptionKey){

			// Returns null for a missing file, for invalid Base64, or for a failed decryption.
			if(!File.Exists(filePath)){
				return null;
			}
			FileStream fs = new FileStream(filePath, FileMode.Open);
			MemoryStream memoryStream = new MemoryStream();
			byte[] buf = new byte[1024];
			int numBytes = 0;
			
			while((numBytes = fs.Read(buf, 0, buf.Length)) > 0){
				memoryStream.Write(buf, 0, numBytes);
			}
			fs.Close();
			byte[] data = memoryStream.ToArray();
			memoryStream.Close();
			string dataString = Encoding.UTF8.GetString (data);
			// With a null key the file content is returned as plain UTF-8 text.
			if (encryptionKey != null) {
				try {
					dataString = Decrypt (dataString, encryptionKey);
				} catch(FormatException){
					return null;
				} catch(System.Security.Cryptography.CryptographicException){
					return null;	
				}
			}
			return dataString;
		}
		
		public static void saveToFile(string data, string path, string encryptionKey){
			
			if (encryptionKey != null) {
				data = Encrypt (data, encryptionKey);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			
			// FileMode.Create replaces any existing file at the path.
			FileStream fs = new FileStream(path, FileMode.Create);
			fs.Write(bytes, 0, bytes.Length);
			fs.Flush();
			fs.Close();
		}
		
		
		/// <summary>
		/// Returns a 32-byte key: a key of exactly 32 bytes is returned as is, a longer one is cut
		/// to its first 32 bytes, and a shorter one is filled by repeating it, so "abc" becomes
		/// "abcabc…" up to 32 bytes.
		/// </summary>
		private static byte[] checkKeySize(byte[] key){
			
			if (key.Length == 32) {
				return key;
			}
			
			byte[] ret = new byte[32];
			int len = key.Length;
			if (len > 32){
				len = 32;
			}
			
			for (int i=0; i<len; i++){
				ret[i] = key[i];
			}
			
			int rest = 32 - len; 
			for (int i=0; i<rest; i++){
				ret[len + i] = key[ i % key.Length];
			}
			
			return ret;
		}
		
		public static string Encrypt(string toEncrypt, string encryptionKey){
			
			byte[] keyArray = Encoding.UTF8.GetBytes(encryptionKey);
			keyArray = checkKeySize (keyArray);
			byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
			
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			// ECB with PKCS7 padding and no IV, so the same key and text always give the same
			// Base64 output.
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}
		
		public static string Decrypt(string toDecrypt, string encryptionKey){
			
			byte[] keyArray = Encoding.UTF8.GetBytes(encryptionKey);
			keyArray = checkKeySize (keyArray);
			byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
			
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rDel.CreateDecryptor();
			// A wrong key or corrupted data usually fails the PKCS7 padding check and throws
			// CryptographicException.
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

			return Encoding.UTF8.GetString(resultArray);
		}
	}
}
