/*
 * Builds a 30 by 30 grid of one chosen status value, indexed by the sections of an Rpm axis (X)
 * and a Pressure axis (Y). InitializeCalculation must run first to set both axes, pick the table
 * value and clear the previous line. Calculate then pulls lines from a StatusValuesConverter until
 * it returns false and passes each collection on. From the second line on, each line sets both
 * axes and, if the Rpm check passes, fills or averages the cell at XAxis.SectionIndex and
 * YAxis.SectionIndex. SetUserConfiguration pushes one configuration onto the filled cells, the
 * table value and both axis values.
 */
using System;
namespace CyraNor
{
    public class DataTable
    {

        public DataTableAxis XAxis { get; private set; }
        public DataTableAxis YAxis { get; private set; }
        public StatusValueType TableValueType { get; private set; }
        public StatusValue TableValue { get; private set; }
        public StatusValue[,] Table { get; private set; }

        private StatusValuesCollection statusValuesCollection;
        private StatusValuesCollection previousStatusValuesCollection;

        public void InitializeCalculation(StatusValueType tableValueType)
        {

            TableValueType = tableValueType;
            // This local collection shadows the field; it only supplies the StatusValue objects
            // for the axes and TableValue, and the field keeps whatever it held.
            StatusValuesCollection statusValuesCollection = new StatusValuesCollection();
            XAxis=new DataTableAxis();
            XAxis.StatusValue=statusValuesCollection[StatusValueType.Rpm];
            XAxis.SectionsCount=30;
            YAxis = new DataTableAxis();
            YAxis.StatusValue = statusValuesCollection[StatusValueType.Pressure];
            YAxis.SectionsCount = 30;

            TableValue = statusValuesCollection[tableValueType];

            // With 30 sections per axis this is 900 cells, all null until CalculateCell first
            // reaches them.
            Table=new StatusValue[XAxis.SectionsCount,YAxis.SectionsCount];

            // Clearing the previous line means the first line after initialization is only kept
            // for comparison and writes no cell.
            previousStatusValuesCollection = null;
        }

        public void Calculate(StatusValuesConverter statusValuesConverter)
        {
            // StatusValues is read only after a successful conversion, so the final false call
            // adds nothing.
            while (statusValuesConverter.ConvertSingleLine())
            {
                CalculateSingleLine(statusValuesConverter.StatusValues);
            }
        }


        private void CalculateSingleLine(StatusValuesCollection statusValuesCollection)
        {
            // The first line is skipped because CanCalculateCell needs an earlier line to compare
            // against.
            if (previousStatusValuesCollection != null)
            {
                // Kept in the field so CalculateCell reads the table value type from this same
                // line.
                this.statusValuesCollection = statusValuesCollection;
                XAxis.SetValue(statusValuesCollection[XAxis.StatusValue.Type]);
                YAxis.SetValue(statusValuesCollection[YAxis.StatusValue.Type]);
                if (CanCalculateCell())
                {
                    CalculateCell();
                }
            }

            // Updated on every line, including the first and lines whose cell was rejected.
            previousStatusValuesCollection = statusValuesCollection;
        }

        private bool CanCalculateCell()
        {
            StatusValue previousXStatusValue = previousStatusValuesCollection[XAxis.StatusValue.Type];
            // Rejects a line when the X axis value is 100 or more below the previous line's value
            // of that type: previous 3000 and current 2950 passes (2950 > 2900), current 2900
            // fails.
            return XAxis.StatusValue.BaseValue > previousXStatusValue.BaseValue - 100; 
        }

        private void CalculateCell()
        {
            // The first hit on a cell copies range, decimals and value from the current line's
            // entry.
            if (Table[XAxis.SectionIndex, YAxis.SectionIndex] == null)
            {
                Table[XAxis.SectionIndex, YAxis.SectionIndex] = new StatusValue();
                Table[XAxis.SectionIndex, YAxis.SectionIndex].Type = TableValueType;
                Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseMinimumValue = statusValuesCollection[TableValueType].BaseMinimumValue;
                Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseMaximumValue = statusValuesCollection[TableValueType].BaseMaximumValue;
                Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseDecimals = statusValuesCollection[TableValueType].BaseDecimals;
                Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseValue = statusValuesCollection[TableValueType].BaseValue;
            }
            else
            {
                // Later hits average with the stored value, so newer samples weigh more: stored
                // 10, then 14 gives 12, then 16 gives 14.
                Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseValue = (statusValuesCollection[TableValueType].BaseValue + Table[XAxis.SectionIndex, YAxis.SectionIndex].BaseValue) / 2;
            }
        }

        public void SetUserConfiguration(UserConfiguration userConfiguration)
        {
            // A foreach over a two-dimensional array visits every cell; cells never reached stay
            // null and are skipped.
            foreach (StatusValue statusValue in Table)
            {
                if (statusValue != null)
                    statusValue.UserConfiguration = userConfiguration;
            }

            TableValue.UserConfiguration = userConfiguration;
            XAxis.StatusValue.UserConfiguration = userConfiguration;
            YAxis.StatusValue.UserConfiguration = userConfiguration;
        }

    }
}
