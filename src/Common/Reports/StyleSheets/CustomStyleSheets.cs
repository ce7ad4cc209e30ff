/*
 * Builds a new OpenXML Stylesheet on each call, with two Times New Roman fonts, a solid yellow
 * fill, two empty borders and two cell formats. Cells choose a format through the index constants:
 * headers get bold 12-point text centered at the top, and data cells get 10-point text centered at
 * the bottom.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace WelnoVo.Common.Reports.StyleSheets
{
    public static class CustomStyleSheets
    {
        public const uint INDEX_COLUMN_HEADER = 0;
        /// <summary>
        /// One past the header index, matching the second CellFormats entry.
        /// </summary>
        public const uint INDEX_CELL_DATA = INDEX_COLUMN_HEADER + 1;

        public static Stylesheet GetStyleSheet()
        {
            return new Stylesheet(new Fonts(new Font(new Bold(), new FontSize() { Val = 12 }, new Color() { Rgb = "000000" }, new FontName() { Val = "Times New Roman" }), new Font(new FontSize() { Val = 10 }, new Color() { Rgb = "000000" }, new FontName() { Val = "Times New Roman" })),

            new Fills(
            new Fill(new PatternFill(new ForegroundColor { Rgb = "FFFF00" }) { PatternType = PatternValues.Solid })),

            new Borders(
            new Border(
                new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder()),
            new Border(
                new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder())),

                new CellFormats(new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top }) { FontId = 0, FillId = 0, BorderId = 0, ApplyFont = true },
                         new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Bottom }) { FontId = 1, FillId = 0, BorderId = 0, ApplyFont = true })
            );
        }
    }
}
