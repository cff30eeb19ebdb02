/*
 * Keeps achievement state in two maps, one for earned status by name and one for integer counters
 * by name, stored in a file under the persistent data path. Init must be called first: it creates
 * the single static instance, and that instance's constructor loads the file. Until then, every
 * static method does nothing, or returns -1. Tracking and earning set shouldSave, and SaveIfNeeded
 * writes the two maps as a two-entry list only while that flag is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialHelper
{
	private static bool authenticated = false;
	private static bool initialized = false;
	private static bool shouldSave = false;
	
	public static SocialHelper instance;
	
	string FILE_PATH = string.Empty;
    Map achievements;
    Map achievementData;
	
	public SocialHelper()
	{
		FILE_PATH = CandyCave.persistentDataPath + "/social.hex";
		shouldSave = false;
        achievements = new Map();
        achievementData = new Map();
		Load ();
	}

	public static void Save()
	{
		if (initialized) {
            List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
            // Achievements go first and counters second, the order Load reads them back by index.
            data.Add(instance.achievements);
            data.Add(instance.achievementData);
            CandyCaveFile.Save (instance.FILE_PATH, data);
			shouldSave = false;
		}
	}
	
	public static void SaveIfNeeded()
	{
		if (shouldSave) {
			Save();
		}
	}
	
	public bool Load()
	{
		if (CandyCaveFile.Exists (FILE_PATH)) {
			try {
                List<Dictionary<string, object>> data = CandyCaveFile.Load(FILE_PATH);
                // Entry 0 holds achievements and entry 1 holds counters. A file with fewer entries
                // passes the null fallback.
                achievements = new Map(TryGet(data, 0, null));
                achievementData = new Map(TryGet(data, 1, null));
			} catch (Exception e) {
				CandyCave.Log ("Social load failed. " + e);
				// A failed or missing load marks the state dirty, so the next SaveIfNeeded writes
				// a fresh file.
				shouldSave = true;
				return false;
			}
			return true;
		}
		else {
			shouldSave = true;
			return false;
		}
	}

    // python-style get a value from a list, or return 'otherwise' if the element
    // doesn't exist.
	public T TryGet<T> (List<T> list, int index, T otherwise)
	{
		if (list != null && index < list.Count) {
			return list [index];
		}
		return otherwise;
	}
	
	public static void Init()
	{
		if (!initialized) {
			initialized = true;
			authenticated = false;
			instance = new SocialHelper();
		}		
	}
	
	public static int GetAchievementData(string name)
	{
		if (initialized) {
			var data = instance.achievementData;
			// Returns -1 when the helper is not initialized or the stored value is null.
			if (data[name] != null) {
				return (int)data[name];
			}
		}
		return -1;
	}
	
	public static void TrackAchievementData(string name, int valueToAdd)
	{
		if (initialized) {
			var data = instance.achievementData;
			if (data[name] == null) {
				data[name] = valueToAdd;
			}
			else {
				// Counters accumulate: adding 3 and then 2 stores 5.
				data[name] = (int)data[name] + valueToAdd;
			}
			shouldSave = true;
		}
	}

	public static void ConditionallyEarnAchievement(string achievementName, string dataName, int threshold)
	{
		if (initialized && instance.achievementData.ContainsKey(dataName)) {
			int value = (int)instance.achievementData[dataName];
			// For example, a counter of 10 with a threshold of 10 earns the achievement.
			if (value >= threshold) {
				EarnAchievement(achievementName);
			}
		}
	}
	
	public static void EarnAchievement(string name)
	{
		if (initialized) {
			// A missing entry counts as None. Only None moves to Earned, so repeat calls neither
			// log nor mark the state dirty again.
			var status = (AchievementStatus)(int)(instance.achievements[name] ?? AchievementStatus.None);
			if (status == AchievementStatus.None) {
			CandyCave.Log("Earning Achievement: " + name);
				instance.achievements[name] = (int)AchievementStatus.Earned;
				shouldSave = true;
			}
		}
	}	

	public static void ReportPendingAchievements()
    {
		if (initialized && authenticated)
        {
            shouldSave = true;
		}
	}	
}
