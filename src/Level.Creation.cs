/*
 * Builds a level's scene objects from the integer codes in its map arrays: decorative flowers,
 * blocks in three stacked layers, and characters. It also runs the computer opponent's
 * block-moving turn. InitBlocks recreates the grouping GameObjects, then visits every cell and
 * calls CreateBlock once for each layer map, then merges meshes under the chest and fence parents
 * and finally calls CreateBlocksMap. CreateBlock turns a code into a prefab instance, parents it,
 * marks pathfinding_map and pathfinding_map_for_hero, and registers its Block script in that
 * layer's array. AILogic depends on flags set by InitCharacters, and it uses FindMovingBlock to
 * wait until blocks stop moving before the next computer move.
 */
using UnityEngine;
using System;

public partial class Level : BaseObj {
	void CreateFlower(float flower_pos_x, float flower_pos_y, int flower_type){
		// Map y becomes world z, and every flower is placed at height 10.
		Vector3 pos = new Vector3(flower_pos_x,10,flower_pos_y);
		// These codes are bonuses, not decorations. They are converted with
		// ConvertFlowerBonusToBlock, and the method returns before any flower prefab is
		// instantiated.
		if ((flower_type>=95 && flower_type<=101) || (flower_type>=167 && flower_type<=171) || flower_type==226 || (flower_type>=243 && flower_type<=258)){
			int column=CalcColumn(flower_pos_x);
			int row=CalcRow(flower_pos_y);
			// CreateBlock compares the cell of every code 18 block with this stored position and
			// uses resource 127 for the block found there.
			if (flower_type==226){
				level_have_secret_door=true;
				secret_door_pos.column=column;
				secret_door_pos.row=row;
			}
			// The bonus is hidden in the highest layer that has a block. For example, with blocks
			// only in layers 1 and 2, block2 receives it. If layer 1 is empty, a visible bonus
			// block is created in layer 1 even when higher layers are occupied.
			Block block1 = FindBlock(column,row,1);
			Block block2 = FindBlock(column,row,2);
			Block block3 = FindBlock(column,row,3);
			if (block1!=null){
				if (block3!=null){
					block3.hidden_bonus_type = ConvertFlowerBonusToBlock(flower_type);
				}else if (block2!=null){
					block2.hidden_bonus_type = ConvertFlowerBonusToBlock(flower_type);
				}else{
					block1.hidden_bonus_type = ConvertFlowerBonusToBlock(flower_type);
				}
			}else{
				CreateBonusFromBlock(column,row,ConvertFlowerBonusToBlock(flower_type));
			}
			return;
		}
		GameObject obj;
        // Most groups of eight consecutive codes share one prefab, and the offset inside the group
        // later becomes the animation fps. Codes 40..185 map one-to-one onto resources 12..157 (40
        // gives 12, 185 gives 157). Codes that reach the final else, such as 0, 1 and codes above
        // 258, get resource 1.
        if (flower_type >= 2 && flower_type <= 9)
        {
            obj = (GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER, 2), pos, Quaternion.identity);
        }else if (flower_type>=10 && flower_type<=17){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,3),pos,Quaternion.identity);
		}else if (flower_type>=18 && flower_type<=25){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,4),pos,Quaternion.identity);
		}else if (flower_type==26){
            obj = (GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,5),pos,Quaternion.identity);
		}else if (flower_type==27){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,6),pos,Quaternion.identity);
		}else if (flower_type>=28 && flower_type <=31){
			// Four codes map to four resources: 28 gives 7 and 31 gives 10.
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,7+flower_type-28),pos,Quaternion.identity);
		}else if (flower_type>=32 && flower_type<=39){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,11),pos,Quaternion.identity);
		}else if (flower_type >=40 && flower_type <=185){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,12+flower_type-40),pos,Quaternion.identity);
		}else if (flower_type>=186 && flower_type<=193){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,158),pos,Quaternion.identity);
		}else if (flower_type>=194 && flower_type<=201){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,159),pos,Quaternion.identity);
		}else if (flower_type>=202 && flower_type<=209){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,160),pos,Quaternion.identity);
		}else if (flower_type>=210 && flower_type<=217){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,161),pos,Quaternion.identity);
		}else if (flower_type>=218 && flower_type<=225){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,162),pos,Quaternion.identity);
		}else if (flower_type>=227 && flower_type<=234){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,163),pos,Quaternion.identity);
		}else if (flower_type>=235 && flower_type<=242){
			obj=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,164),pos,Quaternion.identity);
		}else{
            obj = (GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.FLOWER,1),pos,Quaternion.identity);
		}
		// Unity's object truth test is false for a null or destroyed object, so the setup below is
		// skipped when instantiation produced nothing usable.
		if (obj){
			FlowerScript flower_script=(FlowerScript)obj.GetComponent(typeof(FlowerScript));
			if (flower_script){
				flower_script.flower_type=flower_type;
			}
			// These codes get a 270 degree turn about x, the same turn applied to many blocks in
			// CreateBlock.
			if ((flower_type>=2 && flower_type<=63)||(flower_type>=186 && flower_type<=225)||(flower_type>=227 && flower_type<=242)){
				obj.transform.Rotate(270,0,0);
			}
			// Codes 64..94, except 87, get an extra tilt about x and a 45 degree turn about y.
			if (flower_type>63 && flower_type < 95 && flower_type!=87){
				obj.transform.Rotate(270+46.65f,45,0);
			}
			// The fps is the code's offset inside its group of eight, so it runs from 0 to 7. For
			// example, code 5 gives fps 3.
			if (flower_type>=2 && flower_type<=9){
				AnimatedTextureBrush brush = (AnimatedTextureBrush)obj.GetComponent(typeof(AnimatedTextureBrush));
				if (brush!=null){
					brush.fps=flower_type-2;
				}
			}
			if (flower_type>=10 && flower_type<=17){
				AnimatedTextureBrush brush = (AnimatedTextureBrush)obj.GetComponent(typeof(AnimatedTextureBrush));
				if (brush!=null){
					brush.fps=flower_type-10;
				}
			}
			if (flower_type>=18 && flower_type<=25){
				// UV brushes get SetStartParam after their fps is changed; the texture brushes in
				// other groups do not.
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-18;
					brush.SetStartParam();
				}
			}
			if (flower_type>=32 && flower_type<=39){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-32;
					brush.SetStartParam();
				}
			}
			if (flower_type>=186 && flower_type<=193){
				AnimatedTextureBrush brush = (AnimatedTextureBrush)obj.GetComponent(typeof(AnimatedTextureBrush));
				if (brush!=null){
					brush.fps=flower_type-186;
				}
			}
			if (flower_type>=194 && flower_type<=201){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-194;
					brush.SetStartParam();
				}
			}
			if (flower_type>=202 && flower_type<=209){
				AnimatedTextureBrush brush = (AnimatedTextureBrush)obj.GetComponent(typeof(AnimatedTextureBrush));
				if (brush!=null){
					brush.fps=flower_type-202;
				}
			}
			if (flower_type>=210 && flower_type<=217){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-210;
					brush.SetStartParam();
				}
			}
			if (flower_type>=218 && flower_type<=225){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-218;
					brush.SetStartParam();
				}
			}
			if (flower_type>=227 && flower_type<=234){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-227;
					brush.SetStartParam();
				}
			}
			if (flower_type>=235 && flower_type<=242){
				AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
				if (brush!=null){
					brush.fps=flower_type-235;
					brush.SetStartParam();
				}
			}
			
			// This set is exactly the codes given an AnimatedUVBrush above. Those flowers become
			// children of flowers_parent, and every other flower object is kept in flowers_list
			// instead.
			if ( (flower_type>=18 && flower_type<=25) ||
				(flower_type>=32 && flower_type<=39) ||
				(flower_type>=194 && flower_type<=201) ||
				(flower_type>=210 && flower_type<=225) ||
				(flower_type>=227 && flower_type<=242)){
				obj.transform.parent=flowers_parent.transform;
			}else{
				flowers_list.Add(obj);
			}
		}
	}
	/// <summary>
	/// Maps bonus flower codes to block codes. Unlisted codes give 0, which CreateBlock skips.
	/// Codes 243..257 map linearly onto 144..158, which CreateBlock treats as artefact codes; for
	/// example, 250 gives 151. Code 258 is handled by the switch and gives 125.
	/// </summary>
	int ConvertFlowerBonusToBlock(int _flower_type){
		int _type=0;
		switch (_flower_type){
			case 95: _type=63; break;
			case 96: _type=64; break;
			case 97: _type=65; break;
			case 98: _type=66; break;
			case 99: _type=67; break;
			case 100: _type=68; break;
			case 101: _type=69; break;
			case 167: _type=131; break;
			case 168: _type=132; break;
			case 169: _type=133; break;
			case 170: _type=134; break;
			case 171: _type=135; break;
			case 226: _type=18; break;
			case 258: _type=125; break;
		}
		if (_flower_type>=243 && _flower_type<=257){
			_type=144+(_flower_type-243);
		}
		return _type;
	}
	/// <summary>
	/// Creates one parent GameObject per block type on first request, stored at index type-1 and
	/// named BlockParent_ plus the type. It returns null before InitBlocks has allocated the array,
	/// for types above 13, and for types 10 and 11.
	/// </summary>
	public static Transform GetParentBlockTransform(int _type){
		if (block_parents==null){
			return null;
		}
		if (_type>block_parents.Length || _type==10 || _type==11){
			return null;
		}else{
			if (block_parents[_type-1]==null){
				string parent_name="BlockParent_"+_type;
				block_parents[_type-1]=new GameObject(parent_name);
			}
			return block_parents[_type-1].transform;
		}
	}
	/// <summary>
	/// Dust parents are all created up front in InitBlocks, so this only looks one up; types 1..3
	/// reach an entry.
	/// </summary>
	public static Transform GetParentBlockDustTransform(int _type){
		if (dust_parents==null){
			return null;
		}
		if (_type>dust_parents.Length){
			return null;
		}else{
			return dust_parents[_type-1].transform;
		}
	}
	void InitBlocks(){
        // Reset here because CreateBlock sets it again from any fruit, chocolate or mail block met
        // during the fill.
        current_sound_for_fruits = SOUND_FOR_FRUITS.NONE;
        // The previous level's fence and chest groups are destroyed before new ones are made, so
        // their merged meshes do not stay in the scene.
        if (fences_parent!=null){
			Destroy(fences_parent);
		}
		fences_parent=new GameObject("FencesParent");
		if (chest_parents!=null){
			foreach (GameObject obj in chest_parents){
				if (obj!=null){
					Destroy(obj);
				}
			}
		}
		chest_parents=new GameObject[15];
		block_parents=new GameObject[13];
		dust_parents=new GameObject[3];
		// Creates DustParent_1 to DustParent_3, matching the type-1 indexing used by
		// GetParentBlockDustTransform.
		for (int  i=0;i!=dust_parents.Length;i++){
			string parent_name="DustParent_"+(i+1);
			dust_parents[i]=new GameObject(parent_name);
		}
		// The flag is true only during this fill. CreateBlock reads it to set appear_far on layer
		// 1 blocks with codes 1..14 that have nothing above them.
		start_block_init=true;
		for (int row=0;row!=level_size_y;row++){
			for (int col=0;col!=level_size_x;col++){
				CreateBlock(col,row,blocks_map[col,row],false,1);
				CreateBlock(col,row,second_blocks_map[col,row],false,2);
				CreateBlock(col,row,third_blocks_map[col,row],false,3);
			}
		}
		start_block_init=false;
		// Merging must come after the loop so that every chest block is already parented. Only
		// chest indices actually used by the level have parents here.
		foreach (GameObject obj in chest_parents){
			if (obj!=null){
				CombineChildrenForBlock srr=obj.AddComponent<CombineChildrenForBlock>();
				srr.Combine();
			}
		}
		// Fence blocks never receive a Block registration, so this merged object is their only
		// grouping.
		CombineChildrenEx crr=fences_parent.AddComponent<CombineChildrenEx>();
		crr.Combine(true);
		CreateBlocksMap();
	}
	/// <summary>
	/// Returns the Block script, or null when the code is a character, zero, a fence, lacks a Block
	/// component, or the cell's background is 0. Newborn blocks go to newborn_box and lose their
	/// collider; they skip SetPoint, the layer arrays and the pathfinding maps.
	/// </summary>
	Block CreateBlock(int column,int row,int type,bool newborn,int layer){
		if (IsCharacter(type)){
			return null;
		}
		if (background_map[column,row]!=0 && type!=0){
			GameObject block;
			// Plain codes 1..14 and the frozen variants 35..52 all use resource 1. Their kind is
			// restored from the code further down.
			if (type>=1 && type<=14 ||
				type>=35 && type<=43 || 
				type>=44 && type<=52){
				block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,1),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
			}else if (type <51){
				if (type==18 && secret_door_pos.column==column && secret_door_pos.row==row){
					block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,127),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
				}else{
					block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,type),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
				}
			}else if (type>=144 && type<=158){
				// artefact_index runs 0..14. When that artefact is set, the code becomes 18 from
				// here on, so the later assignment of block_type 144 does not apply; otherwise
				// resource 126 is used and the code stays.
				int artefact_index=type-144;
				if(artefacts[artefact_index]){
					type=18;
					dont_show_start_and_finish_dialogs=true;
					block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,type),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
				}else{
					block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,126),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
				}
			}else{
				// Remaining codes are shifted down by 18. For example, code 74 loads resource 56.
				block=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.BLOCK,type-18),new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
			}
			// Fence codes block the cell in both pathfinding maps and are grouped under
			// fences_parent. They return null, so they never enter blocks_array.
			if ((type>=74 && type<=81) ||
				(type>=136 && type<=143) ||
				(type>=102 && type<=104)){
				pathfinding_map[column,row]=1;
				pathfinding_map_for_hero[column,row]=1;
				block.transform.parent=fences_parent.transform;
				return null;
			}
			// Chest codes are sorted into fifteen chest parents for mesh merging. Codes 27 and 29
			// share index 1, and codes 28 and 30 share index 2.
			if (type==15){
				block.transform.parent=GetChestTransform(0);
			}
			if (type==27 || type==29){
				block.transform.parent=GetChestTransform(1);
			}
			if (type==28 || type==30){
				block.transform.parent=GetChestTransform(2);
			}
			if (type==33){
				block.transform.parent=GetChestTransform(3);
			}
			if (type==34){
				block.transform.parent=GetChestTransform(4);
			}
			if (type==57){
				block.transform.parent=GetChestTransform(5);
			}
			if (type==58){
				block.transform.parent=GetChestTransform(6);
			}
			if (type==86){
				block.transform.parent=GetChestTransform(7);
			}
			if (type==87){
				block.transform.parent=GetChestTransform(8);
			}
			if (type==90){
				block.transform.parent=GetChestTransform(9);
			}
			if (type==91){
				block.transform.parent=GetChestTransform(10);
			}
			if (type==92){
				block.transform.parent=GetChestTransform(11);
			}
			if (type==93){
				block.transform.parent=GetChestTransform(12);
			}
			if (type==127){
				block.transform.parent=GetChestTransform(13);
			}
			if (type==128){
				block.transform.parent=GetChestTransform(14);
			}
			// When several fruit codes appear, the block created last decides the sound.
			if (type>=131 && type<=133){
				current_sound_for_fruits=SOUND_FOR_FRUITS.FOOD;
			}
			if (type==134){
				current_sound_for_fruits=SOUND_FOR_FRUITS.CHOCOLATE;
			}
			if (type==135){
				current_sound_for_fruits=SOUND_FOR_FRUITS.MAIL;
			}
			Block block_script=(Block)block.GetComponent(typeof(Block));
			if (block_script==null){
				return null;
			}
			// object_type keeps the map code, while block_type comes from the prefab unless
			// overridden below.
			block_script.object_type=type;
			// Blocks whose prefab block_type is 16 are jittered by up to 0.1 in x and z.
			if (block_script.block_type==16){
				block.transform.position=new Vector3(block.transform.position.x+UnityEngine.Random.Range(-0.1f,0.1f),block.transform.position.y,block.transform.position.z+UnityEngine.Random.Range(-0.1f,0.1f));
			}
			if (type>=144 && type<=158){
				block_script.block_type=144;
			}
			if (type>=1 && type<=14){
				block_script.block_type=type;
			}
			if (type==20){
				block_script.block_type=20;
			}
			// Frozen codes fold back to base kinds. For example, 38 becomes block_type 4, and
			// 44..52 become 1..9 with double_frozen also set.
			if (type>=35 && type<=43){
				block_script.block_type=type-35+1;
				block_script.frozen=true;
			}
			if (type>=44 && type<=52){
				block_script.block_type=type-44+1;
				block_script.frozen=true;
				block_script.double_frozen=true;
			}
            // A door also blocks the cell one column left and one row up in both pathfinding maps.
            if (IsDoorBlock(block_script.block_type))
            {
                pathfinding_map[column - 1, row - 1] = 1;
                pathfinding_map_for_hero[column - 1, row - 1] = 1;
                //это нужно чтобы в этих клетках не спавнились герои
                nospawn_map[column - 1, row] = 1;
                nospawn_map[column, row - 1] = 1;
            }
			// These code ranges get the 270 degree turn about x, and block_type 23 gets it
			// separately below.
			if ( (type<=14) || 
			     (type>24 && type <27)  || 
			     (type>34 && type <57) ||
			     (type>58 && type <61) ||
			     type==16
			   ){
				block.transform.Rotate(270,0,0);
			}
			if (block_script.block_type==23){
				block.transform.Rotate(270,0,0);
			}
			if (newborn){
				newborn_box.Add(block);
				block_script.newborn=true;
				Destroy(block.collider);
			}else{
				BaseObj.POINT p;
				p.column=column;
				p.row=row;
				block_script.SetPoint(p);
				switch (layer){
				case 1:	
					// A layer 1 block with something in layer 2 above it is moved to Unity layer
					// 2.
					if (second_blocks_map[column,row]!=0){
						block.layer=2;
					}else{
						if (start_block_init && type>=1 && type<=14){
							block_script.appear_far=true;
						}
					}
					blocks_array.Add(block_script);
					// pathfinding_map always marks a layer 1 block as blocked, while the hero's
					// map may leave it passable.
					pathfinding_map[column,row]=1;
					if (BlockTransparentForHero(block_script.block_type)){
						pathfinding_map_for_hero[column,row]=0;
					}else{
						pathfinding_map_for_hero[column,row]=1;
					}
					// Key doors (types 19, 70 and 71) each get their own lock prefab and go to
					// lock_for_key_array. Type 21 goes to lock_for_map_array and type 20 to
					// lock_for_gems_array. Every lock is turned like the blocks and stored in
					// lock_for_door.
					if (block_script.block_type==19){
						GameObject lock_backet=(GameObject)Instantiate(lock_for_door,new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
						lock_backet.transform.Rotate(270,0,0);
						block_script.lock_for_door=lock_backet;
						lock_for_key_array.Add(block_script);
					}
					if (block_script.block_type==70){
						GameObject lock_backet=(GameObject)Instantiate(lock_for_door_2,new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
						lock_backet.transform.Rotate(270,0,0);
						block_script.lock_for_door=lock_backet;
						lock_for_key_array.Add(block_script);
					}
					if (block_script.block_type==71){
						GameObject lock_backet=(GameObject)Instantiate(lock_for_door_3,new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
						lock_backet.transform.Rotate(270,0,0);
						block_script.lock_for_door=lock_backet;
						lock_for_key_array.Add(block_script);
					}
					if (block_script.block_type==21){
						GameObject lock_backet=(GameObject)Instantiate(lock_for_door,new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
						lock_backet.transform.Rotate(270,0,0);
						block_script.lock_for_door=lock_backet;
						lock_for_map_array.Add(block_script);
					}
					if (block_script.block_type==20){
						GameObject lock_backet=(GameObject)Instantiate(lock_for_door,new Vector3(CalcPosX(column),0,CalcPosY(row)),Quaternion.identity);
						lock_backet.transform.Rotate(270,0,0);
						block_script.lock_for_door=lock_backet;
						lock_for_gems_array.Add(block_script);
					}
					break;
				case 2:
					// Layers 2 and 3 are raised to heights 25 and 50 and are never written to the
					// pathfinding maps.
					block.layer=2;
					block.transform.position=new Vector3(block.transform.position.x,25,block.transform.position.z);
					second_blocks_array.Add(block_script);
					break;
				case 3:
					block.layer=2;
					block.transform.position=new Vector3(block.transform.position.x,50,block.transform.position.z);
					third_blocks_array.Add(block_script);
					break;
				}
			}
			return block_script;
		}
		return null;
	}
	/// <summary>
	/// Creates ChestParent_1 to ChestParent_15 on first use and returns null for an index outside
	/// 0..14. It reads chest_parents, which InitBlocks allocates.
	/// </summary>
	Transform GetChestTransform(int _type){
		if (_type>=0 && _type<15){
			if (chest_parents[_type]==null){
				string parent_name="ChestParent_"+(_type+1);
				chest_parents[_type]=new GameObject(parent_name);
			}
			return chest_parents[_type].transform;
		}else{
			return null;
		}
	}
	/// <summary>
	/// Creates a permanent layer 1 block at the cell. Code 18, which flower code 226 converts to,
	/// also starts ShowMessageIfAllFound(3) as a coroutine.
	/// </summary>
	public void CreateBonusFromBlock(int _column,int _row,int _type){
		CreateBlock(_column,_row,_type,false,1);
		if (_type==18){
			StartCoroutine(ShowMessageIfAllFound(3));
		}
	}
	/// <summary>
	/// Character codes 247..255 are read from blocks_map, and the prefab index is the code minus
	/// 248; for example, 250 loads index 2 and 248 loads index 0. Code 247 is rewritten to 250 in
	/// the map and marked as the nexus spawn, which leaves its cell open in both pathfinding maps.
	/// A spawned object with no Character component becomes the hero, and only the hero's map marks
	/// its cell.
	/// </summary>
	void InitCharacters(){
		check_dialog_if_exist=false;
		Character.add_time_for_block=0;
		ai_can_move_block=false;
		ai_mode=1;
		for (int row=0;row!=level_size_y;row++){
			for (int col=0;col!=level_size_x;col++){
				GameObject character=null;
				if (blocks_map[col,row]>=247 && blocks_map[col,row]<=255){
					bool is_nexus_pre_spawn=false;
					if (blocks_map[col,row]==247){
						blocks_map[col,row]=250;
						is_nexus_pre_spawn=true;
					}
					character=(GameObject)Instantiate(ResLoader.GetResource(ResLoader.ResourceType.CHARACTER,blocks_map[col,row]-248),new Vector3(CalcPosX(col),0,CalcPosY(row)),Quaternion.identity);
					if (!is_nexus_pre_spawn){
						pathfinding_map[col,row]=1;
						pathfinding_map_for_hero[col,row]=1;
					}
					Character character_script=(Character)character.GetComponent(typeof(Character));
					if (character_script!=null){
						if (blocks_map[col,row]==247 || blocks_map[col,row]==250){
							check_dialog_if_exist=true;
							check_dialog_character=character_script;
						}
						character_script.character_type=blocks_map[col,row];
						character_script.column=col;
						character_script.row=row;
						if (is_nexus_pre_spawn){
							character_script.is_nexus_spawn=true;
							nexus_spawn=character;
						}else{
							static_characters.Add(character);
							// Any static 250 forces ai_mode 2. Codes 252 and 248 only switch mode
							// 1 on while nothing has enabled movement yet, so a 250 wins whatever
							// order the cells are scanned in.
							if (blocks_map[col,row]==250){
								ai_can_move_block=true;
								ai_mode=2;
							}
							if (ai_can_move_block==false){
								if (blocks_map[col,row]==252 || blocks_map[col,row]==248){
									ai_can_move_block=true;
									ai_mode=1;
								}
							}
						}
					}else{
						hero=character;
						hero.transform.Rotate(270, 0, 0);
						hero_script=(Hero)character.GetComponent(typeof(Hero));
						hero_script.column=col;
						hero_script.row=row;
						pathfinding_map_for_hero[col,row]=1;
					}
				}
			}
		}
		// Mode 2 needs hero_script, so a hero must have been found in the scan.
		if (ai_mode==2){
			hero_script.CreateLifeIndicator();
		}
	}
	/// <summary>
	/// Handles the computer opponent in order: damage the hero, wait for the previous move to
	/// settle, then count down and make the next move. A hit removes 5 life through TakePartOfLife.
	/// When life reaches 0 or less, the nexus character's first dialog is marked as the end-game
	/// dialog and started.
	/// </summary>
	void AILogic(){
		if (ai_can_move_block==false){
			return;
		}
		if (ai_take_hero_life==true){
			ai_take_hero_life=false;
			hero_script.TakePartOfLife(5);
			if (hero_script.curr_life<=0){
				Character lost_hero_character=FindCharacter(CHARACTER_NEXUS);
				if (lost_hero_character!=null){
					speak_character_positions=lost_hero_character.GetPoint();
					DialogData lost_hero_dialog=FindFirstDialog(speak_character_positions);
					if (lost_hero_dialog!=null){
						lost_hero_dialog.end_game_dialog=true;
						StartDialog();
					}
				}
			}
		}
		// Set right after a computer move and cleared on the first call that finds no block
		// moving. Returning here keeps at least one call between a move finishing and the next
		// turn starting.
		if (wait_ai_moving_object==true){
			if (FindMovingBlock()==false){
				wait_ai_moving_object=false;
			}
			return;
		}
		// Mouse input is disabled whenever it is the computer's turn.
		disable_mouse_reaction=ai_next_turn;
		if (ai_next_turn==false){
			return;
		}
		if (FindMovingBlock()==false){
			wait_while_moving_object=false;
		}
		if (wait_while_moving_object==false){
			// The sleep timer only runs once blocks have settled. For example, ai_sleep_time 1.0
			// with game_delta_time 0.02 gives 50 calls before the move.
			ai_curr_sleep_time-=game_delta_time;
			if (ai_curr_sleep_time<=0){
				ai_curr_sleep_time=ai_sleep_time;
				ComputerMoveBlock();
				disable_mouse_reaction=false;
				ai_next_turn=false;
				wait_while_moving_object=true;
				wait_ai_moving_object=true;
			}
		}
	}
	/// <summary>
	/// Only layer 1 blocks in blocks_array are scanned. A block counts as moving while it has a
	/// moving_object, is marked for_explode, or has NeedDelete set.
	/// </summary>
	bool FindMovingBlock(){
		for (int i=0;i!=blocks_array.Count;i++){
			Block block=blocks_array[i];
			if (block.moving_object!=null || block.for_explode==true || block.NeedDelete){
				return true;
			}
		}
		return false;
	}
}
