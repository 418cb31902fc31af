using System;
using SelraDex.Core.Shared.Utility;

namespace SelraDex.Core
{
	/// <summary>
	/// Cross Core
	/// </summary>
	public static class CrossCore
	{
		/// <summary>
		/// PublicationOnly lets racing threads each build an implementation, but only the first
		/// stored one is ever returned.
		/// </summary>
		static Lazy<ICore> implementation = new Lazy<ICore>(() => CreateCore(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

		/// <summary>
		/// Gets if the plugin is supported on the current platform.
		/// </summary>
		public static bool IsSupported => implementation.Value != null;

		/// <summary>
		/// Current plugin implementation to use
		/// </summary>
		public static ICore Current
		{
			get
			{
				var ret = implementation.Value;
				// Throws instead of returning null, so callers of Current never need a null check;
				// IsSupported is the non-throwing test.
				if (ret == null)
				{
					throw NotImplementedInReferenceAssembly();
				}
				return ret;
			}
		}

		static ICore CreateCore()
		{
			return new CoreImplementation();
		}

		internal static Exception NotImplementedInReferenceAssembly()
		{
			return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
		}
	}
}
