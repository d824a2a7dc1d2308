/*
 * Runs one match-3 board for the view. It builds a Match3 model and turns each of its events into
 * a Match3Event in a queue, which callers drain through GetNextEvent. Clicks arrive through the
 * static GridView.ItemSelected event and go through a two-click selection. An adjacent pair is
 * only passed to IMatch3Operations.CollectObjects, and the grid changes when Swap calls TrySwap.
 * Bonus routines build point sets for destruction, and Dispose must be called to detach the static
 * click handler.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Контроллер для мач3. Отвечает за взаимодействие сгенерированной модели поля, генерация объектов
/// для отображения и проксирование пользовательского ввода.
/// </summary>
public class Match3Controller : IDisposable
{
    /// <summary>
    /// Replaced by each Initialize call, so all grid reads go to the most recent model.
    /// </summary>
    private Match3 match3;
    /// <summary>
    /// first, second and firstSelected hold the click state between SelectItem calls.
    /// </summary>
    private Point first;
    private Point second;
    private bool firstSelected;
    
    /// <summary>
    /// Receives swap requests, grid requests, messages and powers, and is disposed with this
    /// controller.
    /// </summary>
    private IMatch3Operations match3Operations;

    private bool match3FallDownMode;
    private bool match3ShiftRightMode;

    /// <summary>
    /// Set by EndGame; after that, SetNewGrid ignores new grids.
    /// </summary>
    private bool match3GameEnded;

    public Match3Controller(IMatch3Operations match3Operations, Match3Item[][] grid, bool fallDownMode, bool shiftRightMode)
    {
        this.match3Operations = match3Operations;

        // The queue is created before Initialize hooks the model events that write to it.
        EventQueue = new Queue<Match3Event>();

        match3FallDownMode = fallDownMode;
        match3ShiftRightMode = shiftRightMode;

        // Регистрируем колбэки.
        GridView.ItemSelected += GridView_ItemSelected;

        // Инициализируем мач3 игру.
        Initialize(grid);
    }

    /// <summary>
    /// Raised only by SetNewGrid, not on construction.
    /// </summary>
    public static event EventHandler<Match3GridEventArgs> GridGenerated;

    /// <summary>
    /// Running per-type counts from CombinationFound; a new instance is made on every Initialize
    /// and zeroed by ResetStats.
    /// </summary>
    public Match3ObjectsCount TurnCollected { get; private set; }

    public IPowerController PowerController { get; set; }

    private Queue<Match3Event> EventQueue { get; set; }

    private void Initialize(Match3Item[][] items)
    {
        // Handlers are attached to the new model, and TurnCollected starts from zero for it.
        match3 = new Match3(items, match3FallDownMode, match3ShiftRightMode);
        match3.CombinationFound += Match3_CombinationFound;
        match3.TurnCompleted += Match3_TurnCompleted;
        match3.SwapFailed += Match3_SwapFailed;
        match3.EmptyColumnsFound += Match3_EmptyColumnsFound;
        match3.EmptyRowsFound += Match3_EmptyRowsFound;
        match3.NoMoreMoves += Match3_NoMoreMoves;
        match3.StonesAdded += Match3_StonesAdded;
        match3.SwapSucceed += Match3_SwapSucceed;
        match3.BonusFound += Match3_BonusFound;

        TurnCollected = new Match3ObjectsCount();
    }

    public void SetNewGrid(Match3Item[][] grid)
    {
        if (match3GameEnded)
        {
            // Все! Приплыли! Поле не трогать.
            return;
        }

        // Инициализируем мач3 игру.
        Initialize(grid);
        OnGridGenerated(new Match3GridEventArgs(match3.Grid));
    }

    #region Events

    public static event EventHandler<AddTimeEventArgs> AddTime;

    #endregion Events

    #region Logic 

    /// <summary>
    /// Example with (2,3) selected: clicking (2,4) is adjacent and is offered for a swap. Clicking
    /// (3,4) changes both axes, so it is not adjacent. The old highlight is cleared and (3,4)
    /// becomes the new first pick.
    /// </summary>
    private void SelectItem(int x, int y)
    {
        if (!firstSelected)
        {
            // Первый клик. Запоминаем координаты и ждем второй.
            if (match3.Grid[x][y].Type != Match3ItemType.None)
            {
                first = new Point(x, y);
                firstSelected = true;
            }
        }
        else
        {
            // Предыдущий клик был первым.
            if (first.x == x && first.y == y)
            {
                // Отменяем предыдущий выбор. Игрок нажал на ту же ячейку дважды.
                firstSelected = false;
            }
            else
            {
                // Запоминаем координаты и пытаемся свапнуть.
                // Определяем, второй ли клик рядом с первым
                bool isAdjacent = (y == first.y + 1 || y == first.y - 1) && x == first.x ||
                                  (x == first.x + 1 || x == first.x - 1) && y == first.y;

                if (isAdjacent)
                {
                    // The selection is cleared even when CanSwap refuses, so the next click starts
                    // over.
                    firstSelected = false;
                    second = new Point(x, y);
                    if (match3.CanSwap(first, second))
                    {
                        // This only forwards the pair, and the grid is untouched until Swap is
                        // called.
                        match3Operations.CollectObjects(first, second);
                    }
                }
                else
                {
                    OnDehighlighted(new DehighlightedEventArgs(new Point(first.x, first.y)));

                    // новый клик не возле первого, значит, запоминаем его как первый.
                    if (match3.Grid[x][y].Type != Match3ItemType.None)
                    {
                        first = new Point(x, y);
                        firstSelected = true;
                    }
                    else
                    {
                        // специально оставил это действие, чтоб можно было отменить 
                        // уже выделенную клетку
                        firstSelected = false;
                    }
                }
            }
        }
    }

    #endregion Logic

    public void Swap(Point first, Point second)
    {
        // It stores the pair and drops any pending first click so a later click is not paired with
        // stale state.
        this.first = first;
        this.second = second;
        firstSelected = false;
        match3.TrySwap(first, second);
    }

    public Match3Event GetNextEvent()
    {
        // It returns null once the queue is empty, so callers can poll until null.
        if (EventQueue != null && EventQueue.Count > 0)
        {
            return EventQueue.Dequeue();
        }

        return null;
    }

    #region Bonuses routines
    
    /// <summary>
    /// It lists all width × height cells as Point(col, row), row by row.
    /// </summary>
    public List<Point> GetAllPoints()
    {
        var result = new List<Point>();

        for (int row = 0; row < match3.gridHeight; row++)
        {
            for (int col = 0; col < match3.gridWidth; col++)
            {
                result.Add(new Point(col, row));
            }
        }

        return result;
    }

    // Возвращает количество заменённых
    public int ReplaceGreenToRed()
    {
        // Greens are rewritten directly in the grid. ItemsReplaced is queued even with an empty
        // list, and CleanupField runs afterwards.
        var result = new List<Point>();

        for (int row = 0; row < match3.gridHeight; row++)
        {
            for (int col = 0; col < match3.gridWidth; col++)
            {
                if (match3.Grid[col][row].Type == Match3ItemType.Green)
                {
                    match3.Grid[col][row].Type = Match3ItemType.Red;
                    result.Add(new Point(col, row));
                }
            }
        }

        EventQueue.Enqueue(new Match3Event(Match3EventType.ItemsReplaced, new ItemsReplacedEventArgs(Match3ItemType.Red, result)));
        match3.CleanupField();

        return result.Count;
    }

    /// <summary>
    /// It uses the same row-by-row scan as GetAllPoints and keeps only cells of the given type.
    /// </summary>
    public List<Point> GetPointsByType(Match3ItemType type)
    {
        var result = new List<Point>();

        for (int row = 0; row < match3.gridHeight; row++)
        {
            for (int col = 0; col < match3.gridWidth; col++)
            {
                if (match3.Grid[col][row].Type == type)
                {
                    result.Add(new Point(col, row));
                }
            }
        }
        return result;
    }
    
    public int DestroyByType(Match3ItemType type, bool addPoints)
    {
        var result = new List<Point>();

        for (int row = 0; row < match3.gridHeight; row++)
        {
            for (int col = 0; col < match3.gridWidth; col++)
            {
                if (match3.Grid[col][row].Type == type)
                {
                    result.Add(new Point(col, row));
                }
            }
        }

        // The returned count is the number of cells handed to BeginDestruction, which can be zero.
        match3.BeginDestruction(result, addPoints);

        return result.Count;
    }

    /// <summary>
    /// The full column comes first, then the row without the centre, so the centre appears once; on
    /// an 8 × 8 grid that is 8 + 7 = 15 points.
    /// </summary>
    public void CrossDestroy(Point center, bool addPoints)
    {
        var result = new List<Point>();
        for (int i = 0; i < match3.gridHeight; i++)
        {
            result.Add(new Point(center.x, i));
        }
        for (int i = 0; i < match3.gridWidth; i++)
        {
            if (i != center.x)
            {
                result.Add(new Point(i, center.y));
            }
        }
        match3.BeginDestruction(result, addPoints);
    }

    public void DestroyPoints(List<Point> points, bool addPoints)
    {
        match3.BeginDestruction(points, addPoints);
    }

    /// <summary>
    /// It builds the same point set as CrossDestroy but destroys nothing.
    /// </summary>
    public List<Point> GetCrossPoints(Point center)
    {
        var result = new List<Point>();
        for (int i = 0; i < match3.gridHeight; i++)
        {
            result.Add(new Point(center.x, i));
        }
        for (int i = 0; i < match3.gridWidth; i++)
        {
            if (i != center.x)
            {
                result.Add(new Point(i, center.y));
            }
        }

        return result;
    }

    /// <summary>
    /// It returns up to eight neighbours, clipped at the edges; for the centre (0,0) only (0,1),
    /// (1,0) and (1,1) remain.
    /// </summary>
    public List<Point> GetCubePoints(Point center)
    {
        var result = new List<Point>();

        for (int x = center.x - 1; x <= center.x + 1; x++)
        {
            for (int y = center.y - 1; y <= center.y + 1; y++)
            {
                if (x >= 0 && x < match3.gridWidth && y >= 0 && y < match3.gridHeight)
                {
                    if (x != center.x || y != center.y)
                    {
                        result.Add(new Point(x, y));
                    }
                }
            }
        }

        return result;
    }

    #endregion Bonuses routines

    #region Server routines

    public void RequestNewGrid()
    {
        match3Operations.RequestNewGrid();
    }

    public void SendMessage(string message)
    {
        match3Operations.SendMessage(message);
    }

    #endregion Server routines

    #region Controller <-> Server routines

    public void AddTimeInGame(int seconds)
    {
        // Raises the static AddTime event, so every subscriber hears it no matter which controller
        // sent it.
        AddTimeEventArgs args = new AddTimeEventArgs(seconds);
        OnAddTime(args);
    }

    public void UsePower(IPower power, ContextData context)
    {
        // Both arguments are asserted before the call is passed on.
        AssertUtils.NotNull(power, "power");
        AssertUtils.NotNull(context, "context");

        match3Operations.UsePower(power, context);
    }

    public void EndGame(Match3GameEndedEventArgs e)
    {
        match3GameEnded = true;

        // The end is queued like any model event, so the view sees it after the events already
        // waiting.
        EventQueue.Enqueue(new Match3Event(Match3EventType.GameEnded, e));
    }

    #endregion Controller <-> Server routines

    #region Event Handling

    private void OnGridGenerated(Match3GridEventArgs args)
    {
        // A null check is needed because raising an event with no subscribers would throw.
        if (GridGenerated != null)
            GridGenerated(this, args);
    }

    protected virtual void OnAddTime(AddTimeEventArgs args)
    {
        if (AddTime != null)
            AddTime(this, args);
    }

    private void OnDehighlighted(DehighlightedEventArgs args)
    {
        // A dehighlight goes into the queue rather than a C# event, so it stays in order with the
        // model events.
        EventQueue.Enqueue(new Match3Event(Match3EventType.Dehighlight, args));
    }

    #endregion Event Handling

    #region Callbacks

    /// <summary>
    /// Обработка клика.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="args">Аргументы события.</param>
    private void GridView_ItemSelected(object sender, ItemSelectedEventArgs args)
    {
        // Clicks are ignored while a power is selected, so power targeting and swapping never run
        // at once.
        if (PowerController == null || PowerController.SelectedPower == null)
        {
            SelectItem(args.Item.x, args.Item.y);
        }
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_SwapFailed(object sender, ItemsSwappedEventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.SwapFailed, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    private void Match3_SwapSucceed(object sender, ItemsSwappedEventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.SwapSucceed, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_NoMoreMoves(object sender, EventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.NoMoreMoves, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="args">Аргументы события.</param>
    private void Match3_CombinationFound(object sender, CombinationFoundEventArgs args)
    {
        // Посчитать кол-во кубов для отчета на конец игры.
        TurnCollected[Match3ItemType.Red] += args.ObjectsCount[Match3ItemType.Red];
        // Only these five types are counted; counts for any other type are not added.
        TurnCollected[Match3ItemType.Green] += args.ObjectsCount[Match3ItemType.Green];
        TurnCollected[Match3ItemType.Blue] += args.ObjectsCount[Match3ItemType.Blue];
        TurnCollected[Match3ItemType.Skull] += args.ObjectsCount[Match3ItemType.Skull];
        TurnCollected[Match3ItemType.Yellow] += args.ObjectsCount[Match3ItemType.Yellow];

        EventQueue.Enqueue(new Match3Event(Match3EventType.CombinationFound, args));
    }

    private void Match3_BonusFound(object sender, BonusFoundEventArgs args)
    {
        // ExecutePowerStone overwrites this through out, and the count is not used.
        var count = new Match3ObjectsCount();

        //Delegating bonus processing to Controller.
        List<Point> list = ExecutePowerStone(args.Bonus, out count);

        // The bonus area is merged into the match list without duplicates, then everything is
        // destroyed with points awarded. An AddTime bonus adds no cells, so only the original
        // match is destroyed.
        foreach (Point point in list)
        {
            // Exclude the points that were already added
            if (!args.MatchList.Contains(point))
            {
                args.MatchList.Add(point);
            }
        }

        match3.DestroyBonusPoints(args.MatchList, true);
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_TurnCompleted(object sender, EventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.TurnCompleted, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_StonesAdded(object sender, StonesAddedEventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.StonesAdded, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_EmptyColumnsFound(object sender, EmptyCellsFoundEventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.EmptyColumnsFound, e));
    }

    /// <summary>
    /// Обработка события матча 3 в поле.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private void Match3_EmptyRowsFound(object sender, EmptyCellsFoundEventArgs e)
    {
        EventQueue.Enqueue(new Match3Event(Match3EventType.EmptyRowsFound, e));
    }

    #endregion Callbacks

    public void ResetStats()
    {
        // The counts are zeroed in place, so a reference already handed out sees the reset.
        TurnCollected[Match3ItemType.Red] = 0;
        TurnCollected[Match3ItemType.Green] = 0;
        TurnCollected[Match3ItemType.Blue] = 0;
        TurnCollected[Match3ItemType.Skull] = 0;
        TurnCollected[Match3ItemType.Yellow] = 0;  
    }

    /// <summary>
    /// Each bonus type maps to one effect, and any other type yields an empty list; count is always
    /// a fresh, empty instance.
    /// </summary>
    private List<Point> ExecutePowerStone(Match3Item bonus, out Match3ObjectsCount count)
    {
        var list = new List<Point>();
        count = new Match3ObjectsCount();

        switch (bonus.Type) {

            case Match3ItemType.AddTime:
                // Ten seconds, delivered through the static AddTime event.
                AddTimeInGame(10);
                break;
            case Match3ItemType.CrossDestroy:
                list = GetCrossPoints(new Point(bonus.Col, bonus.Row));
                break;
            case Match3ItemType.CubeDestroy:
                list = GetCubePoints(new Point(bonus.Col, bonus.Row));
                break;
            case Match3ItemType.DestroyAll:
                list = GetAllPoints();
                break;
        }

        return list;
    }

    public void Dispose()
    {
        match3Operations.Dispose();
        // The static event would otherwise keep this controller alive and still sending clicks to
        // its model.
        GridView.ItemSelected -= GridView_ItemSelected;
    }
}
