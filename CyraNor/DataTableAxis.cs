using System;

namespace CyraNor
{
    /// <summary>
    /// Maps a value to one of SectionsCount equal slices of its range; SectionsCount must be above
    /// zero.
    /// </summary>
    public class DataTableAxis
    {
        public int SectionsCount { get; set; }

        private int sectionIndex;
        
        public StatusValue StatusValue { get; set; }

        public void SetValue(StatusValue currentValue)
        {
            this.StatusValue.BaseValue = currentValue.BaseValue;
            CalculateSectionIndex();
        }

        public int SectionIndex
        {
            get { return sectionIndex; }
        }

        private void CalculateSectionIndex()
        {
            // The value's distance from MinimumValue is divided by the section length. Example:
            // range 0 to 100 with 4 sections gives length 25, and 60 maps to section 2.
            sectionIndex = (int)(Math.Floor((this.StatusValue.Value - this.StatusValue.MinimumValue) / SectionLength));
            // A value at the maximum gives an index equal to the count, e.g. 100/25 = 4 with 4
            // sections, so it is pulled into the last section.
            if (sectionIndex == SectionsCount) { sectionIndex--; } // <- this is only for the value equal the maximum
        }

        public float SectionLength
        {
            get { return (this.StatusValue.MaximumValue - this.StatusValue.MinimumValue) / SectionsCount; }
        }
    }
}
