/*
 * Keeps a static registry that holds one Language for each LanguageType member. The registry is
 * built once in the static constructor, and entries are found by their Type. Get returns null when
 * no entry matches. List exposes the same shared list object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraNor
{
    public class Languages
    {
        private static List<Language> list;

        static Languages()
        {
            list = new List<Language>();
            foreach (LanguageType languageType in Enum.GetValues(typeof(LanguageType)))
            {
                list.Add(new Language(languageType));
            }
        }

        public static IEnumerable<Language> List
        {
            get
            {
                return list;
            }
        }

        public static Language Get(LanguageType languageType)
        {
            return list.FirstOrDefault(l => l.Type == languageType);
        }
    }
}
