/*
 * Builds and runs a match-three board. SetTiles lays out tiles, pieces, layers, conveyor belts and
 * borders from a LevelInfo, and the remaining methods react to play. Pieces come from a pool
 * through the Create* helpers, chosen by numeric ids, and new ones are fed in either from a
 * shuffled colour bag or from per-zone spawner configs. After each cascade, ExecuteListAfterDrop
 * checks the pieces queued in MatchCheckTileList. When nothing matched, it runs a chain of
 * end-of-turn steps (win bonus, loss, boats, honey, replication, cakes, boss stages, move search,
 * reshuffle), and many of these re-enter it through LeanTween delays. Nearly every board scan is
 * bounded by RangeX and RangeY, which only SetTiles computes, so SetTiles has to run before the
 * other methods read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The static GetTileAt and DropSpecialCaseTilePrimaryProperty read the instance held by
/// GameplayController.Instance.tilecontroller, not the instance they are called through.
/// </summary>
public class TileController : MonoBehaviour
{
    /// <summary>
    /// Flat board in row-major order: the tile at column x and row y sits at index x + y *
    /// GameplayController.Width. SetTiles puts the first row of the level data on row Height - 1.
    /// </summary>
    public List<Tile> tiles;
    /// <summary>
    /// Colour entries that GetRandomPrimaryPropertyColor draws from. Only SetTokenDistribution sets
    /// this list.
    /// </summary>
    public List<TokenDistribution> distribution;
    /// <summary>
    /// The full spawn bag, with each colorid repeated value times. GetColorStack rebuilds it for
    /// every level.
    /// </summary>
    public List<int> PrimaryColorStack;
    /// <summary>
    /// Draws left in the current bag. SpawnNormalPrimaryProperty removes from it, and
    /// ResetColorStack refills it from the full bag once it is empty.
    /// </summary>
    public List<int> PrePrimaryColorStack;
    /// <summary>
    /// Pieces waiting to be checked for a match once falling settles. ExecuteListAfterDrop checks
    /// them and then clears the list.
    /// </summary>
    public List<PrimaryProperty> MatchCheckTileList;
    /// <summary>
    /// Set whenever an Object18 or gum-result piece is created. Object18Action clears it when it
    /// finds no piece able to replicate.
    /// </summary>
    public bool isObject18;
    /// <summary>
    /// Result of the most recent GetMatchAvaiable scan. KeepPlaying, Suggesttion and IERenewBoard
    /// read it right after calling that scan.
    /// </summary>
    public bool isMoveAvaiable;
    /// <summary>
    /// Pending five-second hint call. CancelSuggesttion cancels it by its id.
    /// </summary>
    LTDescr suggestion;
    /// <summary>
    /// Number of bonus pieces already scheduled by addBonusPower. It also sets each piece's
    /// 0.1-second stagger, and ClearStep resets it to 0.
    /// </summary>
    float pcount;
    [SerializeField]
    int _BoatMovingCount;
    /// <summary>
    /// Guard that stops ExecuteListAfterDrop from starting MovingBoats twice in one turn. ResetTurn
    /// clears it.
    /// </summary>
    [SerializeField]
    bool isBoatMoving;

    /// <summary>
    /// Boss stage that is already prepared and waits to be applied when counttostore reaches zero.
    /// It is null until ExecuteStage fetches the first stage.
    /// </summary>
    stage NextStage;
    //border
    public Transform borderparent;

    /// <summary>
    /// Inclusive [min, max] columns and rows of the tiles that are visible or carry a layer.
    /// GetTileAt returns null for any cell outside these bounds.
    /// </summary>
    public int[] RangeX = new int[2];
    public int[] RangeY = new int[2];
    /// <summary>
    /// Tiles that boss stages may turn into blockers. If the list is non-empty after SetTiles, the
    /// stages are loaded and TurnToStone counts moves.
    /// </summary>
    public List<Tile> TurnToStoneTileList = new List<Tile>();
    /// <summary>
    /// Tiles picked and marked for the next boss stage. AddObject treats an empty list as "not
    /// prepared yet".
    /// </summary>
    public List<Tile> PrepareTurnToStoneTileList = new List<Tile>();
    /// <summary>
    /// Queue of boss stages. getAddObjectStage pops from the front and refills the queue with the
    /// looping stages whenever it runs empty.
    /// </summary>
    public List<stage> stagelist = new List<stage>();

    /// <summary>
    /// Per-level spawner configs with live counters (maxPerMove, totalToSpawn, CurrentOnBoard) that
    /// change as pieces spawn and leave the board.
    /// </summary>
    public List<spawnerConfig> spawnEditorList = new List<spawnerConfig>();
    public List<Object2ndBoat> boatList = new List<Object2ndBoat>();
    /// <summary>
    /// Honey holders waiting to throw panels at the end of the turn. Object117Active empties the
    /// list.
    /// </summary>
    public List<Tile> honeyholderList = new List<Tile>();

    /// <summary>
    /// Cake holders waiting to throw cakes at the end of the turn. Object120Active empties the
    /// list.
    /// </summary>
    public List<Tile> CakeHolder = new List<Tile>();


    /// <summary>
    /// Allows one Object18Action per turn. Object18Action clears it and ResetTurn sets it again.
    /// </summary>
    public bool isActiveObject18 = true;

    /// <summary>
    /// Scratch list that GetRandomTileByList reuses on every call instead of allocating a new one.
    /// </summary>
    List<Tile> listrandomtile = new List<Tile>();
    /// <summary>
    /// Work queue of Drop. Tiles are taken from the front, so lower tiles of a column are handled
    /// before higher ones.
    /// </summary>
    public List<Tile> listdropprepare = new List<Tile>();
    /// <summary>
    /// Hint pair found by GetMatchAvaiable: index 0 is the neighbour to swap with, index 1 is the
    /// scanned tile.
    /// </summary>
    public Tile[] AvaiableTile = new Tile[2];
    /// <summary>
    /// Plain rule-bound tiles still able to receive a bonus special. addBonusPower fills the list
    /// and removes each tile as it picks it.
    /// </summary>
    List<Tile> normaltilelist = new List<Tile>();
    //---------------------------------
    public void SetTiles(LevelInfo lvinfo)
    {
        // Rebuilds all per-level state from lvinfo. Each spawner config gets its own new
        // spawnerConfig filled through SetInfo, in the same order as lvinfo.spawnerConfigs.
        // ResetspawnerConfigmaxPerMove relies on that order because it matches configs by index.
        spawnEditorList = new System.Collections.Generic.List<spawnerConfig>();
        honeyholderList.Clear();
        boatList.Clear();
        CakeHolder.Clear();
        foreach (spawnerConfig config in lvinfo.spawnerConfigs)
        {
            spawnerConfig temp = new spawnerConfig();
            temp.SetInfo(config);
            spawnEditorList.Add(temp);
        }
        TurnToStoneTileList.Clear();
        PrepareTurnToStoneTileList.Clear();
        //Init Range
        RangeX[0] = 0;
        RangeY[0] = GameplayController.Height - 1;
        RangeY[1] = 0;
        RangeX[1] = 0;
        // Restarts the boss countdown at 1, so the first TurnToStone call reaches zero and fetches
        // a stage.
        counttostore = 1;
        // s walks the level data in its own order, which starts at the top row (i = Height - 1),
        // while tiles is indexed from row 0.
        int s = 0;
        bool isfist = false;
        for (int i = GameplayController.Height - 1; i >= 0; i--)
        {
            for (int j = 0; j < GameplayController.Width; j++)
            {
                int index = i * GameplayController.Width + j;

                tiles[index].SetPosition(j, i);
                tiles[index].setTileActive(lvinfo.board.tiles[s]);
                // A tile widens the bounds when it is visible or carries any layer. Example: on a
                // 9x9 board whose used cells fill columns 1 to 7 of every row, RangeX ends as [1,
                // 7] and RangeY as [0, 8].
                if (!tiles[index].isInvisible || (tiles[index].SecondPropertyCount > 0))
                {
                    if (isfist)
                    {
                        if (RangeX[0] > j)
                        {
                            RangeX[0] = j;
                        }
                    }
                    else
                    {
                        RangeX[0] = j;
                    }
                    
                    if (RangeX[1] < j)
                    {
                        RangeX[1] = j;
                    }
                    if (RangeY[0] > i)
                    {
                        RangeY[0] = i;
                    }
                    if (RangeY[1] < i)
                    {
                        RangeY[1] = i;
                    }
                    isfist = true;

                }
                tiles[index].GetNextDoorTiles();
                tiles[index].SetTileInfo(lvinfo.board.tiles[s]);
                s++;
            }

        }

        // Pieces are created only after every tile has its info, so fixed pieces exist before
        // random ones are checked against them for matches.
        CreateTokens(lvinfo.board.tokens, false);
        // The bag is rebuilt and then filled at once, so spawning in a new level starts from a
        // full bag.
        GetColorStack(lvinfo.board.tokenDistribution);

        ResetColorStack();
        EffectController.Instance.ResetTileEffect();
        // The boss stages are loaded only when TurnToStoneTileList is non-empty at this point:
        // first the scripted list, then one copy of the looping list, with no stage prepared yet.
        if (TurnToStoneTileList.Count > 0)
        {
            NextStage = null;
            stagelist.Clear();
            stagelist.AddRange(lvinfo.bossbattle.stages);
            stagelist.AddRange(lvinfo.bossbattle.loopingStages);
        }
        if (lvinfo.board.hiddenItems.Count > 0 || lvinfo.board.randomHiddenItems.Count > 0)
        {
            CreateHideItems(lvinfo);

        }
        if (lvinfo.board.conveyorBelts.Count > 0)
        {
            conveyorBeltsSetting(lvinfo);
        }
        // Old borders go back to the pool before new ones are laid, because SetBorder takes fresh
        // objects from the pool on every call.
        GCBorder();
        CreateBorder();
    }                                    //set board 

    public Vector2 getboardPosition()
    {
        // Returns the negated midpoint of the used bounds on each axis, scaled by 0.48. Example:
        // RangeX [1, 7] gives x = -(8 * 0.48) / 2 = -1.92.
        return new Vector2((-(RangeX[1] + RangeX[0]) * 0.48f) / 2, (-(RangeY[1] + RangeY[0]) * 0.48f) / 2);
    }



    /// <summary>
    /// Expands the distribution into a bag with one entry per unit of value. Example: [{colorid 2,
    /// value 3}, {colorid 5, value 1}] gives [2, 2, 2, 5]. A value of 0 or less adds nothing. The
    /// list object is replaced, so PrePrimaryColorStack has to be refilled afterwards.
    /// </summary>
    void GetColorStack(List<TokenDistribution> list)
    {
        PrimaryColorStack = new List<int>();

        for (int s = 0; s < list.Count; s++)
        {
            for (int i = 0; i < list[s].value; i++)
            {
                PrimaryColorStack.Add(list[s].colorid);
            }
        }
    }

    /// <summary>
    /// Refills the spawn bag from the full stack.
    /// </summary>
    void ResetColorStack()
    {
        // The old draws are dropped first so entries never pile up across refills.
        PrePrimaryColorStack.Clear();
        PrePrimaryColorStack.AddRange(PrimaryColorStack);
    }



    /// <summary>
    /// Fills the board in two passes over the level data, in the same order SetTiles uses. The
    /// first pass (b false) creates every fixed id above 1; the method then calls itself once with
    /// b true to give the id-1 cells random colours. Fixed pieces must exist first because a random
    /// pick is rejected when it would match its neighbours. Ids of 0 or less leave the cell empty.
    /// tokenlist must hold at least Width * Height entries.
    /// </summary>
    void CreateTokens(List<int> tokenlist, bool b)
    {
        int s = 0;
        {
            PrimaryProperty temp;
            for (int i = GameplayController.Height - 1; i >= 0; i--)
            {
                for (int j = 0; j < GameplayController.Width; j++)
                {
                    temp = null;
                    int index = i * GameplayController.Width + j;
                    if (b == false)
                    {
                        if (tokenlist[s] > 1)
                        {
                            temp = CreatePrimaryProperty(tokenlist[s], tiles[index]);
                        }

                    }
                    else
                    {
                        if (tokenlist[s] == 1)
                        {
                            temp = CreatePrimaryProperty(tokenlist[s], tiles[index]);

                        }
                    }

                    // A piece newly created on a layered tile is reported to the top layer through
                    // SetPrimary.
                    if (temp != null && tiles[index].SecondPropertyCount > 0)
                    {
                        tiles[index].getSecondPropertyAt(tiles[index].SecondPropertyCount - 1).SetPrimary();
                    }
                    s++;
                }
            }
        }
        // Only the outer call recurses, so there are exactly two passes.
        if (b == false)
        {
            CreateTokens(tokenlist, true);
        }
    }

    /// <summary>
    /// Sorts an id to a creator. 0 or less gives null, 1 gives a random colour that cannot match on
    /// placement, 2 to 9 give a plain piece of that id, and 10 or more go through the special
    /// table, which also counts the piece against the spawner configs.
    /// </summary>
    public PrimaryProperty CreatePrimaryProperty(int data, Tile _tile)
    {
        if (data > 0)
        {
            if (data < 10)
            {
                if (data > 1)
                {
                    return CreateNormalPrimaryProperty(data, _tile, true);
                }
                else
                {
                    return GetRandomPrimaryPropertyColor(_tile, true);
                }
            }
            else
            {
                return CreateHighIdPrimaryProperty(data, _tile);
            }
        }
        return null;
    }

    /// <summary>
    /// Plain piece tagged with id. The special table also uses it for ids 68 to 75.
    /// </summary>
    private PrimaryProperty CreateNormalPrimaryProperty(int id, Tile _tile, bool isReset)
    {
        PrimaryProperty p = CreateNormalPrimaryProperty(_tile, GameConfig.RootPrimaryPropertyPosition);
        p._isRule = true;
        p.SetInfo(id, true);
        return p;
    }

    /// <summary>
    /// Picks a distribution entry uniformly, ignoring the value weights. The new piece is already
    /// on the tile when MatchCheck runs, so the check sees it. A piece that would match is thrown
    /// away and another is tried. Ids of 10 or more made here are not counted against the spawner
    /// configs.
    /// </summary>
    PrimaryProperty GetRandomPrimaryPropertyColor(Tile _tile, bool isReset)
    {
        PrimaryProperty p = null;
        while (p == null)
        {
            int r = distribution[UnityEngine.Random.Range(0, distribution.Count)].colorid;
            if (r < 10)
            {
                p = CreateNormalPrimaryProperty(r, _tile, true);
            }
            else
            {
                p = CreateHighIdPrimaryProperty(r, _tile, GameConfig.RootPrimaryPropertyPosition, true, true);
            }
            // Any result other than FALSE means this colour would match straight away, so the
            // piece goes back through GC and the loop tries again.
            if (_tile.MatchCheck(true) != MatchResult.FALSE)
            {
                p.GC();
                p = null;
            }
        }
        return p;
    }

    /// <summary>
    /// Takes a plain piece from the pool and parents it to the tile at LocalPosotion. With isset
    /// false the piece is not assigned to the tile, which PortalTile uses for its copy. The piece
    /// is left rule-bound and moveable, and the caller sets its colour.
    /// </summary>
    private PrimaryProperty CreateNormalPrimaryProperty(Tile _tile, Vector3 LocalPosotion, bool isset = true)
    {
        PrimaryProperty p = Pool.Instance.GetNormalPrimaryProperty();

        if (isset)
        {
            _tile.primaryproperty = p;
        }

        p.transform.SetParent(_tile.transform, true);

        p.transform.localPosition = LocalPosotion;
        p.gameObject.SetActive(true);
        p.isRule = true;
        p.isMoveable = true;
        return p;
    }

    /// <summary>
    /// Draws one id from the bag without replacement, so over a full bag each colorid comes out
    /// exactly value times before the bag refills. Example: the bag [2, 2, 5] yields some order of
    /// two 2s and one 5 over three spawns, then refills. Tiles that are not spawn tiles are
    /// ignored.
    /// </summary>
    public void SpawnNormalPrimaryProperty(Tile spawnTile)
    {
        if (!spawnTile.isSpawnTile)
        {
            return;
        }

        if (PrePrimaryColorStack.Count == 0)
        {
            ResetColorStack();
        }

        PrimaryProperty p;



        int index = UnityEngine.Random.Range(0, PrePrimaryColorStack.Count);
        int id = PrePrimaryColorStack[index];
        PrePrimaryColorStack.RemoveAt(index);
        // Ids under 10 become plain pieces at the spawn offset. Larger ids go through the special
        // table and are not added to the spawner counts.
        if (id < 10)
        {
            p = CreateNormalPrimaryProperty(spawnTile, GameConfig.RootSpawnPrimaryPropertyPosition);
            p.SetInfo(id, true);
        }
        else
        {
            p = CreateHighIdPrimaryProperty(id, spawnTile, GameConfig.RootSpawnPrimaryPropertyPosition, true, true);
        }

        // The new piece starts its fall from the spawn tile.
        p.Drop(spawnTile, 0);
    }




    public void SpawnEditorPrimaryProperty(Tile spawnTile,List<int> _SpawnEditorIndex)
    {
        // Spawns from a spawner config covering this tile. It falls back to the bag when no config
        // wins its roll, when the winner has no usable token left, or when isSafeZone rejects the
        // chosen token. _SpawnEditorIndex is expected to come from FindspawnerConfigZoneIndex.
        int a = -1;
        a = calculateProbability(_SpawnEditorIndex);
 

        if (a == -1)
        {
            SpawnNormalPrimaryProperty(spawnTile);
            return;
        }
        
        int tokenIndex = -1;
        
        if ( spawnEditorList[a].tokenIds.Count > 0)
        {
            tokenIndex = UnityEngine.Random.Range(0, spawnEditorList[a].tokenIds.Count);
            // ChangeTokenId may prune the config's token lists and redraw, so the index it returns
            // points into the pruned lists.
            tokenIndex =  ChangeTokenId(tokenIndex, spawnEditorList[a].tokenIds,spawnEditorList[a].CurrentOnBoard);
        }
        
        if (tokenIndex == -1 || !spawnEditorList[a].isSafeZone(tokenIndex) )
        {
            SpawnNormalPrimaryProperty(spawnTile);
            return;
        }
        
        // A successful spawn spends one unit of the config's per-move budget and one of its total,
        // and counts the token as on board. The count is done here because the five-argument
        // creator below does not count.
        spawnEditorList[a].maxPerMove--;
        spawnEditorList[a].totalToSpawn--;
        spawnEditorList[a].CurrentOnBoard[tokenIndex]++;
        CreateHighIdPrimaryProperty(spawnEditorList[a].tokenIds[tokenIndex], spawnTile, GameConfig.RootSpawnPrimaryPropertyPosition, true, true);
        // This piece falls through the tile's drop, while the bag path drops the piece itself.
        spawnTile.PrimaryPropertyDrop(0);

    }


    /// <summary>
    /// Returns an index into tokenIds whose colour still needs pieces, or -1 when none is left. A
    /// token is removed from both parallel lists, for the rest of the level, when a primary goal of
    /// its colour is done or that goal's reached count equals the copies of the token on board; a
    /// new random index is then tried recursively. Example: tokens [A, B] with A's goal done: A is
    /// removed, and B, now at index 0, is checked and returned if it passes.
    /// </summary>
    int ChangeTokenId(int idindex, List<int> tokenIds,List<int> currentonboard)
    {


        PropertyColor t = GameUtil.GetColorbyId(tokenIds[idindex]);
        // Goals are read from the live level info, so a goal completed mid-level affects every
        // later spawn.
        for (int i = 0; i < GameplayController.Instance.levelinfo.objective.primary.Count; i++)
        {
            if (GameplayController.Instance.levelinfo.objective.primary[i].isDone && t == GameplayController.Instance.levelinfo.objective.primary[i].color ||
                (t == GameplayController.Instance.levelinfo.objective.primary[i].color && GameplayController.Instance.levelinfo.objective.primary[i].reached == currentonboard[idindex])
               )
            {
                tokenIds.RemoveAt(idindex);
                currentonboard.RemoveAt(idindex);
                if (tokenIds.Count == 0)
                {
                    return -1;
                }
              
                idindex = UnityEngine.Random.Range(0, tokenIds.Count);
                return ChangeTokenId(idindex, tokenIds, currentonboard);
            }
        }
        return idindex;
    }


    /// <summary>
    /// Collects the configs whose posList holds an entry with first value equal to this tile's flat
    /// index x + y * Width. A config matched by several entries is listed that many times, which
    /// makes calculateProbability more likely to try it early.
    /// </summary>
    public List<int> FindspawnerConfigZoneIndex(Tile spawnTile)
    {
        List<int> result = new List<int>();
        int pos = spawnTile.x + spawnTile.y * GameplayController.Width;
        for (int i = 0; i < spawnEditorList.Count; i++)
        {
            for (int j = 0; j < spawnEditorList[i].posList.Count; j++)
            {
                if (pos == spawnEditorList[i].posList[j][0])
                {
                    result.Add(i);
                }
            }
          
        }

        return result;
    }



    /// <summary>
    /// Tries the eligible configs in random order without repeating any. The first one with tokens,
    /// with move budget left, and passing its roll wins. Range(0,100) &lt; probability means a
    /// probability of 100 always passes and 0 never does.
    /// </summary>
    int calculateProbability(List<int> listSpawnEditorIndex)
    {
        // Works on a copy, so drawing and removing indices leaves the caller's list intact.
        List<int> source = new List<int>();
        source.AddRange(listSpawnEditorIndex);
        int randomIndex = -1;
        if (listSpawnEditorIndex.Count > 0)
        {
            while (source.Count > 0)
            {
                randomIndex = UnityEngine.Random.Range(0, source.Count);
                int configIndex = source[randomIndex];
                source.RemoveAt(randomIndex);
                if (spawnEditorList[configIndex].tokenIds.Count > 0 && spawnEditorList[configIndex].maxPerMove > 0 && UnityEngine.Random.Range(0, 100) < spawnEditorList[configIndex].probability)
                {
                    return configIndex;
                }
            }
        }
        
        return -1;
    }
    /// <summary>
    /// Restores each config's per-move budget from the level data by position. This depends on
    /// spawnEditorList keeping the order of lvinfo.spawnerConfigs, as built in SetTiles.
    /// </summary>
    void ResetspawnerConfigmaxPerMove()
    {
        for (int i = 0; i < spawnEditorList.Count; i++)
        {
            spawnEditorList[i].maxPerMove = GameplayController.Instance.levelinfo.spawnerConfigs[i].maxPerMove;
        }
    }
    
    /// <summary>
    /// Creates a special by id and counts it as on board in every config slot holding the same id.
    /// Pieces placed from level data come through here, via CreatePrimaryProperty.
    /// </summary>
    private PrimaryProperty CreateHighIdPrimaryProperty(int id, Tile _tile)
    {
        PrimaryProperty p = CreateHighIdPrimaryProperty(id, _tile, GameConfig.RootPrimaryPropertyPosition, true, true);
        for (int i = 0; i < spawnEditorList.Count; i++)
        {
            for (int j = 0; j < spawnEditorList[i].tokenIds.Count; j++)
            {
                if (id == spawnEditorList[i].tokenIds[j])
                {
                    spawnEditorList[i].CurrentOnBoard[j]++;
                }
            }
        }

        return p;
    }

    /// <summary>
    /// Lowers the on-board count only for the first config slot whose token id equals the piece's
    /// colorId, then stops. An id found in no config changes nothing.
    /// </summary>
    public void DecreaseOnboardSpecialObject(IPrimaryProperty p)
    {
        for (int i = 0; i < spawnEditorList.Count; i++)
        {
            for (int j = 0; j < spawnEditorList[i].tokenIds.Count; j++)
            {
                if (p.colorId == spawnEditorList[i].tokenIds[j])
                {
                    spawnEditorList[i].CurrentOnBoard[j]--;
                    return;
          
                }
            }
        }
    }

    /// <summary>
    /// Central id table: maps each special id to its creator, then sets the result's colorId to id.
    /// Ids 12 to 16 give Object12 at levels 1 to 5, 89 to 93 give Object89 at levels 1 to 5, 94 to
    /// 96 give gum balls at levels 1 to 3, and 20 to 43 and 103 give colour specials. An id with no
    /// case leaves p null, and the colorId assignment then throws, so callers must pass only listed
    /// ids.
    /// </summary>
    private PrimaryProperty CreateHighIdPrimaryProperty(int id, Tile _tile, Vector3 posistion, bool isReset, bool isSettotole)
    {


        PrimaryProperty p = null;

        switch (id)
        {

            case 12:
                p = CreateObject12(_tile, GameConfig.RootPrimaryPropertyPosition, 1);
                break;
            case 13:
                p = CreateObject12(_tile, GameConfig.RootPrimaryPropertyPosition, 2);
                break;
            case 14:
                p = CreateObject12(_tile, GameConfig.RootPrimaryPropertyPosition, 3);
                break;
            case 15:
                p = CreateObject12(_tile, GameConfig.RootPrimaryPropertyPosition, 4);
                break;
            case 16:
                p = CreateObject12(_tile, GameConfig.RootPrimaryPropertyPosition, 5);
                break;
            case 17:
                p = CreateObject17(_tile, posistion, isSettotole);
                break;
            case 18:
                p = CreateObject18(_tile, posistion, 1, isSettotole);

                break;
            case 20:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.BLUE, MatchResult.MATCH5SAME);
                break;
            case 21:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.BLUE, MatchResult.MATCH5OTHER);
                break;
            case 22:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.BLUE, MatchResult.MATCH4COLLUM);
                break;
            case 23:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.BLUE, MatchResult.MATCH4ROW);
                break;
            case 25:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.PINK, MatchResult.MATCH4COLLUM);
                break;
            case 26:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.PINK, MatchResult.MATCH4ROW);
                break;
            case 27:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.GREEN, MatchResult.MATCH5OTHER);
                break;
            case 28:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.GREEN, MatchResult.MATCH4COLLUM);
                break;
            case 29:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.GREEN, MatchResult.MATCH4ROW);
                break;
            case 31:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.ORANGE, MatchResult.MATCH4COLLUM);
                break;
            case 32:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.ORANGE, MatchResult.MATCH4ROW);
                break;
            case 33:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.LIGHTBLUE, MatchResult.MATCH5OTHER);

                break;
            case 35:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.LIGHTBLUE, MatchResult.MATCH4ROW);
                break;
            case 37:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.PURPLE, MatchResult.MATCH4COLLUM);
                break;
            case 38:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.PURPLE, MatchResult.MATCH4ROW);

                break;
            case 40:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.RED, MatchResult.MATCH4COLLUM);
                break;
            case 41:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.RED, MatchResult.MATCH4ROW);
                break;
            case 43:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.YELLOW, MatchResult.MATCH4COLLUM);
                break;

            case 45:
                p = CreateObject45(_tile, posistion, isSettotole);
                break;
            case 46:
                p = CreateObject46(_tile, posistion, isSettotole);
                break;
            case 50:
                p = CreateObject50(_tile, posistion, 1, isSettotole);
                break;
            case 68:
                p = CreateNormalPrimaryProperty(68, _tile, true);
                break;
            case 69:
                p = CreateNormalPrimaryProperty(69, _tile, true);
                break;
            case 70:
                p = CreateNormalPrimaryProperty(70, _tile, true);
                break;
            case 71:
                p = CreateNormalPrimaryProperty(71, _tile, true);
                break;
            case 72:
                p = CreateNormalPrimaryProperty(72, _tile, true);
                break;
            case 73:
                p = CreateNormalPrimaryProperty(73, _tile, true);
                break;
            case 74:
                p = CreateNormalPrimaryProperty(74, _tile, true);
                break;
            case 75:
                p = CreateNormalPrimaryProperty(75, _tile, true);
                break;
            case 77:
                p = CreateObject77(_tile, posistion, isSettotole);

                break;
            case 78:
                p = CreateObject50(_tile, posistion, 2, isSettotole);
                break;
            case 79:
                p = CreateObject50(_tile, posistion, 3, isSettotole);
                break;
            case 88:
                p = CreateObject18(_tile, posistion, 2, isSettotole);
                break;
            case 89:
                p = CreateObject89(_tile, posistion, 1);
                break;
            case 90:
                p = CreateObject89(_tile, posistion, 2);
                break;
            case 91:
                p = CreateObject89(_tile, posistion, 3);
                break;
            case 92:
                p = CreateObject89(_tile, posistion, 4);
                break;
            case 93:
                p = CreateObject89(_tile, posistion, 5);
                break;
            case 94:
                p = CreateObjectGumBall(_tile, posistion, 1);
                // Setting isSettotole here skips the extra SetPrimaryPosition below for level-1
                // gum balls, even when the caller passed false.
                isSettotole = true;
                break;
            case 95:
                p = CreateObjectGumBall(_tile, posistion, 2);
                break;
            case 96:
                p = CreateObjectGumBall(_tile, posistion, 3);
                break;
            case 97:
                p = CreateObject97(_tile, posistion);
                break;
            case 103:
                p = SpawnSpecialPrimaryProperty(_tile, PropertyColor.BLUE, MatchResult.MATCHMORE);
                break;
            case 106:
                p = CreateObjectGumResult(_tile, posistion, 1);
                break;
            case 107:
                p = CreateObject107(_tile, posistion);

                break;
            case 116:
                p = CreateObjectGumResult(_tile, posistion, 2);
                break;
            case 117:
                p = CreateObject117(_tile, posistion);
                break;
            case 120:
                p = CreateObject120(_tile, posistion);
                break;
            case 121:
                p = CreateObject121(_tile, posistion);
                break;
        }
        // When isSettotole is false, the creators that honour the flag have not placed the piece.
        // It is then parented to the tile at the root offset without becoming the tile's piece.
        // Creators that ignore the flag have already placed it.
        if (!isSettotole) SetPrimaryPosition(_tile, p, GameConfig.RootPrimaryPropertyPosition);
        // colorId is set to the requested id after the creator's own SetInfo, so
        // DecreaseOnboardSpecialObject and PortalTile see the table id.
        p.colorId = id;
        return p;
    }

    public void SetTokenDistribution(List<TokenDistribution> td)
    {
        distribution = td;
    }

    /// <summary>
    /// Static lookup through the GameplayController instance. Any cell outside RangeX/RangeY gives
    /// null, while a tile inside the bounds is returned even if it is invisible. Example: with
    /// RangeX [1, 7], GetTileAt(0, 4) is null even though tiles holds an entry for that cell.
    /// </summary>
    public static Tile GetTileAt(int x, int y)
    {
        if (x < GameplayController.Instance.tilecontroller.RangeX[0] || x > GameplayController.Instance.tilecontroller.RangeX[1] ||
            y < GameplayController.Instance.tilecontroller.RangeY[0] || y > GameplayController.Instance.tilecontroller.RangeY[1])
        {
            return null;
        }
        return GameplayController.Instance.tilecontroller.tiles[x + y * GameplayController.Width];
    }


    public void SwapTilePrimaryProperty(Tile t1, Tile t2)
    {

        // Both pieces are read before either Swap, so the second call gets t2's original piece
        // even if the first call changes what the tiles hold.
        IPrimaryProperty tmp1 = t1.primaryproperty;
        IPrimaryProperty tmp2 = t2.primaryproperty;

        tmp1.Swap(t2);
        tmp2.Swap(t1);

    }





    /// <summary>
    /// Replaces the tile's piece with a row, column, magic, boom or magic-colour special chosen by
    /// a MatchResult, and queues it for the post-drop match check. The replaced piece's moveability
    /// carries over, so a locked piece stays locked. Any other result still removes the old piece
    /// and then returns null.
    /// </summary>
    public PrimaryProperty SpawnSpecialPrimaryProperty(Tile _tile, PropertyColor color, MatchResult rs)

    {

        PrimaryProperty p = null;
        bool isMoving = true;

        if (!_tile.isNullPrimaryProperty())
        {
            isMoving = _tile.primaryproperty.isMoveable;
            _tile.primaryproperty.GC();
            _tile.primaryproperty = null;
        }
        switch (rs)
        {
            case MatchResult.MATCH4ROW:
                p = Pool.Instance.GetRowPrimaryProperty();
                break;
            case MatchResult.MATCH4COLLUM:
                p = Pool.Instance.GetColumnPrimaryProperty();
                break;
            case MatchResult.MATCH5SAME:
                p = Pool.Instance.GetMagicPrimaryProperty();
                break;
            case MatchResult.MATCH5OTHER:
                p = Pool.Instance.GetBoomPrimaryProperty();
                break;
            case MatchResult.MATCHMORE:
                p = Pool.Instance.GetMagicColorPrimaryProperty();
                break;
        }
        if (p != null)
        {
            SetPrimaryToTile(_tile, p, GameConfig.RootPrimaryPropertyPosition, color, 1, true, true);
            p.SetInfo(color);
            MatchCheckTileListAdd(p);
            p.isMoveable = isMoving;
        }

        return p;
    }



    /// <summary>
    /// Variant chosen by effect, for a special that need not sit on a tile yet. It does not remove
    /// an existing piece and does not queue a match check. With issettotile false it only sets the
    /// colour. NORMAL or any unlisted effect returns null.
    /// </summary>
    public PrimaryProperty SpawnSpecialPrimaryProperty(Tile _tile, PropertyColor color, PrimaryPropertyEffect effect, Vector3 pos, bool issettotile = true)

    {

        PrimaryProperty p = null;
        switch (effect)
        {
            case PrimaryPropertyEffect.ROW:
                p = Pool.Instance.GetRowPrimaryProperty();
                break;
            case PrimaryPropertyEffect.COLUMN:
                p = Pool.Instance.GetColumnPrimaryProperty();
                break;
            case PrimaryPropertyEffect.MAGIC:
                p = Pool.Instance.GetMagicPrimaryProperty();
                break;
            case PrimaryPropertyEffect.BOOM:
                p = Pool.Instance.GetBoomPrimaryProperty();
                break;
            case PrimaryPropertyEffect.MAGICCOLOR:
                p = Pool.Instance.GetMagicColorPrimaryProperty();
                break;
        }
        if (p != null)
        {
            if (issettotile)
            {
                SetPrimaryToTile(_tile, p, GameConfig.RootPrimaryPropertyPosition, color, 1, true, true);

            }
            p.SetInfo(color);
        }
        return p;

    }


    /// <summary>
    /// Skips cells outside the bounds, empty cells, and pieces marked isThrow.
    /// </summary>
    public void ExecuteTileAt(int x, int y, bool nondirect)
    {
        Tile t = GetTileAt(x, y);
        if (t != null && !t.isNullPrimaryProperty() && !t.primaryproperty.isThrow)
        {
            t.ExecuteProperty(nondirect, true);
        }
    }

    /// <summary>
    /// Unlike ExecuteTileAt, this does not skip isThrow pieces and does no bounds lookup.
    /// </summary>
    public void ExecuteTile(Tile _tile, bool nondirect)
    {
        if (!_tile.isNullPrimaryProperty())
        {
            _tile.ExecuteProperty(nondirect, true);
        }
    }

    /// <summary>
    /// Samples random cells within the bounds looking for a NORMAL-effect piece, and gives up after
    /// 82 tries, returning null. Example: s reaches 82 on the 82nd miss, and the s &gt; 81 test
    /// ends the loop.
    /// </summary>
    public Tile GetRandomTile()
    {
        Tile t = null;
        int rx, ry;
        int s = 0;
        while (t == null)
        {

            rx = UnityEngine.Random.Range(RangeX[0], RangeX[1] + 1);
            ry = UnityEngine.Random.Range(RangeY[0], RangeY[1] + 1);

            s++;
            t = GetTileAt(rx, ry);
            if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.effect == PrimaryPropertyEffect.NORMAL)
            {
                return t;
            }
            else
            {
                t = null;
            }
            if (s > 81)
            {
                break;
            }

        }
        return t;
    }

    /// <summary>
    /// Exhaustive version: lists every NORMAL piece that is rule-bound and has isPower set, then
    /// returns one at random, or null when the list is empty.
    /// </summary>
    public Tile GetRandomTileByList()
    {
        Tile t = null;
        listrandomtile.Clear();
        for (int i = RangeX[0]; i < RangeX[1] + 1; i++)
        {
            for (int j = RangeY[0]; j < RangeY[1] + 1; j++)
            {

                t = GetTileAt(i, j);
                if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.effect == PrimaryPropertyEffect.NORMAL && t.primaryproperty.isRule && t.primaryproperty.isPower)
                {
                    listrandomtile.Add(t);
                }
            }
        }
        if (listrandomtile.Count > 0)
        {
            return listrandomtile[UnityEngine.Random.Range(0, listrandomtile.Count)];
        }
        else
        {
            return null;
        }

    }


    /// <summary>
    /// Fires outward from the tile along its row to both bounds, each hit as nondirect. The tile
    /// itself is left to its own execution.
    /// </summary>
    public void RowExecute(Tile _tile, PropertyColor color)
    {
        AudioController.PlaySFX("sound_clear_fruit");

        int x = _tile.x;
        int y = _tile.y;

        EffectController.Instance.GetLineExplosive().Play(_tile.transform.position, color, PrimaryPropertyEffect.ROW);


        for (int i = x + 1; i <= RangeX[1]; i++)
        {
            ExecuteTileAt(i, y, true);
        }
        for (int i = x - 1; i >= RangeX[0]; i--)
        {
            ExecuteTileAt(i, y, true);
        }
    }

    /// <summary>
    /// Fires outward from the tile along its column to both bounds, each hit as nondirect. The tile
    /// itself is left to its own execution.
    /// </summary>
    public void ColumnExecute(Tile _tile, PropertyColor color)
    {
        AudioController.PlaySFX("sound_clear_fruit");

        int x = _tile.x;
        int y = _tile.y;
        EffectController.Instance.GetLineExplosive().Play(_tile.transform.position, color, PrimaryPropertyEffect.COLUMN);


        for (int i = y + 1; i <= RangeY[1]; i++)
        {

            ExecuteTileAt(x, i, true);
        }

        for (int i = y - 1; i >= RangeY[0]; i--)
        {

            ExecuteTileAt(x, i, true);

        }

    }

    /// <summary>
    /// Hits the eight cells around the tile. Cells outside the bounds come back null from GetTileAt
    /// and are skipped.
    /// </summary>
    public void BoomExecute(Tile _tile, PropertyColor color)
    {
        int x = _tile.x;
        int y = _tile.y;

        EffectController.Instance.GetBoomEffect().Play(_tile.transform.position, color);


        for (int i = x - 1; i <= x + 1; i++)
        {
            for (int j = y - 1; j <= y + 1; j++)
            {


                if (i != x || j != y)
                {
                    ExecuteTileAt(i, j, true);
                }

            }
        }
    }

    /// <summary>
    /// Collects every piece of the colour, specials included, executes the trigger tile, and hands
    /// the list to the colour-explosion effect, which is always played in BLUE.
    /// </summary>
    public void ExecuteAllColor(PropertyColor color, Tile tilepos)
    {
        Tile t;
        List<Tile> tl = new List<Tile>();
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.color == color)
                {
                    tl.Add(t);
                }
            }
        }
        tilepos.ExecuteProperty(false, false);
        EffectController.Instance.GetColorsExplosive().Play(tilepos.transform.position, tl, PropertyColor.BLUE, MatchResult.FALSE, PrimaryPropertyEffect.MAGIC);

    }

    /// <summary>
    /// Collects only NORMAL pieces of the colour and also appends _tile, the other tile of the
    /// swap. rs is passed on to the effect.
    /// </summary>
    public void ExecuteAllColor(PropertyColor color, MatchResult rs, Tile _tile, Tile tilepos)
    {
        Tile t;
        List<Tile> tl = new List<Tile>();
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.color == color && t.primaryproperty.effect == PrimaryPropertyEffect.NORMAL)
                {
                    tl.Add(t);
                }
            }
        }
        tl.Add(_tile);
        tilepos.ExecuteProperty(false, false);
        EffectController.Instance.GetColorsExplosive().Play(tilepos.transform.position, tl, PropertyColor.BLUE, rs, PrimaryPropertyEffect.MAGIC);

    }

    /// <summary>
    /// Executes every cell within the bounds, each after a delay that grows with its distance from
    /// startpos.
    /// </summary>
    public void ExecuteAll(Vector2 startpos)
    {
        AudioController.PlaySFX("FireBoomFullScreen");
        for (int x = RangeX[0]; x <= RangeX[1]; x++)
        {
            for (int y = RangeY[0]; y <= RangeY[1]; y++)
            {
                TimingExecute(GetTileAt(x, y), startpos);
            }
        }
    }

    void TimingExecute(Tile _tile, Vector2 startpos)
    {
        float speed = 0.05f;
        float d = Vector2.Distance(startpos, _tile.transform.position);
        // The delay is distance / 0.48 * 0.05 seconds. Example: a tile 0.96 away waits 2 * 0.05 =
        // 0.1 s.
        float t = (d / 0.48f) * speed;

        LeanTween.delayedCall(t, () =>
        {
            _tile.ExecuteProperty(false, true);
        });
    }


    /// <summary>
    /// Collects pieces of color, executes both trigger tiles, and lets the effect turn the
    /// collected pieces into color1.
    /// </summary>
    public void ChangeAllColor(PropertyColor color, PropertyColor color1, Tile _tile, Tile tilepos)
    {
        Tile t;
        List<Tile> tl = new List<Tile>();
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.color == color)
                {
                    tl.Add(t);
                }
            }
        }
        _tile.ExecuteProperty(false, false);
        tilepos.ExecuteProperty(false, false);
        EffectController.Instance.GetColorsExplosive().Play(tilepos.transform.position, tl, color1, MatchResult.FALSE, PrimaryPropertyEffect.MAGICCOLOR);

    }

    /// <summary>
    /// Collects only NORMAL pieces of color and adds _tile to the list. Only tilepos is executed
    /// here.
    /// </summary>
    public void ChangeAllColor(PropertyColor color, PropertyColor color1, MatchResult rs, Tile _tile, Tile tilepos)
    {
        Tile t;
        List<Tile> tl = new List<Tile>();
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (t != null && !t.isNullPrimaryProperty() && t.primaryproperty.color == color && t.primaryproperty.effect == PrimaryPropertyEffect.NORMAL)
                {
                    tl.Add(t);
                }
            }
        }
        tl.Add(_tile);
        tilepos.ExecuteProperty(false, false);
        EffectController.Instance.GetColorsExplosive().Play(tilepos.transform.position, tl, color1, rs, PrimaryPropertyEffect.MAGICCOLOR);
    }


    public void Drop(bool isCount = true)
    {
        // Any hint is cancelled first because pieces are about to move.
        CancelSuggesttion();
        listdropprepare.Clear();
        Tile t;
        Tile tmptile;
        // Marks columns already seeded: one slot per board column, indexed by x.
        bool[] seededColumns = new bool[GameplayController.Width];
        // Rows are scanned from the lowest, so each column's seed is its lowest visible tile that
        // is neither a spawn tile nor a portal entrance and has nothing usable at y - 1. On level
        // 46 every such tile in a column becomes a seed, because there invisible tiles stop the
        // upward walk.
        for (int j = RangeY[0]; j <= RangeY[1]; j++)
        {
            for (int i = RangeX[0]; i <= RangeX[1]; i++)
            {
                t = GetTileAt(i, j);
                if (t != null && !t.isInvisible && t.PortalOut == null && !t.isSpawnTile)
                {
                    if (!seededColumns[i] || GameplayController.Instance.Level == 46)
                    {

                        tmptile = GetTileAt(i, j - 1);

                        if (tmptile == null || tmptile.isInvisible)
                        {
                            listdropprepare.Add(t);
                            seededColumns[i] = true;
                        }
                    }
                }
            }
        }
        // Breadth-first walk upward. A portal exit queues its entrance tile instead of the tile
        // above it. Any other non-spawn tile queues the tile at y + 1 when isAddtoPrepare accepts
        // it. A spawn tile ends its column.
        while (listdropprepare.Count > 0)
        {
            listdropprepare[0].TileCallDrop();

            if (listdropprepare[0].PortalIn != null)
            {
                t = listdropprepare[0].PortalIn;
                listdropprepare.Add(t);

            }
            else if (!listdropprepare[0].isSpawnTile)
            {
                t = GetTileAt(listdropprepare[0].x, listdropprepare[0].y + 1);
                if (isAddtoPrepare(t))
                {
                    listdropprepare.Add(t);
                }
            }
            // Removing from the front keeps first-in, first-out order, so in each column the lower
            // tiles drop before the higher ones.
            listdropprepare.RemoveAt(0);
        }
    }
    /// <summary>
    /// Lets the walk continue to a tile unless it is null, is a portal entrance (those are reached
    /// through their exit instead), or is invisible on level 46.
    /// </summary>
    bool isAddtoPrepare(Tile _tile)
    {
        if (_tile != null && _tile.PortalOut == null)
        {
            if (!_tile.isInvisible || GameplayController.Instance.Level != 46)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Static helper that drops _tile's piece when the piece exists, is not already dropping, is
    /// moveable, and GameUtil.isDropChangeX accepts the tile at y - 1 of root. Returns whether a
    /// drop started.
    /// </summary>
    public static bool DropSpecialCaseTilePrimaryProperty(Tile _tile, Tile root)
    {
        Tile tmp = GetTileAt(root.x, root.y - 1);
        if (_tile != null && !_tile.isNullPrimaryProperty() && !_tile.primaryproperty.isDrop && _tile.primaryproperty.isMoveable && GameUtil.isDropChangeX(tmp))
        {

            _tile.PrimaryPropertyDrop(0);
            return true;
        }
        return false;
    }

    public void CallDropOnTop(int x, int y)
    {
        // Starts drops up a column from (x, y) until it meets an invisible or empty tile. If that
        // stopping tile is a spawn tile, it is told to drop as well.
        Tile t = GetTileAt(x, y);
        if (t != null && !t.isInvisible && !t.isNullPrimaryProperty())
        {
            t.PrimaryPropertyDrop(0);
            CallDropOnTop(x, y + 1);
        }
        else if (t != null && t.isSpawnTile)
        {
            t.PrimaryPropertyDrop(0);
        }
    }

    public void MatchCheckTileListAdd(PrimaryProperty pro)
    {
        MatchCheckTileList.Add(pro);
    }

    public void ExecuteListAfterDrop()
    {
        // Runs every queued piece's DropCompleteMatchCheck without stopping at the first match, so
        // each piece gets its check. If any piece matched, nothing else happens here.
        MatchResult result = MatchResult.FALSE;
        for (int i = 0; i < MatchCheckTileList.Count; i++)
        {
            if (MatchCheckTileList[i].DropCompleteMatchCheck() != MatchResult.FALSE)
            {
                result = MatchResult.TRUE;
            }
        }
        MatchCheckTileList.Clear();
        // No match, so the end of the turn is decided. The win flag is tested before the step
        // count, so a win on the last step still goes to the bonus.
        if (result == MatchResult.FALSE)
        {
            // First time the win flag is seen: the state becomes WIN and the step bonus starts.
            if (GameplayController.isWin && GameManager.GetState() != GameState.WIN)
            {
                GameplayController.CancelSuggesttion();
                GameManager.SetState(GameState.WIN);
                ClearStep();

            }
            else if (GameManager.GetState() < GameState.WIN && GameplayController.Instance.Steps > 0)
            {
                // Each settled turn restores the spawners' per-move budget before anything spawns
                // again.
                ResetspawnerConfigmaxPerMove();
                // Boats move at most once per turn and not while an item is in use. When
                // BoatMovingCount later returns to zero, it calls Drop and Keepplayingcheck.
                if (boatList.Count > 0 && !isBoatMoving && !GameplayController.Instance.isUseItemProcess)
                {
                    MovingBoats();
                }
                else
                {
                    Keepplayingcheck();
                }

            }
            else if (GameManager.GetState() == GameState.WIN)
            {
                // Already in WIN: a bonus round has settled, so ClearStep runs again. It grants
                // more specials while steps remain, otherwise it fires the remaining specials.
                ClearStep();

            }
            else if (GameplayController.Instance.Steps <= 0)
            {
                // No win and no steps left: the level is lost.
                GameManager.SetState(GameState.LOSE);
                GameplayController.Instance.Lose();
                return;
            }

        }

    }
    void Keepplayingcheck()
    {
        // End-of-turn chain in priority order: honey holders, then one Object18 replication per
        // turn, then cake holders, then normal play. Each of the first three comes back here after
        // its animation, either directly or through ExecuteListAfterDrop.
        if (honeyholderList.Count > 0)
        {
            Object117Active();
        }
        else if (isObject18 && isActiveObject18 && !GameplayController.Instance.isUseItemProcess)
        {
            Object18Action();

        }
        else if (CakeHolder.Count > 0)
        {
            Object120Active();
        }
        else
        {
            KeepPlaying();
        }
    }

    void KeepPlaying()
    {
        // Advances the boss countdown, looks for a legal move, clears the item flag, and either
        // resumes play with a hint or reshuffles.
        TurnToStone();
        GetMatchAvaiable();
        GameplayController.Instance.isUseItemProcess = false;
        if (isMoveAvaiable)
        {
            GameManager.SetState(GameState.PLAYING);
            StartSuggesttion();
        }
        else
        {
            RenewBoard(false);
        }
    }

    public void ResetTurn()
    {
        // Clears the per-turn guards for boats and Object18 replication.
        isBoatMoving = false;
        isActiveObject18 = true;
    }


    public void GetMatchAvaiable()
    {
        Tile _tile;

        // Scans columns from the lowest x, each from the lowest y, and stops at the first tile
        // whose swap with a neighbour would match. That pair becomes the hint.
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                _tile = GetTileAt(i, j);
                if (_tile != null)
                {
                    AvaiableTile[0] = _tile.MatchAvaiavleOnNextDoor();
                    if (AvaiableTile[0] != null)
                    {
                        AvaiableTile[1] = _tile;
                        isMoveAvaiable = true;
                        return;
                    }
                }
            }
        }
        // After a full miss, AvaiableTile[0] holds null from the last probe and AvaiableTile[1]
        // keeps whatever tile it held before.
        isMoveAvaiable = false;

    }
    public void RenewBoard(bool isResetAll)
    {
        // Shows the no-move banner, cancels the hint, and starts the reshuffle after 0.5 s.
        UIManager.instance.ShowNomoremove();
        GameplayController.CancelSuggesttion();

        LeanTween.delayedCall(0.5f, () =>
        {
            StartCoroutine(IERenewBoard(isResetAll));
        });

    }
    IEnumerator IERenewBoard(bool isResetAll)
    {
        // Takes every rule-bound piece with an effect below MAGIC off its tile, then deals the
        // pieces back one tile per frame in random order, so no placement makes a match. All other
        // pieces stay where they are.
        List<Tile> renewlist = new List<Tile>();
        List<IPrimaryProperty> renewprimarylist = new List<IPrimaryProperty>();

        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                Tile tmp = GetTileAt(i, j);
                if (tmp != null && !tmp.isNullPrimaryProperty() && tmp.primaryproperty.isRule && tmp.primaryproperty.effect < PrimaryPropertyEffect.MAGIC)
                {
                    renewlist.Add(tmp);
                    renewprimarylist.Add(tmp.primaryproperty);
                    // The tile is emptied, but the piece object stays where it is until it is
                    // reassigned and tweened back.
                    tmp.primaryproperty = null;
                }
            }
        }

        int s;
        Tile t;
        // One frame passes with the pieces off the board before dealing starts.
        yield return null;
        while (renewlist.Count > 0)
        {
            s = UnityEngine.Random.Range(0, renewprimarylist.Count);
            t = renewlist[0];
            t.primaryproperty = renewprimarylist[s];
            // A piece that would match here is drawn again; when none left fits, the reshuffle starts again.
            if (renewlist[0].MatchCheck(true) == MatchResult.FALSE)
            {
                // The accepted piece is reparented to its new tile and slides to the root offset
                // over 0.8 s.
                renewlist[0].primaryproperty.getGameObject().transform.SetParent(renewlist[0].transform);
                // A tile whose top layer is OBJ2NDGQ locks its new piece, the same way
                // CreateGQ2ndProperty does. Any other tile makes the piece moveable.
                if (renewlist[0].SecondPropertyCount > 0 && renewlist[0].getSecondPropertyAt(renewlist[0].SecondPropertyCount - 1).color == PropertyColor.OBJ2NDGQ)
                {
                    renewprimarylist[s].isMoveable = false;
                }
                else
                {
                    renewprimarylist[s].isMoveable = true;
                }
                renewlist.RemoveAt(0);
                renewprimarylist.RemoveAt(s);
                LeanTween.moveLocal(t.primaryproperty.getGameObject(), GameConfig.RootPrimaryPropertyPosition, 0.8f);
            }
            else if (renewprimarylist.TrueForAll(p => { t.primaryproperty = p; return t.MatchCheck(true) != MatchResult.FALSE; }))
            {
                // TrueForAll leaves t holding the last piece it tried. The leftover pieces are put
                // back on the leftover tiles by position so none is lost before RenewBoard starts
                // over.
                for (int i = 0; i < renewlist.Count; i++) renewlist[i].primaryproperty = renewprimarylist[i];
                yield return new WaitForSeconds(0.8f);
                RenewBoard(false);
                yield break;

            }


            yield return null;

        }
        yield return null;
        // A deal with no legal move is reshuffled again after 0.8 s.
        GetMatchAvaiable();

        if (!isMoveAvaiable)
        {
            yield return new WaitForSeconds(0.8f);
            RenewBoard(false);
            yield break;
        }
        // Play resumes only if the game state has not moved past PLAYING meanwhile.
        if (GameManager.GetState() <= GameState.PLAYING)
        {
            UIManager.instance.HideNomoremove();
            yield return new WaitForSeconds(0.8f);
            GameManager.SetState(GameState.PLAYING);
            StartSuggesttion();
        }


    }
    public void StartSuggesttion()
    {
        // Shows the hint after 5 seconds idle. The call is tied to this gameObject so
        // CancelSuggesttion can cancel it by id.
        suggestion = LeanTween.delayedCall(gameObject, 5, Suggesttion);
    }

    public void CancelSuggesttion()
    {
        // With no pending hint, only the highlight removal runs.
        if (suggestion != null)
        {
            LeanTween.cancel(gameObject, suggestion.id);
        }

        if (AvaiableTile[0] != null && !AvaiableTile[0].isNullPrimaryProperty())
        {
            AvaiableTile[0].primaryproperty.highlightsCancel();
        }
        if (AvaiableTile[1] != null && !AvaiableTile[1].isNullPrimaryProperty())
        {
            AvaiableTile[1].primaryproperty.highlightsCancel();
        }
    }

    void Suggesttion()
    {
        // Scans again when the hint fires, since the board may have changed since it was
        // scheduled. If no move is found, the board is reshuffled.
        GetMatchAvaiable();
        if (isMoveAvaiable)
        {
            AvaiableTile[0].primaryproperty.HighLights();
            AvaiableTile[1].primaryproperty.HighLights();
        }
        else
        {
            CancelSuggesttion();
            RenewBoard(false);
        }

    }

    void ClearStep()
    {
        // Step bonus after a win. With steps left, it shows the bonus banner and after 1 s passes
        // addBonusPower to Hidebonustime; with none left it goes straight to ClearPowerTile.
        // pcount restarts so the stagger begins at 0.
        normaltilelist.Clear();
        pcount = 0;
        if (GameplayController.Instance.Steps > 0)
        {
            UIManager.instance.Showbonustime();
            LeanTween.delayedCall(1f, () =>
            {
                UIManager.instance.Hidebonustime(addBonusPower);
            });


        }
        else
        {
            ClearPowerTile();
        }
    }
    void addBonusPower()
    {
        // Turns up to Steps random plain rule pieces into specials, one every 0.1 s, then fires
        // all specials 1 s after the last one. Example: Steps 3 with 10 candidates gives pieces at
        // 0, 0.1 and 0.2 s, and ClearPowerTile at 3 * 0.1 + 1 = 1.3 s. With fewer candidates than
        // steps, the extra steps are kept for the next ClearStep round.
        Tile t;

        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (!t.isNullPrimaryProperty() && t.primaryproperty.effect == PrimaryPropertyEffect.NORMAL && t.primaryproperty.isRule)
                {
                    normaltilelist.Add(t);
                }
            }
        }
        int s;
        int steps = GameplayController.Instance.Steps;
        if (steps > normaltilelist.Count)
        {
            steps = normaltilelist.Count;
        }


        for (; steps > 0; steps--)
        {
            s = UnityEngine.Random.Range(0, normaltilelist.Count);
            // Range(4, 6) over ints returns 4 or 5, so each piece has an even chance of becoming a
            // column special or a MATCH5SAME special.
            MatchResult rs = UnityEngine.Random.Range(4, 6) == 4 ? MatchResult.MATCH4COLLUM : MatchResult.MATCH5SAME;

            // Copied into a local so each delayed call keeps its own tile.
            Tile _tiletmp = normaltilelist[s];

            LeanTween.delayedCall(pcount * 0.1f, () =>
            {
                addBonusPower(_tiletmp, rs);
            });
            pcount++;
            normaltilelist.RemoveAt(s);

        }
        GameplayController.PauseDropCout();

        LeanTween.delayedCall(((pcount * 0.1f) + 1f), () =>
        {
            ClearPowerTile();

        });



    }
    void addBonusPower(Tile _tile, MatchResult rs)
    {


        // Each bonus piece adds 500 points, flies a star from the step counter to the tile
        // carrying the chosen result, and spends one step, which the step display then shows.
        GameplayController.SetScore(500);
        ((FlyingStar)EffectController.Instance.GetFlyingStar()).Play(UIManager.instance.StepLimit.transform.position, _tile, rs, _tile.GetPrimaryColor(), true);
        GameplayController.Instance.Steps--;
        UIManager.GetInstance().UpdateNotify(Notify.STEP, GameplayController.Instance.Steps, 0);

    }

    void ClearPowerTile()
    {
        // Fires every special left on the board. Effects at MAGIC or later in the enum go through
        // ExecuteSingleMagicPower, the others execute directly. With no specials left the level is
        // won. Otherwise the cascade reaches ExecuteListAfterDrop again, which in WIN state calls
        // ClearStep and comes back here.
        Tile t;
        bool isnormal = true;
        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                t = GetTileAt(i, j);
                if (!t.isNullPrimaryProperty() && t.primaryproperty.effect != PrimaryPropertyEffect.NORMAL)
                {
                    if (t.primaryproperty.effect >= PrimaryPropertyEffect.MAGIC)
                    {
                        ExecuteSingleMagicPower(t);
                    }
                    else
                    {
                        t.ExecuteProperty(false, true);
                    }
                    isnormal = false;
                }
            }
        }
        if (isnormal)
        {
            GameplayController.Instance.Win();
        }

    }

    void ExecuteSingleMagicPower(Tile _tile)
    {
        // Gives a leftover magic piece a random colour from the level's distribution. MAGIC clears
        // every piece of that colour, while the other magic effect recolours them to this tile's
        // colour. The tile is then executed itself.
        TokenDistribution td = GameplayController.Instance.levelinfo.board.getRandomTokenDistribution();
        PropertyColor color = GameUtil.GetColorbyId(td.colorid);
        if (_tile.primaryproperty.effect == PrimaryPropertyEffect.MAGIC)
        {
            GameplayController.ExecuteAllColor(color, _tile);
        }
        else
        {
            GameplayController.ChangeAllColor(color, _tile.GetPrimaryColor(), _tile, _tile);


        }
        _tile.ExecuteProperty(false, true);
    }
    public void ClearBoard()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!tiles[i].isNullPrimaryProperty())
            {
                tiles[i].ResetTile();
            }
            tiles[i].GC2ndProperty();
        }
    }

    //Portal
    public void PortalTile(Tile portalOut, IPrimaryProperty pro)
    {
        // A copy with the same colour is built at the exit, and PortalMoving slides it out and
        // returns it to the pool.
        PrimaryProperty copy;
        // A special's copy is made like a plain one: its own spawn would take the tile's real piece.
        if (pro.colorId < 10 || pro.effect >= PrimaryPropertyEffect.ROW)
        {
            copy = CreateNormalPrimaryProperty(portalOut, GameConfig.RootPrimaryPropertyPosition, false);

        }
        else
        {
            copy = CreateHighIdPrimaryProperty(pro.colorId, portalOut, GameConfig.RootPrimaryPropertyPosition, true, false);
        }
        copy.SetInfo(pro.color);
        PortalMoving(copy);
    }

    void PortalMoving(IPrimaryProperty pro)
    {
        // Slides the copy to local y = -0.48 over 0.13 s, keeping its z, then sends it back
        // through GC.
        LeanTween.moveLocal(pro.getGameObject(), new Vector3(0f, -0.48f, pro.getGameObject().transform.localPosition.z), 0.13f).setOnComplete(pro.GC);
    }

    public void SetPortal(Board board)
    {
        int iin, iout;
        // Links each portal pair both ways: the entrance gets PortalOut and the exit gets
        // PortalIn. Drop uses these links to skip entrances as seeds and to jump from an exit to
        // its entrance.
        for (int i = 0; i < board.portals.Count; i++)
        {
            iin = GameUtil.convertIndex(board.portals[i]._in, board.width);
            iout = GameUtil.convertIndex(board.portals[i]._out, board.width);

            tiles[iin].PortalOut = tiles[iout];
            tiles[iout].PortalIn = tiles[iin];
        }
    }

    public void ExeNoRuleNextDoor(Tile tile)
    {
        // Executes the non-rule pieces in the tile's neighbour lists, each at most once while its
        // ExecNextDoor flag is set.
        ExeListNextdoor(tile.NextDoorTileX);
        ExeListNextdoor(tile.NextDoorTileY);
    }

    void ExeListNextdoor(List<Tile> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            ExeTileNoRule(list[i]);
        }
    }
    void ExeTileNoRule(Tile tile)
    {
        if (!tile.isNullPrimaryProperty() && !tile.primaryproperty.isRule)
        {
            // Thrown pieces are skipped unless the tile's top layer is OnTop.
            if (!tile.primaryproperty.isThrow || (tile.SecondPropertyCount > 0 && tile.getSecondPropertyAt(tile.SecondPropertyCount - 1).OnTop))
            {
                if (!tile.ExecNextDoor)
                {
                    tile.ExecuteProperty(true, true);
                    tile.ExecNextDoor = true;
                }
            }
        }
    }

    void conveyorBeltsSetting(LevelInfo lvinfo)
    {
        for (int i = 0; i < lvinfo.board.conveyorBelts.Count; i++)
        {
            CreateConveyorBelts(lvinfo.board.conveyorBelts[i], lvinfo.board);
        }
    }


    void CreateConveyorBelts(ConveyorBelts conveyorbelts, Board board)
    {
        // Builds a belt as a ring. Each tile gets a line layer that points to the previous and
        // next tile, wrapping at the ends, and a level taken from its entry direction, else its
        // exit direction, else 0. Example: with 4 tiles, tile 0's previous is tile 3 and tile 3's
        // next is tile 0.
        ISecondProperty s;
        int a, b;
        int l = 0;
        Tile _pretile = null;
        Tile _Nexttile = null;

        for (int i = 0; i < conveyorbelts.beltTiles.Count; i++)
        {
            l = 0;
            _pretile = null;
            _Nexttile = null;
            if (conveyorbelts.enterDir[i] > 0)
            {
                l = conveyorbelts.enterDir[i];
            }
            else if (conveyorbelts.exitDir[i] > 0)
            {
                l = conveyorbelts.exitDir[i];
            }
            a = i - 1;
            b = i + 1;

            if (a < 0)
            {
                a = conveyorbelts.beltTiles.Count - 1;

            }
            _pretile = conveyorbelts.beltTiles[a];

            if (b >= conveyorbelts.beltTiles.Count)
            {
                b = 0;
            }
            _Nexttile = conveyorbelts.beltTiles[b];


            s = CreateObjectLine2nd(conveyorbelts.beltTiles[i], l, _pretile, _Nexttile);
            // Belt tiles are shown and their Mark hidden, whatever the level data says.
            conveyorbelts.beltTiles[i].isInvisible = false;
            conveyorbelts.beltTiles[i].Mark.SetActive(false);
            // Index into board.tiles with the row counted from the top, the order in which
            // SetTiles reads the level data. An entry of length 1 turns the tile invisible again;
            // any other length gets a boat.
            int t = conveyorbelts.beltTiles[i].x + (8 - conveyorbelts.beltTiles[i].y) * GameplayController.Width;

            if (board.tiles[t].Length == 1)
            {
                conveyorbelts.beltTiles[i].isInvisible = true;
            }
            else
            {
                CreateObject2ndBoat(conveyorbelts.beltTiles[i], conveyorbelts, i);
            }

        }
    }

    public void MovingBoats()
    {
        // Starts every boat, last registered first, and marks boats as moved for this turn.
        isBoatMoving = true;
        for (int i = boatList.Count - 1; i >= 0; i--)
        {
            boatList[i].Moving();
        }
    }

    /// <summary>
    /// When set to zero and boatCheck passes, the board drops, and if no drop is running the
    /// end-of-turn chain continues.
    /// </summary>
    public int BoatMovingCount
    {
        get
        {
            return _BoatMovingCount;
        }
        set
        {

            _BoatMovingCount = value;
            if (_BoatMovingCount == 0 && boatCheck())
            {
                Drop();
                if (GameplayController.DropCout == 0)
                {
                    Keepplayingcheck();
                }
            }

        }
    }
    bool boatCheck()
    {
        // Runs DropCompleteMatchCheck on every boat tile's piece, without stopping early, and
        // returns false if any reports a match.
        bool isok = true;
        for (int i = 0; i < boatList.Count; i++)
        {
            if (!boatList[i]._TileParent.isNullPrimaryProperty() && boatList[i]._TileParent.primaryproperty.DropCompleteMatchCheck() > MatchResult.FALSE)
            {
                isok = false;
            }
        }
        return isok;
    }

    void Object18Action()
    {
        // Cleared first, so the re-entry into Keepplayingcheck skips this step for the rest of the
        // turn.
        isActiveObject18 = false;
        List<Object18PrimaryProperty> l = new List<Object18PrimaryProperty>();
        {
            Tile t;
            for (int i = RangeX[0]; i <= RangeX[1]; i++)
            {
                for (int j = RangeY[0]; j <= RangeY[1]; j++)
                {
                    t = GetTileAt(i, j);
                    if (!t.isInvisible && !t.isNullPrimaryProperty())
                    {
                        // Candidates are Object18 and gum-result pieces whose InSizeCheck fails.
                        // One of them is picked at random to replicate.
                        if (t.GetPrimaryColor() == PropertyColor.OBJECT18 || t.GetPrimaryColor() == PropertyColor.GUMBALL_RESULT)
                        {

                            if (!((Object18PrimaryProperty)t.primaryproperty).InSizeCheck())
                            {
                                l.Add(t.primaryproperty as Object18PrimaryProperty);
                            }

                        }
                    }
                }
            }

        }

        if (l.Count > 0)
        {
            int rt = UnityEngine.Random.Range(0, l.Count);
            l[rt].Replication();
            LeanTween.delayedCall(0.5f, Keepplayingcheck);
        }
        else
        {
            // With no candidate, the chain continues at once, and isObject18 is cleared so later
            // turns skip this step.
            Keepplayingcheck();
            isObject18 = false;
        }

    }


    void Object117Active()
    {
        // Each honey holder throws panels at up to three different plain tiles with no layer,
        // excluding Object97 and Object117 pieces. All holders draw from one shared list, so no
        // two holders share a target. Example: two holders and four targets: the first takes
        // three, the second takes one. The chain resumes through ExecuteListAfterDrop after 1 s.
        List<Tile> t = new List<Tile>();
        Tile _tile;
        for (int i = RangeX[0]; i < RangeX[1] + 1; i++)
        {
            for (int j = RangeY[0]; j < RangeY[1] + 1; j++)
            {
                _tile = GetTileAt(i, j);
                if (_tile != null && !_tile.isNullPrimaryProperty() && _tile.SecondPropertyCount == 0 && _tile.primaryproperty.color != PropertyColor.OBJECT97 && _tile.primaryproperty.color != PropertyColor.OBJECT117)

                {
                    t.Add(_tile);

                }
            }
        }

        for (int i = 0; i < honeyholderList.Count; i++)
        {
            Create3HoneyPanel(honeyholderList[i], t);
        }
        honeyholderList.Clear();
        LeanTween.delayedCall(1f, ExecuteListAfterDrop);
    }

    void Object120Active()
    {
        // Each cake holder throws at up to three different rule-bound tiles, excluding Object121
        // pieces, drawn from one shared list. The chain resumes through CakeFlyingComplete after 1
        // s.
        List<Tile> t = new List<Tile>();
        Tile _tile;
        for (int i = RangeX[0]; i < RangeX[1] + 1; i++)
        {
            for (int j = RangeY[0]; j < RangeY[1] + 1; j++)
            {
                _tile = GetTileAt(i, j);
                if (_tile != null && !_tile.isNullPrimaryProperty() && _tile.primaryproperty.isRule &&  _tile.primaryproperty.color != PropertyColor.OBJECT121)

                {
                    t.Add(_tile);

                }
            }
        }
        for (int i = 0; i < CakeHolder.Count; i++)
        {
            Create3cake(CakeHolder[i], t);
        }
        CakeHolder.Clear();
        LeanTween.delayedCall(1f, CakeFlyingComplete);
    }
    void Create3cake(Tile rootTile,List<Tile> rdlist)
    {
        // Throws up to three cakes, each with a star burst at the holder. The holder is then reset
        // to level 0 even if no target was left.
        for (int i = 0; i < 3; i++)
        {
            if (rdlist.Count > 0)
            {

                EffectController.Instance.whitestar.transform.position = new Vector3(rootTile.transform.position.x, rootTile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
                EffectController.Instance.whitestar.Emit(10);


                int s = UnityEngine.Random.Range(0, rdlist.Count);
                Tile _tiletarget = rdlist[s];
                rdlist.RemoveAt(s);
                CreateFlyCake(rootTile, _tiletarget);


            }

        }

        rootTile.primaryproperty.level = 0;
        rootTile.primaryproperty.SetInfo(120, false);


    }

    void CakeFlyingComplete()
    {
        ExecuteListAfterDrop();
    }

    void CreateFlyCake(Tile rootTile, Tile target)
    {

        // Replaces the target's piece with a pooled Object121, which starts at the holder and is
        // queued for the match check. It flies along an arc whose middle point is 1 unit above the
        // holder, 0.24 toward the target's side and 0.5 nearer in z. The end points are repeated
        // because LeanTween splines use the first and last points only as control points, so the
        // path runs from pstart to pend in 1 s.
        PrimaryProperty p = (PrimaryProperty)target.primaryproperty;
        Vector3 pstart = new Vector3(rootTile.transform.position.x, rootTile.transform.position.y, p.transform.position.z);
        p.GC();

        p = Pool.Instance.GetObject121PrimaryProperty();
        p.isRule = true;
        p.isMoveable = true;
        p.isPower = false;
        target.primaryproperty = p;
        p.transform.SetParent(target.transform);
        p.transform.position = pstart;
        MatchCheckTileListAdd(p);
        Vector3 ptmp;
        Vector3 pend= new Vector3(target.transform.position.x, target.transform.position.y, p.transform.position.z);
        p.gameObject.SetActive(true);
        if (target.transform.position.x < rootTile.transform.position.x)
        {
            ptmp = new Vector3(rootTile.transform.position.x - 0.24f, rootTile.transform.position.y + 1f, p.transform.position.z - 0.5f);
        }
        else
        {
            ptmp = new Vector3(rootTile.transform.position.x + 0.24f, rootTile.transform.position.y + 1f, p.transform.position.z - 0.5f);
        }

        LeanTween.moveSpline(p.gameObject, new Vector3[] {
            pstart,
            pstart,
            ptmp,
            pend,
            pend
        },1f);


    }

    void Create3HoneyPanel(Tile rootTile, List<Tile> rdlist)
    {

        // Each panel thrown resets the holder through Reset. When targets run out, the loop ends
        // early.
        for (int i = 0; i < 3; i++)
        {
            if (rdlist.Count > 0)
            {
                int s = UnityEngine.Random.Range(0, rdlist.Count);
                Tile _tiletarget = rdlist[s];
                rdlist.RemoveAt(s);
                HoneyHolderEffect t = (HoneyHolderEffect)EffectController.Instance.GetHoneyHolderEffect();
                t.Play(_tiletarget, rootTile.transform.position, _tiletarget.transform.position);
                ((Object117PrimaryProperty)rootTile.primaryproperty).Reset();
            }
            else
            {
                break;
            }
        }
    }

    public void AddTurnToStoneList(Tile _tile)
    {
        // Registers a tile as a boss-stage target. SetTiles empties the list before it sets up the
        // tiles.
        TurnToStoneTileList.Add(_tile);
    }
    /// <summary>
    /// Moves left until the next boss stage is applied. Each KeepPlaying lowers it by one through
    /// TurnToStone.
    /// </summary>
    public int counttostore
    {
        get
        {
            return _counttostore;
        }
        set
        {
            _counttostore = value;
        }
    }
    public int _counttostore=1;
    public bool TurnToStone()
    {
        // On boss levels only, counts a move and applies the prepared stage when the count hits
        // zero. Returns whether a stage ran.
        if (TurnToStoneTileList.Count > 0)
        {
            counttostore--;
            if(counttostore == 0)
            {
                ExecuteStage();
                return true;
            }

        }

        return false;
    }

    void ExecuteStage()
    {
        // The first time, no stage is prepared yet, so one is fetched (adding its moveIdx) and one
        // more move is taken off. Example: a count of 0 and a first stage with moveIdx 3 leave 2.
        // AddObject then prepares that stage and applies it 0.8 s later.
        if (NextStage == null)
        {
            NextStage = getAddObjectStage();
            counttostore--;
        }

        AddObject(NextStage);
    }
    stage getAddObjectStage()
    {
        // Pops the next stage, refilling the queue with the looping stages when it empties, and
        // adds the stage's moveIdx to the countdown. Mode-0 stages are skipped recursively, but
        // their moveIdx still counts, so they only delay the next real stage.
        stage _stage = stagelist[0];
        stagelist.RemoveAt(0);
        if (stagelist.Count == 0)
        {
            stagelist.AddRange(GameplayController.Instance.levelinfo.bossbattle.loopingStages);
        }
        counttostore += _stage.moveIdx;

        if (_stage.mode == 0)
        {
            _stage = getAddObjectStage();
        }
        return _stage;
    }
    void PrepareAddObject(stage _stage)
    {
        // Mode 1 picks random tiles for sugar, mode 2 picks stone targets, and any other mode
        // picks nothing.
        switch (_stage.mode)
        {
            case 1:
                PrepareSugarList(_stage.noTiles);
                break;
            case 2:
                PrepareToStoneList(_stage);
                break;
        }

    }
    void AddObject(stage _stage)
    {
        // Applies a stage in two phases. With no tiles prepared, it prepares and marks them, then
        // retries after 0.8 s. With tiles prepared, it converts them, clears the marks and the
        // list, fetches the next stage, and prepares that one after 0.5 s so its marks show while
        // the player moves.
        if (_stage.mode > 0)
        {

            if (PrepareTurnToStoneTileList.Count == 0)
            {
                PrepareAddObject(_stage);
                LeanTween.delayedCall(0.8f, () => { AddObject(_stage); });
                return;
            }

            switch (_stage.mode)
            {

                case 1:
                    AddSugar();
                    break;
                case 2:
                    AddObstructions(_stage);
                    break;
            }
            EffectController.Instance.ResetTileEffect();
            PrepareTurnToStoneTileList.Clear();
            NextStage = getAddObjectStage();
            LeanTween.delayedCall(0.5f, () => { PrepareAddObject(NextStage); });
        }
    }

    void AddSugar()
    {
        // Only plain rule pieces with no layer turn into sugar. Other prepared tiles are left as
        // they are.
        for (int i = 0; i < PrepareTurnToStoneTileList.Count; i++)
        {
            if (!PrepareTurnToStoneTileList[i].isNullPrimaryProperty() && PrepareTurnToStoneTileList[i].primaryproperty.effect == PrimaryPropertyEffect.NORMAL && PrepareTurnToStoneTileList[i].primaryproperty.isRule && PrepareTurnToStoneTileList[i].SecondPropertyCount == 0)
            {
                CreateSugar(PrepareTurnToStoneTileList[i]);
            }
        }
    }

    public void CreateSugar(Tile _tile)
    {
        // Swaps the piece for a plain one whose id is the sugar id of the old piece's colour.
        IPrimaryProperty tmp = _tile.primaryproperty;
        PropertyColor color = tmp.color;
        _tile.primaryproperty = null;
        tmp.GC();
        PrimaryProperty p = CreateNormalPrimaryProperty(_tile, GameConfig.RootPrimaryPropertyPosition);
        p.SetInfo(GameUtil.getSugarColorId(color), true);
    }
    void PrepareSugarList(int noTiles)
    {
        // Picks up to noTiles random visible tiles within the bounds, without repeats, and plays
        // mark 1 on each.
        List<Tile> t = getInSizeRangeTileList();
        int index;
        while (PrepareTurnToStoneTileList.Count < noTiles && t.Count > 0)
        {
            index = UnityEngine.Random.Range(0, t.Count);
            if (!t[index].isInvisible)
            {
                PrepareTurnToStoneTileList.Add(t[index]);
                ((TileEffect)EffectController.Instance.GetTileEffect()).Play(1, t[index].transform.position);
            }
            t.RemoveAt(index);
        }
    }
    List<Tile> getInSizeRangeTileList()
    {
        // Every cell within the bounds, visible or not.
        List<Tile> result = new List<Tile>();

        for (int i = RangeX[0]; i <= RangeX[1]; i++)
        {
            for (int j = RangeY[0]; j <= RangeY[1]; j++)
            {
                result.Add(GetTileAt(i, j));
            }

        }
        return result;
    }
    void PrepareToStoneList(stage _stage)
    {
        int index;
        // Picks up to noTiles different tiles from TurnToStoneTileList at random, fewer when that
        // list is shorter, and plays mark 2 on each.
        List<Tile> l = new List<Tile>();
        l.AddRange(TurnToStoneTileList);
        while (PrepareTurnToStoneTileList.Count < _stage.noTiles)
        {
            if (l.Count > 0)
            {
                index = UnityEngine.Random.Range(0, l.Count);
                PrepareTurnToStoneTileList.Add(l[index]);
                ((TileEffect)EffectController.Instance.GetTileEffect()).Play(2, l[index].transform.position);
                l.RemoveAt(index);
            }
            else
            {
                break;
            }
        }
    }

    void AddObstructions(stage _stage)
    {
        // blockerType picks the blocker: 0 is Object89, 1 is a gum ball, 2 is a GQ cover, 3 is a
        // gum result. Any other value adds nothing.
        switch (_stage.blockerType)
        {
            case 0:
                createBlockerType0(_stage.blockerLevel);
                break;
            case 1:
                createBlockerType1(_stage.blockerLevel);
                break;
            case 2:
                createBlockerType2(_stage.blockerLevel);
                break;
            case 3:
                createBlockerType3(_stage.blockerLevel);
                break;
        }
    }

    void createBlockerType1(int blocklevel)
    {
        // Level 3 maps to 2 and every other level passes through unchanged. Example: blockerLevel
        // 3 gives level-2 gum balls, and blockerLevel 2 stays 2.
        int blocklevelTmp = blocklevel;
        switch (blocklevelTmp)
        {
            case 1:
                blocklevelTmp = 1;
                break;
            case 3:
                blocklevelTmp = 2;
                break;
        }

        for (int i = 0; i < PrepareTurnToStoneTileList.Count; i++)
        {
            IPrimaryProperty tmp = PrepareTurnToStoneTileList[i].primaryproperty;
            PrepareTurnToStoneTileList[i].primaryproperty = null;
            tmp.GC();
            CreateObjectGumBall(PrepareTurnToStoneTileList[i], GameConfig.RootPrimaryPropertyPosition, blocklevelTmp);
        }

    }

    void createBlockerType2(int blocklevel)
    {
        // Covers only tiles that have no layer yet. The cover locks the piece beneath it.
        for (int i = 0; i < PrepareTurnToStoneTileList.Count; i++)
        {
            if (PrepareTurnToStoneTileList[i].SecondPropertyCount == 0)
            {
                CreateGQ2ndProperty(PrepareTurnToStoneTileList[i], blocklevel);
            }

        }
    }
    void createBlockerType3(int blocklevel)
    {
        for (int i = 0; i < PrepareTurnToStoneTileList.Count; i++)
        {
            // Replaces each prepared tile's piece with a gum result at blockerLevel.
            IPrimaryProperty tmp = PrepareTurnToStoneTileList[i].primaryproperty;
            PrepareTurnToStoneTileList[i].primaryproperty = null;
            tmp.GC();
            CreateObjectGumResult(PrepareTurnToStoneTileList[i], GameConfig.RootPrimaryPropertyPosition, blocklevel);
        }
    }
    void createBlockerType0(int blocklevel)
    {
        for (int i = 0; i < PrepareTurnToStoneTileList.Count; i++)
        {
            // Replaces each prepared tile's piece with an Object89 at blockerLevel.
            IPrimaryProperty tmp = PrepareTurnToStoneTileList[i].primaryproperty;
            PrepareTurnToStoneTileList[i].primaryproperty = null;
            tmp.GC();
            CreateObject89(PrepareTurnToStoneTileList[i], GameConfig.RootPrimaryPropertyPosition, blocklevel);
        }
    }

    PrimaryProperty CreateObject12(Tile _tile, Vector3 pos, int level)
    {

        // Fixed blocker at the given level (1 to 5 for ids 12 to 16), set up with the OBJECT12_1
        // sprite. It does not fall and is neither rule-bound nor moveable.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject12PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT12_1, level, false, false);
        _PrimaryProperty.SetInfo(12, true);
        _PrimaryProperty.isDrop = false;
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject17(Tile _tile, Vector3 pos, bool issettotile = true)
    {

        // Base for ids 17, 45 and 46: a thrown, non-falling, non-rule piece. With issettotile
        // false it is built but not placed on the tile.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject17PrimaryProperty();
        if (issettotile) SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT17, 1, false, true);
        _PrimaryProperty.isThrow = true;
        _PrimaryProperty.isDrop = false;
        _PrimaryProperty.isRule = false;
        _PrimaryProperty._color = PropertyColor.OBJECT17;

        return _PrimaryProperty;
    }

    public PrimaryProperty CreateObject18(Tile _tile, Vector3 pos, int level, bool settotile = true)
    {

        // Replicating piece. Creating one turns on the Object18 step of the end-of-turn chain.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject18PrimaryProperty();
        if (settotile) SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT18, level, false, false);
        _PrimaryProperty.SetInfo(18, true);
        isObject18 = true;
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject45(Tile _tile, Vector3 pos, bool issettotile = true)
    {
        // Object17 setup given the OBJECT45 colour.
        PrimaryProperty _PrimaryProperty = CreateObject17(_tile, pos, issettotile);
        _PrimaryProperty.SetInfo(PropertyColor.OBJECT45);
        _PrimaryProperty.isThrow = true;
        _PrimaryProperty.isDrop = false;
        _PrimaryProperty.isRule = false;
        _PrimaryProperty._color = PropertyColor.OBJECT45;
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject46(Tile _tile, Vector3 pos, bool issettotile = true)
    {
        // Object17 setup given the OBJECT46 colour.
        PrimaryProperty _PrimaryProperty = CreateObject17(_tile, pos, issettotile);
        _PrimaryProperty.SetInfo(PropertyColor.OBJECT46);
        _PrimaryProperty.isThrow = true;
        _PrimaryProperty.isDrop = false;
        _PrimaryProperty.isRule = false;
        _PrimaryProperty._color = PropertyColor.OBJECT46;
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject50(Tile _tile, Vector3 pos, int level, bool settotile = true)
    {

        // Used for ids 50, 78 and 79 at levels 1 to 3. It is not rule-bound but is moveable.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject50PrimaryProperty();
        if (settotile) SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT50_1, level, false, true);
        _PrimaryProperty.SetInfo(50, true);
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject77(Tile _tile, Vector3 pos, bool settotile = true)
    {

        // Rule-bound and moveable, but with isPower false, so GetRandomTileByList never picks it.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject77PrimaryProperty();
        if (settotile) SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT77, 1, true, true);
        _PrimaryProperty.SetInfo(77, false);
        _PrimaryProperty.isPower = false;
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject89(Tile _tile, Vector3 pos, int level)
    {
        // Fixed blocker at levels 1 to 5, also used by boss blocker type 0.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject89PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT89_1, level, false, false);
        _PrimaryProperty.SetInfo(89, false);
        return _PrimaryProperty;
    }
    PrimaryProperty CreateObject117(Tile _tile, Vector3 pos)
    {
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject117PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT117, 0, false, false);
        _PrimaryProperty.SetInfo(117, false);
        return _PrimaryProperty;
    }
    PrimaryProperty CreateObject120(Tile _tile, Vector3 pos)
    {
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject120PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT120, 0, false, false);
        _PrimaryProperty.SetInfo(120, false);
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject121(Tile _tile, Vector3 pos)
    {
        // Rule-bound and moveable, but with isPower false, so GetRandomTileByList skips it.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject121PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT121, 0, true, true);
        _PrimaryProperty.isPower = false;
        _PrimaryProperty.SetInfo(121, false);
        return _PrimaryProperty;
    }


    PrimaryProperty CreateObject107(Tile _tile, Vector3 pos)
    {
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject107PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT107, 1, true, true);
        return _PrimaryProperty;
    }

    PrimaryProperty CreateObject97(Tile _tile, Vector3 pos)
    {
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObject97PrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.OBJECT97, 1, false, false);
        _PrimaryProperty.SetInfo(97, false);
        return _PrimaryProperty;
    }


    PrimaryProperty CreateObjectGumBall(Tile _tile, Vector3 pos, int level)
    {
        // Gum ball at the given level; moveable but not rule-bound. SetInfo receives 94 whatever
        // the level.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObjectGumBallPrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.GUMBALL_1, level, false, true);
        _PrimaryProperty.SetInfo(94, true);
        return _PrimaryProperty;
    }

    public PrimaryProperty CreateObjectGumResult(Tile _tile, Vector3 pos, int level)
    {
        // A gum result also turns on the Object18 step, since Object18Action treats it as able to
        // replicate.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetObjectGumResultPrimaryProperty();
        SetPrimaryToTile(_tile, _PrimaryProperty, pos, PropertyColor.GUMBALL_RESULT, level, false, false);
        _PrimaryProperty.SetInfo(108, true);
        isObject18 = true;
        return _PrimaryProperty;
    }
    PrimaryProperty CreateNullObject(Tile _tile)
    {
        // Thrown, powerless piece with the NULLOBJECT colour.
        PrimaryProperty _PrimaryProperty = Pool.Instance.GetNormalPrimaryProperty();
        _PrimaryProperty.SetInfo(PropertyColor.NULLOBJECT);
        SetPrimaryToTile(_tile, _PrimaryProperty, GameConfig.RootPrimaryPropertyPosition, PropertyColor.NULLOBJECT, 1, false, false);
        _PrimaryProperty.isPower = false;
        _PrimaryProperty.isThrow = true;
        return _PrimaryProperty;
    }

    void SetPrimaryToTile(Tile _tile, PrimaryProperty _primaryproperty, Vector3 pos, PropertyColor _color, int level, bool _isRule, bool _isMoveable)
    {

        // Shared placement step: makes the piece the tile's piece, sets its flags and level, picks
        // its sprite from the colour's enum value, and positions it.
        _tile.primaryproperty = _primaryproperty;
        _primaryproperty._isRule = _isRule;
        _primaryproperty._isMoveable = _isMoveable;
        _primaryproperty._level = level;
        _primaryproperty.SetSprite((int)_color);
        SetPrimaryPosition(_tile, _primaryproperty, pos);
    }

    void SetPrimaryPosition(Tile _tile, IPrimaryProperty p, Vector3 pos)
    {
        // Parents, positions and activates the piece without touching the tile's piece reference.
        // A null piece is ignored.
        if (p != null)
        {
            p.getGameObject().transform.SetParent(_tile.transform);
            p.getGameObject().transform.localPosition = pos;
            p.getGameObject().SetActive(true);

        }
    }



    public ISecondProperty CreateHoneyPanel(Tile _tile, bool isStart = true)
    {
        // Honey layer placed under any top cover. When not created at level start, it scales in
        // from zero over 0.2 s.
        ISecondProperty _secondproperty = null;
        _secondproperty = Pool.Instance.getHoneypanel();
        if (!isStart)
        {
            _secondproperty.gameobject.transform.localScale = Vector3.zero;
            LeanTween.scale(_secondproperty.gameobject, Vector3.one, 0.2f);
        }
        _secondproperty.color = PropertyColor.HONEY;
        _secondproperty.OnTop = false;


        Set2ndPropertyPosition(_tile, _secondproperty);
        return _secondproperty;
    }

    public ISecondProperty CreateBQ2ndProperty(Tile _tile)
    {


        ISecondProperty _secondproperty = null;
        _secondproperty = Pool.Instance.getBQpanel();
        Set2ndPropertyPosition(_tile, _secondproperty);

        return _secondproperty;
    }

    public ISecondProperty CreateGQ2ndProperty(Tile _tile, int level)
    {
        // Top cover appended last at the given level. It locks the piece beneath it.
        ISecondProperty _secondproperty = null;
        _secondproperty = Pool.Instance.getObject2ndGQ();
        _secondproperty.level = level;
        _secondproperty.OnTop = true;
        SetTop2ndPropertyPosition(_tile, _secondproperty);
        if (!_tile.isNullPrimaryProperty())
        {
            _tile.primaryproperty.isMoveable = false;
        }
        _secondproperty.setInfo();
        return _secondproperty;
    }

    void Set2ndPropertyPosition(Tile _tile, ISecondProperty i)
    {
        // Keeps OnTop covers above everything else: a new layer goes just under the top one when
        // that one is OnTop, otherwise it is appended. Its z is -0.01 times the layer count after
        // insertion. Example: a tile with two layers gets the new one at z -0.03.
        if (_tile.SecondPropertyCount > 0 && _tile.getSecondPropertyAt(_tile.SecondPropertyCount - 1).OnTop)
        {
            _tile.InsertSecondProperty(_tile.SecondPropertyCount - 1, i);
        }
        else
        {
            _tile.AddSecondProperyty(i);
        }
        i.gameobject.transform.parent = _tile.transform;
        i.gameobject.transform.localPosition = new Vector3(0f, 0f, -0.01f * _tile.SecondPropertyCount);
        i.gameobject.SetActive(true);

    }


    void SetTop2ndPropertyPosition(Tile _tile, ISecondProperty i)
    {

        // Appends as the topmost layer, placed 0.01 in front of the piece's root z.
        _tile.AddSecondProperyty(i);
        i.gameobject.transform.parent = _tile.transform;
        i.gameobject.transform.localPosition = new Vector3(0f, 0f, -0.01f + GameConfig.RootPrimaryPropertyPosition.z);
        i.gameobject.SetActive(true);

    }




    void CreateHideItems(LevelInfo lvinfo)
    {
        // Places as many hidden items as the first OBJECTID7TYPE1 goal asks for. Fixed rects are
        // used in order first, then random rects without repeats. Each item goes under the tile at
        // the rect's x, y, and a 1x1 rect also calls SetSize1Parent.
        int id7type1count = 0;

        List<Rect> lid7type1 = new List<Rect>();
        List<Rect> lid7type1tmp = new List<Rect>();

        lid7type1.AddRange(lvinfo.board.hiddenItems);
        lid7type1tmp.AddRange(lvinfo.board.randomHiddenItems);

        foreach (Goal goal in lvinfo.objective.primary)
        {
            if (goal.color == PropertyColor.OBJECTID7TYPE1)
            {
                id7type1count = goal.value;
                break;
            }
        }

        Object2ndid7type1 t;

        Rect tmp = new Rect();

        int s = 0;
        Tile tmptile;
        for (; s < id7type1count; s++)
        {
            t = (Object2ndid7type1)Pool.Instance.GetObject2ndId7Type1();
            if (lid7type1.Count > 0)
            {
                tmp = lid7type1[0];
                t.rect = tmp;
                lid7type1.RemoveAt(0);
            }
            else if (lid7type1tmp.Count > 0)

            {
                int index = UnityEngine.Random.Range(0, lid7type1tmp.Count);
                tmp = lid7type1tmp[index];
                t.rect = tmp;
                lid7type1tmp.RemoveAt(index);
            }
            tmptile = GetTileAt((int)tmp.x, (int)tmp.y);
            t.gameobject.SetActive(true);
            t.gameobject.transform.SetParent(tmptile.transform);

            t.gameobject.transform.localPosition = new Vector3(0, 0, -0.009f);
            t.setInfo();
            if (t.rect.width * t.rect.height == 1)
            {
                t.SetSize1Parent(tmptile);
            }

        }
    }


    public ISecondProperty CreateObject2ndBA(Tile _tile, int level)
    {
        // Clears hidenItems before placing, then applies the level.
        ISecondProperty _ba = Pool.Instance.getObject2ndBA();
        ((Object2ndBA)_ba).hidenItems = null;
        Set2ndPropertyPosition(_tile, _ba);
        _ba.level = level;
        _ba.setInfo();
        return _ba;
    }

    public ISecondProperty CreateObject2ndCQ(Tile _tile, int level)
    {
        ISecondProperty _cq = Pool.Instance.getObject2ndCQ();
        Set2ndPropertyPosition(_tile, _cq);
        _cq.level = level;
        _cq.setInfo();
        return _cq;


    }

    public ISecondProperty CreateObjectLine2nd(Tile _tile, int level, Tile _preTile, Tile _NextTile)
    {
        // Belt line layer inserted at the bottom of the stack, with z -0.005 per layer already
        // present and no rotation.
        ISecondProperty _line2ndobject = Pool.Instance.GetLine2ndObject();
        _line2ndobject.gameobject.transform.parent = _tile.transform;
        _line2ndobject.gameobject.transform.localPosition = new Vector3(0f, 0f, -0.005f * _tile.SecondPropertyCount);
        _line2ndobject.gameobject.transform.localEulerAngles = Vector3.zero;

        _line2ndobject.gameobject.SetActive(true);
        _tile.InsertSecondProperty(0, _line2ndobject);
        _line2ndobject.level = level;
        ((ObjectLine2nd)_line2ndobject).Parent = _tile;
        ((ObjectLine2nd)_line2ndobject).Previous = _preTile;
        ((ObjectLine2nd)_line2ndobject).Next = _NextTile;
        _line2ndobject.setInfo();


        return _line2ndobject;
    }

    public ISecondProperty CreateObject2ndBoat(Tile _tile, ConveyorBelts conveyorbelts, int conveyorbeltIndex)
    {
        // Boat inserted at layer index 1, directly above the belt line at index 0, and registered
        // for MovingBoats and boatCheck.
        ISecondProperty _line2ndobject = Pool.Instance.Get2ndBoat();

        _tile.InsertSecondProperty(1, _line2ndobject);
        _line2ndobject.gameobject.transform.parent = _tile.transform;
        _line2ndobject.gameobject.transform.localPosition = new Vector3(0f, 0f, -0.008f);
        _line2ndobject.gameobject.SetActive(true);
        ((Object2ndBoat)_line2ndobject).conveyorbeltIndex = conveyorbeltIndex;
        ((Object2ndBoat)_line2ndobject).conveyorbelts = conveyorbelts;
        ((Object2ndBoat)_line2ndobject)._TileParent = _tile;
        boatList.Add((Object2ndBoat)_line2ndobject);

        return _line2ndobject;
    }
    public ISecondProperty CreateObject2ndCAB3(Tile _tile, int level)
    {
        // Top cover that makes the piece beneath non-rule and immobile.
        ISecondProperty _cq = Pool.Instance.Get2ndCAB3();
        SetTop2ndPropertyPosition(_tile, _cq);
        _cq.level = level;
        _cq.setInfo();
        if (!_tile.isNullPrimaryProperty())
        {
            _tile.primaryproperty.isRule = false;
            _tile.primaryproperty.isMoveable = false;
        }
        return _cq;


    }


    //border
    void CreateBorder()
    {

        // Only tiles that are not empty themselves get borders, drawn on each side that faces an
        // empty tile or the area outside the bounds.
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!isCreateBorder(tiles[i]))
            {
                SetTileBorder(tiles[i]);
            }
        }
    }


    void SetTileBorder(Tile _tile)
    {
        // Edges use sprite 49, mirrored or rotated per side. Sprite 132 is added at a corner where
        // both adjoining edges are open and the diagonal cell is empty too. Example: a tile in the
        // left column and top row of the bounds gets left and top edges and, with nothing
        // diagonal, the x - 1, y + 1 corner.
        Tile prevTile = GetTileAt(_tile.x - 1, _tile.y);
        bool isprevborder = false;
        bool issnexttborder = false;
        bool istopborder = false;
        bool isbottomborder = false;
        if (isCreateBorder(prevTile))
        {
            isprevborder = true;
            SetBorder(_tile, 49, Vector3.one, Vector3.zero);
        }
        prevTile = GetTileAt(_tile.x + 1, _tile.y);
        if (isCreateBorder(prevTile))
        {
            issnexttborder = true;
            SetBorder(_tile, 49, new Vector3(-1, 1, 1), Vector3.zero);
        }
        prevTile = GetTileAt(_tile.x, _tile.y + 1);
        if (isCreateBorder(prevTile))
        {
            istopborder = true;
            SetBorder(_tile, 49, Vector3.one, new Vector3(0, 0, -90));
        }
        prevTile = GetTileAt(_tile.x, _tile.y - 1);
        if (isCreateBorder(prevTile))
        {
            isbottomborder = true;
            SetBorder(_tile, 49, Vector3.one, new Vector3(0, 0, 90));
        }

        if (istopborder && isprevborder)
        {
            prevTile = GetTileAt(_tile.x - 1, _tile.y + 1);
            if (isCreateBorder(prevTile))
            {
                SetBorder(_tile, 132, Vector3.one, Vector3.zero);
            }
        }

        if (isbottomborder && isprevborder)
        {
            prevTile = GetTileAt(_tile.x - 1, _tile.y - 1);
            if (isCreateBorder(prevTile))
            {
                SetBorder(_tile, 132, new Vector3(1, -1, 1), Vector3.zero);
            }
        }

        if (istopborder && issnexttborder)
        {
            prevTile = GetTileAt(_tile.x + 1, _tile.y + 1);
            if (isCreateBorder(prevTile))
            {
                SetBorder(_tile, 132, new Vector3(-1, 1, 1), Vector3.zero);
            }
        }
        if (isbottomborder && issnexttborder)
        {
            prevTile = GetTileAt(_tile.x + 1, _tile.y - 1);
            if (isCreateBorder(prevTile))
            {
                SetBorder(_tile, 132, new Vector3(-1, -1, 1), Vector3.zero);
            }
        }

    }
    bool isCreateBorder(Tile t)
    {
        // Empty means outside the bounds, or invisible with no piece and no layer.
        if (t == null || (t.isNullPrimaryProperty() && t.SecondPropertyCount == 0 && t.isInvisible))
        {
            return true;
        }
        return false;
    }
    void SetBorder(Tile _tile, int spriteid, Vector3 scale, Vector3 angle)
    {
        // Takes a border for the sprite id from the pool and places it at the tile's x, y, keeping
        // the border object's own z.
        GameObject obj = null;
        obj = Pool.Instance.GetBorder(spriteid);
        obj.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, obj.transform.position.z);
        obj.transform.localEulerAngles = angle;
        obj.transform.localScale = scale;
    }

    /// <summary>
    /// Every active child is returned to the pool stack. Inactive ones are already in it.
    /// </summary>
    void GCBorder()
    {
        {
            GameObject obj;
            for (int i = 0; i < borderparent.childCount; i++)
            {
                obj = borderparent.GetChild(i).gameObject;
                if (!obj.activeSelf)
                    continue;
                obj.SetActive(false);
                // Scale and rotation are reset along with the deactivation.
                obj.transform.localScale = Vector3.one;
                obj.transform.localEulerAngles = Vector3.zero;
                Pool.Instance.borderstack.Add(obj);
            }
        }
    }
}
