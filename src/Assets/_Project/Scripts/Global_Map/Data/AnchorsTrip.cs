/*
 * Stores the travel graph between anchors as a list of directed models, each with a travel time,
 * and answers routing questions over it. GetNextTrips builds the neighbour list that every query
 * uses. GetTrace runs a depth-first search over those neighbours, and the two GetTime overloads
 * turn the resulting trace into per-leg times or their total. The serialized list is the only
 * state, and Clear empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(fileName = nameof(AnchorsTrip), menuName = "Islands/" + nameof(AnchorsTrip), order = 0)]
    public class AnchorsTrip : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField]
        private List<AnchorsTripModel> _anchors;
        
        /// <summary>
        /// Depth-first search that returns the first route it finds, which is not necessarily the
        /// shortest. The route runs from from to to inclusive, or is null when to cannot be
        /// reached. beHere is the visited list shared by every recursive call, so anchors explored
        /// in a dead branch are not tried again. The outermost call is recognised by beHere[0] ==
        /// from, and only it prepends from. Example with edges 1→2 and 2→3: GetTrace(1,3) recurses
        /// into 2, which returns [3], then 2 and 1 are prepended to give [1,2,3].
        /// </summary>
        public List<int> GetTrace(int from, int to, List<int> beHere = null)
        {
            List<int> availableAnchors = GetNextAnchors(from);

            if(beHere == null)
            {
                beHere = new List<int>();
            }
            beHere.Add(from);

            if (availableAnchors.Contains(to))
            {
                List<int> list0 = new List<int>() {to};
                // Inner calls return the route without their own start, because the caller
                // prepends it.
                if(beHere[0] == from)
                {
                   list0.Insert(0, from);
                }
                return list0;
            }
            else
            {
                // Neighbours are tried in GetNextTrips order, with the reversed edge first, and
                // the first successful branch wins.
                foreach (int nextAnchor in availableAnchors)
                {
                    if (!beHere.Contains(nextAnchor))
                    {
                        List<int> list1 = GetTrace(nextAnchor, to, beHere);
                        if (list1 != null)
                        {
                            list1.Insert(0, nextAnchor);
                            if(beHere[0] == from)
                            {
                                list1.Insert(0, from);
                            }
                            return list1;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Total travel time along the route GetTrace picks; edges 1→2 with time 5 and 2→3 with
        /// time 7 give 12 for GetTime(1,3). It expects connected anchors, since the trace is handed
        /// straight to the per-leg overload.
        /// </summary>
        public int GetTime(int from, int to)
        {
            List<int> trace = GetTrace(from, to);
            return GetTime(trace).Sum();
        }

        /// <summary>
        /// Returns one time per consecutive pair, so Count - 1 entries. Each leg's time comes from
        /// the first matching trip out of trace[i], and a reversed edge carries its forward edge's
        /// time.
        /// </summary>
        public List<int> GetTime(List<int> trace)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < trace.Count - 1; i++)
            {
                int time = GetNextTrips(trace[i]).Find(t => t.To == trace[i + 1]).Time;
                result.Add(time);
            }

            return result;
        }

        /// <summary>
        /// Target anchors of all trips leaving anchor, in GetNextTrips order, with duplicates kept.
        /// </summary>
        public List<int> GetNextAnchors(int anchor)
        {
            List<int> result = new List<int>();
            List<AnchorsTripModel> nextTrips = GetNextTrips(anchor);
            foreach (AnchorsTripModel nextTrip in nextTrips)
            {
                result.Add(nextTrip.To);
            }

            return result;
        }
        
        /// <summary>
        /// Union of the neighbours of every anchor in the list, in first-seen order and without
        /// duplicates.
        /// </summary>
        public List<int> GetNextAnchors(List<int> anchors)
        {
            List<int> result = new List<int>();
            foreach (int id in anchors)
            {
                List<int> nextAnchors = GetNextAnchors(id);
                foreach (int nextAnchor in nextAnchors)
                {
                    if (!result.Contains(nextAnchor))
                    {
                        result.Add(nextAnchor);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the outgoing trips of anchor. Only the first stored model whose To equals anchor
        /// is added, flipped into a trip back to its Anchor with the same Time. All models starting
        /// at anchor follow in list order.
        /// </summary>
        private List<AnchorsTripModel> GetNextTrips(int anchor)
        {
            List<AnchorsTripModel> result = new List<AnchorsTripModel>();
            AnchorsTripModel reverseTrip = _anchors.Find(a => a.To == anchor);
            if (reverseTrip != null)
            {
                result.Add(new AnchorsTripModel()
                {
                    Anchor = reverseTrip.To,
                    To = reverseTrip.Anchor,
                    Time = reverseTrip.Time 
                });
            }
            result.AddRange(_anchors.FindAll(a => a.Anchor == anchor));
            
            return result;
        }

        /// <summary>
        /// Debug routine that logs neighbours, traces and times for anchors 1 up to the To of the
        /// last stored model. It pairs i with max - i + 1 and skips the middle anchor when max is
        /// odd, so with max = 4 it checks 1→4, 2→3, 3→2 and 4→1.
        /// </summary>
        public void Test()
        {
            var max = _anchors.Last().To;
            Debug.LogFormat("Testing AnchorsTrip class. Get MAX = {0}\n", max);

            for (int i = 1; i <= max; i++)
            {
                List<int> list = GetNextAnchors(i);
                string str = string.Empty;
                foreach (int item in list)
                {
                    str += " " + item;
                }
                Debug.LogFormat("\t\tFrom {0}\tto:{1}\n", i, str);
            }

            for (int i = 1; i <= max; i++)
            {
                int j = max - i + 1;
                if (i != j)
                {
                    List<int> list = GetTrace(i, j);
                    string str = string.Empty;
                    foreach (int item in list)
                    {
                        str += "." + item;
                    }
                    Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttrace:{2}\n", i, j, str);
                }
            }
            
            for (int i = 1; i <= max; i++)
            {
                int j = max - i + 1;
                if (i != j)
                {
                    Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttime:{2}\n", i, j, GetTime(i,j));
                }
            }
        }

        public override void Clear()
        {
            _anchors.Clear();
        }
    }
}
