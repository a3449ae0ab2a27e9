/*
 * Holds the identity provider address, settable only inside the assembly, and a token lifetime
 * defaulting to two minutes.
 */
using System;

namespace CyneRex.OpenMetrics.Autorization
{
    public class IdPOptions
    {
        private Uri? _Uri;
        public IdPOptions() 
        { }

        public Uri Uri => _Uri;


		internal void SetUri(Uri value)
		{
			_Uri = value;
		}

		internal TimeSpan TokenLifetime = TimeSpan.FromMinutes(2.0);
    }
}
