/*
 * Plain serializable shapes for ad JSON: a file with two lists of slot records (id, update time,
 * active flag, ad and image links), and a pair linking a slot id to a maximum preloaded ad offset.
 * Parameterless constructors leave the lists null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JsonFileData
{
    public List<JsonSlotData> slots;
    public List<JsonSlotData> containers;

    public JsonFileData()
    {

    }
}

[Serializable]
public class JsonSlotData
{
    public string slotid;
    public long updatetime;
    public bool active;
    public string adurl;
    public string imgurl;

    public JsonSlotData()
    {

    }

}

[Serializable]
public class AdOffsets
{
    public int slotid;
    public int maxPreloadedAdOffset;

    public AdOffsets(int inSlotId, int inMaxPreloadedAdOffset)
    {
        slotid = inSlotId;
        maxPreloadedAdOffset = inMaxPreloadedAdOffset;
    }
}
