/*
 * A chart control that turns one grid cell's chart data into data-point series. LoadFrom picks a
 * series type for the chart area, builds point lists wrapped in TFillMediator objects, and passes
 * them to FillFrom. FillFrom builds one series per items source and adds it through AddSeries,
 * which colors it via the shared _ChartSet. Axes added through AddAxisToChartAreaInner are only
 * reported to AxisReplaced subscribers. LoadFrom sets uniquename before calling FillFrom, which
 * uses it to look up the trend. _ChartSet and IGrid are not assigned in the shown code and must be
 * set before LoadFrom runs.
 */
namespace SydeMex.CyriTia.WPF.Chart
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Collections;
  using System.Windows.Data;
  using System.Windows.Controls.DataVisualization.Charting;
  using SydeMex.CyriTia.WPF;

  /// <summary>
  /// Chart whose content comes from one cell of an InternalGridChart and one chart area of that
  /// cell.
  /// </summary>
  internal class TChart : Chart
  {
    /// <summary>
    /// Shared chart set: supplies the series count, the members used for display text, series back
    /// colors and series-type changes.
    /// </summary>
    internal TChartSet _ChartSet;

    internal TTrend trend;

    /// <summary>
    /// Owning grid. LoadFrom and FillFrom read chart types, trends and stored series types from it.
    /// </summary>
    private InternalGridChart iGrid;

    /// <summary>
    /// Backing delegate for AxisReplaced; the event accessors replace it only through
    /// compare-exchange.
    /// </summary>
    private EventAxisReplaced _AxisReplaced;

    /// <summary>
    /// Unique name of the area's first Y measure, else of the X measure, else empty. It keys both
    /// the stored series type and the trend lookup.
    /// </summary>
    internal string uniquename;

    /// <summary>
    /// Reports the chart set's count rather than counting this control's Series collection.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal override int GetSeriesCount()
    {
      return _ChartSet.GetSeriesCount();
    }

    /// <summary>
    /// Both default to -1; nothing in this class assigns them.
    /// </summary>
    internal int Col = -1, Row = -1;

    /// <summary>
    /// Diameter factor handed to the next pie series FillFrom creates.
    /// </summary>
    private double pieDiameterFactor = 1;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TChart() {
      this.LegendTitle = null;
      this.Title = null;
    }

    internal InternalGridChart IGrid {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return iGrid; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { iGrid = value; }
    }

    /// <summary>
    /// Stores the grid and subscribes AReplacer, so axes added later reach it as
    /// EventAxisReplacedArg. The parameterless constructor leaves the grid null.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal TChart(InternalGridChart grid, EventAxisReplaced AReplacer)
    {
      iGrid = grid;
      AxisReplaced += AReplacer;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void SetTrend(TTrend ATrend)
    {
      this.trend = ATrend;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void AddAxisToChartAreaInner(Axis axis)
    {
      if (_AxisReplaced != null)
      {
        _AxisReplaced(this, new EventAxisReplacedArg(axis));
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void AddAxisToChartArea(Axis axis)
    {
      base.AddAxisToChartArea(axis);
    }

    public event EventAxisReplaced AxisReplaced
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        // Lock-free add: combine with a snapshot, and store only if the field still holds that
        // snapshot. If another thread changed it in between, CompareExchange returns the newer
        // value and the loop retries with it.
        EventAxisReplaced expected, current = _AxisReplaced;
        do
        {
          expected = current;
          EventAxisReplaced combined = (EventAxisReplaced)System.Delegate.Combine(expected, value);
          current = System.Threading.Interlocked.CompareExchange<EventAxisReplaced>(
            ref _AxisReplaced, combined, expected);
        } while ((object)current != (object)expected);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        // Same retry loop for removal. Removing a handler that is not subscribed stores an
        // unchanged list.
        EventAxisReplaced expected, current = _AxisReplaced;
        do
        {
          expected = current;
          EventAxisReplaced combined = (EventAxisReplaced)System.Delegate.Remove(expected, value);
          current = System.Threading.Interlocked.CompareExchange<EventAxisReplaced>(
            ref _AxisReplaced, combined, expected);
        } while ((object)current != (object)expected);
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void FillFrom(IEnumerable<TFillMediator> AMediator, Func<ISeries> seriesConstructor)
    {
      // All existing series are removed first, so each fill replaces the chart's content.
      this.Series.Clear();
      pieDiameterFactor = 1;
      TrendWrapper w;
      // When uniquename has no trend entry, w stays null and is passed to TrendManager.GetTrend as
      // null.
      IGrid.States.trends.TryGetValue(uniquename, out w);
      // One series per items source, not per mediator. A constructed series that is not a
      // DataPointSeries is discarded without being added.
      foreach (TFillMediator mediator in AMediator)
      {
        foreach (IEnumerable ATileSource in mediator.ItemsSources)
        {
          // The factory is called for each source, so every source gets its own series instance.
          ISeries series = seriesConstructor();
          if (series is DataPointSeries)
          {
            DataPointSeries temp = (DataPointSeries)series;
            temp.Trend = TrendManager.GetTrend(w, IGrid);
            temp.ItemsSource = ATileSource;
            temp.DependentValueBinding = mediator.DependentValueBinding;
            temp.IndependentValueBinding = mediator.IndependentValueBinding;
            temp.HandlerValueBinding = mediator.HandlerValueBinding;
            if (temp is PieSeries)
            {
              // DiamKoef is assigned before pieDiameterFactor is reduced, so the first pie series
              // always gets the current factor at full size.
              double standart = 0.2;
              ((PieSeries)temp).DiamKoef = pieDiameterFactor;
              // Each pie series after the first is drawn at a smaller diameter factor so the pies
              // nest. With five or fewer mediators the factor drops by 0.2 per series (1, 0.8,
              // 0.6, 0.4, 0.2). With more it drops by 0.8/(n-1), so with 9 mediators it steps by
              // 0.1 from 1 down to 0.2. pieDiameterFactor is reset to 1 at the start of each FillFrom, so every
              // call on the same chart starts from full size.
              pieDiameterFactor -= AMediator.Count() <= 5 ? standart : 0.8 / (AMediator.Count() - 1);
            }
            // Goes through AddSeries so the chart set colors the series before it joins the
            // collection.
            this.AddSeries(temp);
          }
        }
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void LoadFrom(ChartCell ACell, ICell ARCell, TChartArea AChartArea, int ChartArea)
    {
      List<TFillMediator> mediators = new List<TFillMediator>();
      TPointData p = null;
      SeriesType state = 0;
      // Reset so a call with no measures on either axis leaves an empty key.
      uniquename = string.Empty;

      // Indexes fYAxisMeasures by ChartArea, so whenever any Y measures exist ChartArea must be a
      // valid index into that list.
      if (ACell.Grid.AxesLayout.fYAxisMeasures.Count > 0)
        uniquename = ACell.Grid.AxesLayout.fYAxisMeasures[ChartArea][0].UniqueName;
      else if (ACell.Grid.AxesLayout.fXAxisMeasure != null)
        uniquename = ACell.Grid.AxesLayout.fXAxisMeasure.UniqueName;

      SeriesTypeManager.Contains(uniquename, IGrid);

      var _SeriesTypeMan = SeriesConverter.GetAvalibleTypes(ACell.Grid.AxesLayout);
      // An explicit ChartTypes entry for this area wins over the stored type. For example, with
      // two entries and ChartArea 2, the type comes from SeriesTypeManager.
      if (iGrid.ChartTypes != null && iGrid.ChartTypes.Length > ChartArea)
      {
        state = (SeriesType)iGrid.ChartTypes[ChartArea];
      }
      else
      {
        state = SeriesTypeManager.GetSeriesType(uniquename, IGrid);
      }
      SeriesType oldState = state;

      // Fallback when the chosen type is not available: Pie and Bar each switch to the other if it
      // is available. Every other case, including MyDataForce, Line and Area, ends on the first
      // available type. For example, Pie with available {Line, Bar} becomes Bar, and with {Line}
      // becomes Line. This assumes the available list is not empty.
      if (!_SeriesTypeMan.Contains(state))
      {
        switch (state)
        {
          case SeriesType.Pie:
            if (_SeriesTypeMan.Contains(SeriesType.Bar))
            {
              state = SeriesType.Bar;
            }
            else
            {
              state = _SeriesTypeMan[0];
            }
            break;
          case SeriesType.Bar:
            if (_SeriesTypeMan.Contains(SeriesType.Pie))
            {
              state = SeriesType.Pie;
            }
            else
            {
              state = _SeriesTypeMan[0];
            }
            break;
          case SeriesType.MyDataForce:
            if (_SeriesTypeMan.Contains(SeriesType.MyDataForce))
            {
              state = SeriesType.MyDataForce;
            }
            else
            {
              state = _SeriesTypeMan[0];
            }
            break;
          case SeriesType.Line:
            if (_SeriesTypeMan.Contains(SeriesType.Line))
            {
              state = SeriesType.Line;
            }
            else
            {
              state = _SeriesTypeMan[0];
            }
            break;
          case SeriesType.Area:
            if (_SeriesTypeMan.Contains(SeriesType.Area))
            {
              state = SeriesType.Area;
            }
            else
            {
              state = _SeriesTypeMan[0];
            }
            break;
          default:
            state = _SeriesTypeMan[0];
            break;
        }
      }
      // The stored type for uniquename is rewritten only when the fallback changed it.
      if (state != oldState)
        SeriesTypeManager.ChangeSeriesType(uniquename, state, IGrid);

      // Gives every further Y measure of this area the same type, starting at index 1 because
      // index 0 is uniquename. With three measures, indices 1 and 2 are set.
      if (iGrid.Grid.AxesLayout.fYAxisMeasures.Count > 0 && iGrid.Grid.AxesLayout.fYAxisMeasures[ChartArea].Count > 1)
      {
        for (int i = 1; i < iGrid.Grid.AxesLayout.fYAxisMeasures[ChartArea].Count; i++)
        {
          string s = iGrid.Grid.AxesLayout.fYAxisMeasures[ChartArea][i].UniqueName;
          SeriesTypeManager.ChangeSeriesType(s, state, IGrid);
        }
      }
      Func<ISeries> constructor = SeriesConverter.SeriesConstuctor(state);
      Func<TChartCellDetails, object> funcX = null, funcY = null;

      // The choice depends on whether Bar is available, not on the chosen type. In that case X
      // becomes a PointWrapper pairing the member with its display text; otherwise X is the raw
      // display value.
      if (_SeriesTypeMan.Contains(SeriesType.Bar))
      {
        funcX = (x) => new PointWrapper(x.GetXMember(_ChartSet.members), GetDisplayX(x.XValue, x).ToString());
      }
      else
      {
        funcX = (x) => GetDisplayX(x.XValue, x);
      }
      // Same choice for Y, keyed on whether Pie is available.
      if (_SeriesTypeMan.Contains(SeriesType.Pie))
      {
        funcY = (x) => new PointWrapper(x.GetYMember(_ChartSet.members), GetDisplayY(x.YValue, x).ToString());
      }
      else
      {
        funcY = (x) => GetDisplayY(x.YValue, x);
      }

      // For every type except MyDataForce, each series of the area becomes its own mediator built
      // from its Data.
      if (state != SeriesType.MyDataForce)
      {
        foreach (TOLAPChartSeries ser in ((IChartCell)ARCell).Charts[ChartArea].SeriesList)
        {
          List<TPointData> list = new List<TPointData>();
          foreach (TChartCellDetails d in ser.Data)
          {
            p = new TPointData(iGrid);
            p.X = funcX(d);
            p.Y = funcY(d);
            p.Z = new TDataPointHandler(AChartArea, ACell, ARCell, ser, d);
            // Inserting at the front reverses the order: details a, b, c become list c, b, a.
            list.Insert(0, p);
          }

          // The binding paths name TPointData's properties: Y is the dependent value, X the
          // independent value, and Z the handler.
          TFillMediator mediator = new TFillMediator()
          {
            ItemsSource = list,

            DependentValueBinding = new Binding("Y"),
            IndependentValueBinding = new Binding("X"),
            HandlerValueBinding = new Binding("Z")
          };
          mediators.Add(mediator);
        }
      }
      else
      {
        // MyDataForce reads fDetails and merges adjacent series that share an fMeasure into one
        // list. For example, measures M1, M1, M2 give two mediators, while M1, M2, M1 give three.
        List<TPointData> list = new List<TPointData>();
        for (int u = 0; u < ((IChartCell)ARCell).Charts[ChartArea].SeriesList.Count; u++)
        {
          TOLAPChartSeries ser = ((IChartCell)ARCell).Charts[ChartArea].SeriesList[u];
          foreach (TChartCellDetails d in ser.fDetails)
          {
            p = new TPointData(iGrid);
            p.X = funcX(d);
            p.Y = funcY(d);
            p.Z = new TDataPointHandler(AChartArea, ACell, ARCell, ser, d);
            list.Insert(0, p);
          }
          // Closes the current group at the last series or when the next series has a different
          // measure, then starts a fresh list for the next group.
          if (u == ((IChartCell)ARCell).Charts[ChartArea].SeriesList.Count - 1 || ser.fMeasure != ((IChartCell)ARCell).Charts[ChartArea].SeriesList[u + 1].fMeasure)
          {
            TFillMediator mediator = new TFillMediator()
            {
              ItemsSource = list,

              DependentValueBinding = new Binding("Y"),
              IndependentValueBinding = new Binding("X"),
              HandlerValueBinding = new Binding("Z")
            };
            mediators.Add(mediator);
            list = new List<TPointData>();
          }
        }
      }
      // Runs after uniquename is set, because FillFrom looks up the trend by it.
      FillFrom(mediators, constructor);

      //Если по столбцам есть меры - значит они должны быть подписаны сверху. И этого делать нельзя. сверху - категрии. и все.
      bool IsMeasuresX, IsMeasuresY;
      IsMeasuresX = ACell.Grid.AxesLayout.fXAxisMeasure != null;
      IsMeasuresY = ACell.Grid.AxesLayout.fYAxisMeasures.Count > 0;

      var cellset = ACell.Grid.CellSet as TChartCellSet;
      // A null member becomes an empty label.
      Func<TMember, object> GetMemberText = x => x != null ? x.DisplayName : string.Empty;

      // Category labels come from column members only when there is no X measure. The lambda runs
      // later, when called, while invalid is fixed now and yields null for an empty collection.
      // The index is StartColumn minus FFixedColumns: StartColumn 5 with 2 fixed columns reads
      // entry 3.
      if (!IsMeasuresX && cellset.fColumnChartMembers != null)
      {
        bool invalid = cellset.fColumnChartMembers.Count == 0;

        CreateCategoryCollectionInnerX = () =>
          invalid == false
          ? new List<object>(
            cellset.fColumnChartMembers[ARCell.StartColumn - cellset.FFixedColumns].Cast<TMember>()
              .Select(GetMemberText)) as IList<object>
          : null;
      }

      // Row counterpart: used only without Y measures, indexed by StartRow minus FixedRows.
      if (!IsMeasuresY && cellset.fRowChartMembers != null)
      {
        bool invalid = cellset.fRowChartMembers.Count == 0;
        CreateCategoryCollectionInnerY = () =>
          invalid == false
          ? new List<object>(
            cellset.fRowChartMembers[ARCell.StartRow - cellset.FixedRows].Cast<TMember>()
              .Select(GetMemberText)) as IList<object>
          : null;
      }

      // Runs last, after the series are added and the category callbacks are assigned.
      foreach (ISeries series in Series)
      {
        if (series is DataPointSeries)
          ((DataPointSeries)series).Refresh();
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private Object GetDisplayX(Object p, TChartCellDetails details)
    {
      if (p is Double)
      {
        return p;
      }
      var member = details.GetXMember(_ChartSet.members);
      return member != null ? member.DisplayName : string.Empty;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private Object GetDisplayY(Object p, TChartCellDetails details)
    {
      if (p is Double)
      {
        return p;
      }
      var member = details.GetYMember(_ChartSet.members);
      return member != null ? member.DisplayName : string.Empty;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void AddSeries(ISeries series)
    {
      _ChartSet.SetBackColorTo(this, series);
      Series.Add(series);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void ChangeFor(TChart fChart, SeriesType ASeriesType)
    {
      _ChartSet.ChangeSeriesTypeState(ASeriesType);
    }
  }

  /// <summary>
  /// Carries the axis that AddAxisToChartAreaInner received.
  /// </summary>
  internal class EventAxisReplacedArg : EventArgs
  {
    private Axis _Axis;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal EventAxisReplacedArg(Axis AAxis) { _Axis = AAxis; }

    public Axis Axis {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _Axis; }
    }
  }

  /// <summary>Represents a point in a two-dimensional plane.</summary>
  public class TPoint<TX, TY> : IFormattable
  {
    /// <summary>
    /// Internal so TPoint3 can set them directly in its parameterless constructor.
    /// </summary>
    internal TX _x;
    internal TY _y;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TPoint()
    {
      _x = default(TX);
      _y = default(TY);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TPoint(TX x, TY y)
    {
      _x = x;
      _y = y;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override String ToString()
    {
      // Delegate to the internal method which implements all ToString calls.
      return ConvertToString(null, null);
    }

    /// <summary>
    /// Creates a string representation of the point based on the current culture.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public String ToString(IFormatProvider provider)
    {
      // Delegate to the internal method which implements all ToString calls.
      return ConvertToString(null, provider);
    }

    /// <summary>
    /// Creates a string representation of the point using the given format.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    string IFormattable.ToString(String format, IFormatProvider provider)
    {
      // Delegate to the internal method which implements all ToString calls.
      return ConvertToString(format, provider);
    }

    /// <summary>
    /// ToString - constructs a delimited string version of this object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal String ConvertToString(String format, IFormatProvider provider)
    {
      // Composite format with the separator as argument 0. With a null format it becomes
      // "{1:}{0}{2:}", which uses default formatting, so X=1.5, Y=2 gives "1.5,2".
      String x = "{1:"+format+"}{0}{2:"+format+"}";

      // Create and return the string.
      return String.Format(x, ",", _x, _y);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool operator ==(TPoint<TX, TY> point1, TPoint<TX, TY> point2)
    {
        // Value equality on X and Y through their Equals methods; whether the two references are
        // the same object is not checked.
        return ((point1.X.Equals(point2.X)) && (point1.Y.Equals(point2.Y)));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool operator !=(TPoint<TX, TY> point1, TPoint<TX, TY> point2)
    {
      return !(point1 == point2);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool Equals(object o)
    {
      // A TPoint3 argument passes this check, but the comparison uses TPoint's operator, so Z is
      // not compared.
      if ((o == null) || !(o is TPoint<TX, TY>))
      {
        return false;
      }

      TPoint<TX, TY> other = (TPoint<TX, TY>)o;
      return this == other;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool Equals(TPoint<TX, TY> value)
    {
      return this == value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
      // XOR of both hashes, so points that compare equal get equal hash codes.
      return X.GetHashCode() ^ Y.GetHashCode();
    }

    public TX X
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _x; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _x = value; }
    }
    public TY Y
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _y; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _y = value; }
    }
  }

  /// <summary>
  /// Adds a third component Z; equality and hashing here cover all three components.
  /// </summary>
  public class TPoint3<TX, TY, TZ> : TPoint<TX, TY>
  {
    internal TZ _z;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TPoint3()
    {
      _x = default(TX);
      _y = default(TY);
      _z = default(TZ);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TPoint3(TX x, TY y, TZ z)
      : base(x, y)
    {
      _z = z;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override String ToString()
    {
      // Replaces the comma form with labeled text: X=1, Y=2, Z=3 gives "x=1 y=2 z=3". The
      // IFormattable path still uses the inherited comma form.
      return string.Format("x={0} y={1} z={2}", _x, _y, _z);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool operator ==(TPoint3<TX, TY, TZ> point1, TPoint3<TX, TY, TZ> point2)
    {
        // Equal only when X, Y and Z each compare equal through Equals.
        return ((point1.X.Equals(point2.X)) && (point1.Y.Equals(point2.Y)) && (point1.Z.Equals(point2.Z)));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool operator !=(TPoint3<TX, TY, TZ> point1, TPoint3<TX, TY, TZ> point2)
    {
      return !(point1 == point2);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool Equals(object o)
    {
      // Arguments that are not TPoint3 of the same type arguments, including plain TPoint, are
      // unequal.
      if ((o == null) || !(o is TPoint3<TX, TY, TZ>))
      {
        return false;
      }

      TPoint3<TX, TY, TZ> other = (TPoint3<TX, TY, TZ>)o;
      return this == other;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool Equals(TPoint3<TX, TY, TZ> value)
    {
      return this == value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
      return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    }

    public TZ Z
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _z; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _z = value; }
    }
  }

  /// <summary>
  /// Object-typed point built by LoadFrom: X and Y hold display values or PointWrapper objects, and
  /// Z holds the TDataPointHandler for the cell detail.
  /// </summary>
  internal class TPointData : TPoint3<object, object, object>
  {
    private InternalGridChart iGrid;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal TPointData(InternalGridChart grid) : base()
    {
      iGrid = grid;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override String ToString()
    {
      // When Z holds a TDataPointHandler, the text is its detail's Description; otherwise it falls
      // back to the "x= y= z=" form.
      var handler = Z as TDataPointHandler;
      if (handler == null)
      {
        return base.ToString();
      }
      return handler.Details.Description;
    }
  }

  /// <summary>
  /// Groups items sources with the three bindings that FillFrom copies onto each series it builds.
  /// </summary>
  internal class TFillMediator
  {
    private IEnumerable<IEnumerable> _itemsSources;
    private Binding _dependentValueBinding;
    private Binding _independentValueBinding;
    private System.Windows.Data.Binding _HandlerValueBinding;

    /// <summary>
    /// Set-only: wraps the value in a one-element array and replaces any earlier ItemsSources, so a
    /// mediator filled this way yields exactly one series.
    /// </summary>
    public IEnumerable ItemsSource
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { ItemsSources = new IEnumerable[] { value }; }
    }

    public IEnumerable<IEnumerable> ItemsSources
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _itemsSources; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _itemsSources = value; }
    }

    public Binding DependentValueBinding
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _dependentValueBinding; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _dependentValueBinding = value; }
    }
    public Binding IndependentValueBinding
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _independentValueBinding; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _independentValueBinding = value; }
    }

    public System.Windows.Data.Binding HandlerValueBinding
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _HandlerValueBinding; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _HandlerValueBinding = value; }
    }
  }
}
