/*
 * Finds which elements of an SPContainer overlap a point or rectangle, using sweep and prune on
 * both axes. For each axis, the edges of every element's recSP split that axis into intervals, and
 * each interval lists the elements spanning it. A query collects the elements of the intervals it
 * overlaps on X and on Y, then keeps only those found on both axes. The two scan lists are cached
 * on the container, cleared by Add and Reset, and rebuilt on the next search. Because the cache
 * keeps the recSP values from when it was built, Reset is needed after any recSP changes.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace SPObjects
{
    public static class classSweepAndPrune_Engine
    {
        #region Add, Reset
        public static void Add(ref classSweepAndPrune_Element cEle, ref SPContainer SPContainer)
        {
            SPContainer.lstElements.Add(cEle);
            Reset(ref SPContainer);
        }

        // the scan lists are rebuilt by the next search
        public static void Reset(ref SPContainer SPContainer)
        {
            SPContainer.lstHScan = null;
            SPContainer.lstVScan = null;
        }
        #endregion

        #region Search
        public static List<classSweepAndPrune_Element> Search(Point pt, ref SPContainer SPContainer)
        {
            // A 1×1 rectangle turns the point into the half-open range [X, X+1), which matches
            // every interval that contains X.
            return Search(new Rectangle(pt, new Size(1, 1)), ref SPContainer);
        }

        public static List<classSweepAndPrune_Element> Search(Point ptTL, Point ptBR, ref SPContainer SPContainer)
        {
            // ptBR is an exclusive corner. (10,10)–(20,20) covers 10 × 10 pixels, so an element
            // starting at x = 20 is not found.
            return Search(Rectangle.FromLTRB(ptTL.X, ptTL.Y, ptBR.X, ptBR.Y), ref SPContainer);
        }

        public static List<classSweepAndPrune_Element> Search(Rectangle rec, ref SPContainer SPContainer)
        {
            if (SPContainer.lstHScan == null || SPContainer.lstVScan == null)
            {
                SPContainer.lstHScan = Scan_Build(SPContainer.lstElements, true);
                SPContainer.lstVScan = Scan_Build(SPContainer.lstElements, false);
            }
            HashSet<classSweepAndPrune_Element> hsH = Scan_Find(SPContainer.lstHScan, rec.Left, rec.Right);
            HashSet<classSweepAndPrune_Element> hsV = Scan_Find(SPContainer.lstVScan, rec.Top, rec.Bottom);
            // An element is kept only if it overlaps the query on both axes. Elements that only
            // touch an edge do not overlap under the half-open ranges.
            hsH.IntersectWith(hsV);
            return hsH.ToList();
        }
        #endregion

        #region Scan_Build
        // cuts the axis at every edge of every recSP into intervals [intStart, intEnd),
        // each holding the elements that span it
        private static List<classSweepAndPrune_ElementFind> Scan_Build(List<classSweepAndPrune_Element> lstElements, bool bolHorizontal)
        {
            // Sorting by start edge lets the single pointer intNext hand each element to the first
            // interval it begins in.
            List<classSweepAndPrune_Element> lstSorted = lstElements.OrderBy(cEle => Edge_Start(cEle, bolHorizontal)).ToList();
            List<int> lstEdges = new List<int>();
            foreach (classSweepAndPrune_Element cEle in lstSorted)
            {
                lstEdges.Add(Edge_Start(cEle, bolHorizontal));
                lstEdges.Add(Edge_End(cEle, bolHorizontal));
            }
            // For A = [0,10) and B = [5,20), the edges are 0, 5, 10, 20. These give the intervals
            // [0,5) {A}, [5,10) {A,B} and [10,20) {B}.
            lstEdges = lstEdges.Distinct().OrderBy(intEdge => intEdge).ToList();

            List<classSweepAndPrune_ElementFind> lstScan = new List<classSweepAndPrune_ElementFind>();
            classSweepAndPrune_ElementFind cFind = new classSweepAndPrune_ElementFind();
            int intNext = 0;
            // With no elements there are no edges, and one edge alone makes no interval, so the
            // scan is empty and every search finds nothing.
            for (int i = 0; i < lstEdges.Count - 1; i++)
            {
                // Each interval starts from the previous interval's Copy. It then gains the
                // elements that start at or before intStart and loses those that end at or before
                // it.
                cFind = cFind.Copy();
                cFind.intStart = lstEdges[i];
                cFind.intEnd = lstEdges[i + 1];
                while (intNext < lstSorted.Count && Edge_Start(lstSorted[intNext], bolHorizontal) <= cFind.intStart)
                    cFind.lstElements.Add(lstSorted[intNext++]);
                // This removal also means a zero-width element, whose start equals its end, never
                // stays in any interval.
                cFind.lstElements.RemoveAll(cEle => Edge_End(cEle, bolHorizontal) <= cFind.intStart);
                lstScan.Add(cFind);
            }
            return lstScan;
        }

        private static int Edge_Start(classSweepAndPrune_Element cEle, bool bolHorizontal)
        {
            return bolHorizontal ? cEle.recSP.Left : cEle.recSP.Top;
        }

        private static int Edge_End(classSweepAndPrune_Element cEle, bool bolHorizontal)
        {
            return bolHorizontal ? cEle.recSP.Right : cEle.recSP.Bottom;
        }
        #endregion

        #region Scan_Find
        // the elements of all intervals that overlap [intStart, intEnd)
        private static HashSet<classSweepAndPrune_Element> Scan_Find(List<classSweepAndPrune_ElementFind> lstScan, int intStart, int intEnd)
        {
            // binary search for the first interval that ends after intStart
            int intLow = 0, intHigh = lstScan.Count;
            // Intervals are sorted and contiguous, so the ends ascend. intLow lands on the first
            // interval with intEnd > intStart, or on Count if there is none. For query [7,8) on
            // the example scan, it lands on [5,10).
            while (intLow < intHigh)
            {
                int intMid = (intLow + intHigh) / 2;
                if (lstScan[intMid].intEnd <= intStart)
                    intLow = intMid + 1;
                else
                    intHigh = intMid;
            }

            HashSet<classSweepAndPrune_Element> hsFound = new HashSet<classSweepAndPrune_Element>();
            // The scan stops at the first interval starting at or after intEnd. Continuing [7,8),
            // [5,10) is taken and [10,20) stops the loop, giving {A, B}.
            for (int i = intLow; i < lstScan.Count && lstScan[i].intStart < intEnd; i++)
                hsFound.UnionWith(lstScan[i].lstElements);
            return hsFound;
        }
        #endregion
    }
}
