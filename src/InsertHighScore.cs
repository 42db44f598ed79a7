/*
 * Stores and reads game state in Unity PlayerPrefs through static helpers. Some keys are global:
 * the launch flag, active player, player list, an eight-entry high score table and the options.
 * All other keys are per player and end in "@" plus MegaGUI.current_player, read at call time, so
 * that field must name the right player before any such call. Arrays are saved as '|'-joined
 * strings and parsed back with int.Parse. Most getters return a fixed default when the key is
 * missing. Level progress uses a 0–59 index over six packs of ten levels, with helpers that
 * convert in both directions, and each level has a nine-slot coin and gem record.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;



public class InsertHighScore : MonoBehaviour 
{
	/// <summary>
	/// Shared high score table with index 0 the best. SetDefaultHighScores or GetHighScoresFromDisc
	/// fills it, and CheckHighScoreValidity reorders it and writes it back to PlayerPrefs.
	/// </summary>
	public static string[] high_scores_names = new string[8];
	public static int[] high_scores_values = new int[8];
	
	/// <summary>
	/// Copy of the AlreadyLaunched pref that only SetFirstLaunchFlag sets. GetAlreadyLaunchedFlag
	/// reads the pref, not this field.
	/// </summary>
	public static bool already_launched;
	
	/// <summary>
	/// Default names and scores in descending order. SetDefaultHighScores copies them into both the
	/// table and PlayerPrefs.
	/// </summary>
	static string[] hs_names = new string[] {"---", "---", "---", "---", "---", "---", "---", "---"};
	static int[] hs_scores = new int[] {10000, 5000, 3000, 1800, 1200, 700, 300, 100};

	/// <summary>
	/// Entry counts of the main and side progress strings that SetDefaultGameProgress writes. Sixty
	/// matches six packs of ten levels in GetLevelNumberLine.
	/// </summary>
	public static int level_count = 60;
	public static int side_level_count = 30;
	static float sound_volume;
	static float music_volume;
	static float brightness;

	/// <summary>
	/// Base key names that CleanPlayerProfile deletes with the "@" and player suffix; a per-player
	/// key is removed on cleanup only if its base name appears here. The ViewedGemDoor_1 to _4
	/// entries match the keys SetViewedGemDoor writes for gem types 1 to 4.
	/// </summary>
	static string[] prefs_keys = new string[]
	{
		"PlayerArtefacts",
		"LevelProgress",
		"LevelProgressSide",
		"HasArtefacts",
		"OpenRewards",
		"PlayerGems",
		"PlayerGemsOld",
		"PlayerCoins",
		"PlayerScore",
		"ShowDialogues",
		"AlreadyViewedArts",
		"AlreadyViewedRews",
		"AlreadyViewedMap",
		"AlreadyViewedMap2",
		"AlreadyViewedMap3",
		"LastArt",
		"LastPack",
		"LastLevel",
		"ViewedIntro",
		"LevelProgressFairyRallyShown",
		"ViewedGemDoor_1",
		"ViewedGemDoor_2",
		"ViewedGemDoor_3",
		"ViewedGemDoor_4",
		"GameComplete",
		"CurrentMana"
	};	
	
	
	
	/// <summary>
	/// Stores the flag globally and in already_launched, then overwrites the high score table with
	/// defaults. It also writes default options: sound 100, music 50, fullscreen and custom cursor
	/// on, brightness 0.8. Calling it again discards earned high scores.
	/// </summary>
	public static void SetFirstLaunchFlag(bool boobs)
	{
		int int_value;
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;

		PlayerPrefs.SetInt("AlreadyLaunched", int_value);
		already_launched = boobs;		
		SetDefaultHighScores();
		SetOptionsToDisc(100, 50, true, true, 0.8f);
	}


	public static void SetGameComplete()
	{
		// Stored under the current player's suffix, so it reads back only while that same player
		// is current.
		PlayerPrefs.SetInt("GameComplete@"+MegaGUI.current_player, 1);
	}


	/// <summary>
	/// A missing key and a stored 0 both give false, and any nonzero value gives true. The other
	/// flag getters below that read a 0/1 int follow the same rule.
	/// </summary>
	public static bool GetGameComplete()
	{
		bool value = false;

		if(PlayerPrefs.HasKey("GameComplete@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("GameComplete@"+MegaGUI.current_player);

			if(val == 0)
				value = false;
			else
				value = true;

			return value;
		}

		return value;
	}


	/// <summary>
	/// A global key, not per player. GetHighScoresFromDisc creates it with 1, so after that call
	/// this returns true.
	/// </summary>
	public static bool GetAlreadyLaunchedFlag()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyLaunched") == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyLaunched");
			
			if(val == 0)
				value = false;
			else
				value = true;

			return value;
		}

		return value;
	}


	public static void SetViewedIntroFlag(bool boobs)
	{
		int int_value;

		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;

		PlayerPrefs.SetInt("ViewedIntro@"+MegaGUI.current_player, int_value);
	}

	
	public static bool GetViewedIntroFlag()
	{
		bool value = false;

		if(PlayerPrefs.HasKey("ViewedIntro@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("ViewedIntro@"+MegaGUI.current_player);

			if(val == 0)
				value = false;
			else
				value = true;

			return value;
		}

		return value;
	}


	public static void SetAlreadyViewedMap(bool boobs)
	{
		int int_value;
		
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;
		
		PlayerPrefs.SetInt("AlreadyViewedMap@"+MegaGUI.current_player, int_value);
	}
	
	public static void SetAlreadyViewedMap2(bool boobs)
	{
		int int_value;
		
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;
		
		PlayerPrefs.SetInt("AlreadyViewedMap2@"+MegaGUI.current_player, int_value);
	}


	/// <summary>
	/// Stores the given int unchanged, so callers pass 0 or 1. The key embeds the gem type, e.g.
	/// type 2 becomes ViewedGemDoor_2@ followed by the player.
	/// </summary>
	public static void SetViewedGemDoor(int gem_type, int bool_01)
	{
		PlayerPrefs.SetInt("ViewedGemDoor_"+gem_type+"@"+MegaGUI.current_player, bool_01);
	}


	/// <summary>
	/// Returns 0 when nothing was stored for this gem type and player.
	/// </summary>
	public static int GetViewedGemDoor(int gem_type)
	{
		int value = 0;

		if(PlayerPrefs.HasKey("ViewedGemDoor_"+gem_type+"@"+MegaGUI.current_player) == true)
		{
			value = PlayerPrefs.GetInt("ViewedGemDoor_"+gem_type+"@"+MegaGUI.current_player);
		}

		return value;
	}


	public static void SetAlreadyViewedMap3(bool boobs)
	{
		int int_value;
		
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;
		
		PlayerPrefs.SetInt("AlreadyViewedMap3@"+MegaGUI.current_player, int_value);
	}

	public static bool GetAlreadyViewedMap()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyViewedMap@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyViewedMap@"+MegaGUI.current_player);
			
			if(val == 0)
				value = false;
			else
				value = true;
			
			return value;
		}
		
		return value;
	}


	public static bool GetAlreadyViewedMap2()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyViewedMap2@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyViewedMap2@"+MegaGUI.current_player);
			
			if(val == 0)
				value = false;
			else
				value = true;
			
			return value;
		}
		
		return value;
	}
	

	public static bool GetAlreadyViewedMap3()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyViewedMap3@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyViewedMap3@"+MegaGUI.current_player);
			
			if(val == 0)
				value = false;
			else
				value = true;
			
			return value;
		}
		
		return value;
	}


	public static void SetAlreadyViewedArts(bool boobs)
	{
		int int_value;
		
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;
		
		PlayerPrefs.SetInt("AlreadyViewedArts@"+MegaGUI.current_player, int_value);
	}


	public static bool GetAlreadyViewedArts()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyViewedArts@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyViewedArts@"+MegaGUI.current_player);
			
			if(val == 0)
				value = false;
			else
				value = true;
			
			return value;
		}
		
		return value;
	}


	// level
	public static void SaveLastPackAndLevel(int pack_num, int level_num)
	{
		// Both keys are written together, and LoadLastPackAndLevel succeeds only when both exist.
		PlayerPrefs.SetInt("LastPack@"+MegaGUI.current_player, pack_num);
		PlayerPrefs.SetInt("LastLevel@"+MegaGUI.current_player, level_num);
	}


	/// <summary>
	/// Both outputs stay 0 and the result is false unless both keys are present.
	/// </summary>
	public static bool LoadLastPackAndLevel(out int pack_num, out int level_num)
	{
		pack_num = 0;
		level_num = 0;

		if(PlayerPrefs.HasKey("LastPack@"+MegaGUI.current_player) == true &&
		   PlayerPrefs.HasKey("LastLevel@"+MegaGUI.current_player) == true)
		{
			pack_num = PlayerPrefs.GetInt("LastPack@"+MegaGUI.current_player);
			level_num = PlayerPrefs.GetInt("LastLevel@"+MegaGUI.current_player);
			return true;
		}

		return false;
	}



	public static void SetAlreadyViewedRews(bool boobs)
	{
		int int_value;
		
		if(boobs == true)
			int_value = 1;
		else
			int_value = 0;
		
		PlayerPrefs.SetInt("AlreadyViewedRews@"+MegaGUI.current_player, int_value);
	}
	
	
	public static bool GetAlreadyViewedRews()
	{
		bool value = false;
		
		if(PlayerPrefs.HasKey("AlreadyViewedRews@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("AlreadyViewedRews@"+MegaGUI.current_player);
			
			if(val == 0)
				value = false;
			else
				value = true;
			
			return value;
		}
		
		return value;
	}


	/// <summary>
	/// True when the four current gem counts sum above zero. With no stored gems all four are 0, so
	/// this returns false.
	/// </summary>
	public static bool GetIfFoundGems()
	{
		int[] gems = new int[4];

		GetGems(out gems);
		int gems_sum = gems[0] + gems[1] + gems[2] + gems[3];

		if(gems_sum > 0)
		   return true;

		return false;
	}



	/// <summary>
	/// Returns false with id 0 when nothing was recorded, so callers can tell that apart from a
	/// stored id of 0.
	/// </summary>
	public static bool GetLastFoundArtefact(out int id)
	{
		id = 0;

		if(PlayerPrefs.HasKey("LastArt@"+MegaGUI.current_player) == true)
		{
			id = PlayerPrefs.GetInt("LastArt@"+MegaGUI.current_player);
			return true;
		}

		return false;
	}


	public static void SetLastFoundArtefact(int i)
	{
		PlayerPrefs.SetInt("LastArt@"+MegaGUI.current_player, i);
	}


	/// <summary>
	/// A global key; returns null when no active player was ever saved.
	/// </summary>
	public static string GetLastActivePlayer()
	{
		if(PlayerPrefs.HasKey("Active") == true)
		{
			return PlayerPrefs.GetString("Active");
		}
		
		return null;
	}
	

	public static void SetLastActivePlayer(string str)
	{
		PlayerPrefs.SetString("Active", str);
	}
	

	/// <summary>
	/// Splits the stored string on '|'. A stored empty string gives a one-element array holding an
	/// empty name, not an empty array.
	/// </summary>
	public static bool GetPlayersList(out string[] players)
	{
		if(PlayerPrefs.HasKey("PlayersList") == true)
		{
			string names_data = PlayerPrefs.GetString("PlayersList");
			
			
			players = names_data.Split("|"[0]);

			return true;
		}
		
		players = null;
		
		return false;
	}
	

	/// <summary>
	/// Joins names with '|' and no trailing separator, e.g. {"A","B"} becomes "A|B". A name
	/// containing '|' would come back as two names. An empty array stores an empty string.
	/// </summary>
	public static bool SetPlayersList(string[] players)
	{
		if(players == null)
			return false;
		
		string save_data = "";
		int count = players.Length;
		
		for(int i = 0; i < count; i++)
		{
			save_data += players[i];
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("PlayersList", save_data);
		
		return true;
	}
	
	
	/// <summary>
	/// Writes each of the eight slots to the global keys |i|Name| and |i|Score| and copies them
	/// into the static arrays, so memory and disc hold the same table.
	/// </summary>
	static void SetDefaultHighScores()
	{
		for(int i = 0; i < 8; i++)
		{
			PlayerPrefs.SetString("|"+i.ToString()+"|"+"Name"+"|", hs_names[i]);
			PlayerPrefs.SetInt("|"+i.ToString()+"|"+"Score"+"|", hs_scores[i]);
			
			high_scores_names[i] = hs_names[i];
			high_scores_values[i] = hs_scores[i];
		}
	}


	/// <summary>
	/// Converts a pack from 1 to 6 and a level within it to a line index by adding (pack-1)*10,
	/// e.g. pack 3, level 4 gives 24. Any other pack number yields 0 whatever the level.
	/// </summary>
	public static int GetLevelNumberLine(int _pack, int _level)
	{
		int num = 0;

		switch(_pack)
		{
		case 1:
			num = _level + 0;
			break;
		case 2:
			num = _level + 10;
			break;
		case 3:
			num = _level + 20;
			break;
		case 4:
			num = _level + 30;
			break;
		case 5:
			num = _level + 40;
			break;
		case 6:
			num = _level + 50;
			break;
		}
	
		return num;
	}


	/// <summary>
	/// Reverses the offset in GetLevelNumberLine. Index 0–9 gives pack 1, 10–19 gives pack 2, and
	/// so on, with 50 and above giving pack 6; negative indexes give 1.
	/// </summary>
	public static int GetPackNum(int _index)
	{
		int num = 0;
		
		if(_index < 10)
		{
			num = 1;
		}
		else if(_index < 20)
		{
			num = 2;
		}
		else if(_index < 30)
		{
			num = 3;
		}
		else if(_index < 40)
		{
			num = 4;
		}
		else if(_index < 50)
		{
			num = 5;
		}
		else
		{
			num = 6;
		}
		
		return num;
	}


	/// <summary>
	/// Returns the one-based position within the pack, e.g. index 23 becomes 3 and then 4. Indexes
	/// of 60 or more are set to 8, so they return 9.
	/// </summary>
	public static int GetLevelInPackNum(int _index)
	{
		if(_index < 10)
		{
			_index = _index;
		}
		else if(_index < 20)
		{
			_index -= 10;
		}
		else if(_index < 30)
		{
			_index -= 20;
		}
		else if(_index < 40)
		{
			_index -= 30;
		}
		else if(_index < 50)
		{
			_index -= 40;
		}
		else if(_index < 60)
		{
			_index -= 50;
		}
		else if(_index > 59)
		{
			_index = 8;
		}

		return _index+1;
	}


	/// <summary>
	/// Resets every per-player progress key for MegaGUI.current_player. The main and fairy-rally
	/// strings get level_count zeros and the side string gets side_level_count zeros; three
	/// entries, for example, would be 0|0|0.
	/// </summary>
	public static void SetDefaultGameProgress()
	{
		string level_save_data = "";
		string side_save_data = "";
		int count;

		count = level_count;
		for(int i = 0; i < count; i++)
		{
			level_save_data += '0';
			
			if(i < count-1)
				level_save_data += '|';
		}

		PlayerPrefs.SetString("LevelProgress@"+MegaGUI.current_player, level_save_data);
		PlayerPrefs.SetString("LevelProgressFairyRallyShown@"+MegaGUI.current_player, level_save_data);

		count = side_level_count;
		for(int i = 0; i < count; i++)
		{
			side_save_data += '0';
			
			if(i < count-1)
				side_save_data += '|';
		}
		
		PlayerPrefs.SetString("LevelProgressSide@"+MegaGUI.current_player, side_save_data);
		
		// Puts -1 in all three artefact slots, the same value GetArtefacts returns by default.
		SetArtefacts(-1, -1, -1);
		
		// Fifteen false flags, matching the fixed count GetAvailableArtefacts parses. The four
		// closed rewards below likewise match the four-element array GetOpenRewards fills.
		bool[] arts = new bool[15];
		SetAvailableArtefacts(arts);
		SetCoins(0);
		SetCurrentPlayerScore(0);
		SetGems(0, 0, 0, 0);
		SetOldGems(0, 0, 0, 0);
		
		bool[] opened = new bool[4];
		SetOpenRewards(opened);
		SetOptionsShowDialogues(true);

		MegaGUI.ClearEnteredFlags();
	}	
 

	/// <summary>
	/// Scans from the end and returns the index of the last nonzero entry, e.g. {1,2,0,0} gives 1.
	/// Returns -1 for a null or all-zero array.
	/// </summary>
	public static int GetLastLevel(int[] levels)
	{
		if(levels == null)
			return -1;
		
		for(int i = levels.Length-1; i >= 0; i--)
		{
			if(levels[i] != 0)
				return i;
		}
		
		return -1;
	}


	/// <summary>
	/// Reads the fairy-rally array, changes one entry and saves it back. If the key was never
	/// stored, the read gives null and nothing is saved. An index at or past the array length is
	/// ignored. The save goes through SetLevelProgressFairyRallyShown, which also fills earlier
	/// zero entries.
	/// </summary>
	public static void SetFairyRallyForThisLevel(int level_id_in_range_zero_sixty, bool boobs)
	{
		int val = 0;
		if(boobs == true)
		   val = 1;
		else
		   val = 0;

		int[] progress = new int[1];
		GetLevelProgressFairyRallyShown(out progress);

		if(progress != null && level_id_in_range_zero_sixty < progress.Length)
		{
			progress[level_id_in_range_zero_sixty] = val;
			SetLevelProgressFairyRallyShown(progress);
		}
	}


	/// <summary>
	/// A missing key or an index at or past the length gives false. Otherwise any nonzero entry
	/// gives true, including entries the reader back-filled to 1.
	/// </summary>
	public static bool GetFairyRallyForThisLevel(int level_id_in_range_zero_sixty)
	{
		int val = 0;
		int[] progress = new int[1];
		GetLevelProgressFairyRallyShown(out progress);

		if(progress != null && level_id_in_range_zero_sixty < progress.Length)
		{
			val = progress[level_id_in_range_zero_sixty];
		}

		bool boobs = false;
		if(val == 0)
			boobs = false;
		else
			boobs = true;

		return boobs;
	}


	/// <summary>
	/// Parses the pipe string to ints, then walks from the end; once it sees a nonzero entry, every
	/// earlier 0 becomes 1. For example, 0|2|0|3|0 yields 1,2,1,3,0. The back-fill changes only the
	/// returned array, not the stored string. Returns null and false when the key is missing.
	/// </summary>
	public static bool GetLevelProgressFairyRallyShown(out int[] progress)
	{
		if(PlayerPrefs.HasKey("LevelProgressFairyRallyShown@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("LevelProgressFairyRallyShown@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			int count = tokens.Length;
			
			progress = new int[count];
			
			for(int i = 0; i < count; i++)
			{
				progress[i] = int.Parse(tokens[i]);
			}
			
			bool first_one_success_level = false;
			for(int i = count-1; i >= 0; i--)
			{
				if(progress[i] > 0)
					first_one_success_level = true;
				
				if(first_one_success_level == true)
				{
					if(progress[i] == 0)
						progress[i] = 1;
				}
			}
			
			
			return true;
		}
		
		progress = null;
		
		return false;
	}
	
	
	/// <summary>
	/// Fills zero entries below the index from GetLastLevelEasy, then stores the joined string.
	/// That index comes from the main LevelProgress key, not from this one. The caller's array is
	/// changed in place. For example, a main last level of 2 and input 0,0,0,5 is saved as 1|1|0|5.
	/// </summary>
	public static bool SetLevelProgressFairyRallyShown(int[] progress)
	{
		if(progress == null)
			return false;
		
		string save_data = "";
		int count = progress.Length;
		int last_level = GetLastLevelEasy();
		
		for(int i = 0; i < count; i++)
		{
			if(i < last_level)
			{
				if(progress[i] == 0)
					progress[i] = 1;
			}

			save_data += progress[i];
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("LevelProgressFairyRallyShown@"+MegaGUI.current_player, save_data);
		
		return true;
	}	
	
	
	/// <summary>
	/// Reads one level's record of nine ints under a pack and level key. As the accessors below use
	/// it, slots 0–2 are coins, 3 is the level's coin total, 4–7 are gems and 8 is the gem total.
	/// With no record it returns nine zeros and false, never null.
	/// </summary>
	public static bool GetLevelCoinsCollected(int pack, int lev, out int[] progress)
	{
		if(PlayerPrefs.HasKey("LevelCoinsCollected|"+pack+"|"+lev+"@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("LevelCoinsCollected|"+pack+"|"+lev+"@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			int count = tokens.Length;
			
			progress = new int[count];
			
			for(int i = 0; i < count; i++)
			{
				progress[i] = int.Parse(tokens[i]);
			}
			return true;
		}
		
		progress = new int[9];
		for(int i = 0; i < progress.Length; i++)
		{
			progress[i] = 0;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Stores whatever length is passed, joined by '|', under the same pack and level key the
	/// reader uses.
	/// </summary>
	public static bool SetLevelCoinsCollected(int pack, int lev, int[] progress)
	{
		if(progress == null)
			return false;
		
		string save_data = "";
		int count = progress.Length;
		
		for(int i = 0; i < count; i++)
		{
			save_data += progress[i];
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("LevelCoinsCollected|"+pack+"|"+lev+"@"+MegaGUI.current_player, save_data);
		
		return true;
	}
	
	
	
	/// <summary>
	/// Same parse and back-fill as GetLevelProgressFairyRallyShown, applied to the main progress
	/// key.
	/// </summary>
	public static bool GetLevelProgress(out int[] progress)
	{
		if(PlayerPrefs.HasKey("LevelProgress@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("LevelProgress@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			int count = tokens.Length;
			
			progress = new int[count];
			
			for(int i = 0; i < count; i++)
			{
				progress[i] = int.Parse(tokens[i]);
			}

			bool first_one_success_level = false;
			for(int i = count-1; i >= 0; i--)
			{
				if(progress[i] > 0)
					first_one_success_level = true;
				
				if(first_one_success_level == true)
				{
					if(progress[i] == 0)
						progress[i] = 1;
				}
			}


			return true;
		}
		
		// Null on a missing key. GetLastLevelEasy relies on the false result to return 0 in that
		// case.
		progress = null;

		return false;
	}
	

	/// <summary>
	/// GetLastLevelEasy reads the value stored before this call. Zeros below that previous last
	/// level become 1 in both the caller's array and the saved string.
	/// </summary>
	public static bool SetLevelProgress(int[] progress)
	{
		if(progress == null)
			return false;
		
		string save_data = "";
		int count = progress.Length;
		int last_level = GetLastLevelEasy();

		for(int i = 0; i < count; i++)
		{
			if(i < last_level)
			{
				if(progress[i] == 0)
					progress[i] = 1;
			}

			save_data += progress[i];
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("LevelProgress@"+MegaGUI.current_player, save_data);

		return true;
	}	
	

	/// <summary>
	/// Updates the table for MegaGUI.current_player. If an entry has that player's name and
	/// last_score, its value becomes score and it moves up past lower entries. Otherwise, if score
	/// beats any entry, it goes into the first lower slot, the rest shift down and the last is
	/// dropped. Both paths then save all eight slots.
	/// </summary>
	public static void CheckHighScoreValidity(int last_score, int score)
	{
		string player_name = MegaGUI.current_player;
		
		int count = high_scores_values.Length;
		
		bool new_high_score = false;
		bool founded_hs = false;
		int founded_index = -1;
		int insert_index = -1;
		
		// insert_index keeps the first slot holding a lower score. A name-and-score match ends the
		// scan at that slot.
		for(int i = 0; i < count; i++)
		{
			if(score > high_scores_values[i])
			{
				new_high_score = true;
				if(insert_index == -1)
				{
					insert_index = i;
				}
			}
			
			if(last_score == high_scores_values[i] && player_name == high_scores_names[i])
			{
				founded_hs = true;
				founded_index = i;

				high_scores_values[i] = score;
				break;
			}
		}
		
		if(founded_hs == true)
		{
			// Each step moves the entry up one slot while the slot above holds less. For example,
			// a player at slot 4 with 1200 who now scores 6000 passes 1800, 3000 and 5000 and
			// stops at slot 1, under 10000. Entries only move up, so a lower new score stays in
			// place.
			while(founded_index > 0)
			{
				if(high_scores_values[founded_index-1] < high_scores_values[founded_index])
				{
					int value = high_scores_values[founded_index-1];
					string name = high_scores_names[founded_index-1];

					high_scores_values[founded_index-1] = high_scores_values[founded_index];
					high_scores_names[founded_index-1] = high_scores_names[founded_index];

					high_scores_values[founded_index] = value;
					high_scores_names[founded_index] = name;

					founded_index--;
				}
				else
					break;
			}
		}
		else if(new_high_score == true)
		{
			// With the default table and a score of 4000, insert_index is 2. Slots 2–6 move to
			// 3–7, the 100 drops off and 4000 goes into slot 2.
			for(int i = count-1; i > insert_index; i--)
			{
				high_scores_values[i] = high_scores_values[i-1];
				high_scores_names[i] = high_scores_names[i-1];
			}
			
			high_scores_values[insert_index] = score;
			high_scores_names[insert_index] = player_name;
		}


		// All eight slots are rewritten on every call, even when nothing changed.
		for(int i = 0; i < high_scores_values.Length; i++)
		{
			PlayerPrefs.SetString("|"+i.ToString()+"|"+"Name"+"|", high_scores_names[i]);
			PlayerPrefs.SetInt("|"+i.ToString()+"|"+"Score"+"|", high_scores_values[i]);
		}
	}


	static void CreatePlayerProfile()
	{

	}


	/// <summary>
	/// Takes the player name as an argument instead of MegaGUI.current_player, so it can clear
	/// another player's keys. It deletes only the keys named in prefs_keys and the
	/// LevelCoinsCollected records for packs 0–14 and levels 0–9. Global keys and PlayersList are
	/// left in place.
	/// </summary>
	public static void CleanPlayerProfile(string player_name)
	{
		foreach (string s in prefs_keys)
		{
			string full_key = s+"@"+player_name;

			if(PlayerPrefs.HasKey(full_key) == true)
			{
				PlayerPrefs.DeleteKey(full_key);
			}
		}

		for(int i = 0; i < 15; i++)
		{
			for(int j = 0; j < 10; j++)
			{				
				string full_key = "LevelCoinsCollected|"+i+"|"+j+"@"+player_name;
				
				if(PlayerPrefs.HasKey(full_key) == true)
				{
					PlayerPrefs.DeleteKey(full_key);
				}
			}
		}
	}
		
	
	
	/// <summary>
	/// Joins with '|' and, unlike SetLevelProgress, does no back-fill.
	/// </summary>
	public static bool SetLevelProgressSide(int[] side_progress)
	{
		if(side_progress == null)
			return false;
		
		string save_data = "";
		int count = side_progress.Length;
		
		for(int i = 0; i < count; i++)
		{
			save_data += side_progress[i];
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("LevelProgressSide@"+MegaGUI.current_player, save_data);
		
		return true;
	}
	
	
	/// <summary>
	/// Parses without back-fill and returns null and false when the key is missing.
	/// </summary>
	public static bool GetLevelProgressSide(out int[] side_progress)
	{
		if(PlayerPrefs.HasKey("LevelProgressSide@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("LevelProgressSide@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			int count = tokens.Length;
			
			side_progress = new int[count];
			
			for(int i = 0; i < count; i++)
			{
				side_progress[i] = int.Parse(tokens[i]);
			}
			return true;
		}
		
		side_progress = null;
		
		return false;
	}
	
	
	/// <summary>
	/// Each flag is stored as "1" or "0", e.g. {true,false,true} becomes 1|0|1.
	/// </summary>
	public static bool SetAvailableArtefacts(bool[] a)
	{
		if(a == null)
			return false;
		
		string save_data = "";
		int count = a.Length;
		
		for(int i = 0; i < count; i++)
		{
			if(a[i] == true)
				save_data += "1";
			else
				save_data += "0";

			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("HasArtefacts@"+MegaGUI.current_player, save_data);
		
		return true;
	}

	
	/// <summary>
	/// Returns the index of the last nonzero stored main progress entry after back-fill. Returns -1
	/// if every entry is zero and 0 if the key is missing.
	/// </summary>
	public static int GetLastLevelEasy()
	{
		int[] progress = new int[1];
		
		if(GetLevelProgress(out progress) == true)
		{
			return GetLastLevel(progress); // прогресс по паку
		}
		
		return 0;
	}
	
	
	/// <summary>
	/// Always returns a new 15-element array, all false when no key is stored. It parses exactly
	/// the first 15 tokens, so the stored string must hold at least 15. Only a value of 1 gives
	/// true.
	/// </summary>
	public static void GetAvailableArtefacts(out bool[] a)
	{
		a = new bool[15];
		
		if(PlayerPrefs.HasKey("HasArtefacts@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("HasArtefacts@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			int count = 15;
			
			for(int i = 0; i < count; i++)
			{
				int val = int.Parse(tokens[i]);
				if(val == 1)
					a[i] = true;
				else
					a[i] = false;
			}
		}
	}
	
	
	
	public static bool SetOpenRewards(bool[] a)
	{
		if(a == null)
			return false;
		
		string save_data = "";
		int count = a.Length;
		
		for(int i = 0; i < count; i++)
		{
			if(a[i] == true)
				save_data += "1";
			else
				save_data += "0";
			
			if(i < count-1)
				save_data += '|';
		}
		
		PlayerPrefs.SetString("OpenRewards@"+MegaGUI.current_player, save_data);
		
		return true;
	}
	
	
	
	/// <summary>
	/// Returns a four-element array in which token i sets a[i], and only "1" reads as true.
	/// </summary>
	public static void GetOpenRewards(out bool[] a)
	{
		a = new bool[4];
		
		if(PlayerPrefs.HasKey("OpenRewards@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("OpenRewards@"+MegaGUI.current_player);
			string[] tokens = chaos.Split("|"[0]);
			
			int count = tokens.Length;
			
			for(int i = 0; i < count; i++)
			{
				int val = int.Parse(tokens[i]);
				if(val == 1)
					a[i] = true;
				else
					a[i] = false;
			}
		}
	}


	/// <summary>
	/// Subtracts the PlayerGemsOld count from the PlayerGems count for each gem type. A negative
	/// difference is logged but still returned.
	/// </summary>
	public static void GetGemDelta(out int[] gems_per_pole)
	{
		int[] current = new int[4];
		int[] old = new int[4];

		GetGems(out current);
		GetOldGems(out old);

		gems_per_pole = new int[4];

		for(int i = 0; i < 4; i++)
		{
			gems_per_pole[i] = current[i] - old[i];

			if(gems_per_pole[i] < 0)
				Debug.Log("#ERROR# GEM DELTA is NEGATIVE");
		}
	}


	/// <summary>
	/// Starts at four zeros, and any stored tokens overwrite the slots in order.
	/// </summary>
	public static void GetOldGems(out int[] gems_per_pole)
	{
		gems_per_pole = new int[4];
		gems_per_pole[0] = 0;
		gems_per_pole[1] = 0;
		gems_per_pole[2] = 0;
		gems_per_pole[3] = 0;
		
		if(PlayerPrefs.HasKey("PlayerGemsOld@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("PlayerGemsOld@"+MegaGUI.current_player);		
			string[] tokens = chaos.Split("|"[0]);
			
			for(int i = 0; i < tokens.Length; i++)
			{
				gems_per_pole[i] = int.Parse(tokens[i]);
			}
		}
	}

	
	public static void SetOldGems(int a, int b, int c, int d)
	{
		PlayerPrefs.SetString("PlayerGemsOld@"+MegaGUI.current_player, a+"|"+b+"|"+c+"|"+d);
	}

	public static void GetGems(out int[] gems_per_pole)
	{
		gems_per_pole = new int[4];
		gems_per_pole[0] = 0;
		gems_per_pole[1] = 0;
		gems_per_pole[2] = 0;
		gems_per_pole[3] = 0;

		if(PlayerPrefs.HasKey("PlayerGems@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("PlayerGems@"+MegaGUI.current_player);		
			string[] tokens = chaos.Split("|"[0]);

			for(int i = 0; i < tokens.Length; i++)
			{
				gems_per_pole[i] = int.Parse(tokens[i]);
			}
		}
	}
			
	/// <summary>
	/// Stored as a|b|c|d, the format GetGems parses.
	/// </summary>
	public static void SetGems(int a, int b, int c, int d)
	{
		PlayerPrefs.SetString("PlayerGems@"+MegaGUI.current_player, a+"|"+b+"|"+c+"|"+d);
	}

	
	/// <summary>
	/// Reads, adds one and writes back. A missing key counts as 0, so the first call stores 1.
	/// </summary>
	public static void AddCoin()
	{
		int coins_now = GetCoins();
		
		coins_now += 1;
		
		SetCoins(coins_now);
	}
	
	
	
	/// <summary>
	/// Gem types outside 0–3 are ignored. Each type stops rising at 80, but all four counts are
	/// still rewritten.
	/// </summary>
	public static void AddGem(int gem_type)
	{
		if(gem_type < 0)
			return;
		
		if(gem_type >= 4)
			return;

		int[] gems_per_pole = new int[1];
  	    GetGems(out gems_per_pole);

		if(gems_per_pole[gem_type] < 80)
		gems_per_pole[gem_type] += 1;
		 
		SetGems(gems_per_pole[0], gems_per_pole[1], gems_per_pole[2], gems_per_pole[3]);
	}
	
	
	public static int GetCoins()
	{
		if(PlayerPrefs.HasKey("PlayerCoins@"+MegaGUI.current_player) == true)
		{
			int cur_count = PlayerPrefs.GetInt("PlayerCoins@"+MegaGUI.current_player);
			return cur_count;
		}

		return 0;
	
	}


	public static void SetCoins(int c)
	{
		PlayerPrefs.SetInt("PlayerCoins@"+MegaGUI.current_player, c);
	}


	/// <summary>
	/// Copies coin slots 0–2 of the level record into the outputs and returns slot 3, the stored
	/// total. A level with no record gives all zeros.
	/// </summary>
	public static int GetFoundedCoinsOnLevel(int _pac_num, int _level_num, out int _coin_1, out int _coin_2, out int _coin_3)
	{
		int[] stats = new int[1];
		GetLevelCoinsCollected(_pac_num, _level_num, out stats);

		_coin_1 = stats[0];
		_coin_2 = stats[1];
		_coin_3 = stats[2];

		return stats[3];
	}


	/// <summary>
	/// True when the three found counts add up to the stored total. With no record, 0 equals 0, so
	/// this returns true.
	/// </summary>
	public static bool IsAllCoinsFoundOnLevel(int _pac_num, int _level_num)
	{
		int[] stats = new int[3];
		int lvl_max_coins = GetFoundedCoinsOnLevel(_pac_num, _level_num, out stats[0], 
		                                           out stats[1], out stats[2]);

		return (stats[0] + stats[1] + stats[2]) == lvl_max_coins;
	}



	/// <summary>
	/// Copies gem slots 4–7 into the outputs and returns slot 8, the stored gem total.
	/// </summary>
	public static int GetFoundedGemsOnLevel(int _pac_num, int _level_num, out int _gem_1, out int _gem_2, out int _gem_3, out int _gem_4)
	{
		int[] stats = new int[1];
		GetLevelCoinsCollected(_pac_num, _level_num, out stats);
		
		_gem_1 = stats[4];
		_gem_2 = stats[5];
		_gem_3 = stats[6];
		_gem_4 = stats[7];

		return stats[8];
	}


	/// <summary>
	/// Same as IsAllCoinsFoundOnLevel but over the four gem slots against slot 8, so a level with
	/// no record also returns true.
	/// </summary>
	public static bool IsAllGemsFoundOnLevel(int _pac_num, int _level_num)
	{
		int[] stats = new int[4];
		int lvl_max_coins = GetFoundedGemsOnLevel(_pac_num, _level_num, out stats[0], 
		                                          out stats[1], out stats[2], out stats[3]);
		
		return (stats[0] + stats[1] + stats[2] + stats[3]) == lvl_max_coins;
	}



	/// <summary>
	/// Reads the existing record first so that gem slots 4–8 are kept; only slots 0–3 are replaced
	/// before saving.
	/// </summary>
	public static void SetFoundedCoinsOnLevel(int _pac_num, int _level_num, int _coin_1, int _coin_2, int _coin_3, int _all_level_coins)
	{
		int[] stats = new int[1];
		GetLevelCoinsCollected(_pac_num, _level_num, out stats);

		stats[0] = _coin_1;
		stats[1] = _coin_2;
		stats[2] = _coin_3;
		stats[3] = _all_level_coins;

		SetLevelCoinsCollected(_pac_num, _level_num, stats);
	}



	/// <summary>
	/// The reverse of SetFoundedCoinsOnLevel: keeps coin slots 0–3 and replaces slots 4–8.
	/// </summary>
	public static void SetFoundedGemsOnLevel(int _pac_num, int _level_num, int _gem_1, int _gem_2, int _gem_3, int _gem_4, int _all_level_gems)
	{
		int[] stats = new int[1];
		GetLevelCoinsCollected(_pac_num, _level_num, out stats);
		
		stats[4] = _gem_1;
		stats[5] = _gem_2;
		stats[6] = _gem_3;
		stats[7] = _gem_4;
		stats[8] = _all_level_gems;
		
		SetLevelCoinsCollected(_pac_num, _level_num, stats);
	}

	public static void SetCurrentPlayerScore(int score)
	{
		PlayerPrefs.SetInt("PlayerScore@"+MegaGUI.current_player, score);
	}


	/// <summary>
	/// Returns -1 when no score was stored, which keeps it apart from a stored 0.
	/// </summary>
	public static int GetCurrentPlayerScore()
	{
		if(PlayerPrefs.HasKey("PlayerScore@"+MegaGUI.current_player) == true)
		{
			return PlayerPrefs.GetInt("PlayerScore@"+MegaGUI.current_player);
		}

		return -1;
	}


	/// <summary>
	/// Stores three ids as a|b|c; SetDefaultGameProgress writes -1 in each.
	/// </summary>
	public static void SetArtefacts(int a, int b, int c)
	{
		PlayerPrefs.SetString("PlayerArtefacts@"+MegaGUI.current_player, a+"|"+b+"|"+c);
	}


	/// <summary>
	/// Each slot is -1 unless stored tokens replace them in order.
	/// </summary>
	public static void GetArtefacts(out int[] prefs_artefacts)
	{
		prefs_artefacts = new int[3];
		prefs_artefacts[0] = -1;
		prefs_artefacts[1] = -1;
		prefs_artefacts[2] = -1;
		
		if(PlayerPrefs.HasKey("PlayerArtefacts@"+MegaGUI.current_player) == true)
		{
			string chaos = PlayerPrefs.GetString("PlayerArtefacts@"+MegaGUI.current_player);		
			string[] tokens = chaos.Split("|"[0]);
			
			for(int i = 0; i < tokens.Length; i++)
			{
				prefs_artefacts[i] = int.Parse(tokens[i]);
			}
		}
	}
	
	
	/// <summary>
	/// If AlreadyLaunched exists, loads all eight slots into the static table; Unity returns an
	/// empty string and 0 for any missing slot key. Without that key it only creates it with 1 and
	/// returns false, leaving the table unchanged.
	/// </summary>
	public static bool GetHighScoresFromDisc()
	{
		if(PlayerPrefs.HasKey("AlreadyLaunched") == true)
		{
			for(int i = 0; i < 8; i++)
			{
				high_scores_names[i] = PlayerPrefs.GetString("|"+i.ToString()+"|"+"Name"+"|");
				high_scores_values[i] = PlayerPrefs.GetInt("|"+i.ToString()+"|"+"Score"+"|");
			}
			
			return true;
		}
		else
		{
			PlayerPrefs.SetInt("AlreadyLaunched", 1); // means already launched
		}
		
		return false;
	}
	
	
	public static void SetOptionsBrightnessValue(float brightness_value)
	{
		PlayerPrefs.SetFloat("BrightnessValue", brightness_value);
	}
	
	
	/// <summary>
	/// Returns the same value as GetCoins.
	/// </summary>
	public static int GetTotalCoinsQuantity()
	{
		int coins_count = GetCoins();
		

		return coins_count;
	}
	
	
	/// <summary>
	/// Writes every option to global keys. SetFirstLaunchFlag calls it with the default values.
	/// </summary>
	public static void SetOptionsToDisc(float sound_vol, float music_vol, bool fullscreen, bool custom_cursor, float brightness_value)
	{
		PlayerPrefs.SetFloat("SoundVolume", sound_vol);
		PlayerPrefs.SetFloat("MusicVolume", music_vol);
		
		SetOptionsBrightnessValue(brightness_value);
		
		int fullscreen_quality;
		int custom_curs;
		
		if(fullscreen)
			fullscreen_quality = 1;
		else
			fullscreen_quality = 0;
		
		if(custom_cursor)
			custom_curs = 1;
		else
			custom_curs = 0;
		
		PlayerPrefs.SetInt("FullScreen", fullscreen_quality);
		PlayerPrefs.SetInt("CustomCursor", custom_curs);
	}


	/// <summary>
	/// The music volume comes first here, unlike the order in SetOptionsToDisc.
	/// </summary>
	public static void SetSoundAndMusicVolume(float music_vol, float sound_vol)
	{
		PlayerPrefs.SetFloat("SoundVolume", sound_vol);
		PlayerPrefs.SetFloat("MusicVolume", music_vol);
	}


	/// <summary>
	/// Per player, and false when never stored, though SetDefaultGameProgress stores true.
	/// </summary>
	public static bool GetOptionsShowDialogues()
	{
		if(PlayerPrefs.HasKey("ShowDialogues@"+MegaGUI.current_player) == true)
		{
			int val = PlayerPrefs.GetInt("ShowDialogues@"+MegaGUI.current_player);
			if(val == 0)
				return false;
			else
				return true;
		}
		else
			return false;
	}


	public static void SetOptionsShowDialogues(bool boobs)
	{
		int i;
		
		if(boobs == true)
			i = 1;
		else
			i = 0;
		
		PlayerPrefs.SetInt("ShowDialogues@"+MegaGUI.current_player, i);
	}



	/// <summary>
	/// A missing key means true for HQ and fullscreen, but false for the custom cursor below.
	/// </summary>
	public static bool GetOptionsHQ()
	{
		if(PlayerPrefs.HasKey("HQ") == true)
		{
			int val = PlayerPrefs.GetInt("HQ");
			if(val == 0)
				return false;
			else
				return true;
		}
		else
			return true;
	}



	public static void SetOptionsHQ(bool boobs)
	{
		int i;
		
		if(boobs == true)
			i = 1;
		else
			i = 0;
		
		PlayerPrefs.SetInt("HQ", i);
	}


	public static bool GetOptionsFullscreen()
	{
		if(PlayerPrefs.HasKey("FullScreen") == true)
		{
			int val = PlayerPrefs.GetInt("FullScreen");
			if(val == 0)
				return false;
			else
				return true;
		}
		else
			return true;
	}



	public static void SetOptionsFullscreen(bool boobs)
	{
		int i;
		
		if(boobs == true)
			i = 1;
		else
			i = 0;
		
		PlayerPrefs.SetInt("FullScreen", i);
	}
	

	
	public static bool GetOptionsCustomCursor()
	{
		if(PlayerPrefs.HasKey("CustomCursor") == true)
		{
			int val = PlayerPrefs.GetInt("CustomCursor");
			if(val == 0)
				return false;
			else
				return true;
		}
		else
			return false;
	}


	/// <summary>
	/// The defaults here and below, 100, 50 and 0.8, match the values SetFirstLaunchFlag writes.
	/// </summary>
	public static float GetOptionsSoundVolume()
	{
		if(PlayerPrefs.HasKey("SoundVolume") == true)
		{
			return PlayerPrefs.GetFloat("SoundVolume");
		}
		
		return 100.0f;
	}
	

	public static float GetOptionsMusicVolume()
	{
		if(PlayerPrefs.HasKey("MusicVolume") == true)
		{
			return PlayerPrefs.GetFloat("MusicVolume");
		}
		
		return 50.0f;
	}
	
	
	public static float GetOptionsBrightnessValue()
	{
		if(PlayerPrefs.HasKey("BrightnessValue") == true)
		{
			return PlayerPrefs.GetFloat("BrightnessValue");
		}
		
		return 0.8f;
	}
}
