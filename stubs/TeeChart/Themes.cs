// Stand-in for Steema TeeChart's themes (Steema.TeeChart.Themes): applying a theme changes nothing that is kept.
namespace Steema.TeeChart.Themes
{
	public class BlackIsBackTheme
	{
		public BlackIsBackTheme(Chart chart)
		{
		}

		public void Apply()
		{
		}
	}
}
