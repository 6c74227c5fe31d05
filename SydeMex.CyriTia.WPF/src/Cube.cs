/*
 * Holds cube metadata: TCubeAction carries the values of one action, fixed when it is built, and
 * TMeasureGroup is a list of TMeasure objects that describes itself by joining the texts of its
 * members. The group's IDescriptionable members are explicit interface implementations, so they
 * are reached only through that interface, and each rebuilds its string on every read.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
	public class TCubeAction
	{
		private TCubeActionType fActionType;
		private string fActionName;
		private string fCaption;
		private string fDescription;
		private string fExpression;
		private string fApplication;

		/// <summary>
		/// Only code in the same assembly can create an action, and there are no setters, so all
		/// six values stay exactly as passed, nulls included.
		/// </summary>
		internal TCubeAction(TCubeActionType type, string name, string caption, string description, string expression, string application)
      {
			fActionType = type;
			fActionName = name;
			fCaption = caption;
			fDescription = description;
			fExpression = expression;
			fApplication = application;
		}

        public TCubeActionType ActionType 
		{
			get { return fActionType; }
		}

        public string ActionName
        {
			get { return fActionName; }
		}

        public string Caption
        {
			get { return fCaption; }
		}

        public string Description
        {
			get { return fDescription; }
		}

        public string Expression
        {
			get { return fExpression; }
		}

        public string Application
        {
			get { return fApplication; }
		}
	}

    public class TMeasureGroup : List<TMeasure>, IChartable, IDescriptionable
    {

        #region IDescriptionable Implementation

        /// <summary>
        /// Joins member display names with a comma and a space, so measures named Sales and Cost
        /// give "Sales, Cost"; an empty group gives an empty string.
        /// </summary>
        string IDescriptionable.DisplayName
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Count; i++)
                {
                    sb.Append(this[i].DisplayName);
                    if (i < Count - 1)
                        sb.Append(", ");
                }
                return sb.ToString();
            } 
        }

        /// <summary>
        /// Puts each member's description on its own line; the break is added only between items,
        /// so there is no trailing line break.
        /// </summary>
        string IDescriptionable.Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Count; i++)
                {
                    sb.Append(this[i].Description);
                    if (i < Count - 1)
                        sb.AppendLine();
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Joins unique names with '|', so a group of A and B gives "A|B", and a single measure
        /// yields its own unique name unchanged.
        /// </summary>
        string IDescriptionable.UniqueName
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Count; i++)
                {
                    sb.Append(this[i].UniqueName);
                    if (i < Count - 1)
                        sb.Append('|');
                }
                return sb.ToString();
            }
        }

        #endregion

    }
}
