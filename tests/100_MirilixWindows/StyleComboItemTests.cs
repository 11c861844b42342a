extern alias revu100;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Tests.Framework;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.UI.Themes;
using revu100::Mirilix.Windows.Support.Annotations.ComboBoxItems;
using revu100::Mirilix.Windows.Tabs.PropertyPanels.Line;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class StyleComboItemTests
    {
        private static readonly Color Paper = Color.Magenta;

        // An owner-drawn combo box of style items, as the property panels and toolbars fill them: each row is drawn by its item.
        private class StyleComboBox : ComboBox
        {
            public StyleComboBox()
            {
                DrawMode = DrawMode.OwnerDrawFixed;
                DropDownStyle = ComboBoxStyle.DropDownList;
                DrawItem += (sender, e) => ((AStyleItem)Items[e.Index]).DrawItem(e);
            }

            public Bitmap DrawRow(int pIndex, DrawItemState pState, int pWidth, int pHeight)
            {
                var bitmap = new Bitmap(pWidth, pHeight);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Paper);
                    OnDrawItem(new DrawItemEventArgs(g, Font, new Rectangle(0, 0, pWidth, pHeight), pIndex, pState));
                }
                return bitmap;
            }
        }

        private static Bitmap DrawRow(AStyleItem pItem, DrawItemState pState, int pWidth, int pHeight)
        {
            using (var combo = new StyleComboBox())
            {
                combo.Items.Add(pItem);
                return combo.DrawRow(0, pState, pWidth, pHeight);
            }
        }

        private static bool Near(Color pA, Color pB)
        {
            return Math.Abs(pA.R - pB.R) + Math.Abs(pA.G - pB.G) + Math.Abs(pA.B - pB.B) <= 12;
        }

        private static int Ink(Bitmap pBitmap, Color pBackground, int pLeft, int pTop, int pRight, int pBottom)
        {
            int count = 0;
            for (int x = pLeft; x <= pRight; x++)
                for (int y = pTop; y <= pBottom; y++)
                    if (!Near(pBitmap.GetPixel(x, y), pBackground))
                        count++;
            return count;
        }

        /// <summary>
        /// A line start row draws its arrow at the left end of the preview line, a line end row at the right end;
        /// above and below the line only the arrow leaves ink.
        /// </summary>
        [Fact]
        public void ALineEndRowDrawsItsArrowAtItsSideOfTheLine()
        {
            Color background = BBTheme.Theme.UIBackgroundColor;
            using (Bitmap start = DrawRow(new LineEndItem(LineEndEnum.ClosedArrow, true), DrawItemState.Default, 100, 24))
            using (Bitmap end = DrawRow(new LineEndItem(LineEndEnum.ClosedArrow, false), DrawItemState.Default, 100, 24))
            {
                Assert.True(Ink(start, background, 0, 0, 30, 9) > 0);
                Assert.True(Ink(start, background, 0, 15, 30, 23) > 0);
                Assert.Equal(0, Ink(start, background, 70, 0, 99, 9) + Ink(start, background, 70, 15, 99, 23));

                Assert.True(Ink(end, background, 70, 0, 99, 9) > 0);
                Assert.True(Ink(end, background, 70, 15, 99, 23) > 0);
                Assert.Equal(0, Ink(end, background, 0, 0, 30, 9) + Ink(end, background, 0, 15, 30, 23));
            }
        }

        /// <summary>
        /// A disabled line end row draws its line in the theme's disabled colour; a selected row keeps the icon
        /// colour even when disabled.
        /// </summary>
        [Fact]
        public void ADisabledLineEndRowIsDrawnInTheDisabledColourUnlessSelected()
        {
            var item = new LineEndItem(LineEndEnum.None, true);
            using (Bitmap enabled = DrawRow(item, DrawItemState.Default, 100, 24))
            using (Bitmap disabled = DrawRow(item, DrawItemState.Disabled, 100, 24))
            using (Bitmap selected = DrawRow(item, DrawItemState.Disabled | DrawItemState.Selected, 100, 24))
            {
                Assert.True(Near(enabled.GetPixel(50, 12), BBTheme.Theme.IconColor));
                Assert.True(Near(disabled.GetPixel(50, 12), BBTheme.Theme.DisabledColor));
                Assert.True(Near(disabled.GetPixel(50, 2), BBTheme.Theme.UIBackgroundColor));
                Assert.True(Near(selected.GetPixel(50, 12), BBTheme.Theme.IconColor));
            }
        }

        /// <summary>
        /// Line end rows with the same end are equal, and a hash set keeps only one of them.
        /// </summary>
        [Fact]
        public void EqualLineEndRowsCountOnceInAHashSet()
        {
            var items = new HashSet<LineEndItem> { new LineEndItem(LineEndEnum.Circle, true), new LineEndItem(LineEndEnum.Circle, false) };
            Assert.Single(items);
        }

        /// <summary>
        /// A line width row draws the width as a line on both sides of its label; a width of 0 draws the label alone.
        /// </summary>
        [Fact]
        public void ALineWidthRowDrawsItsLineBesideTheLabel()
        {
            Assert.NotNull(RedlineContainer.Host);
            using (Bitmap wide = DrawRow(new LineWidthItem(2f), DrawItemState.Default, 120, 20))
            using (Bitmap none = DrawRow(new LineWidthItem(0f), DrawItemState.Default, 120, 20))
            {
                Assert.True(Ink(wide, Paper, 6, 8, 30, 11) > 0);
                Assert.True(Ink(wide, Paper, 90, 8, 114, 11) > 0);
                Assert.True(Ink(none, Paper, 40, 0, 80, 19) > 0);
                Assert.Equal(0, Ink(none, Paper, 6, 0, 30, 19) + Ink(none, Paper, 90, 0, 114, 19));
            }
        }

        /// <summary>
        /// An opacity row lays the background colour at the item's opacity over a grey checkerboard: at 0% the
        /// checkerboard shows, at 100% the colour covers it; a selected row is drawn opaque in the focus colour.
        /// </summary>
        [Fact]
        public void AnOpacityRowCoversTheCheckerboardByItsOpacity()
        {
            Assert.NotNull(RedlineContainer.Host);
            using (Bitmap clear = DrawRow(new OpacityItem(0f), DrawItemState.Default, 100, 20))
            using (Bitmap opaque = DrawRow(new OpacityItem(1f), DrawItemState.Default, 100, 20))
            using (Bitmap selected = DrawRow(new OpacityItem(0f), DrawItemState.Selected, 100, 20))
            {
                Assert.True(Near(clear.GetPixel(6, 4), Color.Gray));
                Assert.True(Near(clear.GetPixel(15, 4), Color.DarkGray));
                Assert.True(Near(opaque.GetPixel(6, 4), BBTheme.Theme.UIBackgroundColor));
                Assert.True(Near(opaque.GetPixel(15, 4), BBTheme.Theme.UIBackgroundColor));
                Assert.True(Near(selected.GetPixel(6, 4), BBTheme.Theme.ItemFocusedColor));
            }
        }

        /// <summary>
        /// The row of a line set that failed to load shows its message in red, centred, on white, selected or not.
        /// </summary>
        [Fact]
        public void AMissingLineSetRowShowsItsMessageInRedOnWhite()
        {
            var item = new LineStyleItem2(new ALineSet.LineSetMissingItem(null));
            using (Bitmap row = DrawRow(item, DrawItemState.Selected, 400, 20))
            {
                Assert.True(Near(row.GetPixel(2, 2), Color.White));
                Assert.True(Ink(row, Color.White, 150, 0, 249, 19) > 0);
                Assert.Equal(0, Ink(row, Color.White, 0, 0, 20, 19) + Ink(row, Color.White, 379, 0, 399, 19));
                bool red = false;
                for (int x = 150; x < 250 && !red; x++)
                    for (int y = 0; y < 20 && !red; y++)
                    {
                        Color c = row.GetPixel(x, y);
                        red = c.R > c.G + 40 && c.R > c.B + 40;
                    }
                Assert.True(red);
            }
        }

        /// <summary>
        /// A header row is drawn centred on the theme background; the Manage row draws its text in the top half and
        /// the "click to add" hint in the bottom half.
        /// </summary>
        [Fact]
        public void HeaderAndManageRowsDrawTheirText()
        {
            Color background = BBTheme.Theme.UIBackgroundColor;
            using (Bitmap header = DrawRow(new LineStyleItem2("Custom", LineStyleItem2.StringTypeEnu.HeaderCustom), DrawItemState.Default, 400, 20))
            {
                Assert.True(Near(header.GetPixel(2, 2), background));
                Assert.True(Ink(header, background, 150, 0, 249, 19) > 0);
                Assert.Equal(0, Ink(header, background, 0, 0, 20, 19) + Ink(header, background, 379, 0, 399, 19));
            }
            using (Bitmap manage = DrawRow(new LineStyleItem2("Manage", LineStyleItem2.StringTypeEnu.Manage, false), DrawItemState.Default, 400, 40))
            {
                Assert.True(Near(manage.GetPixel(399, 2), background));
                Assert.True(Ink(manage, background, 0, 0, 399, 19) > 0);
                Assert.True(Ink(manage, background, 0, 20, 399, 39) > 0);
            }
        }

        /// <summary>
        /// Headers and disabled rows cannot be picked; the Manage row and a missing set's row can.
        /// </summary>
        [Fact]
        public void ARowIsSelectableUnlessItIsAHeaderOrDisabled()
        {
            Assert.False(new LineStyleItem2("Built-in", LineStyleItem2.StringTypeEnu.HeaderBuiltIn).Selectable);
            Assert.False(new LineStyleItem2("Custom", LineStyleItem2.StringTypeEnu.HeaderCustom).Selectable);
            Assert.False(new LineStyleItem2("Manage", LineStyleItem2.StringTypeEnu.Manage, false).Selectable);
            Assert.True(new LineStyleItem2("Manage", LineStyleItem2.StringTypeEnu.Manage).Selectable);
            Assert.True(new LineStyleItem2(new ALineSet.LineSetMissingItem(null)).Selectable);
        }
    }
}
