/*
 * Maps each account and object pair, sorted by AccountObj.CompareTo, to int-keyed decimal values.
 */
using System.Collections.Generic;
namespace Draravo
{
	public class Cache : System.Collections.Generic.SortedDictionary<AccountObj, SortedDictionary<int, decimal>>
	{
		// Ystruktur med cachad information
		public Cache()
			: base()
		{
		}
	}
}
