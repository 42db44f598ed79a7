// _Game_scene (part 3): the meteorites of the magic and the tutorial's arrows, as the level's
// prefabs hold them.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// A meteorite (MeteoritMove): it comes down from 500 to 600 above its cell in about a second.
	/// The main one of the bomb spell blasts the square where it lands (Level.ExplodeMeteorit); a
	/// lightning bolt of the chain spell breaks its own block; the small ones only fall.
	/// </summary>
	static GameObject Meteorite(string name, bool main, bool destroy_block)
	{
		return Engine.MakePrefab(name, go =>
		{
			GamePrefabs.Quad(go, "meteorite");
			MeteoritMove m = go.AddComponent<MeteoritMove>();
			GamePrefabs.Set(m, "is_main", main);
			GamePrefabs.Set(m, "destroy_block", destroy_block);
			GamePrefabs.Set(m, "speed_min", 500f);
			GamePrefabs.Set(m, "speed_max", 700f);
			GamePrefabs.Set(m, "destroy_time", 1f);
			// The bomb spell's main meteorite brings a shower of rain when it lands, unless one is
			// falling already (StartEmitter).
			if (main)
				GamePrefabs.Set(m, "rain_effect", Engine.MakePrefab("rain", rain =>
				{
					GameObject drops = GamePrefabs.Quad(rain, "drops");
					drops.AddComponent<ParticleEmitter>().emit = false;
					drops.AddComponent<ParticleAnimator>();
					StartEmitter start = drops.AddComponent<StartEmitter>();
					GamePrefabs.Set(start, "is_rain", true);
					GamePrefabs.Set(start, "destroy_parent", true);
					GamePrefabs.Set(start, "start_emit_time", 0.5f);
					GamePrefabs.Set(start, "finish_emit_time", 5f);
					GamePrefabs.Set(start, "destroy_parent_time", 8f);
				}));
		});
	}

	/// <summary>
	/// The tutorial's arrow: a looping clip that fades in when it is placed (its FadeObject runs
	/// from maximum 0 to minimum 1); Tutorial.ClearArrows turns the fade round and removes it.
	/// </summary>
	static GameObject Arrow(string name)
	{
		return Engine.MakePrefab(name, go =>
		{
			AnimatedTexture at = GamePrefabs.Clip(go, "arrow", true);
			FadeObject fade = at.gameObject.AddComponent<FadeObject>();
			fade.maximum = 0f;
			fade.minimum = 1f;
			fade.speed = 2f;
			fade.flipflop = false;
		});
	}
}
