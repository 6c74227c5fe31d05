/*
 * Saves the grid's pivot state to an XML file as base64 text under one OLAPGridState root element,
 * and loads it back from such a file. The whole state passes through a memory stream, so it is
 * held in memory while it is converted.
 */
using System;
using System.IO;
using System.Xml;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Writes a grid's state to an XML file (the saved state, base64-encoded) and reads it back.</summary>
    public class TOLAPGridSerializer
    {
        private TCustomOLAPGrid fGrid;

        internal TOLAPGridSerializer(TCustomOLAPGrid AGrid)
        {
            fGrid = AGrid;
        }

        public void WriteXML(string FileName)
        {
            MemoryStream m = new MemoryStream();
            // Only the pivot part of the state is written, uncompressed, so the file holds the raw
            // bytes that Load reads back.
            fGrid.SaveUncompressed(m, TStreamContent.scPivot);
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("OLAPGridState");
            // ReadXML does not check this version attribute; only the root element name is
            // checked.
            e.SetAttribute("version", "1");
            e.InnerText = Convert.ToBase64String(m.ToArray());
            doc.AppendChild(e);
            doc.Save(FileName);
        }

        public void ReadXML(string FileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileName);
            XmlElement e = doc.DocumentElement;
            // A file with another root element is rejected before any bytes reach the grid.
            if (e == null || e.Name != "OLAPGridState") throw new InvalidDataException("Not a grid state file: " + FileName);
            // Convert.FromBase64String throws a FormatException on text that is not valid base64.
            fGrid.Load(new MemoryStream(Convert.FromBase64String(e.InnerText)));
        }
    }
}
