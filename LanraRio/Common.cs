/*
 * Plain mutable holders for a generic X/Y pair and integer offsets.
 */
using System.Security.Cryptography;

namespace LanraRio
{
	public class XY<T>
	{
		public T X { get; set; }
		public T Y { get; set; }
	}

	public class Translation
	{
		public int X { get; set; }
		public int Y { get; set; }
	}
}
