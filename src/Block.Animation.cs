using UnityEngine;

public partial class Block : BaseObj
{
	#region BLOCK_TYPES
	
	public const int BLOCK_TYPE_19_STAY1 = 19; // door locked, opened by key 22
	public const int BLOCK_TYPE_22_KEY = 22;
	public const int BLOCK_TYPE_70_STAY1_RED = 70; // door with the red lock, opened by key 72
	public const int BLOCK_TYPE_72_KEY_RED = 72;
	public const int BLOCK_TYPE_71_STAY1_BLUE = 71; // door with the blue lock, opened by key 73
	public const int BLOCK_TYPE_73_KEY_BLUE = 73;
	public const int BLOCK_TYPE_125_KEY = 125; // gold key
	public const int BLOCK_TYPE_66 = 66; // gems 66-69
	public const int BLOCK_TYPE_69 = 69;
	public const int BLOCK_TYPE_131 = 131; // apples, carrot, chocolate, mail 131-135
	public const int BLOCK_TYPE_135 = 135;
	
	#endregion
	
	
	#region ANIMATION
	
	/// <summary>
	/// Moves next_state into current_state and keeps the look of the current state. Each state's
	/// look (from_newborn, over, press, move, deselect) is spawned when the state is entered and
	/// destroyed as soon as the state changes. The main look is spawned once and lives until the
	/// block is deleted; it is hidden while another look is shown. A state with an animation
	/// advances when its AnimatedTexture reports finished.
	/// </summary>
	private void ChangeState()
	{
		// While the block moves, MOVE is held until the block is nearer to the end of its path than
		// start_deselect_in_move. A value of -1 means the end is not near yet.
		if (this.moving_object != null)
		{
			if (this.distance_to_finish == -1f || this.distance_to_finish > this.start_deselect_in_move)
			{
				this.next_state = BlockAnimStates.MOVE;
			}
		}
		
		// A newborn block is only the mark of a block to come and never gets the main look.
		if (this.current_state != BlockAnimStates.NEWBORN && !this.need_delete)
		{
			CreateBlockMain();
		}
		
		if (this.current_state != BlockAnimStates.FROM_NEWBORN && this.create_block_from_newborn != null)
		{
			Destroy(this.create_block_from_newborn);
		}
		if (this.current_state != BlockAnimStates.MOUSE_OVER && this.create_block_over != null)
		{
			Destroy(this.create_block_over);
		}
		if (this.current_state != BlockAnimStates.SELECT && this.create_block_press != null)
		{
			Destroy(this.create_block_press);
			if (this.create_block_up_effect != null)
			{
				Destroy(this.create_block_up_effect);
			}
		}
		if (this.current_state != BlockAnimStates.DESELECT && this.create_block_deselect != null)
		{
			Destroy(this.create_block_deselect);
		}
		if (this.current_state != BlockAnimStates.MOVE && this.create_block_move != null)
		{
			// While the block still moves, the move look is only hidden. It goes when the move ends.
			if (this.moving_object != null)
			{
				CreateBlockMove(false);
			}
			else
			{
				Destroy(this.create_block_move);
			}
		}
		
		switch (this.current_state)
		{
		case BlockAnimStates.NEWBORN:
			break;
			
		case BlockAnimStates.FROM_NEWBORN:
			if (this.create_block_from_newborn == null && this.block_from_newborn != null)
			{
				this.create_block_from_newborn = CreateLook(this.block_from_newborn, 0f);
				SetMaterialToObject(BlockAnimStates.FROM_NEWBORN);
				SetShadow(BlockAnimStates.FROM_NEWBORN);
			}
			// The appear animation plays to its end. A state asked for meanwhile follows it.
			if (IsLookFinished(this.create_block_from_newborn))
			{
				if (this.next_state == BlockAnimStates.FROM_NEWBORN)
				{
					this.next_state = BlockAnimStates.NONE;
				}
				this.current_state = this.next_state;
			}
			break;
			
		case BlockAnimStates.NONE:
			// Hover first plays the glow pulse of the main look, and the over look takes over when
			// the pulse has run once. Every other request is taken at once.
			if (this.next_state == BlockAnimStates.MOUSE_OVER && this.change_emission_color != null 
				&& this.change_emission_color.mouse_over_reaction && this.change_emission_color.OnePath)
			{
				if (this.change_emission_color.IsEmissionMouseOverEnd())
				{
					this.current_state = this.next_state;
				}
			}
			else
			{
				this.current_state = this.next_state;
			}
			break;
			
		case BlockAnimStates.MOUSE_OVER:
			if (this.create_block_over == null && this.block_over != null)
			{
				this.create_block_over = CreateLook(this.block_over, mouse_over_pos_y_add);
				SetMaterialToObject(BlockAnimStates.MOUSE_OVER);
				SetShadow(BlockAnimStates.MOUSE_OVER);
			}
			this.current_state = this.next_state;
			break;
			
		case BlockAnimStates.SELECT:
			if (this.create_block_press == null && this.block_press != null)
			{
				this.create_block_press = CreateLook(this.block_press, select_pos_y_add);
				SetMaterialToObject(BlockAnimStates.SELECT);
				SetShadow(BlockAnimStates.SELECT);
				Level.sound_control.PlaySound("block_select", this.transform.position, null);
				
				if (this.block_up_effect != null)
				{
					this.create_block_up_effect = (GameObject)Instantiate(this.block_up_effect, this.transform.position, Quaternion.identity);
					this.create_block_up_effect.transform.Rotate(new Vector3(270, 0, 0));
					this.create_block_up_effect.transform.parent = this.transform;
				}
			}
			// Any request other than staying selected or moving first brings the block down
			// (DESELECT).
			if (this.next_state != BlockAnimStates.SELECT && this.next_state != BlockAnimStates.MOVE)
			{
				this.current_state = BlockAnimStates.DESELECT;
			}
			else
			{
				this.current_state = this.next_state;
			}
			break;
			
		case BlockAnimStates.MOVE:
			if (this.block_move != null)
			{
				CreateBlockMove(true);
				// In the middle of a long segment the move look turns to its acceleration materials.
				if (this.change_material != null)
				{
					this.change_material.Acceleration = this.acceleration;
				}
			}
			// Deselect starts while the block is still moving and near the end of its path, or
			// when the move is over.
			if ((this.distance_to_finish >= 0f && this.distance_to_finish < this.start_deselect_in_move) || this.moving_object == null)
			{
				this.next_state = BlockAnimStates.DESELECT;
				this.current_state = this.next_state;
			}
			break;
			
		case BlockAnimStates.DESELECT:
			if (this.create_block_deselect == null && this.block_deselect != null)
			{
				this.create_block_deselect = CreateLook(this.block_deselect, 0f);
				SetMaterialToObject(BlockAnimStates.DESELECT);
				SetShadow(BlockAnimStates.DESELECT);
				this.deselect_effect_start = false;
				
				if (this.is_gift || this.appear_far)
				{
					// The landing of a gift or of a far appearing block comes later. Its look waits
					// hidden and paused until Update shows and plays it on landing, with the sound.
					foreach (FadeController fc in this.create_block_deselect.GetComponentsInChildren<FadeController>())
					{
						fc.play_automatically = false;
					}
					foreach (AnimatedTexture at in this.create_block_deselect.GetComponentsInChildren<AnimatedTexture>())
					{
						at.play_automatically = false;
					}
				}
				else
				{
					Level.sound_control.PlaySound("block_deselect", this.transform.position, null);
				}
			}
			
			bool standing = !this.is_gift && !this.appear_far && !this.falling && this.moving_object == null;
			
			// The deselect effect is spawned once, when the block stands on the board again. The
			// rotation turns the effect to lie flat.
			if (standing && !this.deselect_effect_start)
			{
				this.deselect_effect_start = true;
				if (this.deselect_effect != null)
				{
					GameObject effect = (GameObject)Instantiate(this.deselect_effect, this.transform.position, Quaternion.identity);
					effect.transform.Rotate(new Vector3(270, 0, 0));
				}
			}
			
			if (standing && IsLookFinished(this.create_block_deselect))
			{
				if (this.next_state == BlockAnimStates.DESELECT)
				{
					this.next_state = BlockAnimStates.NONE;
				}
				this.current_state = this.next_state;
			}
			break;
		}
		
		// The ice of a frozen block flashes once each time the cursor comes over the block
		// (OnMouseExit clears was_frozen_over), then goes back to its standard animation. The
		// breaking ice (for_explode, frozen_falling) is left alone.
		if ((this.frozen || this.double_frozen) && !this.for_explode && !this.frozen_falling && this.change_material_in_frozen != null)
		{
			if (this.current_state == BlockAnimStates.MOUSE_OVER && !this.was_frozen_over)
			{
				this.was_frozen_over = true;
				this.change_material_in_frozen.SetOverMaterial();
			}
			else if (this.change_material_in_frozen.IsCurrentAnimFinished())
			{
				this.change_material_in_frozen.SetStandartMaterial();
			}
		}
		
		// The main look and its dust sit under the level's parents for mesh combining, so they are
		// kept at the block's place while it moves or falls.
		if (this.create_block_main != null)
		{
			this.create_block_main.transform.position = this.transform.position;
		}
		if (this.created_dust_for_main != null)
		{
			this.created_dust_for_main.transform.position = this.transform.position;
		}
		
		// The main look shows when the current state has no look of its own, and while a gift or a
		// far appearing block flies in, its landing look still hidden.
		if (this.change_emission_color != null)
		{
			bool main_visible = GetStatePrefab(this.current_state) == null
				|| (this.current_state == BlockAnimStates.DESELECT && (this.is_gift || this.appear_far));
			if (this.change_emission_color.Visible != main_visible)
			{
				this.change_emission_color.Visible = main_visible;
			}
		}
	}
	
	/// <summary>
	/// Spawns the main look once, with its per-type material. It goes under the level's parent for
	/// its block type, where the meshes are combined. Types without one (10, 11, above 13) keep it
	/// under the block. Blocks 1-8 also get the dust of their block_dust_variant (0 is none) under
	/// the dust parent of that variant.
	/// </summary>
	private void CreateBlockMain()
	{
		if (this.create_block_main != null || this.block_main == null)
			return;
		
		this.create_block_main = CreateLook(this.block_main, 0f);
		Transform parent = Level.GetParentBlockTransform(this.block_type);
		if (parent != null)
		{
			this.create_block_main.transform.parent = parent;
		}
		this.change_emission_color = this.create_block_main.GetComponentInChildren<ChangeEmmisionColor>();
		SetMaterialToObject(BlockAnimStates.NONE);
		SetShadow(BlockAnimStates.NONE);
		
		if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8 && this.block_dust_variant > 0 && this.dust_for_main != null)
		{
			this.created_dust_for_main = CreateLook(this.dust_for_main, 0f);
			Transform dust_parent = Level.GetParentBlockDustTransform(this.block_dust_variant);
			if (dust_parent != null)
			{
				this.created_dust_for_main.transform.parent = dust_parent;
			}
		}
	}
	
	// A state's look: spawned from its prefab at the block, raised by _pos_y_add, turned like the
	// block and carried by it.
	private GameObject CreateLook(GameObject _prefab, float _pos_y_add)
	{
		GameObject look = (GameObject)Instantiate(_prefab, new Vector3(this.transform.position.x, this.transform.position.y + _pos_y_add, this.transform.position.z), this.transform.rotation);
		look.transform.parent = this.transform;
		return look;
	}
	
	// A look without an animation, or a state without a look, has nothing to wait for.
	private bool IsLookFinished(GameObject _look)
	{
		if (_look == null)
			return true;
		
		AnimatedTexture at = _look.GetComponentInChildren<AnimatedTexture>();
		return at == null || at.IsFinished();
	}
	
	private GameObject GetStatePrefab(BlockAnimStates state)
	{
		switch (state)
		{
		case BlockAnimStates.FROM_NEWBORN:
			return this.block_from_newborn;
		case BlockAnimStates.MOUSE_OVER:
			return this.block_over;
		case BlockAnimStates.SELECT:
			return this.block_press;
		case BlockAnimStates.MOVE:
			return this.block_move;
		case BlockAnimStates.DESELECT:
			return this.block_deselect;
		}
		return null;
	}
	
	#endregion
}
