/*
 * Lazily creates one shared AdmobImplementation and exposes it through Current. Current throws the
 * exception built by NotImplementedInReferenceAssembly if the lazy value is null.
 */
using System;

namespace SelraDex.Admob
{
    public static class CrossAdmob
    {
        /// <summary>
        /// PublicationOnly lets concurrent first readers each run CreateAdmob, but only one result
        /// is published and kept. An exception from the factory is not cached, so a later read
        /// tries again.
        /// </summary>
        static Lazy<IAdmob> implementation = new Lazy<IAdmob>(() => CreateAdmob(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current implementation to use
        /// </summary>
        public static IAdmob Current
        {
            get
            {
                var ret = implementation.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        public static bool IsSupported
        {
            get { return implementation.Value != null; }
        }
        static IAdmob CreateAdmob()
        {
            return new AdmobImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
