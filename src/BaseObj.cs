/*
 * Shared base for grid objects. It holds integer type codes for blocks, items, doors and
 * characters, predicates that sort those codes into groups, the object's grid cell, and conversion
 * between cell indices and world positions. The predicates take a type code as an argument and do
 * not read instance state, so any code can be checked from any instance. Cell-to-world and
 * world-to-cell conversion both read the static level_size_x and level_size_y, so the two
 * directions agree only while those sizes stay the same. Delayed sound playback is offered as
 * static coroutines that a MonoBehaviour has to start.
 */
using UnityEngine;
using System.Collections;

public class BaseObj : MonoBehaviourEx {

    public const int BLOCK_1 = 1;
    public const int BLOCK_8 = 8;
    public const int BLOCK_9 = 9;
    public const int BOMB = 10;
    public const int CHAIN_LIGHT = 11;
    public const int ROCKET = 12;
    public const int DYNAMITE = 13;
    public const int RAINBOW = 14;
    public const int STONE = 15;
    public const int CHEST = 16;
    public const int METAL_BLOCK = 17;
    public const int DOOR = 18;
    public const int DOOR_CLOSED_WITH_KEY_1 = 19;
    public const int DOOR_CLOSED_WITH_KEY_2 = 70;
    public const int DOOR_CLOSED_WITH_KEY_3 = 71;
    public const int DOOR_CLOSED_WITH_GEMS = 20;
    public const int DOOR_CLOSED_WITH_MAP = 21;
    public const int ITEM_KEY_1 = 22;
    public const int ITEM_KEY_2 = 72;
    public const int ITEM_KEY_3 = 73;
    public const int ITEM_KEY_GOLD = 125;
    public const int ITEM_MAP = 23;
    /// <summary>
    /// Declared in terms of BLOCK_FROZEN_9 so the frozen range stays nine codes wide: 43 - 8 gives
    /// 35, covering 35 through 43, and the double-frozen range 44 through 52 follows directly after
    /// it.
    /// </summary>
    public const int BLOCK_FROZEN_1 = BLOCK_FROZEN_9 - 8;
    public const int BLOCK_FROZEN_9 = 43;
    public const int BLOCK_DOUBLE_FROZEN_1 = 44;
    public const int BLOCK_DOUBLE_FROZEN_9 = 52;
    public const int ITEM_COIN = 63;
    public const int ITEM_JEVEL = 66;
    public const int HOLE = 126;
    public const int ITEM_FRUITS = 131;
    public const int ARTEFACT = 144;

    /// <summary>
    /// Character codes 247 through 255 form one contiguous range, which IsCharacter tests by its
    /// bounds; CHARACTER_FAIRY at 999 lies outside it, so IsCharacter returns false for it.
    /// </summary>
    public const int CHARACTER_NEXUS_SPAWN = 247;
    public const int CHARACTER_SCARECROW = 248;
    public const int CHARACTER_HARE_POSTMAN = 249;
    public const int CHARACTER_NEXUS = 250;
    public const int CHARACTER_HARE = 251;
    public const int CHARACTER_GOBLIN_MAG = 252;
    public const int CHARACTER_WOOD = 253;
    public const int CHARACTER_GOBLIN = 254;
    public const int CHARACTER_HERO = 255;
    public const int CHARACTER_FAIRY = 999;


    //ID-магии
    public enum MAGIC
    {
        M_NONE = 0,             //нет магии
        M_LIGHTNING_BOLT,       //молния
        M_BOMB,                 //бомба
        M_EARTHQUAKE,           //землетрясение
        M_CREATE_BACK_TILE,     //создание блока
        M_TELEPORT_HERO,        //телепорт
        M_IMPULS,               //удар
        M_CLONE,                //клонирование
        M_GIFT,                 //подарок

    }

    /// <summary>
    /// Cell coordinate pair; being a struct it is copied on assignment and return, so changing a
    /// POINT from GetPoint leaves the object's own column and row untouched.
    /// </summary>
    public struct POINT
    {
        public POINT(int _column, int _row)
        {
            column = _column;
            row = _row;
        }

        public int column;
        public int row;
    }


    public const float back_tiles_pos_y = 0f;
    public const float flowers_pos_y    = 0f;

    public const float first_level_block_pos_y = 0f;
    public const float second_level_block_pos_y = 25f;
    public const float third_level_block_pos_y = 50f;


    /// <summary>
    /// Grid cell of this object, read and written through GetPoint, SetPoint and CompareWithPoint;
    /// the Inspector does not expose it for editing.
    /// </summary>
    [HideInInspector] public int column;
    [HideInInspector] public int row;

    /// <summary>
    /// Static and shared by every instance, so changing either size shifts the world position
    /// computed for every cell afterwards.
    /// </summary>
    public static int level_size_x = 10; //размер уровня по горизонтали
    public static int level_size_y = 10;//размер уровня по вертикали

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// получение vector3 пол индексам колонки и строки
    /// </summary>
    public Vector3 ConvertPointToVector(POINT _point)
    {
        return ConvertPointToVector(_point.column, _point.row);
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// получение vector3 пол индексам колонки и строки
    /// </summary>
    public Vector3 ConvertPointToVector(int _column, int _row)
    {
        // The row maps onto world z, not y, and height is fixed at 0, so the grid lies flat in the
        // x-z plane.
        return new Vector3(CalcPosX(_column), 0f, CalcPosY(_row));
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// можно ли выделить этот блок (можно ли на него сходить)
    /// </summary>
    public bool CanSelect(int type)
    {
        // Only doors, the artefact, metal blocks, chests, stones and the six pickup items are
        // unselectable; every other code, unknown ones included, returns true.
        if ((IsDoorBlock(type)) ||
            (type == ARTEFACT) ||
            (type == METAL_BLOCK) ||
            (type == CHEST) ||
            (type == STONE) ||

            (type == ITEM_KEY_1) ||
            (type == ITEM_KEY_2) ||
            (type == ITEM_KEY_3) ||
            (type == ITEM_MAP) ||
            (type == ITEM_COIN) ||
            (type == ITEM_JEVEL))
            return false;

        return true;
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// содержит ли этот блок поуквал. предметы и заролняется ли
    /// </summary>
    public bool BlockTransparentForHero(int type)
    {
        // Returns true for exactly the same six pickup codes as BlockCanTake; ITEM_KEY_GOLD and
        // ITEM_FRUITS are not among them.
        switch (type)
        {
            case ITEM_KEY_1:
            case ITEM_KEY_2:
            case ITEM_KEY_3:
            case ITEM_MAP:
            case ITEM_COIN:
            case ITEM_JEVEL:
                return true;
        }
        return false;
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Вычисление угла вектора их данных позиций отностиельно оси z
    /// </summary>
    public static float DirectionAngle(Vector3 _pos_source, Vector3 _pos_target)
    {
        // Direction from source to target, normalized so only the heading matters for the angle
        // tests below.
        _pos_target -= _pos_source;
        _pos_target.Normalize();

        // The two reference axes are the perpendicular x-z diagonals; Vector3.Angle returns 0 to
        // 180 degrees and cannot tell which side a vector is on, so the angle to the second
        // diagonal decides which half-turn the target lies in.
        Vector3 axis_vector_1 = new Vector3(10f, 0f, 10f);
        axis_vector_1.Normalize();
        Vector3 axis_vector_2 = new Vector3(-10f, 0f, 10f);
        axis_vector_2.Normalize();

        float axis_angle_1 = Vector3.Angle(axis_vector_1, _pos_target);
        float axis_angle_2 = Vector3.Angle(axis_vector_2, _pos_target);

        // The result runs counterclockwise from the (1,0,1) diagonal within [0, 360). Traced:
        // (1,0,1) gives angles 0 and 90, so 360 - 0 = 360, folded to 0 below; (-1,0,1) gives 90
        // and 0, so 270 here and 90 after the next step; (-1,0,-1) gives 180; (1,0,-1) gives 270.
        if (axis_angle_2 < 90)
            axis_angle_1 = 360 - axis_angle_1;

        axis_angle_1 = 360 - axis_angle_1;

        // Reached only when the first angle was exactly 0 and the second was not under 90, turning
        // 360 into 0.
        if (axis_angle_1 >= 360)
            axis_angle_1 = 360 - axis_angle_1;

        return axis_angle_1;
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// можно ли взорвать блок
    /// </summary>
    public bool BlockCanExplode(int type)
    {
        // Stones, metal blocks, all doors, the three keys, the artefact, the map, coins and jewels
        // resist explosions; chests and every other code return true.
        switch (type)
        {
            case STONE:
            case METAL_BLOCK:
            case DOOR:
            case DOOR_CLOSED_WITH_KEY_1:
            case DOOR_CLOSED_WITH_GEMS:
            case DOOR_CLOSED_WITH_MAP:

            case ITEM_KEY_1:
            case ITEM_KEY_2:
            case ITEM_KEY_3:
            case ARTEFACT:

            case ITEM_MAP:
            case ITEM_COIN:
            case ITEM_JEVEL:
            case DOOR_CLOSED_WITH_KEY_2:
            case DOOR_CLOSED_WITH_KEY_3:
                return false;
        }
        return true;
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// можно ли подобрать блок 
    /// </summary>
    public bool BlockCanTake(int type)
    {
        switch (type)
        {
            case ITEM_KEY_1:
            case ITEM_KEY_2:
            case ITEM_KEY_3:
            case ITEM_MAP:
            case ITEM_COIN:
            case ITEM_JEVEL:
                return true;
        }
        return false;
    }

    //---------------------------------------------------------------------------------------------
    public static bool IsDoorBlock(int type)
    {
        if (type == DOOR ||
            type == DOOR_CLOSED_WITH_KEY_1 ||
            type == DOOR_CLOSED_WITH_KEY_2 ||
            type == DOOR_CLOSED_WITH_KEY_3 ||
            type == DOOR_CLOSED_WITH_MAP  ||
            type == DOOR_CLOSED_WITH_GEMS)
            return true;

        return false;
    }

    //---------------------------------------------------------------------------------------------
    public bool IsClosedDoorBlock(int type)
    {
        // The same door codes as IsDoorBlock, except the plain DOOR.
        switch (type)
        {
            case DOOR_CLOSED_WITH_KEY_1:
            case DOOR_CLOSED_WITH_KEY_2:
            case DOOR_CLOSED_WITH_KEY_3:
            case DOOR_CLOSED_WITH_MAP:
            case DOOR_CLOSED_WITH_GEMS:
                return true;
        }
        return false;
    }

    //---------------------------------------------------------------------------------------------
    public bool IsArtefact(int type)
    {
        if (type == ARTEFACT) return true;
        return false;
    }

    //---------------------------------------------------------------------------------------------
    public bool IsCharacter(int type)
    {
        if (type >= CHARACTER_NEXUS_SPAWN && type <= CHARACTER_HERO) return true;
        return false;
    }

    //---------------------------------------------------------------------------------------------
    public POINT GetPoint()
    {
        // Fields are assigned one by one; the struct local must have both set before it can be
        // returned.
        POINT point;
        point.column = column;
        point.row = row;
        return point;
    }

    public void SetPoint(POINT new_pos)
    {
        column = new_pos.column;
        row = new_pos.row;
    }

    public bool CompareWithPoint(POINT another_point)
    {
        if ((another_point.column == column) && (another_point.row == row))
            return true;
        return false;
    }

    //--------------------------------------------------------------------------------------------
    public static int CalcColumn(float pos_x)
    {
        // Inverse of CalcPosX with a 16-unit margin: with level_size_x 10, CalcPosX(3) is -16 and
        // (-16 - 28 + 150) / 30 = 3.53 truncates to 3. The int cast truncates toward zero, so
        // positions up to one cell width left of column 0 also give 0 instead of -1.
        return (int)((pos_x - 28f + level_size_x * 15f) / 30f);
    }

    public static int CalcRow(float pos_y)
    {
        // Same scheme on the z coordinate: with level_size_y 10, CalcPosY(0) is -121 and (-121 -
        // 13 + 150) / 30 = 0.53 gives row 0.
        return (int)((pos_y - 13f + level_size_y * 15f) / 30f);
    }

    public static float CalcPosX(int column)
    {
        // Centres the grid on the origin with cells 30 units apart: with level_size_x 10, column 0
        // sits at -106 and column 9 at 164.
        return ((float)column - level_size_x * 0.5f) * 30f + 44f;
    }

    public static float CalcPosY(int row)
    {
        return ((float)row - level_size_y * 0.5f) * 30f + 29f;
    }

    //--------------------------------------------------------------------------------------------
    public static IEnumerator WaitAndPlaySound(float _time, string _sound_name, Vector3 _pos, Transform _parent)
    {
        // Being a static iterator it does nothing until a MonoBehaviour passes it to
        // StartCoroutine; WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(_time);

        // The stop flag is read after the wait, so a sound scheduled earlier is skipped if the
        // flag is set when the delay ends.
        if (!GameLoop.stop_all_coroutines) Level.sound_control.PlaySound(_sound_name, _pos, _parent);
    }

    //--------------------------------------------------------------------------------------------
    public static IEnumerator WaitAndPlaySound(float _time, string _sound_name, Vector3 _pos, Transform _parent, bool _debug)
    {
        yield return new WaitForSeconds(_time);

        // This overload plays whatever GameLoop.stop_all_coroutines holds, and when _debug is set
        // it also logs the sound name.
        Level.sound_control.PlaySound(_sound_name, _pos, _parent);
        if (_debug) Debug.Log("play sound " + _sound_name);
    }

    //--------------------------------------------------------------------------------------------
    public static IEnumerator WaitAndPlaySound(float _time, string _sound_name, Vector3 _pos)
    {
        // Not an iterator itself: it returns the four-argument overload's enumerator with a null
        // parent, so the stop-flag check applies the same way.
        return WaitAndPlaySound(_time, _sound_name, _pos, null);
    }





}
