/*
 * Maps each member of the achievement enum to the uppercase string identifier that
 * AchievementsManager passes to the Steam user stats calls, using a static switch in
 * GetAchievementString. Callers pass the enum around, and the private constants hold the matching
 * strings. A new member needs both a constant and a case, or the lookup falls to the default
 * branch.
 */
using UnityEngine;

/*Class for containing enums so that the self can be accessed anywhere easier*/
public static class Achievements
{
	// Rename the contents of the enum and remember to rename them in the util function
	public enum All_Achievements
	{
		Make_Chaos_with_Him,
		Deeper_into_Greater_Pain,
		What_a_Curious_Feeling,
		End_of_Bridezo,
		Schjerfbeck,
		With_Eyes_Unclouded,
		Key_to_the_Bottomless_Pit,
		Cold_Fire,
		Facing_Fear,
		No_Turning_Back,
		Wrong_Organ,
		Passing_Time
	}

	/// <summary>
	/// These strings are what SteamUserStats.GetAchievement and SetAchievement receive, so each
	/// spelling must match the identifier those calls look up.
	/// </summary>
	private const string Make_Chaos_with_Him = "MAKE_CHAOS_WITH_HIM";
	private const string Deeper_into_Greater_Pain = "DEEPER_INTO_GREATER_PAIN";
	private const string What_a_Curious_Feeling = "WHAT_A_CURIOUS_FEELING";
	private const string End_of_Bridezo = "END_OF_BRIDEZO";
	private const string Schjerfbeck = "SCHJERFBECK";
	private const string With_Eyes_Unclouded = "WITH_EYES_UNCLOUDED";
	private const string Key_to_the_Bottomless_Pit = "KEY_TO_THE_BOTTOMLESS_PIT";
	private const string Cold_Fire = "COLD_FIRE";
	private const string Facing_Fear = "FACING_FEAR";
	private const string No_Turning_Back = "NO_TURNING_BACK";
	private const string Wrong_Organ = "WRONG_ORGAN";
	private const string Passing_Time = "PASSING_TIME";

	/// <summary>
	/// Each case returns the constant with the same name, for example All_Achievements.Cold_Fire
	/// gives "COLD_FIRE".
	/// </summary>
	public static string GetAchievementString(All_Achievements achievement)
	{
		switch (achievement)
		{
			case All_Achievements.Make_Chaos_with_Him:
				return Make_Chaos_with_Him;
			case All_Achievements.Deeper_into_Greater_Pain:
				return Deeper_into_Greater_Pain;
			case All_Achievements.What_a_Curious_Feeling:
				return What_a_Curious_Feeling;
			case All_Achievements.End_of_Bridezo:
				return End_of_Bridezo;
			case All_Achievements.Schjerfbeck:
				return Schjerfbeck;
			case All_Achievements.With_Eyes_Unclouded:
				return With_Eyes_Unclouded;
			case All_Achievements.Key_to_the_Bottomless_Pit:
				return Key_to_the_Bottomless_Pit;
			case All_Achievements.Cold_Fire:
				return Cold_Fire;
			case All_Achievements.Facing_Fear:
				return Facing_Fear;
			case All_Achievements.No_Turning_Back:
				return No_Turning_Back;
			case All_Achievements.Wrong_Organ:
				return Wrong_Organ;
			case All_Achievements.Passing_Time:
				return Passing_Time;
			// Reached only by a value outside the declared members, such as (All_Achievements)99.
			// It returns the text "NULL" rather than a null reference, so callers always get a
			// non-null string.
			default:
				Debug.LogError("Achievement error");
				return "NULL";
		}
	}
}
