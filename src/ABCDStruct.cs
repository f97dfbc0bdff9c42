/*
 * Holds four unsigned 32-bit values together as one value-type group.
 */
using System.Security.Cryptography;

using UnityEngine;

internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
};
