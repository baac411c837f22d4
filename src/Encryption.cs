/*
 * Turns a string into the lowercase hexadecimal text of the MD5 hash of its UTF-8 bytes. Encrypt
 * returns that text, and OutputTest builds the same text but writes it to the Unity log instead.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
	public static string Encrypt(string password)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = System.Text.Encoding.UTF8.GetBytes(password);
		hash = md5.ComputeHash(hash);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			// Each byte becomes exactly two hex digits, so the 16-byte hash always yields 32
			// characters.
			sb.Append(b.ToString("x2").ToLower());
		}  //endofforeach
		return sb.ToString();
	}  //endofEncrypt


	public static void OutputTest(string password)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = System.Text.Encoding.UTF8.GetBytes(password);
		hash = md5.ComputeHash(hash);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2").ToLower());
		}  //endofforeach
		Debug.Log("Encrypt Output Test: " + sb.ToString());
	}  //endofOutputTest

}  //endofclass Encryption
