/*
 * Holds the data for one dialog entry. number and logic_num start at -1.
 */
using UnityEngine;

public class DialogData {
	public int number = -1;
	public int logic_num = -1;
	
	public bool end_dialog_if;
	public bool end_game_dialog;
	
	public BaseObj.POINT position;
	
	bool already_show;
	public bool AlreadyShow{
		get{
			return already_show;
			}
		set{
			already_show = value;
			}
		}
	
	void Start () {
			
		}
	}
