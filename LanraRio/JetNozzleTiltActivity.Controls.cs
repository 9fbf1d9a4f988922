using System;
using System.Globalization;
using Android.Widget;
using CyraNor;

namespace LanraRio
{
    public partial class JetNozzleTiltActivity
    {
        /// <summary>
        /// The radio buttons in the order of JetNozzleTiltType, so a type's value is its button's index.
        /// </summary>
        private static readonly int[] typeRadioIds =
        {
            Resource.Id.jetNozzleTiltOffRadio,
            Resource.Id.jetNozzleTiltDownRadio,
            Resource.Id.jetNozzleTiltUpRadio,
            Resource.Id.jetNozzleTiltUpAboveSpeedRadio
        };

        public void SetControlsValues(JetNozzleTilt jetNozzleTilt)
        {
            ((RadioGroup)FindViewById(Resource.Id.jetNozzleTiltRadioGroup)).Check(typeRadioIds[(int)jetNozzleTilt.Type]);
            ((EditText)FindViewById(Resource.Id.jetNozzleTiltSpeed)).Text = jetNozzleTilt.Speed.ToString(numberFormatInfo);
        }

        /// <summary>
        /// The choices and the speed stand beside each other in landscape and above each other in portrait.
        /// </summary>
        public void SetLayoutOrientation()
        {
            ((LinearLayout)FindViewById(Resource.Id.jetNozzleTiltLinearLayout)).Orientation =
                Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait ? Orientation.Vertical : Orientation.Horizontal;
        }

        /// <summary>
        /// A speed that does not parse (an empty field) is sent as 0.
        /// </summary>
        private void HandleSetClick(object sender, EventArgs e)
        {
            int speed;
            int.TryParse(((EditText)FindViewById(Resource.Id.jetNozzleTiltSpeed)).Text, NumberStyles.Integer, numberFormatInfo, out speed);
            var jetNozzleTilt = new JetNozzleTilt
            {
                Type = (JetNozzleTiltType)Array.IndexOf(typeRadioIds, ((RadioGroup)FindViewById(Resource.Id.jetNozzleTiltRadioGroup)).CheckedRadioButtonId),
                Speed = speed
            };

            if (Set != null)
            {
                Set(jetNozzleTilt);
            }
        }
    }
}
