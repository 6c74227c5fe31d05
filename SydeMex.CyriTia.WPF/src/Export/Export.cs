using System.Drawing;
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Formats to export data
    /// </summary>
    public enum ExportFormat
    {
        /// <summary>
        /// Values are implicit, so bmp is 0 and the default format. Inserting a format shifts the
        /// numbers of those after it.
        /// </summary>
        bmp,
        tiff,
        png,
        gif,
        jpg
    }
}
////////////////////////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Specifies methods to assign parameters
    /// </summary>
    /// <remarks>Interface should be implemented to use Assign for synching framework types</remarks>
    public interface IAssignable
    {
        /// <summary>
        /// Perform <see cref="IAssignable"/> parameters assigning
        /// </summary>
        void Assign(Object o);

    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// General interface wrapper of System.Drawing.Color Class
    /// </summary>
    interface ISettingsColor
    {
        /// <summary>
        /// See: <see cref="ColorPosition"/>
        /// </summary>
        TGradientColorMarginal InnerLight { get; set; }
        /// <summary>
        /// See: <see cref="ColorPosition"/>
        /// </summary>
        TGradientColorMarginal OutingLight { get; set; }
        /// <summary>
        /// See: <see cref="ColorPosition"/>
        /// </summary>
        TGradientColorMarginal Shadow { get; set; }
        /// <summary>
        /// General color parameter
        /// </summary>
        Color Background { get; set; }
        /// <summary>
        /// Border color parameter
        /// </summary>
        Color BorderColor { get; set; }
        /// <summary>
        /// Gradient filling mode of general color
        /// </summary>
        TFillType FillType { get; set; }
        /// <summary>
        /// General color parameter
        /// </summary>
        Color ForeColor { get; set; }
        /// <summary>
        /// Gradient filling mode of general color
        /// </summary>
        TGradientColor Gradient { get; set; }
        /// <summary>
        /// Lines 3D Mode (used when FillType is flLineal)
        /// </summary>
        TLines3D Lines3D { get; set; }
        /// <summary>
        /// Color of Outer region
        /// </summary>
        Color Outer { get; set; }
    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// General interface wrapper of System.Windows.Forms.Padding Structure
    /// </summary>
    interface ISettingsSizing
    {
        /// <summary>
        /// Using this member produces an obsolete warning whose message names no replacement.
        /// </summary>
        [Obsolete("This property is obsolete")]
        /// <summary>
        /// Constraints set
        /// </summary>
        TSizeConstraintsRec Constraints { get; set; }
        /// <summary>
        /// Increase or Decrease floated areas
        /// </summary>
        Padding Decreases { get; set; }
        /// <summary>
        /// Radiuses around floated areas
        /// </summary>
        TRadiuses Radiuses { get; set; }
        /// <summary>
        /// Specifies need stretch float area to fit
        /// </summary>
        bool ImageStretch { get; set; }
        /// <summary>
        /// Floated area background image
        /// </summary>
        Image Image { get; set; }
        /// <summary>
        /// Floated area background image margin inside area
        /// </summary>
        TImagePosition ImagePosition { get; set; }
        /// <summary>
        /// A float, unlike the integer Padding values above, so fractional widths can be set.
        /// </summary>
        float BorderWidth { get; set; }
    }
}
////////////////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// General interface wrapper of System.Drawing.Font and System.Drawing.StringFormat Classes
    /// </summary>
    interface ISettingsText
    {
        /// <summary>
        /// Specifies alignment of every line of float area
        /// </summary>
        StringAlignment AlignLine { get; set; }
        /// <summary>
        /// Specifies alignment of float area text
        /// </summary>
        StringAlignment AlignText { get; set; }
        /// <summary>
        /// Allow Hyphernation
        /// </summary>
        bool AllowHyphernation { get; set; }
        /// <summary>
        /// Font of floated area text
        /// </summary>
        Font Font { get; set; }
        /// <summary>
        /// Marked obsolete; its message directs callers to AlignLine and AlignText instead.
        /// </summary>
        [Obsolete("Use AlignLine and AlignText")]
        /// <summary>
        /// Formatting of float area
        /// </summary>
        StringFormat StringFormat { get; set; }
        /// <summary>
        /// Text indent from float area bounds
        /// </summary>
        Padding TextGap { get; set; }
    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    interface ITextProperty
    {
        string Text { get; set; }
    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Settings contract that can copy state from another object and notify subscribers through
    /// OnChanged. It adds a second Assign overload beside the one-argument Assign inherited from
    /// IAssignable, and implementers must provide both.
    /// </summary>
    interface IOLAPSettingsBase : IAssignable
    {
        bool Standalone { get; set; }

        void Assign(object o, bool OnlyColored);
        /// <summary>
        /// The handler is a plain EventHandler, so subscribers receive no detail of what changed.
        /// </summary>
        event EventHandler OnChanged;
    }
}
///////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Interface for obtaining IDrawData only
    /// </summary>
    internal interface IDrawAvaliable
    {
        /// <summary>
        /// Get-only, so holders of an IDrawAvaliable can read its IDrawData but cannot replace it
        /// through this interface.
        /// </summary>
        IDrawData DrawData { get; }

    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Float area wrapper
    /// </summary>
    internal interface IDrawData : ISettingsColor, ISettings, ISettingsText, ISettingsSizing
    {
        /// <summary>
        /// Text to draw by OnPaint
        /// </summary>
        string DrawingText { get; set; }
        // Wrappers
        /// <summary>
        /// Float areas bounds. It doesn't include padding (Returns Text <see cref="RegionForText"/>)
        /// </summary>
        Rectangle Rect { get; set; }
        /// <summary>
        /// Constrains
        /// </summary>
        Padding Constrains { get; }
        /// <summary>
        /// Specifies for OnPaint whether it should check region for painting inside
        /// </summary>
        bool ClipInPaint { get; set; }
        /// <summary>
        /// GrarphicsPath area. It is used in BaseFigureRect
        /// </summary>
        GraphicsPath GraphicsPath { get; set; }
        /// <summary>
        /// StringLimit, StringOnce and RectTIArea are get-only in this contract. Of these four
        /// members, only MarginTIUser can be assigned through the interface.
        /// </summary>
        Size StringLimit { get; }
        Size StringOnce { get; }
        Rectangle RectTIArea { get; }
        Padding MarginTIUser { get; set; }
        /// <summary>
        /// Saves current state of area
        /// </summary>
        void Stored();
        /// <summary>
        /// Recalls last remembered stored state
        /// </summary>
        void Restored();
    }
}
/////////////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Wrapper of System.Drawing.Color Class lazy loading
    /// </summary>
    interface IChanged
    {
        /// <summary>
        /// First conditional value checked for changes
        /// </summary>
        bool Changed { get; set; }
        // Wrappers for NotConditionalComplement method
        /// <summary>
        /// Base of comparing second value
        /// </summary>
        object DataReal { set; }
        /// <summary>
        /// Last saved comparied value
        /// </summary>
        object DataTemp { get; }

    }
}
//////////////////////////////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Specifies area details in <see cref="OLAPChart"/> canvas
    /// </summary>
    public enum TChartGridZone
    {
        /// <summary>
        /// gzNone is the last value (7), not 0, so default(TChartGridZone) is gzAxisX. An unset
        /// zone therefore reads as the X axis.
        /// </summary>
        gzAxisX = 0,
        gzAxisY = 1,
        gzEmptyCellUnderLeftMembers = 2,
        gzCharts = 3,
        gzCellColumn = 4,
        gzCellRow = 5,
        gzCellLevel = 6,
        gzNone = 7,
        MeasuresHeader = 8,
        HeaderUpLeft = 9,
        HeaderUpRight = 10,
        RowLeftHeader = 11,
        RowRightHeader = 12,
        ColumnHeaderRight = 13,
        GridAll = 14,
        Unknown = gzNone
    }
}
///////////////////////////////////////////////////////
namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// crAll (0xf) is the four corner bits 0x1 | 0x2 | 0x4 | 0x8 together, so every corner
    /// combination is a subset of it. crNone is zero, so test it with equality rather than HasFlag.
    /// </summary>
    [Flags]
    internal enum TCornersRound
    {
        crNone = 0x0,
        crLeftTop = 0x1,
        crLeftBottom = 0x2,
        crRightTop = 0x4,
        crRightBottom = 0x8,
        crAll = 0xf
    }
}
