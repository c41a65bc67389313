namespace OX.Strongbind
{
    /// <summary>
    /// The interface for a container for Source and Target proxies whose property reads declare bindings.
    /// </summary>
    public interface IBindingScope
    {
        T CreateSource<T>(T instance);
        T CreateTarget<T>(T instance) where T : System.Windows.Forms.IBindableComponent, new();
        PartialBinding Bind(object propertyValue);
        BindingPair GetBindingPair();
        bool IsDisposed { get; }
    }
}
