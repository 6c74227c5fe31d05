/*
 * Holds two owner-aware lists: TGroups keeps TGroup items with a link to their THierarchy, and
 * THierarchies keeps THierarchy items for a TDimension. THierarchies finds entries by unique name
 * or display name and saves or loads itself through IStreamedObject with TStreamUtils. Loading
 * reads tagged records until tgLast, building each hierarchy against the same dimension.
 */
using System;
using System.Collections.Generic;
using SydeMex.CyriTia.WPF;
using System.IO;
using System.Runtime.CompilerServices;
using String = System.String;

using SydeMex.CyriTia.WPF.Common;
using System.Windows;

namespace SydeMex.CyriTia.WPF {
	/// <summary>
	/// List of groups that remembers its owning hierarchy, which only the internal constructor
	/// sets.
	/// </summary>
	public class TGroups:List<TGroup> {
		THierarchy fHierarchy;
		//==============================
		[ MethodImpl( MethodImplOptions.NoInlining ) ] 
		internal TGroups( THierarchy AHierarchy ) {
			fHierarchy = AHierarchy;
		}
		//==============================
		public THierarchy Hierarchy {
			[ MethodImpl( MethodImplOptions.NoInlining ) ] 
			get {
				return fHierarchy;
			}
		}
	}

	public class THierarchies: List<THierarchy>, IStreamedObject {

		TDimension fDimension;

		//==============================
		[ MethodImpl( MethodImplOptions.NoInlining ) ]
		internal THierarchies( TDimension ADimension ) {
			fDimension = ADimension;
		}
		//===============================
		public TDimension Dimension {
			[ MethodImpl( MethodImplOptions.NoInlining ) ]
			get {
				return fDimension;	
			}
		}
		//===============================
		[ MethodImpl( MethodImplOptions.NoInlining ) ]
		public THierarchy Find( string UniqueName ) {
			// Linear scan using exact == on FUniqueName; the first match wins, so a duplicate name
			// hides later entries, and null comes back when nothing matches.
			foreach ( THierarchy l in this )
				if ( l.FUniqueName == UniqueName )
					return l;
			return null;
		}
		//===============================
		[ MethodImpl( MethodImplOptions.NoInlining ) ]
		public THierarchy FindByDisplayName( string DisplayName ) {
			foreach ( THierarchy l in this )
				if ( String.Compare( l.DisplayName, DisplayName, StringComparison.CurrentCultureIgnoreCase ) == 0 )
					return l;
			return null;
		}
		//===============================
		public THierarchy this[string UniqueName] {
			[ MethodImpl( MethodImplOptions.NoInlining ) ]
			get {
				return Find( UniqueName );
			}
		}
		//-----------------------------------------
		[ MethodImpl( MethodImplOptions.NoInlining ) ]
		void IStreamedObject.WriteStream( BinaryWriter writer, object options ) {
			TStreamUtils.WriteList( writer, this );
		}
		//-----------------------------------------
		[ MethodImpl( MethodImplOptions.NoInlining ) ]
		void IStreamedObject.ReadStream( BinaryReader reader, object options ) {
			TStreamUtils.CheckTag( reader, Tags.tgList );
			// Clearing first makes loading replace the hierarchies rather than add to them.
			this.Clear();
			bool LEnd = false;
			while( !LEnd ) {
				THierarchy LItem;
				var tag = TStreamUtils.ReadTag( reader );
				switch( tag ) {
					case Tags.tgList_Count:
						// The stored count is read and discarded; items are added as they arrive.
						TStreamUtils.ReadInt32( reader );
						break;
					case Tags.tgList_Item:
						// Each new item is bound to this collection's dimension before its data is
						// read.
						LItem = new THierarchy( fDimension );
						TStreamUtils.ReadStreamedObject( reader, LItem );
						this.Add( LItem );
						break;
					case Tags.tgLast:
						LEnd = true;
						break;
					case Tags.tgList_ItemType:
					default:
						// Item-type and unknown tags have their values skipped so the reader stays
						// at the next tag.
						TStreamUtils.SkipValue( reader );
						break;
				};
			};
		}
	
	}
}
