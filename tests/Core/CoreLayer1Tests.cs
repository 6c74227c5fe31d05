/*
 * Tests core helpers. A nested test object goes through a tagged binary round trip with
 * TStreamUtils. Resource strings are looked up by key. Values and dates are formatted with the
 * invariant culture set on the thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using SydeMex.CyriTia.WPF.Common;
using Xunit;

namespace Tests.Core
{
    public class CoreLayer1Tests
    {
        /// <summary>
        /// A streamed object written as tag and value pairs closed by tgCubeMember_EOT. Here the
        /// tgCubeMember_* tags only label this class's own fields. Reading loops over tags, so the
        /// field order is free and tags the reader doesn't handle are skipped.
        /// </summary>
        class Item : IStreamedObject
        {
            public string Name; public int Count; public bool Flag; public object Value; public Type Kind;
            public List<Item> Children = new List<Item>();

            void IStreamedObject.WriteStream(BinaryWriter writer, object options)
            {
                // The opening tag, which ReadStream checks before reading any field.
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_DisplayName);
                TStreamUtils.WriteString(writer, Name);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_Rank);
                TStreamUtils.WriteInt32(writer, Count);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_IsLeaf);
                TStreamUtils.WriteBoolean(writer, Flag);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_BIDate);
                TStreamUtils.WriteObject(writer, Value);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_Description); // a field this reader does not know
                TStreamUtils.WriteString(writer, "skipped");
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_ID);
                TStreamUtils.WriteType(writer, Kind);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_InfoAttributes);
                // WriteList frames the children as ReadStream expects them: rsIList, one tagged
                // entry per item, then rsIListEnd.
                TStreamUtils.WriteList(writer, Children);
                TStreamUtils.WriteTag(writer, Tags.tgCubeMember_EOT);
            }

            void IStreamedObject.ReadStream(BinaryReader reader, object options)
            {
                TStreamUtils.CheckTag(reader, Tags.tgCubeMember);
                // Reads tags until tgCubeMember_EOT. A missing field keeps the value it had before
                // reading.
                for (Tags t = TStreamUtils.ReadTag(reader); t != Tags.tgCubeMember_EOT; t = TStreamUtils.ReadTag(reader))
                    switch (t)
                    {
                        case Tags.tgCubeMember_DisplayName: Name = TStreamUtils.ReadString(reader); break;
                        case Tags.tgCubeMember_Rank: Count = TStreamUtils.ReadInt32(reader); break;
                        case Tags.tgCubeMember_IsLeaf: Flag = TStreamUtils.ReadBoolean(reader); break;
                        case Tags.tgCubeMember_BIDate: Value = TStreamUtils.ReadObject(reader); break;
                        case Tags.tgCubeMember_ID: Kind = TStreamUtils.ReadType(reader); break;
                        case Tags.tgCubeMember_InfoAttributes:
                            // Inside the list, each rsIStreamedObject entry becomes a new Item
                            // that is read recursively. Any other entry is skipped, and rsIListEnd
                            // ends the list.
                            TStreamUtils.CheckTag(reader, Tags.rsIList);
                            for (Tags lt = TStreamUtils.ReadTag(reader); lt != Tags.rsIListEnd; lt = TStreamUtils.ReadTag(reader))
                                if (lt == Tags.rsIStreamedObject) { Item c = new Item(); TStreamUtils.ReadStreamedObject(reader, c); Children.Add(c); }
                                else TStreamUtils.SkipValue(reader);
                            break;
                        // This also consumes the tgCubeMember_Description string. If SkipValue
                        // misread it, the next tag would be read from the middle of that value.
                        default: TStreamUtils.SkipValue(reader); break;
                    }
            }
        }

        [Fact]
        public void StreamedObjectReadsBackEqual()
        {
            // Covers a string, a negative-capable int, a bool, an object holding a DateTime, and a
            // Type.
            Item a = new Item { Name = "Beverages", Count = 7, Flag = true, Value = new DateTime(1998, 1, 31), Kind = typeof(decimal) };
            // The child keeps Flag false and Kind null, so the defaults and a null Type must
            // survive the trip. Value here is a double through WriteObject.
            a.Children.Add(new Item { Name = "Tea", Count = -1, Value = 2.5 });
            MemoryStream ms = new MemoryStream();
            // The outer tag is chosen by the caller. The reader has to consume it with CheckTag
            // before ReadStreamedObject reads the body.
            TStreamUtils.WriteStreamedObject(new BinaryWriter(ms), a, Tags.tgMember);
            // A string written after the object. Reading it back at the end proves the reader
            // stopped exactly at the object's last byte.
            TStreamUtils.WriteString(new BinaryWriter(ms), "after");
            ms.Position = 0;
            BinaryReader r = new BinaryReader(ms);
            Item b = new Item();
            TStreamUtils.CheckTag(r, Tags.tgMember);
            TStreamUtils.ReadStreamedObject(r, b);
            // A Children count of 1 means the list entry was read as one child, not skipped.
            Assert.Equal(new object[] { "Beverages", 7, true, new DateTime(1998, 1, 31), typeof(decimal), 1 },
                new object[] { b.Name, b.Count, b.Flag, b.Value, b.Kind, b.Children.Count });
            Assert.Equal(new object[] { "Tea", -1, false, 2.5, null }, new object[] { b.Children[0].Name, b.Children[0].Count, b.Children[0].Flag, b.Children[0].Value, b.Children[0].Kind });
            Assert.Equal("after", TStreamUtils.ReadString(r));
        }

        [Fact]
        public void GetResStrGivesTheTextOfAKey()
        {
            Assert.Equal("Drill up", RadarUtils.GetResStr("repDrillUp"));
            // The resource text is a composite format string with two placeholders, filled here
            // with 2 and 5.
            Assert.Equal("Page 2 of 5", string.Format(RadarUtils.GetResStr("exprt_PageSegmentFormat"), 2, 5));
        }

        [Fact]
        public void ValuesAreFormatted()
        {
            // The culture is swapped for this thread only and restored in finally, so the expected
            // separators hold and later tests are unaffected.
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 1234.5 with "$#,##0.00" gives a group separator and two decimals.
                Assert.Equal("$1,234.50", RadarUtils.InternalFormatValue(1234.5, "Currency", "Currency", "$#,##0.00", ""));
                Assert.Equal("0.125", RadarUtils.InternalFormatValue(0.125, "", "0.000", "", ""));
                // A null value yields the last argument's text.
                Assert.Equal("n/a", RadarUtils.InternalFormatValue(null, "Standard", "", "", "n/a"));
                double v; string name;
                // 3 August falls in the third quarter, so the member name is Q3.
                RadarUtils.DateToMemberName(new DateTime(1998, 8, 3), TBIMembersType.bimtQuarter, out v, out name);
                Assert.Equal("Q3", name);
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }
    }
}
