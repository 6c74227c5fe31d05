/*
 * Models a named color gradient as colors held in the TGradient<Color> base's Data, index-aligned
 * with Positions in 0..1, plus a continuous or discrete mode. Editing methods build color/position
 * pairs, sort them by position through Compare and write them back with LoadFrom, so Data and
 * Positions stay parallel and ascending. ColorBetween samples the gradient at a fraction by
 * finding the enclosing pair of stops and blending channels with PartOfColors. The class also
 * builds GDI+ ColorBlend objects, reads and writes XML in two layouts, and converts to and from a
 * two-color TGradData.
 */
using SydeMex.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SydeMex.CyriTia.WPF.Export
{
	public class TGradientColor : TGradient<Color>, IXmlSerializable, ITextProperty
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static TGradientColor GetEmpty()
		{
			// Two transparent stops with an empty name, so the result has a valid two-stop shape
			// but no visible color.
			return new TGradientColor(string.Empty, new Color[2] { Color.Transparent, Color.Transparent });
		}

	    /// <summary>
	    /// Left at Continuous by the parameterless constructor; any other constructor leaves the
	    /// enum's default value here.
	    /// </summary>
	    TGradientType _GradientType;
		[DefaultValue(TGradientType.Continuous)]
		public TGradientType GradientType
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GradientType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._GradientType = value; }
		}

        /// <summary>
        /// Fraction for each stop, index-aligned with Data; the initializer gives the two end stops
        /// 0 and 1.
        /// </summary>
        float[] _positions = new float[] { 0, 1 };
		[Browsable(false)]
		public float[] Positions
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _positions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _positions = value; }
		}

        [Browsable(false)]
		public Color[] Colors
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Data; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Data = value; }
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientColor()
		{
			// Positions keeps its field initializer {0, 1}, which matches these two colors.
			Data = new Color[2] { Color.Black, Color.Transparent };
			_GradientType = TGradientType.Continuous;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientColor(string AName, params Color[] colors)
            : base(AName, colors)
        {
            // One color is doubled so the positions below span 0 to 1; the array passed to base
            // was captured before this reassignment.
            if (colors.Length == 1)
                colors = new Color[2] { colors[0], colors[0] };
            _positions = new float[colors.Length];
            // Even spacing i / (n - 1): three colors give 0, 0.5 and 1.
            for (int i = 0; i < colors.Length; i++)
                _positions[i] = (float)(i * 1.0 / (colors.Length - 1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientColor(string AName, Color[] colors, float[] positions)
            : base(AName, colors)
        {
            // The caller's array is stored by reference and its length is not checked against
            // colors.
            this._positions = positions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientColor(params Color[] colors)
            : this(string.Empty, colors) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientColor(Color[] colors, float[] positions)
            : this(string.Empty, colors, positions) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Drawing2D.ColorBlend ColorBlend(Color[] AColors)
        {
            // A lone color is doubled so the blend has both a start and an end stop.
            if (AColors.Length == 1)
                AColors = new Color[2] { AColors[0], AColors[0] };
            System.Drawing.Drawing2D.ColorBlend result = new System.Drawing.Drawing2D.ColorBlend();
            result.Colors = AColors;
            float[] ap = new float[AColors.Length];
            // Ends are pinned to 0 and 1; each interior stop adds 1/(n-1) to the previous one, so
            // four colors give 0, 0.333, 0.667, 1.
            ap[0] = 0;
            ap[ap.Length - 1] = 1;
            for (int i = 1; i < AColors.Length - 1; i++)
                ap[i] = (ap[i - 1] +
                    1.0f / (AColors.Length - 1));
            result.Positions = ap;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Drawing2D.ColorBlend ColorBlend(Color[] AColors, float[] Apositions)
        {
            return new System.Drawing.Drawing2D.ColorBlend() { Colors = AColors, Positions = Apositions };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ReplaceColor(int index, float p, out bool notplace)
        {
            notplace = true;
            // The first and last stops cannot move; notplace stays true and nothing changes.
            if (index <= 0 || index >= Data.Length - 1)
            {
                return;
            }
            notplace = false;
            // TPair is a reference type, so changing ap changes the list entry; LoadFrom then
            // re-sorts, and the moved stop may end up at a different index.
            var list = this.GetPairList();
            TPair ap = list[index];
            ap.Position = p;
            this.LoadFrom(list);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetColor(Color AColor, float APosition, out bool NotPlacedIfPlaced)
        {
            System.Collections.Generic.List<float> l =
                               new System.Collections.Generic.List<float>();
            l.AddRange(this.Positions);

            // An exact match on an existing position rejects the insert and reports it through the
            // out flag, leaving the gradient unchanged.
            if (l.Contains(APosition))
            {
                NotPlacedIfPlaced = true;
                return;
            }
            System.Collections.Generic.List<TPair> ll =
                       new System.Collections.Generic.List<TPair>();
            // Pairs are built by index, so Data and Positions must have the same length here.
            for (int i = 0; i < Data.Length; i++)
                ll.Add(new TPair(Data[i], Positions[i]));
            ll.Add(new TPair(AColor, APosition));
            ll.Sort(Compare);
            LoadFrom(ll);
            NotPlacedIfPlaced = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetColor(Color AColor, float APosition)
        {
            System.Collections.Generic.List<float> l =
                               new System.Collections.Generic.List<float>();
            l.AddRange(this.Positions);

            // Here an existing position is recolored in place instead of being rejected; only a
            // new position adds a stop.
            if (l.Contains(APosition))
            {
                int PositionIndex = l.IndexOf(APosition);
                Data[PositionIndex] = AColor;
            }
            else
            {
                System.Collections.Generic.List<TPair> ll =
                           new System.Collections.Generic.List<TPair>();
                for (int i = 0; i < Data.Length; i++)
                    ll.Add(new TPair(Data[i], Positions[i]));

                ll.Add(new TPair(AColor, APosition));
                ll.Sort(Compare);
                LoadFrom(ll);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LoadFrom(System.Collections.Generic.List<TMarker> AList)
        {
            Data = new Color[AList.Count];
            Positions = new float[AList.Count];
            // Sorting happens on the caller's list, so the caller sees it reordered after the
            // call.
            AList.Sort(Compare);
            for (int i = 0; i < AList.Count; i++)
            {
                Data[i] = AList[i].Color;
                Positions[i] = AList[i].Position;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LoadFrom(System.Collections.Generic.List<TPair> AList)
        {
            Data = new Color[AList.Count];
            Positions = new float[AList.Count];
            // Same as the TMarker overload; the sort makes the written arrays ascending even if
            // the caller's list was not.
            AList.Sort(Compare);
            for (var i = 0; i < AList.Count; i++)
            {
                Data[i] = AList[i].Color;
                Positions[i] = AList[i].Position;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.Collections.Generic.List<TPair> GetPairList()
        {
            var result = new System.Collections.Generic.List<TPair>();
            for (var i = 0; i < this.Data.Length; i++)
            {
                // Each pair is built from this gradient and the stop index.
                TPair ap = new TPair(this, i);
                result.Add(ap);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static int Compare(TPair x, TPair y)
        {
            // Scales the difference by 32767 and rounds: 0.25 vs 0.5 gives -8191.75, rounded to
            // -8192, so x sorts first. Differences smaller than about 1/65534 round to 0 and count
            // as equal.
            return Convert.ToInt32((x.Position - y.Position) * 32767);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color ColorBetween(Color[] colors, double APart)
        {
            float[] ap =
                new float[colors.Length];
            // Even spacing for raw color arrays; the last slot is set to exactly 1 afterwards so
            // float drift cannot leave it just below 1.
            float step = 1f / (colors.Length - 1);
            for (int i = 0; i < ap.Length; i++)
            {
                ap[i] = 1f * i * step;
            }
            ap[ap.Length - 1] = 1f;
            return ColorBetween(colors, ap, APart);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color ColorBetween(Color[] colors, float[] APositions,
    double APart)
        {
            return ColorBetween(colors, APositions, APart, TGradientType.Continuous);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorBetween(Color[] colors, float[] APositions,
                            double APart, TGradientType GradType)
        {
            Color result;
            // Rejects the fraction when TCommon.InLine reports it outside 0..1.
            if (!TCommon.InLine(APart, 0, 1))
                throw new ArgumentOutOfRangeException(
                    "APart not from 0 to 1!");
            switch (colors.Length)
            {
                case 1:
                    result = colors[0];
                    break;
                // With two colors the positions are ignored and APart blends the pair directly;
                // Discrete always yields the first color.
                case 2:
                    switch (GradType)
                    {
                        case TGradientType.Discrete:
                            result = colors[0];
                            break;
                        default:
                            result = PartOfColors(colors[0],
                                colors[1], APart);
                            break;
                    }
                    break;
                case 0:
                    throw new ArgumentException(
                        "Can't use gradient with zero color's!");
                default:
                    TPair pair1 = null, pair2 = null;
                    // The loop does not stop at the first match, so on a shared boundary the later
                    // interval wins. With positions 0, 0.5, 1 and APart 0.5, the second interval
                    // is chosen, LPart is 0 and the result is colors[1].
                    for (int i = 0; i < APositions.Length - 1; i++)
                    {
                        if (APositions[i] <= APart && APositions[i + 1] >= APart)
                        {
                            pair1 = new TPair(colors[i], APositions[i]);
                            pair2 = new TPair(colors[i + 1], APositions[i + 1]);
                        }
                    }
                    // Rescales APart to a fraction inside the chosen interval, for example 0.75
                    // between 0.5 and 1 gives 0.5. The Max clamps negative results to 0.
                    double LPart = (APart - pair1.Position) / (pair2.Position - pair1.Position);
                    LPart = Math.Max(0, LPart);
                    switch (GradType)
                    {
                        // Discrete mode returns the lower stop's color for the whole interval.
                        case TGradientType.Discrete:
                            result = pair1.Color;
                            break;
                        default:
                            result = PartOfColors(pair1.Color, pair2.Color, LPart);
                            break;
                    }
                    break;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color ColorBetween(double APart)
        {
            // Samples this gradient using its own stops and mode.
            return ColorBetween(this.Data, this.Positions,
                                APart, GradientType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color PartOfColors(Color c1, Color c2, double APart)
        {
            // Each channel is interpolated linearly and rounded with Convert.ToInt32, which rounds
            // halves to even: alpha 0 to 255 at 0.5 gives 127.5, which becomes 128.
            int A = Convert.ToInt32(
                APart * (c2.A - c1.A) + c1.A);
            int R = Convert.ToInt32(
                APart * (c2.R - c1.R) + c1.R);
            int G = Convert.ToInt32(
                APart * (c2.G - c1.G) + c1.G);
            int B = Convert.ToInt32(
                APart * (c2.B - c1.B) + c1.B);
            return Color.FromArgb(A, R, G, B);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // This serializer is used only by the legacy branch; the new-format branch replaces it
            // with list serializers.
            XmlSerializer xmlser = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
            XmlSerializer xmlSer2 = TxmlSerializator.GetXmlSerializer(typeof(string));
            // An empty element leaves the current name, colors and positions untouched.
            if (reader.IsEmptyElement)
                return;
            string lname = "TGradientColor";
            // The element may arrive wrapped in its own TGradientColor element, and a matching end
            // tag is consumed only in that case.
            bool isWrap = reader.Name == lname;
            if (isWrap)
                reader.ReadStartElement();
            System.Collections.Generic.List<Color> colors = new System.Collections.Generic.List<Color>();
            reader.ReadStartElement("name");
            this._Name = (string)xmlSer2.Deserialize(reader);
            reader.ReadEndElement();
            // The current layout is name, a list of TxmlColor, a list of floats, and an optional
            // TGradientType element, in the same order WriteXml writes them.
            if (reader.Name == "ArrayOfTxmlColor")
            {
                xmlser = TxmlSerializator.GetXmlSerializer(typeof(System.Collections.Generic.List<TxmlColor>));
                var l2 = (System.Collections.Generic.List<TxmlColor>)
                    xmlser.Deserialize(reader);
                Data = new Color[l2.Count];
                for (int i = 0; i < l2.Count; i++)
                    Data[i] = l2[i].GetBack();
                xmlser = TxmlSerializator.GetXmlSerializer(typeof(System.Collections.Generic.List<float>));
                var l3 =
                (System.Collections.Generic.List<float>)xmlser.Deserialize(reader);
                Positions = l3.ToArray();
                Type typeOfGT =
                    typeof(TGradientType);
                // GradientType is read only when its element follows; otherwise the previous mode
                // is kept.
                if (reader.Name == typeOfGT.Name)
                {
                    xmlser = TxmlSerializator.GetXmlSerializer(typeOfGT);
                    GradientType = (TGradientType)
                        xmlser.Deserialize(reader);
                }
            }
            else
            {
                // The legacy layout is a run of "color" elements with no stored positions, read
                // until the parent's end tag.
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    reader.ReadStartElement("color");
                    TxmlColor tc = (TxmlColor)xmlser.Deserialize(reader);
                    reader.ReadEndElement();
                    colors.Add(tc.GetBack());
                    reader.MoveToContent();
                }
                Data = colors.ToArray();
                // As in the constructor, one color is doubled and the positions are evenly spaced
                // from 0 to 1.
                if (Data.Length == 1)
                    Data = new Color[2] { colors[0], colors[0] };
                this._positions = new float[Data.Length];
                for (int i = 0; i < Data.Length; i++)
                    _positions[i] = (float)(i * 1.0 / (Data.Length - 1));
            }
            // When an "int" element follows, five consecutive nodes are skipped before the
            // optional wrapper end tag.
            if (reader.Name == "int")
            {
                reader.Skip();
                reader.Skip();
                reader.Skip();
                reader.Skip();
                reader.Skip();
            }

            if (isWrap)
                reader.ReadEndElement();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer xmlser = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
            XmlSerializer xmlSer2 = TxmlSerializator.GetXmlSerializer
                (typeof(string));
            // No wrapper element is written here, so a TGradientColor wrapper seen by ReadXml
            // comes from the surrounding serializer.
            writer.WriteStartElement("name");
            xmlSer2.Serialize(writer, this._Name);
            writer.WriteEndElement();
            var l = new System.Collections.Generic.List<TxmlColor>();
            var l2 = new System.Collections.Generic.List<float>();
            foreach (var col in this.Data)
                l.Add(new TxmlColor(col));
            xmlser = TxmlSerializator.GetXmlSerializer(typeof(System.Collections.Generic.List<TxmlColor>));
            xmlser.Serialize(writer, l);
            l2.AddRange(this.Positions);
            xmlser = TxmlSerializator.GetXmlSerializer(typeof(System.Collections.Generic.List<float>));
            xmlser.Serialize(writer, l2);
            xmlser = TxmlSerializator.GetXmlSerializer(typeof(TGradientType));
            xmlser.Serialize(writer, GradientType);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;
            // An exact runtime type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType())
                return false;
            TGradientColor a = (TGradientColor)obj;
            if (Data.Length != a.Data.Length)
                return false;
            if (GradientType != a.GradientType)
                return false;
            // Colors are compared through TCommon.ColorEquals rather than Color's own equality;
            // the name is not compared.
            if (Data != null)
                for (var i = 0; i < Data.Length; i++)
                    if (!TCommon.ColorEquals(Data[i], a.Data[i]))
                        return false;
            // Positions are compared only when the other gradient has more than one position, and
            // only when this instance's Positions is not null.
            if (Positions != null && a.Positions.Length > 1)
                for (var i = 0; i < Positions.Length; i++)
                    if (Positions[i] != a.Positions[i])
                        return false;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Two djb2-style accumulators run over each color's ARGB value, one using the low 16
            // bits and one the high 16 bits, then they are combined. Name, positions and mode do
            // not feed the hash.
            int hash1 = (5381 << 16) + 5381;
            var hash2 = hash1;
            Int32 col;

            foreach (Color c in this.Data)
            {
                col = c.ToArgb();
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ (col & 0xffff);
                hash2 = (int)((((hash2 << 5) + hash2 + (hash2 >> 27)) ^ (col & 0xffff0000)) & 0xffffffff);
            }
            return hash1 + (hash2 * 1566083941);

        }

        /// <summary>
        /// The text of the property is the gradient's name.
        /// </summary>
        string ITextProperty.Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Name = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Assign(object Arg)
        {
            // Arguments that are not TGradientColor are ignored without error.
            TGradientColor f = Arg as TGradientColor;
            if (f == null)
                return;

            // Both arrays are copied, so later edits to either gradient do not reach the other;
            // the name is not copied.
            Color[] cols = new Color[f.Data.Length];
            f.Data.CopyTo(cols, 0);

            float[] pos = new float[f.Positions.Length];
            f.Positions.CopyTo(pos, 0);

            this.Data = cols;
            this.Positions = pos;
            this.GradientType = f.GradientType;
        }

        TGradData _GradData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Use only for get GradData similar this")]
        internal TGradData GetGradData()
        {
            // The cached TGradData is rebuilt only when the first or last color differs from the
            // cached one, so repeated calls return the same instance while the end colors stay the
            // same.
            if (this._GradData.Inner != Data[0] ||
                this._GradData.Inner2 != Data[Data.Length - 1])
                _GradData = new TGradData(
                    Data[0], Data[Data.Length - 1]);
            return _GradData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Use only for get GradData similar this")]
        internal void LoadGradData(TGradData value)
        {
            // Any interior stops are dropped, leaving a two-stop gradient at 0 and 1; GradientType
            // is left as it is.
            Data = new Color[2] { value.Inner, value.Inner2 };
            Positions = new float[2] { 0, 1 };
        }
        public virtual bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Missing arrays count as empty. Otherwise the gradient is empty only when
                // TCommon.IsEmpty holds for every color, which includes a zero-length Data.
                if (Data == null || Positions == null)
                    return true;
                for (int i = 0; i < Data.Length; i++)
                {
                    if (!TCommon.IsEmpty(Data[i]))
                        return false;
                }
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Reverse()
        {
            // Only the colors are reversed; the positions stay in place, so an uneven layout keeps
            // its spacing while the colors swap ends.
            Array.Reverse(Data, 0, Data.Length);
        }
    }
}
