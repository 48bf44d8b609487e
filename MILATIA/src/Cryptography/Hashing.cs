using System;
using System.IO;
using System.Security.Cryptography;

namespace MILATIA.Cryptography
	{
	/// <summary>
	/// Implements several hashing alogrithm methods.
	/// </summary>
	/// <typeparam name="T">Provide a valid hash algorithm.</typeparam>
	public class Hashing<T> where T : HashAlgorithm
		{
		/// <summary>
		/// Computes the hash.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <returns>Returns computed hash.</returns>
		public static byte[] ComputeHash(byte[] buffer)
			{
			// T must be a concrete type with a public parameterless constructor, or this throws at
			// runtime. A new instance is created on every call.
			return Activator.CreateInstance<T>().ComputeHash(buffer);
			}

		/// <summary>
		/// Computes the hash.
		/// </summary>
		/// <param name="inputStream">Input stream</param>
		/// <returns>Returns computed hash.</returns>
		public static byte[] ComputeHash(Stream inputStream)
			{
			return Activator.CreateInstance<T>().ComputeHash(inputStream);
			}

		/// <summary>
		/// Computes the hash as string.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <returns>Returns computed hash as string.</returns>
		public static string ComputeHashAsString(byte[] buffer)
			{
			return GetComputedHashAsString(ComputeHash(buffer));
			}

		/// <summary>
		/// Computes the hash as string.
		/// </summary>
		/// <param name="inputStream">Input stream.</param>
		/// <returns>Returns computed hash as string.</returns>
		public static string ComputeHashAsString(Stream inputStream)
			{
			return GetComputedHashAsString(ComputeHash(inputStream));
			}

		/// <summary>
		/// Gets the computed hash as string.
		/// </summary>
		/// <param name="computedHash">The computed hash array.</param>
		/// <returns>Returns computed hash as string.</returns>
		private static string GetComputedHashAsString(byte[] computedHash)
			{
			// BitConverter yields "AB-CD-..."; dropping dashes leaves uppercase hex, two
			// characters per byte, so a 32-byte hash gives 64 characters.
			return BitConverter.ToString(computedHash).Replace("-", string.Empty);
			}
		}
	}
