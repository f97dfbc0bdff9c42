/*
 * Returns the MD5 digest of a string's UTF-8 bytes as 32 lowercase hex characters.
 */
using System;

using System.Text;
using System.Security.Cryptography; // For HashAlgorithm

using UnityEngine;

[NotRenamed]
[NotConverted]
public static class MD5Wrapper {

	[NotRenamed]
	public static string Md5Sum(string strToEncrypt) {
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		byte[] hashBytes;
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

		hashBytes = md5.ComputeHash(bytes);

		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++) {
			// Each byte is padded to two digits, so 0x0A gives "0a", not "a", and the 16 bytes
			// always give 32 characters.
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		return hashString.PadLeft(32, '0');
	}
}
