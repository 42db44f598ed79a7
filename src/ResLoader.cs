using UnityEngine;
using System.Collections;
using System.Reflection;

/// <summary>
/// The game's resource cache. Everything is loaded with Resources.Load from these paths, where N
/// is a number:
///   GetResource(TILE, N)        "_tiles/tile_N"                    0 is the cell highlight
///   GetResource(BLOCK, N)       "_blocks/block_N"
///   GetResource(SKYBOX, N)      "_skyboxes/skybox_N"
///   GetResource(FLOWER, N)      "_flowers/flower_N"
///   GetResource(CHARACTER, N)   "_characters/character_N"
///   GetResource(SOUND, N)       "_sound_objects/sound_object_N"    0 is the object a sound plays on
///   prefab fields               "_prefabs/NAME"                    NAME is the field's name
///   material tables             "_materials/block_N/STATE"         N is the block type (1-14),
///                                                                  STATE is the table's name
///                                                                  without "block_" (main, push_2 ...)
///   single material fields      "_materials/NAME"                  NAME is the field's name
/// GetResource loads an object on its first use and keeps it until UnloadAll.
/// </summary>
public static class ResLoader
{
	public enum ResourceType { TILE, BLOCK, SKYBOX, FLOWER, CHARACTER, SOUND }
	
	// Path of each ResourceType, in the enum's order; the index is appended.
	private static string[] resource_paths = new string[] { "_tiles/tile_", "_blocks/block_", "_skyboxes/skybox_",
		"_flowers/flower_", "_characters/character_", "_sound_objects/sound_object_" };
	
	private static Hashtable resources = new Hashtable();
	
	// Previews shown at the cell of the selected block (box or sphere) or of the selected hero.
	public static GameObject block_for_way;
	public static GameObject sphere_for_way;
	public static GameObject girl_for_way;
	
	// Rockets of the rocket bonus.
	public static GameObject small_rocket_1;
	public static GameObject small_rocket_2;
	
	// Materials by block type; only types up to 14 have them. Filled by LoadBlockMaterials.
	public static Material[] block_from_newborn = new Material[15];
	public static Material[] block_main = new Material[15];
	public static Material[] block_push = new Material[15];
	public static Material[] block_push_2 = new Material[15];
	public static Material[] block_fly = new Material[15];
	public static Material[] block_fly_rotate = new Material[15];
	public static Material[] block_acceleration_l2r = new Material[15];
	public static Material[] block_acceleration_r2l = new Material[15];
	public static Material[] block_deselect = new Material[15];
	
	// Dust layers of blocks 1-8, one set for each dust variant.
	public static Material block_dust_from_newborn;
	public static Material block_dust_push;
	public static Material block_dust_push_2;
	public static Material block_dust_fly;
	public static Material block_dust_fly_rotate;
	public static Material block_dust_acceleration_l2r;
	public static Material block_dust_acceleration_r2l;
	public static Material block_dust_deselect;
	
	public static Material block_dust_2_from_newborn;
	public static Material block_dust_2_push;
	public static Material block_dust_2_push_2;
	public static Material block_dust_2_fly;
	public static Material block_dust_2_fly_rotate;
	public static Material block_dust_2_acceleration_l2r;
	public static Material block_dust_2_acceleration_r2l;
	public static Material block_dust_2_deselect;
	
	public static Material block_dust_3_from_newborn;
	public static Material block_dust_3_push;
	public static Material block_dust_3_push_2;
	public static Material block_dust_3_fly;
	public static Material block_dust_3_fly_rotate;
	public static Material block_dust_3_acceleration_l2r;
	public static Material block_dust_3_acceleration_r2l;
	public static Material block_dust_3_deselect;
	
	// Liquid layers of the bomb (10).
	public static Material bomb_liquid_from_newborn;
	public static Material bomb_liquid_main;
	public static Material bomb_liquid_push;
	public static Material bomb_liquid_push_2;
	public static Material bomb_liquid_fly;
	public static Material bomb_liquid_fly_rotate;
	public static Material bomb_liquid_acceleration_l2r;
	public static Material bomb_liquid_acceleration_r2l;
	public static Material bomb_liquid_deselect;
	
	public static Material bomb_liquid_2_from_newborn;
	public static Material bomb_liquid_2_main;
	public static Material bomb_liquid_2_push;
	public static Material bomb_liquid_2_push_2;
	public static Material bomb_liquid_2_fly;
	public static Material bomb_liquid_2_fly_rotate;
	public static Material bomb_liquid_2_deselect;
	
	// Liquid layers of the chain light (11).
	public static Material chain_light_liquid_from_newborn;
	public static Material chain_light_liquid_main;
	public static Material chain_light_liquid_push;
	public static Material chain_light_liquid_push_2;
	public static Material chain_light_liquid_fly;
	public static Material chain_light_liquid_fly_rotate;
	public static Material chain_light_liquid_acceleration_l2r;
	public static Material chain_light_liquid_acceleration_r2l;
	public static Material chain_light_liquid_deselect;
	
	public static Material chain_light_liquid_2_from_newborn;
	public static Material chain_light_liquid_2_main;
	public static Material chain_light_liquid_2_push;
	public static Material chain_light_liquid_2_push_2;
	public static Material chain_light_liquid_2_fly;
	public static Material chain_light_liquid_2_fly_rotate;
	public static Material chain_light_liquid_2_deselect;
	
	// Liquid layer of the rainbow (14).
	public static Material rainbow_liquid_from_newborn;
	public static Material rainbow_liquid_main;
	public static Material rainbow_liquid_push;
	public static Material rainbow_liquid_push_2;
	public static Material rainbow_liquid_fly;
	public static Material rainbow_liquid_deselect;
	
	// Shadows of the round blocks: rainbow for 14, bomb for 10 and 11.
	public static Material bomb_shadow_from_newborn;
	public static Material bomb_shadow_push;
	public static Material bomb_shadow_push_2;
	public static Material bomb_shadow_fly;
	public static Material bomb_shadow_deselect;
	
	public static Material rainbow_shadow_from_newborn;
	public static Material rainbow_shadow_push;
	public static Material rainbow_shadow_push_2;
	public static Material rainbow_shadow_fly;
	public static Material rainbow_shadow_deselect;
	
	/// <summary>
	/// Returns the prefab of the given kind and number, loading it on first use. Null when no
	/// resource has that path.
	/// </summary>
	public static GameObject GetResource(ResourceType type, int index)
	{
		string path = resource_paths[(int)type] + index;
		
		GameObject obj = (GameObject)resources[path];
		if (obj == null)
		{
			obj = (GameObject)Resources.Load(path);
			resources[path] = obj;
		}
		return obj;
	}
	
	/// <summary>
	/// Loads the level's named prefabs and every single material. Tiles, blocks, sky boxes,
	/// flowers and characters are loaded by GetResource as the level asks for them, and the
	/// materials of a block type by LoadBlockMaterials.
	/// </summary>
	public static void LoadResourses()
	{
		block_for_way = (GameObject)Resources.Load("_prefabs/block_for_way");
		sphere_for_way = (GameObject)Resources.Load("_prefabs/sphere_for_way");
		girl_for_way = (GameObject)Resources.Load("_prefabs/girl_for_way");
		small_rocket_1 = (GameObject)Resources.Load("_prefabs/small_rocket_1");
		small_rocket_2 = (GameObject)Resources.Load("_prefabs/small_rocket_2");
		
		// Each single Material field is loaded from the path of its own name.
		foreach (FieldInfo field in typeof(ResLoader).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.FieldType == typeof(Material))
			{
				field.SetValue(null, (Material)Resources.Load("_materials/" + field.Name));
			}
		}
	}
	
	/// <summary>
	/// Loads the state materials of one block type, once; blocks of the same type share them.
	/// </summary>
	public static void LoadBlockMaterials(int block_type)
	{
		if (block_main[block_type] != null)
			return;
		
		string path = "_materials/block_" + block_type + "/";
		block_from_newborn[block_type] = (Material)Resources.Load(path + "from_newborn");
		block_main[block_type] = (Material)Resources.Load(path + "main");
		block_push[block_type] = (Material)Resources.Load(path + "push");
		block_push_2[block_type] = (Material)Resources.Load(path + "push_2");
		block_fly[block_type] = (Material)Resources.Load(path + "fly");
		block_fly_rotate[block_type] = (Material)Resources.Load(path + "fly_rotate");
		block_acceleration_l2r[block_type] = (Material)Resources.Load(path + "acceleration_l2r");
		block_acceleration_r2l[block_type] = (Material)Resources.Load(path + "acceleration_r2l");
		block_deselect[block_type] = (Material)Resources.Load(path + "deselect");
	}
	
	/// <summary>
	/// Forgets everything loaded, so the next use loads it again.
	/// </summary>
	public static void UnloadAll()
	{
		resources.Clear();
		
		block_for_way = null;
		sphere_for_way = null;
		girl_for_way = null;
		small_rocket_1 = null;
		small_rocket_2 = null;
		
		block_from_newborn = new Material[15];
		block_main = new Material[15];
		block_push = new Material[15];
		block_push_2 = new Material[15];
		block_fly = new Material[15];
		block_fly_rotate = new Material[15];
		block_acceleration_l2r = new Material[15];
		block_acceleration_r2l = new Material[15];
		block_deselect = new Material[15];
		
		foreach (FieldInfo field in typeof(ResLoader).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.FieldType == typeof(Material))
			{
				field.SetValue(null, null);
			}
		}
	}
}
