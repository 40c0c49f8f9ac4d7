/*
 * Shared helpers for a reader of network data. They find or append universes by ID on the UI
 * thread, reverse the byte order of numbers, format numbers to a fixed count of decimals, sort an
 * observable collection in place, compare strings by their leading digits, and rebuild the
 * filtered collections held by other static classes. uiContext is captured when the class is first
 * initialized, so the class must first be touched on a thread that has a synchronization context
 * for CheckForUniverse to reach it. Filter replaces the Filtered collections with new instances
 * rather than editing the existing ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;

namespace RTTrP_Reader
{
    /// <summary>
    /// TCP and UDP carry their standard IP protocol numbers, 6 and 17, and Unknown uses -1, which
    /// lies outside that range.
    /// </summary>
    public enum Protocol
    {
        TCP = 6,
        UDP = 17,
        Unknown = -1
    }
    public static class Functions {

        public static SynchronizationContext uiContext = SynchronizationContext.Current;

        /// <summary>
        /// Check if a collection containes a universe.
        /// If it does, return its index. If it doesn't, add it to the collection, and then return its index (basically 
        /// appends to the end of a collection).
        /// </summary>
        public static int CheckForUniverse(ObservableCollection<Universe> universes, Universe tempUniverse)
        {
            // index stays -1 unless an entry has the same ID, and the first such entry wins.
            int index = -1;
            for (int i = 0; i < universes.Count; i++)
            {
                if (universes[i].ID == tempUniverse.ID)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
            {
                // Send blocks until the Add has run on the context's thread, so the Count read
                // below already includes the new item; with three universes, the new one gets
                // index 3.
                uiContext.Send(x =>
                {
                    universes.Add(new Universe());
                }, null);
                index = universes.Count - 1;
                // Only the ID is copied; the stored item is a fresh Universe, not tempUniverse
                // itself.
                universes[index].ID = tempUniverse.ID;
            }
            return index;
        }
        /// <summary>
        /// Each overload reverses the value's raw bytes, so 0x01020304 becomes 0x04030201; applying
        /// it twice gives the original value.
        /// </summary>
        public static uint ReverseEndian(uint value)
        {
            var bytes = BitConverter.GetBytes(value);

            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
        public static ushort ReverseEndian(ushort value)
        {
            var bytes = BitConverter.GetBytes(value);

            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }
        public static double ReverseEndian(double value)
        {
            var bytes = BitConverter.GetBytes(value);

            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }
        public static float ReverseEndian(float value)
        {
            var bytes = BitConverter.GetBytes(value);

            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// Shared by both Round overloads, so changing it changes all formatting; with 6, the value
        /// 1.23456789 gives "1.234568".
        /// </summary>
        public static int digits = 6;
        public static string Round(double value)
        {
            return Math.Round(value, digits).ToString("F" + digits.ToString());
        }
        public static string Round(float value)
        {
            // The float is widened to double before rounding, so the output is based on the double
            // nearest the float's value.
            return Math.Round(value, digits).ToString("F" + digits.ToString());
        }

        /// <summary>
        /// Items are moved to their sorted positions one at a time, so observers see Move
        /// notifications rather than a reset. For [3,1,2], i=0 moves 1 to the front to give
        /// [1,3,2], then i=1 moves 2 to give [1,2,3]; searching from i skips equal items that are
        /// already placed.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection) where T : IComparable
        {
            List<T> sorted = collection.OrderBy(x => x).ToList();
            for (int i = 0; i < sorted.Count(); i++)
                collection.Move(Array.IndexOf(collection.ToArray(), sorted[i], i), i);
        }

        /// <summary>
        /// Strings are ordered by their leading digit runs, and a string with no leading digits
        /// counts as 0; "9b" sorts before "10a", and only equal numbers, as in "2x" and "2a", fall
        /// back to plain string comparison.
        /// </summary>
        public static int AlphanumericCompare(string a, string b)
        {
            string num1 = new string(a.TakeWhile(c => char.IsDigit(c)).ToArray());
            string num2 = new string(b.TakeWhile(c => char.IsDigit(c)).ToArray());

            int parsedInt1 = string.IsNullOrEmpty(num1) ? 0 : int.Parse(num1);
            int parsedInt2 = string.IsNullOrEmpty(num2) ? 0 : int.Parse(num2);

            if (parsedInt1 == parsedInt2)
            {
                return a.CompareTo(b);
            }
            return parsedInt1.CompareTo(parsedInt2);
        }

        /// <summary>
        /// Handles static filtering.
        /// </summary>
        /// <param name="type">1=RTTrPM 2=RTTrPL 3=RTTrPL 4=ArtNet 5=sACN.</param>
        public static void Filter(string filter, int type)
        {
            // Matches the range form only, digits on both sides of a single dash, such as "5-2",
            // which is swapped below to 2..5.
            if (Regex.IsMatch(filter, @"^[0-9]+-[0-9]+$"))
            {
                long start = long.Parse(filter.Substring(0, filter.IndexOf('-')));
                long end = long.Parse(filter.Substring(filter.IndexOf('-')+1));
                if(start > end)
                {
                    long temp = start;
                    start = end;
                    end = temp;
                }
                // If either bound is above 63999, the method returns and leaves every filtered
                // collection as it was.
                if(start > 63999 || end > 63999)
                {
                    return;
                }

                switch (type)
                {
                    case 1:
                        RTTrPM.FilteredTrackables = new ObservableCollection<Trackable>(); 
                        // Each number in the range triggers a full scan, so results follow range
                        // order and work grows with range size times collection size.
                        for (long i = start; i <= end; i++)
                        {
                            // Names are compared as text with the number, so a trackable named
                            // "07" does not match 7.
                            foreach (Trackable trackable in RTTrPM.Trackables)
                                if (trackable.TrackableName == i.ToString())
                                    RTTrPM.FilteredTrackables.Add(trackable); 
                        }
                        break;
                    case 2:
                        RTTrPL.FilteredUniverseModules = new ObservableCollection<UniverseModule>();
                        for (long i = start; i <= end; i++)
                        {
                            foreach (UniverseModule module in RTTrPL.UniverseModules)
                                if (module.ID == i)
                                    RTTrPL.FilteredUniverseModules.Add(module);
                        }
                        break;

                    case 3:
                        RTTrPL.FilteredRTTrPLUniverses = new ObservableCollection<Universe>();
                        for (long i = start; i <= end; i++)
                        {
                            foreach (Universe universe in RTTrPL.RTTrPLUniverses)
                                if (universe.ID == i)
                                    RTTrPL.FilteredRTTrPLUniverses.Add(universe);
                        }
                        break;

                    case 4:
                        ArtNet.FilteredArtNetUniverses = new ObservableCollection<Universe>();
                        for (long i = start; i <= end; i++)
                        {
                            foreach (Universe universe in ArtNet.ArtNetUniverses)
                                if (universe.ID == i)
                                    ArtNet.FilteredArtNetUniverses.Add(universe);
                        }
                        break;

                    case 5:
                        SACN.FilteredsACNUniverses = new ObservableCollection<Universe>();
                        for (long i = start; i <= end; i++)
                        {
                            foreach (Universe universe in SACN.sACNUniverses)
                                if (universe.ID == i)
                                        SACN.FilteredsACNUniverses.Add(universe);
                        }
                        break;

                    // Any other type leaves everything unchanged.
                    default:
                        break;
                }
                return;
            }

            // Any text that is not a range is a substring filter. Trackable names match without
            // regard to case, and the other kinds match the decimal ID text, so "1" keeps IDs 1,
            // 10 and 21.
            switch (type)
            {
                case 1:
                    RTTrPM.FilteredTrackables = new ObservableCollection<Trackable>(RTTrPM.Trackables.Where(item => item.TrackableName.ToLower().Contains(filter.ToLower())));
                    break;

                case 2:
                    RTTrPL.FilteredUniverseModules = new ObservableCollection<UniverseModule>(RTTrPL.UniverseModules.Where(item => item.ID.ToString().Contains(filter)));
                    break;

                case 3:
                    RTTrPL.FilteredRTTrPLUniverses = new ObservableCollection<Universe>(RTTrPL.RTTrPLUniverses.Where(item => item.ID.ToString().Contains(filter)));
                    break;

                case 4:
                    ArtNet.FilteredArtNetUniverses = new ObservableCollection<Universe>(ArtNet.ArtNetUniverses.Where(item => item.ID.ToString().Contains(filter)));
                    break;

                case 5:
                    SACN.FilteredsACNUniverses = new ObservableCollection<Universe>(SACN.sACNUniverses.Where(item => item.ID.ToString().Contains(filter)));
                    break;

                default:
                    break;
            }
        }
    }
}
