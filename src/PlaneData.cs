/*
 * Snapshot of one plane, filled by PlaneController.CopyTo and written to PlayerPrefs by SaveData.
 * It uses the key format that PlaneController.RestoreData reads back.
 */
using UnityEngine;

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
		// Keys use the index argument rather than the field, and booleans go through PrefsUtil.
		int colourInt = (int)colour;
		PlayerPrefs.SetInt(GetPrefName(PrefName.PlaneLandIndex, colourInt, index), currentLandIndex);
		PlayerPrefs.SetInt(GetPrefName(PrefName.PlaneHomeLandIndex, colourInt, index), homeLandIndex);
		PrefsUtil.SetBool(GetPrefName(PrefName.PlaneTakenOff, colourInt, index), hasTakenOff);
		PrefsUtil.SetBool(GetPrefName(PrefName.PlaneReachedDestination, colourInt, index), hasReachedDestination);
	}
	
	private string GetPrefName(string prefix, int colourInt, int index)
	{
		return prefix + colourInt + "_" + index;
	}
}
