/*
 * Two total cells. Each only registers its own default style key, so themes can style it apart
 * from GridCell or MemberCell. Both constructors pass straight to the base.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF {
  public class TotalGridCell : GridCell {
    static TotalGridCell() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(TotalGridCell), new FrameworkPropertyMetadata(typeof(TotalGridCell)));
    }

    internal TotalGridCell(TOLAPGridGeneric grid, ICell cell) : base(grid, cell) {
    }
  }
  public class TotalMemberCell : MemberCell {
    static TotalMemberCell() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(TotalMemberCell), new FrameworkPropertyMetadata(typeof(TotalMemberCell)));
    }

    internal TotalMemberCell(TOLAPGridGeneric grid, ICell cell) : base(grid, cell) {
    }
  }
}
