/*
 * Declares small capability interfaces for drawable panel elements. They cover copying state from
 * another object, tracking changed data, and drawing data that merges colour, text and sizing
 * settings with measured text sizes and layout rectangles. Further interfaces cover minimum and
 * maximum size, ownership by an OLAP grid, and integer placement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WinForms.Common
{
    public interface IAssignable
    {
        /// <summary>
        /// Takes an untyped object, so each implementer decides which source types it accepts.
        /// </summary>
        void Assign(object o);
    }

    internal interface IChanged
    {
        bool Changed { get; set; }

        /// <summary>
        /// Through this interface DataReal can only be set and DataTemp can only be read.
        /// </summary>
        object DataReal { set; }

        object DataTemp { get; }
    }

    internal interface IDrawData : ISettingsColor, ISettings, ISettingsText, ISettingsSizing
    {
        string DrawingText { get; set; }

        Size StringOnce { get; }

        Size StringLimit { get; }

        Rectangle RectTIArea { get; }

        Padding MarginTIUser { get; set; }

        Rectangle Rect { get; set; }

        Padding Constrains { get; }

        bool ClipInPaint { get; set; }

        GraphicsPath GraphicsPath { get; set; }

        /// <summary>
        /// Stored and Restored take no arguments, so any saved state must live inside the
        /// implementer.
        /// </summary>
        void Stored();

        void Restored();
    }

    internal interface IMinSizeable
    {
        Size MinSize { get; set; }

        Size MaxSize { get; set; }
    }

    internal interface IOLAPGridParent
    {
        SydeMex.CyriTia.WPF.TOLAPGridGeneric Grid { get; }

        void Init(SydeMex.CyriTia.WPF.TOLAPGridGeneric AGrid);
    }

    internal interface IPTPlacementGetSet
    {
        int Top { get; set; }

        int Left { get; set; }

        int Width { get; set; }

        int Height { get; set; }
    }

    internal interface ISettingsColor
    {
        Color Background { get; set; }

        Color BorderColor { get; set; }

        TFillType FillType { get; set; }

        Color ForeColor { get; set; }

        TGradientColor Gradient { get; set; }

        TLines3D Lines3D { get; set; }

        Color Outer { get; set; }

        TGradientColorMarginal OutingLight { get; set; }

        TGradientColorMarginal InnerLight { get; set; }

        TGradientColorMarginal Shadow { get; set; }
    }
}
