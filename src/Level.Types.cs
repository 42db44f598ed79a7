/*
 * Nested types for the partial Level class: an enum of dialog logic states, a private path cell
 * struct, and a private enum of fruit sound kinds.
 */
using UnityEngine;

public partial class Level : BaseObj {

    public enum DilaogLogic {
        NONE = 0,
        START_NEXUS = 1,
        START_FAIRY = 2,
        GO_TO_EXIT = 3,
        FIGHT_WIN = 4,
        FIGHT_LOSE = 5,
        FAIRY_TIPS = 6,
        FAIRY_CHECK_LOGIC = 7
    }

    private struct PATHARRAY
	{
		public int mark;
		public int block;
		public int p_column;
		public int p_row;
	};
	
	private enum SOUND_FOR_FRUITS
	{
		NONE = 0,
		FOOD,
		CHOCOLATE,
		MAIL
	};
}
