/*
 * Gives every level entity a numeric id: each category has a constant base offset, and each enum
 * member is that offset plus a small index within the category. The class holds only constants and
 * the enum, with no runtime behaviour.
 */
using UnityEngine;

public class LevelSpecification : MonoBehaviour {

	/// <summary>
	/// Offsets step by 500, so each category owns the band from its offset to offset + 499. The
	/// lowest id is 1, so 0 matches no member.
	/// </summary>
	public const int blocks_offset = 1;
	public const int items_offset = 501;
	public const int obstacles_offset = 1001;
	public const int tiles_offset = 1501;
	public const int bonuses_offset = 2001;
	public const int rewards_offset = 2501;
	public const int characters_offset = 3001;
	public const int npcs_offset = 3501;
	public const int quest_items_offset = 4001;
	/// <summary>
	/// Flowers form the last band, starting at 4501; ids of 5001 or more fall outside every
	/// category listed here.
	/// </summary>
	public const int flowers_offset = 4501;

	// Enum with names of Level entities corresponding to their ids
	public enum LevelEntityNames
	{
		
		// BLOCKS
		MagmaOreA = blocks_offset + 0,
		/// <summary>
		/// Blocks come in A/B pairs with consecutive indexes, so MagmaOreB is 1 + 1 = 2 and
		/// PlantInBoxB is 1 + 11 = 12.
		/// </summary>
		MagmaOreB = blocks_offset + 1,
		IceA = blocks_offset + 2,
		IceB = blocks_offset + 3,
		BoxA = blocks_offset + 4,
		BoxB = blocks_offset + 5,
		PotA = blocks_offset + 6,
		PotB = blocks_offset + 7,
		MagicalSubstanceA = blocks_offset + 8,
		MagicalSubstanceB = blocks_offset + 9,
		PlantInBoxA = blocks_offset + 10,
		PlantInBoxB = blocks_offset + 11,

		// ITEMS
		StonePillarA = items_offset + 0,
		/// <summary>
		/// Indexes restart at 0 in each band: StonePillarA is 501 and BridgeB is 501 + 13 = 514.
		/// </summary>
		StonePillarB = items_offset + 1,
		FenceA = items_offset + 2,
		FenceB = items_offset + 3,
		WellA = items_offset + 4,
		WellB = items_offset + 5,
		BarrelWithWaterA = items_offset + 6,
		BarrelWithWaterB = items_offset + 7,
		SpadeAndPitchforkA = items_offset + 8,
		SpadeAndPitchforkB = items_offset + 9,
		SackOfGrainA = items_offset + 10,
		SackOfGrainB = items_offset + 11,
		BridgeA = items_offset + 12,
		BridgeB = items_offset + 13,

		// OBSTACLES
		ObstacleA = obstacles_offset + 0,
		ObstacleB = obstacles_offset + 1,

		// TILES
		GroundLightA = tiles_offset + 0,
		GroundLightB = tiles_offset + 1,
		GroundDarkA = tiles_offset + 2,
		GroundDarkB = tiles_offset + 3,
		GrassHighA = tiles_offset + 4,
		GrassHighB = tiles_offset + 5,
		GrassAverageA = tiles_offset + 6,
		GrassAverageB = tiles_offset + 7,
		GrassLowA = tiles_offset + 8,
		GrassLowB = tiles_offset + 9,
		WaterA = tiles_offset + 10,
		WaterB = tiles_offset + 11,
		WaterfallA = tiles_offset + 12,
		WaterfallB = tiles_offset + 13,
		StonesA = tiles_offset + 14,
		StonesB = tiles_offset + 15,
		TreeA = tiles_offset + 16,
		TreeB = tiles_offset + 17,

		// BONUSES
		PlaygroundBonusA = bonuses_offset + 0,
		PlaygroundBonusB = bonuses_offset + 1,
		PassiveBonusA = bonuses_offset + 2,
		PassiveBonusB = bonuses_offset + 3,
		ActiveBonusA = bonuses_offset + 4,
		ActiveBonusB = bonuses_offset + 5,

		// REWARDS
		RewardA = rewards_offset + 0,

		// CHARACTERS
		Girl = characters_offset + 0,
		Fairy = characters_offset + 1,
		
		// NPCs
		SomeNPC = npcs_offset + 0,
		/// <summary>
		/// A band can hold up to 500 members before reaching the next offset; the NPC band uses
		/// two, 3501 and 3502.
		/// </summary>
		RabbitWithCarrot = npcs_offset + 1,

		// QUEST ITEMS
		ExitDoorA = quest_items_offset + 0,
		ExitDoorB = quest_items_offset + 1,
		MapPieceA = quest_items_offset + 2,
		MapPieceB = quest_items_offset + 3,

		//FLOWERS
		FlowerA = flowers_offset + 0,
		FlowerB = flowers_offset + 1,
		FlowerC = flowers_offset + 2
	}
}
