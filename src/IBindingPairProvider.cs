namespace OX.Strongbind
{
    /// <summary>
    /// The interface for a container for Source and Target pairs.
    /// </summary>
    public interface IBindingPairProvider
    {
        /// <summary>
        /// Retrieves a complete source-target binding pair.
        /// </summary>
        /// <returns></returns>
        BindingPair GetBindingPair();
    }
}
