/*
 * Draws a square match-3 board as pooled stone objects and animates it in step with a controller's
 * event queue. Start reads the current location's grid, pre-fills one pool per item type, places a
 * view for each cell and then starts QueuePing, which pulls one event at a time and runs its
 * animation coroutine to the end before it fetches the next. Every handler keeps fieldView,
 * indexed [x][y], in line with the controller's board by swapping views and rewriting their
 * Coords, and stones leaving the board go back to their type's pool. Swipes come in through
 * SelectItem and go out as the static ItemSelected event, while TurnAnimationCompleted and
 * GameExit report the end of a turn's animation and the closing of the game-over message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridView : PackedSprite
{
    /// <summary>
    /// One prefab per item type; FillStonesPool and GetStoneByType clone these to fill the matching
    /// pools below.
    /// </summary>
    public GameObject redStonePrefab;
    public GameObject greenStonePrefab;
    public GameObject blueStonePrefab;
    public GameObject emptyStonePrefab;
    public GameObject skullPrefab;
    public GameObject yellowStonePrefab;
    public GameObject cubeDestroyPrefab;
    public GameObject crossDestroyPrefab;
    public GameObject addTimePrefab;
    public GameObject destroyAllPrefab;
    public Transform poolParent;

    /// <summary>
    /// Each new stone of the matching type gets one of these as its selectEffect; the empty stone
    /// gets none.
    /// </summary>
    public GameObject redSelection;
    public GameObject greenSelection;
    public GameObject blueSelection;
    public GameObject skullSelection;
    public GameObject yellowSelection;
    public GameObject cubeDestroySelection;
    public GameObject crossDestroySelection;
    public GameObject destroyAllSelection;
    public GameObject addTimeSelection;

    /// <summary>
    /// Parent of every view placed on the board; local positions below are computed relative to it,
    /// while pooled objects are parked under poolParent.
    /// </summary>
    public Transform stones;

    /// <summary>
    /// Board views indexed [x][y]: x is the column (moves right), y is the row (moves down, since y
    /// maps to a negative local y). Every cell holds one view, with ItemType None for a cleared
    /// cell. It is null between CleanField and the next GridGenerated event.
    /// </summary>
    private Match3BaseItemView[][] fieldView;

    /// <summary>
    /// Side length of the board; the grid is treated as square, so this single count bounds both x
    /// and y everywhere.
    /// </summary>
    private int elementsCount;
    /// <summary>
    /// Cell size in local units, truncated to an integer: a width of 420 over 8 cells gives 52.5,
    /// stored as 52.
    /// </summary>
    private int elementSizeInPixels;

    private Match3Location location;

    /// <summary>
    /// Durations in seconds, passed both to iTween and to WaitForSeconds so each handler waits
    /// exactly as long as its tweens run.
    /// </summary>
    public float timeToApearStones = 1.0f;
    public float timeToDisapearStones = 1.0f;

    /// <summary>
    /// A failed swap runs for twice timeToSwap because the stones go there and back; falls and
    /// column shifts both use timeToFall.
    /// </summary>
    public float timeToSwap = 1.0f;
    public float timeToFall = 1.0f;

    /// <summary>
    /// Stones currently shown as selected, kept so DehighlightAllItems can turn them all off at
    /// once.
    /// </summary>
    private List<Match3ItemView> highlightedItems = new List<Match3ItemView>();

    /// <summary>
    /// One pool per item type; GetStoneByType takes from the front and PutItemIntoPool appends to
    /// the end. A pooled object keeps its parent and transform until MoveAllAway reparents it.
    /// </summary>
    private List<GameObject> redItemsPool = new List<GameObject>();
    private List<GameObject> greenItemsPool = new List<GameObject>();
    private List<GameObject> blueItemsPool = new List<GameObject>();
    private List<GameObject> skullItemsPool = new List<GameObject>();
    private List<GameObject> emptyItemsPool = new List<GameObject>();
    private List<GameObject> yellowItemsPool = new List<GameObject>();
    private List<GameObject> cubeDestroyItemsPool = new List<GameObject>();
    private List<GameObject> crossDestroyItemsPool = new List<GameObject>();
    private List<GameObject> destroyAllItemsPool = new List<GameObject>();
    private List<GameObject> addTimeItemsPool = new List<GameObject>();

    /// <summary>
    /// Static, so subscribers attach once for any GridView and get the raising instance as sender.
    /// </summary>
    public static event EventHandler TurnAnimationCompleted;
    public static event EventHandler<ItemSelectedEventArgs> ItemSelected;
    public static event EventHandler<EventArgs> GameExit; 

    /// <summary>
    /// The static events are paired with the unsubscriptions in OnDisable, so a disabled view
    /// neither rebuilds its field nor clears highlights.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Match3Controller.GridGenerated += Match3Controller_GridGenerated;
        Match3Timer.TimeEnds += Match3Timer_TimeEnds;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Match3Controller.GridGenerated -= Match3Controller_GridGenerated;
        Match3Timer.TimeEnds -= Match3Timer_TimeEnds;
    }

    /// <summary>
    /// Everything after base.Start runs only in play mode.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (Application.isPlaying)
        {
            if (Game.CurrentLocation != null)
            {
                location = (Match3Location)Game.CurrentLocation;
                // Grid.Length is the number of columns; it is also used as the row count.
                elementsCount = location.Grid.Length;

                // elementsCount must be set before both calls: FillStonesPool makes that many
                // objects of each type and InitializeField divides the width by it.
                FillStonesPool();
                InitializeField(location.Grid);
            }
            
            // Started by name, so it runs for the life of this component and polls the controller
            // every frame.
            StartCoroutine("QueuePing");
        }
    }

    /// <summary>
    /// Turns a swipe from a stone into a selection of its neighbour. Up is y - 1 because row 0 is
    /// the top. A swipe off the edge selects nothing. Only a tap (None) clears earlier highlights,
    /// so after a swipe both the tapped stone and its neighbour stay highlighted.
    /// </summary>
    public void SelectItem(Match3BaseItemView itemView, FingerGestures.SwipeDirection direction)
    {
        switch (direction)
        {
            case FingerGestures.SwipeDirection.Right:
                if (itemView.Coords.x + 1 < elementsCount)
                {
                    SelectItem(fieldView[itemView.Coords.x + 1][itemView.Coords.y]);
                }
                break;

            case FingerGestures.SwipeDirection.Left:
                if (itemView.Coords.x - 1 >= 0)
                {
                    SelectItem(fieldView[itemView.Coords.x - 1][itemView.Coords.y]);
                }               
                break;

            case FingerGestures.SwipeDirection.Up:
                if (itemView.Coords.y - 1 >= 0)
                {
                    SelectItem(fieldView[itemView.Coords.x][itemView.Coords.y - 1]);
                }
                break;

            case FingerGestures.SwipeDirection.Down:
                if (itemView.Coords.y + 1 < elementsCount)
                {
                    SelectItem(fieldView[itemView.Coords.x][itemView.Coords.y + 1]);
                }
                break;

            case FingerGestures.SwipeDirection.None:
                DehighlightAllItems();
                SelectItem(itemView);
                break;
        }
    }

    /// <summary>
    /// Only real stones (Match3ItemView) light up and join highlightedItems, but ItemSelected is
    /// raised for any cell, including empty ones.
    /// </summary>
    public void SelectItem(Match3BaseItemView itemView)
    {
        if (itemView is Match3ItemView)
        {
            ((Match3ItemView)itemView).Highlight(true);
            highlightedItems.Add((Match3ItemView)itemView);
        }
        OnItemSelected(new ItemSelectedEventArgs(itemView.Coords));
    }

    protected virtual void OnTurnAnimationComplete()
    {
        if (TurnAnimationCompleted != null)
        {
            TurnAnimationCompleted(this, EventArgs.Empty);
        }
    }

    protected virtual void OnItemSelected(ItemSelectedEventArgs args)
    {
        if (ItemSelected != null)
        {
            ItemSelected(this, args);
        }
    }

    protected virtual void OnGameExit(EventArgs e)
    {
        if (GameExit != null)
        {
            GameExit(this, e);
        }
    }
    
    /// <summary>
    /// Calls Highlight(false) on each stored stone, then clears the list so the same stones are not
    /// touched again next time.
    /// </summary>
    private void DehighlightAllItems()
    {
        foreach (var item in highlightedItems)
        {
            DehighlightItem(item);
        }
        highlightedItems.Clear();
    }
    
    private void DehighlightItem(Match3ItemView item)
    {
        item.Highlight(false);
    }

    /// <summary>
    /// Fired after CleanField requests a new grid; it rebuilds fieldView from scratch.
    /// </summary>
    private void Match3Controller_GridGenerated(object sender, Match3GridEventArgs e)
    {
        InitializeField(e.Grid);
    }

    private void Match3Timer_TimeEnds(object sender, EventArgs e)
    {
        DehighlightAllItems();
    }

    /// <summary>
    /// Computes the cell size from the sprite's width, then builds a fresh N by N fieldView with
    /// one pooled stone per cell, each scaling in through its own StoneInit coroutine.
    /// </summary>
    private void InitializeField(Match3Item[][] grid)
    {
        elementSizeInPixels = (int)(width / elementsCount);
        fieldView = new Match3BaseItemView[elementsCount][];

        for (var i = 0; i < elementsCount; i++)
        {
            fieldView[i] = new Match3BaseItemView[elementsCount];
            for (var j = 0; j < elementsCount; j++)
            {
                var go = GetStoneByType(grid[i][j].Type);

                // Not awaited: every cell's scale-in starts in the same frame, so the whole board
                // appears at once.
                StartCoroutine(StoneInit(go, i, j, grid[i][j].Type));
            }
        }
    }

    /// <summary>
    /// Makes elementsCount objects of each of the ten types (80 for an 8-cell board), so a board's
    /// first fill mostly comes from the pools rather than from new instances.
    /// </summary>
    private void FillStonesPool()
    {
        for (var i = 0; i < elementsCount; i++ )
            {
                var redGo = (GameObject)Instantiate(redStonePrefab);
                redGo.transform.name = "R";
                var redView = redGo.GetComponent<Match3ItemView>();
                redView.selectEffect = redSelection;
                redItemsPool.Add(redView.gameObject);
                
                var greenGo = (GameObject)Instantiate(greenStonePrefab);
                greenGo.transform.name = "G";
                var greenView = greenGo.GetComponent<Match3ItemView>();
                greenView.selectEffect = greenSelection;
                greenItemsPool.Add(greenView.gameObject);

                var blueGo = (GameObject)Instantiate(blueStonePrefab);
                blueGo.transform.name = "B";
                var blueView = blueGo.GetComponent<Match3ItemView>();
                blueView.selectEffect = blueSelection;
                blueItemsPool.Add(blueView.gameObject);

                var yellowGo = (GameObject)Instantiate(yellowStonePrefab);
                yellowGo.transform.name = "Y";
                var yellowView = yellowGo.GetComponent<Match3ItemView>();
                yellowView.selectEffect = yellowSelection;
                yellowItemsPool.Add(yellowView.gameObject);

                var skullGo = (GameObject)Instantiate(skullPrefab);
                skullGo.transform.name = "S";
                var skullView = skullGo.GetComponent<Match3ItemView>();
                skullView.selectEffect = skullSelection;
                skullItemsPool.Add(skullView.gameObject);
                

                // The empty stone and the four special types from here on get no selectEffect and
                // are read through Match3BaseItemView.
                var emptyGo = (GameObject)Instantiate(emptyStonePrefab);
                emptyGo.transform.name = "E";
                var emptyView = emptyGo.GetComponent<Match3BaseItemView>();
                emptyItemsPool.Add(emptyView.gameObject);

                var cubeDestroyGo = (GameObject)Instantiate(cubeDestroyPrefab);
                cubeDestroyGo.transform.name = "E";
                var cubeDestroyView = cubeDestroyGo.GetComponent<Match3BaseItemView>();
                cubeDestroyItemsPool.Add(cubeDestroyView.gameObject);

                var crossDestroyGo = (GameObject)Instantiate(crossDestroyPrefab);
                crossDestroyGo.transform.name = "E";
                var crossDestroyView = crossDestroyGo.GetComponent<Match3BaseItemView>();
                crossDestroyItemsPool.Add(crossDestroyView.gameObject);

                var destroyAllGo = (GameObject)Instantiate(destroyAllPrefab);
                destroyAllGo.transform.name = "E";
                var destroyAllView = destroyAllGo.GetComponent<Match3BaseItemView>();
                destroyAllItemsPool.Add(destroyAllView.gameObject);

                var addTimeGo = (GameObject)Instantiate(addTimePrefab);
                addTimeGo.transform.name = "E";
                var addTimeView = addTimeGo.GetComponent<Match3BaseItemView>();
                addTimeItemsPool.Add(addTimeView.gameObject);
            }

        // Moves every new object under poolParent at the origin with scale one.
        MoveAllAway();
    }

    /// <summary>
    /// Hands out an object for the type, taking the oldest pooled one first and instantiating a
    /// fresh named one when that pool is empty. None logs a warning and, like any type without a
    /// case, yields null.
    /// </summary>
    private GameObject GetStoneByType(Match3ItemType type)
    {
        switch (type)
            {
                case Match3ItemType.None :
                    Debug.LogWarning("Nothing to return");
                    break;

                case Match3ItemType.Red :
                    GameObject go;
                    if (redItemsPool.Count > 0)
                    {
                        go = redItemsPool[0];
                        redItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(redStonePrefab);
                        go.transform.name = "R";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = redSelection;
                    }
                    return go;

                case Match3ItemType.Green:
                    if (greenItemsPool.Count > 0)
                    {
                        go = greenItemsPool[0];
                        greenItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(greenStonePrefab);
                        go.transform.name = "G";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = greenSelection;
                    }
                    return go;

                case Match3ItemType.Blue:
                    if (blueItemsPool.Count > 0)
                    {
                        go = blueItemsPool[0];
                        blueItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(blueStonePrefab);
                        go.transform.name = "B";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = blueSelection;
                    }
                    return go;

                case Match3ItemType.Skull:
                    if (skullItemsPool.Count > 0)
                    {
                        go = skullItemsPool[0];
                        skullItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(skullPrefab);
                        go.transform.name = "S";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = skullSelection;
                    }
                    return go;

                case Match3ItemType.Yellow:
                    if (yellowItemsPool.Count > 0)
                    {
                        go = yellowItemsPool[0];
                        yellowItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(yellowStonePrefab);
                        go.transform.name = "Y";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = yellowSelection;
                    }
                    return go;

                case Match3ItemType.CubeDestroy:
                    if (cubeDestroyItemsPool.Count > 0)
                    {
                        go = cubeDestroyItemsPool[0];
                        cubeDestroyItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(cubeDestroyPrefab);
                        go.transform.name = "Cu";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = cubeDestroySelection;
                    }
                    return go;

                case Match3ItemType.CrossDestroy:
                    if (crossDestroyItemsPool.Count > 0)
                    {
                        go = crossDestroyItemsPool[0];
                        crossDestroyItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(crossDestroyPrefab);
                        go.transform.name = "Cr";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = crossDestroySelection;
                    }
                    return go;

                case Match3ItemType.DestroyAll:
                    if (destroyAllItemsPool.Count > 0)
                    {
                        go = destroyAllItemsPool[0];
                        destroyAllItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject)Instantiate(destroyAllPrefab);
                        go.transform.name = "Da";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = destroyAllSelection;
                    }
                    return go;

                case Match3ItemType.AddTime:
                    if (addTimeItemsPool.Count > 0)
                    {
                        go = addTimeItemsPool[0];
                        addTimeItemsPool.RemoveAt(0);
                    }
                    else
                    {
                        go = (GameObject) Instantiate(addTimePrefab);
                        go.transform.name = "A";
                        var view = go.GetComponent<Match3ItemView>();
                        view.selectEffect = addTimeSelection;
                    }
                    return go;
            }
        return null;
    }

    /// <summary>
    /// Returns the view now in the cell to its pool, then puts the new object in place at full
    /// scale with no animation; AddStones animates it afterwards.
    /// </summary>
    private void ReplaceStone(GameObject go, int x, int y, Match3ItemType type)
    {
        if (fieldView[x][y] != null)
        {
            PutItemIntoPool(fieldView[x][y]);
        }

        FallingDownStoneInit(go, x, y, type);
    }

    /// <summary>
    /// Registers the view in fieldView at once, then shows it growing from zero scale. It places
    /// the cell centre plus 0.5 on both axes: with 50-unit cells, cell (2,3) sits at (125.5,
    /// -174.5, -1).
    /// </summary>
    private IEnumerator StoneInit(GameObject go, int x, int y, Match3ItemType type)
    {
        var view = go.GetComponent<Match3ItemView>();

        view.SetState(0);
        view.Coords = new Point(x, y);
        view.GridView = this;
        view.ItemType = type;
        fieldView[x][y] = view;

        var stoneTransform = go.transform;
        stoneTransform.localScale = Vector3.zero;
        stoneTransform.parent = stones;
        stoneTransform.localPosition = new Vector3(x * elementSizeInPixels + elementSizeInPixels * .5f + 0.5f,
                                                   -y * elementSizeInPixels - elementSizeInPixels * .5f + 0.5f,
                                                   -1f);
        
        // Waits one frame, so the scale tween starts after the parent, position and zero scale
        // have been set.
        yield return null;
        iTween.ScaleTo(go, Vector3.one, timeToApearStones);
    }

    /// <summary>
    /// Same registration as StoneInit, but the stone appears at full scale on the plain cell
    /// centre: cell (2,3) with 50-unit cells sits at (125, -175, -1).
    /// </summary>
    private void FallingDownStoneInit(GameObject go, int x, int y, Match3ItemType type)
    {
        var view = go.GetComponent<Match3ItemView>();

        view.Coords = new Point(x, y);
        view.GridView = this;
        view.SetState(0);
        view.ItemType = type;
        fieldView[x][y] = view;

        var stoneTransform = go.transform;
        stoneTransform.parent = stones;
        stoneTransform.localScale = Vector3.one;
        stoneTransform.localPosition = new Vector3(x * elementSizeInPixels + elementSizeInPixels * .5f ,
                                                   -y * elementSizeInPixels - elementSizeInPixels * .5f,
                                                   -1f);
    }

    /// <summary>
    /// Loops forever; because each event's coroutine is awaited, only one event's animation runs at
    /// a time, in the controller's order. When the queue is empty it checks again next frame.
    /// </summary>
    private IEnumerator QueuePing()
    {
        while (true)
        {
            var newEvent = location.Match3Controller.GetNextEvent();
            if (newEvent != null)
            {
                yield return StartCoroutine(Match3EventHandler(newEvent));
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Dispatches on event type, casting EventArgs to the type each handler expects; the handler's
    /// coroutine is awaited so QueuePing blocks until it ends.
    /// </summary>
    private IEnumerator Match3EventHandler(Match3Event match3Event)
    {
        switch (match3Event.EventType)
        {
            case Match3EventType.SwapFailed :
                yield return StartCoroutine(SwapFailed((ItemsSwappedEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.SwapSucceed:
                yield return StartCoroutine(SwapSuccess((ItemsSwappedEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.Dehighlight:
                yield return StartCoroutine(DehighlightHandler((DehighlightedEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.CombinationFound:
                yield return StartCoroutine(CombinationFound((CombinationFoundEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.TurnCompleted:
                yield return StartCoroutine(TurnCompleted());
                break;

            case Match3EventType.EmptyColumnsFound:
                yield return StartCoroutine(EmptyColumnsFound((EmptyCellsFoundEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.NoMoreMoves:
                yield return StartCoroutine(CleanField());
                break;

            case Match3EventType.StonesAdded:
                yield return StartCoroutine(AddStones((StonesAddedEventArgs)match3Event.EventArgs));
                break;

            case Match3EventType.EmptyRowsFound:
                yield return StartCoroutine(PutDown((EmptyCellsFoundEventArgs) match3Event.EventArgs));
                break;

            case Match3EventType.ItemsReplaced:
                yield return StartCoroutine(ReplaceItems((ItemsReplacedEventArgs)match3Event.EventArgs));
                break;

            // Not awaited: the message box is shown and the queue keeps polling; GameExit is
            // raised only when the box is closed.
            case Match3EventType.GameEnded:
                var args = (Match3GameEndedEventArgs)match3Event.EventArgs;
                var mbGameEnded = MessageBox.Show(args.ViewData, args.IsImpotrant);
                mbGameEnded.Closed += MbGameEnded_Closed;
                break;
        }
    }

    private void MbGameEnded_Closed(object sender, EventArgs e)
    {
        OnGameExit(e);
    }

    /// <summary>
    /// Turns off one stone at the event's point; empty views are skipped. The stone stays in
    /// highlightedItems, so a later DehighlightAllItems calls Highlight(false) on it again.
    /// </summary>
    private IEnumerator DehighlightHandler(DehighlightedEventArgs args)
    {
        var x = args.Point.x;
        var y = args.Point.y;

        var view = fieldView[x][y] as Match3ItemView;
        if (view != null)
        {
            DehighlightItem(view);
        }
        yield return null;
    }

    /// <summary>
    /// Places all new stones in their cells first, then per column lifts each new stone by (number
    /// of new stones in that column) × cell size and lets it fall back to its cell.
    /// </summary>
    private IEnumerator AddStones(StonesAddedEventArgs args)
    {
        foreach (var item in args.AddedItems)
        {
            var go = GetStoneByType(item.Type);
            ReplaceStone(go, item.Col, item.Row, item.Type);
        }

        // Example with 50-unit cells: three stones added in rows 0 to 2 of a column are each
        // lifted by 150, so row 0 starts at y = 125 and row 2 at y = 25, all above the top edge,
        // and they fall in together over timeToFall.
        for (var col = 0; col < elementsCount; col++)
        {
            var addedItemsInTheColumn = new List<Transform>();
            foreach (var item in args.AddedItems)
            {
                if (item.Col == col)
                {
                    addedItemsInTheColumn.Add(fieldView[item.Col][item.Row].transform);
                }
            }

            foreach (var go in addedItemsInTheColumn)
            {
                go.localPosition = new Vector3(go.localPosition.x,
                                               go.localPosition.y + elementSizeInPixels * addedItemsInTheColumn.Count,
                                               go.localPosition.z);

                var view = go.GetComponent<Match3ItemView>();

                iTween.MoveTo(go.gameObject, iTween.Hash("position", new Vector3(
                                                                                   (view.Coords.x * elementSizeInPixels + elementSizeInPixels * .5f),
                                                                                   (-view.Coords.y * elementSizeInPixels - elementSizeInPixels * .5f),
                                                                                   -1),
                                                               "time", timeToFall,
                                                               "easetype", iTween.EaseType.linear, "islocal", true));
            }
        }

        // Holds the queue until the fall is done.
        yield return new WaitForSeconds(timeToFall);
    }

    /// <summary>
    /// Shrinks and bursts every stone on the board and returns all views to their pools, then asks
    /// the controller for a new grid; InitializeField rebuilds fieldView when GridGenerated
    /// arrives.
    /// </summary>
    private IEnumerator CleanField()
    {
        foreach (var line in fieldView)
        {
            foreach (var view in line)
            {
                iTween.ScaleTo(view.gameObject, Vector3.zero, timeToDisapearStones);
                if (view is Match3ItemView)
                {
                    ((Match3ItemView)view).Boom();
                }
                PutItemIntoPool(view);
            }
        }

        // fieldView stays null until GridGenerated rebuilds it through InitializeField.
        fieldView = null;

        yield return new WaitForSeconds(timeToDisapearStones);

        // Requested only after the disappear time, so the new board's appearance starts once the
        // old one has shrunk away.
        location.Match3Controller.RequestNewGrid();
    }

    /// <summary>
    /// Two phases: all stones at the given points shrink together, then each is pooled and replaced
    /// by a stone of NewItemType that grows in through StoneInit.
    /// </summary>
    private IEnumerator ReplaceItems(ItemsReplacedEventArgs itemsReplacedEventArgs)
    {
        foreach (var point in itemsReplacedEventArgs.Points)
        {
            iTween.ScaleTo(fieldView[point.x][point.y].gameObject, iTween.Hash("scale", Vector3.zero,
                                                                               "time", timeToDisapearStones,
                                                                               "easetype", iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(timeToDisapearStones);

        foreach (var point in itemsReplacedEventArgs.Points)
        {
            PutItemIntoPool(fieldView[point.x][point.y]);
            
            var newItem = GetStoneByType(itemsReplacedEventArgs.NewItemType);
            StartCoroutine(StoneInit(newItem, point.x, point.y, itemsReplacedEventArgs.NewItemType));
        }

        // The StoneInit coroutines are not awaited, so this wait covers their scale-in before the
        // queue moves on.
        yield return new WaitForSeconds(timeToApearStones);
    }

    private void MoveAway(List<GameObject> gameObjects)
    {
        foreach (var go in gameObjects)
        {
            ResetTransform(go);
        }
    }

    /// <summary>
    /// Covers all ten pools, so any object returned during a turn, still sitting under stones at
    /// zero scale, is moved under poolParent and reset to scale one.
    /// </summary>
    private void MoveAllAway()
    {
        MoveAway(emptyItemsPool);
        MoveAway(redItemsPool);
        MoveAway(greenItemsPool);
        MoveAway(blueItemsPool);
        MoveAway(skullItemsPool);
        MoveAway(yellowItemsPool);
        MoveAway(crossDestroyItemsPool);
        MoveAway(cubeDestroyItemsPool);
        MoveAway(destroyAllItemsPool);
        MoveAway(addTimeItemsPool);
    }

    private void ResetTransform(GameObject go)
    {
        go.transform.parent = poolParent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Files the view by its current ItemType; a type without a case is not pooled. The object is
    /// not moved here, so it stays on the board until MoveAllAway.
    /// </summary>
    private void PutItemIntoPool(Match3BaseItemView view)
    {
        switch (view.ItemType)
        {
            case Match3ItemType.None :
                emptyItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.Red :
                redItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.Green :
                greenItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.Blue :
                blueItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.Skull :
                skullItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.Yellow:
                yellowItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.CubeDestroy :
                cubeDestroyItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.CrossDestroy:
                crossDestroyItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.DestroyAll :
                destroyAllItemsPool.Add(view.gameObject);
                break;

            case Match3ItemType.AddTime:
                addTimeItemsPool.Add(view.gameObject);
                break;
        }
    }

    /// <summary>
    /// Moves the views as the board moved its stones (Match3.ShiftRight): for each empty point, a
    /// pass along its row swaps every empty cell with the cell on its left, so the stones move
    /// right into the gaps; then every view moves to its new cell.
    /// </summary>
    private IEnumerator EmptyColumnsFound(EmptyCellsFoundEventArgs args)
    {
        foreach (var point in args.EmptyCells)
        {
            // Walks the row from right to left. With four cells [A, B, None, C]: at i = 1 the
            // empty x = 2 swaps with B giving [A, None, B, C]; at i = 0 the empty x = 1 swaps with
            // A giving [None, A, B, C]. Each check reads the cell after the earlier swaps of the
            // same pass.
            for (var i = elementsCount - 2; i >= 0; i--)
            {
                if (fieldView[i + 1][point.y].ItemType == Match3ItemType.None)
                {
                    SwapViews(fieldView[i][point.y], fieldView[i + 1][point.y]);
                }
            }
        }

        yield return StartCoroutine(MoveToCells());
    }

    /// <summary>
    /// The stones travel to each other's places and back along a two-point path; fieldView is left
    /// unchanged, so they end where they began.
    /// </summary>
    private IEnumerator SwapFailed(ItemsSwappedEventArgs args)
    {
        DehighlightAllItems();
        var firstItem = fieldView[args.First.x][args.First.y].gameObject;
        var secondItem = fieldView[args.Second.x][args.Second.y].gameObject;

        iTween.MoveTo(firstItem, iTween.Hash("path", new[] {secondItem.transform, firstItem.transform},
                                                "time", timeToSwap * 2f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(secondItem, iTween.Hash("path", new[] {firstItem.transform, secondItem.transform},
                                                "time", timeToSwap * 2f, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(timeToSwap*2f);
    }

    /// <summary>
    /// Tweens the two stones to each other's world positions, keeping each one's own z, and swaps
    /// them in fieldView.
    /// </summary>
    private IEnumerator SwapSuccess(ItemsSwappedEventArgs args)
    {
        DehighlightAllItems();
        var firstItem = fieldView[args.First.x][args.First.y];
        var secondItem = fieldView[args.Second.x][args.Second.y];

        iTween.MoveTo(firstItem.gameObject, iTween.Hash("position",
                                                        new Vector3(secondItem.transform.position.x, secondItem.transform.position.y, firstItem.transform.position.z),
                                                        "time", timeToSwap, "easetype", "linear"));
        iTween.MoveTo(secondItem.gameObject, iTween.Hash("position",
                                                        new Vector3(firstItem.transform.position.x, firstItem.transform.position.y, secondItem.transform.position.z),
                                                        "time", timeToSwap, "easetype", "linear"));

        // SwapViews changes only the array and Coords, not transforms, so the target positions
        // read above stay correct.
        SwapViews(firstItem, secondItem);

        // The extra 0.05 seconds lets both tweens finish before the next event starts.
        yield return new WaitForSeconds(timeToSwap + 0.05f);
    }

    /// <summary>
    /// Bursts and pools every matched stone, then after the disappear time fills each matched cell
    /// with an empty view of type None, which the later EmptyRowsFound and EmptyColumnsFound events
    /// move around.
    /// </summary>
    private IEnumerator CombinationFound(CombinationFoundEventArgs args)
    {
        SoundPlayer.PlaySound("JewelsCrash");
        
        DehighlightAllItems();

        foreach (var point in args.MatchList)
        {
            // Pooled before its shrink tween starts; the object is still under stones until
            // MoveAllAway.
            PutItemIntoPool(fieldView[point.x][point.y]);
            iTween.ScaleTo(fieldView[point.x][point.y].gameObject, iTween.Hash("scale", Vector3.zero,
                                                                               "time", timeToDisapearStones,
                                                                               "easetype", iTween.EaseType.linear));

            if (fieldView[point.x][point.y] is Match3ItemView)
            {
                ((Match3ItemView)fieldView[point.x][point.y]).Boom();
            }
        }

        yield return new WaitForSeconds(timeToDisapearStones+0.05f);

        foreach (var point in args.MatchList)
        {
            GameObject go;
            // Same take-or-create rule as GetStoneByType, written out here for the empty type
            // only.
            if (emptyItemsPool.Count > 0)
            {
                go = emptyItemsPool[0];
                emptyItemsPool.RemoveAt(0);
            }
            else
            {
                go = (GameObject)Instantiate(emptyStonePrefab);
                go.transform.name = "E";
            }
            
            go.transform.parent = stones;
            go.transform.localPosition = new Vector3(point.x * elementSizeInPixels + elementSizeInPixels * .5f,
                                                     -point.y * elementSizeInPixels - elementSizeInPixels * .5f,
                                                     -1f);
            go.transform.localScale = Vector3.one;

            // Empty views are plain Match3BaseItemView and are placed at full scale with no
            // animation.
            var view = go.GetComponent<Match3BaseItemView>();

            view.GridView = this;
            view.ItemType = Match3ItemType.None;
            view.Coords = new Point(point.x,point.y);

            fieldView[point.x][point.y] = view;
        }
    }

    /// <summary>
    /// Swaps the two cells named by the views' current Coords, then rewrites Coords so each view
    /// again matches its cell: a at (1,2) and b at (2,2) leave b in [1][2] with Coords (1,2) and a
    /// in [2][2] with Coords (2,2). Both views must already sit in the cells their Coords name.
    /// </summary>
    private void SwapViews(Match3BaseItemView a, Match3BaseItemView b)
    {
        var firstCoords = a.Coords;
        var secondCoords = b.Coords;

        var tmp = fieldView[firstCoords.x][firstCoords.y];
        
        fieldView[firstCoords.x][firstCoords.y] = fieldView[secondCoords.x][secondCoords.y];
        fieldView[secondCoords.x][secondCoords.y] = tmp;

        fieldView[firstCoords.x][firstCoords.y].Coords = firstCoords;
        fieldView[secondCoords.x][secondCoords.y].Coords = secondCoords;
    }

    /// <summary>
    /// Moves the views as the board moved its stones (Match3.ShiftDown): for each empty point, a
    /// pass up its column swaps every empty cell with the cell above it, so the stones fall into
    /// the gaps, each leaving a trace of stars; then every view moves to its new cell.
    /// </summary>
    private IEnumerator PutDown(EmptyCellsFoundEventArgs args)
    {
        foreach (var point in args.EmptyCells)
        {
            // Walks up the column from the second-lowest row. With three rows [A, None, B]: at i =
            // 1 row 2 holds B, so nothing moves; at i = 0 row 1 is empty, A leaves its trace and
            // the swap gives [None, A, B].
            for (var i = elementsCount - 2; i >= 0; i--)
            {
                if (fieldView[point.x][i + 1].ItemType == Match3ItemType.None)
                {
                    if (fieldView[point.x][i].ItemType != Match3ItemType.None)
                    {
                        // Only a real stone above the gap leaves a trace; two empty cells are
                        // swapped silently.
                        fieldView[point.x][i].GetComponent<Match3ItemView>().SpendTraceOfStar();
                    }
                    SwapViews(fieldView[point.x][i], fieldView[point.x][i + 1]);
                }
            }
        }

        yield return StartCoroutine(MoveToCells());
    }

    /// <summary>
    /// Moves every view to the cell its Coords name and waits until they are there.
    /// </summary>
    private IEnumerator MoveToCells()
    {
        // Every view gets a tween, including ones whose cell did not change, which tween to where
        // they already are.
        foreach (var line in fieldView)
        {
            foreach (var view in line)
            {
                iTween.MoveTo(view.gameObject, iTween.Hash("position", new Vector3(view.Coords.x * elementSizeInPixels + elementSizeInPixels * .5f,
                                                                                   -view.Coords.y * elementSizeInPixels - elementSizeInPixels * .5f,
                                                                                   -1f),
                                                           "time", timeToFall,
                                                           "easetype", iTween.EaseType.linear, "islocal", true));
            }
        }

        yield return new WaitForSeconds(timeToFall);
    }

    /// <summary>
    /// Parks every object pooled during the turn under poolParent and then raises
    /// TurnAnimationCompleted; that event is raised only from here.
    /// </summary>
    private IEnumerator TurnCompleted()
    {
        MoveAllAway();
        OnTurnAnimationComplete();
        yield return null;
    }
}
