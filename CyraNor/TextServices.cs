/*
 * Shortens text for previews, cutting back to a whole word and appending (...).
 */
using System;

namespace CyraNor
{
    public class TextServices
    {
        public static String GetPreview(String text, int maxCharacters)
        {
            if (text == null)
                return null;
            String previewText = text;
            if (previewText.Length >= maxCharacters)
            {
                previewText += " ";
                // One extra character is kept so a word ending exactly at the limit still counts
                // as whole: 'hello world foo' with limit 8 becomes 'hello wor', is cut back to
                // 'hello', and shows as 'hello (...)'.
                previewText = previewText.Substring(0, maxCharacters + 1);
                previewText = AddDots(CutAfterFullWord(previewText));
            }
            return previewText;
        }

        private static String CutAfterFullWord(String text)
        {
            // Text with no space after a word shrinks to empty here.
            if (text.Length <= 1)
                return "";
            if ((text[text.Length - 1] == ' ') && (text[text.Length - 2] != ' '))
            {
                return text.Substring(0, text.Length - 1);
            }

            return CutAfterFullWord(text.Substring(0, text.Length - 1));
        }

        private static String AddDots(String text)
        {            
            return text + " (...)";
        }
    }
}
