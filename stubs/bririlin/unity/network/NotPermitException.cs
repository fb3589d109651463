// Replacement of the framework's bririlin.unity.network.NotPermitException: the start is not permitted; Main shows
// DisplayMessage and ends.
using System;

namespace bririlin.unity.network
{
	public class NotPermitException : Exception
	{
		public string DisplayMessage;
	}
}
