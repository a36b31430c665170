/*
 * Serializable containers for ad data, nested three levels: a file holds slots, each slot holds
 * ads, and each ad keeps its image and target links, package name, cache, download and active
 * flags, and timestamps. The constructors turn a null list argument into a new empty list, so
 * every list is non-null right after construction.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

[Serializable]
public class AdJsonFileData
{
	public List<AdSlotData> slotInts = new List<AdSlotData>();

	public AdJsonFileData(List<AdSlotData> newSlotIntsData = null)
	{
		slotInts = newSlotIntsData == null ? new List<AdSlotData>() : newSlotIntsData;
	}
}


[Serializable]
public class AdSlotData
{
	public int slotInt;
	public int lastSlotId;
	public List<AdData> advert = new List<AdData>();

	public AdSlotData(int newSlotInt = -1, List<AdData> newAdvert = null)
	{
		slotInt = newSlotInt;
		advert = newAdvert == null ? new List<AdData>() : newAdvert;
	}
}


[Serializable]
public class AdData
{
	public char slotChar = new char();
	public string fileName;
	public bool isTextureFileCached;
	public bool isTextureReady;
	public bool isInstalled;
	public bool isSelf;
	public bool isActive;
	public bool isDownloading;
	public long lastUpdated;
	public long newUpdateTime;
	public string imgUrl;
	public string adUrl;
	public string packageName;
	public int adTextureId = -1;

	public AdData(char inSlotChar = new char())
	{
		slotChar = inSlotChar;
	}
}
