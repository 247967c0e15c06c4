/*
 * Keeps the playfield grid of blocks, ball adders and bell sounds as pooled game objects, and runs
 * each wave of a stage. CreateWave raises the stage and records highscore and achievements. It
 * spawns new blocks, one adder and sometimes a field item in row 0, then moves everything down.
 * The other methods damage blocks by row, column or at random. BreakBlockAll ends the turn through
 * a short coroutine. SaveUserdata and LoadUserdata turn the grid into nine row arrays per value
 * and back. The lists act as pools: an inactive object is free for reuse, and only active ones
 * count as being on the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BlockManager : Singleton<BlockManager>
{
    public GameObject holderSample = null;
    public GameObject adderSample = null;
    public GameObject beamSample = null;
    public GameObject bellSample = null;
    public GameObject boomSample = null;
    public GameObject[] blockSamples = null;

    /// <summary>
    /// Pool of every block ever created; inactive entries are free slots that CreateNewBlock
    /// reuses.
    /// </summary>
    [System.NonSerialized]
    public List<BlockHolder> blockCont = null;
    /// <summary>
    /// Pool of ball adders, reused the same way as blockCont.
    /// </summary>
    [System.NonSerialized]
    public List<BallAdder> adderCont = null;
    public Color[] stepColor = null;
    public Sprite[] triSprite = null;
    public Sprite[] triShadow = null;

    public AudioClip[] blockBells = null;
    /// <summary>
    /// Pool of bell sound objects, capped at ten by RingBell.
    /// </summary>
    [System.NonSerialized]
    public List<BellDisableer> bellCont = null;

    public UILabel scoreText = null;
    [System.NonSerialized]
    public D_Int32 stage = 0;

    public int startStage = 0;
    public Transform blockParent = null;

    public GameObject clearEffect = null;
    public GameObject nuRecordEffect = null;

    /// <summary>
    /// Guards GameStart1 so a fresh game is only set up once.
    /// </summary>
    private bool playing = false;
    /// <summary>
    /// Set when the all-clear reward has been given for the current wave; CreateWave resets it so
    /// the reward can be earned once per wave.
    /// </summary>
    private bool rewarded = false;

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// Creates the three pool lists on first use or empties them otherwise. Clear only drops the
    /// references; it does not destroy or deactivate any objects that were in them. This must run
    /// before any Create method, because those index the lists.
    /// </summary>
    public void GameStart()
    {
        if (blockCont == null)
        {
            blockCont = new List<BlockHolder>();
        }
        else
        {
            blockCont.Clear();
        }

        if (adderCont == null)
        {
            adderCont = new List<BallAdder>();
        }
        else
        {
            adderCont.Clear();
        }

        if (bellCont == null)
        {
            bellCont = new List<BellDisableer>();
        }
        else
        {
            bellCont.Clear();
        }
    }

    public void GameStart1()
    {
        // A new game starts only when a load was tried and failed and no game is running. The
        // first wave uses startStage plus one, because CreateWave increments stage before using
        // it. It spawns two blocks and is saved right away. Every other case rebuilds the board
        // from the saved user data.
        if (DataManager.Instance.loadTry && 
            !DataManager.Instance.loadSuccess &&
            !playing)
        {
            stage = startStage;
            CreateWave(2);
            DataManager.Instance.Save_userdata();
            playing = true;
        }
        else
        {
            BlockManager.Instance.LoadUserdata(DataManager.Instance.userData);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Counts only active adders, since inactive ones are just pooled objects waiting to be reused.
    /// </summary>
    public int GetAdderCount()
    {
        int count = 0;
        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Places an adder at grid cell (_xPoint, _yPoint). The position is g_BlockStartX + _xPoint *
    /// g_BlockTermX horizontally and g_BlockStartY + _yPoint * g_BlockTermY vertically. The first
    /// inactive pooled adder is reused; if none is free, a new one is instantiated under
    /// blockParent and its id is its index in adderCont.
    /// </summary>
    public void CreateNewAdder(int _xPoint, int _yPoint)
    {
        bool exist = false;
        GameObject holder = null;
        BallAdder adder = null;
        for (int i = 0; i < adderCont.Count; i++)
        {
            if (!adderCont[i].gameObject.activeInHierarchy)
            {
                holder = adderCont[i].gameObject;
                adder = adderCont[i];
                holder.SetActive(true);
                holder.transform.localScale = new Vector3(100f, 100f);
                holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
                exist = true;
                break;
            }
        }

        if (!exist)
        {
            holder = GameObject.Instantiate(adderSample) as GameObject;
            holder.transform.parent = blockParent;
            holder.transform.localScale = new Vector3(100f, 100f);
            holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
            holder.name = "Adder_" + adderCont.Count;
            adder = holder.GetComponent<BallAdder>();
            adder.id = adderCont.Count;
            adderCont.Add(adder);
        }

        // The grid coordinates and feed are reset here for both reused and new adders, so a
        // recycled adder keeps no old state.
        if (adder != null)
        {
            adder.mapX = _xPoint;
            adder.mapY = _yPoint;
            adder.feed = 1;
        }
    }

    /// <summary>
    /// Places a block at a grid cell the same way CreateNewAdder does. The block is reused from the
    /// pool when possible, then set up with Init. Its Glood is set afterwards and doubled when
    /// _doub is set: _glood 8 with _doub gives 16.
    /// </summary>
    public void CreateNewBlock(int _kind, int _xPoint, int _yPoint, int _glood, bool _doub = false)
    {
        bool exist = false;
        GameObject holder = null;
        BlockHolder block = null;
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (!blockCont[i].gameObject.activeInHierarchy)
            {
                holder = blockCont[i].gameObject;
                block = blockCont[i];
                holder.SetActive(true);
                holder.transform.localScale = new Vector3(GlobalDefines.g_BlockScaleX, GlobalDefines.g_BlockScaleY);
                holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
                exist = true;
                break;
            }
        }

        if (!exist)
        {
            holder = GameObject.Instantiate(holderSample) as GameObject;
            holder.transform.parent = blockParent;
            holder.transform.localScale = new Vector3(GlobalDefines.g_BlockScaleX, GlobalDefines.g_BlockScaleY);
            holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
            holder.name = "Block_" + blockCont.Count;
            block = holder.GetComponent<BlockHolder>();
            block.id = blockCont.Count;
            blockCont.Add(block);
        }

        if (block != null)
        {
            block.Init(_kind, _xPoint, _yPoint);
            block.Glood = (_doub ? _glood * 2 : _glood);
        }
    }

    /// <summary>
    /// Raises the stage and spawns a new row 0. The one-flag-per-column array makes sure blocks,
    /// the adder and any item never share a column in this wave.
    /// </summary>
    public void CreateWave(int _count)
    {
        bool[] createPoint = new bool[7];

        stage++;
        PlayerManager.Instance.lastPlayedStage = stage;
        rewarded = false;
        // The highscore is only updated while a nickname is set. When no highscore exists yet,
        // bestBreak is set first, so the new-record effect is skipped on the very first record.
        // Otherwise it plays once, until bestBreak is cleared elsewhere.
        if (stage > PlayerManager.Instance.highscore && !string.IsNullOrEmpty(STD.I.m_myNick))
        {
            if (PlayerManager.Instance.highscore <= 0)
            {
                PlayerManager.Instance.bestBreak = true;
            }

            if (!PlayerManager.Instance.bestBreak)
            {
                PlayerManager.Instance.bestBreak = true;

                GameObject newEffect = GameObject.Instantiate(nuRecordEffect) as GameObject;
                newEffect.transform.parent = blockParent;
                newEffect.transform.localScale = new Vector3(0f, 0f);
                newEffect.transform.localPosition = new Vector3(0f, 160f);
                newEffect.name = "NuRecord";
                newEffect.SetActive(true);
            }
            PlayerManager.Instance.highscore = stage;
        }
        // The thresholds are checked in ascending order, so AchieveStage ends at the highest tier
        // reached. At stage 800 it is written 1, 2, then 3, and stays 3.
        if (stage >= 10)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Newbie");
            PlayerPrefs.SetInt("AchieveStage", 1);
        }
        if (stage >= 100)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Skilled");
            PlayerPrefs.SetInt("AchieveStage", 2);
        }
        if (stage >= 777)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Lucky_777");
            PlayerPrefs.SetInt("AchieveStage", 3);
        }
        if (stage >= 1000)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Master");
            PlayerPrefs.SetInt("AchieveStage", 4);
        }

        // On every fourth stage, one of the new blocks is chosen to get double Glood. At stage 8
        // with _count 2, cap is 0 or 1, and that block gets Glood 16 instead of 8.
        int cap = -1;
        if (stage % 4 == 0)
        {
            cap = Random.Range(0, _count);
        }

        for (int i = 0; i < _count; i++)
        {
            int popX = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
            // Random.Range with ints excludes the upper bound, so this draws 0 to 4. Integer
            // division by 4 gives kind 1 only for a 4, which is about one block in five, and kind
            // 0 otherwise.
            int kind = Random.Range(0, 5) / 4;
            if (!createPoint[popX])
            {
                createPoint[popX] = true;
                CreateNewBlock(kind, popX, 0, stage, (i == cap));
            }
            else
            {
                // A column that is already taken does not count as a placement. The loop index is
                // undone and a new random column is drawn until _count distinct columns are
                // filled.
                i--;
            }
        }

        // The adder first tries up to five random columns. If all of those are taken, it falls
        // back to the leftmost free column, so an adder is placed whenever any column is still
        // free.
        bool newAdder = false;
        for (int i = 0; i < 5; i++)
        {
            int popX = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
            if (!createPoint[popX])
            {
                createPoint[popX] = true;
                newAdder = true;
                CreateNewAdder(popX, 0);
                break;
            }
        }
        if (!newAdder)
        {
            for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
            {
                if (!createPoint[i])
                {
                    createPoint[i] = true;
                    newAdder = true;
                    CreateNewAdder(i, 0);
                    break;
                }
            }
        }

        // Field items are only considered when fewer than six blocks were spawned. The roll is a
        // percentage from 0 to 100 compared with g_FieldItemChance. The item kind is 1 to 9,
        // because the int upper bound is excluded. The column is chosen with the same
        // random-then-leftmost method as the adder.
        if (_count < 6)
        {
            float itemChance = Random.Range(0f, 100f);
            if (itemChance < GlobalDefines.g_FieldItemChance)
            {
                bool existItem = false;
                int itemKind = Random.Range(1, 10);
                for (int i = 0; i < 5; i++)
                {
                    int popX = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
                    if (!createPoint[popX])
                    {
                        createPoint[popX] = true;
                        existItem = true;
                        FieldItemManager.Instance.CreateNewHolder(itemKind, popX, 0);
                        break;
                    }
                }
                if (!existItem)
                {
                    for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
                    {
                        if (!createPoint[i])
                        {
                            createPoint[i] = true;
                            existItem = true;
                            FieldItemManager.Instance.CreateNewHolder(itemKind, i, 0);
                            break;
                        }
                    }
                }
            }
        }

        scoreText.text = "" + stage;
        // Runs after spawning, so the newly created row 0 objects are moved down together with the
        // older ones.
        WaveBlocks();
    }

    /// <summary>
    /// Spawns a boom effect at the block's position, one unit lower on z than the block.
    /// </summary>
    public void MakeNewBoom(BlockHolder _knight)
    {
        GameObject holder = null;
        holder = GameObject.Instantiate(boomSample) as GameObject;
        holder.transform.parent = blockParent;
        holder.transform.localScale = Vector3.one;
        holder.transform.localPosition = _knight.transform.localPosition - new Vector3(0f, 0f, 1f);
        holder.name = "Boom_" + adderCont.Count;
    }

    /// <summary>
    /// Only active pieces are moved. Field items are moved by FieldItemManager in the same step.
    /// </summary>
    public void WaveBlocks()
    {
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                blockCont[i].MoveDown();
            }
        }

        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
            {
                adderCont[i].MoveDown();
            }
        }

        FieldItemManager.Instance.WaveItems();
    }

    /// <summary>
    /// Destroys every pooled block and adder instead of deactivating them, so the next game starts
    /// with empty pools and instantiates fresh objects.
    /// </summary>
    public void GameOver()
    {
        stage = 0;
        for (int i = 0; i < blockCont.Count; i++)
        {
            Destroy(blockCont[i].gameObject);
        }
        blockCont.Clear();

        for (int i = 0; i < adderCont.Count; i++)
        {
            Destroy(adderCont[i].gameObject);
        }
        adderCont.Clear();
    }

    /// <summary>
    /// Kind 1 hits the whole row _yPoint, kind 2 the whole column _xPoint, and kind 3 both. Any
    /// other kind does nothing. The damage is _power * (1 + upgrade level): power 3 with upgrade 2
    /// gives 3 + 2 * 3 = 9.
    /// </summary>
    public void EraseLine(int _kind, int _xPoint, int _yPoint, int _power)
    {
        switch (_kind)
        {
            case 1:
                for (int i = 0; i < blockCont.Count; i++)
                {
                    if (blockCont[i].gameObject.activeInHierarchy)
                    {
                        if (blockCont[i].mapY == _yPoint)
                        {
                            blockCont[i].coffee.CollapseSelf(_power + PlayerManager.Instance.beamXUpgrade * _power);
                        }
                    }
                }
                CreateBeamX(_yPoint);
                break;
            case 2:
                for (int i = 0; i < blockCont.Count; i++)
                {
                    if (blockCont[i].gameObject.activeInHierarchy)
                    {
                        if (blockCont[i].mapX == _xPoint)
                        {
                            blockCont[i].coffee.CollapseSelf(_power + PlayerManager.Instance.beamYUpgrade * _power);
                        }
                    }
                }
                CreateBeamY(_xPoint);
                break;
            case 3:
                for (int i = 0; i < blockCont.Count; i++)
                {
                    if (blockCont[i].gameObject.activeInHierarchy)
                    {
                        // The condition uses OR, so the block at the crossing cell is hit only
                        // once, not twice.
                        if (blockCont[i].mapX == _xPoint ||
                            blockCont[i].mapY == _yPoint)
                        {
                            blockCont[i].coffee.CollapseSelf(_power + PlayerManager.Instance.beamCrossUpgrade * _power);
                        }
                    }
                }
                CreateBeamX(_yPoint);
                CreateBeamY(_xPoint);
                break;
        }
    }

    /// <summary>
    /// If there are no more active blocks than _count, everything is broken through BreakBlockAll,
    /// which also clears adders and items and ends the turn. Otherwise _count distinct blocks are
    /// picked at random. Each is collapsed with its own full Glood and removed from the candidate
    /// list, so no block is picked twice.
    /// </summary>
    public void BreakBlockRandom(int _count)
    {
        List<BlockHolder> breakCont = new List<BlockHolder>();
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                breakCont.Add(blockCont[i]);
            }
        }

        if (breakCont.Count <= _count)
        {
            BreakBlockAll();
        }
        else
        {
            for (int i = 0; i < _count; i++)
            {
                int index = Random.Range(0, breakCont.Count);
                breakCont[index].coffee.CollapseSelf(breakCont[index].Glood);
                breakCont.RemoveAt(index);
            }
        }
    }

    public void BreakBlockAll()
    {
        List<BlockHolder> breakCont = new List<BlockHolder>();
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                breakCont.Add(blockCont[i]);
            }
        }

        // The active blocks are gathered into a separate list first, so collapsing them does not
        // affect the loop over blockCont.
        for (int i = 0; i < breakCont.Count; i++)
        {
            breakCont[i].coffee.CollapseSelf(breakCont[i].Glood);
        }

        FieldItemManager.Instance.GameOver();

        // Every active adder is removed, and each one adds one ball ingredient, with the label
        // refreshed each time.
        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
            {
                adderCont[i].gameObject.SetActive(false);
                BallManager.Instance.BallIngre++;
                BallManager.Instance.IngreLabelRefresh();
            }
        }

        // The game enters the losing state before the coroutine starts; the coroutine then moves
        // on to the next turn.
        BallManager.Instance.gameState = BallManager.GameState.losing;

        StartCoroutine(NuSponRoutine());
    }

    /// <summary>
    /// Waits half a second and calls NextTurn. It then sets losing again, so the state stays losing
    /// for another half second before play resumes.
    /// </summary>
    IEnumerator NuSponRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        BallManager.Instance.NextTurn();
        BallManager.Instance.gameState = BallManager.GameState.losing;

        yield return new WaitForSeconds(0.5f);
        BallManager.Instance.gameState = BallManager.GameState.onPlay;
    }

    /// <summary>
    /// Gives the all-clear effect and five stars once no block is active. The rewarded flag keeps
    /// this to one reward per wave, even if it is called many times.
    /// </summary>
    public void AllClearCheck()
    {
        if (rewarded)
        {
            return;
        }
        for (int i = 0; i < this.blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                return;
            }
        }
        rewarded = true;

        GameObject newEffect = GameObject.Instantiate(clearEffect) as GameObject;
        newEffect.transform.parent = blockParent;
        newEffect.transform.localScale = new Vector3(0f, 0f);
        newEffect.transform.localPosition = new Vector3(0f, 0f);
        newEffect.name = "Awesome";
        newEffect.SetActive(true);
        PlayerManager.Instance.AddStar(5);
    }

    /// <summary>
    /// Breaks every active block whose mapY is between _start and _end, both ends included, using
    /// the block's full Glood. Adders in that range are removed, and each returns one ball
    /// ingredient. FieldItemManager then clears its items in the same rows.
    /// </summary>
    public void BreakHorizonLine(int _start, int _end)
    {
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                if (_start <= blockCont[i].mapY && blockCont[i].mapY <= _end)
                {
                    blockCont[i].coffee.CollapseSelf(blockCont[i].Glood);
                }
            }
        }

        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
            {
                if (_start <= adderCont[i].mapY && adderCont[i].mapY <= _end)
                {
                    adderCont[i].gameObject.SetActive(false);
                    BallManager.Instance.BallIngre++;
                    BallManager.Instance.IngreLabelRefresh();
                }
            }
        }

        FieldItemManager.Instance.BreakHorizonLine(_start, _end);
    }

    /// <summary>
    /// When no active block is below row _count, this is the same as clearing the board, so
    /// BreakBlockAll runs and the turn ends. Otherwise rows 1 to _count are broken; row 0 is not
    /// included. All remaining pieces are shifted by -_count rows. With _count 2, a block at row 5
    /// moves to row 3. The result is then saved.
    /// </summary>
    public void BreakRollUp(int _count)
    {
        bool rollupAll = true;
        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                if (blockCont[i].mapY > _count)
                {
                    rollupAll = false;
                    break;
                }
            }
        }

        if (rollupAll)
        {
            BreakBlockAll();
            return;
        }

        BreakHorizonLine(1, _count);

        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                blockCont[i].MovePos(0, -_count);
            }
        }

        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
            {
                adderCont[i].MovePos(0, -_count);
            }
        }

        FieldItemManager.Instance.WaveItems(0, -_count);
        DataManager.Instance.Save_userdata();
    }

    /// <summary>
    /// A horizontal beam effect placed at the given row's y position and centred on x.
    /// </summary>
    public void CreateBeamX(int _point)
    {
        GameObject holder = null;
        holder = GameObject.Instantiate(beamSample) as GameObject;
        holder.transform.parent = blockParent;
        holder.transform.localScale = new Vector3(720f, 0f);
        holder.transform.localPosition = new Vector3(0f, GlobalDefines.g_BlockStartY + _point * GlobalDefines.g_BlockTermY);
        holder.name = "BeamX";
    }

    /// <summary>
    /// The same beam prefab, turned 90 degrees to run vertically through the given column.
    /// </summary>
    public void CreateBeamY(int _point)
    {
        GameObject holder = null;
        holder = GameObject.Instantiate(beamSample) as GameObject;
        holder.transform.parent = blockParent;
        holder.transform.localScale = new Vector3(926f, 0f);
        holder.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _point * GlobalDefines.g_BlockTermX, 0f);
        holder.name = "BeamY";
    }

    /// <summary>
    /// Uses the beam prefab, turned vertical, but places it at a single grid cell instead of
    /// spanning the board.
    /// </summary>
    public void CreateStarEffect(int _xPoint, int _yPoint)
    {
        GameObject holder = null;
        holder = GameObject.Instantiate(beamSample) as GameObject;
        holder.transform.parent = blockParent;
        holder.transform.localScale = new Vector3(926f, 0f);
        holder.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
        holder.name = "StarEffect";
    }

    /// <summary>
    /// Builds a grid of values and kinds, then copies row j into the matching mapBlockGlood and
    /// mapBlockKind arrays, from row 0 to row 8. The kind code is kind + 1 for a block (always
    /// above 0) and 0 for an adder. A field item is stored as minus its kind. Adders and items
    /// store a value of 1, so a value of 0 marks an empty cell.
    /// </summary>
    public void SaveUserdata(ref UserData _data)
    {
        int[,] blockNums = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
        int[,] kindNums = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];

        // The nine row arrays are only allocated when the first one is missing or empty. After
        // that the existing arrays are overwritten in place.
        if (_data.mapBlockGlood1 == null || _data.mapBlockGlood1.Length == 0)
        {
            _data.mapBlockGlood1 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood2 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood3 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood4 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood5 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood6 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood7 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood8 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockGlood9 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind1 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind2 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind3 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind4 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind5 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind6 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind7 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind8 = new int[GlobalDefines.g_BlockCountPerLine];
            _data.mapBlockKind9 = new int[GlobalDefines.g_BlockCountPerLine];
        }

        for (int i = 0; i < blockCont.Count; i++)
        {
            if (blockCont[i].gameObject.activeInHierarchy)
            {
                blockNums[blockCont[i].mapX, blockCont[i].mapY] = blockCont[i].Glood;
                kindNums[blockCont[i].mapX, blockCont[i].mapY] = blockCont[i].kind + 1;
            }
        }

        for (int i = 0; i < adderCont.Count; i++)
        {
            if (adderCont[i].gameObject.activeInHierarchy)
            {
                blockNums[adderCont[i].mapX, adderCont[i].mapY] = 1;
                kindNums[adderCont[i].mapX, adderCont[i].mapY] = 0;
            }
        }

        for (int i = 0; i < FieldItemManager.Instance.itemCont.Count; i++)
        {
            if (FieldItemManager.Instance.itemCont[i].gameObject.activeInHierarchy)
            {
                blockNums[FieldItemManager.Instance.itemCont[i].mapX, FieldItemManager.Instance.itemCont[i].mapY] = 1;
                kindNums[FieldItemManager.Instance.itemCont[i].mapX, FieldItemManager.Instance.itemCont[i].mapY] = -FieldItemManager.Instance.itemCont[i].kind;
            }
        }


        for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
        {
            _data.mapBlockGlood1[i] = blockNums[i, 0];
            _data.mapBlockGlood2[i] = blockNums[i, 1];
            _data.mapBlockGlood3[i] = blockNums[i, 2];
            _data.mapBlockGlood4[i] = blockNums[i, 3];
            _data.mapBlockGlood5[i] = blockNums[i, 4];
            _data.mapBlockGlood6[i] = blockNums[i, 5];
            _data.mapBlockGlood7[i] = blockNums[i, 6];
            _data.mapBlockGlood8[i] = blockNums[i, 7];
            _data.mapBlockGlood9[i] = blockNums[i, 8];

            _data.mapBlockKind1[i] = kindNums[i, 0];
            _data.mapBlockKind2[i] = kindNums[i, 1];
            _data.mapBlockKind3[i] = kindNums[i, 2];
            _data.mapBlockKind4[i] = kindNums[i, 3];
            _data.mapBlockKind5[i] = kindNums[i, 4];
            _data.mapBlockKind6[i] = kindNums[i, 5];
            _data.mapBlockKind7[i] = kindNums[i, 6];
            _data.mapBlockKind8[i] = kindNums[i, 7];
            _data.mapBlockKind9[i] = kindNums[i, 8];
        }
        
        // The stage number is saved on its own through Net_ST, not in UserData. LoadUserdata reads
        // it back the same way.
        Net_ST.I.SAVETEXT("Stage", "" + stage);
    }

    /// <summary>
    /// Reverses SaveUserdata: the nine row arrays are turned back into a grid and each non-empty
    /// cell is rebuilt from its kind code. A missing stage reads as "0", which starts a new game
    /// instead of rebuilding the board.
    /// </summary>
    public void LoadUserdata(UserData _data)
    {
        int[,] blockNums = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
        int[,] kindNums = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
        for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
        {
            blockNums[i, 0] = _data.mapBlockGlood1[i];
            blockNums[i, 1] = _data.mapBlockGlood2[i];
            blockNums[i, 2] = _data.mapBlockGlood3[i];
            blockNums[i, 3] = _data.mapBlockGlood4[i];
            blockNums[i, 4] = _data.mapBlockGlood5[i];
            blockNums[i, 5] = _data.mapBlockGlood6[i];
            blockNums[i, 6] = _data.mapBlockGlood7[i];
            blockNums[i, 7] = _data.mapBlockGlood8[i];
            blockNums[i, 8] = _data.mapBlockGlood9[i];

            kindNums[i, 0] = _data.mapBlockKind1[i];
            kindNums[i, 1] = _data.mapBlockKind2[i];
            kindNums[i, 2] = _data.mapBlockKind3[i];
            kindNums[i, 3] = _data.mapBlockKind4[i];
            kindNums[i, 4] = _data.mapBlockKind5[i];
            kindNums[i, 5] = _data.mapBlockKind6[i];
            kindNums[i, 6] = _data.mapBlockKind7[i];
            kindNums[i, 7] = _data.mapBlockKind8[i];
            kindNums[i, 8] = _data.mapBlockKind9[i];
        }
        
        string stageText = Net_ST.I.LOADTEXT("Stage", "0");
        stage = int.Parse(stageText);

        if (stage == 0)
        {
            BallManager.Instance.MakeNewGame();
            return;
        }
        else
        {
            scoreText.text = "" + stage;
            for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
            {
                for (int j = 0; j < GlobalDefines.g_BlockMapHeight; j++)
                {
                    // A cell with value 0 is empty and is skipped. Otherwise a kind code above 0
                    // rebuilds a block of kind code - 1 with the saved Glood. A code of 0 rebuilds
                    // an adder, and a negative code rebuilds a field item of the code's absolute
                    // value.
                    if (blockNums[i, j] != 0)
                    {
                        if (kindNums[i, j] > 0)
                        {
                            CreateNewBlock(kindNums[i, j] - 1, i, j, blockNums[i, j]);
                            // If a block is loaded into the last map row, loading stops and a new
                            // game is started. Cells after it are not rebuilt.
                            if (j == GlobalDefines.g_BlockMapHeight - 1)
                            {
                                BallManager.Instance.MakeNewGame();
                                return;
                            }
                        }
                        else if (kindNums[i, j] == 0)
                        {
                            CreateNewAdder(i, j);
                        }
                        else if (kindNums[i, j] < 0)
                        {
                            FieldItemManager.Instance.CreateNewHolder(-kindNums[i, j], i, j);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a bell clip using a pool of at most ten bell objects. The bell type is clamped to the
    /// clip range, so any out-of-range value plays the first or last clip.
    /// </summary>
    public void RingBell(int _bellType)
    {
        int clampedType = Mathf.Clamp(_bellType, 0, blockBells.Length - 1);

        bool exist = false;
        GameObject holder = null;
        BellDisableer bell = null;
        for (int i = 0; i < bellCont.Count; i++)
        {
            if (!bellCont[i].gameObject.activeInHierarchy)
            {
                holder = bellCont[i].gameObject;
                bell = bellCont[i];
                exist = true;
                break;
            }
        }

        if (!exist)
        {
            if (bellCont.Count < 10)
            {
                holder = GameObject.Instantiate(bellSample) as GameObject;
                holder.transform.parent = blockParent;
                holder.transform.localScale = Vector3.one;
                holder.transform.localPosition = Vector3.zero;
                holder.name = "Bells_" + bellCont.Count;
                bell = holder.GetComponent<BellDisableer>();
                bellCont.Add(bell);
            }
            else
            {
                // When all ten bells are busy, the one with the smallest stopTimer below 7 is
                // stopped and reused. If no stopTimer is under 7, spot stays -1 and no sound
                // plays.
                float lastest = 7f;
                int spot = -1;
                for (int i = 0; i < bellCont.Count; i++)
                {
                    if (lastest > bellCont[i].stopTimer)
                    {
                        lastest = bellCont[i].stopTimer;
                        spot = i;
                    }
                }
                if (spot != -1)
                {
                    holder = bellCont[spot].gameObject;
                    bell = bellCont[spot];
                    bell.sound.Stop();
                }
            }
        }

        if (bell != null)
        {
            bell.sound.clip = blockBells[clampedType];
            bell.Play();
        }
    }
}
