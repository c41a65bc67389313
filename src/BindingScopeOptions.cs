namespace OX.Strongbind
{
    public class BindingScopeOptions
    {
        private bool useSeparateAppDomain;
        private bool allowProxiesInCurrentAppDomain;

        /// <summary>
        /// Use a separate application domain to generate proxies. Useful when you only need to proxy interface types
        /// since it allows not entirely type safe proxies to be created in a safe, isolated environment. Specify true for 
        /// this option if you require to use a very thin binding mechanism.
        /// </summary>
        public bool UseSeparateAppDomain
        {
            get { return this.useSeparateAppDomain; }
        }
        /// <summary>
        /// Allows delay loaded proxies to be created in the current application domain. This requires a dependency to be 
        /// taken on DynamicProxy, and is less of an option if you require a VERY thin binding mechanism.
        /// </summary>
        public bool AllowProxiesInCurrentAppDomain
        {
            get { return this.allowProxiesInCurrentAppDomain; }
        }

        /// <summary>
        /// Automatically sets UseSeparateAppDomain to true and AllowProxiesInCurrentAppDomain to false.
        /// </summary>
        public BindingScopeOptions() : this(true, false) { }

        /// <summary>
        /// Both flags are fixed at construction; the properties have no setters.
        /// </summary>
        public BindingScopeOptions(bool useSeparateAppDomain, bool allowProxiesInCurrentAppDomain)
        {
            this.useSeparateAppDomain = useSeparateAppDomain;
            this.allowProxiesInCurrentAppDomain = allowProxiesInCurrentAppDomain;
        }

    }
}
