/*
 * Sets up a grid example where the Warehouse Sales measure gets an extra show mode, "Rank by row",
 * computed per cell. Init subscribes two grid events before laying out the grid. OnInitMeasures
 * adds the mode to the measure, and OnShowMeasure fills each cell shown in that mode with the
 * value's rank among its row siblings. Clear removes both handlers before the base cleanup.
 */
using System;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class MeasureModes : GridExample
    {
        public MeasureModes(IView view)
            : base(view) { }

        public override string DisplayName
        {
            get { return "Measures and measure view modes"; }
        }

        public override string DescriptionFile
        {
            get { return "measures_and_measure_view_mode.htm"; }
        }

        protected override void Init()
        {
            InitCube();

            try
            {
                // Добавим обработчики для событий

                // Событие вычисления значений, которые нужно выводить в ячейках грида в режиме
                // calculate.
                Grid.OnShowMeasure += new EventHandler<TShowMeasureArgs>(CalcRankByRow);

                // Добавим значение к показу мер
                Grid.OnInitMeasures += new EventHandler(RankInitMeasures);

                // The handlers are attached before BeginUpdate, so they are already in place for
                // anything raised during this update.
                Grid.BeginUpdate();

                // Сводим поля.
                Grid.PivotingFirst(Grid.Dimensions.FindHierarchy("[Product]"), TLayoutArea.RowArea);
                Grid.PivotingFirst(Grid.Dimensions.FindHierarchy("[Time]"), TLayoutArea.ColumnArea);

                // Добавим меру
                TMeasure measure = Grid.Measures.Find("[Measures].[Warehouse Sales]");
                // The show mode is picked by index 2, so the measure must already have at least
                // three modes here; otherwise the catch ends the setup.
                measure.Visible = true;

                // Покажем меру в calculate режиме.
                measure.ShowModes[2].Visible = true;
            }
            catch { }
            finally
            {
                Grid.EndUpdate();
            }
        }

        /// <summary>
        /// The rank is 1 plus the number of row siblings holding a larger value, so ties share a
        /// rank. Example: a value of 5 with siblings 8, 5 and 3 compares lower only against 8,
        /// which gives rank 2.
        /// </summary>
        void CalcRankByRow(Object Sender, TShowMeasureArgs EventArgs)
        {
            //Считаем для режима "Rank by row"
            if (EventArgs.ShowMode.Caption == "Rank by row")
            {
                // Preset to empty so a cell whose data is not comparable shows nothing in this
                // mode.
                EventArgs.ReturnValue = "";

                if (EventArgs.OriginalData is IComparable == false)
                    return;

                int rank = 1;
                IComparable value = EventArgs.OriginalData as IComparable;
                for (int i = 0; i < EventArgs.RowSiblings.Count; i++)
                {
                    try
                    {
                        if (value.CompareTo(EventArgs.Evaluator.
                            SiblingValue(EventArgs.RowSiblings[i])) < 0)
                            rank++;
                    }
                    catch { } // При неизвестных данных ((unknown), (null)) 
                    // могут возникать exception'ы, поэтому используются try/catch
                }
                EventArgs.ReturnValue = rank.ToString();
                // The string is what the cell displays; the number is also handed back as
                // ReturnData.
                EventArgs.ReturnData = rank;
            }
        }

        void RankInitMeasures(object sender, EventArgs e)
        {
            // Создание нового режима
            TMeasure warehouse = Grid.Measures.Find("[Measures].[Warehouse Sales]");
            // The caption added here must match the one CalcRankByRow checks, character for
            // character, or no cell is ranked.
            if (warehouse != null)
                warehouse.ShowModes.Add("Rank by row");
        }

        public override void Clear()
        {
            // Removal works because delegates built from the same instance and method compare
            // equal, so these lines detach the handlers that Init attached.
            Grid.OnInitMeasures -= new EventHandler(RankInitMeasures);
            Grid.OnShowMeasure -= new EventHandler<TShowMeasureArgs>(CalcRankByRow);
            base.Clear();
        }
    }
}
