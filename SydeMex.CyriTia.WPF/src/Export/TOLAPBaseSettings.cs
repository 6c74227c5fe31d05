/*
 * Keeps one settings object per enumeration key and copies them from another instance of the same
 * closed generic type. Each stored value copies itself through IAssignable.Assign. A copy then
 * raises OnChanged, and the class records every subscribed handler in a list. XML reading and
 * writing are handed to TxmlSerializator. Dispose runs the Close hook under a lock on the
 * instance.
 */
namespace SydeMex.CyriTia.WPF.Export
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing.Design;
	using System.Runtime.CompilerServices;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	
	
	/// <summary>A base class that stores settings records keyed by an enumeration value.</summary>
    public abstract class TOLAPBaseSettings<Tenum, Tsettings> : IEnumerable, IDisposable, IXmlSerializable, IAssignable, IOLAPSettingsBase where Tenum : struct where Tsettings : IAssignable
    {
        /// <exclude />
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal protected TOLAPBaseSettings() : 
                base()
        {
            // New instances start as standalone with an empty map, so the indexer getter throws
            // KeyNotFoundException until a subclass or caller adds entries.
            this.FStandalone = true;
            this._PProperties = new System.Collections.Generic.Dictionary<Tenum, Tsettings>();
        }

		/// <inheritdoc />
        event EventHandler IOLAPSettingsBase.OnChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { this.OnChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { this.OnChanged -= value; }
        }
        bool FStandalone;
		
		/// <inheritdoc />
        internal bool Standalone { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.FStandalone; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.FStandalone = value; } }
		
		/// <summary>
		/// Enumeration yields only the stored settings values, without their keys, in the
		/// dictionary's own order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator() { return _PProperties.Values.GetEnumerator();	} 
		
        internal System.Collections.Generic.Dictionary<Tenum, Tsettings> Properties { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._PProperties; } }
        [XmlIgnore] System.Collections.Generic.Dictionary<Tenum, Tsettings> _PProperties;
		
		/// <summary>Access to the key - value container of items.</summary>
		internal Tsettings this[Tenum index] { [MethodImpl(MethodImplOptions.NoInlining)] [System.Diagnostics.DebuggerStepThrough] get { return _PProperties[index]; } [MethodImpl(MethodImplOptions.NoInlining)] [System.Diagnostics.DebuggerStepThrough] set { _PProperties[index] = value; } }
        /// <summary>
        /// Mirrors the subscriptions to OnChanged. Null handlers are never recorded, a handler
        /// added twice appears twice, and each removal drops one occurrence.
        /// </summary>
        internal System.Collections.Generic.List<EventHandler> OnChangedHandlers = new System.Collections.Generic.List<EventHandler>();

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
        void IAssignable.Assign(Object o) { Assign(o, false); }
		
		/// <summary>
		/// The source must be this exact closed generic type. Any other object, or null, returns at
		/// once with no change and no event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void Assign(Object o, bool OnlyColored)
        {
            TOLAPBaseSettings<Tenum, Tsettings> source = (o as TOLAPBaseSettings<Tenum, Tsettings>);
            if ( source == null ) return;

            // Only keys already present here are updated. For example, if this holds {A, B} and
            // the source holds {B, C}, only B is copied, A stays as it was and C is ignored. The
            // object cast lets the null check compile even if Tsettings is a value type.
            foreach ( System.Collections.Generic.KeyValuePair<Tenum, Tsettings> v in _PProperties ) if ( (object)v.Value != null ) if ( source.Properties.ContainsKey(v.Key) )
                    {
						// Each value is copied in place, so the instances held in the map keep
						// their identity and only their contents change.
						IAssignable sourceValue = (IAssignable)source[v.Key];
						((IAssignable)(v.Value)).Assign(sourceValue);
                    }

            // Standalone is taken from the source after the values are copied, and Changed fires
            // once per Assign, not once per entry.
            FStandalone = source.Standalone;
            Changed(EventArgs.Empty);
        }

        /// <summary>
        /// The backing delegate that Changed invokes. The OnChanged accessors keep it and
        /// OnChangedHandlers in step.
        /// </summary>
        private event EventHandler _OnChanged;
		
		/// <summary>An event handler fired when any changed item happens.</summary>
		internal event EventHandler OnChanged { [MethodImpl(MethodImplOptions.NoInlining)] add { this._OnChanged += value; if ( value != null ) this.OnChangedHandlers.Add(value); } [MethodImpl(MethodImplOptions.NoInlining)] remove { this._OnChanged -= value; if ( this.OnChangedHandlers.Contains(value) ) this.OnChangedHandlers.Remove(value); } }


		/// <summary>
		/// Raises the event with this instance as sender and does nothing when there are no
		/// subscribers. Assign calls it, and subclasses may override it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Changed(EventArgs e) { if ( this._OnChanged != null ) this._OnChanged(this, e); }

        /// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Close(true) runs while holding a lock on the instance, so Dispose calls on different
            // threads do not run Close at the same time.
            System.GC.SuppressFinalize(this);
            lock ( this )
            { Close(true); }
        }

		/// <summary>
		/// An empty hook in this class. Subclasses override it to release what they hold when
		/// disposing is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Close(bool disposing) { }

		/// <summary>
		/// Returning null follows the IXmlSerializable convention, so the schema is not described
		/// here.
		/// </summary>
		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() { return null; }
		void IXmlSerializable.ReadXml(System.Xml.XmlReader reader) { TxmlSerializator.DeSerialize(reader, (TOLAPBaseSettings<Tenum, Tsettings>)this);	}
		void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer) { TxmlSerializator.Serialize(writer, this); }
		bool IOLAPSettingsBase.Standalone { [MethodImpl(MethodImplOptions.NoInlining)] get { return Standalone; } [MethodImpl(MethodImplOptions.NoInlining)] set { Standalone = value; } }
		void IOLAPSettingsBase.Assign(Object o, bool OnlyColored) { Assign(o, OnlyColored); }
    }
}
