/*
 * Writes sentiment counts and per-category sentiment breakdowns into a worksheet as small labeled
 * tables, then adds Excel charts that read from those cells. SetSentimentChartValues fills A1:B5,
 * and CreateSentimentPieChart points its series at fixed cells A2:A4 and B2:B4 of that table, so
 * the two must keep the same layout. SetUserCategoryChartValues lays out a five-column table
 * starting at columnStart, and CreateCategoryChart charts whatever range of it the caller passes.
 * The positive, neutral and negative colors come from application settings and are reused for cell
 * fills, font colors and legend keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MSExcel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace zalvitec
{
    /// <summary>
    /// Holds only static helpers with no state of their own, so every call acts on the worksheet
    /// passed in.
    /// </summary>
    public class ReportUtil
    {
        /// <summary>
        /// Set values of the hidden part of the report for the sentiment pie chart.
        /// </summary>
        /// <param name="sheet">working excel sheet</param>
        /// <param name="pos">number of positives</param>
        /// <param name="neu">number of neutrals</param>
        /// <param name="neg">number of negatives</param>
        public static void SetSentimentChartValues(ref MSExcel.Worksheet sheet, int pos, int neu, int neg)
        {

            // Fixed layout: headers in row 1, Positive, Neutral and Negative labels in rows 2 to
            // 4, and Sum in row 5, with counts in column B.
            sheet.Cells[1, 1] = "Sentiment";
            MSExcel.Range headerSentimentRange = (MSExcel.Range)sheet.Cells[1, 1];
            headerSentimentRange.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            headerSentimentRange.Font.Bold = true;
            headerSentimentRange.ColumnWidth = 25;

            sheet.Cells[1, 2] = "Total";
            MSExcel.Range headerTotalRange = (MSExcel.Range)sheet.Cells[1, 2];
            headerTotalRange.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            headerTotalRange.Font.Bold = true;
            headerTotalRange.ColumnWidth = 25;

            sheet.Cells[2, 1] = "Positive";
            MSExcel.Range posSentimentRange = (MSExcel.Range)sheet.Cells[2, 1];
            posSentimentRange.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.PosColor);

            sheet.Cells[3, 1] = "Neutral";
            MSExcel.Range neuSentimentRange = (MSExcel.Range)sheet.Cells[3, 1];
            neuSentimentRange.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.NeutColor);

            sheet.Cells[4, 1] = "Negative";
            MSExcel.Range negSentimentRange = (MSExcel.Range)sheet.Cells[4, 1];
            negSentimentRange.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.NegColor);

            sheet.Cells[5, 1] = "Sum";
            MSExcel.Range sumSentimentRange = (MSExcel.Range)sheet.Cells[5, 1];

            sheet.Cells[2, 2] = pos;
            sheet.Cells[3, 2] = neu;
            sheet.Cells[4, 2] = neg;
            // The sum is computed in C# and stored as a plain number, not an Excel formula, so
            // editing B2:B4 later leaves B5 unchanged; for example pos=5, neu=3, neg=2 writes 10.
            sheet.Cells[5, 2] = pos + neu + neg;

            MSExcel.Range sumTotalRange = (MSExcel.Range)sheet.Cells[5, 2];
            sumTotalRange.Font.Bold = true;

        }

        /// <summary>
        /// Set the value of the hidden part of the report for the Category chart.
        /// </summary>
        /// <param name="sheet">working excel sheet</param>
        /// <param name="name">name of the category</param>
        /// <param name="columnStart">start column.</param>
        /// <param name="catValues">read value of the category.</param>
        public static void SetUserCategoryChartValues(ref MSExcel.Worksheet sheet, string name, int columnStart, List<CategoryValues> catValues)
        {


            // Row 1 gets five headers from columnStart onward: the category name, Total,
            // Positives, Neutrals and Negatives; with columnStart=4 they fill columns D to H.
            sheet.Cells[1, columnStart] = name;
            MSExcel.Range headerNameRange = (MSExcel.Range)sheet.Cells[1, columnStart];
            headerNameRange.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            headerNameRange.HorizontalAlignment = MSExcel.XlHAlign.xlHAlignLeft;
            headerNameRange.Font.Bold = true;
            headerNameRange.ColumnWidth = 35;

            sheet.Cells[1, columnStart + 1] = "Total";
            MSExcel.Range headerTotalRange = (MSExcel.Range)sheet.Cells[1, columnStart + 1];
            headerTotalRange.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            headerTotalRange.Font.Bold = true;
            headerTotalRange.ColumnWidth = 15;

            sheet.Cells[1, columnStart + 2] = "Positives";
            MSExcel.Range headerPosRange = (MSExcel.Range)sheet.Cells[1, columnStart + 2];
            headerPosRange.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.PosColor);
            headerPosRange.Font.Bold = true;
            headerPosRange.ColumnWidth = 15;

            sheet.Cells[1, columnStart + 3] = "Neutrals";
            MSExcel.Range headerNeuRange = (MSExcel.Range)sheet.Cells[1, columnStart + 3];
            headerNeuRange.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.NeutColor);
            headerNeuRange.Font.Bold = true;
            headerNeuRange.ColumnWidth = 15;

            sheet.Cells[1, columnStart + 4] = "Negatives";
            MSExcel.Range headerNegRange = (MSExcel.Range)sheet.Cells[1, columnStart + 4];
            headerNegRange.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.NegColor);
            headerNegRange.Font.Bold = true;
            headerNegRange.ColumnWidth = 15;
            // Data rows start at row 2, right under the headers, and follow the list order.
            int irows = 2;

            foreach (CategoryValues CatVal in catValues)
            {
                // Only the three sentiment columns get font colors; the name and Total cells keep
                // the default style.
                sheet.Cells[irows, columnStart] = CatVal.CategoryName;

                sheet.Cells[irows, columnStart + 1] = CatVal.Total;

                sheet.Cells[irows, columnStart + 2] = CatVal.Positives;
                MSExcel.Range posData = (MSExcel.Range)sheet.Cells[irows, columnStart + 2];
                posData.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.PosColor);

                sheet.Cells[irows, columnStart + 3] = CatVal.Neutrals;
                MSExcel.Range neuData = (MSExcel.Range)sheet.Cells[irows, columnStart + 3];
                neuData.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.NeutColor);

                sheet.Cells[irows, columnStart + 4] = CatVal.Negatives;
                MSExcel.Range negData = (MSExcel.Range)sheet.Cells[irows, columnStart + 4];
                negData.Font.Color = ColorTranslator.ToOle(Properties.Settings.Default.NegColor);
                irows++;
            }

            // The Sum row lands right after the last category: three categories fill rows 2 to 4,
            // so Sum goes to row 5. With an empty list irows stays 2 and the Sum row, with total
            // 0, sits directly under the headers.
            sheet.Cells[irows, columnStart] = "Sum";
            MSExcel.Range SumCategory = (MSExcel.Range)sheet.Cells[irows, columnStart];
            // Only the Total column is summed; the Positives, Neutrals and Negatives columns get
            // no Sum value.
            sheet.Cells[irows, columnStart + 1] = catValues.Sum(a => a.Total);
            MSExcel.Range SumTotal = (MSExcel.Range)sheet.Cells[irows, columnStart + 1];
            SumTotal.Font.Bold = true;

        }

        /// <summary>
        /// Create sentiment pie chart.
        /// </summary>
        /// <param name="sheet">working excel sheet</param>
        public static void CreateSentimentPieChart(ref MSExcel.Worksheet sheet)
        {
            // Places the pie at left 5, top 100, with width 255 and height 200, all in points.
            MSExcel.ChartObjects chartObjs = (MSExcel.ChartObjects)sheet.ChartObjects(Type.Missing);
            MSExcel.ChartObject chartObj = chartObjs.Add(5, 100, 255, 200);
            MSExcel.Chart chart = chartObj.Chart;
            chart.ChartType = MSExcel.XlChartType.xlPie;
            chart.HasTitle = true;
            chartObj.Border.LineStyle = MSExcel.XlLineStyle.xlLineStyleNone;
            chart.ChartTitle.Font.Color = ColorTranslator.ToOle(Color.Gray);

            dynamic serieslinecollection = chart.SeriesCollection(Type.Missing);
            // The series is built by hand rather than from a source range, so it covers only rows
            // 2 to 4 and leaves the Sum row in row 5 out of the pie.
            MSExcel.Series theSeries = serieslinecollection.NewSeries();
            theSeries.Name = "Document Sentiment Total";
            theSeries.XValues = sheet.Range["A2", "A4"];
            theSeries.Values = sheet.Range["B2", "B4"];

            // A pie chart has no axes, and Excel fails the Axes call on one.
            MSExcel.Axis valueAxis = chart.ChartType == MSExcel.XlChartType.xlPie ? null : chart.Axes(MSExcel.XlAxisType.xlValue, MSExcel.XlAxisGroup.xlPrimary) as MSExcel.Axis;

            // Adds a data label to each slice, with the legend key shown beside the label; the
            // trailing flags choose which parts of the text appear.
            theSeries.ApplyDataLabels(MSExcel.XlDataLabelsType.xlDataLabelsShowValue, true, true, false, false, false, false, true, Type.Missing, Type.Missing);
            chart.Legend.Position = MSExcel.XlLegendPosition.xlLegendPositionBottom;
            // Legend entries are numbered from 1 and follow the point order of rows 2 to 4, so
            // entries 1, 2 and 3 take the positive, neutral and negative colors.
            chart.Legend.LegendEntries(1).LegendKey.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.PosColor);
            chart.Legend.LegendEntries(2).LegendKey.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.NeutColor);
            chart.Legend.LegendEntries(3).LegendKey.Interior.Color = ColorTranslator.ToOle(Properties.Settings.Default.NegColor);

        }

        /// <summary>
        /// Create Category Chart.
        /// </summary>
        /// <param name="sheet">working excel sheet</param>
        /// <param name="dataRange">data range, start and end position for reading value</param>
        /// <param name="chartName">title of the chart.</param>
        /// <param name="columnStart">positive value start column</param>
        /// <param name="posLeft"> chart's left position.</param>
        /// <param name="posTop">chart's top position</param>
        /// <param name="catValues">category vaules</param>
        public static void CreateCategoryChart(ref MSExcel.Worksheet sheet, MSExcel.Range dataRange, string chartName, int columnStart, int posLeft, int posTop, List<CategoryValues> catValues)
        {
            // The caller sets the position, while the size is fixed at 460 by 250 points, so
            // callers placing several charts must space posLeft and posTop to keep them from
            // overlapping.
            MSExcel.ChartObjects chartObjs = (MSExcel.ChartObjects)sheet.ChartObjects(Type.Missing);
            MSExcel.ChartObject chartObj = chartObjs.Add(posLeft, posTop, 460, 250);
            MSExcel.Chart chart = chartObj.Chart;
            chart.ChartType = MSExcel.XlChartType.xlColumnStacked;
            chart.HasTitle = true;
            chart.ChartTitle.Caption = chartName;
            chartObj.Border.LineStyle = MSExcel.XlLineStyle.xlLineStyleNone;
            chart.ChartTitle.Font.Color = ColorTranslator.ToOle(Color.Gray);

            chart.Legend.Position = MSExcel.XlLegendPosition.xlLegendPositionBottom;

            // Styles each primary axis with light gray gridlines and no tick marks; the value axis
            // also gets a white border line.
            foreach (MSExcel.Axis xl in chart.Axes(Type.Missing, MSExcel.XlAxisGroup.xlPrimary))
            {
                xl.MajorGridlines.Border.Color = ColorTranslator.ToOle(Color.LightGray);
                xl.MajorTickMark = MSExcel.XlTickMark.xlTickMarkNone;
                if (xl.Type == MSExcel.XlAxisType.xlValue)
                {
                    xl.Border.Color = ColorTranslator.ToOle(Color.White);
                }

            }

            // With xlRows, each row of dataRange becomes one series and its columns become the
            // x-axis categories, so what the chart shows depends on which part of the category
            // table the caller passes.
            chart.SetSourceData(dataRange, MSExcel.XlRowCol.xlRows);

            // An empty list still yields a chart, but its title gets " (NO DATA)" appended so the
            // empty state is visible.
            if (catValues.Count == 0)
            {
                chart.ChartTitle.Caption += " (NO DATA)";
            }

        }


    }
}
