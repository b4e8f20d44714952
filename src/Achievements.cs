using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchievementData
{
	public string name;
	public int increments;
	public string ID_IOS;
	public string ID_ANDROID;
	public bool hidden;

	public string Id
	{
		get
		{
			return ID_ANDROID;
		}
	}

	public float GetPercentCompleted(float current) {
		// Zero increments count as complete and avoid dividing by zero.
		if (increments == 0) { return 100f; }
        // For example, 3 of 12 steps is 25 percent; values above the total clamp to 100.
		return Mathf.Clamp(current / increments * 100, 0, 100);
	}
}


/*
 * Available achievement types and info:
-----------------------------------------
    1. Incremental - have incremental steps and a total number of steps. The achievement is unlocked when the steps are
    reported as being completed (the user should not be told they are doing this). Incremental achievements can also
    be incrementaly reported via incrementAchievement or with a count value. 100% should be reported via revealAchievement
    or the total count of the achievement. These achievement types can be hidden.

    2. Standard - all other achievements. These achievements can be hidden and crated as secret from the Play Games developer dashboard.
*/

public static class Achievements
{
	static GameManager gm => GameManager.Instance;
	static vehicle playerSettings => gm.player;
	public static List<AchievementData> achievements => Database.Instance.achievements;

	public static void CheckForCompletion()
	{
		//meticulous
		if (gm.player.hasWon)
		{
			ReportProgress(achievements[0], gm.round[0]);
		}
        //online adict
        if (playerSettings.wins_MP > 0)
        {
            ReportCompleted(achievements[1]);	        
        }

		if (playerSettings.upgradeStages[UpgradeType.ENGINE] > 0 || playerSettings.upgradeStages[UpgradeType.CHASSIS] > 0 || playerSettings.upgradeStages[UpgradeType.TIRE] > 0) {
			ReportCompleted(achievements[2]);

		}
		bool newCarInGarage = false;
		// Liveries 31 and 41 and helmet 0 do not count as a new car.
		var liveries = gm.inventory[(int)itemCategory.livery].items;
		var helmets = gm.inventory[(int)itemCategory.helmet].items;
		Item DieselVW = liveries[31];
		Item LV8 = liveries[41];

		foreach (Item livery in liveries) {
			if (livery.purchased && livery != DieselVW && livery != LV8) {
				newCarInGarage = true;
				break;
			}
		}
		if (!newCarInGarage) {
			Item default_helmet = helmets[0];
			foreach (Item helmet in helmets) {
				if (helmet.purchased && helmet != default_helmet) {
					newCarInGarage = true;
					break;
				}
			}
		}
		if (newCarInGarage) {
			ReportCompleted(achievements[3]);

		}
		//RedLine Rock Regular Finalist
		if (gm.inventory[(int)itemCategory.track].items[1].purchased)
		{
			ReportCompleted(achievements[4]);
		}
		//RedLine Rock Pro Finalist
		if (gm.inventory[(int)itemCategory.track].items[2].purchased)
		{
			ReportCompleted(achievements[5]);
		}
		//RedLine Rock Xtreme Finalist
		if (gm.inventory[(int)itemCategory.track].items[3].purchased)
		{
			ReportCompleted(achievements[6]);
		}

		//motorhead
		int upgrades = 0;
		upgrades += playerSettings.upgradeStages[UpgradeType.ENGINE];
		upgrades += playerSettings.upgradeStages[UpgradeType.CHASSIS];
		upgrades += playerSettings.upgradeStages[UpgradeType.TIRE];
		ReportProgress(achievements[7], upgrades);

		//grand champion
		//has won the Xtreme Pro championship
        if (gm.inventory[(int)itemCategory.track].items[3].purchased)
		{
			// Level is zero-based, so reporting adds one to match the step count.
			ReportProgress(achievements[8], gm.level[3] + 1);
		}
	}

	private static void ReportCompleted(AchievementData achievement)
	{
		Debug.Log("ACHIEVEMENTS: ReportCompleted() for " + achievement.name);
		if (achievement.hidden) {
			Prime31.PlayGameServices.revealAchievement(achievement.Id ); 
		}
	    // Unlocking is sent every check even when already unlocked.
	    Prime31.PlayGameServices.unlockAchievement(achievement.Id, true );	//only by unlocking achievement once will it will become unlocked even if already visible
	}

	private static void ReportProgress(AchievementData achievement, int currentSteps)
	{
		//always check local metadata to see how many steps are already completed:
		var allMeta = Prime31.PlayGameServices.getAllAchievementMetadata();
		if (allMeta == null) {
			Debug.Log("ACHIEVEMENTS.ReportProgress() canceled because metadata was null!");
			return;
		}
		var data = allMeta.Find(x => x.achievementId == achievement.Id);
		if (data == null) {
			Debug.Log("ACHIEVEMENTS.ReportProgress() canceled because no metadata was found for " + achievement.name);
			return;
		}
		// Only the gap above what the service already records is sent, since increments add up;
		// equal or lower counts send nothing.
		int progress = currentSteps - data.completedSteps;
		Debug.Log("ACHIEVEMENTS.ReportProgress() STATUS - " + achievement.name + " currentSteps= " + currentSteps + " completedSteps= " + data.completedSteps + " progress= " + progress);
		if (progress > 0 ) {
			Debug.Log("ACHIEVEMENTS.ReportProgress() Reporting " + progress + " progress for " + achievement.name);
			Prime31.PlayGameServices.incrementAchievement(achievement.Id, progress);
		}
	}

    public static void ShowNativePopup() {
        Prime31.PlayGameServices.showAchievements();
    }
}
