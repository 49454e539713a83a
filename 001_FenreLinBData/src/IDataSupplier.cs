/*
 * Pull-side supplier: each call returns data and hands back time breaks through an out list.
 */
using System.Collections;

namespace FenreLin.BData
{
		public interface IDataSupplier
		{
			object[] GetNextData(out ArrayList timeBreaks);
			bool Live { get; }
			void GetPositionAndSize(out long position, out long length);
		}
}
