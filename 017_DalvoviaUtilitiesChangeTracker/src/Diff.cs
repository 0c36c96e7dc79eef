namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// Compares two sequences of entries by their hash indexes and marks as modified every entry
    /// that is not part of a longest common subsequence: in the first sequence the removed entries,
    /// in the second the inserted ones. The search is the O(ND) difference algorithm, split at the
    /// middle snake so that it needs linear memory.
    /// </summary>
    class Diff
    {
        public void DiffText(DiffData diffData1, DiffData diffData2)
        {
            int count1 = diffData1.Count;
            int count2 = diffData2.Count;

            int[] codes1 = new int[count1];
            int[] codes2 = new int[count2];
            bool[] modified1 = new bool[count1];
            bool[] modified2 = new bool[count2];
            for (int i = 0; i < count1; i++)
                codes1[i] = diffData1[i].hashIndex;
            for (int i = 0; i < count2; i++)
                codes2[i] = diffData2[i].hashIndex;

            // Diagonal numbers, taken from either end, stay within 2 * (count1 + count2) + 1 of zero.
            int size = 2 * (count1 + count2) + 2;
            int[] forward = new int[2 * size + 1];
            int[] backward = new int[2 * size + 1];

            Compare(codes1, 0, count1, modified1, codes2, 0, count2, modified2, forward, backward);

            for (int i = 0; i < count1; i++)
                if (modified1[i])
                    diffData1[i].modified = true;
            for (int i = 0; i < count2; i++)
                if (modified2[i])
                    diffData2[i].modified = true;
        }

        /// <summary>
        /// Marks the differences between codes1[lower1..upper1) and codes2[lower2..upper2).
        /// </summary>
        private static void Compare(int[] codes1, int lower1, int upper1, bool[] modified1,
            int[] codes2, int lower2, int upper2, bool[] modified2, int[] forward, int[] backward)
        {
            // Equal entries at the start and at the end are never changes.
            while (lower1 < upper1 && lower2 < upper2 && codes1[lower1] == codes2[lower2])
            {
                lower1++;
                lower2++;
            }
            while (lower1 < upper1 && lower2 < upper2 && codes1[upper1 - 1] == codes2[upper2 - 1])
            {
                upper1--;
                upper2--;
            }

            if (lower1 == upper1)
            {
                for (int i = lower2; i < upper2; i++)
                    modified2[i] = true;
                return;
            }
            if (lower2 == upper2)
            {
                for (int i = lower1; i < upper1; i++)
                    modified1[i] = true;
                return;
            }

            int split1, split2;
            FindMiddle(codes1, lower1, upper1, codes2, lower2, upper2, forward, backward, out split1, out split2);

            Compare(codes1, lower1, split1, modified1, codes2, lower2, split2, modified2, forward, backward);
            Compare(codes1, split1, upper1, modified1, codes2, split2, upper2, modified2, forward, backward);
        }

        /// <summary>
        /// Finds a point (split1, split2) that lies on a shortest edit path, searching from both
        /// ends at once until the two searches meet. Diagonal k holds the points with x - y = k,
        /// counted from (lower1, lower2); forward[k] is the furthest x reached from the start and
        /// backward[k] the smallest x reached from the end.
        /// </summary>
        private static void FindMiddle(int[] codes1, int lower1, int upper1, int[] codes2, int lower2, int upper2,
            int[] forward, int[] backward, out int split1, out int split2)
        {
            int n = upper1 - lower1;
            int m = upper2 - lower2;
            int delta = n - m;
            bool oddDelta = (delta & 1) != 0;
            int offset = (forward.Length - 1) / 2;
            int maxD = (n + m + 1) / 2;

            forward[offset + 1] = 0;
            backward[offset + delta - 1] = n;

            for (int d = 0; d <= maxD; d++)
            {
                for (int k = -d; k <= d; k += 2)
                {
                    int x;
                    if (k == -d || (k != d && forward[offset + k - 1] < forward[offset + k + 1]))
                        x = forward[offset + k + 1];
                    else
                        x = forward[offset + k - 1] + 1;
                    int y = x - k;
                    while (x < n && y < m && codes1[lower1 + x] == codes2[lower2 + y])
                    {
                        x++;
                        y++;
                    }
                    forward[offset + k] = x;

                    if (oddDelta && k >= delta - (d - 1) && k <= delta + (d - 1) && backward[offset + k] <= x)
                    {
                        split1 = lower1 + x;
                        split2 = lower2 + y;
                        return;
                    }
                }

                for (int k = delta - d; k <= delta + d; k += 2)
                {
                    int x;
                    if (k == delta + d || (k != delta - d && backward[offset + k - 1] < backward[offset + k + 1]))
                        x = backward[offset + k - 1];
                    else
                        x = backward[offset + k + 1] - 1;
                    int y = x - k;
                    while (x > 0 && y > 0 && codes1[lower1 + x - 1] == codes2[lower2 + y - 1])
                    {
                        x--;
                        y--;
                    }
                    backward[offset + k] = x;

                    if (!oddDelta && k >= -d && k <= d && forward[offset + k] >= x)
                    {
                        split1 = lower1 + x;
                        split2 = lower2 + y;
                        return;
                    }
                }
            }

            // Not reached: the two searches always meet within (n + m + 1) / 2 steps.
            split1 = lower1 + n;
            split2 = lower2 + m;
        }
    }
}
