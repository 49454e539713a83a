/*
 * Moves to a point given either as a DateTime or as a scan number.
 */
using System;

namespace FenreLin.BData
{
    public interface INavigate
    {
			DataClock Clock { get; }
			bool Goto(DateTime dateTime);
			bool Goto(long scan);
    }
}
