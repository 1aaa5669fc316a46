/*
 * Serializable data model for one level: board layout, goals, boss stages and spawner settings,
 * plus the small logic attached to them. A Goal keeps a remaining count that GoalCheck lowers as
 * matching pieces are cleared, and its SetInfo prepares the on-screen target icon. spawnerConfig
 * can copy another config and tells whether a spawn slot may still receive items. ConveyorBelts
 * turns direction names into numeric codes and resolves tile indices through the tile controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelInfo {
    public Board board;
    public Objective objective;
    public BossBattle bossbattle;
    public bool isUnlock;
    public int CurrentStars;
    public List<spawnerConfig> spawnerConfigs;
    /// <summary>
    /// Creates the nested objects so a fresh LevelInfo has non-null board, objective and boss data;
    /// spawnerConfigs is not created here.
    /// </summary>
    public LevelInfo() {
        board = new Board();
        objective = new Objective();
        bossbattle = new BossBattle();
    }
}

[Serializable]
public class Board {
    public int height;
    public int width;
    public List<string> tiles = new List<string>();
    public List<TokenDistribution> tokenDistribution = new List<TokenDistribution>();
    public List<int> tokens = new List<int>();
    public List<Portal> portals = new List<Portal>();
    public List<Rect> hiddenItems = new List<Rect>();
    public List<Rect> randomHiddenItems = new List<Rect>();
    public List<ConveyorBelts> conveyorBelts = new List<ConveyorBelts>();
    public TokenDistribution getRandomTokenDistribution() {
        // Random.Range with int bounds excludes the upper bound, so every entry can be picked. An
        // empty list makes the index fail.
        TokenDistribution rs = tokenDistribution[UnityEngine.Random.Range(0, tokenDistribution.Count)];
        return rs;
    }
}

[Serializable]
public class TokenDistribution {
    public int colorid;
    public int value;
    public TokenDistribution(int _id, int _value) {
        value = _value;
        colorid = _id;
    }
    public TokenDistribution() { }
}

[Serializable]
public class Portal {
    public int angle;
    public int id;
    public int _in;
    public int _out;
}

[Serializable]
public class Objective {
    public int id;
    public List<Goal> primary = new List<Goal>();
    public int limit;
    public int[] stars = new int[3];
}

[Serializable]
public class Goal {
    public int id;
    public PrimaryPropertyEffect effect;
    public int value;
    public PropertyColor color = PropertyColor.ANY;
    public string rule;
    public int reached;
    public bool isDone;
    public TargetObj obj;

    public void SetInfo() {
        // A goal with a rule and color ANY takes its icon from its effect. Otherwise a plain color
        // uses its enum value as sprite id, while ANY, MAGIC, MAGICCOLOR and OBJECT77 keep the
        // current sprite.
        if (!string.IsNullOrEmpty(rule) && color == PropertyColor.ANY) {
            SetTargetWithEffect(effect);
        }
        else {
            switch (color) {
                case PropertyColor.ANY:
                    break;
                case PropertyColor.MAGIC:
                    break;
                case PropertyColor.MAGICCOLOR:
                    break;
                case PropertyColor.OBJECT77:
                    break;
                default:
                    obj.icon.SetSprite((int)color);
                    break;
            }
        }
        obj.gameObject.SetActive(true);
        // reached starts at the target amount and counts down toward completion.
        reached = value;
    }

    public void additionTarget() {
        // Reaching 0 marks the goal done and stores -1. E.g. value 2 goes 2, 1, then -1.
        reached--;
        if (reached == 0) {
            isDone = true;
            reached = -1;
        }
    }

    public bool GoalCheck(PropertyColor _color, PrimaryPropertyEffect e = PrimaryPropertyEffect.NONE) {
        // Matches when the colors agree (or the goal accepts ANY) and the effects agree, or when a
        // specific color matches a goal with no effect. E.g. goal RED/NONE counts a RED ROW piece
        // through the second test, and goal ANY/SUGAR counts a BLUE SUGAR piece through the first.
        if (((_color == color || color == PropertyColor.ANY) && e == effect) || ((_color != PropertyColor.ANY) && _color == color && effect == PrimaryPropertyEffect.NONE)) {
            additionTarget();
            return true;
        }
        return false;
    }

    private void SetTargetWithEffect(PrimaryPropertyEffect e) {
        // Only SUGAR sets an icon here; every other effect leaves the sprite as it is.
        switch (e) {
            case PrimaryPropertyEffect.SUGAR:
                obj.icon.SetSprite(66);
                break;
            case PrimaryPropertyEffect.ROW:
                break;
            case PrimaryPropertyEffect.COLUMN:
                break;
            case PrimaryPropertyEffect.BOOM:
                break;
            case PrimaryPropertyEffect.MAGIC:
                break;
            case PrimaryPropertyEffect.MAGICCOLOR:
                break;
        }
    }
}

[Serializable]
public class stage {
    public int blockerLevel;
    public int blockerType;
    public int mode;
    public int moveIdx;
    public int noTiles;
}

[Serializable]
public class BossBattle {
    public List<stage> loopingStages = new List<stage>();
    public List<stage> stages = new List<stage>();
}

[Serializable]
public class spawnerConfig {
    public string name = string.Empty;
    public int probability;
    public int movesBeforeForce;
    public int maxOnBoard;
    public int _maxPerMove;
    public List<Vector2> posList = new List<Vector2>();
    public int totalToSpawn;
    public bool waitAfterRemoval;
    public List<int> tokenIds = new List<int>();
    public List<int> CurrentOnBoard = new List<int>();
    public bool ignoreDropItemHeight;

    public spawnerConfig() {
        posList = new List<Vector2>();
        CurrentOnBoard = new List<int>();
        tokenIds = new List<int>();
    }

    public bool isSafeZone(int index) {
        // A spawn slot is closed once its on-board count reaches maxOnBoard or nothing remains to
        // spawn. index must lie within CurrentOnBoard.
        if (CurrentOnBoard[index] >= maxOnBoard || totalToSpawn <= 0) {
            return false;
        }
        return true;
    }

    public int maxPerMove { get { return _maxPerMove; } set { _maxPerMove = value; } }

    /// <summary>
    /// The lists are appended to, not replaced, so any entries already held stay in front of the
    /// copied ones.
    /// </summary>
    public void SetInfo(spawnerConfig s) {
        name = s.name;
        probability = s.probability;
        movesBeforeForce = s.movesBeforeForce;
        maxOnBoard = s.maxOnBoard;
        _maxPerMove = s._maxPerMove;
        posList.AddRange(s.posList);
        totalToSpawn = s.totalToSpawn;
        waitAfterRemoval = s.waitAfterRemoval;
        tokenIds.AddRange(s.tokenIds);
        CurrentOnBoard.AddRange(s.CurrentOnBoard);
        ignoreDropItemHeight = s.ignoreDropItemHeight;
    }
}

[Serializable]
public class ConveyorBelts {
    public List<Tile> beltTiles = new List<Tile>();
    public List<int> enterDir = new List<int>(); 
    public List<int> exitDir = new List<int>();

    public void AddBeltTiles(int d) {
        // d is an index into the tile controller's tiles, so those tiles must exist before belts
        // are added.
        beltTiles.Add(GameplayController.getTileController.tiles[d]);
    }

    public void AddEnterDir(string s) {
        enterDir.Add(convertstringtointdata(s));
    }

    public void AddExitDir(string s) {
        exitDir.Add(convertstringtointdata(s));
    }

    /// <summary>
    /// Up gives 8, Down 2, Right 6 and Left 4. The switch is case-sensitive, so any other text,
    /// including "up", gives 0.
    /// </summary>
    private int convertstringtointdata(string s) {
        switch (s) {
            case "Up":
                return 8;
            case "Down":
                return 2;
            case "Right":
                return 6;
            case "Left":
                return 4;
            default:
                return 0;
        }
    }
}
