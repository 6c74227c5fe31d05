using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia.WPF;


namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
  /// <summary>
  /// Grid example that reorders the "[Yearly Income]" members by the number in their names instead
  /// of alphabetically.
  /// </summary>
  class SortingOrder : GridExample
  {
      public SortingOrder(Common.IView view)
          : base(view)
      { }

      public override string DisplayName
      {
          get
          {
              return "Overriding the sorting order";
          }
      }

      public override string DescriptionFile
      {
          get
          {
              return "overriding_the_sorting_order.htm";
          }
      }

      protected override System.Collections.Generic.IList<System.Windows.Controls.Control> MakeContextControls()
      {
          Button btUsdSort = new Button();
          btUsdSort.Content = "Redefine sorting order";
          btUsdSort.Click += new System.Windows.RoutedEventHandler(button_Click);
          return new Control[] { btUsdSort };
      }

      /// <summary>
      /// Pivots "[Yearly Income]" to the rows and shows Unit Sales; any failure is swallowed, and
      /// EndUpdate in finally always balances BeginUpdate.
      /// </summary>
      protected override void Init()
      {
          InitCube();
          try
          {
              Grid.BeginUpdate();
              THierarchy hierarchy = Grid.Dimensions.FindHierarchy("[Yearly Income]");
              Grid.PivotingFirst(hierarchy, SydeMex.CyriTia.WPF.Common.TLayoutArea.Rows);

              Grid.Measures.Find("[Measures].[Unit Sales]").Visible = true;
          }
          catch
          { }
          finally
          {
              Grid.EndUpdate();
          }
      }

      void button_Click(object sender, System.Windows.RoutedEventArgs e)
      {
          //Protection from repeated pressing
          ((Button) sender).IsEnabled = false;

          THierarchy hierarchy = Grid.Dimensions.FindHierarchy("[Yearly Income]");

          //We define the method to sort dimension members
          Grid.OnMemberSort -= new EventHandler<SydeMex.CyriTia.WPF.TEventMemberSortArgs>(Grid_OnMemberSort);
          Grid.OnMemberSort += new EventHandler<SydeMex.CyriTia.WPF.TEventMemberSortArgs>(Grid_OnMemberSort);

          //Pull the flag and perform the sort dimension
          //We should override a sorting method, because the sorting may be returned to the initial state
          hierarchy.OverrideSortMethods = true;
          hierarchy.Sort();
      }



      /// <summary>
      /// Comparer for two members: takes the digits between the first character and the first 'K',
      /// so a name like "$30K" gives 30; reads e.SortingMethod to flip the result for descending
      /// order.
      /// </summary>
      void Grid_OnMemberSort(object Sender, TEventMemberSortArgs e)
      {
          //Sort algorithm, that considers the numbers in the member name

          //Find the index of the character 'K' in the member name that follows the number
          int index = e.MemberLow.DisplayName.IndexOf('K');
          // A low member without 'K' compares greater, so non-numeric members sink to the end.
          if (index < 0)
          {
              e.Result = 1;
              return;
          }
          //Since the NumberFormatinfo delimiter can be matched with the hyphen or other sign in the name, 
          //we remove it and compare the names
          string name = e.MemberLow.DisplayName.Substring(1, index - 1);


          //Find the index of the character 'K' in the member name that follows the number
          index = e.MemberHigh.DisplayName.IndexOf('K');
          // A high member without 'K' makes the low one compare smaller, keeping non-numeric
          // members last.
          if (index < 0)
          {
              e.Result = -1;
              return;
          }
          //Since the NumberFormatinfo delimiter can be matched with the hyphen or other sign in the name, 
          //we remove it and compare the names
          string name2 = e.MemberHigh.DisplayName.Substring(1, index - 1);

          
          // Math.Sign limits the result to -1, 0 or 1; for example 30 - 70 gives -1.
          e.Result = Math.Sign(Convert.ToInt32(name) - Convert.ToInt32(name2));
          
          //Recall that we can sort by ascending direction and by descending direction
          //If we sort in descending direction, we should change the sign of the comparison result
          if (e.SortingMethod == SydeMex.CyriTia.WPF.Common.TMembersSortType.SortDescending)
              e.Result = -e.Result;
      }

      /// <summary>
      /// Detaches the comparer so it does not stay on the shared grid after this example.
      /// </summary>
      public override void Clear()
      {
          Grid.OnMemberSort -= new EventHandler<SydeMex.CyriTia.WPF.TEventMemberSortArgs>(Grid_OnMemberSort);
          base.Clear();
      }
  }
}
