/*
 * Wraps a language enum value and looks up its display name in the resources under "LanguageType"
 * plus the enum member name.
 */
using CyraNor.Properties;

namespace CyraNor
{
	public class Language
	{
        public LanguageType Type { get; private set; }

		public Language(LanguageType Type)
		{
			this.Type = Type;
		}
		
		public string Name
		{
			get
			{
				return Resources.ResourceManager.GetString("LanguageType" + Type.ToString());
			}
		}
	}
}
