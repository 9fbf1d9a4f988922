/*
 * Builds semicolon-separated text in memory, either from a DataTable grid or by draining a
 * StatusValuesConverter, and returns the result as ASCII bytes. A DataTable becomes a header row
 * of X axis values, then one row per Y section that starts with its Y value. A
 * StatusValuesConverter becomes a header row of labels, then one row per converted line. Each
 * Convert call clears earlier output, so ConvertedLinesAsBytes reflects only the last conversion.
 * Every field, including the last in a row, ends with a semicolon, and each row ends with
 * Environment.NewLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyraNor
{
    public class CsvConverter
    {
        /// <summary>
        /// Holds fragments, not whole lines: each field with its semicolon and each newline is a
        /// separate entry, joined only when bytes are requested.
        /// </summary>
        private List<String> convertedLines;

        public CsvConverter()
        {
            convertedLines = new List<String>();
        }

        public byte[] ConvertedLinesAsBytes
        {
            get 
            {
                List<byte> bytes = new List<byte>();
                foreach (String s in convertedLines)
                {
                    // Encoding.ASCII replaces any non-ASCII character with '?'.
                    bytes.AddRange(Encoding.ASCII.GetBytes(s));
                }
                return bytes.ToArray();
            }
        }

        public void Convert(DataTable dataTable)
        {
            convertedLines.Clear();

            int horizontalIndex;
            // Runs SectionsCount + 1 times: index 0 writes the empty corner cell, and index i
            // labels column i-1. For example, with minimum 1000, SectionLength 500 and 3 sections,
            // the header is ";1000;1500;2000;".
            for (horizontalIndex = 0; horizontalIndex <= dataTable.XAxis.SectionsCount; horizontalIndex++)
            {
                if (horizontalIndex == 0) AddAsSemicolonString("");
                else AddAsSemicolonString(Math.Round((dataTable.XAxis.StatusValue.MinimumValue + dataTable.XAxis.SectionLength * (horizontalIndex - 1))).ToString());
            }
            AddNewLine();

            for (int verticalIndex = 0; verticalIndex < dataTable.YAxis.SectionsCount; verticalIndex++)
            {
                for (horizontalIndex = 0; horizontalIndex <= dataTable.XAxis.SectionsCount; horizontalIndex++)
                {
                    // Rows have no corner cell, so the Y label uses verticalIndex directly, with
                    // no offset of one.
                    if (horizontalIndex == 0) AddAsSemicolonString(Math.Round((dataTable.YAxis.StatusValue.MinimumValue + dataTable.YAxis.SectionLength * verticalIndex)).ToString());
                    else
                    {
                        // An empty cell still writes a bare semicolon, which keeps later columns
                        // aligned with the header.
                        if (dataTable.Table[horizontalIndex - 1, verticalIndex] == null) AddAsSemicolonString("");
                        else AddAsSemicolonString(dataTable.Table[horizontalIndex - 1, verticalIndex].ValueFormatted);
                    }  
                }
                AddNewLine();
            }
        }

        public void Convert(StatusValuesConverter statusValuesConverter)
        {
            convertedLines.Clear();

            // Header and data rows both follow GetDestinationValuesOrder for the same
            // DataVersionType, so each value lands under its own label.
            foreach(StatusValueType destinationValueType in LogDataVersion.GetDestinationValuesOrder(statusValuesConverter.DataVersionType))
            {
                AddAsSemicolonString(statusValuesConverter.StatusValues[destinationValueType].LabelWithUnit);
            }
            AddNewLine();

            // Each call that returns true leaves new values in StatusValues, and they are written
            // as one row; conversion stops at the first false.
            while (statusValuesConverter.ConvertSingleLine())
            {
                foreach (StatusValueType destinationValueType in LogDataVersion.GetDestinationValuesOrder(statusValuesConverter.DataVersionType))
                {
                    AddAsSemicolonString(statusValuesConverter.StatusValues[destinationValueType].ValueFormatted);
                }
                AddNewLine();
            }


        }

        private void AddNewLine()
        {
            convertedLines.Add(Environment.NewLine);
        }

        private void AddAsSemicolonString(String value)
        {
            convertedLines.Add(value + ";");
        }
    }
}
