/*
 * Aggregates measure values for OLAP cube lines. Each cell is keyed by an Int64 line index that
 * the meta line encodes from member IDs. Merge folds each source value into a MyPair according to
 * the measure's aggregation function, and the helper slot holds a running count, a list of values
 * or the last value seen. EndMergeSeries then turns that helper state into final values, so Avg,
 * Var, VarP, StdDev, StdDevP, Median and Array cells are final only after it runs. GetNumericData,
 * RetrieveCubeData, GetCell, GetRange and GetMembersList read the stored values and their cached
 * indexes afterwards. The meta line creates and caches lines by key, and TInternalFactTableItem
 * holds one fact row's members, measures and optional dates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SydeMex.CyriTia.WPF.Common;
using System.Linq;
using System.Data.Linq;
using System.Xml.Serialization;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// One aggregated cell: fValue is the result, and fHelper holds per-function state. That state
	/// is the Int64 count for Avg, a List of values for Var, VarP, StdDev, StdDevP, Median and
	/// Array, or the last value seen for DistinctCount.
	/// </summary>
	[Serializable]
	internal class MyPair
	{
		internal object fValue;
		
		internal object fHelper;

		internal MyPair( object Value, object Helper )
		{
			fValue = Value;
			fHelper = Helper;
		}

		/// <summary>
		/// Leaves fHelper null, and EndMergeSeries skips pairs whose helper is null.
		/// </summary>
		internal MyPair( object Value )
		{
			fValue = Value;
		}
	}
		
		[Serializable]
	public class TOLAPLine : TLine
	{
		/// <summary>
		/// The type passed to SetLineType; fLineDataType below is its normalized form.
		/// DoWriteStream writes both and DoReadStream reads them back.
		/// </summary>
		internal System.Type fOriginalColumnType;

		internal Type fLineDataType;

		/// <summary>
		/// Not serialized; DoDeserialize replaces it with an empty dictionary, so cell data has to
		/// be merged again after loading.
		/// </summary>
		[NonSerialized]
		internal Dictionary<Int64, MyPair> fLineData = new Dictionary<Int64, MyPair>();


		internal TOLAPLine( TMetaLine MetaLine, string ID, string MeasureID, TMeasureShowMode Mode,
			int FHierID ) : base( MetaLine, ID, MeasureID, Mode, FHierID )
		{

		}

		/// <summary>
		/// Returns the members of MembersList's level that have data when the other levels are
		/// fixed to the address's members. When no cache exists yet and the product of
		/// CompleteMembersCount over the address levels is at most 300, the full list is returned
		/// unfiltered. With levels of 10 and 20 members the product is 200, so no index is built.
		/// On the indexing path MembersList must be non-empty, since MembersList[0] gives the
		/// level.
		/// </summary>
		internal override IEnumerable<TMember> GetMembersList(ICubeAddress a, TMembers MembersList)
		{
			Dictionary<Int64, MembersListStorage> stor = null;
			if( fSortedData == null )
			{
				Int64 sz = 1;
				for( int i = 0; i < a.LevelsCount; i++)
				{
					sz = sz * a.Levels(i).CompleteMembersCount;
				}
				// fSortedData stays null on this path, so the size product is recomputed on the
				// next call.
				if( sz <= 300 ) 
					return MembersList.ToArray();

				// EndMergeSeries sets this back to null, so indexes are rebuilt after new data is
				// merged.
				fSortedData = new Dictionary<string, Dictionary<Int64,MembersListStorage>>();
			}
			// The cache key lists the IDs of every address level except the list's own level, so
			// each combination of fixed levels gets its own index.
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < a.LevelsCount; i++)
			{
				TLevel L = a.Levels( i );
				if( L != MembersList[ 0 ].Level )
				{
					sb.Append(L.ID + "|");
				}
			}
			string key = sb.ToString();
			if( !fSortedData.TryGetValue( key, out stor ) )
			{
				stor = new Dictionary<Int64, MembersListStorage>();
				fSortedData.Add( key, stor );
			}
			// Computes a mixed-radix position from the fixed members, and lc keeps each fixed
			// level's multiplier. The list level is marked -1. Example: list level A, then B with
			// 5 members and C with 4, at B member 3 and C member 2: lc = [-1, 1, 5] and lidx = 3*1
			// + 2*5 = 13.
			Int64[] lc = new Int64[ a.LevelsCount ];
			Int64 ml = 1;
			Int64 lidx = 0;
			for( int i = 0; i < a.LevelsCount; i++ )
			{
				TLevel L = a.Levels( i );
				if( L != MembersList[ 0 ].Level )
				{
					lidx += a.Members( i ).ID * ml;
					lc[ i ] = ml;
					ml *= L.CompleteMembersCount;
				}
				else
				{
					lc[ i ] = -1L;
				}
			}
			// Each key's index is filled once, from every stored line index. Each line index is
			// decoded and mapped to the same mixed-radix position, and the member ID at the list
			// level is recorded under that position.
			if( stor.Count == 0 )
			{
				foreach( Int64 li in fLineData.Keys )
				{
					int[] idx = FMetaLine.DecodeLineIdx( li );
					Int64 memberIDX = 0;
					int lID = -1;
					for( int i = 0;  i < a.LevelsCount; i++ )
					{
						if( lc[ i ] > 0L )
						{
							memberIDX += idx[ i ] * lc[ i ];
						}
						else
						{
							lID = idx[ i ];
						}
					}
					MembersListStorage storage;
					if( !stor.TryGetValue( memberIDX, out storage ) )
					{
						storage = new MembersListStorage();
						stor.Add( memberIDX, storage );
					}
					storage.ids.Add( lID );
				}
			}
			MembersListStorage st = null;
			// No stored cell matches the fixed members, so an empty list is returned.
			if( !stor.TryGetValue( lidx, out st ) )
				return new List<TMember>();
			return st.GetList( MembersList[ 0 ].Level );
		}
		
		/// <summary>
		/// Returns every cell whose value converts to double, optionally restricted to given
		/// members. Levels without a restricting member are -1 and match anything, and a member
		/// whose level is not in the meta line is ignored. With 3 levels and a restriction of
		/// member 7 on level 1, indexes is [-1, 7, -1]. A cell decoding to [2, 7, 0] is returned
		/// and one decoding to [2, 5, 0] is skipped.
		/// </summary>
		internal override List<TCubeDataNumeric> RetrieveCubeData(List<TMember> restriction)
		{
			List<TCubeDataNumeric> ForReturn = new List<TCubeDataNumeric>();
			#region Creating Indexes Array
			int[] indexes = null;
			if (restriction != null)
			{
				indexes = new int[FMetaLine.fLevels.Count];
				for (int i = 0; i < indexes.Length; i++)
					indexes[i] = -1;
				foreach (TMember m in restriction)
				{
					int lvlIdx = FMetaLine.fLevels.IndexOf(m.Level);
					if (lvlIdx >= 0)
						indexes[lvlIdx] = m.ID;
				}
			}
			#endregion
			foreach (KeyValuePair<Int64, MyPair> kvp in fLineData)
			{
				MyPair pair = kvp.Value;
				double val = 0.0;
				try
				{
					val = Convert.ToDouble(pair.fValue);
				}
				catch
				{
					continue;
				}
				int[] idxs = FMetaLine.DecodeLineIdx(kvp.Key);
				if (indexes != null)
				{
					bool ok = true;
					for (int i = 0; i < indexes.Length; i++)
					{
						if ((indexes[i] >= 0) && (indexes[i] != idxs[i]))
						{
							ok = false;
							break;
						}
					}
					if (!ok) continue;
				}
				TCubeDataNumeric cd = default(TCubeDataNumeric);
				cd.MemberIDs = idxs;
				cd.Value = val;
				// Formats the stored object, not the double, so formatting sees the type the
				// aggregation kept.
				cd.FormattedValue = Measure.FormatValue(pair.fValue, Measure.DefaultFormat);
				cd.LineIdx = kvp.Key;
				ForReturn.Add(cd);
			};
			return ForReturn;
		}


			/// <summary>
			/// Returns false with data 0 when the index has no cell or its value cannot be
			/// converted to double.
			/// </summary>
			internal override Boolean GetNumericData(Int64 lineIdx, out Double data)
			{
				MyPair pair;
				if (fLineData.TryGetValue(lineIdx, out pair))
				{
					try
					{
						data = Convert.ToDouble(pair.fValue);
					}
					catch
					{
						data = 0;
						return false;
					}
					return true;
				}
				else
				{
					data = 0;
					return false;
				}
			}
		
			/// <summary>
			/// Formatting is inside the try too, so a failure in either the conversion or the
			/// formatting returns false with formatted null.
			/// </summary>
			internal override Boolean GetNumericData(Int64 lineIdx, out Double data, out String formatted)
			{
				MyPair pair;
				if (fLineData.TryGetValue(lineIdx, out pair))
				{
					try
					{
						data = Convert.ToDouble(pair.fValue);
						formatted = Measure.FormatValue(pair.fValue, Measure.DefaultFormat);
					}
					catch
					{
						data = 0;
						formatted = null;
						return false;
					}
					return true;
				}
				else
				{
					data = 0;
					formatted = null;
					return false;
				}
			}

	public TOLAPLine() { }

			/// <summary>
			/// Writes a tag and type only for the types that are set; the cell data itself is not
			/// written here.
			/// </summary>
			internal override void DoWriteStream( BinaryWriter writer )
			{
				if( fOriginalColumnType != null )
				{
					TStreamUtils.WriteTag( writer, Tags.OriginalLineDataType );
					TStreamUtils.WriteType( writer, this.fOriginalColumnType );
				}
				if( fLineDataType != null )
				{
					TStreamUtils.WriteTag( writer, Tags.LineDataType );
					TStreamUtils.WriteType( writer, this.fLineDataType );
				}
			}
		
		/// <summary>
		/// Tags other than the two line-type tags are passed on to the base class.
		/// </summary>
		internal override void DoReadStream( BinaryReader Reader, Tags Tag )
		{
			switch( Tag )
			{
				case Tags.LineDataType:
					this.fLineDataType = 
						TStreamUtils.ReadType( Reader );
					break;
				case Tags.OriginalLineDataType:
					this.fOriginalColumnType = 
						TStreamUtils.ReadType( Reader );
					break;
				default:
					base.DoReadStream( Reader, Tag );
					break;
			}
		}

		internal override void DoDeserialize()
		{
			this.fLineData = new Dictionary<Int64, MyPair>();
		}

		internal override void StartMergeSeries( int estimatedCount )
		{
		}

			/// <summary>
			/// Stores both the column's type and its normalized type; EndMergeSeries passes both to
			/// the aggregate handler for Array measures.
			/// </summary>
			internal void SetLineType(Type OriginalColumnType)
			{
				fOriginalColumnType = OriginalColumnType;
				fLineDataType = Info.NormilizeType( OriginalColumnType );
			}

		/// <summary>
		/// Folds one source value into the cell at LineIdx. Null values are ignored, and with a
		/// filter on the measure source, a value that fails the filter is dropped.
		/// CalculatedIndexes is shared across one merge pass and records the cells this pass
		/// created. An existing cell not recorded there is left unchanged, while a cell created
		/// earlier in the same pass keeps accumulating.
		/// </summary>
		internal void Merge( Int64 LineIdx, Object Value, TDataColumn Column,
			Dictionary< Int64, object> CalculatedIndexes )
		{
			if( Value == null ) return;
			if( ( Measure.Filter != null ) && ( Measure.Filter.RestrictsTo == TMeasureFilterRestriction.OnMeasureSource ) &&
				( !Info.MeetsMeasureFilter( Value, Column.fDataType, Measure.Filter ) ) )
				return;
		
			MyPair pair;
			bool fPairFound = fLineData.TryGetValue( LineIdx, out pair );
			if( fPairFound )
			{
				if( !CalculatedIndexes.ContainsKey( LineIdx ) ) return;
			}
			if( !fPairFound )
			{
				CalculatedIndexes.Add( LineIdx, null );
			}
			#region sum
			// The stored value keeps the column's type (Double, Int64 or Decimal), and later
			// merges cast to that same type, so a cell must always be fed from columns of one
			// kind. Other column types throw.
			if( Measure.FFunction == TFunction.Sum )
			{
				if( Column.IsFloat )
				{
					Double value = Convert.ToDouble( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
						pair.fValue = ( ( Double )pair.fValue ) + value;
				}
				else if( Column.IsInteger )
				{
					Int64 value = Convert.ToInt64( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
						pair.fValue =  ( ( Int64 )pair.fValue ) + value;
				}
				else if( Column.IsDecimal )
				{
					Decimal value = Convert.ToDecimal( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
						pair.fValue = ( ( Decimal )pair.fValue ) + value;
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}	
			}
			#endregion
			#region count
			else if( Measure.FFunction == TFunction.Count )
			{
				// Counts non-null values of any column type, starting at Int64 1.
				if( !fPairFound )
					fLineData.Add( LineIdx, new MyPair( (Int64)1 ) );
				else
					pair.fValue = ((Int64)pair.fValue) + 1;
			}
			#endregion
			#region avg
			else if ( Measure.FFunction == TFunction.Avg )
			{
				// Keeps the running sum in fValue and the count in fHelper; EndMergeSeries divides
				// them. For values 2, 4 and 9 this gives 15 and 3, then 5.
				if( Column.IsNumeric )
				{
					Double value = Convert.ToDouble( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value, (Int64)1 ) );
					else
					{
						pair.fValue = ( ( Double)pair.fValue ) + value;
						pair.fHelper = ( ( Int64 )pair.fHelper ) + 1; //plus one
					}
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}
			}
			#endregion
			#region min
			else if( Measure.FFunction == TFunction.Min )
			{
				if( Column.IsFloat )
				{
					Double value = Convert.ToDouble( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value < ( ( Double )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsInteger )
				{
					Int64 value = Convert.ToInt64( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value < ( ( Int64 )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsDecimal )
				{
					Decimal value = Convert.ToDecimal( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value < ( ( Decimal )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsString )
				{
					// Strings are ordered with string.Compare, which uses the current culture.
					string value = Convert.ToString( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( string.Compare( value, ( string )pair.fValue ) < 0 )
						{
							pair.fValue = value;
						}
					}
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}
			}
			#endregion
			#region max
			else if( Measure.FFunction == TFunction.Max )
			{
				if( Column.IsFloat )
				{
					Double value = Convert.ToDouble( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value > ( ( Double )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsInteger )
				{
					Int64 value = Convert.ToInt64( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value > ( ( Int64 )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsDecimal )
				{
					Decimal value = Convert.ToDecimal( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( value > ( ( Decimal )pair.fValue ) )
						{
							pair.fValue = value;
						}
					}
				}
				else if( Column.IsString )
				{
					string value = Convert.ToString( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( value ) );
					else
					{
						if( string.Compare( value, ( string )pair.fValue ) > 0 )
						{
							pair.fValue = value;
						}
					}
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}
			}
			#endregion
			#region var etc
			else if( ( Measure.FFunction == TFunction.Var ) 
				|| ( Measure.FFunction == TFunction.VarP ) 
				|| ( Measure.FFunction == TFunction.StdDev ) 
				|| ( Measure.FFunction == TFunction.StdDevP )
				|| ( Measure.FFunction == TFunction.Median ) )
			{
				// fValue stays null while every value is collected in a list; EndMergeSeries
				// computes the statistic from it.
				if( Column.IsNumeric )
				{
					List< double > list;
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( null, list = new List< double >() ) );
					else
						list = ( List< double > )pair.fHelper;
					list.Add( Convert.ToDouble( Value ) );
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}
			}
			#endregion
			#region Distinct Count
			else if( Measure.FFunction == TFunction.DistinctCount )
			{
				// Each value is compared only with the last value seen, and the count grows when
				// they differ. For 5, 5, 7, 5 the count goes 1, 1, 2, 3, so it equals the number
				// of distinct values only when equal values arrive next to each other.
				if( Column.IsFloat )
				{
					Double value = Convert.ToDouble( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( (Int64)1, value ) );
					else
					{
						if( ( Double )pair.fHelper != value )
						{
							pair.fValue = ( ( Int64 )pair.fValue ) + 1;
							pair.fHelper = value;
						}
					}
				}
				else if( Column.IsInteger )
				{
					Int64 value = Convert.ToInt64( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( (Int64)1, value ) );
					else
					{
						if( ( Int64 )pair.fHelper != value )
						{
							pair.fValue = ( ( Int64 )pair.fValue ) + 1;
							pair.fHelper = value;
						}
					}
				}
				else if( Column.IsDecimal )
				{
					Decimal value = Convert.ToDecimal( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( (Int64)1, value ) );
					else
					{
						if( ( Decimal )pair.fHelper != value )
						{
							pair.fValue = ( ( Int64 )pair.fValue ) + 1;
							pair.fHelper = value;
						}
					}
				}
				else if( Column.IsString )
				{
					string value = Convert.ToString( Value );
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( (Int64)1, value ) );
					else
					{
						if( string.Compare( ( string )pair.fHelper, value ) != 0 )
						{
							pair.fValue = ( ( Int64 )pair.fValue ) + 1;
							pair.fHelper = value;
						}
					}
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}	
			}
			#endregion
			#region array
			else if( Measure.FFunction == TFunction.Array )
			{
				// Collects the raw values in a list of the column's type; EndMergeSeries passes
				// the list to the cube's aggregate handler.
				if( Column.IsFloat )
				{
					List< Double > list;
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( null, list = new List< Double >() ) );
					else
						list = ( List< Double > )pair.fHelper;
					list.Add( Convert.ToDouble( Value ) );
				}
				else if( Column.IsInteger )
				{
					List< Int64 > list;
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( null, list = new List< Int64 >() ) );
					else
						list = ( List< Int64 > )pair.fHelper;
					list.Add( Convert.ToInt64( Value ) );
				}
				else if( Column.IsDecimal )
				{
					List< Decimal > list;
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( null, list = new List< Decimal >() ) );
					else
						list = ( List< Decimal > )pair.fHelper;
					list.Add( Convert.ToDecimal( Value ) );
				}
				else if( Column.IsString )
				{
					List< String > list;
					if( !fPairFound )
						fLineData.Add( LineIdx, new MyPair( null, list = new List< String >() ) );
					else
						list = ( List< String > )pair.fHelper;
					list.Add( Convert.ToString( Value ) );
				}
				else
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.rsecUnsupportedAggregationType, 
						Column.DataType.ToString(), string.Format( "TFunction.{0}", Measure.FFunction.ToString() ) ) );
				}
			}
			#endregion
		}

		internal void Merge( IList<TMember> MembersArray, object Value, TDataColumn Column, Dictionary< Int64, object> CalculatedIndexes )
		{
			Merge( MembersArray, 0, Value, Column, CalculatedIndexes );
		}

		/// <summary>
		/// The row also goes to the cells where members from From on are replaced by the groups
		/// they were moved into, so a group's cell aggregates its members' rows.
		/// </summary>
		private void Merge( IList<TMember> MembersArray, int From, object Value, TDataColumn Column, Dictionary< Int64, object> CalculatedIndexes )
		{
			// The row first goes to the cell of the exact members given.
			Merge( FMetaLine.GetLineIdx( MembersArray ), Value, Column, CalculatedIndexes );
			for( int i = From; i < MembersArray.Count; i++ )
				if( MembersArray[ i ].FGroup != null )
				{
					// Works on a copy, so the caller's list and the other recursive branches keep
					// their original members.
					TMember[] g = MembersArray.ToArray();
					g[ i ] = MembersArray[ i ].FGroup;
					// Recursing from i + 1 visits each set of replacements once. With groups at
					// positions 0 and 2, the row reaches (m0,m1,m2), (g0,m1,m2), (g0,m1,g2) and
					// (m0,m1,g2). A group's own FGroup at the same position is not followed.
					Merge( g, i + 1, Value, Column, CalculatedIndexes );
				}
		}

		/// <summary>
		/// Finishes a merge pass. It drops the GetMembersList cache, turns helper state into final
		/// values for the functions that need it, and resets FRange so GetRange recomputes. Pairs
		/// whose helper is already null are skipped.
		/// </summary>
		internal override void EndMergeSeries()
		{
			fSortedData = null;
			if( Measure.FFunction == TFunction.Avg )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
						{
							// The count starts at 1 when a pair is created, so the divisor is
							// never zero.
							Double DataValue = ( ( Double )pair.fValue ) / (Int64)pair.fHelper;
							pair.fValue = DataValue;
							pair.fHelper = null;
						}
				}
			}
			else if( Measure.FFunction == TFunction.Var )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
						{
							Double var = TEvaluator.Variance( ( List< Double > )pair.fHelper, false );
							pair.fValue = var;
							pair.fHelper = null;
						}
				}
			}
			else if( Measure.FFunction == TFunction.VarP )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
						{
							Double varP = TEvaluator.Variance( ( List< Double> )pair.fHelper, true );
							pair.fValue = varP;
							pair.fHelper = null;
						}
				}
			}
			else if( Measure.FFunction == TFunction.StdDev )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
						{
							Double stdDev = TEvaluator.StdDev( ( List< Double > )pair.fHelper, false );
							pair.fValue = stdDev;
							pair.fHelper = null;
						}
				}
			}
			else if( Measure.FFunction == TFunction.StdDevP )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
						{
							Double stdDevP = TEvaluator.StdDev( ( List< Double > )pair.fHelper, true );
							pair.fValue = stdDevP;
							pair.fHelper = null;
						}
				}
			}
			else if( Measure.FFunction == TFunction.Median )
			{
				foreach( MyPair pair in fLineData.Values )
				{
					if( pair.fHelper != null )
					{
						Double median = TEvaluator.Median( ( List< Double > )pair.fHelper );
						pair.fValue = median;
						pair.fHelper = null;
					}
				}
			}
			else if( Measure.FFunction == TFunction.Array )
			{
				// Array measures need the cube's aggregate handler; without one this throws even
				// if no cell holds data.
				TOLAPCube cube = ( TOLAPCube )FMetaLine.FGrid.Cube;
				#region cube.fOnAggregate - not assigned
				if( !cube.OnAggregateAssigned() )
				{
					throw new OlapCubeException( 
						string.Format( OLAPRes.reecUnassignedOnAggregate ) );
				}
				#endregion
				#region cube.fOnAggregate
				else
				{
					// One args object is reused for all cells, and fResult is reset before each
					// call so a handler that sets nothing yields a null result.
					TAggregateArgs args = new TAggregateArgs();
					args.fCubeMeasure = Measure.FCubeMeasure;
					args.fDataType = fLineDataType;
					args.fOriginalColumnType = this.fOriginalColumnType;
					foreach( MyPair pair  in fLineData.Values )
					{
						if( pair.fHelper != null )
						{
							args.fArray = ( System.Collections.IList )pair.fHelper;
							args.fResult = null;
							cube.FireOnAggregate( args );
							// The handler's result is normalized before storing, and the helper
							// list is left in place here.
							pair.fValue = Info.NormilizeObjectType( args.fResult );
						}
					}
				}
				#endregion
			}
			FRange = null;
		}

		/// <summary>
		/// Returns the cached range if there is one. It returns null when there are no cells, or
		/// when the first value cannot be converted to double or is not IComparable. Variable a
		/// starts as the first value and ends as the minimum, so values 3, 8 and -1 give the range
		/// (-1, 8).
		/// </summary>
		internal override Dual< double > GetRange()
		{
			if( FRange != null ) return FRange;
			if( ( fLineData == null ) || ( fLineData.Count == 0 ) ) return null;
			object a = fLineData.First().Value.fValue;
			try
			{
				double d = Convert.ToDouble( a );
			}
			catch
			{
				return null;
			}
			IComparable comparableFalue = a as IComparable;
			if( comparableFalue == null ) return null;
			object max = a;
			foreach( MyPair pair in fLineData.Values )
			{
				object val = pair.fValue;
				if( ( ( IComparable )a ).CompareTo( val ) > 0 ) a = val;
				if( ( ( IComparable )max ).CompareTo( val ) < 0 ) max = val;
			}
			try
			{
				FRange = new Dual< double >( Convert.ToDouble( a ), Convert.ToDouble( max ) );
			}
			catch
			{
				return null;
			}
			return FRange;
		}
		/// <summary>
		/// The base call runs first, but its Value is always overwritten: with the stored value, or
		/// null and false when the address has no cell.
		/// </summary>
		internal override Boolean GetCell(ICubeAddress Address, out Object Value)
		{
			base.GetCell( Address, out Value );
			MyPair pair;
			if( fLineData.TryGetValue( Address.FLineIdx, out pair ) )
			{
				Value = pair.fValue;
				return true;
			}
			Value = null;
			return false;
		}
	}

	[Serializable]
	public class TOLAPMetaLine : TMetaLine
	{

		internal TOLAPMetaLine( TCustomOLAPGrid Grid, IList< int > LevelIndexes ) : base( Grid, LevelIndexes )
		{

		}

		public TOLAPMetaLine() { }
		
		/// <summary>
		/// Tries the base lookup, then the local cache under the key "HierID.measure unique
		/// name.mode unique name". For HierID 2, measure "M" and mode "V" the key is "2.M.V". If
		/// both miss, it creates a TOLAPLine with that key as its ID, caches it and remembers it in
		/// cache_line.
		/// </summary>
		internal override TLine GetLine( int HierID, TMeasure AMeasure, TMeasureShowMode Mode )
		{
      TLine line = base.GetLine( HierID, AMeasure, Mode );
			if( line != null ) return line;
        
			string s = HierID.ToString() + "." + AMeasure.UniqueName + "." + Mode.fUniqueName;
			if( fLines.TryGetValue( s, out line ) )
			{
				cache_line = line;
				return line;
			}
			line = new TOLAPLine( this, s, AMeasure.UniqueName, Mode, HierID );
			fLines.Add( s, line );
			cache_line = line;
			return line;
		}

	}

	/// <summary>
	/// One fact row: a cube member per level, the measure values, and optional dates. dateIndexes
	/// maps a level index to a slot in the dates array.
	/// </summary>
	internal class TInternalFactTableItem
	{
		internal bool fIgnore;

		internal TCubeMember[] fMembers;

		internal object[] fMeasures;

		DateTime[] dates = null;
		int[] dateIndexes = null;

		internal TInternalFactTableItem( int MemberCount, int MeasureCount, int[] dateIndexes, int dateCount )
		{
			fMembers = new TCubeMember[ MemberCount ];
			fMeasures = new object[ MeasureCount ];
			if( dateCount > 0 )
			{
				dates = new DateTime[ dateCount ];
			}
			this.dateIndexes = dateIndexes;
		}

		/// <summary>
		/// Needs a dateCount above zero and a level mapped in dateIndexes; otherwise the array
		/// access throws.
		/// </summary>
		public DateTime GetDate( int levelIndex )
		{
			return dates[ dateIndexes[ levelIndex ] ];
		}

		public void SetDate( int levelIndex, DateTime value )
		{
			dates[ dateIndexes[ levelIndex ] ] = value;
		}

		/// <summary>
		/// Returns 0 unless both the mapping and the dates array exist.
		/// </summary>
		public int DateCount
		{
			get
			{
				if( dateIndexes == null || dates == null ) 
					return 0;
				return dates.Length;
			}
		}
	}
}
