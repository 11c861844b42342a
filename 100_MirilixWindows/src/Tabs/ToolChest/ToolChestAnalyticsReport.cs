/*
 * Collects tool-chest usage statistics and hands them to an analytics sink once the application
 * has finished initializing. There are two overloads: one reads the view-model tool sets and
 * reports under the ToolChest2 category, the other reads the forms views and reports under
 * ToolChest. Both push the work onto the invoker and skip the Recents set. They add the same keys:
 * set counts, item counts per visibility bucket, size thresholds, and load and file-open times.
 * The accumulator is finalized in a finally block, so values gathered before an exception are
 * still reported.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Util;
using Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds no state; each call builds and finalizes its own accumulator.
    /// </summary>
    internal static class ToolChestAnalyticsReport
    {
        /// <summary>
        /// Does nothing after initialization when the core object is missing or its invoker cannot
        /// invoke, so no report is produced in that case.
        /// </summary>
        public static async Task BuildAnalyticsReport(IAnalytics analytics, DockTabToolChestViewModel dockTabToolChestViewModel)
        {
            // waiting for RevuApplication to be initialized to use Redline reference
            await RevuApplication.Initialized;

            var invoker = Redline.Core?.GetInvoker();
            if (invoker != null && invoker.CanInvoke)
            {          
                invoker.BeginInvoke(() => // runs on main thread due to invoker
                {
                    // Created outside the try block so the finally can always finalize it, even
                    // when reading the tool sets throws partway through.
                    var accumulator = new AnalyticsEventAccumulator(AnalyticsCategory.ToolChest2);
                    try
                    {
                        // Every count excludes Recents. Collapsed is counted only among shown
                        // sets, so a set is never both hidden and collapsed; the network count
                        // ignores visibility.
                        int totalToolSets = dockTabToolChestViewModel.ToolSets.Count(ts => !ts.IsRecents);
                        int hiddenToolSets = dockTabToolChestViewModel.ToolSets.Count(ts => !ts.IsRecents && !ts.ShowToolSet);
                        int collapsedToolSets = dockTabToolChestViewModel.ToolSets.Count(ts => !ts.IsRecents && ts.ShowToolSet && !ts.IsExpanded);
                        int networkToolSets = dockTabToolChestViewModel.ToolSets.Count(ts => !ts.IsRecents && AToolSetFileSource.IsNetworkToolset(ts.FullPath));

                        // Cumulative thresholds: a set with 600 items raises plus100 and plus500
                        // but not plus1000.
                        int plus100 = 0;
                        int plus500 = 0;
                        int plus1000 = 0;
                        int totalItemCount = 0;
                        int maxItemCount = 0;
                        int collapsedToolSetItems = 0;
                        int hiddenToolSetItems = 0;
                        double totalLoadTime = 0;
                        double maxLoadTime = 0;
                        double maxFileOpenTime = 0;

                        foreach (var toolSet in dockTabToolChestViewModel.ToolSets)
                        {
                            if (!toolSet.IsRecents)
                            {
                                // A set whose item list is null counts as zero items and still
                                // counts toward the set total and the averages.
                                int count = toolSet.ToolSetItems?.Count ?? 0;
                                if (count >= 100)
                                    plus100++;
                                if (count >= 500)
                                    plus500++;
                                if (count >= 1000)
                                    plus1000++;

                                totalItemCount += count;
                                maxItemCount = Math.Max(count, maxItemCount);

                                // Item buckets follow the same rule as the set counts: hidden
                                // takes precedence, and collapsed items are counted only for shown
                                // sets.
                                if (!toolSet.ShowToolSet)
                                {
                                    hiddenToolSetItems += count;
                                }
                                else if (!toolSet.IsExpanded)
                                {
                                    collapsedToolSetItems += count;
                                }

                                // Load times are summed for the average and tracked for the
                                // maximum; file-open time only contributes a maximum.
                                double loadTime = toolSet.LoadTime.TotalSeconds;
                                totalLoadTime += loadTime;
                                maxLoadTime = Math.Max(loadTime, maxLoadTime);

                                double openTime = toolSet.FileOpenTime.TotalSeconds;
                                maxFileOpenTime = Math.Max(openTime, maxFileOpenTime);
                            }
                        }

                        accumulator.Add("Toolsets_Count", totalToolSets);
                        accumulator.Add("Toolsets_Collapsed", collapsedToolSets);
                        accumulator.Add("Toolsets_Hidden", hiddenToolSets);
                        accumulator.Add("Toolsets_Network", networkToolSets);
                        accumulator.Add("ToolsetItems_Count", totalItemCount);
                        accumulator.Add("ToolsetItems_Collapsed", collapsedToolSetItems);
                        accumulator.Add("ToolsetItems_Hidden", hiddenToolSetItems);
                        accumulator.Add("ToolsetItems_MaxCount", maxItemCount);

                        // Averages are added only when there is at least one set, which avoids
                        // dividing by zero. Example: 7 items over 2 sets gives "3.500", formatted
                        // with PDFUtil.NFI.
                        if (totalToolSets > 0)
                            accumulator.Add("ToolsetItems_Average", ((float)totalItemCount / (float)totalToolSets).ToString("0.000", PDFUtil.NFI));

                        accumulator.Add("ToolsetItemsPlus100", plus100);
                        accumulator.Add("ToolsetItemsPlus500", plus500);
                        accumulator.Add("ToolsetItemsPlus1000", plus1000);
                        // Maxima are always added, so with no sets they report "0.000".
                        accumulator.Add("ToolsetItems_MaxLoadTime", maxLoadTime.ToString("0.000", PDFUtil.NFI));

                        if (totalToolSets > 0)
                            accumulator.Add("ToolsetItems_AveLoadTime", (totalLoadTime / (double)totalToolSets).ToString("0.000", PDFUtil.NFI));

                        accumulator.Add("ToolsetItems_MaxFileOpenTime", maxFileOpenTime.ToString("0.000", PDFUtil.NFI));
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report?.Err(e);
                    }
                    finally
                    {
                        // The accumulated values reach the analytics sink only here.
                        accumulator.Finalize(analytics);
                    }
                });
            }
        }

        /// <summary>
        /// Same flow and keys as the view-model overload, but it reads the Hidden and Collapsed
        /// flags and ItemCount from the forms views, under the ToolChest category.
        /// </summary>
        public static async Task BuildAnalyticsReport(IAnalytics analytics, DockTabToolChest pDockTabToolchest) // overload for the forms side to use
        {
            // waiting for RevuApplication to be initialized to use Redline reference
            await RevuApplication.Initialized;

            var invoker = Redline.Core?.GetInvoker();
            if (invoker != null && invoker.CanInvoke)
            {                
                invoker.BeginInvoke(() => // runs on main thread due to invoker
                {
                    var accumulator = new AnalyticsEventAccumulator(AnalyticsCategory.ToolChest);
                    try
                    {
                        int totalToolSets = pDockTabToolchest.ToolChestViews.Count(ts => !ts.IsRecents);
                        int hiddenToolSets = pDockTabToolchest.ToolChestViews.Count(ts => !ts.IsRecents && ts.Hidden);
                        // A collapsed view counts only when it is not hidden, mirroring the
                        // view-model overload.
                        int collapsedToolSets = pDockTabToolchest.ToolChestViews.Count(ts => !ts.IsRecents && !ts.Hidden && ts.Collapsed);
                        int networkToolSets = pDockTabToolchest.ToolChestViews.Count(ts => !ts.IsRecents && AToolSetFileSource.IsNetworkToolset(ts.FullPath));

                        int plus100 = 0;
                        int plus500 = 0;
                        int plus1000 = 0;
                        int totalItemCount = 0;
                        int maxItemCount = 0;
                        int collapsedToolSetItems = 0;
                        int hiddenToolSetItems = 0;
                        double totalLoadTime = 0;
                        double maxLoadTime = 0;
                        double maxFileOpenTime = 0;

                        foreach (var toolSet in pDockTabToolchest.ToolChestViews)
                        {
                            if (!toolSet.IsRecents)
                            {
                                // Same threshold, total and maximum logic as the view-model
                                // overload; the count falls back to zero when no item count is
                                // available.
                                int count = toolSet?.ItemCount ?? 0;
                                if (count >= 100)
                                    plus100++;
                                if (count >= 500)
                                    plus500++;
                                if (count >= 1000)
                                    plus1000++;

                                totalItemCount += count;
                                maxItemCount = Math.Max(count, maxItemCount);

                                // Hidden takes precedence over collapsed, so each set's items land
                                // in at most one bucket.
                                if (toolSet.Hidden)
                                {
                                    hiddenToolSetItems += count;
                                }
                                else if (toolSet.Collapsed)
                                {
                                    collapsedToolSetItems += count;
                                }

                                double loadTime = toolSet.LoadTime.TotalSeconds;
                                totalLoadTime += loadTime;
                                maxLoadTime = Math.Max(loadTime, maxLoadTime);

                                double openTime = toolSet.FileOpenTime.TotalSeconds;
                                maxFileOpenTime = Math.Max(openTime, maxFileOpenTime);
                            }
                        }

                        // Key names match the other overload exactly, so both report the same
                        // shape under different categories.
                        accumulator.Add("Toolsets_Count", totalToolSets);
                        accumulator.Add("Toolsets_Collapsed", collapsedToolSets);
                        accumulator.Add("Toolsets_Hidden", hiddenToolSets);
                        accumulator.Add("Toolsets_Network", networkToolSets);
                        accumulator.Add("ToolsetItems_Count", totalItemCount);
                        accumulator.Add("ToolsetItems_Collapsed", collapsedToolSetItems);
                        accumulator.Add("ToolsetItems_Hidden", hiddenToolSetItems);
                        accumulator.Add("ToolsetItems_MaxCount", maxItemCount);

                        if (totalToolSets > 0)
                            accumulator.Add("ToolsetItems_Average", ((float)totalItemCount / (float)totalToolSets).ToString("0.000", PDFUtil.NFI));

                        accumulator.Add("ToolsetItemsPlus100", plus100);
                        accumulator.Add("ToolsetItemsPlus500", plus500);
                        accumulator.Add("ToolsetItemsPlus1000", plus1000);
                        accumulator.Add("ToolsetItems_MaxLoadTime", maxLoadTime.ToString("0.000", PDFUtil.NFI));

                        if (totalToolSets > 0)
                            accumulator.Add("ToolsetItems_AveLoadTime", (totalLoadTime / (double)totalToolSets).ToString("0.000", PDFUtil.NFI));

                        accumulator.Add("ToolsetItems_MaxFileOpenTime", maxFileOpenTime.ToString("0.000", PDFUtil.NFI));
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report?.Err(e);
                    }
                    finally
                    {
                        // Runs even after an error that was logged through PDFUtil.Report.
                        accumulator.Finalize(analytics);
                    }
                });
            }
        }

    }
}
