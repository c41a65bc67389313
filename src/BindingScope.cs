using System;

namespace OX.Strongbind
{
    /// <summary>
    /// A BindingScope is a container for Source and Target pairs. To used it, first construct a BindingScope with a
    /// BindingScopeOptions to specify what kind of proxies are used as source objects. Then use CreateSource and CreateTarget to 
    /// create proxies. Then use the Bind() method inside the LambdaExpression syntax to declare creation of bindings.
    /// Finally, call GetBindingPair() to retrieve or pump out the bindings to store them for later processing.
    /// </summary>
    public class BindingScope : IBindingScope, IDisposable
    {
        private BindingScopeOptions options;
        private ProxyManager proxyManager;
        private bool disposed;

        /// <summary>
        /// Constructs a new BindingScope using the default BindingScopeOptions. Source proxies are delay loaded by
        /// default.
        /// </summary>
        public BindingScope()
            : this(new BindingScopeOptions()){}

        /// <summary>
        /// Constructs a new BindingScope using the passed BindingScopeOptions.
        /// </summary>
        /// <param name="options"></param>
        public BindingScope(BindingScopeOptions options)
        {
            this.options = options;
            // The ProxyManager owns the proxy generators, channels and optional app domain,
            // released in Dispose.
            proxyManager = new ProxyManager(options.UseSeparateAppDomain, options.AllowProxiesInCurrentAppDomain);
            disposed = false;
        }

        /// <summary>
        /// Creates a binding source proxy of the instance. The instance must be an interface or inherit
        /// from MarshalByRefObject.
        /// </summary>
        /// <typeparam name="T">The type of the source that should be delay loaded.</typeparam>
        /// <param name="instance">The instance that should be delay loaded.</param>
        /// <returns></returns>
        public T CreateSource<T>(T instance)
        {
            if (IsDisposed)
                throw new InvalidOperationException("Binding scope is disposed");
            return proxyManager.CreateProxy(instance);
        }
        
        /// <summary>
        /// Creats a binding target proxy of the instance. The instance must implement IBindableComponent and have
        /// a parameterless constructor.
        /// </summary>
        /// <typeparam name="T">The type of the target that should be delay loaded.</typeparam>
        /// <param name="instance">The instance that should be delay loaded.</param>
        /// <returns></returns>
        public T CreateTarget<T>(T instance) where T : System.Windows.Forms.IBindableComponent, new()
        {
            if (IsDisposed)
                throw new InvalidOperationException("Binding scope is disposed");

            // Existing bindings are cleared so only bindings declared in this scope remain on the
            // target.
            instance.DataBindings.Clear();
            return proxyManager.CreateProxy(instance);
        }

        /// <summary>
        /// Exspects to recieve an invokation of a property getter on a proxy. This proxy will then be matched with a target proxy
        /// to create a binding pair.
        /// </summary>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public PartialBinding Bind(object propertyValue)
        {
            if (IsDisposed)
                throw new InvalidOperationException("Binding scope is disposed");
            return new PartialBinding(this.proxyManager);
        }

        /// <summary>
        /// Retrieves a complete source-target binding pair. This method can only be called once, since it destroys the
        /// content of the BindingScope allowing it to be reused.
        /// </summary>
        /// <returns></returns>
        public BindingPair GetBindingPair()
        {
            return this.proxyManager.GetBindingPair();
        }

        public void Dispose()
        {
            // Only the first call releases the ProxyManager; later calls do nothing.
            if (this.disposed)
                return;
            this.proxyManager.Dispose();
            this.disposed = true;
        }

        public bool IsDisposed
        {
            get { return (this.disposed); }
        }
    }
}
