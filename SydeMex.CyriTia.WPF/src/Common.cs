/*
 * Keeps track of which combinations of OLAP level members a grid line has already fetched, and
 * groups new cell requests into a small number of retrieval probes. AddRequest turns a row and
 * column member pair into a level-to-member request. It queues the request only if map, the record
 * of fetched probes, does not already cover it, a subset of it, or an ancestor. DoRetrieveData
 * groups the queued requests into probes that map each level to a member list, merges
 * near-identical probes and sends them to the engine. It then folds the same requests into map and
 * empties the queue. Only map is written and read by the stream methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Mutable integer holder used as a dictionary value, so a count can be raised through the
    /// reference that TryGetValue returns without writing the entry back.
    /// </summary>
    internal class DictionaryLinkToInt
    {
        internal int Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Increment()
        {
            Value++;
        }
    }

    internal class LineMap : Common.IStreamedObject
    {
        /// <summary>
        /// Probes already retrieved: each entry maps a level to the members fetched on it, and a
        /// level missing from an entry stands for every member of that level.
        /// </summary>
        private List<Dictionary<TLevel, List<TMember>>> map = new List<Dictionary<TLevel, List<TMember>>>();
        /// <summary>
        /// Pending requests, one member per level; AddRequest fills it, and DoRetrieveData or
        /// ClearRequestMap empties it.
        /// </summary>
        private List<Dictionary<TLevel, TMember>> request = new List<Dictionary<TLevel, TMember>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Clear()
        {
            // Only the retrieved map is reset; pending requests stay queued.
            map.Clear();
        }

        /// <summary>
        /// Groups the pending requests into probes, which may already hold entries, as when
        /// DoRetrieveData passes map itself; the request dictionaries are modified in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CombineRequests(List<Dictionary<TLevel, List<TMember>>> probes)
        {
            // Вычисление повторяемости уровней в запросах
            Dictionary<TLevel, DictionaryLinkToInt> p1 = new Dictionary<TLevel, DictionaryLinkToInt>();
            DictionaryLinkToInt Counter;

            // Подсчёт, на каких уровнях среди всех запросов делаются разные запросы: осевые, по признаку измерения или что-то между ними.
            foreach (Dictionary<TLevel, TMember> req in request)
            {
                foreach (TLevel Level in req.Keys)
                {
                    if (!p1.TryGetValue(Level, out Counter))
                    {
                        Counter = new DictionaryLinkToInt();
                        p1.Add(Level, Counter);
                    }
                    Counter.Increment();
                }
            }

            // Сперва объединяем запросы формата "запросили всё поштучно на уровне А",
            // Пример: A.A1, A.A2, A.A3, B1, B2, если на A - все и это дешевле чем запрашивать каждую отдельно.
            List<TLevel> ToRemove = new List<TLevel>();
            // r estimates the cost of fetching chosen levels whole. Example: with 10 requests and
            // level A in 9 of them, 9*1.2=10.8 >= 10, so A is chosen. If A has 5 members, r = 4.17
            // is not above 10 and A is stripped from the requests; if A has 100 members, r = 83.3
            // and the choice is cancelled.
            double r = 1;
            foreach (KeyValuePair<TLevel, DictionaryLinkToInt> k in p1)
            {
                if (k.Value.Value * 1.2 >= request.Count)
                {
                    ToRemove.Add(k.Key);
                    r *= k.Key.CompleteMembersCount / 1.2;
                }
            }
            if (r > request.Count)
            {
                // Заполнять списком всех имён - дороже, чем запрашивать каждый поштучно.
                ToRemove.Clear();
            }

            bool added;
            List<TMember> ts;
            bool ok;
            TLevel to_combine;
            List<TMember> tl;
            TMember tm;
            Dictionary<TLevel, List<TMember>> combined;
            List<TMember> mlst;

            // Levels are removed from the request dictionaries themselves, so the later pass over
            // map in DoRetrieveData sees the reduced requests.
            foreach (Dictionary<TLevel, TMember> req in request)
            {
                // Только для запросов, исключая ToRemove
                foreach (TLevel t in ToRemove)
                {
                    req.Remove(t);
                }
                // Хоть какое-нибудь, но объединение
                added = false;
                foreach (Dictionary<TLevel, List<TMember>> probe in probes)
                {
                    // To combine with request
                    ok = false;
                    // Here ok means the probe cannot take this request; to_combine holds the one
                    // level on which the probe does not already hold exactly this member.
                    to_combine = null;
                    foreach (KeyValuePair<TLevel, TMember> p in req)
                    {
                        if (!probe.TryGetValue(p.Key, out ts))
                        {
                            ok = true;
                            break;
                        }
                        // A level differs when the probe's list lacks the member or holds more
                        // than one member; a second differing level rules the probe out.
                        if ((!ts.Contains(p.Value)) || ts.Count > 1)
                        {
                            if (to_combine != null)
                            {
                                ok = true;
                                break;
                            }
                            to_combine = p.Key;
                        }
                    }
                    // Every request level was found in the probe, so equal counts mean both have
                    // the same set of levels.
                    if (!ok && probe.Count == req.Count)
                    {
                        added = true;
                        // With no differing level the probe already holds this request, so nothing
                        // is added.
                        if (to_combine == null)
                        {
                            break;
                        }
                        probe.TryGetValue(to_combine, out tl);
                        req.TryGetValue(to_combine, out tm);
                        // Widens the probe on its single differing level, e.g. probe {A:[a1],
                        // B:[b1]} with request {A:a2, B:b1} becomes {A:[a1,a2], B:[b1]}.
                        tl.Add(tm);
                        break;
                    }
                }
                // Если объединиться нельзя - добавить запрос как есть
                if (!added)
                {
                    // A new probe starts with one-member lists so later requests can still widen
                    // it.
                    combined = new Dictionary<TLevel, List<TMember>>();
                    foreach (KeyValuePair<TLevel, TMember> p in req)
                    {
                        mlst = new List<TMember>();
                        mlst.Add(p.Value);
                        combined.Add(p.Key, mlst);
                    }
                    probes.Add(combined);
                }
            }

            // Убрать заведомо дорогие доспросы на полные уровни
            foreach (Dictionary<TLevel, List<TMember>> probe in probes)
            {
                List<TLevel> remove_list = null;
                foreach (KeyValuePair<TLevel, List<TMember>> p in probe)
                {
                    // A list that reaches the level's size divided by 1.2 is removed, so the probe
                    // fetches the whole level; e.g. 9 of 10 members: 10 <= 10.8.
                    if (p.Key.CompleteMembersCount <= (p.Value).Count * 1.2)
                    {
                        if (remove_list == null)
                        {
                            remove_list = new List<TLevel>();
                        }
                        remove_list.Add(p.Key);
                    }
                }
                if (remove_list != null)
                {
                    foreach (TLevel l in remove_list)
                    {
                        probe.Remove(l);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the Parent of each member along the row and then the column MetaParent chains,
        /// keeping only the first level met for each hierarchy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddRequest(MetaMember rowMember, MetaMember colMember, TLine line, List<TLevel> fullLevels)
        {
            Dictionary<TLevel, TMember> cur = new Dictionary<TLevel, TMember>();
            List<THierarchy> hierarchies = new List<THierarchy>();

            MetaMember rowPrev = rowMember;
            while (rowPrev != null)
            {
                if (rowPrev.Parent != null)
                {
                    THierarchy hierarchy = rowPrev.Parent.Level.Hierarchy;
                    if (!hierarchies.Contains(hierarchy))
                    {
                        // Levels in fullLevels are left out of the request, meaning all their
                        // members; the hierarchy is still marked, so no deeper level of it is
                        // added later.
                        if (!fullLevels.Contains(rowPrev.Parent.Level))
                        {
                            cur.Add(rowPrev.Parent.Level, rowPrev.Parent);
                        }
                        hierarchies.Add(hierarchy);
                    }
                }
                rowPrev = rowPrev.MetaParent;
            }
            MetaMember colPrev = colMember;
            while (colPrev != null)
            {
                if (colPrev.Parent != null)
                {
                    THierarchy hierarchy = colPrev.Parent.Level.Hierarchy;
                    if (!hierarchies.Contains(hierarchy))
                    {
                        if (!fullLevels.Contains(colPrev.Parent.Level))
                        {
                            cur.Add(colPrev.Parent.Level, colPrev.Parent);
                        }
                        hierarchies.Add(hierarchy);
                    }
                }
                colPrev = colPrev.MetaParent;
            }
            AddRequest(cur, line);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddRequest(Dictionary<TLevel, TMember> cur, TLine line)
        {
            bool ok = FindRequest(cur);
            if (!ok)
            {
                // Перебор всех комбинаций Key/Value: если хоть одна уже запрошена, новый запрос не нужен.
                List<KeyValuePair<TLevel, TMember>> lst = new List<KeyValuePair<TLevel, TMember>>(cur.Count);
                foreach (KeyValuePair<TLevel, TMember> kv in cur)
                {
                    lst.Add(kv);
                }
                // cnt runs over the bit masks 0 to 2^n−1, and bit i selects lst[i], so every
                // subset of cur is tested, from the empty one to cur itself. With two entries, cnt
                // 1, 2 and 3 give {first}, {second} and {both}.
                for (int cnt = 0; cnt < Math.Pow(2, cur.Count); cnt++)
                {
                    Dictionary<TLevel, TMember> comb = new Dictionary<TLevel, TMember>();

                    for (int i = 0; i < cur.Count; i++)
                    {
                        int x = Convert.ToInt32(Math.Pow(2, i));
                        if ((x & cnt) > 0)
                        {
                            comb.Add(lst[i].Key, lst[i].Value);
                        }
                    }
                    if (FindRequest(comb))
                    {
                        return;
                    }
                }
                // ok is still false at this point, so reaching here always queues cur.
                if (!ok)
                {
                    request.Add(cur);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FindRequest(Dictionary<TLevel, TMember> cur)
        {
            bool found = false;
            foreach (Dictionary<TLevel, List<TMember>> req in map)
            {
                bool failed = false;
                int m = 0;
                // последовательный поиск соответствия сразу по всем уровням. Хэширования уже нет.
                if (req.Count > 0)
                {
                    foreach (KeyValuePair<TLevel, TMember> c in cur)
                    {
                        List<TMember> ar;
                        if (req.TryGetValue(c.Key, out ar))
                        {
                            m++;
                            if (!ar.Contains(c.Value))
                            {
                                failed = true;
                                break;
                            }
                        }
                    }
                }
                // An entry matches when each of its levels appears in cur with a member from its
                // list. Extra levels in cur are ignored, since the entry covers all members of
                // those levels. An empty entry leaves m at 0 and so matches any cur.
                if ((failed == false) && (req.Count == m))
                {
                    return true;
                }
            }

            if (!found)
            {
                KeyValuePair<TLevel, TMember>[] arr = cur.ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].Value.Parent != null)
                    {
                        Dictionary<TLevel, TMember> cur2 = new Dictionary<TLevel, TMember>(arr.Length);
                        for (int j = 0; j < arr.Length; j++)
                        {
                            if (i != j)
                            {
                                cur2.Add(arr[j].Key, arr[j].Value);
                            }
                            else
                            {
                                // The replacement is keyed by the parent's own level, which can
                                // differ from the child's level.
                                cur2.Add(arr[j].Value.Parent.Level, arr[j].Value.Parent);
                            }
                        }
                        if (FindRequest(cur2))
                        {
                            return true;
                        }
                    }
                }
            }

            return found;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ClearRequestMap()
        {
            // Drops the pending requests without retrieving them; map is untouched.
            request.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DoRetrieveData(TLine line)
        {
            List<Dictionary<TLevel, List<TMember>>> probes = new List<Dictionary<TLevel, List<TMember>>>();
            // Probes come only from the queued requests and are merged before sending.
            // CombineRequests(map) must run before request.Clear because it reads the queue, which
            // by then has lost the levels stripped for full retrieval.
            CombineRequests(probes);
            MergeRequests(probes);
            // Probes go to the engine only when it reports that the line's measure is calculated
            // by the server; map is updated either way.
            if (line.FMetaLine.Grid.Engine.CalculatedByServer(line.Measure))
            {
                foreach (Dictionary<TLevel, List<TMember>> p in probes)
                {
                    line.FMetaLine.FGrid.Engine.RetrieveLine2(p, line);
                }
            }
            CombineRequests(map);
            request.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeRequests(List<Dictionary<TLevel, List<TMember>>> src)
        {
            // Starting one above the count forces a first pass. Each pass removes at most one
            // probe, and the loop ends after the first pass that removes none.
            int oldCount = src.Count + 1;
            while (oldCount > src.Count)
            {
                oldCount = src.Count;
                Dictionary<TLevel, List<TMember>>[] arr = src.ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    bool changed = false;
                    for (int j = i + 1; j < arr.Length; j++)
                    {
                        if (DoMergeRequests(i, j, arr))
                        {
                            src.Clear();
                            // Rebuilds src without index j; the merged members already sit in
                            // arr[i], whose list objects are shared with src.
                            src.AddRange(arr.Where((item, k) => (k != j)));
                            changed = true;
                            break;
                        }
                    }
                    if (changed)
                    {
                        break;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DoMergeRequests(int i, int j, Dictionary<TLevel, List<TMember>>[] arr)
        {
            if (arr[i].Count != arr[j].Count)
            {
                return false;
            }
            TLevel diff = null;
            foreach (KeyValuePair<TLevel, List<TMember>> pair in arr[i])
            {
                List<TMember> members;
                if (!arr[j].TryGetValue(pair.Key, out members))
                {
                    return false;
                }
                // SequenceEqual compares order too, so [a1,a2] and [a2,a1] count as a differing
                // level.
                if (!members.SequenceEqual(pair.Value))
                {
                    if (diff != null)
                    {
                        return false;
                    }
                    diff = pair.Key;
                }
            }
            if (diff == null)
            {
                // Identical probes: returning true lets the caller drop arr[j] as a duplicate.
                return true;
            }
            List<TMember> lm1, lm2;
            arr[i].TryGetValue(diff, out lm1);
            arr[j].TryGetValue(diff, out lm2);
            foreach (TMember m in lm2)
            {
                if (!lm1.Contains(m))
                {
                    lm1.Add(m);
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Common.IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // Layout: the two opening tags, the entry count, then for each entry its level count
            // and, for each level, the level's unique name, member count and member unique names,
            // closed by the EOT tag.
            TStreamUtils.WriteTag(writer, Tags.tgLineMap);
            TStreamUtils.WriteTag(writer, Tags.tgLineMap_Map);
            TStreamUtils.WriteInt32(writer, map.Count);
            foreach (Dictionary<TLevel, List<TMember>> items in map)
            {
                TStreamUtils.WriteInt32(writer, items.Count);
                foreach (KeyValuePair<TLevel, List<TMember>> pair in items)
                {
                    TStreamUtils.WriteString(writer, pair.Key.UniqueName);
                    TStreamUtils.WriteInt32(writer, pair.Value.Count);
                    foreach (TMember m in pair.Value)
                        TStreamUtils.WriteString(writer, m.UniqueName);
                }
            }
            TStreamUtils.WriteTag(writer, Tags.tgLineMap_EOT);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Common.IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            // options must be the grid, which resolves the stored unique names back to levels and
            // members.
            TCustomOLAPGrid grid = (TCustomOLAPGrid)options;
            map.Clear();
            TStreamUtils.CheckTag(reader, Tags.tgLineMap);
            bool eot = false;
            while (!eot)
            {
                // Tags other than the map and EOT tags are passed to SkipValue and ignored.
                Tags t = TStreamUtils.ReadTag(reader);
                switch (t)
                {
                    case Tags.tgLineMap_Map:
                        int cnt1 = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < cnt1; i++)
                        {
                            int cnt2 = TStreamUtils.ReadInt32(reader);
                            Dictionary<TLevel, List<TMember>> datas = new Dictionary<TLevel, List<TMember>>(cnt2);
                            for (int j = 0; j < cnt2; j++)
                            {
                                TLevel l = grid.Dimensions.FindLevel(TStreamUtils.ReadString(reader));
                                int members_cnt = TStreamUtils.ReadInt32(reader);
                                List<TMember> members = new List<TMember>(members_cnt);
                                for (int k = 0; k < members_cnt; k++)
                                {
                                    // Member names are read even when the level was not found,
                                    // which keeps the reader at the start of the next level; names
                                    // that do not resolve are dropped.
                                    string uniqueName = TStreamUtils.ReadString(reader);
                                    if (l != null)
                                    {
                                        TMember member = l.FindMember(uniqueName);
                                        if (member != null)
                                        {
                                            members.Add(member);
                                        }
                                    }
                                }
                                // An unresolved level is left out of the entry, and the entry is
                                // added to map even if it ends up with no levels.
                                if (l != null)
                                {
                                    datas.Add(l, members);
                                }
                            }
                            map.Add(datas);
                        }
                        break;
                    case Tags.tgLineMap_EOT:
                        eot = true;
                        break;
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
    }
}
