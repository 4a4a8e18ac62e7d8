using UnityEngine;

/// <summary>
/// Snapshot of a plane's state. Keys must stay the same as those read by
/// PlaneController.RestoreData.
/// </summary>
public class PlaneData
{
	public int index;
	public int currentLandIndex;
	public int homeLandIndex;
	public MyColour colour;
	public bool hasTakenOff;
	public bool hasReachedDestination;

	//Runtime Save
	public void SaveData(int index)
	{
		int colourInt = (int)colour;
		PlayerPrefs.SetInt(GetPrefName("PlLandIndex_", colourInt, index), currentLandIndex);
		PlayerPrefs.SetInt(GetPrefName("PlHomeLandIndex_", colourInt, index), homeLandIndex);
		PrefsUtil.SetBool(GetPrefName("PlTakenOff_", colourInt, index), hasTakenOff);
		PrefsUtil.SetBool(GetPrefName("PlReachedDes_", colourInt, index), hasReachedDestination);
	}
	
	private string GetPrefName(string prefix, int colourInt, int index)
	{
		return prefix + colourInt + "_" + index;
	}
}
