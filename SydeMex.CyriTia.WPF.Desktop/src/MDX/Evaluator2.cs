using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;

namespace MDX
{
    /// <summary>
    /// Evaluates MDX-like formulas by parsing them into a TreeNode tree and dispatching each node
    /// by name, through reflection, to an internal method of this class. The method names must stay
    /// lower case and match the lower-cased node text, because Calculate(TreeNode) looks them up
    /// with InvokeMember. State lives in static fields and one shared instance, so evaluation is
    /// not reentrant across threads.
    /// </summary>
    class Evaluator2
    {
        public Evaluator2() { }

        /// <summary>
        /// The single instance that every InvokeMember call targets. Its context field is
        /// set on each Calculate and restored when that call returns.
        /// </summary>
        private static Evaluator2 _instance = new Evaluator2();

        private static Type _typeInfo = typeof(Evaluator2);

        /// <summary>
        /// Nesting depth of Calculate(TEvaluator), shared by every caller. Calculated members that
        /// refer to each other re-enter through GetValue, and this counter cuts off cycles.
        /// </summary>
        private static int loopbackCount = 0;

        private SydeMex.CyriTia.WPF.TEvaluator context;

        /// <summary>
        /// Recursively evaluates a MDX expression
        /// </summary>
        /// <param name="eval">The evaluator</param>
        /// <returns>The result</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Calculate(SydeMex.CyriTia.WPF.TEvaluator eval)
        {
            SydeMex.CyriTia.WPF.TEvaluator previousContext = _instance.context;
            // The finally block decrements loopbackCount even when parsing or evaluation throws.
            // Without it the depth would drift upward and later calls would fail falsely.
            try
            {
                // An empty expression is passed on to the parser when neither the measure nor any
                // calculated member has an expression.
                string exp = "";
                //Get the equation form TMeasure or TCalculatedMember
                if (eval.fAddress.Measure != null && !String.IsNullOrEmpty(eval.fAddress.Measure.Expression))
                {
                    exp = eval.fAddress.Measure.Expression;
                }
                else
                {
                    // Only the first calculated member with a non-empty expression is used. Any
                    // later ones are ignored.
                    foreach (SydeMex.CyriTia.WPF.TCalculatedMember c in eval.CalculatedMembers.Cast<SydeMex.CyriTia.WPF.TCalculatedMember>())
                    {
                        if (!String.IsNullOrEmpty(c.Expression))
                        {
                            exp = c.Expression;
                            break;
                        }
                    }
                }

                //Create recursion limit
                if (loopbackCount++ > 20)
                {
                    throw new ApplicationException("The loopback detected while calculating the following expression: " + exp);
                }

                //Parse expression
                _instance.context = eval;
                // String.Insert returns a new string and the result is discarded here, so exp
                // reaches the parser unchanged.
                exp.Insert(0, "@");

                MDXParser m = new MDXParser(exp);
                try
                {
                    m.ParseExpression();
                    // GetNode is called only for its side effects or checks. Its result is not
                    // used.
                    m.GetNode();
                }
                catch (MDXParserException mpe)
                {
                    // Collects every parser message plus the source text into a single
                    // ApplicationException, keeping the parser exception as the inner exception.
                    StringBuilder mpeMessages = new StringBuilder("MDX parser exception: ");
                    foreach (Message mes in mpe.Messages)
                    {
                        mpeMessages.AppendLine(mes.Text);
                    }
                    mpeMessages.AppendLine("Expression:");
                    mpeMessages.AppendLine(exp);

                    throw new ApplicationException(mpeMessages.ToString(), mpe);
                }

                //Transform returned result tree into data understandable by Invoke() method of public methods
                TreeNode t = new TreeNode();
                // The parse result lands under a fresh root node, and the expression itself is its
                // first child.
                m.FillTree(t);

                // The final result is always coerced to double?, so a set or member result becomes
                // a number or null.
                return _instance.TryParseObject(Calculate(t.Nodes[0]));
            }
            finally
            {
                loopbackCount--;
                _instance.context = previousContext;
            }
        }

        /// <summary>
        /// Recursively evaluates a node of TreeView-driven data
        /// </summary>
        /// <param name="t">TreeNode to calculate</param>
        /// <returns>Returned result</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object Calculate(TreeNode t)
        {
            //End of recursion
            if (t.Nodes.Count == 0)
            {
                // Leaves return their raw text. The receiving function later decides whether that
                // text is a number, a measure, a member or a level name.
                return t.Text;
            }

            //Translate auxilliary methods with the following algorhythm:
            // - calculate subnodes
            // - recode this node's subnodes as parameters
            // - invoke and return result.

            object[] subnodes = new object[t.Nodes.Count];              //Template for subnodes
            // Children are evaluated before the parent, so every function receives
            // already-computed arguments and no function can short-circuit. iif evaluates both
            // branches.
            for (int i=0; i<subnodes.Length; i++)
            {
                subnodes[i] = Calculate(t.Nodes[i]);
            }

            //Inline "synonyms":
            switch (t.Text)
            {
                case "+":
                    t.Text = "add"; break;
                case "-":
                    // "-" is told apart by arity: one child means negation, two mean subtraction.
                    if (t.Nodes.Count == 1) t.Text = "unarysub";
                    else t.Text = "binarysub";
                    break;
                case "=":
                    t.Text = "operatorequal"; break;
                case ">":
                    t.Text = "operatorbigger"; break;
                case ">=":
                    t.Text = "operatorbiggerorequal"; break;
                case "<":
                    t.Text = "operatorless"; break;
                case "<=":
                    t.Text = "operatorlessorequal"; break;
                case "*":
                    t.Text = "mult"; break;
                case "/":
                    t.Text = "divide"; break;
                case "(tuple)":
                    t.Text = "tuple"; break;
                case "{...}":
                    t.Text = "set"; break;
                default: break;
            }
            // Operator symbols are renamed above because they cannot be method names. An unknown
            // function name makes InvokeMember throw MissingMethodException, and an argument count
            // that no overload accepts fails the same way.
            return _typeInfo.InvokeMember(t.Text.ToLower(), BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, _instance, subnodes);
        }


        /// <summary>
        /// Try parsing an object as floating-point number
        /// </summary>
        /// <param name="probe">Object to parse</param>
        /// <returns>Floating point number (null if parsing failed)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double? TryParseObject(Object probe)
        {
            if (probe == null)
            {
                return null;
            }
            if (probe is double)
            {
                return (double)probe;
            }
            else if (probe is SydeMex.CyriTia.WPF.ICubeAddress)
            {
                // A tuple result is an ICubeAddress, and its cell value is fetched in the current
                // evaluator.
                return Convert.ToDouble(context.GetValue((SydeMex.CyriTia.WPF.ICubeAddress)probe));
            }
            else
            {
                string s = probe.ToString();
                double probe2;
                // Number literals in formula text are read with the invariant culture, so the
                // decimal separator is a dot.
                if (Double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out probe2))
                {
                    return probe2;
                }
                else
                {
                    //Determine what the probe represents: measure name, unique member name or something else
                    SydeMex.CyriTia.WPF.TMeasure mes = context.FindMeasureByName(s);
                    if (mes != null)
                    {
                        // The measure is located as a member of the grid's Measures level so the
                        // value is read at the current cell with only the measure swapped.
                        object res = context.SiblingValue(new SydeMex.CyriTia.WPF.TMember[] { context.fGrid.Measures.Level.FindMember(mes.UniqueName) });
                        if (res == null)
                        {
                            return null;
                        }
                        else
                        {
                            return Convert.ToDouble(res);
                        }

                    }
                    else
                    {
                        SydeMex.CyriTia.WPF.TMember mem = _member(probe);
                        if (mem != null)
                        {
                            object res = context.SiblingValue(new SydeMex.CyriTia.WPF.TMember[] { mem });
                            if (res == null)
                            {
                                return null;
                            }
                            else
                            {
                                return Convert.ToDouble(res);
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
        }

        //Method of handling "WRONG COUNT OF PARAMETERS" exception
        private const string _wrongParams = "Wrong parameters of the {0} function";


        //Evaluator bodies:

        /// <summary>
        /// Negates a value
        /// </summary>
        /// <param name="pars">Value</param>
        /// <returns>Negated value (null if the value is not numeric)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object unarysub(params object[] pars)
        {
            // Non-numeric or empty operands make the result null (empty) instead of throwing. All
            // the arithmetic and comparison methods below follow this rule.
            double? probe = TryParseObject(pars[0]);
            if (!probe.HasValue)
            {
                return null;
            }
            return - probe.Value;
        }

        /// <summary>
        /// Returns null, not false, when either side is empty, so iif treats the comparison as
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object operatorequal(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            // Exact double equality. Values from different calculations may differ in their last
            // bits.
            return probe1 == probe2;
        }

        /// <summary>
        /// Operatorlt
        /// </summary>
        /// <param name="pars">Left-hand side, RHS</param>
        /// <returns>Returns True if left-hand side is lt right-hand side.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object operatorless(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            // The extra HasValue checks are always true after the guard above.
            return (probe1 < probe2) && probe1.HasValue && probe2.HasValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object operatorlessorequal(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return (probe1 <= probe2) && probe1.HasValue && probe2.HasValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object operatorbigger(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return (probe1 > probe2) && probe1.HasValue && probe2.HasValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object operatorbiggerorequal(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return (probe1 >= probe2) && probe1.HasValue && probe2.HasValue;
        }

        /// <summary>
        /// Retuns a member from the first position in a level.
        /// </summary>
        /// <param name="pars">[Level], [Member]</param>
        /// <returns>Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Time)]
        internal object openingperiod(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TLevel level = null;

            if (pars.Length > 0)
                level = _level(pars[0]);
            else
            {
                for (int i = 0; i < context.fAddress.LevelsCount; ++i)
                {
                    var l = context.fAddress.Levels(i);
                    if (l.Hierarchy.Dimension.CubeDimension.IsTimeDimension)
                    {
                        level = l;
                        break;
                    }
                }
            }

            if (level == null)
                return null;

            SydeMex.CyriTia.WPF.TMember parent = null;
            if (pars.Length > 1)
                parent = _member(pars[1]);

            if (parent != null)
            {
                // descendants returns List<TMember>, so the cast only yields null when descendants
                // itself returns null.
                var desc = descendants(parent, level) as List<SydeMex.CyriTia.WPF.TMember>;

                if (desc == null || desc.Count == 0)
                    return null;

                return desc.First();
            }
            else
                return level.FindMember(level.CubeLevel.Members.First().UniqueName);
        }

        /// <summary>
        /// Difference between values
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object binarysub(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return probe1 - probe2;
        }

        /// <summary>
        /// Returns the member the specified number of positions after the member on its level.
        /// Returns NULL if there is no such member.
        /// </summary>
        /// <param name="pars">[Member], Number</param>
        /// <returns>Next Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object lead(params object[] pars)
        {
            if (pars.Length != 2)
            {
                return null;
            }
            // Convert.ToInt32 on a text argument parses it with the current culture, and
            // non-numeric text throws FormatException.
            int number = Convert.ToInt32(pars[1]);
            return lag(pars[0], -number);
        }

        /// <summary>
        /// Returns the last child of the specified member in the specified cube dimension on the nearest dimension level.
        /// Return NULL if the specified member has no children.
        /// </summary>
        /// <param name="pars">Member</param>
        /// <returns>Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object lastchild(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem == null)
            {
                return null;
            }

            // Children is tried first, then NextLevelChildren. The latter is used when the
            // member's children sit on the next level instead of in Children.
            return mem.Children.LastOrDefault() ?? mem.NextLevelChildren.LastOrDefault();
        }

        /// <summary>
        /// Returns the first sibling of a specified member.
        /// </summary>
        /// <param name="pars">[Member]</param>
        /// <returns>Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object firstsibling(params object[] pars)
        {
            // A sibling is taken as a child of the parent, so a member with no parent (top level)
            // yields null.
            SydeMex.CyriTia.WPF.TMember mem = (SydeMex.CyriTia.WPF.TMember)parent(pars[0]);
            if (mem == null)
            {
                return null;
            }

            return mem.Children.FirstOrDefault() ?? mem.NextLevelChildren.FirstOrDefault();
        }

        /// <summary>
        /// Returns the last sibling of a specified member.
        /// </summary>
        /// <param name="pars">member</param>
        /// <returns>Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object lastsibling(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TMember mem = (SydeMex.CyriTia.WPF.TMember)parent(pars[0]);
            if (mem == null)
            {
                return null;
            }

            return mem.Children.LastOrDefault() ?? mem.NextLevelChildren.LastOrDefault();
        }

        /// <summary>
        /// Returns the member the specified number of positions before the member on its level.
        /// Returns NULL if there is no such member.
        /// </summary>
        /// <param name="pars">[Member], number</param>
        /// <returns>Previous Member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object lag(params object[] pars)
        {
            if (pars.Length != 2)
            {
                return null;
            }
            SydeMex.CyriTia.WPF.TMember src = _member(pars[0]);
            if (src == null || src.CubeMember == null)
            {
                return null;
            }
            int step = Convert.ToInt32(pars[1]);
            // A positive step moves backward. nextmember and prevmember pass -1 and +1.
            int n = src.CubeMember.ParentLevel.Members.IndexOf(src.CubeMember) - step;
            if (n < 0 || n >= src.CubeMember.ParentLevel.Members.Count)
            {
                return null;
            }
            return src.Level.FindMember(src.CubeMember.ParentLevel.Members[n].UniqueName);
        }

        /// <summary>
        /// Returns the count of a set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Metadata)]
        internal object count(params object[] pars)
        {
            // Any IList is counted, including a measure set. A non-list argument gives null, not
            // zero.
            IList lst = pars[0] as IList;
            if (lst != null)
            {
                return lst.Count;
            }
            return null;
        }

        /// <summary>
        /// Retuns the anccestor of a member in specified level/level or number from the member.
        /// </summary>
        /// <param name="pars">Members, Level/Level</param>
        /// <returns>Ancestor Members</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object ancestor(params object[] pars)
        {
            if (pars.Length != 2)
                return null;
            SydeMex.CyriTia.WPF.TMember m = null;
            m = _member(pars[0]);
            if (m == null)
            {
                return null;
            }
            //Find by link
            var level = pars[1] as SydeMex.CyriTia.WPF.TLevel;
            //Find by level
            if (pars[1] is string)
            {
                int n;
                if (int.TryParse(pars[1] as string, out n))
                {
                    for (int i = 0; i < n; i++)
                    {
                        m = m.Parent;
                        if (m == null)
                            return null;
                    }
                    return m;
                }
                level = context.FindLevelByName((string)pars[1]);
            }


            if (level != null)
            {
                // Walks up until the member's level equals the target. If the level belongs to
                // another hierarchy it is never reached and the result is null.
                for (; m != null; m = m.Parent)
                    if (m.Level == level)
                        return m;
            }


            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object ancestors(params object[] pars)
        {
            // Returns a single member, not a set, because the work is delegated to ancestor.
            return ancestor(pars);
        }

        /// <summary>
        /// Currentmember
        /// </summary>
        /// <param name="pars">Hierarchy/Dimension</param>
        /// <returns>Member (may be null)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object currentmember(params object[] pars)
        {
            if (pars.Length != 1)
            {
                return null;
            }
            SydeMex.CyriTia.WPF.THierarchy target = pars[0] as SydeMex.CyriTia.WPF.THierarchy;
            if (pars[0] is string)
            {
                target = context.FindHierarchyByName(pars[0] as string);
            }
            if (target == null)
            {
                return null;
            }
            else
            {
                return context.fAddress.GetMemberByHierarchy(target);
            }
        }

        /// <summary>
        /// Multiplication
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object mult(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return probe1 * probe2;
        }

        /// <summary>
        /// Addition
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object add(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            if (!probe1.HasValue || !probe2.HasValue)
            {
                return null;
            }
            return probe1 + probe2;
        }

        /// <summary>
        /// Division
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object divide(params object[] pars)
        {
            double? probe1 = TryParseObject(pars[0]);
            double? probe2 = TryParseObject(pars[1]);
            // Division by zero gives null (empty) instead of infinity.
            if (!probe1.HasValue || !probe2.HasValue || probe2.Value == 0)
            {
                return null;
            }
            return probe1 / probe2;
        }

        /// <summary>
        /// Level
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Metadata)]
        internal object level(params object[] pars)
        {
            if (pars.Length != 1)
                throw new InvalidOperationException(String.Format(_wrongParams, "LEVEL"));

            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem != null)
            {
                return mem.Level;
            }
            return null;
        }

        /// <summary>
        /// Determines whether a specified or member is an ancestor of another specified or member.
        /// </summary>
        /// <param name="pars">[Member1], [Member2]</param>
        /// <returns>Bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object isancestor(params object[] pars)
        {
            if (pars.Length != 2)
            {
                return false;
            }

            SydeMex.CyriTia.WPF.TMember m1 = _member(pars[0]);
            SydeMex.CyriTia.WPF.TMember m2 = _member(pars[1]);
            if (m1 == null || m2 == null)
            {
                return false;
            }
            return m1.IsAncestorFor(m2);
        }

        /// <summary>
        /// Eeturn a set of members from a level, select from number members before or after a member
        /// </summary>
        /// <param name="pars">number, [Member]</param>
        /// <returns>Members</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Time)]
        internal object lastperiods(params object[] pars)
        {
            //Parameter check
            double? level;
            level = TryParseObject(pars[0]);
            if (!level.HasValue)
            {
                return null;
            }
            // Convert.ToInt32 on a double rounds half to even, so 2.5 becomes 2.
            int number = Convert.ToInt32(level);
            if (number == 0)
            {
                return null;
            }

            //Get member
            SydeMex.CyriTia.WPF.TMember m = null;
            if (pars.Length > 1)
            {
                m = _member(pars[1]);
            }
            if (m == null)
            {
                // Without an explicit member, the first time-dimension member of the current
                // address is used. The result depends on the enumeration order of
                // FLevelsAndMembers.
                foreach (SydeMex.CyriTia.WPF.TMember mTmp in context.fAddress.FLevelsAndMembers.Values)
                {
                    if (mTmp.Level.Hierarchy.Dimension.CubeDimension.IsTimeDimension)
                    {
                        m = mTmp;
                        break;
                    }
                }
            }
            if (m == null || m.CubeMember == null)
            {
                return null;
            }

            //Get set
            int n = m.CubeMember.ParentLevel.Members.IndexOf(m.CubeMember);
            if (number > 0)
            {
                number = Math.Min(number, n + 1);
                n = n - number + 1;
            }
            else
            {
                number = -number;
            }
            // GetRange throws ArgumentException when the range passes the end of the level. This
            // happens with a negative count near the end.
            return m.CubeMember.ParentLevel.Members.GetRange(n, number).Select(item => m.Level.FindMember(item.UniqueName)).ToList();
        }

        /// <summary>
        /// Override operator
        /// </summary>
        /// <param name="pars">Object</param>
        /// <returns>Result of processing pars[0] as string is not a number.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Value)]
        internal object isempty(params object[] pars)
        {
            // True for anything that cannot be read as a number, including a missing measure or
            // member name.
            return !TryParseObject(pars[0]).HasValue;
        }

        /// <summary>
        /// Isleaf
        /// </summary>
        /// <param name="pars">Some member</param>
        /// <returns>Bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object isleaf(params object[] pars)
        {
            if (pars.Length != 1)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "ISLEAF"));
            }
            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem == null)
            {
                // An unknown member gives null, not false.
                return null;
            }
            else
            {
                return mem.IsLeaf;
            }
        }

        /// <summary>
        /// Hierarchy
        /// </summary>
        /// <param name="pars">Member</param>
        /// <returns>Hierarchy</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Metadata)]
        internal object hierarchy(params object[] pars)
        {
            if (pars.Length != 1)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "HIERARCHY"));
            }
            //Try interpret param as member
            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem != null)
            {
                return mem.Level.Hierarchy;
            }
            else
            {
                //Try interpret param as level
                SydeMex.CyriTia.WPF.TLevel level = _level(pars[0]);
                if (level != null)
                {
                    return level.Hierarchy;
                }
            }
            return null;
        }

        /// <summary>
        /// Descendants MDX function
        /// Returns the descendants of a specified member
        /// </summary>
        /// <param name="pars">Members, level, SELF|AFTER|... </param>
        /// <returns>Descendants of Members</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object descendants(params object[] pars)
        {
            //Check arguments
            string strFlag = "";
            if (pars.Length == 3)
            {
                // ToString throws NullReferenceException when the flag argument evaluated to null.
                var objFlag = pars[2].ToString().ToUpper();
                if (objFlag == "SELF")
                    strFlag = objFlag;
                if (objFlag == "AFTER")
                    strFlag = objFlag;
                if (objFlag == "BEFORE")
                    strFlag = objFlag;
                if (objFlag == "BEFORE_AND_AFTER")
                    strFlag = objFlag;
                if (objFlag == "SELF_AND_AFTER")
                    strFlag = objFlag;
                if (objFlag == "SELF_AND_BEFORE")
                    strFlag = objFlag;
                if (objFlag == "LEAVES")
                    strFlag = objFlag;
                if (objFlag == "SELF_BEFORE_AFTER")
                    strFlag = objFlag;
            }
            if (pars.Length == 2)
                strFlag = "SELF";
            if (pars.Length == 1)
                strFlag = "SELF_BEFORE_AFTER";

            if (strFlag == "" || pars.Length == 0)
                throw new ArgumentException(String.Format(_wrongParams, "DESCENDANTS"));

            //Check Members
            List<SydeMex.CyriTia.WPF.TMember> members = new List<SydeMex.CyriTia.WPF.TMember>();
            // The caller's list is taken by reference, and a single member is appended to it
            // below, so an incoming set is mutated.
            if (pars[0] is List<SydeMex.CyriTia.WPF.TMember>)
                members = (List<SydeMex.CyriTia.WPF.TMember>)pars[0];

            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem != null)
                members.Add(mem);
            if (members.Count == 0)
                return null;

            //Get the source level
            List<SydeMex.CyriTia.WPF.TCubeMember> set = new List<SydeMex.CyriTia.WPF.TCubeMember>();
            // Only members on the same level as the first member contribute. Others in the set are
            // skipped.
            int src = members[0].Level.Index;

            //Check the target level
            SydeMex.CyriTia.WPF.TLevel targetLevel = null;

            if (pars.Length > 1)
            {
                //Index instead of level
                int indexLevel = 0;
                // Numeric text is a level offset relative to the source level. Example: source
                // index 1 with offset 2 targets level 3. An offset outside the hierarchy falls
                // through to name lookup.
                if (pars[1] is string && Int32.TryParse(pars[1] as string, out indexLevel))
                {
                    //Number of hierarchy level, related to index member 
                    indexLevel = indexLevel + src;

                    if ((indexLevel >= 0) && (indexLevel < members[0].Level.Hierarchy.Levels.Count))
                        targetLevel = members[0].Level.Hierarchy.Levels[indexLevel];
                }
                if (targetLevel == null)
                    targetLevel = _level(pars[1]);
            }
            if (targetLevel == null)
                targetLevel = members[0].Level;

            //Detect, where and how to get members
            bool isLeaves = strFlag.Contains("LEAVES");
            bool isSelf = strFlag.Contains("SELF");
            bool isBefore = strFlag.Contains("BEFORE");
            bool isAfter = strFlag.Contains("AFTER");

            //Get the target level
            int trg = targetLevel.Index;


            foreach (var item in members)
            {
                //Source of children
                if (item.CubeMember != null && item.Level == members[0].Level)
                {
                    if (src < trg)
                        if (isBefore)
                            set.Add(item.CubeMember);

                    if (src == trg)
                        if (isSelf)
                            set.Add(item.CubeMember);

                    if (src > trg)
                        if (isAfter)
                            set.Add(item.CubeMember);

                    if (src == trg)
                        if (isLeaves)
                            if (item.NextLevelChildren.Count == 0)
                                set.Add(item.CubeMember);

                    //Add children, with new parameter targetLevel.CubeLevel
                    set.AddRange(_Descendants(item.CubeMember, targetLevel.CubeLevel, isSelf, isBefore, isAfter, isLeaves));
                }
            }

            //Return collection
            return set.Select(item => targetLevel.Hierarchy.FindMemberByUniqueName(item.UniqueName)).ToList();
        }


        /// <summary>
        /// Determines whether a specified member is a sibling of another specified member.
        /// </summary>
        /// <param name="pars">2 members</param>
        /// <returns>Bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object issibling(params object[] pars)
        {
            if (pars.Length != 2)
            {
                return null;
            }
            object parent1 = parent(pars[0]);
            object parent2 = parent(pars[1]);
            // Reference comparison of the parents. Two members with no parent are not siblings.
            return ((parent1 != null) && (parent1 == parent2));
        }

        /// <summary>
        /// Returns the next member in the level that contains a specified member.
        /// </summary>
        /// <param name="pars">member</param>
        /// <returns>next member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object nextmember(params object[] pars)
        {
            if (pars.Length != 1)
            {
                return null;
            }
            // Offset -1 means one position forward in lag's convention.
            return lag(pars[0], -1);
        }

        /// <summary>
        /// Returns the previous member in the level that contains a specified member.
        /// </summary>
        /// <param name="pars">member</param>
        /// <returns>prev member</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object prevmember(params object[] pars)
        {
            if (pars.Length != 1)
            {
                return null;
            }

            return lag(pars[0], 1);
        }

        /// <summary>
        /// Produce set from hierarchy
        /// </summary>
        /// <param name="pars">Level or hierarchy</param>
        /// <returns>Set of members (List<TMember>)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object members(params object[] pars)
        {
            if (pars.Length != 1)
                throw new InvalidOperationException(String.Format(_wrongParams, "MEMBERS"));

            //Determine what is the parameter: hierarchy to expand, level to select or member
            SydeMex.CyriTia.WPF.TMember member = _member(pars[0]);
            if (member != null)
            {
                return new List<SydeMex.CyriTia.WPF.TMember>(1) { member };
            }
            else
            {
                SydeMex.CyriTia.WPF.TLevel level = _level(pars[0]);
                if (level != null)
                {
                    return level.Members.Where(item => item.MemberType == SydeMex.CyriTia.WPF.Common.TMemberType.mtRegular).ToList();
                }
                else
                {
                    SydeMex.CyriTia.WPF.THierarchy hierarchy = _hierarchy(pars[0]);
                    if (hierarchy == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (hierarchy.Levels == null)
                        {
                            // InitHierarchy is called only when Levels is null, so Levels can be
                            // enumerated below.
                            hierarchy.InitHierarchy(-1);
                        }
                        return hierarchy.Levels.SelectMany(item => item.Members).Where(item => item.MemberType == SydeMex.CyriTia.WPF.Common.TMemberType.mtRegular).ToList();
                    }
                }
            }
        }


        /// <summary>
        /// Returns top set/subset, with first count members, sorted in desc order by numeric.
        /// </summary>
        /// <param name="pars">Members (List<TMember>), Number of members, [[numeric], desc]</param>
        /// <returns>Top set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object topcount(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check count condition
            double? count = TryParseObject(pars[1]);
            if (!count.HasValue)
            {
                return null;
            }

            //Evaluate all element values
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                // AddMember is assumed to replace the member of the same hierarchy on each
                // iteration, so each value is read for one set item at a time.
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    set.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, Convert.ToDouble(val)));
                }
            }

            //Produce result
            return set.OrderByDescending(item => item.Value).Take(Convert.ToInt32(count.Value)).Select(item => item.Key).ToList();
        }

        /// <summary>
        /// BottomCount function
        /// </summary>
        /// <param name="pars">Members, count, [measure]</param>
        /// <returns>Bottom set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object bottomcount(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            List<SydeMex.CyriTia.WPF.TMember> set1 = new List<SydeMex.CyriTia.WPF.TMember>();

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check count condition
            double? count = TryParseObject(pars[1]);
            if (!count.HasValue)
            {
                return null;
            }
            int count2 = Convert.ToInt32(count.Value);

            //Evaluate all element values
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    set.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, Convert.ToDouble(val)));
                }
                else
                {
                    set1.Add(mem);

                    if (set1.Count >= count2)
                        return set1;
                }
            }

            //Produce result
            count2 -= set1.Count();
            // Union also removes duplicate members.
            return set1.Union(set.OrderBy(item => item.Value).Take(count2).Select(item => item.Key)).ToList();
        }

        /// <summary>
        /// Bottompercent function
        /// </summary>
        /// <param name="pars">Members, percent, [measure]</param>
        /// <returns>Bottom set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object bottompercent(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check percent condition
            double? perc = TryParseObject(pars[1]);
            if (!perc.HasValue)
            {
                return null;
            }

            //Evaluate element values
            List<SydeMex.CyriTia.WPF.TMember> set1 = new List<SydeMex.CyriTia.WPF.TMember>();
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set2 = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            double sum = 0;
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    double d = Convert.ToDouble(val);
                    set2.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, d));
                    sum += d;
                }
                else
                {
                    set1.Add(mem);
                    // A non-positive percentage returns at the first empty member. With no empty
                    // member, a zero percentage still returns the single lowest member, because 0
                    // ≥ 0 after the first addition.
                    if (perc.Value <= 0)
                        return set1;
                }
            }
            //Translate percent into Decimal value
            //Calculate subset and return

            double acmlt = 0;
            foreach (KeyValuePair<SydeMex.CyriTia.WPF.TMember, double> obj in set2.OrderBy(item => item.Value))
            {
                set1.Add(obj.Key);

                acmlt += obj.Value;
                if (acmlt >= (sum * perc.Value / 100))
                {
                    return set1;
                }
            }
            return set1;
        }

        /// <summary>
        /// Bottomsum function
        /// </summary>
        /// <param name="pars">Members, sum, [measure]</param>
        /// <returns>Bottom set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object bottomsum(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check count condition
            double? thr = TryParseObject(pars[1]);
            if (!thr.HasValue)
            {
                return null;
            }

            //Evaluate element values
            List<SydeMex.CyriTia.WPF.TMember> set1 = new List<SydeMex.CyriTia.WPF.TMember>();
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set2 = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    double d = Convert.ToDouble(val);
                    set2.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, d));
                }
                else
                {
                    set1.Add(mem);
                    if (thr.Value <= 0)
                        return set1;
                }
            }

            //Calculate subset and return

            double acmlt = 0;
            foreach (KeyValuePair<SydeMex.CyriTia.WPF.TMember, double> obj in set2.OrderBy(item => item.Value))
            {
                set1.Add(obj.Key);

                acmlt += obj.Value;
                if (acmlt >= (thr.Value))
                {
                    return set1;
                }
            }
            return set1;
        }

        /// <summary>
        /// Returns the first of a specified number of elements in a set
        /// </summary>
        /// <param name="pars">[set], number</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object head(params object[] pars)
        {
            List<SydeMex.CyriTia.WPF.TMember> lst1 = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (lst1 == null)
            {
                return null;
            }

            //Define input array that need process to temp.array
            int len = 1;
            if (pars.Length > 1)
            {
                double? num = TryParseObject(pars[1]);
                if (!num.HasValue)
                {
                    return null;
                }
                len = Convert.ToInt32(num.Value);
            }

            // Returns a new list, unlike tail.
            return lst1.Take(len).ToList();
        }

        /// <summary>
        /// Tail
        /// </summary>
        /// <param name="pars">[set], number</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object tail(params object[] pars)
        {
            List<SydeMex.CyriTia.WPF.TMember> lst1 = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (lst1 == null)
            {
                return null;
            }

            //Define input array that need process to temp.array
            int len = 1;
            if (pars.Length > 1)
            {
                double? num = TryParseObject(pars[1]);
                if (!num.HasValue)
                {
                    return null;
                }
                len = Convert.ToInt32(num.Value);
            }
            if (len >= lst1.Count)
            {
                return lst1;
            }
            // A negative len makes RemoveRange throw, because the count to remove exceeds the list
            // length.
            lst1.RemoveRange(0, lst1.Count - len);
            return lst1;
        }

        /// <summary>
        /// Returns a set with duplicate tuples removed.
        /// </summary>
        /// <param name="pars">set</param>
        /// <returns>set</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object distinct(params object[] pars)
        {
            List<SydeMex.CyriTia.WPF.TMember> lst1 = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (lst1 == null)
            {
                return null;
            }
            // Uses the members' default equality, and the first occurrence of each is kept in
            // order.
            return lst1.Distinct().ToList();
        }

        /// <summary>
        /// Returns the top members of a set whose cumulative total reaches the specified percentage.
        /// </summary>
        /// <param name="pars">Members, percent, [measure]</param>
        /// <returns>Top set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object toppercent(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check check condition
            double? check = TryParseObject(pars[1]);
            if (!check.HasValue)
            {
                return null;
            }

            //Evaluate element values
            List<SydeMex.CyriTia.WPF.TMember> set1 = new List<SydeMex.CyriTia.WPF.TMember>();
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set2 = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            double thr = 0;
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    double d = Convert.ToDouble(val);
                    set2.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, d));
                    thr += d;
                }
            }

            //Calculate subset and return
            double acmlt = 0;
            foreach (KeyValuePair<SydeMex.CyriTia.WPF.TMember, double> obj in set2.OrderByDescending(item => item.Value))
            {
                set1.Add(obj.Key);

                acmlt += obj.Value;
                if (acmlt >= (thr * check.Value / 100))
                {
                    return set1;
                }
            }
            return set1;
        }

        /// <summary>
        /// Returns the topsum of a set.
        /// </summary>
        /// <param name="pars">Members, sum, [measure]</param>
        /// <returns>Top set/subset</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Set)]
        internal object topsum(params object[] pars)
        {
            //Get inputs:
            //Check param array
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 2)
            {
                var measure = _measure(pars[2]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Check threshold condition
            double? thr = TryParseObject(pars[1]);
            if (!thr.HasValue)
            {
                return null;
            }

            //Evaluate element values
            List<SydeMex.CyriTia.WPF.TMember> set1 = new List<SydeMex.CyriTia.WPF.TMember>();
            List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>> set2 = new List<KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>>();
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    double d = Convert.ToDouble(val);
                    set2.Add(new KeyValuePair<SydeMex.CyriTia.WPF.TMember, double>(mem, d));
                }
            }

            //Calculate and return subset
            double acmlt = 0;
            foreach (KeyValuePair<SydeMex.CyriTia.WPF.TMember, double> obj in set2.OrderByDescending(item => item.Value))
            {
                set1.Add(obj.Key);

                acmlt += obj.Value;
                if (acmlt >= (thr.Value))
                {
                    return set1;
                }
            }
            return set1;
        }

        /// <summary>
        /// Returns the parent (single member above in the same cube dimension) of the specified member.
        /// </summary>
        /// <param name="pars">Member</param>
        /// <returns>Parent (may be null)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object parent(params object[] pars)
        {
            if (pars.Length != 1)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "PARENT"));
            }
            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem != null)
            {
                return mem.Parent;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Return the last member of the descendances.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Time)]
        internal object closingperiod(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TLevel level = null;

            if (pars.Length > 0)
                level = _level(pars[0]);
            else
            {
                for (int i = 0; i < context.fAddress.LevelsCount; ++i)
                {
                    var l = context.fAddress.Levels(i);
                    if (l.Hierarchy.Dimension.CubeDimension.IsTimeDimension)
                    {
                        level = l;
                        break;
                    }
                }
            }

            if (level == null)
                return null;

            SydeMex.CyriTia.WPF.TMember parent = null;
            if (pars.Length > 1)
                parent = _member(pars[1]);

            if (parent != null)
            {
                var desc = descendants(parent, level) as List<SydeMex.CyriTia.WPF.TMember>;

                if (desc == null || desc.Count == 0)
                    return null;

                return desc.Last();
            }
            else
                return level.FindMember(level.CubeLevel.Members.Last().UniqueName);
        }

        /// <summary>
        /// Returns the maximum value calculated using SetExpression (if exists) of a set of measures specified in Context,  
        /// evaluated against a set of members. 
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object max(params object[] pars)
        {
            //Get inputs:
            //Check param dataset
            List<SydeMex.CyriTia.WPF.TMember> fromset = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (fromset == null || fromset.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 1)
            {
                var measure = _measure(pars[1]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Create dataset with values
            List<double> values = _setToValues(fromset, ctx);
            return values.Count == 0 ? null : (object)values.Max();
        }

        /// <summary>
        /// Returns the minimum value calculated using SetExpression (if exists) of a set of measures specified in Context,  
        /// evaluated against a set of members.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object min(params object[] pars)
        {
            //Get inputs:
            //Check param dataset
            List<SydeMex.CyriTia.WPF.TMember> fromset = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (fromset == null || fromset.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 1)
            {
                var measure = _measure(pars[1]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Create dataset with values
            List<double> values = _setToValues(fromset, ctx);
            // Returns null when every cell in the set is empty.
            return values.Count == 0 ? null : (object)values.Min();
        }

        /// <summary>
        /// Returns the median value calculated using SetExpression (if exists) of a set of measures specified in Context,  
        /// evaluated against a set of members.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object median(params object[] pars)
        {
            //Get inputs:
            //Check param dataset
            List<SydeMex.CyriTia.WPF.TMember> fromset = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (fromset == null || fromset.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 1)
            {
                var measure = _measure(pars[1]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Create dataset with values
            List<double> values = _setToValues(fromset, ctx);
            return SydeMex.CyriTia.WPF.TEvaluator.Median(values);
        }

        /// <summary>
        /// Returns the sum of a numeric expression evaluated over a set.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object sum(params object[] pars)
        {
            //Get inputs:
            //Check param dataset
            List<SydeMex.CyriTia.WPF.TMember> fromset = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (fromset == null || fromset.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 1)
            {
                var measure = _measure(pars[1]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Create dataset with values
            List<double> values = _setToValues(fromset, ctx);
            // Empty cells count as nothing. A set whose cells are all empty sums to 0, not null.
            return values.Sum();
        }

        /// <summary>
        /// Returns the number of unique tuples in a specified set.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object distinctcount(params object[] pars)
        {
            List<SydeMex.CyriTia.WPF.TMember> query = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (query != null)
            {
                // Counts distinct members without evaluating cells, so empty tuples are still
                // counted.
                return query.Distinct().Count();
            }

            return null;
        }

        /// <summary>
        /// Average covariance
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object covariance(params object[] pars)
        {
            if (pars.Length < 2)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "COVARIANCE"));
            }
            SydeMex.CyriTia.WPF.TMeasure m1 = _measure(pars[1]);
            SydeMex.CyriTia.WPF.TMeasure m2 = context.fAddress.Measure;
            if (pars.Length == 3)
            {
                m2 = _measure(pars[2]);
            }

            //Getting dataset
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null)
            {
                return null;
            }

            List<double> v1, v2;
            _setToValues2(list, m1, m2, out v1, out v2);

            return SydeMex.CyriTia.WPF.TEvaluator.Covariance(v1.ToArray(), v2.ToArray());
        }

        /// <summary>
        /// Special function: expands a set of members to a set of values with context expanded directly here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<double> _setToValues(List<SydeMex.CyriTia.WPF.TMember> list, SydeMex.CyriTia.WPF.ICubeAddress ctx)
        {
            List<double> res = new List<double>();
            if (ctx == null)
            {
                ctx = context.fAddress.Clone();
            }
            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                ctx.AddMember(mem);
                object val = context.GetValue(ctx);
                if (val != null)
                {
                    res.Add(Convert.ToDouble(val));
                }
            }
            return res;
        }

        /// <summary>
        /// Average function
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object avg(params object[] pars)
        {
            //Get inputs:
            //Check param dataset
            List<SydeMex.CyriTia.WPF.TMember> q = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (q == null || q.Count == 0)
            {
                return null;
            }

            //Create numeric expression address (if exists)
            SydeMex.CyriTia.WPF.ICubeAddress ctx = context.fAddress.Clone();
            if (pars.Length > 1)
            {
                var measure = _measure(pars[1]);
                if (measure != null)
                    ctx.Measure = measure;
            }

            //Create dataset with values
            List<double> res = _setToValues(q, ctx);
            // Divides by the number of non-empty cells, so empty cells are ignored. Example: values
            // 4 and 6 plus one empty cell give 10 / 2; a set of empty cells gives an empty result.
            if (res.Count == 0)
                return null;
            return res.Sum() / res.Count;
        }

        /// <summary>
        /// Returns one of two values determined by a logical test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Value)]
        internal object iif(params object[] pars)
        {
            if (pars.Length != 3)
                throw new InvalidOperationException(String.Format(_wrongParams, "IIF"));

            if (pars[0] is bool)
                return ((bool)pars[0]) ? pars[1] : pars[2];

            double? check = TryParseObject(pars[0]);
            return (check.HasValue && check.Value != 0) ? pars[1] : pars[2];
        }

        /// <summary>
        /// Special function: expands a set of members to a composition of sets of values of 2 measures with context expanded directly here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _setToValues2(List<SydeMex.CyriTia.WPF.TMember> list,
                           SydeMex.CyriTia.WPF.TMeasure m1, SydeMex.CyriTia.WPF.TMeasure m2,
                           out List<double> l1, out List<double> l2)
        {
            SydeMex.CyriTia.WPF.ICubeAddress ctx1 = context.fAddress.Clone();
            SydeMex.CyriTia.WPF.ICubeAddress ctx2 = context.fAddress.Clone();
            ctx1.Measure = m1;
            ctx2.Measure = m2;
            //Create empty result
            l1 = new List<double>();
            l2 = new List<double>();

            foreach (SydeMex.CyriTia.WPF.TMember mem in list)
            {
                //Calculate values
                ctx1.AddMember(mem);
                object val = context.GetValue(ctx1);
                if (val != null)
                {
                    double v1;
                    try
                    {
                        v1 = Convert.ToDouble(val);
                    }
                    catch
                    {
                        continue;
                    }
                    ctx2.AddMember(mem);
                    val = context.GetValue(ctx2);
                    if (val != null)
                    {
                        double v2;
                        try
                        {
                            v2 = Convert.ToDouble(val);
                        }
                        catch
                        {
                            continue;
                        }
                        l1.Add(v1);
                        l2.Add(v2);
                    }
                }
            }
        }

        /// <summary>
        /// Average linear correlation between sets
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object correlation(params object[] pars)
        {
            if (pars.Length < 2)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "CORRELATION"));
            }
            SydeMex.CyriTia.WPF.TMeasure m1 = _measure(pars[1]);
            SydeMex.CyriTia.WPF.TMeasure m2 = context.fAddress.Measure;
            if (pars.Length == 3)
            {
                m2 = _measure(pars[2]);
            }

            //Getting dataset
            List<SydeMex.CyriTia.WPF.TMember> list = pars[0] as List<SydeMex.CyriTia.WPF.TMember>;
            if (list == null)
            {
                return null;
            }

            List<double> v1, v2;
            _setToValues2(list, m1, m2, out v1, out v2);

            return SydeMex.CyriTia.WPF.TEvaluator.Correlation(v1.ToArray(), v2.ToArray());
        }

        /// <summary>
        /// Returns the first value that   is not empty.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Statistical)]
        internal object coalesceempty(params object[] pars)
        {
            foreach (Object probe in pars)
            {
                double? d = TryParseObject(probe);
                if (d.HasValue)
                    return d.Value;
            }

            return null;
        }

        /// <summary>
        /// Spreads hierarchy members
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<SydeMex.CyriTia.WPF.TCubeMember> _Descendants(SydeMex.CyriTia.WPF.TCubeMember m,
    SydeMex.CyriTia.WPF.TCubeLevel l, bool isSelf, bool isBefore, bool isAfter, bool isLeaves)
        {
            int src = m.ParentLevel.Hierarchy.Levels.IndexOf(m.ParentLevel) + 1;
            int trg = l.Hierarchy.Levels.IndexOf(l);

            // Stops descending once the target is already passed and AFTER is not requested, and
            // at the target level when no flag needs those members.
            if (((src > trg) && !isAfter) ||
                ((src == trg) && !isAfter && !isSelf && !isLeaves))
                yield break;

            foreach (var item in m.NextLevelChildren)
            {
                // A leaf member can be yielded twice when LEAVES is combined with another matching
                // flag.
                if (isLeaves)
                    if (item.NextLevelChildren.Count == 0)
                        yield return item;

                if ((src < trg) && isBefore)
                    yield return item;

                if ((src == trg) && (isSelf))
                    yield return item;

                if ((src > trg) && (isAfter))
                    yield return item;


                foreach (var i in _Descendants(item, l, isSelf, isBefore, isAfter, isLeaves))
                    yield return i;
            }
        }

        /// <summary>
        /// Cast object to member
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SydeMex.CyriTia.WPF.TMember _member(object src)
        {
            SydeMex.CyriTia.WPF.TMember res = src as SydeMex.CyriTia.WPF.TMember;
            if (src is string)
            {
                res = context.fGrid.FindMemberByName(src as string);
            }
            return res;
        }

        /// <summary>
        /// Cast object to measure
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SydeMex.CyriTia.WPF.TMeasure _measure(object src)
        {
            SydeMex.CyriTia.WPF.TMeasure res = src as SydeMex.CyriTia.WPF.TMeasure;
            if (src is string)
            {
                res = context.FindMeasureByName(src as string);
            }
            return res;
        }

        /// <summary>
        /// Cast object to level
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SydeMex.CyriTia.WPF.TLevel _level(object src)
        {
            SydeMex.CyriTia.WPF.TLevel res = src as SydeMex.CyriTia.WPF.TLevel;
            if (src is string)
            {
                res = context.fGrid.Dimensions.FindLevel(src as string);
            }
            return res;
        }

        /// <summary>
        /// Cast object to hierarchy
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SydeMex.CyriTia.WPF.THierarchy _hierarchy(object src)
        {
            SydeMex.CyriTia.WPF.THierarchy res = src as SydeMex.CyriTia.WPF.THierarchy;
            if (src is string)
            {
                res = context.fGrid.Dimensions.FindHierarchy(src as string);
            }
            return res;
        }

        /// <summary>
        /// Returns a member with same position as the specified member in the specified ancestor.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Time)]
        internal object parallelperiod(params object[] pars)
        {
            if (pars.Length == 0)
                return null;

            SydeMex.CyriTia.WPF.TLevel level = pars[0] as SydeMex.CyriTia.WPF.TLevel;
            if (pars[0] is string)
                level = context.FindLevelByName((string)pars[0]);

            //Check arguments
            if (level == null)
                return null;

            // With three arguments the member comes from pars[2]. Otherwise the current member of
            // the level's hierarchy is used.
            SydeMex.CyriTia.WPF.TMember m = pars.Length == 3 ? _member(pars[2]) : context.fAddress.GetMemberByHierarchy(level.Hierarchy);
            if (m == null)
                return null;

            SydeMex.CyriTia.WPF.TMember a = (SydeMex.CyriTia.WPF.TMember)ancestor(m, level);

            if (a == null)
                return null;



            if (m.CubeMember == null || a.CubeMember == null)
                return null;

            //Get member's position in the parent member
            int i;
            // A non-string lag argument makes the direct cast throw InvalidCastException.
            // Unparseable text falls back to 1.
            if (pars.Length < 2 || !int.TryParse((string)pars[1], out i))
                i = 1;
            int n = a.CubeMember.ParentLevel.Members.IndexOf(a.CubeMember) - i;

            if (n < 0 || n >= a.CubeMember.ParentLevel.Members.Count)
                return null;
            SydeMex.CyriTia.WPF.TCubeMember root = a.CubeMember.ParentLevel.Members[n];

            //Get the path to the target member
            Stack<int> steps = new Stack<int>();
            // Records the child index at each step from the member up to the ancestor. The Stack
            // replays them top-down.
            for (SydeMex.CyriTia.WPF.TCubeMember mp = m.CubeMember; mp != a.CubeMember; mp = mp.Parent)
            {
                var p = mp.Parent;
                if (p == null)
                    return null;
                steps.Push(p.NextLevelChildren.IndexOf(mp));
            }

            //Walk down the path
            while (steps.Count > 0)
            {
                n = steps.Pop();

                // Returns null when the parallel branch has fewer children than the path needs.
                if (n >= root.NextLevelChildren.Count)
                    return null;

                root = root.NextLevelChildren[n];
            }

            return level.Hierarchy.FindMemberByUniqueName(root.UniqueName);
        }

        /// <summary>
        /// Siblings function
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object siblings(params object[] pars)
        {
            if (pars.Length != 1)
            {
                throw new InvalidOperationException(String.Format(_wrongParams, "SIBLINGS"));
            }

            SydeMex.CyriTia.WPF.TMember member = _member(pars[0]);

            if (member != null)
                member = member.Parent;
            if (member == null)
                return null;

            // Union removes duplicates when the same member appears in both Children and
            // NextLevelChildren.
            return member.Children.Union(member.NextLevelChildren).ToList();
        }

        /// <summary>
        /// Set(Create)
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object set(params object[] pars)
        {
            if (pars.Length == 0)
                return null;

            List<SydeMex.CyriTia.WPF.TMeasure> mlist = new List<SydeMex.CyriTia.WPF.TMeasure>();
            List<SydeMex.CyriTia.WPF.TMember> blist = new List<SydeMex.CyriTia.WPF.TMember>();

            foreach (var item in pars)
            {
                if (item is List<SydeMex.CyriTia.WPF.TMeasure>)
                    mlist.AddRange((List<SydeMex.CyriTia.WPF.TMeasure>)item);
                if (item is List<SydeMex.CyriTia.WPF.TMember>)
                    blist.AddRange((List<SydeMex.CyriTia.WPF.TMember>)item);

                // Strings and objects are tried as a measure first. Only when that fails are they
                // tried as a member, so a name shared by both becomes a measure.
                var measure = _measure(item);
                if (measure != null)
                    mlist.Add(measure);
                else
                {
                    var mbr = _member(item);
                    if (mbr != null)
                        blist.Add(mbr);
                }
            }

            if (mlist.Count != 0 && blist.Count != 0)
                //You must create measure or a member set 
                throw new ArgumentException(String.Format(_wrongParams, "SET"));

            if (mlist.Count > 0)
                return mlist.Distinct().ToList();

            if (blist.Count > 0)
                return blist.Distinct().ToList();


            return null;
        }

        /// <summary>
        /// Tuple(Create)
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object tuple(params object[] pars)
        {
            SydeMex.CyriTia.WPF.ICubeAddress address = context.fAddress.Clone();

            foreach (var item in pars)
            {
                if (item == null)
                    return null;

                if (item is SydeMex.CyriTia.WPF.TMember)
                    address.AddMember((SydeMex.CyriTia.WPF.TMember)item);
                if (item is string)
                {
                    var measure = context.FindMeasureByName((string)item);
                    if (measure != null)
                        address.Measure = measure;
                }
            }
            return address;
        }

        /// <summary>
        /// Returns the member with the same relative position under a member as the specified member has under another member
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object cousin(params object[] pars)
        {
            if (pars.Length != 2)
            {
                return null;
            }
            SydeMex.CyriTia.WPF.TMember m1 = _member(pars[0]);
            SydeMex.CyriTia.WPF.TMember m2 = _member(pars[1]);
            if (m1 == null || m2 == null || m1.CubeMember == null || m2.CubeMember == null)
            {
                // Missing inputs give false here while the other failures give null, so callers
                // see two kinds of empty result.
                return false;
            }

            if (m1.Level.Hierarchy != m2.Level.Hierarchy)
                return null;

            if (m1.Level.Index < m2.Level.Index)
                return null;

            SydeMex.CyriTia.WPF.TCubeMember root = m2.CubeMember;
            Stack<int> steps = new Stack<int>();
            // Climbs from m1 until it reaches m2's level, recording child indexes. These are
            // replayed below m2.
            for (SydeMex.CyriTia.WPF.TCubeMember mp = m1.CubeMember; mp.ParentLevel != m2.CubeMember.ParentLevel; mp = mp.Parent)
            {
                var p = mp.Parent;
                if (p == null)
                    return null;
                steps.Push(p.NextLevelChildren.IndexOf(mp));
            }

            while (steps.Count > 0)
            {
                var n = steps.Pop();

                if (n >= root.NextLevelChildren.Count)
                    return null;

                root = root.NextLevelChildren[n];
            }

            return m1.Level.FindMember(root.UniqueName);
        }

        /// <summary>
        /// Returns the first child of the specified member that exists in the cube dimension
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Navigation)]
        internal object firstchild(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TMember mem = _member(pars[0]);
            if (mem == null)
            {
                return null;
            }

            return mem.Children.FirstOrDefault() ?? mem.NextLevelChildren.FirstOrDefault();
        }

        /// <summary>
        /// Returns a set of members from a level, starting with the first sibling of an 
        /// ancestor of a member and ending with a member.
        /// </summary>
        /// <param name="pars"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MDXFunc(MDXFuncCategoryName.Time)]
        internal object periodstodate(params object[] pars)
        {
            SydeMex.CyriTia.WPF.TMember m;
            SydeMex.CyriTia.WPF.TCubeMember a = null;
            SydeMex.CyriTia.WPF.TLevel l = null;


            //Get current member
            m = null;
            if (pars.Length > 1)
                m = _member(pars[1]);
            if (m == null)
            {
                // Without a member, the first time-dimension member of the current address is
                // used.
                foreach (var item in context.fAddress.FLevelsAndMembers.Values)
                {
                    if (item.Level.Hierarchy.Dimension.CubeDimension.IsTimeDimension)
                    {
                        m = item;
                        break;
                    }
                }
            }

            if (m == null || m.CubeMember == null)
                return null;

            //Get level
            if (pars.Length > 0)
                l = _level(pars[0]);
            if (l == null)
            {
                l = m.Level;
                if (l.Index == 0)
                    a = l.CubeLevel.Members[0];
                else
                    l = l.Hierarchy.Levels[l.Index - 1];
            }


            if (a == null)
            {
                if (l.Hierarchy != m.Level.Hierarchy)
                    return null;

                var p = m;
                // Assumes l is on or above m's level. If it is not, p reaches null and the loop
                // throws NullReferenceException.
                while (p.Level != l)
                    p = p.Parent;

                //Walk down to pass the empty root
                for (a = p.CubeMember; a.ParentLevel != m.Level.CubeLevel; a = a.NextLevelChildren[0])
                    if (a.NextLevelChildren.Count == 0)
                        return null;
            }


            //Retrieve branch members
            //Get position of its left border
            int k = a.ParentLevel.Members.IndexOf(a);

            //Get branch length
            int n = m.CubeMember.ParentLevel.Members.IndexOf(m.CubeMember);
            // A member positioned before the branch start gives null.
            if (n < k)
                return null;
            // Range length including both ends. Example: k=3 and n=5 give 3 members.
            n = n - k + 1;

            return a.ParentLevel.Members.GetRange(k, n).Select(item => m.Level.FindMember(item.UniqueName)).ToList();
        }
    }
}
