/*
 * Pairs a received protobuf message with its numeric command id.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class ReceivedPackageItem 
{
	public IExtensible message;
	public UInt32 cmdId;
}
