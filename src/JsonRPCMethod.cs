/*
 * Attribute holding a UniqueName string, which stays empty unless it is set.
 */
using System;
using UnityEngine;

internal class JsonRPCMethod : System.Attribute {
	
	public string UniqueName = string.Empty;
}
