/*
 * Enumerates languages; English (0) is the only member.
 */
namespace CyraNor
{
	public   enum LanguageType
	{
		English	= 0,
	}

}
